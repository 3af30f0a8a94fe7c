/*
 * Requests the ranking list while lobby input is blocked and passes user info and reward values to
 * their views. It then builds one RankPresenter per entry and repositions the grid. rankCount is
 * static so each RankPresenter can find the last row.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankListPresenter : MonoBehaviour
{
    public static int rankCount { get; private set; }

    List<RankData> rankList;

    public UIGrid grid;

    public GameObject childRoot;
    public RankPresenter template;
    public RankUserInfoPresenter rankUserInfo;
    public GameObject calculate;

    public RankInfoPopup infoPopup;

    protected PresenterList<RankPresenter> list;

    void Reset()
    {
        childRoot = gameObject;
    }
    
    public void OnShow()
    {
        StartCoroutine(RefreshRankData());
    }

    System.Collections.IEnumerator RefreshRankData()
    {
        using (GenericSingleton<LobbyGUIManager>.Instance.BlockInputs())
        {
            // The using block keeps input blocked until the request finishes; no error callback is
            // given, so a failure only leaves rankList unchanged.
            yield return GameServerManager.lobbyServer.RequestRankList((data) =>
                {
                    // The second argument is true only when the list has entries.
                    rankUserInfo.Set(data, data.rank_list.Count > 0);
                    rankList = data.rank_list;
                    rankCount = rankList.Count;

                    infoPopup.SetRankingInfo(data.ranking_reward);
                }, null);
        }

        ListRefresh();
    }

    protected void ListRefresh()
    {
        // An empty list shows the calculation notice. If the request failed, rankList stays null
        // and nothing is refreshed.
        if (rankList == null)
            return;

        calculate.SetActive(rankList.Count == 0);

        // Created once from the template under childRoot and reused; Resize grows or shrinks it to
        // the entry count.
        if (list == null)
            list = new PresenterList<RankPresenter>(template, childRoot);

        list.Resize(rankList.Count);

        for (int i = 0; i < list.Count; i++)
        {
            RankData data = rankList[i];
            list[i].Set(i, data);
        }

        grid.Reposition();
    }
}
