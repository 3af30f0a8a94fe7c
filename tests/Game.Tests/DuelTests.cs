using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;
using static Game.Tests.Play;

namespace Game.Tests
{
	/// <summary>Jobs 24, 25, 55-58, 60-62: duels against the AI, practice and the game screen.</summary>
	public class DuelTests
	{
		static Board board => UnityEngine.Object.FindObjectOfType<Board>();

		/// <summary>Starts a duel against the AI from the lobby and waits for the player's first turn.</summary>
		static Play ToMyTurn(string button = "MatchManager.StartSingleGame") => ToMyTurn(Play.Lobby(), button);

		static Play ToMyTurn(Play play, string button = "MatchManager.StartSingleGame")
		{
			Assert.StartsWith("tapped", play.Do("tap " + button));
			Assert.True(play.Until(() => myTurn, 120));
			return play;
		}

		/// <summary>A move the game's own hint offers on the board (a match), or a swap of two neighbouring plain blocks of
		/// different colours that none of the hint's possible moves makes (no match).</summary>
		static (BoardCoordinate from, BoardCoordinate to) FindMove(bool matching)
		{
			if (matching)
			{
				var hint = UnityEngine.Object.FindObjectOfType<GamePlayManager>()?.GiveHint(false) ?? UnityEngine.Object.FindObjectOfType<PracticePlayManager>().GiveHint(false);
				return (hint.GetSelectPosition(), hint.GetSelectPosition() + hint.GetMoveDirection());
			}
			var b = board;
			var possible = new System.Collections.Generic.HashSet<(BoardCoordinate, BoardCoordinate)>();
			foreach (var found in new PatternFinder<PossibleMovePattern>(b).FindList(PossibleMoveArchive.possiblePatterns))
			{
				var move = new PossibleMove(found.position, found.pattern);
				BoardCoordinate from = move.GetSelectPosition(), to = from + move.GetMoveDirection();
				possible.Add((from, to));
				possible.Add((to, from));
			}
			BlockLookup At(BoardCoordinate c) => c.x < b.width && c.y < b.height && b.tiles[c.x, c.y].block?.type == Block.Type.NORMAL ? b.tiles[c.x, c.y].block : null;
			foreach (var tile in b.tiles)
				foreach (var next in new[] { tile.position + BoardCoordinate.right, tile.position + BoardCoordinate.up })
					if (At(tile.position) != null && At(next) != null && At(tile.position).color != At(next).color && !possible.Contains((tile.position, next)))
						return (tile.position, next);
			throw new InvalidOperationException("no such move on the board");
		}

		static string Swipe((BoardCoordinate from, BoardCoordinate to) m) => $"swipe {m.from.x} {m.from.y} {m.to.x} {m.to.y}";

		static string Cells() => string.Join(";", board.tiles.Select(t => t.owner + ":" + (t.block == null ? "" : t.block.color + "" + t.block.type)));

		[Fact]
		public void DuelAgainstTheAiRunsFromTheLobbyToTheResultAndBack()
		{
			using var play = ToMyTurn();
			Assert.Contains("turn: yours", play.Do("show"));
			Assert.Contains("turns left 20", play.Do("show"));
			// the player lets every turn run out: each time the hinted move is played for them
			Assert.True(play.Until(() => play.Do("show").Contains("popups: UI Root/InGameGUIManager/resultPopup"), 900));
			var shown = play.Do("show");
			var player = play.player;
			var duel = play.server.duels.Values.Single();
			Assert.True(duel.finished);
			Assert.Equal(1, player.record);
			var side = duel.users.ToList().IndexOf(player.idx);
			Assert.Contains("resultPopup/trophyDiff: " + duel.trophyDiff[side].ToString("+#;-#;0"), shown);
			Assert.Contains(duel.winner == side ? "You win" : duel.winner == 2 ? "Draw" : "You lose", shown);
			play.Do("tap resultPopup/closeButton");
			Assert.True(play.Until(() => play.scene == "LobbyScene", 30));
		}

