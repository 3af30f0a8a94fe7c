/*
 * Lists the help entries for one tab and keeps at most one entry open. Present swaps in a new
 * list, rebuilds it and rewinds the scroll view; DisableItem closes open entries.
 */
using System.Collections;
using System.Collections.Generic;

public class HelpDataListPresenter : SimpleListPresenter<StaticData.HelpItem, HelpDataItem>
{
    public UIScrollView scrollview;
    IList<StaticData.HelpItem> items = new List<StaticData.HelpItem>();
    protected override IList<StaticData.HelpItem> source
    {
        get
        {
            return items;
        }
    }
    public void Present(List<StaticData.HelpItem> items)
    {
        this.items = items;
        Refresh();
        scrollview.ResetPosition();
    }
    public void DisableItem()
    {
        // Passes -1, so every open entry whose index is not -1 gets closed.
        DisableItem(-1);
    }
    public void DisableItem(int index)
    {
        foreach (var item in list)
        {
            // The entry at the given index is left alone, so the one just opened stays open.
            if (item.isOpen && item.index != index)
                item.CloseEvent();
        }
    }
}
