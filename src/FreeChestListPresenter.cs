/*
 * Lists the lobby's free chests, one FreeChestPresenter per entry, through the generic list base.
 */
using System.Collections.Generic;
using UnityEngine;

public class FreeChestListPresenter : SimpleListPresenter<FreeChestInfo, FreeChestPresenter>
{
    protected override IList<FreeChestInfo> source
    {
        get { return LocalPlayer.Lobby.freeChests; }
    }
}
