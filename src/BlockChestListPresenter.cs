/*
 * Lists the lobby's block chests, one BlockChestPresenter per entry, through the generic list
 * base.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockChestListPresenter : SimpleListPresenter<BlockChestInfo, BlockChestPresenter>
{
    protected override IList<BlockChestInfo> source
    {
        get { return LocalPlayer.Lobby.blockChests; }
    }
}
