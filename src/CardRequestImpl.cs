/*
 * Parses a card request node into a card id, a requested amount and a maximum amount, none of
 * which can change after construction.
 */
using System.Collections.Generic;
using MiniJSON;

public class CardRequestImpl: CardRequest {
	public CardRequestImpl(CardId id, int amount, int maxAmount) {
		this.id = id;
		this.amount = amount;
		this.maxAmount = maxAmount;
	}

	public CardId id { get; private set; }
	public int amount { get; private set; }
	public int maxAmount { get; private set; }
	
	public static CardRequestImpl Parse(Dictionary<string, object> node) {
		if (node == null)
			return null;

		var rawId = JsonUtil.GetStringValue(node, "card_id");
		// A missing or empty card_id returns null; missing amounts default to 0.
		if (string.IsNullOrEmpty(rawId))
			return null;

		var amount = JsonUtil.GetIntValue(node, "amount", 0);
		var maxAmount = JsonUtil.GetIntValue(node, "max_amount", 0);

		return new CardRequestImpl(new CardId(rawId, false), amount, maxAmount);
	}
}
