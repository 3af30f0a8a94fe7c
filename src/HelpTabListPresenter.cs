/*
 * Presents the help tabs and marks the selected one by disabling its button while enabling all the
 * others.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HelpTabListPresenter : SimpleListPresenter<StaticData.HelpTab, HelpTabItem>
{
    private IList<StaticData.HelpTab> items = new List<StaticData.HelpTab>();

    protected override IList<StaticData.HelpTab> source
    {
        get
        {
            return items;
        }
    }
    public void Present(List<StaticData.HelpTab> items)
    {
        this.items = items;
        Refresh();
    }
    public void DisableItem(string type)
    {
        foreach (var item in list)
        {
            // Tabs are matched by localize key, so the current tab cannot be clicked again. For
            // example, with tabs A and B and type B, only A stays clickable.
            if (item.tabData.localizeKey.Equals(type))
                item.GetComponent<UIButton>().isEnabled = false;
            else
                item.GetComponent<UIButton>().isEnabled = true;
        }
    }
}
