/*
 * A scrolling popup listing every arena in reverse index order, which scrolls to the player's
 * current arena when opened. Awake builds the list that the base class reads through source.
 * OnEnable hooks the grid's reposition callback and refreshes, so the scroll happens once the grid
 * has been laid out.
 */
using System.Collections.Generic;
using UnityEngine;

[ForceDeactivateGameObjectOnStartup, RequireComponent(typeof(UIPopupBase))]
public class ArenaInfoPopup :
	SimpleListPresenter<int, ArenaInfoPresenter>
{
	public UIGrid grid;
	UIPopupBase popup;
	IList<int> arenaList;
	
	protected override IList<int> source { get { return arenaList; } }
	
	/// <summary>
	/// Looks up the UIPopupBase on first use and caches it.
	/// </summary>
	public void Open ()
	{
		if (popup == null) {
			popup = GetComponent<UIPopupBase> ();
		}
		popup.Open ();
	}
	
	void Awake ()
	{
		var arenaList = StaticData.ArenaArchive.ArenaIndexList ();
		// The archive's order is reversed before it is stored, so it is displayed last to first.
		arenaList.Reverse ();
		this.arenaList = arenaList;
		if (grid == null) {
			grid = GetComponentInChildren<UIGrid> ();
		}
	}
	
	void OnEnable()
	{
		// Hooked before Refresh so that the layout Refresh triggers runs SetScrollPosition.
		grid.onReposition = SetScrollPosition;
		Refresh ();
	}

	/// <summary>
	/// Finds the player's current arena in the list and scrolls to its element. It then unhooks
	/// itself, so later repositions don't move the scroll.
	/// </summary>
	void SetScrollPosition()
	{
		var arenaId = LocalPlayer.Lobby.combat.arenaId;
		var index = arenaList.IndexOf (arenaId);
		var element = list [index];
		element.gameObject.SetScrollPosition ();
		grid.onReposition = null;
	}
}
