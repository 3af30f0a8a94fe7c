/*
 * Opens a popup whose title is set from the given localization key.
 */
using UnityEngine;

public class TermsPopup : UIPopupBase
{ 
    public UILocalize title;
    public void Show(string titleKey, string contentsKeyIxvono, string contentsKeyKakao)
    {
        title.SetKey(titleKey);
        this.Open();
    }

    private void OnEnable()
    {
        
    }
}