		/// <summary>
		/// The engine's random seed decides the duel (the AI's moves and the board; the player only lets the hinted moves play):
		/// a loss is half won back by an ad, a win's chest (its type set on the server) opens for the gems its type costs.
		/// </summary>
		[Theory]
		[InlineData(1, 0, 0)]                        // a loss (16:47)
		[InlineData(12, Tables.GoldChest, 0)]        // wins (35:21)
		[InlineData(12, Tables.Emerald, 72)]
		[InlineData(12, Tables.DiamondChest, 144)]
		public void ALossIsHalfRecoveredByAnAdAndAWinsChestOpensForItsPrice(int seed, int chest, int gems)
		{
			using var play = Play.Lobby();
			var player = play.ChangePlayer(p => { p.SetTrophy(100); p.freeGem = 0; p.cashGem = 200; });   // gems bought earlier: the chest's own gems go to the free ones
			play.server.chestWeights = Tables.chestRange.Select(t => t == chest ? 1 : 0).ToArray();
			UnityEngine.Random.InitState(seed);
			play.Do("tap MatchManager.StartSingleGame");
			Assert.True(play.Until(() => play.Do("show").Contains("popups: UI Root/InGameGUIManager/resultPopup"), 900));
			var duel = play.server.duels.Values.Single();
			var shown = play.Do("show");
			Assert.Contains(chest == 0 ? "You lose" : "You win", shown);
			Assert.Contains("resultPopup/trophyDiff: " + (chest == 0 ? "-20" : "+30"), shown);
			if (chest == 0)
			{
				play.Do("tap resultPopup/adButton");
				if (!play.Until(() => player.trophy != 80, 5))
					play.Do("tap resultPopup/adButton");   // the ad network picked had no video loaded yet: the first tap loads one
				Assert.True(play.Until(() => player.trophy != 80, 5));
				Assert.Equal((90, 1), (player.trophy, player.adCount[2]));
				play.Do("tap resultPopup/adButton");   // a second ad for the same duel gives nothing
				play.Do("wait 3");
				Assert.Equal(90, player.trophy);
			}
			else
			{
				Assert.DoesNotContain("adButton", shown);
				Assert.Contains("chest " + chest, shown);
				var chests = player.rewardChests.Count;
				play.Do("tap ResultPopup.OpenChestEvent");
				Assert.True(play.Until(() => duel.chestOpened[0], 5));
				Assert.Equal((200 - gems, chests - 1), (player.cashGem, player.rewardChests.Count));
				// the rewards are read in the game's RewardPopup, closed by its button
				Assert.True(play.Until(() => play.Do("show").Contains("/RewardPopup/golds/presentIncrements: "), 5));
				Assert.Contains("label UI Root/InGameGUIManager/RewardPopup/presentChestType: " + chest, play.Do("show"));
				play.Do("tap RewardPopup/CloseButton");
				Assert.DoesNotContain("RewardPopup", play.Do("show").Split('\n')[1]);
			}
		}

		[Fact]
		public void AMoveWithoutAMatchIsRefusedAndAMatchEndsTheTurn()
		{
			using var play = ToMyTurn();
			var before = Cells();
			Assert.StartsWith("swiped", play.Do(Swipe(FindMove(matching: false))));
			play.Do("wait 1");
			Assert.Equal(before, Cells());
			Assert.Contains("turn: yours", play.Do("show"));
			play.Do(Swipe(FindMove(matching: true)));
			Assert.Contains("turn: opponent's", play.Do("show"));
			Assert.True(play.Until(() => Cells() != before, 5));
			Assert.Equal("error: not your turn", play.Do("swipe 0 0 1 0"));
			// the AI's move comes and the turn returns
			Assert.True(play.Until(() => myTurn, 60));
			Assert.DoesNotContain("turns left 20", play.Do("show"));
		}

