/*
 * Drives one buy button in the card purchase popup. Set binds a deal, and Refresh works out how
 * many cards to buy and their price, then sends both to the UI. A click is checked against the
 * deal state, the live SpecialDealList, slot ownership and the player's golds. When all checks
 * pass, Purchase runs behind an input blocker. When golds are short, a gem prompt is shown and its
 * answer comes back to GemPurchase. DealIsOver marks the deal as over, and it stays over until the
 * next Set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardPurchaseButton : MonoBehaviour
{
	[Tooltip("0 or negative value means whole cards")]
	public int maxAmount;
	public PresentIntValue presentAmount;
	public PresentIntValue presentPrice;
	public ToggleEvent onDealIsOver;
	public CardPurchasePopup popup;
	SpecialDealList.BunchOfCards target;

	int amountToPurchase;
	int totalPrice;
	bool isDealOver;

	public void Set(SpecialDealList.BunchOfCards target)
	{
		this.target = target;
		// Set clears the over flag, so a reused button can sell a new deal.
		isDealOver = false;
		Refresh();
	}

	void Refresh()
	{
		amountToPurchase = GetAmount(target.remainedAmount);
		presentAmount.Invoke(amountToPurchase);
		totalPrice = target.GetTotalPrice(amountToPurchase);
		presentPrice.Invoke(totalPrice);
		// The flag only turns on here and never off. Example: remainedAmount 0 gives amount 0, so
		// the deal is over.
		isDealOver = isDealOver || amountToPurchase <= 0;
		onDealIsOver.Invoke(isDealOver);
	}

	public void DealIsOver()
	{
		isDealOver = true;
		onDealIsOver.Invoke(isDealOver);
	}

	int GetAmount(int remainedAmount)
	{
		if(maxAmount <= 0)
		{
			return remainedAmount;
		}

		return Mathf.Min(remainedAmount, maxAmount);
	}

	public void OnButtonClicked()
	{		
		// totalPrice is -1 when the deal has no price table, so such a deal also stops here.
		if(isDealOver || amountToPurchase <= 0 || totalPrice < 0)
		{
			LobbyError.DealIsOver();
			return;
		}

		CardId targetId = target.id;
		// The list is null while SpecialDealList is refetching, so a click in that window counts
		// as an expired deal.
		if(SpecialDealList.Instance.cards == null ||
			(SpecialDealList.Instance.cards.Find(item => item.id == targetId) == null))
		{
			LobbyError.DealIsOver();
			return;
		}

		if(targetId.isSlot && LocalPlayerController.Instance.HasSlot(targetId))
		{
			LobbyError.DuplicatedSlot();
			return;
		}

		if(LocalPlayer.Lobby.golds < totalPrice)
		{
			LobbyError.NotEnoughtGoldsBuyGems(totalPrice, GemPurchase);
		}
		else
		{
			StartCoroutine(Purchase());
		}
	}

	void GemPurchase(bool isBuy)
	{
		if(isBuy)			
		{
			StartCoroutine(Purchase());
		}
		else
		{
			LobbyError.NotEnoughGems();
		}
	}

	IEnumerator Purchase()
	{
		using(var blocker = LobbyGUIManager.Instance.BlockInputs())
		{
			yield return LocalPlayerController.Instance.PurchaseCard(target.id, amountToPurchase);
		}

		// The popup closes only once the purchase has sold every remaining card.
		if(popup != null && target.remainedAmount <= 0)
		{
			popup.Close();
		}
	}
}
