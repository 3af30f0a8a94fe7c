/*
 * Represents one row of the ranking list. It picks a background variant from the row's position
 * and fills rank, nickname, trophy and reward. The local player's row is tinted black. On request,
 * the row loads that user's profile into the profile popup.
 */
using UnityEngine;
using System.Collections;

public class RankPresenter : SimpleListElementPresenter<RankData>
{
    public PresentIntValue presentBackground;
    public PresentIntValue rankNumber;
    public PresentStringValue userId;
    public PresentStringValue trophy;
    public PresentStringValue reward;
    public ProfilePopup profilePopup;

    public UISprite background;

    RankData rankData;

    public override void Set(int index, RankData rankData)
    {
        this.rankData = rankData;
        int backgroundType = GetBackgroundType(index);
        presentBackground.Invoke(backgroundType);
        PresentProfile(rankData);
    }

    /// <summary>
    /// Returns 0 for the first row, 2 for the last and 1 between; with rankCount 5, index 0 gives
    /// 0, 1 to 3 give 1, 4 gives 2, and a single row gets 0 because the first check wins.
    /// </summary>
    int GetBackgroundType(int index)
    {
        if(index <= 0)
        {
            return 0;
        }
        else if(index + 1 >= RankListPresenter.rankCount)
        {
            return 2;
        }
        else
        {
            return 1;
        }
    }

    void PresentProfile(RankData rankData)
    {
        if (rankData == null)
        {
            return;
        }

        rankNumber.Invoke(rankData.ranking);
        userId.Invoke(rankData.nickname);
        trophy.Invoke(rankData.user_trophy.ToString());
        reward.Invoke(rankData.user_reward.ToString());

        // Compares the row's user id with the local player's id; all other rows are reset to
        // white, since rows are reused.
        if(rankData.user_id == PassiveSingleton<LocalPlayerController>.Instance.id)
        {
            background.color = Color.black;
        }
        else
        {
            background.color = Color.white;
        }
    }

    public void ShowProfile()
    {
        // Uses the data from the most recent Set.
        StartCoroutine(OtherUserProfileLoad(rankData.user_id));
    }

    IEnumerator OtherUserProfileLoad(int userId)
    {
        // The input block ends as soon as the request call returns, because the using block closes
        // right after it.
        using (GenericSingleton<LobbyGUIManager>.Instance.BlockInputs())
        {
            GameServerManager.lobbyServer.RequestProfile(userId, profilePopup.ProfileLoadSuccess, OnError);
        }
        yield return null;
    }

    public static void OnError(GameServerError error)
    {
        LobbyError.ErrorFromServer(error);
    }
}
