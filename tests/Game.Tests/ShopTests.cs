using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using Xunit;

namespace Game.Tests
{
	/// <summary>Jobs 29-42: chests, cards and the shop (LobbyScene).</summary>
	public class ShopTests
	{
		/// <summary>
		/// Prefix of every lobby path in the dump. Label prepends it, so the paths passed to Label
		/// are relative to LobbyGUIManager, and popup checks build "popups: " + Gui + name.
		/// </summary>
		const string Gui = "UI Root/LobbyGUIManager/";
		/// <summary>
		/// The exact label line shown when a gem check fails. It is matched with Contains, so any
		/// other lines in the dump do not matter.
		/// </summary>
		const string NotEnoughGems = "label UI Root/Notification Popup/message: You don't have enough gems.";
		/// <summary>
		/// The first two reward chest slots. The tests rely on p.rewardChests[0] being drawn in
		/// Slot0, which UnlockingAChestStartsItsTimeAndBlocksTheOthers checks with
		/// presentChestType.
		/// </summary>
		const string Slot0 = "RewardChests/childRoot/000.item", Slot1 = "RewardChests/childRoot/001.item";

		/// <summary>The lobby of a new player, with the start's gift taken and the notices closed.</summary>
		static Play Lobby()
		{
			// Builds on Play.Lobby: a guest named Tester with the tutorial finished and gifts
			// cleared on the server.
			var play = Play.Lobby();
			// Each tap is followed by a one-second wait, so the server reply and the popup change
			// are processed before a test reads "show".
			play.Do("tap GiftReceivePopup.GiftReveive");
			play.Do("wait 1");
			play.Do("tap NoticePopup.Close");
			play.Do("wait 1");
			return play;
		}

		/// <summary>
		/// Builds a reward chest in the player's current arena and appends it, so the order of
		/// calls gives the slot order. The id is "r" + type, so two chests of the same type would
		/// share an id. openAt is measured from DateTime.Now: secondsLeft 1500 leaves 25 minutes,
		/// and a negative value such as -6 gives a chest whose time has already passed.
		/// </summary>
		static Chest RewardChest(Player p, int type, bool activated = false, int secondsLeft = 0)
		{
			// activated false means locked; activated true with a future openAt means unlocking.
			var c = new Chest { id = "r" + type, type = type, arena = p.arena, activated = activated, openAt = DateTime.Now.AddSeconds(secondsLeft) };
			p.rewardChests.Add(c);
			return c;
		}

		/// <summary>
		/// Finds the first dump line of the form "label &lt;Gui&gt;&lt;path&gt;: &lt;text&gt;" and
		/// returns the text after the colon and space. For example, "label UI
		/// Root/LobbyGUIManager/FrameTop/Golds: 120" with path "FrameTop/Golds" gives "120". It
		/// returns null when no such line exists, which lets a test assert that a list item is
		/// absent.
		/// </summary>
		static string Label(string show, string path)
		{
			var line = show.Split('\n').FirstOrDefault(l => l.StartsWith("label " + Gui + path + ": "));
			return line?.Substring(("label " + Gui + path + ": ").Length);
		}

		// ---- 29: free and block chests ----

		[Fact]
		public void OpeningAFreeChestShowsTheRewardsAndTheNewGold()
		{
			using var play = Lobby();
			var before = play.player.freeChests[0].id;
			int gold = play.player.gold;
			// The first free chest slot starts in its owned state, so one tap opens it.
			Assert.Equal("on", Label(play.Do("show"), "FreeChests/childRoot/000.item/onOwn"));
			play.Do("tap FreeChests/childRoot/000.item");
			play.Do("wait 1");
			var show = play.Do("show");
			Assert.Contains("popups: " + Gui + "RewardPopup", show);
			// The gold the reward popup reports is random within a range. The test reads it,
			// asserts 10 to 20 inclusive, and uses it to predict the new total.
			int gained = int.Parse(Label(show, "RewardPopup/golds/presentIncrements"));
			Assert.InRange(gained, 10, 20);
			play.Do("tap RewardPopup/CloseButton");
			play.Do("wait 2");
			show = play.Do("show");
			// The top bar and the server's gold must both equal the old gold plus gained, which
			// proves the lobby reloaded after the popup closed.
			Assert.Equal((gold + gained).ToString(), Label(show, "FrameTop/Golds"));
			Assert.Equal(gold + gained, play.player.gold);
			// The opened chest is replaced by a new one with a different id, and the slot switches
			// to its waiting state.
			Assert.NotEqual(before, play.player.freeChests[0].id);
			Assert.Equal("on", Label(show, "FreeChests/childRoot/000.item/onWaitToEarn"));

			// the same slot again, now waiting: nothing is asked of the server
			play.Do("tap FreeChests/childRoot/000.item");
			play.Do("wait 1");
			// Gold is unchanged and no popup is open, so the tap on a waiting slot did nothing.
			Assert.Equal(gold + gained, play.player.gold);
			Assert.Contains("popups: -", play.Do("show"));
		}

