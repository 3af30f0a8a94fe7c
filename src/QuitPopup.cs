/*
 * Popup whose Quit action closes the application via Application.Quit.
 */
using UnityEngine;

public class QuitPopup : UIPopupBase{
    public void Quit()
    {
        Application.Quit();
    }
}
