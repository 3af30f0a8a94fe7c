/*
 * Lists the lobby's market items through the shared list base and works out which item types will
 * be used. GetEquipItems walks the presenters in order. Owned items count as free and
 * auto-purchase items cost their price, and as soon as the running gold total goes negative it
 * shows an error and returns null.
 */
using System.Collections.Generic;
using UnityEngine;

public class MarketItemListPresenter : SimpleListPresenter<MarketItemInfo, MarketItemPresenter> 
{
	public MarketItemPurchasePopup popup;

	public ScrollViewFocuser focuser;

	protected override IList<MarketItemInfo> source
	{
		get
		{
			var lobby = LocalPlayer.Lobby;
			return lobby.marketItems;
		}
	}

	/// <summary>
	/// Example: with 100 gold and items that are owned, auto at 60 and auto at 50, the first is
	/// added for free and the second leaves 40. The third takes the total to -10, so the method
	/// returns null. Items for which EstimateUse returns false are skipped without cost.
	/// </summary>
	public IList<int> GetEquipItems() 
	{
		var items = new List<int>();
		var availableGolds = LocalPlayer.Lobby.golds;

		if (this.list == null)
		{
			return items;
		}

		foreach (var item in this.list)
		{
			int requireGolds;
			if (item.EstimateUse(out requireGolds) == false) 
			{
				continue;
			}

			availableGolds -= requireGolds;
			if (availableGolds < 0) 
			{
				// If the focuser's second target is empty, it is pointed at the last list entry
				// before the error offers focuser.OnButtonClicked.
				if (focuser.targets [1] == null) 
				{
					focuser.targets[1] = list[list.Count - 1].gameObject;
				}
				LobbyError.NotEnoughGoldsBuyItem(focuser.OnButtonClicked);
				return null;
			}

			items.Add(item.type);
		}
		return items;
	}

	public void ShowPurchasePopup(MarketItemInfo info)
	{
		popup.Show(info);
	}
}
