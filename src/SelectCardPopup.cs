/*
 * Popup that lets the player pick one card from a list and records the chosen slot index. Each
 * Select overload wraps its source in a GetCardData delegate and calls SelectAux. SelectAux sets
 * the title, resets lastSelectedPosition to -1, sizes the button list and fills or disables each
 * slot before opening. Buttons report clicks through OnSelected, which records the index and
 * closes; if no button is picked the value stays -1.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIPopupBase))]
[ForceDeactivateGameObjectOnStartup]
public class SelectCardPopup : MonoBehaviour
{
	private delegate void GetCardData(int index, out int type, out int color);

	public SelectableCard buttonTemplate;

	public GameObject childRoot;

	public PresentStringValue presentTitle;

	private PresenterList<SelectableCard> buttons;

	private const string titleForEquip = "Equip card item";

	private const string titleForRequest = "Request card item";

	private UIPopupBase popup;

	public int lastSelectedPosition { get; private set; }

	private WaitUntil Open()
	{
		if (popup == null)
		{
			popup = GetComponent<UIPopupBase>();
		}
		return popup.Open();
	}

	private void Close()
	{
		if (!(popup == null))
		{
			popup.Close();
		}
	}

	public WaitUntil Select(IList<int> cards)
	{
		return Select(cards, cards.Count);
	}

	public WaitUntil Select(IList<int> cards, int slotCount)
	{
		// Equip mode passes color -1, which makes each card hide its amount.
		GetCardData getCardData = delegate(int index, out int type, out int color)
		{
			type = cards[index];
			color = -1;
		};
		return SelectAux(titleForEquip, cards.Count, getCardData, slotCount);
	}

	public WaitUntil Select(IList<CardId> cards)
	{
		GetCardData getCardData = delegate(int index, out int type, out int color)
		{
			CardId cardId = cards[index];
			type = cardId.type;
			color = cardId.color;
		};
		return SelectAux(titleForRequest, cards.Count, getCardData);
	}

	private WaitUntil SelectAux(string title, int numCards, GetCardData getCardData)
	{
		return SelectAux(title, numCards, getCardData, numCards);
	}

	private WaitUntil SelectAux(string title, int numCards, GetCardData getCardData, int slotCount)
	{
		presentTitle.Invoke(title);
		lastSelectedPosition = -1;
		if (buttons == null)
		{
			buttons = new PresenterList<SelectableCard>(buttonTemplate, childRoot);
		}
		buttons.Resize(slotCount);
		int type;
		int color = -1;
		for (int i = 0; i < slotCount; i++)
		{
			// Slots past the card count are shown empty with their collider off; 3 cards in 5
			// slots leaves slots 3 and 4 unclickable.
			if (i < numCards)
			{
				getCardData(i, out type, out color);
				buttons[i].gameObject.GetComponent<BoxCollider>().enabled = true;
				buttons[i].Set(i, type, color);
			}
			else
			{
				buttons[i].gameObject.GetComponent<BoxCollider>().enabled = false;
				buttons[i].Set(i, -1, -1);
			}
		}
		return Open();
	}

	private void OnSelected(SelectableCard button)
	{
		// The button's list index equals its slot position, since slots are filled in order.
		lastSelectedPosition = buttons.IndexOf(button);
		Close();
	}
}
