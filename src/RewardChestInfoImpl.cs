/*
 * Describes a reward chest and derives its remaining open time and the gem cost to open it at
 * once. Rewards are looked up from the chest type and arena at construction.
 */
using System;
using System.Collections.Generic;

using MiniJSON;

using UnityEngine;

public class RewardChestInfoImpl : RewardChestInfo, ChestInfo
{
    public RewardChestInfoImpl(string id, int arena, ChestType type, DateTime openAt, bool isActivate)
    {
        this.id = id;
        this.arena = arena;
        this.type = type;
        this.openAt = openAt;
        rewards = StaticData.ChestRewardDataArchive.Find(type, arena);
        isActivated = isActivate;
    }

    public string id { get; private set; }
    public int arena { get; private set; }
    public ChestType type { get; private set; }

    public ChestRewardData rewards { get; private set; }

    public DateTime openAt{ get; set; }
    public bool isActivated{ get; set; }

    /// <summary>
    /// An activated chest counts down to openAt; an inactive one reports the full duration its
    /// reward data requires.
    /// </summary>
    public TimeSpan timeToOpen
    {
        get 
        {
            if (isActivated == true)
            {
                return ServerClock.Instance.TimeTo(openAt);
            }

            return requireToOpen;
        }
    }

    public TimeSpan requireToOpen
    {
        get
        {
            return rewards.requireTime;
        }
    }
   
    public int costToOpen
    {
        get
        {
            return RewardChestInfoImpl.GetCostForImmediateOpen(timeToOpen);
        }
    }

    /// <summary>
    /// One unit per started 10 minutes, rounded up, with a minimum of 0. For example, 25 minutes
    /// gives 2.5, rounded up to 3. Minus 15 minutes gives −1, which becomes 0.
    /// </summary>
    public static int GetCostForImmediateOpen(TimeSpan duration)
    {
        int cost = Mathf.CeilToInt((float)duration.TotalMinutes / 10);

        return Mathf.Max(cost, 0);     // 0 = Free
    }

    public static RewardChestInfoImpl Convert(object jsonNode)
    {
        return Convert(jsonNode as Dictionary<string, object>);
    }

    public static RewardChestInfoImpl Convert(Dictionary<string, object> rawInfo)
    {
        if (rawInfo == null)
        {
            return null;
        }

        string id = JsonUtil.GetStringValue(rawInfo, "chest_id");
        if (string.IsNullOrEmpty(id) == true)
        {
            return null;
        }

        int arena = JsonUtil.GetIntValue(rawInfo, "arena");

        ChestType type = (ChestType)JsonUtil.GetIntValue(rawInfo, "chest_type");

        // The server sends a remaining duration, which is turned into an absolute time on the
        // client clock; this matches TimeTo's default of comparing against the client clock.
        DateTime openAt = DateTime.Now.Add(JsonUtil.GetTimeSpanValue(rawInfo, "open_time"));

        int isActivate = JsonUtil.GetIntValue(rawInfo, "is_activate");

        // Only the value 1 counts as activated.
        return new RewardChestInfoImpl(id, arena, type, openAt, isActivate == 1 ? true : false);
    }

    public override string ToString()
    {
        return "{ " + id + ", " + arena + ", " + type + ", " + (!isActivated ? "_____" : openAt.ToString()) + " }";
    }
}