		[Fact]
		public void ABlockChestOpensOnlyWithItsBlocksCollected()
		{
			using var play = Lobby();
			// With the blocks the new player starts with, the tap opens no popup and the server's
			// opened flag stays false.
			play.Do("tap BlockChest/childRoot/000.item");
			play.Do("wait 1");
			Assert.Contains("popups: -", play.Do("show"));
			Assert.False(play.player.blockChest.opened);

			// 30 blocks are enough to make the chest openable.
			play.ChangePlayer(p => p.blockChest.blocks = 30);
			Assert.Equal("on", Label(play.Do("show"), "BlockChest/childRoot/000.item/onOpenable"));
			play.Do("tap BlockChest/childRoot/000.item");
			play.Do("wait 1");
			Assert.Contains("popups: " + Gui + "RewardPopup", play.Do("show"));
			play.Do("tap RewardPopup/CloseButton");
			play.Do("wait 2");
			// The opened flag is set only after the reward popup is closed and the lobby reloads;
			// the slot then shows its onAlreadyOpend state.
			Assert.True(play.player.blockChest.opened);
			Assert.Equal("on", Label(play.Do("show"), "BlockChest/childRoot/000.item/onAlreadyOpend"));
		}

		// ---- 30-32: reward chests ----

		[Fact]
		public void UnlockingAChestStartsItsTimeAndBlocksTheOthers()
		{
			using var play = Lobby();
			play.ChangePlayer(p => { RewardChest(p, Tables.SilverChest); RewardChest(p, Tables.GoldChest); });
			var show = play.Do("show");
			// A freshly added reward chest is locked, and its slot shows the silver type because
			// it was added first.
			Assert.Equal("on", Label(show, Slot0 + "/onLocked"));
			Assert.Equal(Tables.SilverChest.ToString(), Label(show, Slot0 + "/presentChestType"));
			play.Do("tap " + Slot0);
			show = play.Do("show");
			Assert.Contains("popups: " + Gui + "ChestOpenPopup", show);
			// A silver chest needs three hours to unlock.
			Assert.Equal("3:00:00", Label(show, "ChestOpenPopup/presentRequireToOpen"));
			play.Do("tap ActivateChestToUnlock");
			play.Do("wait 1");
			Assert.True(play.player.rewardChests[0].activated);
			show = play.Do("show");
			Assert.Equal("on", Label(show, Slot0 + "/onUnlocking"));
			// One second of game time has passed since the unlock started, so the countdown reads
			// 2:59 and some seconds.
			Assert.StartsWith("2:59:", Label(show, Slot0 + "/presentTimeToOpen"));

			play.Do("tap " + Slot1);
			show = play.Do("show");
			// The gold chest was never activated, so the popup prices its whole time because
			// another chest is already unlocking.
			Assert.Equal("on", Label(show, "ChestOpenPopup/onOtherInProgress"));
			Assert.Equal("48", Label(show, "ChestOpenPopup/presentCost"));   // 8 hours, a gem for each 10 minutes
		}

