/*
 * Chest info with activation state, open time, and remaining and required durations.
 */
using System;

public interface RewardChestInfo : ChestInfo
{
    bool isActivated { get; }
    DateTime openAt { get; }
    TimeSpan timeToOpen { get; }
    TimeSpan requireToOpen { get; }
}
