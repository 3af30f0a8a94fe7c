/*
 * Holds a card type and, when clicked, opens the linked info popup only for a positive type.
 */
using UnityEngine;

public class ArenaCardItem : MonoBehaviour {

    public ArenaCardItemInfoPopup popup;
    private int type;

    public void SetType(int type) {
        this.type = type;
    }

    public void OnClickEvent() {
        if(popup != null && type > 0) {
            popup.Show(type);
        }
    }
}