		[Fact]
		public void OpeningAChestNowCostsAGemForEachTenMinutesLeft()
		{
			using var play = Lobby();
			// 1500 seconds is 25 minutes. A gem for each started ten minutes gives 25 / 10 = 2.5,
			// rounded up to 3, which the next assert expects.
			play.ChangePlayer(p => RewardChest(p, Tables.SilverChest, activated: true, secondsLeft: 1500));
			play.Do("tap " + Slot0);
			Assert.Equal("3", Label(play.Do("show"), "ChestOpenPopup/presentCost"));
			play.Do("tap OpenChestWithGem");
			play.Do("wait 1");
			Assert.Contains("popups: " + Gui + "RewardPopup", play.Do("show"));
			play.Do("tap RewardPopup/CloseButton");
			play.Do("wait 2");
			// The new player's 100 gems minus the 3 paid leaves 97. Both the server and the top
			// bar must show it, and the opened chest is removed from rewardChests.
			Assert.Equal(97, play.player.gems);
			Assert.Empty(play.player.rewardChests);
			var show = play.Do("show");
			Assert.Equal("97", Label(show, "FrameTop/Gems"));
			Assert.Equal("on", Label(show, Slot0 + "/onEmpty"));

			// a chest whose time is up shows as ready and opens on a tap, for nothing
			play.ChangePlayer(p => RewardChest(p, Tables.GoldChest, activated: true, secondsLeft: -6));
			// With openAt six seconds in the past, the slot shows ready instead of unlocking.
			Assert.Equal("on", Label(play.Do("show"), Slot0 + "/onReady"));
			play.Do("tap " + Slot0);
			play.Do("wait 1");
			Assert.Contains("popups: " + Gui + "RewardPopup", play.Do("show"));
			Assert.Empty(play.player.rewardChests);
			// Gems are still 97, so opening a ready chest cost nothing.
			Assert.Equal(97, play.player.gems);
		}

		[Fact]
		public void OpeningWithTooFewGemsIsRefusedForRewardAndShopChests()
		{
			using var play = Lobby();
			// 40 gems is less than the 48 that a locked gold chest costs to open at once.
			play.ChangePlayer(p => { RewardChest(p, Tables.GoldChest); p.freeGem = 40; });
			play.Do("tap " + Slot0);
			play.Do("tap OpenChestWithGem");
			play.Do("wait 1");
			var show = play.Do("show");
			Assert.Contains(NotEnoughGems, show);
			// The refusal leaves the chest popup open and the chest on the server, so the OK tap
			// only closes the notification.
			Assert.Contains("popups: " + Gui + "ChestOpenPopup", show);
			Assert.Single(play.player.rewardChests);
			play.Do("tap OkButton");

			play.Do("tap ChestShelf/childRoot/000.item");
			// The first chest on the shop shelf costs 200 gems, again more than the 40 held.
			Assert.Equal("200", Label(play.Do("show"), "ChestOpenPopup/presentCost"));
			play.Do("tap OpenChestWithGem");
			play.Do("wait 1");
			Assert.Contains(NotEnoughGems, play.Do("show"));
			Assert.Equal(40, play.player.gems);
			play.Do("tap OkButton");

			// 250 gems covers the 200.
			play.ChangePlayer(p => p.freeGem = 250);
			play.Do("tap ChestShelf/childRoot/000.item");
			play.Do("tap OpenChestWithGem");
			play.Do("wait 1");
			Assert.Contains("popups: " + Gui + "RewardPopup", play.Do("show"));
			Assert.InRange(play.player.gems, 51, 53);   // 200 paid, 1 to 3 found inside
		}

		[Fact]
		public void AnAdTakesHalfAnHourOffTheChestInProgress()
		{
			using var play = Lobby();
			// Slot0 holds a silver chest with one hour left and Slot1 a locked gold chest.
			play.ChangePlayer(p => { RewardChest(p, Tables.SilverChest, activated: true, secondsLeft: 3600); RewardChest(p, Tables.GoldChest); });
			var openAt = play.player.rewardChests[0].openAt;
			play.Do("tap " + Slot1);
			// The locked chest's popup has no ad button; the ad is offered only for the chest in
			// progress.
			Assert.DoesNotContain("AdsChestDecrease", play.Do("show"));
			play.Do("tap ChestOpenPopup/CloseButton");
			// the ad network is picked at random; one whose video is still loading shows nothing, so the player asks again
			for (int i = 0; i < 8 && play.player.adCount[1] == 0; i++)
			{
				play.Do("tap " + Slot0);
				play.Do("tap AdsChestDecrease");
				play.Do("wait 3");
			}
			Assert.Equal(1, play.player.adCount[1]);
			// The server moves openAt back by exactly 30 minutes, not by the time that has
			// elapsed.
			Assert.Equal(openAt.AddMinutes(-30), play.player.rewardChests[0].openAt);
			// 60 minutes minus 30, less the seconds played since setup, leaves 0:29 and some
			// seconds.
			Assert.StartsWith("0:29:", Label(play.Do("show"), Slot0 + "/presentTimeToOpen"));
		}

		// ---- 33-35, 42: cards ----

		const string Card0 = "CardItemInfoPopup/presenter/childRoot/000.item";

