/*
 * Opens the help popup on its first tab and handles tab switches. Each switch loads that tab's
 * entries, disables the chosen tab's button and closes any open entry.
 */
using System.Collections.Generic;
using System.Collections;
public class HelpPopup : UIPopupBase
{
    public HelpTabListPresenter tabListPresnter;
    public HelpDataListPresenter dataListPresenter;

    public void Show()
    {
        var typeList = StaticData.HelpArchive.GetTypeList();
        tabListPresnter.Present(typeList);
        // Selects the first type, so the type list must hold at least one entry.
        SetHelpList(typeList[0].localizeKey);
        this.Open();
        StartCoroutine(FrameError());
    }
    /// <summary>
    /// Resets the data scroll view a second time, one frame after opening.
    /// </summary>
    public IEnumerator FrameError()
    {
        yield return null;
        dataListPresenter.scrollview.ResetPosition();
    }


    public void SetHelpList(string type)
    {
        var dataList = StaticData.HelpArchive.GetDataList(type);
        dataListPresenter.Present(dataList);

        tabListPresnter.DisableItem(type);

        DiableItem();
    }
    public void DiableItem()
    {
        dataListPresenter.DisableItem();
    }
}
