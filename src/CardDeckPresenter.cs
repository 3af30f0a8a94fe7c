/*
 * Keeps an int per deck slot, which the base list presenter reads through the source property.
 * Init creates the slot array once, sized from the lobby combat maximum deck size. It then marks
 * slots below the available size as empty and the rest as locked. SetCards writes each card's type
 * into its equipped position when that slot is available, and Refresh is called last. Slot clicks
 * come back through OnClick, which forwards to the parent inventory presenter, or through
 * OnClickForProfile, which uses the callback stored by the three-argument Set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardDeckPresenter : SimpleListPresenter<int, CardInDeck> {
	
	IList<int> slot;
	int availableSize;

    System.Action<CardItemInfo> clickEvent;
    IList<CardItemInfo> cardList;

	protected override IList<int> source {
		get {
			return slot;
		}
	}

	public void Init(int availableSize) {

        if(slot == null) {
            var max = GetMaxDeckSize();
            // The array is created only on the first Init, so a later change of the maximum is not
            // picked up; without combat data the size is zero.
            slot = new int[max];
        }

		// Clamped so GetCardItemsInDeck stays inside the array, e.g. 8 slots and an argument of 10
		// gives 8.
		this.availableSize = Mathf.Min(slot.Count, availableSize);

		for (var i = 0; i < slot.Count; ++i)
		{
			if(i < availableSize) {
				slot[i] = CardInDeck.empty;
			} else {
				slot[i] = CardInDeck.locked;
			}
		}
	}

	private static int GetMaxDeckSize() {
		var combat = LocalPlayer.Lobby.combat;
		if(combat == null) {
			return 0;
		}

		return combat.maxDeckSize;
	}

    public void Set(int availableSize, IList<CardItemInfo> cards, System.Action<CardItemInfo> clickEvent) {
        this.clickEvent = clickEvent;
        this.cardList = cards;
        Init(availableSize);
        SetCards(cards);
        Refresh();
    }

	public void Set(int availableSize, IList<CardItemInfo> cards) {
		Init(availableSize);
		SetCards(cards);
        Refresh();
	}

	/// <summary>
	/// 서버로부터 받은 카드 정보로 slot을 초기화한다.
	/// </summary>
	private void SetCards(IList<CardItemInfo> cards) {

		foreach(var card in cards) {

			var index = card.equippedPosition;
			// Skips positions that IsOutOfIndex rejects or that lie at or past the available size,
			// so locked slots keep their marker.
			if(IsUnavailableIndex(index)) {
				continue;
			}

			slot[index] = card.type;
		}
	}

	private bool IsUnavailableIndex(int position) {
		return slot.IsOutOfIndex(position) || position >= availableSize;
	}

	public IList<int> GetCardItemsInDeck() {
		
		// Copies only the unlocked leading slots, so the result length equals availableSize and
		// may contain empty markers.
		var deck = new int[availableSize];
		for(var i = 0; i < availableSize; i += 1) {
			deck[i] = slot[i];
		}

		return deck;
	}

	public void OnClick(CardInDeck instigator) {
		var index = list.IndexOf(instigator);
		// A locked slot only plays the fail sound.
		if(IsUnavailableIndex(index)) {
			SoundManager.Instance.PlaySoundEffect(StaticData.SoundArchive.Instance.purchaseFail, true);
			return;
		}

		var inventoryPresenter = GetComponentInParent<LobbyCardInventoryPresenter>();
		if(inventoryPresenter == null) {
			return;
		}

		// 빈 슬랏 눌렀다면, 리스트 뜨게 해달라고 요청한다.
		var selectedCardType = slot[index];
		if(selectedCardType == CardInDeck.empty) {
			inventoryPresenter.OnEmptyDeckClicked(index);
		} else {
			inventoryPresenter.ShowDetailInfo(selectedCardType);
		}
	}

    public void OnClickForProfile(CardInDeck instigator) {
        // Needs the three-argument Set to have stored cardList and clickEvent first.
        var card = cardList.Find(d => d.type == slot[list.IndexOf(instigator)]);

        if(card != null) {
            clickEvent(card);
        }
    }
}
