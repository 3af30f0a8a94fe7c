/*
 * Confirms the purchase of one market item. Show displays the item and either a free label or its
 * gold price. The buy button runs the purchase behind an input blocker, refreshes the lobby and
 * closes. IsTutorial decides the free case for both the label and the purchase request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ForceDeactivateGameObjectOnStartup]
public class MarketItemPurchasePopup : UIPopupBase 
{
	public PresentIntValue item;
	public UILocalizeWithParam price;

	const string priceTextKey = "{0}golds";
	const string priceFreeTextKey = "PRICE_FREE";

	MarketItemInfo itemInfo;

	public void Show(MarketItemInfo info)
	{
		itemInfo = info;

		item.Invoke( info.type );

		if(IsTutorial(info))
		{
			price.SetKey(priceFreeTextKey);
		}
		else
		{
			price.SetKey(priceTextKey);
			price.SetParams(info.price );
		}

		Open();
	}

	public void OnClickBuyButton()
	{
		StartCoroutine(PurchaseAux());
	}

	public IEnumerator PurchaseAux()
	{
		using(var blocker = LobbyGUIManager.Instance.BlockInputs())
		{
			// Buys exactly one item, and the free flag is sent along with the request.
			yield return LocalPlayerController.Instance.PurchaseMarketItem(itemInfo.type, 1, IsTutorial(itemInfo));
			LobbyGUIManager.Instance.Refresh();
			// Clearing and closing happen inside the using block, so input stays blocked until the
			// popup has closed.
			itemInfo = null;
			Close();
		}
	}

	bool IsTutorial(MarketItemInfo info)
	{
		var market = LocalPlayerController.Instance.marketItems.Find(data => data.type == info.type);

		// The item is free only at Tutorial_Step3 while the player owns none of this item type.
		if (LocalPlayerController.Instance.tutorialProgress == TutorialProgress.Tutorial_Step3 && 
			market.amount == 0) return true;

		return false;
	}
}
