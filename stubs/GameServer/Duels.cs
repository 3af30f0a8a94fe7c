// Stand-in for the game's servers: matchmaking (two waiting players are paired, an AI duel when
// nobody else waits), friendly-match challenges, move relay, board validation and duel results.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class StandInServer
	{
		// Items a player brings to a duel: equipped market items still owned, and equipped cards with
		// their level per colour (the format of the client's EquippedItem.ToJsonObject).
		List<object> DuelItems(Player p, List<object> marketTypes)
		{
			var items = new List<object>();
			foreach (var t in marketTypes.Select(ToInt).Distinct())
				if (p.market.ContainsKey(t) && p.market[t] > 0)
					items.Add(D("item_id", t.ToString(), "item_type", t.ToString(), "item_amount", p.market[t].ToString(), "item_level", null));
			foreach (var c in p.cards.Values.Where(c => c.position >= 0 && c.colors.Any(x => x.slot)).OrderBy(c => c.position))
				items.Add(D("item_id", c.type.ToString(), "item_type", c.type.ToString(), "item_amount", "1",
					"item_level", c.colors.Select(x => (object)(x.slot ? Math.Max(x.level, 1) : 0)).ToList()));
			return items;
		}

		Duel NewDuel(Player a, Player b, List<object> itemsA, List<object> itemsB, bool friendly, int bet, string nameA = null, string nameB = null)
		{
			var d = new Duel { idx = nextDuel++, seed = random.Next(1, int.MaxValue), friendly = friendly, bet = bet, arena = a.arena };
			d.users[0] = a.idx; d.nicknames[0] = string.IsNullOrEmpty(nameA) ? Name(a) : nameA; d.trophies[0] = a.trophy; d.items[0] = DuelItems(a, itemsA);
			if (b != null) { d.users[1] = b.idx; d.nicknames[1] = string.IsNullOrEmpty(nameB) ? Name(b) : nameB; d.trophies[1] = b.trophy; d.items[1] = DuelItems(b, itemsB); }
			else
			{
				d.ai = true; d.users[1] = -d.idx; d.nicknames[1] = aiNicknames[random.Next(aiNicknames.Length)];
				d.trophies[1] = Math.Max(0, a.trophy + random.Next(-50, 50));
			}
			d.first = d.users[random.Next(2)];
			if (d.first <= 0) d.first = a.idx;
			d.lastSeen[0] = d.lastSeen[1] = Now;
			duels[d.idx] = d;
			return d;
		}
		static string Name(Player p) { return string.IsNullOrEmpty(p.nickname) ? "Player" + p.idx : p.nickname; }

		// ---- auto match ----
		Reply FindOpponent(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return NoUser;
			var items = List(r, "market_item");
			if (!BuyMissingItems(p, items, 0)) return R(1000, D("match_status", 2));
			foreach (var old in waiting.Where(w => w.user == p.idx && w.duel == null)) old.canceled = true;
			var mine = new Waiting { matchIdx = nextMatch++, user = p.idx, since = Now, lastPoll = Now, items = items, nickname = Str(r, "nickname") };
			var other = waiting.FirstOrDefault(w => !w.canceled && w.duel == null && w.user != p.idx && (Now - w.lastPoll).TotalSeconds < 10 && players.ContainsKey(w.user));
			waiting.Add(mine);
			if (other == null) return R(1000, D("match_status", 1, "match_idx", mine.matchIdx));
			other.duel = mine.duel = NewDuel(players[other.user], p, other.items, items, false, 0, other.nickname, mine.nickname);
			return R(1000, D("match_status", 0, "match_idx", mine.matchIdx));
		}

		Reply WaitOpponent(Dictionary<string, object> r)
		{
			var p = P(r);
			var w = p == null ? null : waiting.FirstOrDefault(x => x.matchIdx == Int(r, "match_idx") && x.user == p.idx);
			if (w == null || w.canceled) return R(2000, D("match_status", 2));
			w.lastPoll = Now;
			double waited = (Now - w.since).TotalSeconds;
			if (w.duel == null && waited >= aiWaitSeconds) { w.duel = NewDuel(p, null, w.items, null, false, 0, w.nickname); w.ai = true; }
			if (w.duel == null) return R(2000, D("match_status", 1, "approximate_wait_time", (int)Math.Ceiling(aiWaitSeconds - waited)));
			if (!w.ai) return R(2000, D("match_status", 0, "approximate_wait_time", 0));
			return R(2000, D("match_status", 3, "approximate_wait_time", 0, "nickname", w.duel.nicknames[1], "duel_idx", w.duel.idx, "ai_type", 1 + Tables.ArenaIndex(p.arena) % 3));
		}

		Reply CancelFindOpponent(Dictionary<string, object> r)
		{
			var p = P(r);
			var w = p == null ? null : waiting.FirstOrDefault(x => x.matchIdx == Int(r, "match_idx") && x.user == p.idx);
			if (w == null || w.duel != null) return R(2310, D("status", 0));
			w.canceled = true;
			return R(2300, D("status", 1));
		}

		// The duel a match number leads to, for this player.
		Duel DuelOfMatch(int matchIdx, int user)
		{
			var w = waiting.FirstOrDefault(x => x.matchIdx == matchIdx && x.user == user);
			if (w != null) return w.duel;
			var c = challenges.FirstOrDefault(x => x.matchIdx == matchIdx && x.duel != null && x.duel.Side(user) >= 0);
			return c == null ? null : c.duel;
		}

		Reply DuelStart(Dictionary<string, object> r)
		{
			var p = P(r);
			var d = p == null ? null : DuelOfMatch(Int(r, "match_idx"), p.idx);
			if (d == null) return R(3010);
			int s = d.Side(p.idx), o = 1 - s;
			d.lastSeen[s] = Now;
			return R(3000, D("duel_idx", d.idx, "match_user_idx", d.users[o], "nickname", d.nicknames[o], "opponent_trophy", d.trophies[o],
				"seed_value", d.seed, "arena", d.arena, "first_user", d.first, "match_user_items", d.items[o], "my_items", d.items[s]));
		}

		// ---- turns ----
		Duel Touch(Dictionary<string, object> r, Player p, out int side)
		{
			Duel d;
			side = -1;
			if (p == null || !duels.TryGetValue(Int(r, "duel_idx"), out d)) return null;
			side = d.Side(p.idx);
			if (side < 0) return null;
			d.lastSeen[side] = Now;
			return d;
		}
		bool OpponentGone(Duel d, int s)
		{
			int o = 1 - s;
			return !d.ai && (d.gone[o] || (Now - d.lastSeen[o]).TotalSeconds > opponentTimeoutSeconds);
		}

		Reply DuelInput(Dictionary<string, object> r)
		{
			var p = P(r);
			int s;
			var d = Touch(r, p, out s);
			if (d == null || d.finished) return R(5000, D("move_check", 2));
			var move = r.Where(x => x.Key != "duel_idx" && x.Key != "user_idx").ToDictionary(x => x.Key, x => x.Value);
			int itemType = ToInt(Str(move, "used_item_id"));   // a market item used in this move is spent
			if (Tables.marketItems.ContainsKey(itemType) && p.market.ContainsKey(itemType) && p.market[itemType] > 0) p.market[itemType]--;
			d.moves[1 - s].Add(move);
			return R(5000, D("move_check", 1));
		}

		Reply DuelOutput(Dictionary<string, object> r)
		{
			var p = P(r);
			int s;
			var d = Touch(r, p, out s);
			if (d == null) return R(6000, D("status", 3));
			if (d.movesRead[s] < d.moves[s].Count)
			{
				var reply = new Dictionary<string, object>(d.moves[s][d.movesRead[s]++]);
				reply["status"] = 1;
				return R(6010, reply);
			}
			return OpponentGone(d, s) ? R(6000, D("status", 2)) : R(6000, D("status", 0));
		}

		// Each player's n-th validation is compared with the other's n-th (the client's packet_index
		// grows on every reply, waits included, so it cannot pair the two sides).
		Reply Validation(Dictionary<string, object> r)
		{
			var p = P(r);
			int s;
			var d = Touch(r, p, out s);
			if (d == null) return R(4000, D("block_check", 5));
			int o = 1 - s, i = d.resolved[s];
			string hash = Str(r, "block_hash") ?? "";
			if (d.hashes[s].Count <= i) d.hashes[s].Add(hash); else d.hashes[s][i] = hash;
			d.scores[s] = new[] { Int(r, "my_score"), Int(r, "opponent_score") };
			if (d.ai) d.hashes[o] = d.hashes[s];   // nobody to compare with: the AI side agrees
			if (d.hashes[o].Count > i)
			{
				if (d.hashes[o][i] != hash) return R(4000, D("block_check", 3));
				d.resolved[s]++;
				if (string.IsNullOrEmpty(Str(r, "next_user"))) { d.finished = true; return R(4000, D("block_check", 4)); }
				return R(4000, D("block_check", 0));
			}
			return OpponentGone(d, s) ? R(4000, D("block_check", 2)) : R(4000, D("block_check", 1));
		}

		// An item used against the AI (sent once a duel for each item): one is counted off, or with none
		// left (bought by auto-buy) its table price is charged. The result's item list counts nothing again.
		Reply AutomatchItem(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return NoUser;
			int t = ToInt(Str(r, "used_item_id")), price;
			if (p.market.GetValueOrDefault(t) > 0) p.market[t]--;
			else if (Tables.marketItems.TryGetValue(t, out price)) p.gold = Math.Max(0, p.gold - price);
			return R(6800);
		}

		// The opponent dropped: the rest of the duel is played against the AI under a new duel number.
		Reply ChangeAutoMatch(Dictionary<string, object> r)
		{
			var p = P(r);
			int s;
			var d = Touch(r, p, out s);
			if (d == null) return R(5900, D("duel_idx", 0));
			d.gone[1 - s] = true; d.finished = true;
			var ai = NewDuel(p, null, new List<object>(), null, false, 0);
			ai.arena = d.arena; ai.items[0] = d.items[s]; ai.nicknames[1] = d.nicknames[1 - s]; ai.trophies[1] = d.trophies[1 - s]; ai.scores[0] = d.scores[s];
			return R(5900, D("duel_idx", ai.idx));
		}

		// ---- results ----
		// Decides the duel once (from the scores one side reports) and applies it to both players.
		void Decide(Duel d, int s, int myScore, int oppScore)
		{
			if (d.winner >= 0) return;
			int o = 1 - s;
			d.winner = OpponentGone(d, s) || myScore > oppScore ? s : myScore < oppScore ? o : 2;
			d.finished = true;
			for (int k = 0; k < 2; k++)
			{
				Player q;
				if (!players.TryGetValue(d.users[k], out q)) continue;
				bool won = d.winner == k, lost = d.winner == 1 - k;
				int theirScore = k == s ? oppScore : myScore;
				if (d.friendly)
				{
					d.goldDiff[k] = won ? d.bet : lost ? -Math.Min(d.bet, q.gold) : 0;
				}
				else
				{
					d.trophyDiff[k] = won ? 30 : lost ? -Math.Min(20, q.trophy) : 0;
					d.goldDiff[k] = won ? 10 * (Tables.ArenaIndex(d.arena) + 1) : 0;
					if (won)
					{
						int roll = random.Next(chestWeights.Sum()), type = Tables.chestRange[0];
						for (int j = 0; j < Tables.chestRange.Length; j++) { if (roll < chestWeights[j]) { type = Tables.chestRange[j]; break; } roll -= chestWeights[j]; }
						d.chest[k] = type;
						if (q.rewardChests.Count < 4) { d.chestGiven[k] = NewChest(type, d.arena, Now); q.rewardChests.Add(d.chestGiven[k]); }
					}
					if (q.blockChest != null && !q.blockChest.opened) q.blockChest.blocks = Math.Min(q.blockChest.reqBlocks, q.blockChest.blocks + (won ? 10 : 5));
				}
				q.gold += d.goldDiff[k];
				q.SetTrophy(q.trophy + d.trophyDiff[k]);
				q.record++;
				if (won) { q.win++; if (theirScore == 0) q.perfectWin++; }
			}
		}

		Dictionary<string, object> ResultJson(Duel d, int s)
		{
			int o = 1 - s;
			Player me, other;
			players.TryGetValue(d.users[s], out me);
			int oppTrophy = players.TryGetValue(d.users[o], out other) ? other.trophy : d.trophies[o];
			var j = D("my_trophy", me == null ? 0 : me.trophy, "opponent_trophy", oppTrophy, "is_friendly_match", d.friendly ? 1 : 0,
				"duel_winner", d.winner == s ? 2 : d.winner == o ? 1 : 0, "trophy_diff", d.trophyDiff[s], "gold", d.goldDiff[s]);
			if (d.chest[s] != 0)
			{
				j["chest_type"] = d.chest[s];
				j["is_chest_slot_full"] = d.chestGiven[s] == null ? 1 : 0;
				j["chest_range"] = Tables.chestRange.Cast<object>().ToList();
			}
			return j;
		}

		Reply DuelResult(Dictionary<string, object> r)
		{
			var p = P(r);
			int s;
			var d = Touch(r, p, out s);
			if (d == null) return R(2210);
			Decide(d, s, d.scores[s][0], d.scores[s][1]);
			return R(2200, ResultJson(d, s));
		}

		Reply AutoMatchResult(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return NoUser;
			int s;
			var d = Touch(r, p, out s);
			if (d == null) { d = NewDuel(p, null, new List<object>(), null, false, 0); s = 0; }
			Decide(d, s, Int(r, "my_score"), Int(r, "opponent_score"));
			return R(4400, ResultJson(d, s));
		}

		// Tutorial steps: the progress is stored; a finished tutorial game gives that step's chest.
		Reply CompleteTutorial(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return NoUser;
			int progress = Int(r, "tutorial_progress"), before = p.tutorial;
			p.tutorial = progress;
			var j = D("status", 1, "my_trophy", p.trophy, "opponent_trophy", 0, "is_friendly_match", 0, "duel_winner", 2, "trophy_diff", 0, "gold", 0);
			if (progress > before && progress >= 1 && progress <= 3)
			{
				int type = Tables.Tutorial1 + progress - 1;
				bool full = p.rewardChests.Count >= 4;
				if (!full) p.rewardChests.Add(new Chest { id = "c" + nextChest++, type = type, arena = p.arena, activated = true, openAt = Now });
				j["chest_type"] = type; j["is_chest_slot_full"] = full ? 1 : 0; j["chest_range"] = new List<object> { type };
			}
			return R(4200, j);
		}

		// ---- friendly match ----
		Challenge Latest(Func<Challenge, bool> match) { return challenges.LastOrDefault(match); }
		bool Expired(Challenge c) { return c.state == 0 && c.duel == null && Now > c.limit.AddSeconds(10); }

		Reply RequestFriendlyMatch(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return NoUser;
			Player q;
			int bet = Math.Max(0, Int(r, "bet"));
			if (!players.TryGetValue(Int(r, "friend_idx"), out q) || q == p) return R(2800, D("status", 0, "is_online", 0));
			if (bet > p.gold) return R(2803);
			var items = List(r, "market_item");
			if (!BuyMissingItems(p, items, bet)) return R(2805);
			foreach (var old in challenges.Where(c => c.from == p.idx && c.state != 2)) old.state = 2;
			challenges.Add(new Challenge { from = p.idx, to = q.idx, bet = bet, state = 1, itemsFrom = items });
			return R(2800, D("status", 1, "is_online", Online(q) ? 1 : 0));
		}

		Reply LookupFriendlyMatch(Dictionary<string, object> r)
		{
			var p = P(r);
			if (p == null) return NoUser;
			var c = Latest(x => x.to == p.idx && x.state == 1);
			var j = D("lookup_interval", LookupIntervalSeconds);
			if (c != null) j["challenge"] = D("idx", c.from, "bet", c.bet);
			return R(3900, j);
		}

		Reply WaitContact(Dictionary<string, object> r)
		{
			var p = P(r);
			var c = p == null ? null : Latest(x => x.from == p.idx && x.to == Int(r, "friend_idx"));
			if (c == null || c.state == 2 || Expired(c)) return R(3200, D("match_status", 2));
			return c.state == 1 ? R(3200, D("match_status", 1)) : R(3200, D("match_status", 0, "limit_time", Time(c.limit)));
		}

		// The challenged player's answer: accept, accept without the stake, or refuse.
		Reply Contact(Dictionary<string, object> r)
		{
			var p = P(r);
			var c = p == null ? null : Latest(x => x.from == Int(r, "friend_idx") && x.to == p.idx && x.state == 1);
			if (c == null) return R(2910, D("match_status", 2));
			int answer = Int(r, "accept_status");
			if (answer == 2) { c.state = 2; return R(2900, D("match_status", 2)); }
			if (answer == 1) c.bet = 0;
			if (c.bet > p.gold) { c.state = 2; return R(2900, D("match_status", 2)); }
			c.itemsTo = List(r, "market_item");
			if (!BuyMissingItems(p, c.itemsTo, c.bet)) return R(2905);
			c.state = 0; c.limit = Now.AddSeconds(FriendlyReadySeconds); c.matchIdx = nextMatch++;
			return R(2900, D("match_status", 0, "limit_time", Time(c.limit)));
		}

		void StartIfReady(Challenge c)
		{
			if (c.duel == null && c.readyFrom && c.readyTo && players.ContainsKey(c.from) && players.ContainsKey(c.to))
				c.duel = NewDuel(players[c.from], players[c.to], c.itemsFrom, c.itemsTo, true, c.bet, c.nameFrom, c.nameTo);
		}

		// The challenged side gets ready.
		Reply ReadyFriendlyMatch(Dictionary<string, object> r)
		{
			var p = P(r);
			var c = p == null ? null : Latest(x => x.to == p.idx && x.state == 0);
			if (c == null || Expired(c)) return R(3300, D("match_idx", 0, "match_status", 2));
			if (c.bet > p.gold) return R(3300, D("match_idx", c.matchIdx, "match_status", 3));
			c.readyTo = true; c.nameTo = Str(r, "nickname");
			StartIfReady(c);
			return R(3300, D("match_idx", c.matchIdx, "match_status", c.duel != null ? 0 : 1));
		}

		// The challenger polls until the other side is ready (match_idx 0 keeps it waiting).
		Reply FriendlyMatchOk(Dictionary<string, object> r)
		{
			var p = P(r);
			var c = p == null ? null : Latest(x => x.from == p.idx && x.state != 1);
			if (c == null || c.state == 2 || Expired(c)) return R(4610, D("match_status", 2, "match_idx", c != null && c.matchIdx > 0 ? c.matchIdx : 1));
			c.readyFrom = true; c.nameFrom = Str(r, "nickname");
			StartIfReady(c);
			return c.duel != null ? R(4600, D("match_status", 0, "match_idx", c.matchIdx)) : R(4600, D("match_status", 1, "match_idx", 0));
		}

		Reply WaitFriendlyMatch(Dictionary<string, object> r)
		{
			var p = P(r);
			var c = p == null ? null : challenges.FirstOrDefault(x => x.matchIdx == Int(r, "match_idx") && x.to == p.idx);
			if (c == null || c.state == 2 || Expired(c)) return R(3110, D("match_status", 2));
			return R(3100, D("match_status", c.duel != null ? 0 : 1));
		}

		Reply FriendlyMatchCancel(Dictionary<string, object> r)
		{
			var p = P(r);
			int friend = Int(r, "friend_idx");
			if (p != null)
				foreach (var c in challenges.Where(x => x.duel == null && x.state != 2 && ((x.from == p.idx && x.to == friend) || (x.from == friend && x.to == p.idx)))) c.state = 2;
			return R(4900, D("status", 1));
		}
	}
}
