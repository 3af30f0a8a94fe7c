/*
 * Fills the presenter with the given card type, then opens the popup.
 */
using UnityEngine;

[SelectionBase]
public class ArenaCardItemInfoPopup : UIPopupBase {

    public CardItemSprite presenter;

	public void Show(int type) {
        presenter.Set(type);
        Open();
    }
}
