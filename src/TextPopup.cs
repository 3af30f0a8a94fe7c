/*
 * Shows a popup with a localized title and body, and rewinds its scroll view each time it becomes
 * active.
 */
using UnityEngine;

public class TextPopup : UIPopupBase
{
    public UILocalize title;
    public UILocalize contents;
    public UIScrollView scrollView;
    public void Show(string titleKey, string contentsKey)
    {
        title.SetKey(titleKey);
        contents.SetKey(contentsKey);
        this.Open();
    }

    private void OnEnable()
    {
        scrollView.ResetPosition();
    }
}
