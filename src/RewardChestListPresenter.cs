using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists the player's reward chest slots, one presenter per entry; an empty slot is a null entry.
/// </summary>
public class RewardChestListPresenter : SimpleListPresenter<RewardChestInfo, RewardChestPresenter>
{
    protected override IList<RewardChestInfo> source
    {
        get { return LocalPlayer.Lobby.rewardChests; }
    }
}