		/// <summary>
		/// Gives card type the deck-equippable form of the given color: slot true, level 1, one
		/// card. It is called inside ChangePlayer, which holds the server lock.
		/// </summary>
		static void GiveSlot(Player p, int type, int color = 0)
		{
			var c = p.Card(type).colors[color];
			c.slot = true; c.level = 1; c.exp = 1;
		}

		[Fact]
		public void LevellingUpACardTakesItsCardsAndGoldAndCanRaiseThePlayerLevel()
		{
			using var play = Lobby();
			// Gives card 1100003 five copies in color 0 and puts the player one exp short of 20.
			play.ChangePlayer(p => { p.Card(1100003).colors[0].exp = 5; p.exp = 19; });
			int gold = play.player.gold;
			play.Do("tap 0.3.1100003.item");
			// "5/2" means 5 copies held and 2 needed for level 2.
			Assert.Equal("5/2", Label(play.Do("show"), Card0 + "/presentExp"));
			play.Do("tap " + Card0);
			var show = play.Do("show");
			// Only the second line of the dump is read, which the tests use as the open-popup
			// line, so labels of closed popups elsewhere in the dump do not count.
			Assert.Contains(Gui + "CardLevelUpPopup", show.Split('\n')[1]);
			Assert.Equal("5 Gold", Label(show, "CardLevelUpPopup/needGold"));
			Assert.Equal("EXP +4", Label(show, "CardLevelUpPopup/rewardExp"));
			play.Do("tap CardLevelUpPopup/LevelUp");
			play.Do("wait 1");
			show = play.Do("show");
			Assert.Equal("2", Label(show, Card0 + "/presentLevel"));
			// 5 copies minus the 2 spent leaves 3, and level 3 needs 4, hence "3/4".
			Assert.Equal("3/4", Label(show, Card0 + "/presentExp"));
			Assert.Equal((gold - 5).ToString(), Label(show, "FrameTop/Golds"));
			Assert.Equal("2", Label(show, "FrameTop/Level"));
			Assert.Equal("2", Label(show, "PlayerLevelUpPopup/presentLevel"));
			Assert.Equal("on", Label(show, "PlayerLevelUpPopup/presentDeckSizeUp"));
			var c = play.player.Card(1100003).colors[0];
			// The player's exp goes from 19 + 4 = 23 to level 2 with 3 left over, so 20 exp were
			// taken for the level.
			Assert.Equal((2, 3, gold - 5, 2, 3), (c.level, c.exp, play.player.gold, play.player.level, play.player.exp));
		}

		[Fact]
		public void ALevelUpIsRefusedWithTooFewCardsOrTooLittleGold()
		{
			using var play = Lobby();
			play.Do("tap 0.3.1100003.item");
			// The starting copies are not enough for a level up, so the button is hidden and
			// tapping the card opens no level-up popup.
			Assert.Equal("off", Label(play.Do("show"), Card0 + "/showLevelupButton"));
			play.Do("tap " + Card0);
			Assert.DoesNotContain("CardLevelUpPopup", play.Do("show").Split('\n')[1]);
			play.Do("tap CardItemInfoPopup/CloseButton");

			// Five copies are enough, but 3 gold is less than the 5 the level up needs.
			play.ChangePlayer(p => { p.Card(1100003).colors[0].exp = 5; p.gold = 3; });
			play.Do("tap 0.3.1100003.item");
			play.Do("tap " + Card0);
			var show = play.Do("show");
			Assert.Contains("Notification Popup/message: You don't have enough gold.", show);
			Assert.DoesNotContain("CardLevelUpPopup", show.Split('\n')[1]);
			// The card's level is still 1, so the refusal came before anything was sent to the
			// server.
			Assert.Equal(1, play.player.Card(1100003).colors[0].level);
		}

