/*
 * Shows one special card deal with its purchase buttons. Show fills the card presenter, binds
 * every non-null button to the deal, then opens the popup. While the popup is enabled, a countdown
 * to the shared reset time runs, and when it ends each button's deal is marked as over.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ForceDeactivateGameObjectOnStartup]
[RequireComponent(typeof(DisplayedCardPresenter))]
public class CardPurchasePopup : UIPopupBase 
{
	DisplayedCardPresenter presenter;
	public CardPurchaseButton[] purchaseButtons;

	void OnEnable()
	{
		StartCoroutine(TimeLimit());
	}

	IEnumerator TimeLimit()
	{
		var resetTime = SpecialDealList.Instance.resetTime;
		yield return ServerClock.Instance.Countdown(resetTime);

		foreach (var b in GetButtons())
		{
			b.DealIsOver();
		}
	}

	public void Show(SpecialDealList.BunchOfCards subject)
	{
		if(presenter == null)
		{
			presenter = GetComponent<DisplayedCardPresenter>();
		}

		presenter.Set(0, subject);
		foreach(var b in GetButtons())
		{
			b.Set(subject);
		}

		Open();
	}

	IEnumerable<CardPurchaseButton> GetButtons()
	{
		// A null array yields nothing instead of throwing, and null entries are skipped.
		if(purchaseButtons == null)
		{
			yield break;
		}

		foreach(var button in purchaseButtons)
		{
			if(button == null)
			{
				continue;
			}

			yield return button;
		}
	}
}