		/// <summary>Job 55: each move the hint can offer swaps a block with its neighbour (a pattern's "0" only marks the cell moved into).</summary>
		[Fact]
		public void EveryHintPatternSwapsWithANeighbour()
		{
			Assert.All(PossibleMoveArchive.possiblePatterns.OfType<DefaultMovePattern>(), p => Assert.Equal(1, p.movableDirection.manhattanDistance));
		}

		[Fact]
		public void TheHintShowsBeforeTheTimeLimitAndIsPlayedWhenTimeRunsOut()
		{
			using var play = ToMyTurn();
			play.Do("wait 12");
			Assert.DoesNotContain("Hint:", play.Do("show"));
			play.Do("wait 1.5");
			var shown = play.Do("show");
			Assert.Contains("turn: yours", shown);
			Assert.Contains("Hint:", shown);
			var before = Cells();
			play.Do("wait 2");
			shown = play.Do("show");
			Assert.Contains("time's up", shown);
			Assert.Contains("turn: opponent's", shown);
			Assert.True(play.Until(() => Cells() != before, 5));
		}

		[Theory]
		[InlineData("marketItems/childRoot/Slot3", 1100011, 1)]    // eraser: one cell
		[InlineData("marketItems/childRoot/Slot2", 1100002, 2)]    // swap: two cells
		[InlineData("marketItems/childRoot/Slot6", 1100025, 2)]    // slingshot: a block of mine, then where it flies
		[InlineData("marketItems/childRoot/Slot1", 1100001, 1)]    // hammer: one cell, bought in the shop
		[InlineData("cardItems/childRoot/000.item", 1100003, 1)]   // a card (lollipop, HBeam): not counted off
		[InlineData("cardItems/childRoot/001.item", 1100013, 1)]   // change-blocks card (Stone), put in deck slot 0 (listed second): the block turns to stone
		public void AnItemIsUsedOnTheCellsTappedAndTheServerCountsItOff(string slot, int type, int taps)
		{
			using var play = Play.Lobby();
			// a Stone card found in a chest; the shop offers the hammer the player has none of
			var market = play.ChangePlayer(p => { foreach (var c in p.Card(1100013).colors) { c.slot = true; c.level = c.exp = 1; } }).market;
			if (type == 1100001)
			{
				play.Do("tap marketItemList/childRoot/003.item/purchase");
				play.Do("tap MarketItemPurchasePopup/Buy");
			}
			if (type == 1100013)
			{
				play.Do("tap x.3.1100013.item");
				play.Do("tap CardItemInfoPopup/presenter/Equip");
				play.Do("tap SelectSlotPopup/childRoot/000.item");
			}
			play.Do("wait 1");
			ToMyTurn(play);
			bool card = !Tables.marketItems.ContainsKey(type);
			var held = card ? 0 : market[type];
			Assert.Equal(type == 1100001 ? 1 : card ? 0 : 3, held);
			var before = Cells();
			Assert.DoesNotContain("UseItems:", play.Do("show"));
			play.Do("tap MyItems/" + slot + "/button");
			Assert.Contains("UseItems:", play.Do("show"));
			// the player taps cells the game marks as targets (then a cell of another colour outside their area: the swap's second block, the slingshot's aim)
			var targets = play.Do("show").Split('\n').Single(l => l.StartsWith("UseItems:")).Substring(9).Split(' ', StringSplitOptions.RemoveEmptyEntries)
				.Select(c => c.Split(',').Select(int.Parse).ToArray()).ToList();
			var first = targets[0];
			play.Do($"swipe {first[0]} {first[1]} {first[0]} {first[1]}");
			if (taps == 2)
			{
				var second = board.tiles.First(t => t.owner != Tile.Owner.My && t.block.color != board.tiles[first[0], first[1]].block.color).position;
				play.Do($"swipe {second.x} {second.y} {second.x} {second.y}");
			}
			Assert.True(play.Until(() => !myTurn, 10), play.Do("show"));   // the move is taken
			Assert.True(play.Until(() => Cells() != before, 5));
			Assert.DoesNotContain("UseItems:", play.Do("show"));
			if (!card)
				Assert.True(play.Until(() => market[type] == held - 1, 5));
			if (type == 1100013)
				Assert.Equal(Block.Type.COOKIE, board.tiles[first[0], first[1]].block.type);
		}

