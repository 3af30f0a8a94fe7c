/*
 * Shows one card item: its sprite, one child presenter per color built from a template under
 * childRoot, and an equip button that is visible only when some individual card has a slot and a
 * level of at least 1. Set stores the item, builds the children on first use with one entry per
 * color, fills each child with item[i], and then refreshes the sprite and equip state without
 * refreshing the children again. The equip button is wired in Awake. It checks the slot rule again
 * before raising onEquipCallback with the stored item, so Set must run before any click or
 * refresh.
 */
using System;
using UnityEngine;

[SelectionBase]
public class CardItemInfoPresenter : MonoBehaviour
{
	public CardItemSprite cardSprite;
	public IndividualCardPresenter IndividualCardPresenterTemplate;
	public GameObject childRoot;
	public UIButton equipButton;
	public ToggleEvent onEquip;
	/// <summary>
	/// It starts as an empty delegate, so raising it with no subscribers does not throw.
	/// </summary>
	public event Action<CardItemInfo> onEquipCallback = delegate { };

	private CardItemInfo item = null;
	private PresenterList<IndividualCardPresenter> children = null;

	/// <summary>
	/// It calls BlockNameArchive.Load() on every read, and the count sets how many child presenters
	/// are created.
	/// </summary>
	static int numColors { get { return BlockNameArchive.Load().numColors; } }

	void Refresh()
	{
		Refresh(includeChildren: true);
	}

	void Awake()
	{
		if (equipButton != null)
		{
			EventDelegate.Add(equipButton.onClick, OnEquipClicked);
		}
	}

	void Refresh(bool includeChildren)
	{
		if (cardSprite != null)
		{
			cardSprite.Set(item.type, item.grade);
		}

		RefreshEquipButton();

		// children stays null when the three-argument Set found no childRoot or template.
		if (includeChildren && children != null)
		{
			children.Refresh();
		}
	}

	void RefreshEquipButton()
	{
		var hasAnySlot = this.hasAnySlot == true;
		if (equipButton != null)
		{
			equipButton.gameObject.SetActive(hasAnySlot);
		}

		// A negative equippedPosition counts as not equipped, the same rule the list filters use.
		onEquip.Invoke(item.equippedPosition >= 0);
	}

	/// <summary>
	/// Only the child whose index equals color gets the increment. Example: with color 2 and
	/// increment 30, child 2 counts its experience up by 30 while every other child shows its value
	/// at once.
	/// </summary>
	public void Set(CardItemInfo item, int color, int increment)
	{
		this.item = item;

		if (childRoot != null && IndividualCardPresenterTemplate != null)
		{
			if (children == null)
			{
				children = new PresenterList<IndividualCardPresenter>(IndividualCardPresenterTemplate, childRoot);
				// The list is sized only once, when it is first created.
				children.Resize(numColors);
			}

			for (var i = 0; i < children.Count; i++)
			{
				if (i == color) {
					children[i].Set(i, item[i], increment);
				} else {
					children[i].Set(i, item[i]);
					// 카드 레벨업 때 현재 카드는 Exp 증가시키고 다른 카드들은 즉시 반영
				}
			}
		}

		// Passing false skips children.Refresh, because every child was just set above.
		Refresh(false);
	}

	public void Set(CardItemInfo item)
	{
		this.item = item;
		
		if (children == null)
		{
			children = new PresenterList<IndividualCardPresenter>(IndividualCardPresenterTemplate, childRoot);
			children.Resize(numColors);
		}

		for (var i = 0; i < children.Count; i++)
		{
			// No increment is passed, so every child shows its final values immediately.
			children[i].Set(i, item[i]);
		}

		Refresh(false);
	}

	/// <summary>
	/// It returns currentPosition unchanged when the lobby has no combat data. Otherwise, positions
	/// at or beyond availableDeckSize become -1. Example: with deck size 4, position 5 gives -1 and
	/// position 3 stays 3.
	/// </summary>
	static int ValidateEquippedPosition(int currentPosition)
	{
		var combat = LocalPlayer.Lobby.combat;
		// Lobby 로딩 없이 CardInfoGUI부터 실행 시 발생
		if (combat == null)
			return currentPosition;

		int deckSize = combat.availableDeckSize;
		return (currentPosition < deckSize) ? currentPosition : -1;
	}

	public void OnEquipClicked()
	{
		// This is the same rule that decides whether the button is visible, so a click without a
		// qualifying slot does nothing.
		if (!hasAnySlot)
		{ 
			return;
		}

		onEquipCallback(item);
	}

	bool hasAnySlot
	{
		get
		{
			return HasAnySlot(item);
		}
	}

	/// <summary>
	/// It scans the individual cards in enumeration order and returns true at the first one with
	/// hasSlot and level 1 or more. A null entry reached first ends the scan with false, and an
	/// empty item also gives false. Example: [slot at level 0, null, slot at level 2] gives false.
	/// </summary>
	public static bool HasAnySlot(CardItemInfo item)
	{
		foreach (var individual in item)
		{
			if (individual == null)
			{
				return false;
			}

			if (!individual.hasSlot)
			{
				continue;
			}

			if (individual.level < 1)
			{
				continue;
			}

			return true;
		}
		return false;
	}
}
