/*
 * Shows the result of a ranking reward request, or a notification instead when there is nothing to
 * show. Receiving the reward backs up player data, refreshes the player and the lobby, then closes
 * the popup. Closing triggers one more player refresh through the close callback.
 */
using UnityEngine;
using System.Collections;

public class RankRewardPopup : UIPopupBase
{
    public PresentIntValue ranking;//랭킹순위

    public UILabel trophy;//획득한 트로피
    public UILabel rewardGem;//획득 보상


    RankingRewardResult result;
    private void Start()
    {
        // Every close, however it is triggered, refreshes the local player.
        onCloseCallback += () => {
            PassiveSingleton<LocalPlayerController>.Instance.Refresh();
        };
    }

    public void ShowPopup(RankingRewardResult result)
    {
        this.result = result;
        // 0 means the player did not join, 1 carries a reward to display, and 2 means the reward
        // was already claimed. Any other value shows nothing.
        switch (result.reward_yn)
        {
            case 0:
                GenericSingleton<LobbyGUIManager>.Instance.PopupNotification("RANK_NOT_JOIN");
                break;
            case 1:
                ranking.Invoke(result.final_ranking);
                trophy.text = result.final_trophy.ToString();
                rewardGem.text = result.final_reward.ToString();
                this.Open();
                break;
            case 2:
                GenericSingleton<LobbyGUIManager>.Instance.PopupNotification("RANK_ALREADY_REWARD");
                break;
        }
    }

    public void Receive()
    {
        StartCoroutine(ReceiveReward());
    }

    public IEnumerator ReceiveReward()
    {
        // Backs up the current data before the refresh replaces it.
        PassiveSingleton<LocalPlayerController>.Instance.DataBackup();
        yield return PassiveSingleton<LocalPlayerController>.Instance.Refresh();
        GenericSingleton<LobbyGUIManager>.Instance.Refresh();
        this.Close();
    }
}
