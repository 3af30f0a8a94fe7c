/*
 * Sets the slot visuals around the local player's inventory at game start. SetSlot counts the
 * local player's card items and collects the equipped market item types. It then shows
 * placeholders for empty card slots, lock markers for slots beyond the deck size, and placeholders
 * for market keys with no matching item. It builds its own InventoryItem wrappers, separate from
 * the ones InGameInventory holds.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class InventorySlot : MonoBehaviour
{
	[SerializeField]
	public GameObject[] cardSlots;
	[SerializeField]
	public GameObject[] lockCondition;
	[SerializeField]
	public List<MarketItemSlot> marketItemSlots;

	[Serializable]
	public struct MarketItemSlot
	{
		public int key;
		public GameObject slot;
		public MarketItemSlot(int key, GameObject slot)
		{
			this.key = key;
			this.slot = slot;
		}
	}
	
	public void SetSlot(DuelManager duelManager)
	{
		// Without combat data the deck size is 0, so every lock marker is shown.
		int deckSize = PassiveSingleton<LocalPlayerController>.Instance.combat == null ? 0 : PassiveSingleton<LocalPlayerController>.Instance.combat.availableDeckSize;
		
		DuelPlayerInfo playerInfo = duelManager.GetPlayerInfo (Tile.Owner.My);
		
		IList<InventoryItem> items = Convert(playerInfo.items);
		
		int cardItemCount = items.FindAll(delegate(InventoryItem item) { return item.isCardItem.Equals(true); }).Count;
		IList<InventoryItem> marketitems = items.FindAll(delegate(InventoryItem item) { return item.isCardItem.Equals(false); });
		
		// lockCondition is indexed alongside cardSlots, so it must have at least as many entries.
		// Example: 2 card items, deck size 3 and 5 slots show placeholders 2 to 4 and locks 3 and
		// 4.
		for(int i = 0; i< cardSlots.Length; i++)
		{
			cardSlots[i].SetActive(i >= cardItemCount);
			lockCondition[i].SetActive(i >= deckSize);
		}
		
		foreach(var slot in marketItemSlots)
		{
			// Matches the slot key against the item's type, which is its info id.
			InventoryItem item = marketitems.Find (delegate(InventoryItem data) { return data.type == slot.key; });
			
			if(item == null)
			{
				slot.slot.SetActive(true);
			}
			else
			{
				slot.slot.SetActive(false);
			}
		}
	}

	static IList<InventoryItem> Convert(IList<EquippedItem> items)
    {
		var result = items.ConvertAll(delegate(EquippedItem item) { return new InventoryItem(item); });
		return new List<InventoryItem> (result);
	}
}
