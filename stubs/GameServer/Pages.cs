// Stand-in for the game's servers: one handler per page of PROTOCOL.md that the client sends, each
// computed from the request and the in-memory state. Codes and keys follow the client's request classes in src/.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class StandInServer
	{
		Dictionary<string, Func<Dictionary<string, object>, Reply>> pages;
		Dictionary<string, Func<Dictionary<string, object>, Reply>> Pages()
		{
			return pages ?? (pages = new Dictionary<string, Func<Dictionary<string, object>, Reply>> {
				{ "jbn_request_id.php", RequestId }, { "jbn_id_update.php", IdUpdate }, { "jbn_login.php", Login },
				{ "jbn_device_id.php", DeviceId }, { "jbn_user.php", UserData }, { "jbn_user_profile.php", Profile },
				{ "jbn_activate_chest.php", ActivateChest }, { "jbn_open_chest.php", OpenChest }, { "norratia_reward_open.php", RewardOpen },
				{ "jbn_levelup_card.php", LevelupCard }, { "jbn_equip_card.php", EquipCard }, { "jbn_purchase_market_item.php", PurchaseMarketItem },
				{ "jbn_shop_card_list.php", ShopCardList }, { "jbn_purchase_card.php", r => PurchaseCard(r, false) }, { "jbn_purchase_slot.php", r => PurchaseCard(r, true) },
				{ "jbn_purchase_gold.php", PurchaseGold }, { "jbn_purchase.php", PurchaseId },
				{ "norratia_receipt.php", Receipt }, { "jbn_purchaseok.php", PurchaseOk }, { "jbn_purchasefail.php", PurchaseFail },
				{ "jbn_ranking_reward_check.php", RankingRewardCheck }, { "jbn_match.php", FindOpponent }, { "jbn_match_wait.php", WaitOpponent },
				{ "jbn_match_cancel.php", CancelFindOpponent }, { "jbn_duel_start.php", DuelStart }, { "jbn_duel_input.php", DuelInput },
				{ "jbn_duel_output.php", DuelOutput }, { "norratia_duel_validation.php", Validation }, { "jbn_duel_result.php", DuelResult },
				{ "jbn_automatch_result.php", AutoMatchResult }, { "jbn_automatch_item.php", AutomatchItem }, { "jbn_change_automatch.php", ChangeAutoMatch },
				{ "jbn_complete_tutorial.php", CompleteTutorial }, { "jbn_adtrophy.php", AdTrophy }, { "jbn_admarket.php", AdMarket },
				{ "jbn_adchest.php", AdChest }, { "jbn_friends.php", Friends }, { "jbn_request_card.php", RequestCard },
				{ "jbn_friends_gold_give.php", GoldGive }, { "jbn_friends_gold_take.php", GoldTake }, { "jbn_friends_gold_take_all.php", GoldTakeAll },
				{ "jbn_invite_count.php", InviteCount },
				{ "jbn_lookup_friendly_match.php", LookupFriendlyMatch }, { "jbn_friendly_match.php", RequestFriendlyMatch },
				{ "norratia_friendly_match_contact_wait.php", WaitContact }, { "jbn_friendly_match_contact.php", Contact },
				{ "jbn_friendly_match_ready.php", ReadyFriendlyMatch }, { "jbn_friendly_match_ok.php", FriendlyMatchOk },
				{ "norratia_friendly_match_wait.php", WaitFriendlyMatch }, { "jbn_friendly_match_cancel.php", FriendlyMatchCancel },
				{ "jbn_gift.php", RequestGift }, { "jbn_gift_get.php", ReceiveGift }, { "jbn_ranking.php", RankList },
				{ "jbn_ranking_reward.php", RankingReward }, { "jbn_nickname.php", Nickname }, { "jbn_quit.php", QuitUser },
				{ "norratia_survey_check.php", SurveyCheck }, { "norratia_survey.php", Survey }, { "jbn_push_gcm.php", PushToken },
				{ "norratia_crash.php", Crash },
			});
		}

		static readonly string[] aiNicknames = { "Alpha", "Bruno", "Cleo", "Dana", "Emil", "Fern" };
		int nextMatch = 1, nextDuel = 1, nextChest = 1, nextGift = 1, nextPurchase = 1;
		const int FriendGoldAmount = 50, FriendGiveLimit = 10;

		// ---- accounts ----
		Player P(Dictionary<string, object> r, string key = "user_idx")
		{
			Player p;
			if (!players.TryGetValue(Int(r, key), out p)) return null;
			p.lastSeen = Now;
			Daily(p);
			return p;
		}
		static readonly Reply NoUser = new Reply { code = -9999, json = new Dictionary<string, object>() };

		public Player NewPlayer()
		{
			lock (this) return CreatePlayer();
		}
		Player CreatePlayer()
		{
			var p = new Player { idx = nextIdx++, gold = StartGold, freeGem = StartGems, tutorial = startTutorialProgress, lastSeen = Now };
			foreach (var t in new[] { 1100011, 1100002, 1100025 }) p.market[t] = 3;
			foreach (var t in new[] { 1100003, 1100004 })
			{
				var c = p.Card(t);
				c.position = t == 1100003 ? 0 : 1;
				foreach (var color in c.colors) { color.slot = true; color.level = 1; color.exp = 1; }
			}
			for (int i = 0; i < 3; i++) p.freeChests[i] = NewChest(Tables.Wood, p.arena, Now);
			p.blockChest = new BlockChest { id = "b" + nextChest++, arena = p.arena, resetAt = Now.Date.AddDays(1) };
			p.gifts.Add(new Gift { idx = nextGift++, type = "gold", code = 0, amount = 500 });
			foreach (var g in newAccountGifts) p.gifts.Add(new Gift { idx = nextGift++, type = g.type, code = g.code, amount = g.amount });
			players[p.idx] = p;
			Daily(p);
			return p;
		}
		Chest NewChest(int type, int arena, DateTime openAt) { return new Chest { id = "c" + nextChest++, type = type, arena = arena, openAt = openAt }; }

		void Daily(Player p)
		{
			var today = Now.Date;
			if (p.adDay != today) { p.adDay = today; p.adCount = new int[3]; }
			if (p.blockChest != null && p.blockChest.resetAt <= Now)
			{
				p.blockChest.blocks = 0; p.blockChest.opened = false; p.blockChest.arena = p.arena; p.blockChest.resetAt = today.AddDays(1);
			}
			if (p.shopDay != today)
			{
				p.shopDay = today;
				p.deals.Clear();
				var owned = p.cards.Values.SelectMany(c => Enumerable.Range(0, Tables.Colors).Where(i => c.colors[i].slot).Select(i => Tables.CardId(c.type, i))).ToList();
				foreach (var id in owned.OrderBy(_ => random.Next()).Take(3)) p.deals.Add(new Deal { cardId = id });
				var missing = MissingSlots(p, p.arena);
				if (missing.Count > 0) p.deals.Add(new Deal { cardId = missing[random.Next(missing.Count)], isSlot = true });
			}
		}
		List<string> MissingSlots(Player p, int arena)
		{
			return Tables.CardsUpTo(arena).SelectMany(c => Enumerable.Range(0, Tables.Colors).Where(i => !p.Card(c.type).colors[i].slot).Select(i => Tables.CardId(c.type, i))).ToList();
		}

		// RequestId: a guest id, a platform (linked) id and/or a social id find or create an account.
		// "trophy" is present when the account already existed (a link to another account shows it).
		Reply RequestId(Dictionary<string, object> r)
		{
			string guest = Str(r, "guest_id") ?? "", linked = Str(r, "linked_id") ?? "", social = Str(r, "social_id") ?? "";
			Player byGuest = guest == "" ? null : players.Values.FirstOrDefault(x => x.guestId == guest);
			Player byLink = linked == "" && social == "" ? null : players.Values.FirstOrDefault(x => (linked != "" && x.linkedId == linked) || (social != "" && x.socialId == social));
			Player p;
			bool known;
			if (byGuest != null && (linked != "" || social != ""))
			{
				// Linking from a guest account: another account with these ids is shown for a choice.
				if (byLink != null && byLink != byGuest) { p = byLink; known = true; }
				else
				{
					p = byGuest; known = false;
					if (linked != "") p.linkedId = linked;
					if (social != "") p.socialId = social;
				}
			}
			else if (byLink != null) { p = byLink; known = true; }
			else if (byGuest != null) { p = byGuest; known = true; }
			else
			{
				p = NewPlayer(); known = false;
				p.guestId = guest != "" ? guest : "guest" + p.idx + "x" + random.Next(100000, 999999);
				if (linked != "") p.linkedId = linked;
				if (social != "") p.socialId = social;
			}
			var d = D("user_idx", p.idx, "user_id", p.guestId ?? "");
			if (known) { d["trophy"] = p.trophy; d["level"] = p.level; d["gold"] = p.gold; d["gem"] = p.gems; }
			return R(4100, d);
		}

		Reply IdUpdate(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return R(5600, D("status", 0, "user_idx", "0"));
			string linked = Str(r, "user_id") ?? "";
			if (Int(r, "change_account") != 0)
				foreach (var other in players.Values.Where(x => x != p && x.linkedId == linked)) other.linkedId = null;
			p.linkedId = linked;
			return R(5600, D("status", 1, "user_idx", p.idx.ToString()));
		}

		Reply Login(Dictionary<string, object> r)
		{
			var p = P(r);
			var d = Tables.LoginTables(p != null ? p.arena : Tables.arenas[0].id);
			d["polling_interval"] = 1;
			return R(1400, d);
		}

		Reply DeviceId(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p != null) p.deviceId = Str(r, "device_id");
			return R(6900);
		}

		Reply UserData(Dictionary<string, object> r)
		{
			var p = P(r);
			return p == null ? R(7000, D("user_idx", 0)) : R(7000, UserJson(p));
		}

		Reply Profile(Dictionary<string, object> r)
		{
			Player p;
			return players.TryGetValue(Int(r, "user_idx"), out p) ? R(5400, UserJson(p)) : R(5401, D("user_idx", 0));
		}

		public Dictionary<string, object> UserJson(Player p)
		{
			var now = Now;
			var arenaCards = Tables.CardsUpTo(p.arena).Select(c => c.type);
			var cardItems = new List<object>();
			foreach (var type in arenaCards.Concat(p.cards.Keys).Distinct())
			{
				var c = p.Card(type);
				cardItems.Add(D("item_type", type, "equipped_position", c.position, "for_each_color",
					Enumerable.Range(0, Tables.Colors).Select(i => (object)D("card_id", Tables.CardId(type, i), "has_slot", c.colors[i].slot ? 1 : 0, "item_level", c.colors[i].level, "item_exp", c.colors[i].exp)).ToList()));
			}
			var b = p.blockChest;
			int foundCards = p.cards.Values.Sum(c => c.colors.Count(x => x.slot));
			return D("user_idx", p.idx, "nickname", p.nickname, "server_time", Time(now),
				"currency", D("gold", p.gold, "cash_gem", p.cashGem, "free_gem", p.freeGem),
				"combat", D("trophy", p.trophy, "user_level", p.level, "user_exp", p.exp, "arena", p.arena),
				"item", D("market_item", Tables.marketItems.Keys.Select(t => (object)D("item_type", t, "amount", p.market.GetValueOrDefault(t))).ToList(), "card_item", cardItems),
				"chest", D(
					"free_chest", p.freeChests.Where(c => c != null).Select(c => (object)D("chest_id", c.id, "arena", c.arena, "earn_time", Seconds(c.openAt - now))).ToList(),
					"reward_chest", p.rewardChests.Select(c => (object)D("chest_id", c.id, "arena", c.arena, "chest_type", c.type, "is_activate", c.activated ? 1 : 0, "open_time", c.activated ? Seconds(c.openAt - now) : 0)).ToList(),
					"block_chest", D("chest_id", b.id, "arena", b.arena, "reset_time", Seconds(b.resetAt - now), "blocks", b.blocks, "req_block", b.reqBlocks, "is_opened", b.opened ? 1 : 0)),
				"statistic", D("record", p.record, "win", p.win, "perfect_win", p.perfectWin, "found_card", foundCards, "max_card", Tables.cards.Length * Tables.Colors, "highest_trophy", p.highestTrophy),
				"tutorial_progress", p.tutorial, "social_id", p.socialId ?? "",
				"request_card", p.requestCardId == null ? null : D("card_id", p.requestCardId, "amount", 0, "max_amount", p.requestMax),
				"ad_count", p.adCount.Cast<object>().ToList());
		}

		Reply Nickname(Dictionary<string, object> r)
		{
			var p = P(r);
			string name = (Str(r, "nickname") ?? "").Trim();
			bool ok = p != null && name.Length >= 2 && name.Length <= 12 && name.All(char.IsLetterOrDigit)
				&& !players.Values.Any(x => x != p && string.Equals(x.nickname, name, StringComparison.OrdinalIgnoreCase));
			if (!ok) return R(5810, D("status", 0));
			p.nickname = name;
			return R(5800, D("status", 1));
		}

		Reply QuitUser(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return R(4300, D("status", 0));
			players.Remove(p.idx);
			return R(4300, D("status", 1));
		}

		Reply PushToken(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return NoUser;
			p.pushToken = Str(r, "new_token"); p.langType = Int(r, "lang_type");
			return R(3800, D("status", 1));
		}

		Reply SurveyCheck(Dictionary<string, object> r) { var p = P(r); return p == null ? NoUser : R(5500, D("status", p.surveyDone ? 0 : 1)); }
		Reply Survey(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return NoUser;
			p.surveyDone = true;
			p.surveyAnswers = new List<int> { Int(r, "a1"), Int(r, "a2"), Int(r, "a3") };
			return R(5600, D("status", 1));
		}

		// A crash report: its message and player go to the log.
		Reply Crash(Dictionary<string, object> r)
		{
			if (log != null) lock (log) log.WriteLine("crash report from user " + Int(r, "userId") + ": " + Str(r, "message"));
			return R(0);
		}

		// ---- chests ----
		Dictionary<string, object> Gems(Player p, int status) { return D("status", status, "free_gem", p.freeGem, "cash_gem", p.cashGem, "content", D()); }

		// Random content of one chest, added to the player.
		public Dictionary<string, object> GiveChest(Player p, int chestType, int arena)
		{
			var c = Tables.Chest(chestType, arena) ?? Tables.Chest(Tables.Wood, arena);
			int gold = random.Next(c.goldMin, c.goldMax + 1), gem = random.Next(c.gemMin, c.gemMax + 1);
			p.gold += gold; p.freeGem += gem;
			var slots = new List<object>();
			var missing = MissingSlots(p, arena);
			if (c.slot > 0 && missing.Count > 0)
			{
				string id = missing[random.Next(missing.Count)];
				int type, color;
				Tables.ParseCardId(id, out type, out color);
				var cc = p.Card(type).colors[color];
				cc.slot = true; cc.level = Math.Max(cc.level, 1);
				slots.Add(id);
			}
			var got = new Dictionary<string, int>();
			var pool = Tables.CardsUpTo(arena);
			for (int g = 0; g < 4; g++)
			{
				var ofGrade = pool.Where(x => x.grade == g).ToList();
				int left = c.cardsByGrade[g];
				if (ofGrade.Count == 0 || left <= 0) continue;
				int parts = Math.Min(3, left);
				for (int i = 0; i < parts; i++)
				{
					int n = i == parts - 1 ? left : random.Next(1, left - (parts - i - 1) + 1);
					left -= n;
					var card = ofGrade[random.Next(ofGrade.Count)];
					int color = random.Next(Tables.Colors);
					p.Card(card.type).colors[color].exp += n;
					string id = Tables.CardId(card.type, color);
					got[id] = (got.ContainsKey(id) ? got[id] : 0) + n;
				}
			}
			return D("gold", gold, "gem", gem, "slot", slots, "card", got.Select(x => (object)D("card_id", x.Key, "amount", x.Value)).ToList());
		}

		int RequireTime(Chest c) { return Tables.Chest(c.type, c.arena).requireTime; }

		Reply ActivateChest(Dictionary<string, object> r)
		{
			var p = P(r);
			var c = p == null ? null : p.rewardChests.FirstOrDefault(x => x.id == Str(r, "chest_id"));
			if (c == null) return R(1510);
			if (!c.activated) { c.activated = true; c.openAt = Now.AddSeconds(RequireTime(c)); }
			return R(1500, D("open_time", Time(c.openAt), "server_time", Time(Now)));
		}

		Reply OpenChest(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return NoUser;
			string id = Str(r, "chest_id");
			bool useGem = Int(r, "use_gem") != 0, tutorial = Int(r, "is_tutorial") != 0;
			var now = Now;
			int slot = Array.FindIndex(p.freeChests, c => c != null && c.id == id);
			if (slot >= 0)
			{
				var c = p.freeChests[slot];
				if (c.openAt > now) return R(1331, Gems(p, 0));
				p.freeChests[slot] = NewChest(Tables.Wood, p.arena, now.AddHours(FreeChestHours));
				return Opened(p, Tables.Wood, c.arena);
			}
			var reward = p.rewardChests.FirstOrDefault(c => c.id == id);
			if (reward != null)
			{
				int remain = reward.activated ? Seconds(reward.openAt - now) : RequireTime(reward);
				int cost = tutorial || remain <= 0 ? 0 : (remain + 599) / 600;
				if (cost > 0 && !useGem) return R(1331, Gems(p, 0));
				if (!p.SpendGems(cost)) return R(1321, Gems(p, 0));
				p.rewardChests.Remove(reward);
				return Opened(p, reward.type, reward.arena);
			}
			var b = p.blockChest;
			if (b != null && b.id == id)
			{
				if (b.opened || b.blocks < b.reqBlocks) return R(1331, Gems(p, 0));
				b.opened = true;
				return Opened(p, Tables.Block, b.arena);
			}
			int shopType;
			if (id != null && id.StartsWith("shop_") && int.TryParse(id.Substring(5), out shopType) && Tables.shopChestPrices.ContainsKey(shopType))
			{
				if (!p.SpendGems(Tables.shopChestPrices[shopType])) return R(1321, Gems(p, 0));
				return Opened(p, shopType, p.arena);
			}
			return R(1333, Gems(p, 0));
		}
		Reply Opened(Player p, int type, int arena)
		{
			var content = GiveChest(p, type, arena);
			return R(1300, D("status", 1, "free_gem", p.freeGem, "cash_gem", p.cashGem, "content", content));
		}

		// The chest won in a duel, opened at once (gems for the big ones, as ResultPopup asks).
		Reply RewardOpen(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return NoUser;
			var d = FinishedDuel(r, p);
			int s = d == null ? -1 : d.Side(p.idx);
			if (s < 0 || d.chest[s] == 0 || d.chestOpened[s]) return R(5100, Gems(p, 0));
			int type = d.chest[s];
			int cost = Int(r, "use_gem") == 0 ? 0 : type == Tables.DiamondChest ? 144 : type == Tables.Emerald || type == Tables.Sapphire ? 72 : 0;
			if (!p.SpendGems(cost)) return R(5100, Gems(p, 0));
			if (d.chestGiven[s] != null) p.rewardChests.Remove(d.chestGiven[s]);
			d.chestOpened[s] = true;
			var content = GiveChest(p, type, d.arena);
			return R(5100, D("status", 1, "free_gem", p.freeGem, "cash_gem", p.cashGem, "content", content));
		}

		// ---- cards and items ----
		Reply LevelupCard(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return NoUser;
			string id = Str(r, "card_id");
			int type, color, need = 0, gold = 0, userExp = 0, status = 0;
			CardColor cc = null;
			if (Tables.ParseCardId(id, out type, out color))
			{
				cc = p.Card(type).colors[color];
				Tables.LevelRow(Tables.FindCard(type).grade, cc.level, out need, out gold, out userExp);
				if (cc.slot && need > 0 && cc.exp >= need && p.gold >= gold)
				{
					cc.exp -= need; cc.level++; p.gold -= gold; p.AddUserExp(userExp);
					status = 1;
				}
			}
			return R(1200, D("status", status, "card_id", id ?? "", "gold", p.gold, "item_level", cc == null ? 0 : cc.level, "item_exp", cc == null ? 0 : cc.exp, "user_level", p.level, "user_exp", p.exp));
		}

		Reply EquipCard(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return NoUser;
			int type = Int(r, "item_type"), position = Int(r, "equipped_position", -1);
			int deckSize = Tables.deckSizeByLevel[Math.Min(Math.Max(p.level, 1), Tables.deckSizeByLevel.Length) - 1];
			CardState card;
			if (!p.cards.TryGetValue(type, out card) || !card.colors.Any(c => c.slot) || position >= deckSize) return R(1100, D("status", 0));
			foreach (var other in p.cards.Values.Where(c => c != card && position >= 0 && c.position == position)) other.position = card.position;
			card.position = position;
			return R(1100, D("status", 1));
		}

		Reply PurchaseMarketItem(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return NoUser;
			int type = Int(r, "item_type"), amount = Math.Max(0, Int(r, "amount"));
			int price;
			bool known = Tables.marketItems.TryGetValue(type, out price);
			int cost = Int(r, "is_tutorial") != 0 ? 0 : price * amount;
			int status = 0;
			if (known && amount > 0 && p.gold >= cost)
			{
				p.gold -= cost;
				p.market[type] = (p.market.ContainsKey(type) ? p.market[type] : 0) + amount;
				status = 1;
			}
			return R(9000, D("status", status, "gold", p.gold, "item_type", type, "amount", p.market.ContainsKey(type) ? p.market[type] : 0));
		}

		// Buys the equipped market items the player has none of (auto purchase); false when gold is short.
		bool BuyMissingItems(Player p, List<object> items, int reserve)
		{
			var missing = items.Select(ToInt).Where(t => Tables.marketItems.ContainsKey(t) && (!p.market.ContainsKey(t) || p.market[t] <= 0)).Distinct().ToList();
			int cost = missing.Sum(t => Tables.marketItems[t]);
			if (cost > p.gold - reserve) return false;
			p.gold -= cost;
			foreach (var t in missing) p.market[t] = 1;
			return true;
		}

		Reply ShopCardList(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return NoUser;
			Func<bool, List<object>> list = slot => p.deals.Where(x => x.isSlot == slot).Select(x => (object)D("card_id", x.cardId, "purchased_amount", x.purchased)).ToList();
			return R(2100, D("reset_time", Seconds(Now.Date.AddDays(1) - Now), "card_list", list(false), "slot_list", list(true)));
		}

		Reply PurchaseCard(Dictionary<string, object> r, bool isSlot)
		{
			int code = isSlot ? 1900 : 1800;
			var p = P(r);
			if (p == null) return NoUser;
			string id = Str(r, "card_id");
			var deal = p.deals.FirstOrDefault(x => x.cardId == id && x.isSlot == isSlot);
			int type, color;
			if (deal == null || !Tables.ParseCardId(id, out type, out color))
				return R(code, D("status", 0, "gold", p.gold, "free_gem", p.freeGem, "cash_gem", p.cashGem, "purchased_amount", deal == null ? 0 : deal.purchased));
			int grade = Tables.FindCard(type).grade;
			int[] prices = isSlot ? new[] { Tables.SlotValue(grade) * 10 } : Tables.ShopPrices(grade);
			int n = Math.Min(Math.Max(Int(r, "amount"), 0), prices.Length - deal.purchased);
			int total = prices.Skip(deal.purchased).Take(n).Sum();
			int status = 0, gems = Math.Max(0, (total - p.gold + 17) / 18);   // gold short: gems cover it, 18 gold a gem
			if (n > 0 && p.SpendGems(gems))
			{
				p.gold += gems * 18 - total; deal.purchased += n;
				var cc = p.Card(type).colors[color];
				if (isSlot) { cc.slot = true; cc.level = Math.Max(cc.level, 1); } else cc.exp += n;
				status = 1;
			}
			return R(code, D("status", status, "gold", p.gold, "free_gem", p.freeGem, "cash_gem", p.cashGem, "purchased_amount", deal.purchased));
		}

		// ---- purchases (gold for gems; real money is never paid: receipts are always invalid) ----
		Reply PurchaseGold(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return NoUser;
			var bundle = Tables.goldBundles.FirstOrDefault(b => (string)b[0] == Str(r, "product_id"));
			int status = 0;
			if (bundle != null && p.SpendGems((int)bundle[2])) { p.gold += (int)bundle[1]; status = 1; }
			return R(1600, D("status", status, "gold", p.gold, "cash_gem", p.cashGem, "free_gem", p.freeGem));
		}
		Reply PurchaseId(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return NoUser;
			int id = nextPurchase++;
			purchases[id] = new[] { p.idx.ToString(), Str(r, "product_id"), "pending" };
			return R(3400, D("purchase_id", id));
		}
		Reply Receipt(Dictionary<string, object> r)
		{
			var p = P(r);
			string[] purchase;
			if (purchases.TryGetValue(Int(r, "purchase_id"), out purchase)) purchase[2] = "invalid receipt";
			return R(3702, D("status", 0, "cash_gem", p == null ? 0 : p.cashGem));
		}
		Reply PurchaseOk(Dictionary<string, object> r) { return R(3600, D("status", 0)); }
		Reply PurchaseFail(Dictionary<string, object> r)
		{
			string[] purchase;
			if (purchases.TryGetValue(Int(r, "purchase_id"), out purchase)) purchase[2] = "failed: " + Str(r, "error_log");
			return R(3500, D("status", 1));
		}

		// ---- ads ----
		Reply AdMarket(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return NoUser;
			if (p.adCount[0] >= Tables.adMaxCount[0]) return R(6500, D("status", 0));
			p.adCount[0]++; p.freeGem += 10;   // the reward the lobby shows (AdGemPresenter)
			return R(6500, D("status", 1));
		}
		Reply AdChest(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return NoUser;
			var c = p.rewardChests.FirstOrDefault(x => x.id == Str(r, "chest_id"));
			if (c == null || !c.activated || p.adCount[1] >= Tables.adMaxCount[1]) return R(6600, D("status", 0));
			p.adCount[1]++; c.openAt = c.openAt.AddMinutes(-30);
			return R(6600, D("status", 1));
		}

		// A duel against the AI is played under duel number 0 (ProxyDuelInformation.SinglePlay): the player's latest one.
		Duel FinishedDuel(Dictionary<string, object> r, Player p)
		{
			Duel d;
			int idx = Int(r, "duel_idx");
			if (idx == 0) return duels.Values.LastOrDefault(x => x.finished && x.ai && x.Side(p.idx) >= 0);
			duels.TryGetValue(idx, out d);
			return d;
		}

		Reply AdTrophy(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return NoUser;
			var d = FinishedDuel(r, p);
			int s = d == null ? -1 : d.Side(p.idx);
			if (s < 0 || d.trophyDiff[s] >= 0 || d.adTrophy[s] || p.adCount[2] >= Tables.adMaxCount[2]) return R(6700, D("status", 0));
			d.adTrophy[s] = true; p.adCount[2]++;
			p.SetTrophy(p.trophy + (int)Math.Round(-d.trophyDiff[s] * 0.5));
			return R(6700, D("status", 1));
		}

		// ---- friends, gifts, ranking ----
		string Today { get { return Now.Date.ToString("yyyyMMdd"); } }
		int[] GoldRecord(int giver, int receiver)
		{
			int[] rec;
			return friendGold.TryGetValue(giver + ":" + receiver, out rec) && rec[0].ToString() == Today ? rec : null;
		}
		bool Online(Player q) { return (Now - q.lastSeen).TotalSeconds < 60; }

		Reply Friends(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return NoUser;
			var ids = new HashSet<string>(List(r, "friend_ids").Where(x => x != null).Select(x => x.ToString()));
			var list = players.Values.Where(q => q != p && q.socialId != null && ids.Contains(q.socialId)).Select(q =>
			{
				var given = GoldRecord(p.idx, q.idx);
				var received = GoldRecord(q.idx, p.idx);
				return (object)D("idx", q.idx, "id", q.socialId, "level", q.level, "trophy", q.trophy, "gold_donation", given != null ? 1 : 0,
					"give_gold", received != null ? 1 : 0, "give_yet", received != null && received[1] != 0 ? 1 : 0, "is_new", friendsListed.Add(p.idx + ":" + q.idx) ? 1 : 0, "is_online", Online(q) ? 1 : 0);
			}).ToList();
			int givenToday = players.Keys.Count(q => GoldRecord(p.idx, q) != null);
			return R(2500, D("available_give_count", Math.Max(0, FriendGiveLimit - givenToday), "friends", list));
		}
		Reply GoldGive(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return NoUser;
			int q = Int(r, "friend_idx");
			int givenToday = players.Keys.Count(x => GoldRecord(p.idx, x) != null);
			if (!players.ContainsKey(q) || q == p.idx || GoldRecord(p.idx, q) != null || givenToday >= FriendGiveLimit) return R(6100, D("status", 0));
			friendGold[p.idx + ":" + q] = new[] { int.Parse(Today), 0 };
			return R(6100, D("status", 1));
		}
		bool Take(Player p, int giver)
		{
			var rec = GoldRecord(giver, p.idx);
			if (rec == null || rec[1] != 0) return false;
			rec[1] = 1; p.gold += FriendGoldAmount;
			return true;
		}
		Reply GoldTake(Dictionary<string, object> r) { var p = P(r); return p == null ? NoUser : R(6200, D("status", Take(p, Int(r, "friend_idx")) ? 1 : 0)); }
		Reply GoldTakeAll(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return NoUser;
			int taken = List(r, "friends_idxs").Count(x => Take(p, ToInt(x)));
			return R(6300, D("status", taken > 0 ? 1 : 0));
		}

		Reply RequestCard(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return NoUser;
			int type, color;
			string id = Str(r, "card_id");
			if (!Tables.ParseCardId(id, out type, out color)) return R(2600, D("status", 0));
			int max = Tables.RequestMax(Tables.FindCard(type).grade);
			if (max <= 0) return R(2610, D("status", 0));
			p.requestCardId = id; p.requestMax = max;
			return R(2600, D("status", 1, "max_amount", max));
		}

		Reply InviteCount(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return NoUser;
			p.inviteCount += Math.Max(0, Int(r, "invite_count"));
			return R(6400, D("status", 1));
		}

		Reply RequestGift(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return NoUser;
			return R(4700, D("gift", p.gifts.Select(g => (object)D("gift_idx", g.idx, "gift_type", g.type, "item_code", g.code, "gift_amount", g.amount)).ToList()));
		}
		Reply ReceiveGift(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return NoUser;
			var g = p.gifts.FirstOrDefault(x => x.idx == Int(r, "gift_idx"));
			if (g == null) return R(4800, D("status", 0));
			p.gifts.Remove(g);
			int type, color;
			switch (g.type)
			{
			case "gold": p.gold += g.amount; break;
			case "gem": p.freeGem += g.amount; break;
			case "card": if (Tables.ParseCardId(g.code.ToString(), out type, out color)) p.Card(type).colors[color].exp += g.amount; break;
			case "market_item": p.market[g.code] = (p.market.ContainsKey(g.code) ? p.market[g.code] : 0) + g.amount; break;
			}
			return R(4800, D("status", 1));
		}

		List<Player> Ranked() { return players.Values.OrderByDescending(x => x.trophy).ThenBy(x => x.idx).ToList(); }
		static int RankReward(int rank) { return rank >= 1 && rank <= Tables.rankingReward.Length ? Tables.rankingReward[rank - 1] : 0; }
		Reply RankList(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return NoUser;
			var ranked = Ranked();
			int mine = ranked.IndexOf(p) + 1;
			return R(5200, D("my_trophy", p.trophy, "my_rank", mine, "my_reward", RankReward(mine),
				"ranking_list", ranked.Take(50).Select((q, i) => (object)D("user_idx", q.idx, "nickname", q.nickname, "user_trophy", q.trophy, "user_reward", RankReward(i + 1), "ranking", i + 1)).ToList(),
				"ranking_reward", Tables.rankingReward.Cast<object>().ToList()));
		}
		// Ends the ranking season: every ranked player with a reward gets it waiting for RankingReward.
		void EndSeason()
		{
			var ranked = Ranked();
			for (int i = 0; i < ranked.Count; i++)
				ranked[i].seasonReward = new SeasonReward { trophy = ranked[i].trophy, rank = i + 1, reward = RankReward(i + 1), state = RankReward(i + 1) > 0 ? 1 : 0 };
		}
		Reply RankingRewardCheck(Dictionary<string, object> r)
		{
			var p = P(r);
			return p == null ? NoUser : R(5700, D("reward_yn", p.seasonReward != null && p.seasonReward.state == 1 ? 1 : 0));
		}
		Reply RankingReward(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return NoUser;
			var s = p.seasonReward;
			int yn = s == null ? 0 : s.state;
			if (yn == 1) { p.freeGem += s.reward; s.state = 2; }
			return R(5300, D("user_idx", p.idx.ToString(), "reward_yn", yn, "final_trophy", s == null ? 0 : s.trophy, "final_ranking", s == null ? 0 : s.rank, "final_reward", s == null ? 0 : s.reward));
		}
	}
}
