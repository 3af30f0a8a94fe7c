/*
 * Tracks one player's items during a duel and keeps the item buttons in step with them.
 * RegisterGUIEventHandler subscribes OnStart and the slot setup to game start, and subscribes
 * OnTurnStart to the player-id announcement. OnStart wraps the player's equipped items in
 * InventoryItem objects and hands the same objects to the market and card presenters. Activation,
 * use and blocking change those shared states, and each change ends in UpdateChildren so the
 * buttons redraw. Until OnStart has run, items is null, so the other methods depend on that order.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class InGameInventory : MonoBehaviour, GUIEventSubscriber, ItemInventory
{
	[SerializeField]
	public bool isLocalPlayer;
	[SerializeField]
	public InventoryPresenter marketItems;
	[SerializeField]
	public InventoryPresenter cardItems;
	[SerializeField]
	public InventorySlot inventorySlot;
	/// <summary>
	/// Starts as an empty delegate, so OnButtonClicked can raise it even when nothing has
	/// subscribed.
	/// </summary>
	public event Action<ActiveItem> onItemActivated = delegate {};
	DuelPlayerInfo playerInfo;
	IList<InventoryItem> items;
	
	/// <summary>
	/// Must run before the game-start event fires; otherwise OnStart never runs and every method
	/// that reads items fails.
	/// </summary>
	public void RegisterGUIEventHandler()
	{
		InGameEvents.onGameStart += OnStart;
		if (inventorySlot != null)
		{
			InGameEvents.onGameStart += inventorySlot.SetSlot;
		}
		GenericSingleton<InGameGUIManager>.Instance.ShowPlayerId += OnTurnStart;
	}

	/// <summary>
	/// Chooses whose DuelPlayerInfo this inventory shows: My for the local player, Opponent
	/// otherwise.
	/// </summary>
	Tile.Owner affiliation
	{
		get { return isLocalPlayer ? Tile.Owner.My : Tile.Owner.Opponent; }
	}

	void OnStart(DuelManager duelManager)
	{
        playerInfo = duelManager.GetPlayerInfo(affiliation);
		// Hands itself to the player's controller so the controller can call ItemUsed,
		// SetActiveItem and the other methods.
		playerInfo.controller.inventory = this;
		
		items = Convert(playerInfo.items);
		if (marketItems != null)
		{
			// Items without levels go to the market presenter and items with levels go to the card
			// presenter; both share the objects in items, so a status change made here shows in
			// both.
			marketItems.Present(items.FindAll(delegate(InventoryItem item) { return !item.isCardItem; }));
		}
		if (cardItems != null)
        {
			cardItems.Present(items.FindAll(delegate(InventoryItem item) { return item.isCardItem.Equals(true); }));
		}
		// Item toggles stay off for any controller that is not TouchInput until TutorialFinish
		// turns them back on.
		if (!(playerInfo.controller is TouchInput))
            foreach (UIToggle toggle in GetComponentsInChildren<UIToggle>())
                toggle.enabled = false;
	}

	public void TutorialFinish()
	{
		foreach (UIToggle toggle in GetComponentsInChildren<UIToggle>())
			toggle.enabled = true;
	}

	/// <summary>
	/// Wraps each EquippedItem in a new InventoryItem that starts Idle, or Disabled if its amount
	/// is zero or below.
	/// </summary>
	static IList<InventoryItem> Convert(IList<EquippedItem> items)
	{
		var result = items.ConvertAll(delegate(EquippedItem item) { return new InventoryItem(item); });
		return new List<InventoryItem> (result);
	}

	/// <summary>
	/// Returns early when the announced id is this player's rawId. For any other id, every Blocked
	/// item goes back to Idle, while Active and Disabled items stay as they are.
	/// </summary>
	public void OnTurnStart(int playerId)
    {
		if (playerId == playerInfo.rawId)
			return;
		foreach (var item in items)
			item.Block(false);
		UpdateChildren();
    }

	void UpdateChildren()
	{
		if (marketItems != null)
			marketItems.UpdateChildren();
		if (cardItems != null)
			cardItems.UpdateChildren();
	}

	/// <summary>
	/// Reached by SendMessageUpwards from an ItemButton; passes on the active item, or null when
	/// none is active.
	/// </summary>
	void OnButtonClicked()
	{
		onItemActivated(GetActiveItem());
	}

	public ActiveItem GetActiveItem()
	{
		// Finds the first item whose status is Active.
		int result = items.FindIndex (delegate(InventoryItem item) { return item.isActive; });
		if (result < 0)
			return null;
		return items [result];
	}

	/// <summary>
	/// An unknown id does nothing. Use spends one and disables the item. Every other item of the
	/// same kind (card or market) becomes Blocked, while items of the other kind stay untouched
	/// until OnTurnStart unblocks them.
	/// </summary>
	public void ItemUsed(string itemId)
	{
		InventoryItem target = items.Find (delegate(InventoryItem item) { return item.id == itemId; });
		if (target == null)
			return;

		target.Use ();

		foreach (InventoryItem item in items)
		{
			if (item.isCardItem != target.isCardItem)
				continue;
			item.Block(true);
		}
		UpdateChildren ();
	}

	/// <summary>
	/// Skips Disabled items, activates the item with the matching id and sets the rest to Idle.
	/// Blocked items ignore Activate, so a Blocked match is returned but stays Blocked. Returns
	/// null when no item that is not Disabled matches the id.
	/// </summary>
	public ActiveItem SetActiveItem(string itemId)
	{
		InventoryItem resultItem = null;

		foreach (InventoryItem item in items)
		{
			var status = item.status;
			if (status.Equals(InventoryItem.Status.Disabled))
			{
				if (item.status.Equals(InventoryItem.Status.Disabled))
					continue;
			}
			if (item.id == itemId)
			{
				item.Activate(true);
				resultItem = item;

			}
			else
			{
				item.Activate(false);
			}
						
		}

		UpdateChildren ();

		if (resultItem == null)
			return null;

		return resultItem;
	}

	/// <summary>
	/// Looks in the market presenter first, then the card presenter.
	/// </summary>
	public Collider GetItemButton(string itemId)
	{
		ItemButton button = marketItems.FindButton (itemId);
		if (button == null)
			button = cardItems.FindButton (itemId);
		return button.GetComponentInChildren<Collider>();
	}

	/// <summary>
	/// Collects every card item that is not Disabled, so Blocked and Active card items are
	/// included.
	/// </summary>
	public List<InventoryItem> GetUsableCardItem()
	{
		var result = new List<InventoryItem> ();

		foreach (InventoryItem item in items)
		{
			if ((item.isCardItem) && ((!item.status.Equals(InventoryItem.Status.Disabled) || (!item.status.Equals(InventoryItem.Status.Disabled)))))
			{
				result.Add(item);
			}

		}
		
		return result;
	}

	/// <summary>
	/// Sets every Idle or Active item to Idle; Blocked and Disabled items keep their status.
	/// </summary>
	public void DeactiveItem()
	{
		foreach (InventoryItem item in items)
		{
			item.Activate(false);
		}
		
		UpdateChildren ();
	}
}
