/*
 * Holds the current special card deals and their reset time as a singleton. Refresh clears the
 * list, waits out single-play mode and requests the list from the lobby server. Fetch turns the
 * reply into card deals followed by slot deals. Each BunchOfCards prices its cards as a sequence
 * indexed by how many were already bought. OnPurchaseCard moves that count forward from a purchase
 * result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpecialDealList : SingletonWithoutMono< SpecialDealList >
{
	public DateTime resetTime{ get; private set; }
	public IList< BunchOfCards > cards{ get; private set; }

	public IEnumerator Refresh() 
	{		
		// Clearing first makes readers treat the deals as unavailable until the fetch arrives.
		cards = null;
		yield return new WaitUntil(() => !GameServerManager.singlePlayMode);
		
		yield return GameServerManager.lobbyServer.RequestShopCardList(Fetch, LocalPlayer.OnError);
	}

	void Fetch(SpecialDeals deals)
	{
		resetTime = deals.resetTime;

		var list = new List< BunchOfCards >();
		list.AddRange( deals.cards.ConvertAll( card => new BunchOfCards(card, false) ) );
		list.AddRange( deals.slots.ConvertAll( slot => new BunchOfCards(slot, true) ) );
		cards = list;
	}

	public int OnPurchaseCard(CardPurchaseResult result)
	{
		var source = cards.Find(card => card.id == result.id);
		if(source == null)
		{
			return 0;
		}

		// Example: with 2 bought before and a server count of 5, 3 are new. A lower server count
		// is stored but reported as 0.
		var purchased = result.totalPurchased - source.totalPurchased;
		source.totalPurchased = result.totalPurchased;
		return (purchased > 0) ? purchased : 0;
	}


	public class BunchOfCards
	{
		public readonly CardId id;
		public int totalPurchased;
		IList<int> prices;

		public BunchOfCards(CardOnDisplay data, bool isSlot)	
		{
			id = new CardId(data.cardId, isSlot);
			// Negative counts from the server are clamped to 0.
			totalPurchased = Mathf.Max(data.purchasedAmount, 0);
			prices = GetPrices(id.type, id.isSlot);
		}

		public int GetTotalPrice(int amount)
		{
			if(prices == null)
			{
				return -1;	// can not buy
			}

			int total = 0;
			foreach(var p in GetPrices(amount))
			{
				total += p;
			}
			return total;
		}

		IEnumerable<int> GetPrices(int amount)
		{	
			// Example: with prices [10,20,30], 1 bought and amount 5, the indices run from 1 to 2,
			// for a total of 50.
			int maxPurchase = Mathf.Min( totalPurchased + amount, prices.Count );
			for(int i=totalPurchased; i < maxPurchase; i++)
			{
				yield return prices[i];
			}
		}

		public int remainedAmount
		{
			get
			{
				if(prices == null)
				{
					return 0;
				}

				// Clamped so that a count above the price table gives 0 instead of a negative
				// value.
				return Mathf.Max(0, prices.Count - totalPurchased);
			}
		}

		static IList<int> GetPrices(int type, bool isSlot)
		{
			if(!isSlot)
			{
				return StaticData.CardItemDataArchive.GetSalePrices(type);
			}

			// A slot has a single price, ten times its refund price. A non-positive result leaves
			// it unpriced, so remainedAmount is 0.
			var price = StaticData.CardItemDataArchive.GetSlotRefundPrice(type) * 10;	
			if(price <= 0)
			{
				return null;	// can not purchase
			}

			return new int[]{ price };
		}
	}
}
