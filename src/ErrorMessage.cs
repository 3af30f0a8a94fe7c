/*
 * Shows an error popup. Open activates the object before writing the text, so Awake has already
 * found the child label.
 */
using UnityEngine;

[ForceDeactivateGameObjectOnStartup]
public class ErrorMessage : UIPopupBase
{
    UILabel label;

    void Awake()
    {
        label = GetComponentInChildren<UILabel>();
    }

    public void Open(string errorMessage)
    {
        gameObject.SetActive(true);
        label.text = errorMessage;
    }
}
