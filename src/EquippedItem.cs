/*
 * Represents an item placed in play: id, type, optional per-color levels, amount, static type info
 * and a command object created from that info. It is built from a JSON dictionary or directly from
 * id, type and levels, and ToJsonObject writes the same keys back with type and amount as strings.
 * CreateTestItem builds such JSON from market or card items; card items supply levels only for
 * colors with a slot. randomConstraints and testLevels produce random per-color levels.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

using Random = UnityEngine.Random;

public class EquippedItem {
	public readonly string id;
	public readonly LollipopItemLevel levels;
	public readonly StaticData.ItemTypeInfo info;
	public readonly Command command;

	public int amount;

	public EquippedItem(Dictionary<string, object> jsonObject, Tile.Owner owner) {
		id = JsonUtil.GetStringValue(jsonObject, "item_id");

		typeId = JsonUtil.GetIntValue(jsonObject, "item_type");
		levels = FetchItemLevels(jsonObject);
		amount = FetchItemAmounts(jsonObject);

		info = StaticData.ItemArchive.Get(typeId);
		// For an unknown type, both info and command stay null.
		if (info != null) {
			command = info.CreateCommandObject(id, owner, this);
		}
	}

	public EquippedItem(string id, int typeId, LollipopItemLevel levels) {
		this.id = id;
		this.typeId = typeId;

		this.levels = levels;
		amount = 1;

		info = StaticData.ItemArchive.Get(typeId);
		// typeId must exist in ItemArchive, because info is used here without a check.
		command = info.CreateCommandObject(id, Tile.Owner.My, this);
	}

	static int FetchItemAmounts(Dictionary<string, object> jsonObject) {
		// A missing item_amount counts as one item.
		return !jsonObject.ContainsKey("item_amount")
			? 1 : JsonUtil.GetIntValue(jsonObject, "item_amount", 1);
	}

	static LollipopItemLevel FetchItemLevels(Dictionary<string, object> jsonObject) {
		// Without an item_level key, levels stays null.
		var levelsNode = jsonObject.ContainsKey("item_level") ? (
			JsonUtil.GetJsonNode<List<object>>(jsonObject, "item_level")) : null;
		return levelsNode != null ? (new LollipopItemLevel(levelsNode)) : null;
	}

	public BlockFilter GetConstraint() {
		// Without levels, the constraint is a plain BlockColorFilter.
		return (levels == null) ? (new BlockColorFilter() as BlockFilter) : levels.GetConstraint();
	}

	public override string ToString() {
		if (levels != null) {
			var levelString = levels.ToString();
			return string.Format("{0}\n{1}", info.name, levelString);
		} else {
			return info.name;
		}
	}

	public static Dictionary<string, object> CreateTestItem(MarketItemInfo marketItem) {
		var id = marketItem.type.ToString();
		var type = marketItem.type;

		// Market items carry no levels, so their JSON has item_level set to null.
		var test = new EquippedItem(id, type, null);
		return test.ToJsonObject();
	}

	public static Dictionary<string, object> CreateTestItem(CardItemInfo cardItem) {
		var id = cardItem.type.ToString();
		var type = cardItem.type;
		var levels = new LollipopItemLevel(ExtractLevels(cardItem));

		var test = new EquippedItem(id, type, levels);
		return test.ToJsonObject();
	}

	static IList<int> ExtractLevels(IEnumerable<IndividualCardInfo> cards) {
		// Colors without a slot stay 0; with 6 colors and a slot on color 2 at level 3, the result
		// is [0,0,3,0,0,0]. Each color must be below numColors.
		var numColors = BlockNameArchive.Load().numColors;
		var levels = new int[numColors];
		foreach (var card in cards) {
			if (!card.hasSlot)
				continue;
			levels[card.color] = card.level;
		}
		return levels;
	}

	public Dictionary<string, object> ToJsonObject() {
		var json = new Dictionary<string, object>();
		json.Add("item_id", id);
		json.Add("item_type", typeId.ToString());
		json.Add("item_amount", amount.ToString());
		if (levels != null) {
			json.Add("item_level", levels.ToJsonObject());
		} else {
			// The item_level key is always written, set to null when there are no levels.
			json.Add("item_level", null);
		}
		return json;
	}

	private static int[] defaultColors = new []{0, 1, 2, 3, 4, 5};
	private readonly int typeId;

	static IEnumerable<int> randomConstraints {
		get {
			// Random.Range with ints excludes the upper bound, so this is 1 to 6. At 6 all colors
			// come out in order; otherwise that many colors come from a shuffled draw.
			int randomNum = Random.Range(1, 7);
			IEnumerable<int> colors;
			if (randomNum == 6) {
				colors = defaultColors;
			} else {
                if (randomCall == null) {
                    // The delegate is created lazily and cached in the static field for later
                    // calls.
                    randomCall = new FisherYateShuffle.RandomFunction(Random.Range);
                }
				colors = new FisherYateShuffle(randomCall).RandomDraw (defaultColors);
			}
			foreach (var color in colors) {
				// Stops after randomNum colors, so a draw of 3 yields the first three shuffled
				// colors.
				if (randomNum <= 0)
					break;
				yield return color;
				randomNum -= 1;
			}
		}
	}
	
	static IList<int> testLevels {
		get {
			int[] ret = new int[7];
			for (int i = 0; i < ret.Length; i++)
				ret[i] = 0;
			
			// Each drawn color gets a random level from 1 to 9; the other slots stay 0.
			foreach (var c in randomConstraints)
				ret[c] = Random.Range(1, 10);
			
			return ret;
		}
	}

    static FisherYateShuffle.RandomFunction randomCall = null;
}
