/*
 * Shows one gold or gem bundle and opens the money purchase popup on click. Input pairs a bundle
 * with the shelf's purchase delegate, so the popup can buy without knowing which currency the
 * shelf sells.
 */
using UnityEngine;
using System.Collections;

public class DisplayedMoneyBundlePresenter : SimpleListElementPresenter< DisplayedMoneyBundlePresenter.Input >
{
	public PresentIntValue presentAmount;
	public PresentIntValue presentPrice;
	public PresentIntValue presentIcon;
	public ToggleEvent isStringPrice;
	public UILabel stringPrice;
	public MoneyPurchasePopup popup;
	Input data;

	public override void Set(int index, Input data)
	{
		this.data = data;

		presentAmount.Invoke(data.source.amount);
		presentPrice.Invoke(data.source.price);
		// The list index picks the icon, so icons follow the order of the bundles.
		presentIcon.Invoke(index);

		if(StaticData.ShopSaleList.realGemPrice != null)
		{
			// A bundle with an entry in realGemPrice shows that text price. When the table itself
			// is null, the toggle and label are left unchanged.
			var isString = StaticData.ShopSaleList.realGemPrice.ContainsKey(data.source.id);
			isStringPrice.Invoke(isString);

			if(stringPrice != null)
			{
				stringPrice.text = isString == false ? string.Empty : StaticData.ShopSaleList.realGemPrice[data.source.id];
			}
		}

	}

	public void OnButtonClicked()
	{
		popup.Show(data);
	}

	IEnumerator Purchase()
	{
		using( var blocker = LobbyGUIManager.Instance.BlockInputs() )
		{
			yield return data.Purchase();
		}
	}

	/// <summary>
	/// Read-only after construction. The delegate is the only path by which a purchase starts.
	/// </summary>
	public class Input
	{
		public readonly MoneyBundle source;
		OnPurchase onPurchase;

		public Input(MoneyBundle source, OnPurchase onPurchase)
		{
			this.source = source;
			this.onPurchase = onPurchase;
		}

		public Coroutine Purchase()
		{
			if(onPurchase == null)
			{
				// Without a delegate nothing is bought and null is returned.
				return null;
			}

			return onPurchase(source);
		}

		public delegate Coroutine OnPurchase(MoneyBundle bundle);
	}
}
