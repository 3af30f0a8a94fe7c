/*
 * Renders one special card deal: its type, color, remaining amount, unit and total price, sold-out
 * state and the card's experience progress. A click passes the deal to the enclosing CardShelf,
 * which opens the purchase popup.
 */
using UnityEngine;

public class DisplayedCardPresenter : SimpleListElementPresenter< SpecialDealList.BunchOfCards >
{
	public PresentIntValue presentType;
	public PresentIntValue presentBlockColor;
	public PresentRatioValue presentExp;
	public PresentIntValue presentAmount;
	public PresentIntValue presentSinglePrice;
	public PresentIntValue presentTotalPrice;
	public ToggleEvent presentIsNew;
	public ToggleEvent presentSoldOut;
	SpecialDealList.BunchOfCards source;

	public override void Set(int index, SpecialDealList.BunchOfCards source)
	{
		this.source = source;
		Refresh();
	}

	void Refresh()
	{
		presentType.Invoke(source.id.type);
		presentBlockColor.Invoke(source.id.color);
		presentAmount.Invoke(source.remainedAmount);
		PresentExp(source.id);
		// This is the price of the next single card, which depends on how many were already
		// bought. It is -1 when the deal has no prices.
		presentSinglePrice.Invoke(source.GetTotalPrice(1));
		presentTotalPrice.Invoke(source.GetTotalPrice(source.remainedAmount));
		// Passes true while cards remain, so the toggle is on for deals that are still available.
		presentSoldOut.Invoke(source.remainedAmount > 0);
	}

	void PresentExp(CardId cardId)
	{
		var card = LocalPlayerController.Instance.FindCardFromInventory(cardId);		

		// A card missing from the inventory or at level 0 counts as new. It then shows progress
		// from 0 toward the level-1 experience taken from the archive.
		bool isNew = (card == null) || (card.level == 0);
		presentIsNew.Invoke(isNew);

		if(!isNew)
		{
			presentExp.Invoke(card.exp, card.requireExp);
			return;
		}

		int basicExp;
		int basicPrice;
		StaticData.CardItemDataArchive.GetExpAndPrice(cardId.type, 1, out basicExp, out basicPrice);

		presentExp.Invoke(0, basicExp);
	}

	public void OnButtonClicked()
	{
		var shelf = GetComponentInParent<CardShelf>();
		if(shelf == null)
		{
			return;
		}

		shelf.ShowPurchasePopup(source);
	}
}
