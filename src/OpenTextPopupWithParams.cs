/*
 * Hooks the sibling UIButton's click so that it opens the help popup. Without a UIButton, nothing
 * is registered.
 */
using UnityEngine;
public class OpenTextPopupWithParams : MonoBehaviour
{
    public HelpPopup popup;
    public string title;
    public string contents;

    void Awake()
    {
        UIButton button = GetComponent<UIButton>();
        if (button == null)
        {
            return;
        }
        EventDelegate.Add(button.onClick, OnButtonClick);
    }

    public void OnButtonClick()
    {
        popup.Show();
    }
}
