/// <summary>
/// 마켓 아이템 구입 결과: the success flag and gold balance, with the item type and amount bought.
/// </summary>
public interface PurchaseMarketItemResult : PurchaseResult, MarketItemInfo
{
}
