/*
 * Lists gold bundles, each bought with gems. The purchase is refused when the player holds fewer
 * gems than the bundle price: it shows an error and returns null instead of a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GoldShelf : SimpleListPresenter< DisplayedMoneyBundlePresenter.Input, DisplayedMoneyBundlePresenter >
{
	protected override IList< DisplayedMoneyBundlePresenter.Input > source
	{
		get
		{
			var list = StaticData.ShopSaleList.golds;
			if(list == null)
			{
				return null;
			}

			var inputs = new List< DisplayedMoneyBundlePresenter.Input >(list.Count);
			foreach(var gold in list)
			{
				var input = new DisplayedMoneyBundlePresenter.Input(gold, (g) => PurchaseGolds(g));
				inputs.Add( input );
			}

			return inputs;
		}
	}

	static Coroutine PurchaseGolds(MoneyBundle gold)
	{
		// Example: a bundle priced 50 with 49 gems fails here.
		if(LocalPlayer.Lobby.gems < gold.price )
		{
			LobbyError.NotEnoughGems();
			return null;
		}
		return LocalPlayerController.Instance.PurchaseGolds(gold);
	}
}
