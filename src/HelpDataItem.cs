/*
 * One expandable help entry. Clicking it shows its text, moves the underline below the text and
 * flips the toggle arrow; closing reverses all three. Opening by click also asks the list
 * presenter to close every other open entry. That path uses CloseEvent, so the entries being
 * closed do not in turn close others. The isAnimation flag keeps overlapping toggles from running
 * at once.
 */
using System.Collections;

using UnityEngine;
using System.Collections.Generic;

public class HelpDataItem : SimpleListElementPresenter<StaticData.HelpItem>
{
    public HelpDataListPresenter listPresenter;
    public UILocalize titleLocalize;
    public UILocalize textLocalize;
    public Transform toggleClip;

    public Transform underline;
    public UITable parentTable;

    public int index;

    private StaticData.HelpItem itemData;
    public bool isOpen;
    bool isAnimation;

    /// <summary>
    /// Underline position used while the entry is collapsed.
    /// </summary>
    Vector3 defualtPos = new Vector3(0f, -60f, 0f);
    public override void Set(int idx, StaticData.HelpItem itemData)
    {
        index = idx;
        this.itemData = itemData;
        titleLocalize.SetKey(itemData.titleLocalKey);
        textLocalize.SetKey(itemData.textLocalKey);
    }

    public void ClickEvent()
    {
        isOpen = !isOpen;
        StartCoroutine(ClickEventAux(isOpen, true));
    }
    public void CloseEvent()
    {
        isOpen = !isOpen;
        StartCoroutine(ClickEventAux(isOpen, false));
    }

    public IEnumerator ClickEventAux(bool isOpen, bool isOpenEvent)
    {
        if (isAnimation)
            yield break;
        isAnimation = true;
        if (isOpen)
        {
            this.textLocalize.gameObject.SetActive(true);
            // Waits one frame after activating the text, so the label's height is current before
            // the underline is placed.
            yield return null;
            var label = textLocalize.GetComponent<UILabel>();
            // Puts the underline one font size below the label's bottom edge. For example, a label
            // at y -40 with height 100 and font size 24 gives y -164.
            underline.localPosition = new Vector3(0f, label.transform.localPosition.y - label.height - label.fontSize, 0f);
            toggleClip.Rotate(new Vector3(0f, 0f, 180f));
        }
        else
        {
            this.textLocalize.gameObject.SetActive(false);
            underline.localPosition = defualtPos;
            toggleClip.Rotate(new Vector3(0f, 0f, 180f));
        }
        // Lays out the table again, because the entry's height has changed.
        if(parentTable != null)
            parentTable.Reposition();

        if (isOpenEvent)
            listPresenter.DisableItem(index);
        isAnimation = false;
    }
}
