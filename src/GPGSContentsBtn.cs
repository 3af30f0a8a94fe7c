/*
 * Shows the achievement and leaderboard buttons only while the local social user is authenticated,
 * and forwards their clicks to GPGSAchievement.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GPGSContentsBtn : MonoBehaviour 
{
    public GameObject[] contentsBtn;

    public void Refresh() 
    {
        for (int i = 0; i < contentsBtn.Length; i++)
        {
            contentsBtn[i].SetActive(Social.localUser.authenticated);
        }
    }

    public void ShowAchievement()
    {
        GPGSAchievement.Instance.ShowAchievement();
    }

    public void ShowLeaderBoard()
    {
        GPGSAchievement.Instance.ShowLeaderBoard();
    }
}
