/*
 * Fills one arena row: its id, and for active arenas its card list and trophy requirement. Other
 * arenas show a "coming soon" mark only when they are the archive's coming-soon arena.
 */
using UnityEngine;

public class ArenaInfoPresenter : SimpleListElementPresenter<int>
{
	public PresentIntValue presentArena;
	public CardListPresenter availableCards;
	public PresentIntValue presentTrophy;
	public ToggleEvent presentIsTrophy;
	public GameObject comingSoon;

	/// <summary>
	/// index is ignored; everything comes from arenaId.
	/// </summary>
	public override void Set(int index, int arenaId) {
		presentArena.Invoke (arenaId);
		if(StaticData.ArenaArchive.IsExistActivateArena(arenaId)) {
			if (availableCards != null) {
				var deck = StaticData.ArenaArchive.Get (arenaId).availableCards;
				availableCards.Set (deck);
			}
			var trophy = StaticData.ArenaArchive.Get (arenaId).trophy;
			// The trophy flag is raised only when the arena needs more than zero trophies.
			presentIsTrophy.Invoke (trophy > 0);
			presentTrophy.Invoke (trophy);
		} else {
			// Inactive arenas always hide the trophy, and show the coming-soon object only if
			// their id matches the archive's one.
			comingSoon.SetActive (StaticData.ArenaArchive.comingSoonArena == arenaId);
			presentIsTrophy.Invoke (false);
		}
	}
}
