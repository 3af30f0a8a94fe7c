/*
 * Runs the lobby notice popup. It waits for NoticeLoader to finish and then decides whether the
 * popup may show today. If so, it fills the banner list and opens only when there is at least one
 * banner. The popup stays closed when notices were already fetched today or when the player chose
 * "no more" today. That choice is stored in PlayerPrefs as a numeric date.
 */
using UnityEngine;
using System.Collections;

public class NoticePopup : UIPopupBase 
{
    const string ONCE_OPEN_NOTICE = "OnceOpenNotice";
    const string NO_MORE_OPEN_NOTICE = "NoMoreOpenNotice";

    public NoticeListPresenter listPresenter;
    public GameObject checkmark;

    NoticeLoader.BannerData[] bannerData;
    public IEnumerator LoadBannerData()
    {
        if(bannerData == null)
        {
            bannerData = new NoticeLoader.BannerData[0];
        }

        // Polls once a second; both FAILED and SUCCESS end the wait, and a failed load produces an
        // empty banner array.
        while (NoticeLoader.Instance.status == NoticeLoader.Status.LOADING)
        {
            yield return new WaitForSeconds(1);
        }

        if (OpenCheck() == false)
        {
            yield break;
        }

        // Get also marks notices as opened for today, so a second LoadBannerData on the same day
        // stops at OpenCheck.
        bannerData = NoticeLoader.Instance.Get();
        var tmpList = new System.Collections.Generic.List<NoticeLoader.BannerData>();
        tmpList.AddRange(bannerData);
        listPresenter.Present(tmpList);

        yield return null;

        if(bannerData.Length > 0)
        {
            Open();
        }
    }

    void OnEnable()
    {
        checkmark.SetActive(false);
    }

    bool OpenCheck()
    {
        bool canOpenPopup = true;

        if (NoticeLoader.Instance.IsOpenNotice)
        {
            canOpenPopup = false;
        }
        else
        {
            double checkNoMoreDate = 0;
            // TryParse leaves checkNoMoreDate at 0 on failure, so an unreadable stored value is
            // deleted and the popup may open.
            if(double.TryParse(PlayerPrefs.GetString(NO_MORE_OPEN_NOTICE, "0.0"), out checkNoMoreDate) == false)
            {
                PlayerPrefs.DeleteKey(NO_MORE_OPEN_NOTICE);
            }

            // A "no more" choice from an earlier day no longer blocks the popup.
            if(checkNoMoreDate > 0)
            {
                System.DateTime setTime = Converter.ConvertDoubleToDateTime(checkNoMoreDate);
                if (setTime.Date == System.DateTime.Now.Date)
                {
                    canOpenPopup = false;
                }
                else
                {
                    canOpenPopup = true;
                }
            }
        }
        return canOpenPopup;
    }

    public void NoMoreOpen()
    {
        checkmark.SetActive(true);
        // Stores the current time as a number; OpenCheck compares only its calendar date with
        // today's.
        PlayerPrefs.SetString(NO_MORE_OPEN_NOTICE, Converter.ConvertDateTimeToDouble(System.DateTime.Now).ToString());
        Close();
    }
}
