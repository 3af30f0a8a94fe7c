/*
 * Builds a chest's reward description from a parsed JSON dictionary. The description holds a gold
 * range, an optional gem range, a slot flag, a count of cards per grade and a wait time. The
 * nested Range keeps its bounds in order, whatever order they arrive in. The shared empty value is
 * the all-default struct: its ranges are 0-0, slot is false, requireTime is zero and cards is
 * null. A parsed instance, by contrast, always has a non-null cards map.
 */
using System;
using System.Collections.Generic;

public struct ChestRewardData
{
    /// <summary>
    /// Chaining to this() zero-fills the struct first, which lets the constructor assign the
    /// auto-properties.
    /// </summary>
    public ChestRewardData(Dictionary<string, object> rawData)
        : this()
    {
        var rawGolds = MiniJSON.JsonUtil.GetJsonNode<Dictionary<string, object>>(rawData, "gold_range");
        this.golds = new Range(rawGolds);
        if (rawData.ContainsKey("gem_range"))
        {
            var rawGems = MiniJSON.JsonUtil.GetJsonNode<Dictionary<string, object>>(rawData, "gem_range");
            this.gems = new Range(rawGems);
        }
        else
        {
            this.gems = new Range();
        }

        var rawSlot = MiniJSON.JsonUtil.GetIntValue(rawData, "slot", 0);
        // Any nonzero value counts as true, negative values included.
        this.slot = (rawSlot == 0) ? false : true;

        this.cards = new Dictionary<CardGrade, int>();
        var rawCards = MiniJSON.JsonUtil.GetJsonNode<List<object>>(rawData, "card");
        if (rawCards != null)
        {
            // An entry with no readable grade, or with an amount of zero or less, is skipped. A
            // grade listed twice makes Dictionary.Add throw.
            foreach (Dictionary<string, object> rawCard in rawCards)
            {
                int rawGrade;
                if (!MiniJSON.JsonUtil.GetIntValue(rawCard, "grade", out rawGrade))
                {
                    continue;
                }
                int amount = MiniJSON.JsonUtil.GetIntValue(rawCard, "amount", 0);
                if (amount <= 0)
                {
                    continue;
                }
                this.cards.Add((CardGrade)rawGrade, amount);
            }
        }

        if (rawData.ContainsKey("require_time"))
        {
            int rawRequireTime = MiniJSON.JsonUtil.GetIntValue(rawData, "require_time", 0);
            this.requireTime = TimeSpan.FromSeconds(rawRequireTime);
        }
        else
        {
            // Without require_time, the wait is 99 hours 59 minutes 59 seconds.
            this.requireTime = new TimeSpan(99, 59, 59);
        }
    }

    public struct Range
    {
        public Range(Dictionary<string, object> rawRange)
            : this(MiniJSON.JsonUtil.GetIntValue(rawRange, "min_value", 0),
                    MiniJSON.JsonUtil.GetIntValue(rawRange, "max_value", 0))
        {
        }

        public Range(int min, int max)
            : this()
        {
            // Bounds given in reverse are swapped, so Range(10, 3) stores min 3 and max 10.
            if (max >= min)
            {
                this.min = min;
                this.max = max;
            }
            else
            {
                this.min = max;
                this.max = min;
            }
        }

        public override string ToString()
        {
            return this.min + "-" + this.max;
        }

        public readonly int min;
        public readonly int max;
    }

    public Range golds { get; private set; }
    public Range gems { get; private set; }
    public bool slot { get; private set; }
    public Dictionary<CardGrade, int> cards { get; private set; }
    public TimeSpan requireTime { get; private set; }

    public static ChestRewardData CreateDummyData()
    {
        return new ChestRewardData();
    }

    public static readonly ChestRewardData empty = CreateDummyData();
}
