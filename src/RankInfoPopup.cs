/*
 * Fills the ranking info popup. Rank labels get numbers starting at 4, and reward labels take the
 * server's rewards in order. Rewards beyond the number of labels are dropped.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankInfoPopup : UIPopupBase
{
    //인원증가에 따라 추가 변경
    public UILabel[] rewardLabelList;
    public UILocalizeWithParam[] rankLabelList;

    List<int> rewardList;

    public void SetRankingInfo(List<int> rankingReward)
    {
        rewardList = rankingReward;
        //randking에 따른 보유코인 확인


        for (int i = 0; i < rankLabelList.Length; i++)
        {
            // The first label receives 4, the second 5, and so on.
            rankLabelList[i].SetParams(new object[] { i + 4 });
        }

        SetReward();
    }

    void SetReward()
    {
        if(rewardList == null)
        {
            return;
        }

        for (int i = 0; i < rewardList.Count; i++)
        {
            if(rewardLabelList.Length > i)
            {
                rewardLabelList[i].text = rewardList[i].ToString();
            }
        }
    }
}
