/*
 * Pairs a market item type with its amount; the price is looked up in the static market archive on
 * every read. Convert returns null when the node is not a dictionary, lacks an integer
 * "item_type", or names a type missing from ItemArchive. A missing "amount" becomes 0. Update
 * copies only the amount, leaving the type unchanged.
 */
using System.Collections.Generic;

using MiniJSON;

public class MarketItemInfoImpl : MarketItemInfo
{
    public MarketItemInfoImpl(int type)
    {
        this.type = type;
        amount = 0;
    }

    public MarketItemInfoImpl(MarketItemInfo info)
    {
        type = info.type;
        amount = info.amount;
    }

    private MarketItemInfoImpl()
    { }

    public int type { get; private set; }
    public int amount { get; private set; }

    public int price
    {
        get
        {
            return StaticData.MarketItemDataArchive.GetPrice(type);
        }
    }

    public static MarketItemInfoImpl Convert(object jsonNode)
    {
        Dictionary<string, object> node = jsonNode as Dictionary<string, object>;

        if (node == null)
        {
            return null;
        }

        int itemType;

        if (JsonUtil.GetIntValue(node, "item_type", out itemType) == false)
        {
            return null;
        }

        if (StaticData.ItemArchive.Get(itemType) == null)
        {
            return null;
        }

        MarketItemInfoImpl info = new MarketItemInfoImpl();

        info.type = itemType;
        info.amount = JsonUtil.GetIntValue(node, "amount", 0);

        return info;
    }

    public void Update(MarketItemInfo updated)
    {
        amount = updated.amount;
    }

    public override string ToString()
    {
        return "{ " + type + " : " + amount + " }";
    }
}