		[Fact]
		public void PracticeRunsOnItsOwnAndSurrenderGoesBackToTheLobby()
		{
			using var play = ToMyTurn("MatchManager.PracticeGame");
			Assert.Equal("PracticeScene", play.scene);
			Assert.Contains("turn: yours", play.Do("show"));
			Assert.Equal(0, PlayerPrefs.GetInt("ai_type", 1));
			play.Do(Swipe(FindMove(matching: true)));
			play.Do("wait 2");
			Assert.Empty(play.server.duels);
			play.Do("tap PracticePlayManager.Surrender");
			Assert.True(play.Until(() => play.scene == "LobbyScene", 10));
			Assert.Equal(0, play.player.record);
		}

		[Fact]
		public void SaveReplayWritesTheDuelSoFar()
		{
			using var play = ToMyTurn();
			var move = FindMove(matching: true);
			play.Do(Swipe(move));
			Assert.True(play.Until(() => myTurn, 60));
			Assert.StartsWith("tapped", play.Do("tap SaveReplayButton"));
			var file = Directory.GetFiles(play.session.options.data, "TestReplay*.txt").Single();
			var text = File.ReadAllText(file);
			Assert.Contains("\"block_move\":[{\"x\":" + move.from.x + ",\"y\":" + move.from.y + "},{\"x\":" + move.to.x + ",\"y\":" + move.to.y + "}]", text);
			Assert.Contains("\"user_idx\":" + play.player.idx, text);
		}

		/// <summary>Job 60: the first tutorial match (a new account) plays its recorded opening, then is skipped from the match.</summary>
		[Fact]
		public void TheTutorialMatchTakesOnlyItsGuidedMoveAndIsSkippedToTheLobby()
		{
			using var play = new Play();
			play.Do("wait 6");
			play.Do("tap GuestLoginButton");
			play.Do("tap OkButton");
			Assert.True(play.Until(() => play.session.Find("NicknameInput", out _) != null));
			play.Do("type NicknameInput Tester");
			play.Do("tap NicknamePopup.NicknameChange");
			play.Do("wait 3");
			play.Do("tap MatchManager.StartOnlineGame");
			Assert.True(play.Until(() => myTurn, 60));
			Assert.Contains("InGameGUIManager/TutorialSkip", play.Do("show"));
			var before = Cells();
			play.Do("swipe 0 3 0 4");   // not the move the tutorial asks for (Tutorial1/Scenario.txt: 0,4 -> 1,4)
			play.Do("wait 1");
			Assert.Equal(before, Cells());
			play.Do("swipe 0 4 1 4");
			Assert.Contains("turn: opponent's", play.Do("show"));
			Assert.True(play.Until(() => Cells() != before, 5));
			Assert.True(play.Until(() => myTurn, 60));
			var player = play.player;
			play.Do("tap TutorialSkip");
			Assert.Contains("Skip the tutorial?", play.Do("show"));
			play.Do("tap CancelButton");
			play.Do("wait 1");
			Assert.Equal("GameScene", play.scene);
			Assert.Equal((int)TutorialProgress.Tutorial_Step1, player.tutorial);
			play.Do("tap TutorialSkip");
			play.Do("tap OkButton");
			Assert.True(play.Until(() => play.scene == "LobbyScene", 10));
			Assert.Equal((int)TutorialProgress.Tutorial_Skip, player.tutorial);
		}
	}
}
