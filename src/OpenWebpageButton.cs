/*
 * Reset wires the button's onClick to Open in the editor, and Open passes the stored URL to
 * UrlRedirector.AddHttp.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class OpenWebPageButton : MonoBehaviour
{
    public string pageUrl;

    void Reset()
    {
        var button = GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, Open);
    }

    public void Open()
    {
        UrlRedirector.AddHttp(pageUrl);
    }
}
