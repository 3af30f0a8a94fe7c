/*
 * Coordinates the lobby card inventory: the full card list, the deck, a detail popup and two
 * selection popups. When combat data exists, Refresh loads the lobby cards into both the list and
 * the deck. A card can be equipped in two ways: pick an equipable type from an empty deck slot, or
 * pick a deck slot from a card's equip button. Both paths end in Equip, which blocks input, waits
 * for the equip request and then refreshes.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class LobbyCardInventoryPresenter : MonoBehaviour
{
	public CardDeckPresenter deck;
	public CardItemListPresenter wholeCards;
	public CardItemInfoPopup cardInfoPopup;
	public SelectCardPopup equipCardPopup;
	public SelectCardPopup selectSlotPopup;

	/// <summary>
	/// Refresh caches this list and ShowDetailInfo searches it, so it is null before the first
	/// Refresh that has combat data.
	/// </summary>
	IList<CardItemInfo> cardItems;

	void Refresh()
	{
		var lobby = LocalPlayer.Lobby;
		if (lobby.combat == null)
		{
			return;
		}

		cardItems = lobby.cardItems;
		wholeCards.Set(cardItems);

		deck.Set(lobby.combat.availableDeckSize, cardItems);
	}

	public void ShowDetailInfo(int itemType)
	{
		// Takes the first item with a matching type.
		var item = cardItems.Find(i => i.type == itemType);
		if (item == null)
		{
			return;
		}

		cardInfoPopup.Show(item);
	}

	public void OnEmptyDeckClicked(int deckIndex)
	{
		if (deckIndex < 0)
		{
			return;
		}

		StartCoroutine(SelectCard(deckIndex));
	}

	IEnumerator SelectCard(int indexToEquip)
	{
		if (indexToEquip < 0)
		{
			yield break;
		}

		// The types come from the list's last Set in its sorted order, so selected indexes into
		// the same order the popup was given.
		var equipableCards = wholeCards.GetEquipableCardsList();

		// Desc : 장착 가능한 카드가 없는 경우(카드 개수가 0개이거나 모든 카드가 모두 장착된 상태)
		if (equipableCards.IsNullOrEmpty())
		{
			LobbyError.HasNoEquipableItems();
			yield break;
		}

		var iter = equipCardPopup.Select(equipableCards);
		yield return iter;

		int selected = equipCardPopup.lastSelectedPosition;
		// A negative position ends the flow without equipping anything.
		if (selected < 0)
		{
			yield break;
		}

		// Equip is started as a separate coroutine and not awaited, so SelectCard ends right away.
		StartCoroutine(Equip(equipableCards[selected], indexToEquip));
	}

	public void OnEquipButtonClicked(int itemType)
	{
		StartCoroutine(SelectDeckPosition(itemType));
	}

	IEnumerator SelectDeckPosition(int itemType)
	{
		var cardItems = deck.GetCardItemsInDeck();
		var iter = selectSlotPopup.Select(cardItems, 6);
		yield return iter;

		int equipTo = selectSlotPopup.lastSelectedPosition;
		if (equipTo < 0)
		{
			yield break;
		}

		// Here Equip is awaited before this coroutine ends.
		yield return StartCoroutine(Equip(itemType, equipTo));
	}

	IEnumerator Equip(int type, int equipTo)
	{
		using (var _ = GenericSingleton<LobbyGUIManager>.Instance.BlockInputs())
		{
			yield return PassiveSingleton<LocalPlayerController>.Instance.EquipCard(type, equipTo);
			// Refresh runs inside the using block, so input stays blocked until the inventory has
			// been rebuilt.
			Refresh();
		}
	}
}
