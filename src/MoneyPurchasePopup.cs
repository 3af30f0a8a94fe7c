/*
 * Confirms the purchase of a gold or gem bundle. Show displays the bundle with either a text or a
 * numeric price. The buy button calls the Input's delegate and closes.
 */
using UnityEngine;

[ForceDeactivateGameObjectOnStartup]
public class MoneyPurchasePopup : UIPopupBase
{
	public PresentIntValue money;
	public PresentIntValue amount;
	public PresentIntValue price;
	public ToggleEvent isStringPrice;
	public UILabel stringPrice;
	const string priceTextKey = "{0}golds";

	DisplayedMoneyBundlePresenter.Input moneyInput;

	public void Show(DisplayedMoneyBundlePresenter.Input input)
	{
		moneyInput = input;

		// The bundle id must be a numeric string, or Parse throws before the popup opens.
		money.Invoke(int.Parse(input.source.id));
		amount.Invoke(input.source.amount);
		price.Invoke(input.source.price);

		var isString = StaticData.ShopSaleList.realGemPrice.ContainsKey(input.source.id);
		isStringPrice.Invoke(isString);

		if(stringPrice != null)
		{
			stringPrice.text = isString == false ? string.Empty : StaticData.ShopSaleList.realGemPrice[input.source.id];
		}

		Open();
	}

	public void OnClickBuyButton()
	{
		PurchaseAux();
		
	}

	void PurchaseAux()
	{
		// The returned coroutine is not awaited: the popup closes at once while the shelf's
		// purchase goes on.
		moneyInput.Purchase();
		moneyInput = null;
		Close();
	}
}
