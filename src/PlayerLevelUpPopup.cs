using UnityEngine;

/// <summary>
/// Congratulates the player on the level just reached and tells whether it opened a deck slot.
/// The returned WaitUntil ends when the popup is closed.
/// </summary>
public class PlayerLevelUpPopup : UIPopupBase
{
	public PresentIntValue presentLevel;
	public PresentIntValue presentDeckSize;
	public ToggleEvent presentDeckSizeUp;

	public WaitUntil SetPopup()
	{
		var combat = LocalPlayer.Lobby.combat;
		presentLevel.Invoke(combat.level);
		presentDeckSize.Invoke(combat.availableDeckSize);
		presentDeckSizeUp.Invoke(StaticData.DeckSizeTable.GetAvailableSize(combat.level) > StaticData.DeckSizeTable.GetAvailableSize(combat.level - 1));
		return Open();
	}
}
