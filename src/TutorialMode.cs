/*
 * Tutorial game-mode asset built on SpreadColorMode. It supplies a fixed starting board from the
 * initialBlocks text, a preset item loadout, and a progress value. GetItems turns market items and
 * then card items into JSON-ready objects. MoveToNextTurn picks its turn logic based on whether a
 * scenario asset is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Tutorial Mode", menuName = "Leaf Drop/Tutorial Mode")]
public class TutorialMode : SpreadColorMode
{
	[TextArea(9, 99)]
	public string initialBlocks = string.Empty;

	public bool expandBoardSettings;

	public MarketItem[] marketItems;

	public CardItem[] cardItems;

	public TextAsset scenario;

	public InGameTutorialPopup[] messages;

	public TutorialProgress progress;

	public TutorialProgress nextProgress
	{
		get
		{
			// Adding 1 to the last enum member yields a number with no name.
			return progress + 1;
		}
	}

	public List<object> GetItems()
	{
		// Market items come first, then card items, each in array order.
		List<EquippedItem> list = new List<EquippedItem>(this.GetItemList());
		return list.ConvertAll<object>((EquippedItem item) => item.ToJsonObject());
	}

	private IEnumerable<EquippedItem> GetItemList()
	{
		MarketItem[] itemArray = marketItems;
		for (int i = 0; i < itemArray.Length; i++)
		{
			yield return itemArray[i].Get();
		}
		CardItem[] items = cardItems;
		for (int i = 0; i < items.Length; i++)
		{
			yield return items[i].Get();
		}
	}

	public override InitialBlocks GetInitialBlocks(int width)
	{
		return new InitialBlocks(width, initialBlocks);
	}

	public override DuelPlayerInfo MoveToNextTurn()
	{
		// Without a scenario, the overload receives whether currentPlayer is already set; with a
		// scenario, the base turn logic runs.
		if (scenario == null)
			return this.MoveToNextTurn(currentPlayer != null);
		else
			return base.MoveToNextTurn();
	}

	[Serializable]
	public struct MarketItem
	{
		public int type;
		public EquippedItem Get()
		{
			// The id joins a prefix with the type, so type 3 gives "marketItem_3"; market items
			// carry null level data.
			var id = "marketItem_" + type;
			return new EquippedItem(id, type, (LollipopItemLevel)null);
		}
	}

	[Serializable]
	public struct CardItem
	{
		public int type;
		[Tooltip("0,1,2,3,4,5")]
		public string levels;
		public EquippedItem Get()
		{
			var id = "cardItem_" + type;
			return new EquippedItem(id, type, ConvertLevel(levels));
		}
		static LollipopItemLevel ConvertLevel(string levels)
		{
			// Text such as "0,1,2" is wrapped into "[0,1,2]" so MiniJSON parses it as a list for
			// the level object.
			var modified = string.Format("[{0}]",levels);
			var list = MiniJSON.Json.Deserialize(modified) as List<object>;
			return new LollipopItemLevel(list);
		}
	}
}
