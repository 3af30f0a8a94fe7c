/*
 * One help tab button: it shows its tab's localized name and, on click, makes the popup load the
 * entries for its key.
 */
using UnityEngine;

public class HelpTabItem : SimpleListElementPresenter<StaticData.HelpTab>
{
    public HelpPopup popup;
    public UILocalize localize;

    public StaticData.HelpTab tabData;

    public override void Set(int idx, StaticData.HelpTab tabData)
    {
        this.tabData = tabData;
        localize.SetKey(tabData.localizeKey);
    }
    public void ClickEvent()
    {
        popup.SetHelpList(tabData.localizeKey);
    }
}
