// Stand-in for the game's servers: the in-memory state (players, chests, cards, duels, waiting
// players, friendly-match challenges, gifts). Read by tests through StandInServer.players etc.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public class CardColor { public bool slot; public int level, exp; }
	public class CardState { public int type, position = -1; public CardColor[] colors = Enumerable.Range(0, Tables.Colors).Select(_ => new CardColor()).ToArray(); }
	public class Chest { public string id; public int type, arena; public bool activated; public DateTime openAt; }
	public class BlockChest { public string id; public int arena, blocks, reqBlocks = 30; public bool opened; public DateTime resetAt; }
	public class Deal { public string cardId; public bool isSlot; public int purchased; }
	public class Gift { public int idx, code, amount; public string type; }
	public class SeasonReward { public int trophy, rank, reward, state; }   // state: 1 waiting, 2 claimed

	public class Player
	{
		public int idx;
		public string guestId, linkedId, socialId, deviceId, pushToken, nickname = "";
		public int gold, cashGem, freeGem, trophy, highestTrophy, level = 1, exp, tutorial;
		public int record, win, perfectWin, inviteCount, langType;
		public bool surveyDone;
		public Dictionary<int, CardState> cards = new Dictionary<int, CardState>();
		public Dictionary<int, int> market = new Dictionary<int, int>();
		public Chest[] freeChests = new Chest[3];
		public List<Chest> rewardChests = new List<Chest>();
		public BlockChest blockChest;
		public string requestCardId; public int requestMax;
		public int[] adCount = new int[3];
		public DateTime adDay, shopDay, lastSeen;
		public List<Deal> deals = new List<Deal>();
		public List<Gift> gifts = new List<Gift>();
		public SeasonReward seasonReward;
		public List<int> surveyAnswers;

		public int gems { get { return cashGem + freeGem; } }
		public int arena { get { return Tables.ArenaFromTrophy(trophy); } }
		// Free gems are spent first.
		public bool SpendGems(int amount)
		{
			if (amount > gems) return false;
			int fromFree = Math.Min(freeGem, amount);
			freeGem -= fromFree; cashGem -= amount - fromFree;
			return true;
		}
		public CardState Card(int type)
		{
			CardState c;
			if (!cards.TryGetValue(type, out c)) cards[type] = c = new CardState { type = type };
			return c;
		}
		public void AddUserExp(int amount)
		{
			exp += amount;
			while (level <= Tables.userReqExp.Length && exp >= Tables.userReqExp[level - 1]) { exp -= Tables.userReqExp[level - 1]; level++; }
		}
		public void SetTrophy(int value)
		{
			trophy = Math.Max(0, value);
			highestTrophy = Math.Max(highestTrophy, trophy);
		}
	}

	public class Duel
	{
		public int idx, seed, first, arena, bet;
		public bool friendly, ai;
		public int[] users = new int[2];
		public string[] nicknames = new string[2];
		public int[] trophies = new int[2];
		public List<object>[] items = { new List<object>(), new List<object>() };
		public List<Dictionary<string, object>>[] moves = { new List<Dictionary<string, object>>(), new List<Dictionary<string, object>>() };
		public int[] movesRead = new int[2];
		public List<string>[] hashes = { new List<string>(), new List<string>() };
		public int[] resolved = new int[2];
		public int[][] scores = { new int[2], new int[2] };   // per player: my, opponent, as last reported
		public DateTime[] lastSeen = new DateTime[2];
		public bool[] gone = new bool[2];
		public bool finished;
		public int winner = -1;           // player index, 2 = draw, -1 = not decided
		public int[] trophyDiff = new int[2], goldDiff = new int[2];
		public int[] chest = new int[2];   // chest type won, 0 none
		public Chest[] chestGiven = new Chest[2];
		public bool[] chestOpened = new bool[2], adTrophy = new bool[2];

		public int Side(int user) { return users[0] == user ? 0 : users[1] == user ? 1 : -1; }
	}

	public class Waiting { public int matchIdx, user; public DateTime since, lastPoll; public Duel duel; public bool canceled, ai; public List<object> items; public string nickname; }

	public class Challenge
	{
		public int from, to, bet, matchIdx;
		public int state;                 // 1 waiting for the answer, 0 accepted (contact), 2 refused or cancelled
		public DateTime limit;
		public bool readyFrom, readyTo;
		public List<object> itemsFrom, itemsTo;
		public string nameFrom, nameTo;
		public Duel duel;
	}
}
