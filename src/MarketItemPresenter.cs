/*
 * Presents one market item with its price, its amount and an optional auto-purchase toggle whose
 * state LocalPropertyManager stores per item type. Set looks up the static type info, then
 * refreshes the labels and loads the toggle from storage; changing the toggle writes the new state
 * back. Purchase checks gold and then asks the enclosing MarketItemListPresenter to show the
 * purchase popup. EstimateUse tells the list whether this item will be used and how much gold it
 * needs.
 */
using System.Collections;
using UnityEngine;

[SelectionBase]
public class MarketItemPresenter : SimpleListElementPresenter<MarketItemInfo>
{
	MarketItemInfo itemInfo = null;
	StaticData.ItemTypeInfo typeInfo = null;

	public UIToggle autoPurchase;
	public UIEventTrigger purchase;

	public PresentIntValue presentType;
	public PresentIntValue presentPrice;
	public PresentIntValue presentAmount;

	bool isAutoPurchase {
		get {
			if (autoPurchase == null)
				return false;

			return autoPurchase.value;
		}
	}
	
	public int type
	{
		get
		{
			return itemInfo.type;
		}
	}

	void Awake()
	{
		if (autoPurchase != null)
		{
			EventDelegate.Add(autoPurchase.onChange, delegate()
			{
				// This writes through savedAutoPurchase, which ignores changes until Set has given
				// an item.
				savedAutoPurchase = autoPurchase.value;
			});

			// A UIButton is ensured on the toggle so that the click sound has an onClick event to
			// hook.
			var button = autoPurchase.GetOrAddComponent<UIButton>();
			if (button != null)
			{
				EventDelegate.Add(button.onClick, delegate()
				{
					GenericSingleton<SoundManager>.Instance.PlaySoundEffect(StaticData.SoundArchive.Instance.autoPurchase, true);
				});
			}
		}

		if (purchase != null)
		{
			EventDelegate.Add(purchase.onClick, Purchase);
		}
	}

	bool savedAutoPurchase
	{
		get
		{
			if (itemInfo == null)
			{
				return false;
			}
			return LocalPropertyManager.GetAutoPurchase(itemInfo.type);
		}

		set
		{
			if (itemInfo == null)
			{
				return;
			}

			LocalPropertyManager.SetAutoPurchase(itemInfo.type, value);
		}
	}

	public override void Set(int index, MarketItemInfo itemInfo)
	{
		this.itemInfo = itemInfo;
		// typeInfo must be set before Refresh, which reads its id.
		typeInfo = StaticData.ItemArchive.Get(itemInfo.type);

		Refresh();
	}

	void Refresh()
	{
		if (itemInfo == null)
		{
			return;
		}

		presentType.Invoke(typeInfo.id);
		presentPrice.Invoke(itemInfo.price);
		presentAmount.Invoke(itemInfo.amount);

		if (autoPurchase != null)
		{
			autoPurchase.value = savedAutoPurchase;
		}
	}

	public void Purchase()
	{
		if (itemInfo == null)
		{
			return;
		}

		// Gold is checked before the popup opens.
		if (LocalPlayer.Lobby.golds < itemInfo.price) 
		{
			LobbyError.NotEnoughGolds();
			return;
		}

		var popup = this.GetComponentInParent<MarketItemListPresenter>();
		if (popup == null)
		{
			return;
		}

		popup.ShowPurchasePopup(itemInfo);
	}

	public void OnButtonClicked()
	{
		var popup = this.GetComponentInParent<MarketItemListPresenter>();
		if (popup == null)
		{
			return;
		}

		popup.ShowPurchasePopup(itemInfo);
	}

	IEnumerator PurchaseAux()
	{
		using (var _ = GenericSingleton<LobbyGUIManager>.Instance.BlockInputs())
		{
			yield return PassiveSingleton<LocalPlayerController>.Instance.PurchaseMarketItem(itemInfo.type, 1, false);
			GenericSingleton<LobbyGUIManager>.Instance.Refresh();
		}
	}

	/// <summary>
	/// Owned items (amount &gt; 0) cost nothing and always count as used. Otherwise the price is
	/// reported, and the item counts only while auto purchase is on. requireGolds is assigned on
	/// both paths.
	/// </summary>
	public bool EstimateUse(out int requireGolds)
	{
		if (itemInfo.amount > 0)
		{
			requireGolds = 0;
			return true;
		}

		requireGolds = itemInfo.price;
		return isAutoPurchase;
	}
}
