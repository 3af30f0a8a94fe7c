/*
 * Feeds banner data to the generic list presenter; Present stores the caller's list itself as the
 * source and refreshes the shown entries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NoticeListPresenter : SimpleListPresenter<NoticeLoader.BannerData, NoticeBanner>
{
    private IList<NoticeLoader.BannerData> items = new List<NoticeLoader.BannerData>();

    protected override IList<NoticeLoader.BannerData> source
    {
        get { return items; }
    }

    public void Present(List<NoticeLoader.BannerData> items)
    {
        this.items = items;
        Refresh();
    }
}