		[Fact]
		public void EquippingPutsACardInAnOpenDeckSlot()
		{
			using var play = Lobby();
			play.Do("tap Deck/childRoot/002.item");   // locked at level 1
			Assert.Contains("popups: -", play.Do("show"));
			// At player level 2 deck slot 2 opens.
			play.ChangePlayer(p => p.level = 2);
			play.Do("tap Deck/childRoot/002.item");   // open, but every card with a slot is in the deck
			Assert.Contains("Notification Popup/message: You have no cards to equip.", play.Do("show"));
			play.Do("tap OkButton");

			// Two cards that are not in the deck get a slot, so the equip list has candidates.
			play.ChangePlayer(p => { GiveSlot(p, 1100005); GiveSlot(p, 1100007); });
			play.Do("tap Deck/childRoot/002.item");
			var show = play.Do("show");
			// The candidates are listed in the order of their types.
			Assert.Equal("1100005", Label(show, "EquipCardPopup/childRoot/000.item/presentType"));
			Assert.Equal("1100007", Label(show, "EquipCardPopup/childRoot/001.item/presentType"));
			play.Do("tap EquipCardPopup/childRoot/001.item");
			play.Do("wait 1");
			// The card's position on the server is the index of the deck slot it was put in.
			Assert.Equal(2, play.player.cards[1100007].position);
			Assert.Equal("1100007", Label(play.Do("show"), "CardInventory/Deck/childRoot/002.item/presentType"));

			// from the card's details: its Equip button, then a deck slot (the locked ones take no tap)
			play.Do("tap x.3.1100005.item");
			play.Do("tap CardItemInfoPopup/presenter/Equip");
			play.Do("tap SelectSlotPopup/childRoot/004.item");
			// The tap on locked slot 004 left the select popup open.
			Assert.Contains(Gui + "SelectSlotPopup", play.Do("show").Split('\n')[1]);
			play.Do("tap SelectSlotPopup/childRoot/000.item");
			play.Do("wait 1");
			Assert.Equal(0, play.player.cards[1100005].position);
			// Equipping into slot 0 pushes out card 1100003, which was there before, and gives it
			// position -1.
			Assert.Equal(-1, play.player.cards[1100003].position);
			Assert.Equal("1100005", Label(play.Do("show"), "CardInventory/Deck/childRoot/000.item/presentType"));
		}

		[Fact]
		public void CardDetailsPageThroughLevelsAndArenaCardsShowTheirCard()
		{
			using var play = Lobby();
			play.Do("tap 0.3.1100003.item");
			play.Do("tap ShowLevelUpInfo");
			Assert.Equal("1", Label(play.Do("show"), "CardLevelUpInfoPopup/level"));
			// The previous-level button does nothing at level 1.
			play.Do("tap PrevLevel");   // level 1 has no previous
			Assert.Equal("1", Label(play.Do("show"), "CardLevelUpInfoPopup/level"));
			for (int i = 0; i < 10; i++)
				play.Do("tap NextLevel");
			// Ten taps from level 1 end at 10, not 11, so paging stops at level 10.
			Assert.Equal("10", Label(play.Do("show"), "CardLevelUpInfoPopup/level"));
			play.Do("tap PrevLevel");
			Assert.Equal("9", Label(play.Do("show"), "CardLevelUpInfoPopup/level"));
			play.Do("tap CardLevelUpInfoPopup/CloseButton");
			play.Do("tap CardItemInfoPopup/CloseButton");

			play.Do("tap ArenaInfoPopup.Open");
			// An arena card in the arena list opens a popup for that card type.
			play.Do("tap 1.1100015.item");
			Assert.Equal("1100015", Label(play.Do("show"), "ArenaCardItemInfoPopup/card/presentType"));
		}

		[Fact]
		public void AskingFriendsForACardOffersOnlyRareCardsTheyHave()
		{
			using var play = Lobby();
			// Before the player holds any eligible cards, the request gives the same message as
			// the equip button.
			play.Do("tap RequestCardButton");
			Assert.Contains("Notification Popup/message: You have no cards to equip.", play.Do("show"));
			play.Do("tap OkButton");

			// Adds color 2 copies of 1100015 and color 1 copies of 1100021.
			play.ChangePlayer(p => { p.Card(1100015).colors[2].exp = 3; p.Card(1100021).colors[1].exp = 1; });
			play.Do("tap RequestCardButton");
			var show = play.Do("show");
			Assert.Equal("Request card item", Label(show, "RequestCardPopup/presentTitle"));
			// Only these two cards are offered, 1100021 first; row 002 is absent, so Label returns
			// null.
			Assert.Equal("1100021", Label(show, "RequestCardPopup/childRoot/000.item/presentType"));
			Assert.Equal("1", Label(show, "RequestCardPopup/childRoot/000.item/presentColor"));
			Assert.Equal("1100015", Label(show, "RequestCardPopup/childRoot/001.item/presentType"));
			Assert.Null(Label(show, "RequestCardPopup/childRoot/002.item/presentType"));
			play.Do("tap RequestCardPopup/childRoot/001.item");
			play.Do("wait 2");
			show = play.Do("show");
			Assert.DoesNotContain("RequestCardPopup", show.Split('\n')[1]);
			// The request id is the card type followed by the color digit, here 1100015 and color
			// 2.
			Assert.Equal("11000152", play.player.requestCardId);
			Assert.Equal("1100015", Label(show, "RequestCardButton/request/presentCardType"));
			// No friend has sent a card yet out of the one requested.
			Assert.Equal("0/1", Label(show, "RequestCardButton/request/presentCardAmount"));

			play.Do("tap RequestCardButton");
			// A second request is refused while the first is still open.
			Assert.Contains("Notification Popup/message: You already have an open card request.", play.Do("show"));
		}

