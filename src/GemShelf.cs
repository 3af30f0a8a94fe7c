/*
 * Lists the gem bundles from the shop sale list. Each is wrapped in an Input whose delegate starts
 * the gem purchase on this shelf. OnShow asks the in-app purchase manager to load product info.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GemShelf : SimpleListPresenter< DisplayedMoneyBundlePresenter.Input, DisplayedMoneyBundlePresenter >
{

	protected override IList<DisplayedMoneyBundlePresenter.Input> source
	{
		get
		{
			var list = StaticData.ShopSaleList.gems;
			if(list == null)
			{
				return null;
			}

			var inputs = new List< DisplayedMoneyBundlePresenter.Input >(list.Count);

			foreach(var gem in list)
			{
				var input = new DisplayedMoneyBundlePresenter.Input(gem, PurchaseGems);
				inputs.Add( input );
			}

			return inputs;
		}
	}

	Coroutine PurchaseGems(MoneyBundle gem)
	{
		// Starting the coroutine here gives the Input delegate the Coroutine it must return.
		return StartCoroutine( PurchaseGemsAux(gem) );
	}

	IEnumerator PurchaseGemsAux(MoneyBundle gem)
	{
		yield return LocalPlayerController.Instance.PurchaseGems(gem);
	}	

	public void OnShow()
	{
		InAppPurchaseManager.Instance.ProductInfoLoad();
	}
}
