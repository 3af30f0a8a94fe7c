/*
 * Builds the lobby card list from the lobby's card items. It can drop items without a usable slot
 * or items that are already equipped, then shows one CardItemPresenter per remaining item, ordered
 * by the names those presenters give their objects. Refresh does nothing until the lobby has
 * combat data. GetEquipableCardsList reads back the types of the shown presenters that have
 * canEquip set, so it reflects the last Set.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardItemListPresenter : MonoBehaviour
{
	public CardItemPresenter cardItemTemplate;
	public GameObject childRoot;

	public bool hideUnavailableItems;
	public bool hideEquipItems;
	public NewCount levelUpCount;

	private PresenterList<CardItemPresenter> cardItems = null;

	void Reset()
	{
		// In the Unity editor, Reset makes childRoot default to this object.
		childRoot = this.gameObject;
	}

	void Refresh()
	{
		var lobby = LocalPlayer.Lobby;
		if (lobby.combat == null)
		{
			return;
		}

		Set(lobby.cardItems);

		if (levelUpCount != null)
		{ 
			levelUpCount.Counting();
		}
	}

	public void Set(IList<CardItemInfo> items)
	{
		var filtered = Filter(items);
		SetItems(filtered);
	}

	IList<CardItemInfo> Filter(IList<CardItemInfo> items)
	{
		if (hideUnavailableItems)
		{
			items = items.FindAll(CardItemInfoPresenter.HasAnySlot);
		}

		if (hideEquipItems)
		{
			// A negative equippedPosition counts as not equipped.
			items = items.FindAll(item => (item.equippedPosition < 0));
		}

		return items;
	}

	void SetItems(IList<CardItemInfo> items)
	{
		if (cardItems == null)
		{
			cardItems = new PresenterList<CardItemPresenter>(cardItemTemplate, childRoot);
		}

		cardItems.Resize(items.Count);
		for (var i = 0; i < cardItems.Count; i++)
		{
			var item = items[i];
			cardItems[i].Set(item);
		}

		// The entries are ordered by the object names that CardItemPresenter.Set assigns, and
		// RearrangeChildren then applies that order to the hierarchy.
		cardItems.SortByName();
		cardItems.RearrangeChildren();
	}

	public List<int> GetEquipableCardsList()
	{
		var result = new List<int>();

		// cardItems is null until SetItems has run at least once.
		foreach (var cardItem in cardItems)
		{
			if (!cardItem.canEquip)
				continue;

			result.Add(cardItem.type);
		}

		return result;
	}
}