		// ---- 36-41: the shop ----

		[Fact]
		public void DealCardsAreBoughtOneOrAllAndMissingGoldIsCoveredWithGems()
		{
			using var play = Lobby();
			// The first deal that is not a card slot is the one shown in shelf row 000.
			var deal = play.player.deals.First(d => !d.isSlot);
			int gold = play.player.gold;
			play.Do("tap CardShelf.OnShow");
			play.Do("wait 1");
			play.Do("tap CardShelf/childRoot/000.item");
			var show = play.Do("show");
			Assert.Equal("20", Label(show, "CardPurchasePopup/BuyOne/presentPrice"));
			// "1100" is the price of all ten cards together, while one card costs 20.
			Assert.Equal("1100", Label(show, "CardPurchasePopup/BuyAll/presentPrice"));
			play.Do("tap BuyOne");
			play.Do("wait 1");
			Assert.Equal((1, gold - 20), (deal.purchased, play.player.gold));
			Assert.Equal((gold - 20).ToString(), Label(play.Do("show"), "FrameTop/Golds"));

			// 1080 for the other nine with 100 gold: 55 gems cover the 980 missing
			play.ChangePlayer(p => p.gold = 100);
			play.Do("tap CardShelf/childRoot/000.item");
			// After one card is bought, the remaining nine cost 1100 - 20 = 1080.
			Assert.Equal("1080", Label(play.Do("show"), "CardPurchasePopup/BuyAll/presentPrice"));
			play.Do("tap BuyAll");
			// The popup asks for the gems that cover the missing gold before anything is bought.
			Assert.Equal("55", Label(play.Do("show"), "EnoughGoldPopup/amount"));
			play.Do("tap ConfirmBuy");
			play.Do("wait 3");
			// The deal is sold out at 10, and the 100 gems drop by 55 to 45.
			Assert.Equal((10, 10, 100 - 55), (deal.purchased, play.player.gold, play.player.gems));
			show = play.Do("show");
			Assert.Equal("10", Label(show, "FrameTop/Golds"));
			// The purchase popup closes after a successful buy-all.
			Assert.DoesNotContain("CardPurchasePopup", show.Split('\n')[1]);

			play.Do("tap CardShelf/childRoot/000.item");   // sold out
			play.Do("tap BuyOne");
			Assert.Contains("popups: " + Gui + "CardPurchasePopup, UI Root/Notification Popup", play.Do("show"));
			// A buy on the sold-out deal adds a notification over the purchase popup and does not
			// change the count.
			Assert.Equal(10, deal.purchased);
		}

		[Fact]
		public void GemsThatCannotCoverTheGoldRefuseTheDeal()
		{
			using var play = Lobby();
			// With no gold, one card at 20 gold needs 2 gems, but only 1 is held.
			play.ChangePlayer(p => { p.gold = 0; p.freeGem = 1; });
			play.Do("tap CardShelf/childRoot/000.item");
			play.Do("tap BuyOne");
			Assert.Equal("2", Label(play.Do("show"), "EnoughGoldPopup/amount"));
			play.Do("tap ConfirmBuy");
			play.Do("wait 1");
			Assert.Contains(NotEnoughGems, play.Do("show"));
			// No deal was bought, so the refusal left every purchase count at 0.
			Assert.All(play.player.deals, d => Assert.Equal(0, d.purchased));
		}

