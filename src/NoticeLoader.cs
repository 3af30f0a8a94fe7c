/*
 * Downloads a per-language banner list once at startup and keeps it for the notice popup. Start
 * fetches the JSON, records LOADING, FAILED or SUCCESS, and stores the parsed dictionary. Get and
 * GetCount both read its "events" array, and Get builds banner entries whose image URLs point into
 * the same language folder. Calling Get marks notices as opened, which IsOpenNotice reports for
 * the rest of that calendar day.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class NoticeLoader : GenericSingleton<NoticeLoader> 
{
    //웹서버에서 가져올 리스트 base url + 파일이름
    string NOTICE_LIST_URL = (GameServerManager.lobbyServer as IXVONOServer).serverAddress + "banner/language/banner.txt";

    //웹서버에서 가져올 이미지 base url
    string IMAGE_URL = (GameServerManager.lobbyServer as IXVONOServer).serverAddress + "banner/language/";

    const string EVENTS = "events";
    const string IMAGE = "image";
    const string LINK = "link";

    public enum Status
    {
        LOADING,
        FAILED,
        SUCCESS
    }

    public struct BannerData
    {
        public string imageUrl;
        public string link;
        public string imageName;
    }

    public Status status { get; private set; }
    Dictionary<string, object> noticeList;

    System.DateTime openDateTime = System.DateTime.Now;
    bool isOpenNotice = false;
    /// <summary>
    /// On the same calendar day as openDateTime this returns the flag set by Get; on a later day it
    /// moves openDateTime to now and returns false.
    /// </summary>
    public bool IsOpenNotice 
    {
        get 
        {
            if (openDateTime.Date == System.DateTime.Now.Date)
            {
                return isOpenNotice;
            }
            else
            {
                openDateTime = System.DateTime.Now;
                return false;
            }
        }
    }
    IEnumerator Start()
    {
        // The object survives scene loads, so the list is fetched once per run.
        DontDestroyOnLoad(gameObject);
        status = Status.LOADING;
        WWW www = new WWW(GetNoticeListURL());
        yield return www;
        // Any download error leaves noticeList null, so Get returns an empty array and GetCount
        // returns 0.
        if(string.IsNullOrEmpty(www.error) == false)
        {
            status = Status.FAILED;
            yield break;
        }
        // If the text is not a JSON object the cast gives null, status still becomes SUCCESS, and
        // readers treat that as no events.
        noticeList = Json.Deserialize(www.text) as Dictionary<string, object>;
        status = Status.SUCCESS;
    }

    /// <summary>
    /// Only four languages have their own folder; every other language, including the current one
    /// if unlisted, uses english.
    /// </summary>
    private string GetLanguageString()
    {
        var language = LocalPropertyManager.GetCurrentLanguage();
        switch (language)
        {
            case SystemLanguage.Portuguese:
                return "portuguese";
            case SystemLanguage.Spanish:
                return "spanish";
            case SystemLanguage.Thai:
                return "thai";
            case SystemLanguage.Indonesian:
                return "indonesian";
            default:
                return "english";
        }
    }

    private string GetNoticeListURL()
    {
        return NOTICE_LIST_URL.Replace("language", GetLanguageString());
    }

    private string GetImageURL()
    {
        return IMAGE_URL.Replace("language", GetLanguageString());
    }

    public BannerData[] Get()
    {
        List<object> dbEvents = null;
        string severAddress = string.Empty;
        GetEvents(out dbEvents, out severAddress);

        if (dbEvents == null)
        {
            return new BannerData[] { };
        }

        BannerData[] bannerData = new BannerData[dbEvents.Count];
        for (int i = 0; i < bannerData.Length; i++)
        {
            Dictionary<string, object> events = dbEvents[i] as Dictionary<string, object>;
            // A missing image or link becomes an empty string, and an empty link later disables
            // the banner's button.
            var image = Util.GetJsonNode<string>(events, IMAGE, string.Empty);
            var link = Util.GetJsonNode<string>(events, LINK, string.Empty);
            // With image "a.png" in Thai, imageName is "thai_a.png", so the same file name in two
            // languages gets two names.
            BannerData newBannerData = new BannerData()
            {
                imageUrl = severAddress + image,
                imageName = GetLanguageString() + "_"  + image,
                link = link
            };

            bannerData[i] = newBannerData;
        }

        isOpenNotice = true;
        return bannerData;
    }

    public int GetCount()
    {
        List<object> dbEvents = null;
        string severAddress = string.Empty;
        GetEvents(out dbEvents, out severAddress);

        if (dbEvents == null)
        {
            return 0;
        }
        return dbEvents.Count;
    }

    /// <summary>
    /// Returns null events and an empty address when nothing was loaded or there is no "events"
    /// node; the image address is only built when events exist.
    /// </summary>
    private void GetEvents(out List<object> events, out string serverAddress)
    {
        events = null;
        serverAddress = string.Empty;

        if (noticeList == null)
        {
            return;
        }

        events = Util.GetJsonNode<List<object>>(noticeList, EVENTS);
        if (events == null)
        {
            return;
        }
        serverAddress = GetImageURL();
    }
}
