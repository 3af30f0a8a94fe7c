// Stand-in for the game's servers: THE STATIC TABLES the login answer sends (arenas, cards, market
// items, chests, shop, levels). The CSV files in assets/Csv (Arena, CardId, Items) must agree with the
// ids here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public static class Tables
	{
		// CardGrade in src/CardInventory.cs: Diamond 0, Gold 1, Silver 2, Normal 3.
		public const int Diamond = 0, Gold = 1, Silver = 2, Normal = 3;
		public const int Colors = 6;

		// ChestType in src/ChestType.cs.
		public const int Wood = 1100050, Block = 1100051, SilverChest = 1100052, GoldChest = 1100053, Emerald = 1100054,
			Sapphire = 1100055, DiamondChest = 1100056, Tutorial1 = 1100057, Tutorial2 = 1100058, Tutorial3 = 1100059,
			ShopEmerald = 1100060, ShopSapphire = 1100061, ShopDiamond = 1100062;

		public class Card { public int type, grade; }
		public class Arena { public int id, turnLimit, trophy; public int[] newCards; }

		// Card types (named in assets/Csv/CardId.csv). Card id of a colour: type * 10 + colour.
		public static readonly Card[] cards = {
			C(1100003, Normal), C(1100004, Normal), C(1100005, Normal), C(1100006, Normal), C(1100007, Normal), C(1100010, Normal), C(1100013, Normal),
			C(1100008, Silver), C(1100009, Silver), C(1100014, Silver), C(1100016, Silver), C(1100018, Silver),
			C(1100015, Gold), C(1100017, Gold), C(1100019, Gold), C(1100020, Gold), C(1100022, Gold),
			C(1100021, Diamond), C(1100023, Diamond), C(1100026, Diamond), C(1100027, Diamond),
		};
		// Market items (match items) and their gold prices.
		public static readonly Dictionary<int, int> marketItems = new Dictionary<int, int> {
			{ 1100001, 100 }, { 1100002, 100 }, { 1100011, 150 }, { 1100012, 150 }, { 1100024, 200 }, { 1100025, 200 },
		};
		// Arenas in trophy order; 9999999 is the point arena, sent as the coming-soon arena.
		public static readonly Arena[] arenas = {
			A(4000001, 20, 0, 1100003, 1100004, 1100005, 1100006, 1100007, 1100010, 1100013),
			A(4000002, 22, 300, 1100008, 1100009, 1100014),
			A(4000004, 24, 600, 1100016, 1100018, 1100015),
			A(4000005, 24, 1000, 1100017, 1100019, 1100020),
			A(4000003, 26, 1500, 1100022, 1100021, 1100023),
			A(4000006, 26, 2000, 1100026),
			A(9999999, 30, 3000, 1100027),
		};
		public const int ComingSoonArena = 9999999;
		public static readonly int[] userReqExp = { 20, 50, 100, 200, 400, 800, 1500, 3000, 6000, 10000, 20000, 40000, 80000 };
		public static readonly int[] deckSizeByLevel = { 2, 3, 4, 5, 6 };
		public static readonly int[] betCandidates = { 0, 100, 500, 1000 };
		public static readonly int[] adRate = { 3, 3, 3 };
		public static readonly int[] adMaxCount = { 5, 5, 10 };   // market, chest, trophy
		public static readonly int[] rankingReward = { 500, 300, 200, 100, 100, 50, 50, 50, 50, 50 };   // gems by rank 1..10
		public static readonly int[] chestRange = { SilverChest, GoldChest, Emerald, Sapphire, DiamondChest };
		public static readonly int[] chestWeights = { 50, 30, 10, 7, 3 };
		// Gold bought with gems, gems bought with money (price in cents; the store is never paid).
		// Product ids are numbers: the client parses them to pick the bundle's picture (MoneyPurchasePopup).
		public static readonly object[][] goldBundles = { new object[] { "1", 1000, 60 }, new object[] { "2", 5000, 280 }, new object[] { "3", 20000, 1000 } };
		public static readonly object[][] gemBundles = { new object[] { "4", 80, 99 }, new object[] { "5", 500, 499 }, new object[] { "6", 1200, 999 }, new object[] { "7", 2500, 1999 }, new object[] { "8", 6500, 4999 } };
		public static readonly Dictionary<int, int> shopChestPrices = new Dictionary<int, int> { { ShopEmerald, 200 }, { ShopSapphire, 450 }, { ShopDiamond, 900 } };

		// Per grade: card level table (cards needed, gold, user exp per level), shop prices, slot value, request max.
		static readonly int[] levelCards = { 2, 4, 10, 20, 50, 100, 200, 400, 800, 1000 };
		static readonly int[] levelGold = { 5, 20, 50, 150, 400, 1000, 2000, 4000, 8000, 20000 };
		static readonly int[] levelUserExp = { 4, 5, 6, 10, 25, 50, 100, 200, 400, 800 };
		static readonly int[] gradeDivisor = { 50, 20, 5, 1 };      // fewer cards per level for rarer grades
		static readonly int[] gradeStart = { 7, 5, 2, 0 };          // rarer grades start at a higher level row
		static readonly int[] slotValue = { 1000, 250, 50, 10 };
		static readonly int[] requestMax = { 1, 1, 4, 40 };

		public static int MaxLevel(int grade) { return levelCards.Length - gradeStart[grade]; }
		public static void LevelRow(int grade, int level, out int cards, out int gold, out int userExp)
		{
			cards = gold = userExp = 0;
			int row = level - 1 + gradeStart[grade];
			if (level < 1 || row >= levelCards.Length) return;
			cards = Math.Max(1, levelCards[row] / gradeDivisor[grade]);
			gold = levelGold[row];
			userExp = levelUserExp[row];
		}
		public static int[] ShopPrices(int grade)
		{
			int basePrice = new[] { 2000, 500, 100, 20 }[grade], count = new[] { 1, 5, 10, 10 }[grade];
			return Enumerable.Range(1, count).Select(i => basePrice * i).ToArray();
		}
		public static int SlotValue(int grade) { return slotValue[grade]; }
		public static int RequestMax(int grade) { return requestMax[grade]; }

		public static Card FindCard(int type) { return cards.FirstOrDefault(c => c.type == type); }
		public static string CardId(int type, int color) { return (type * 10 + color).ToString(); }
		public static bool ParseCardId(string id, out int type, out int color)
		{
			type = color = 0;
			long n;
			if (!long.TryParse(id, out n) || FindCard((int)(n / 10)) == null || n % 10 >= Colors) return false;
			type = (int)(n / 10); color = (int)(n % 10);
			return true;
		}
		public static int ArenaIndex(int arenaId) { return Math.Max(0, Array.FindIndex(arenas, a => a.id == arenaId)); }
		public static int ArenaFromTrophy(int trophy) { return arenas.Last(a => a.trophy <= trophy).id; }
		// Card types a chest of this arena may hold: every card unlocked up to that arena.
		public static List<Card> CardsUpTo(int arenaId)
		{
			int index = ArenaIndex(arenaId);
			var types = arenas.Take(index + 1).SelectMany(a => a.newCards);
			return types.Select(FindCard).ToList();
		}

		public class ChestContent { public int goldMin, goldMax, gemMin, gemMax, slot, requireTime; public int[] cardsByGrade = new int[4]; }
		// Chest contents; m grows with the arena (1 for the first arena).
		public static ChestContent Chest(int chestType, int arenaId)
		{
			int m = ArenaIndex(arenaId) + 1;
			var c = new ChestContent();
			switch (chestType)
			{
			case Wood: Set(c, 10, 20, 0, 0, 0, 0, m, 3, 0, 0, 0); break;
			case Block: Set(c, 50, 100, 0, 0, 1, 0, m, 10, 2, 0, 0); break;
			case SilverChest: Set(c, 20, 40, 0, 0, 0, 3 * 3600, m, 6, 1, 0, 0); break;
			case GoldChest: Set(c, 60, 120, 0, 0, 0, 8 * 3600, m, 15, 3, 1, 0); break;
			case Emerald: case ShopEmerald: Set(c, 150, 300, 1, 3, 1, chestType == Emerald ? 12 * 3600 : 0, m, 30, 8, 2, 0); break;
			case Sapphire: case ShopSapphire: Set(c, 300, 600, 2, 5, 1, chestType == Sapphire ? 12 * 3600 : 0, m, 60, 15, 4, 1); break;
			case DiamondChest: case ShopDiamond: Set(c, 600, 1200, 5, 10, 1, chestType == DiamondChest ? 24 * 3600 : 0, m, 120, 30, 8, 2); break;
			case Tutorial1: case Tutorial2: case Tutorial3: Set(c, 50, 50, 0, 0, 1, 0, 1, 5, 0, 0, 0); break;
			default: return null;
			}
			return c;
		}
		static void Set(ChestContent c, int g0, int g1, int e0, int e1, int slot, int time, int m, int normal, int silver, int gold, int diamond)
		{
			c.goldMin = g0 * m; c.goldMax = g1 * m; c.gemMin = e0; c.gemMax = e1; c.slot = slot; c.requireTime = time;
			c.cardsByGrade[Normal] = normal * m; c.cardsByGrade[Silver] = silver * m; c.cardsByGrade[Gold] = gold * (m + 1) / 2; c.cardsByGrade[Diamond] = diamond;
		}
		public static readonly int[] allChestTypes = { Wood, Block, SilverChest, GoldChest, Emerald, Sapphire, DiamondChest, Tutorial1, Tutorial2, Tutorial3, ShopEmerald, ShopSapphire, ShopDiamond };

		// The login answer's static part (jbn_login.php). playerArena fills the shop chests' arena.
		public static Dictionary<string, object> LoginTables(int playerArena)
		{
			var d = new Dictionary<string, object>();
			d["user_req_exp"] = userReqExp.Cast<object>().ToList();
			d["market_item"] = marketItems.Select(p => (object)new Dictionary<string, object> { { "item_type", p.Key }, { "price", p.Value } }).ToList();
			d["card_item"] = cards.Select(c => (object)CardRow(c)).ToList();
			var chests = new List<object>();
			foreach (var type in allChestTypes)
				foreach (var arena in arenas)
				{
					var c = Chest(type, arena.id);
					var cardList = new List<object>();
					for (int g = 0; g < 4; g++)
						if (c.cardsByGrade[g] > 0) cardList.Add(new Dictionary<string, object> { { "grade", g }, { "amount", c.cardsByGrade[g] } });
					chests.Add(new Dictionary<string, object> {
						{ "chest_type", type }, { "arena", arena.id },
						{ "gold_range", new Dictionary<string, object> { { "min_value", c.goldMin }, { "max_value", c.goldMax } } },
						{ "gem_range", new Dictionary<string, object> { { "min_value", c.gemMin }, { "max_value", c.gemMax } } },
						{ "slot", c.slot }, { "card", cardList }, { "require_time", c.requireTime } });
				}
			d["chest"] = chests;
			d["shop"] = new Dictionary<string, object> {
				{ "chest", shopChestPrices.Select(p => (object)new Dictionary<string, object> { { "chest_id", "shop_" + p.Key }, { "chest_type", p.Key }, { "arena", playerArena }, { "price", p.Value } }).ToList() },
				{ "gold", goldBundles.Select(b => (object)new Dictionary<string, object> { { "product_id", b[0] }, { "amount", b[1] }, { "price", b[2] } }).ToList() },
				{ "gem", gemBundles.Select(b => (object)new Dictionary<string, object> { { "product_id", b[0] }, { "amount", b[1] }, { "price", b[2] } }).ToList() } };
			d["deck_size_level"] = deckSizeByLevel.Cast<object>().ToList();
			d["arena"] = arenas.Select(a => (object)new Dictionary<string, object> { { "arena_id", a.id }, { "turn_limit", a.turnLimit }, { "trophy", a.trophy }, { "card", a.newCards.Cast<object>().ToList() } }).ToList();
			d["arena_array"] = arenas.Where(a => a.id != ComingSoonArena).Select(a => (object)a.id).ToList();
			d["commingsoon_arena"] = ComingSoonArena;
			d["available_os_type"] = new List<object> { "android" };
			d["friendly_match_bet_candidates"] = betCandidates.Cast<object>().ToList();
			d["ad_rate"] = adRate.Cast<object>().ToList();
			d["ad_count"] = adMaxCount.Cast<object>().ToList();
			return d;
		}
		static Dictionary<string, object> CardRow(Card c)
		{
			var levels = new List<object>();
			for (int level = 1; level <= MaxLevel(c.grade); level++)
			{
				int cards, gold, userExp;
				LevelRow(c.grade, level, out cards, out gold, out userExp);
				levels.Add(new Dictionary<string, object> { { "item_req_exp", cards }, { "price", gold }, { "get_exp", userExp } });
			}
			return new Dictionary<string, object> {
				{ "item_type", c.type }, { "grade", c.grade }, { "require_table", levels }, { "slot_value", SlotValue(c.grade) },
				{ "shop_value", ShopPrices(c.grade).Cast<object>().ToList() } };
		}
		static Card C(int type, int grade) { return new Card { type = type, grade = grade }; }
		static Arena A(int id, int turnLimit, int trophy, params int[] newCards) { return new Arena { id = id, turnLimit = turnLimit, trophy = trophy, newCards = newCards }; }
	}
}
