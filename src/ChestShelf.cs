/*
 * Lists the shop chests of the player's current arena. Without combat info, it falls back to the
 * first arena in the archive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChestShelf : SimpleListPresenter< StaticData.ShopSaleList.ShopChest, DisplayedChestPresenter > 
{
	protected override IList<StaticData.ShopSaleList.ShopChest> source
	{
		get
		{
			int arenaId = GetArenaId();
			return ExtractChestList(arenaId);
		}
	}

	static int GetArenaId()
	{
		var combatInfo = LocalPlayer.Lobby.combat;
		if(combatInfo == null)
		{
			return StaticData.ArenaArchive.datas[0].id;
		}

		return combatInfo.arenaId;
	}

	static IList<StaticData.ShopSaleList.ShopChest> ExtractChestList(int arenaId)
	{
		var list = StaticData.ShopSaleList.chests;
		if(list == null)
		{
			return null;
		}

		// FindAll builds a new list, so an arena with no chests gives an empty list, not null.
		return list.FindAll( chest => {
			return chest.arena == arenaId;
		});
	}
}