		[Fact]
		public void ACardSlotIsBoughtOnce()
		{
			using var play = Lobby();
			// The card slot deal. The first seven characters of its cardId are the card type, as
			// in the request ids.
			var slot = play.player.deals.First(d => d.isSlot);
			int type = int.Parse(slot.cardId.Substring(0, 7)), gold = play.player.gold;
			// The shelf row path is built from the deal's index in the player's deal list.
			string row = "CardShelf/childRoot/00" + play.player.deals.IndexOf(slot) + ".item";
			play.Do("tap " + row);
			var price = int.Parse(Label(play.Do("show"), "CardPurchasePopup/BuyOne/presentPrice"));
			play.Do("tap BuyOne");
			play.Do("wait 1");
			Assert.Equal(gold - price, play.player.gold);
			// The bought slot shows up as a color with slot set on that card type.
			Assert.Contains(play.player.cards[type].colors, c => c.slot);
			play.Do("tap " + row);
			play.Do("tap BuyOne");
			Assert.Contains("Notification Popup", play.Do("show"));
			// Gold is unchanged after the second buy, so a slot can be bought only once.
			Assert.Equal(gold - price, play.player.gold);
		}

		[Fact]
		public void AMatchItemIsBoughtForGold()
		{
			using var play = Lobby();
			int gold = play.player.gold;
			play.Do("tap marketItemList/childRoot/000.item/purchase");
			// Market row 000 is item 1100011 at 150 gold.
			Assert.Equal("150 Gold", Label(play.Do("show"), "MarketItemPurchasePopup/price"));
			play.Do("tap MarketItemPurchasePopup/Buy");
			play.Do("wait 1");
			// The item count and gold on the server change together, and the row shows the new
			// count.
			Assert.Equal((4, gold - 150), (play.player.market[1100011], play.player.gold));
			Assert.Equal("4", Label(play.Do("show"), "marketItemList/childRoot/000.item/presentAmount"));

			play.ChangePlayer(p => p.gold = 100);
			play.Do("tap marketItemList/childRoot/000.item/purchase");
			var show = play.Do("show");
			Assert.Contains("Notification Popup/message: You don't have enough gold.", show);
			// With 100 gold the purchase is refused before the purchase popup opens, and the count
			// stays 4.
			Assert.DoesNotContain("MarketItemPurchasePopup", show.Split('\n')[1]);
			Assert.Equal(4, play.player.market[1100011]);
		}

		[Fact]
		public void AutoBuyIsKeptAndAMissingItemIsPaidOnceWhenUsed()
		{
			using var play = Lobby();
			play.Do("tap marketItemList/childRoot/003.item/autoPurchase");   // the hammer, none left
			Assert.Contains("toggle " + Gui + "marketItemList/childRoot/003.item/autoPurchase: on", play.Do("show"));
			// The auto-buy setting is stored on the device, not on the server.
			Assert.True(LocalPropertyManager.GetAutoPurchase(1100001));
			// 50 gold is too little for the hammer that auto-buy must pay for at the search.
			play.ChangePlayer(p => p.gold = 50);
			play.Do("tap MatchManager.StartOnlineGame");
			play.Do("wait 1");
			var show = play.Do("show");
			Assert.Contains("Notification Popup/message: ", show);
			Assert.DoesNotContain("SearchingOpponentPopup", show.Split('\n')[1]);
			// The online start is refused: no search popup opens and no entry appears in the
			// server's waiting list.
			Assert.Empty(play.server.waiting);
			play.Do("tap OkButton");

			// against the AI the hammer is paid for when used, the eraser counted off, each once
			var player = play.ChangePlayer(p => p.gold = 1000);
			// A single game against the AI is not a server search, so the missing hammer is not
			// bought here.
			play.Do("tap MatchManager.StartSingleGame");
			foreach (var slot in new[] { "Slot1", "Slot3" })
			{
				// Each item is used on the player's turn. The wait is up to 120 seconds of game
				// time because the AI moves first on some turns.
				Assert.True(play.Until(() => Play.myTurn, 120));
				play.Do("tap MyItems/marketItems/childRoot/" + slot + "/button");
				// After the item button is tapped, the dump lists a cell where the item can be
				// used as "UseItems: x,y". Swiping from that cell to itself uses the item there.
				var cell = play.Do("show").Split('\n').Single(l => l.StartsWith("UseItems:")).Split(' ')[1].Split(',');
				play.Do($"swipe {cell[0]} {cell[1]} {cell[0]} {cell[1]}");
				// Using the item ends the turn, so the next loop waits for a new turn.
				Assert.True(play.Until(() => !Play.myTurn, 10));
			}
			Assert.True(play.Until(() => play.Do("show").Contains("popups: UI Root/InGameGUIManager/resultPopup"), 900));
			// 1000 gold minus the 100 paid for the hammer gives 900, then the match's gold change
			// for this player is added.
			int gold = 900 + play.server.duels.Values.Single().goldDiff[0];
			// The hammer was bought and used, leaving none, and the eraser count dropped to 2.
			Assert.Equal((gold, 0, 2), (player.gold, player.market.GetValueOrDefault(1100001), player.market[1100011]));

			// a search buys it at the start
			play.Do("tap resultPopup/closeButton");
			Assert.True(play.Until(() => play.scene == "LobbyScene", 30));
			play.Do("wait 3");
			play.Do("tap MatchManager.StartOnlineGame");
			play.Do("wait 1");
			// The items sent with the search are converted to long so the check holds whatever
			// number type the server stored.
			Assert.Contains(1100001L, play.server.waiting.Single().items.Select(Convert.ToInt64));
			// The search bought one hammer for 100 gold before it was sent.
			Assert.Equal((gold - 100, 1), (player.gold, player.market[1100001]));
		}

