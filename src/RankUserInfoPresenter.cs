/*
 * Fills the local player's rank panel from a ranking result and requests the ranking reward. With
 * isShow false, only the calculate toggle is turned on. Otherwise the join toggle shows whether
 * the player has a rank. The rank, id, trophies and reward are filled in only for a positive rank.
 */
using System.Collections;
using UnityEngine;

public class RankUserInfoPresenter : MonoBehaviour
{
    public ToggleEvent rankJoin;
    public PresentIntValue rankNumber;
    public PresentStringValue userId;
    public PresentStringValue trophy;
    public PresentStringValue reward;

    public ToggleEvent calculate;
    public RankRewardPopup rewardPopup;

    public void Set(RankResult rankData,bool isShow)
    {
        if (rankData == null)
            return;
        if (!isShow)
        {
            calculate.Invoke(true);
            return;
        }
        rankJoin.Invoke(rankData.my_rank > 0);

        // A rank of zero or below means not ranked, so the detail fields keep their previous
        // values.
        if (rankData.my_rank <= 0)
            return;
        rankNumber.Invoke(rankData.my_rank);
        userId.Invoke(LocalPlayer.Lobby.id.ToString());
        trophy.Invoke(rankData.my_trophy.ToString());
        reward.Invoke(rankData.my_reward.ToString());
    }

    public void RankReward()
    {
        StartCoroutine(RankRewardResultAux());
    }

    private IEnumerator RankRewardResultAux()
    {
        // Inputs stay blocked until the reward request finishes. The popup opens from the success
        // callback, and no error callback is given.
        using (GenericSingleton<LobbyGUIManager>.Instance.BlockInputs())
        {
            yield return GameServerManager.lobbyServer.RankingReward(
                (RankingRewardResult result) => { rewardPopup.ShowPopup(result); },
                null
                );

        }
    }
}