		[Fact]
		public void GoldIsBoughtWithGems()
		{
			using var play = Lobby();
			int gold = play.player.gold;
			play.Do("tap GoldShelf/childRoot/000.item");
			// Gold shelf row 000 gives 1000 gold.
			Assert.Equal("1000", Label(play.Do("show"), "MoneyPurchasePopup/amount"));
			play.Do("tap MoneyPurchasePopup/Buy");
			play.Do("wait 3");
			// Gems go from 100 to 40, so the 1000 gold cost 60 gems.
			Assert.Equal((gold + 1000, 40), (play.player.gold, play.player.gems));
			Assert.Equal("40", Label(play.Do("show"), "FrameTop/Gems"));

			play.Do("tap GoldShelf/childRoot/000.item");
			play.Do("tap MoneyPurchasePopup/Buy");
			play.Do("wait 1");
			Assert.Contains(NotEnoughGems, play.Do("show"));
			// With 40 gems left, a second buy is refused and gems stay 40.
			Assert.Equal(40, play.player.gems);
		}

		[Fact]
		public void BuyingGemsEndsUnpaidInThePurchaseFailure()
		{
			using var play = Lobby();
			play.Do("tap GemShelf.OnShow");
			play.Do("tap GemShelf/childRoot/000.item");
			// Gem shelf row 000 is 80 gems bought in the store.
			Assert.Equal("80", Label(play.Do("show"), "MoneyPurchasePopup/amount"));
			play.Do("tap MoneyPurchasePopup/Buy");
			play.Do("wait 2");
			var show = play.Do("show");
			Assert.Contains("Notification Popup/message: The purchase failed.", show);
			Assert.Equal("100", Label(show, "FrameTop/Gems"));
			// The server records the purchase. Its third field starts with "failed: ", and the
			// player's 100 gems are unchanged.
			var purchase = play.server.purchases.Values.Single();
			Assert.StartsWith("failed: ", purchase[2]);
			Assert.Equal(100, play.player.gems);
			// No pending store transaction is left on the device after the failure.
			Assert.Equal("", LocalPropertyManager.GetPurchaseTransaction());
		}

		[Fact]
		public void APaidGemPurchaseIsSentWithItsReceiptAndRefusedAsInvalid()
		{
			using var play = Lobby();
			// Store.payNext is set before the tap so that this store purchase ends paid and is
			// sent to the server with its receipt.
			Store.payNext = true;
			play.Do("tap GemShelf/childRoot/001.item");
			play.Do("tap MoneyPurchasePopup/Buy");
			play.Do("wait 2");
			// The server checks the receipt and records "invalid receipt", so no gems are added.
			Assert.Equal("invalid receipt", play.server.purchases.Values.Single()[2]);
			Assert.Contains("Notification Popup/message: ", play.Do("show"));
			Assert.Equal(100, play.player.gems);
			// The refused transaction is not kept for a retry.
			Assert.Empty(InAppPurchaseTransactionHolder.GetTransactionList());
		}

		[Fact]
		public void AnAdGivesFreeGems()
		{
			using var play = Lobby();
			// adCount[0] counts gem ads. As with chest ads, up to eight tries are made until one
			// counts.
			for (int i = 0; i < 8 && play.player.adCount[0] == 0; i++)
			{
				play.Do("tap AdGem/AdsShow");
				play.Do("wait 3");
			}
			// One ad adds 10 gems to the starting 100.
			Assert.Equal((1, 110), (play.player.adCount[0], play.player.gems));
			Assert.Equal("110", Label(play.Do("show"), "FrameTop/Gems"));
		}
	}
}
