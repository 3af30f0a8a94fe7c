// The host's lobby part for friends, ranking, gifts, notices, the arena list and help, the lobby
// tutorial and the survey (see LobbyScene.cs), and the tutorial prefabs TutorialManager loads.
// Labels inside list templates are fed through delegates whose target is the label or presenter
// itself, so the copies PresenterList makes show their own values (a scene's persistent calls).
using UnityEngine;
using UnityEngine.Events;

namespace Host
{
	public static partial class Scenes
	{
		static partial void LobbySocial(SceneBuilder b)
		{
			var gui = lobbyGui;
			// The profile is made first because friend and rank rows open it.
			var profile = Profile(b, gui);
			Friends(b, gui, profile);
			Ranking(b, gui, profile);
			Gifts(b, gui);
			Notices(b, gui);
			ArenaAndHelp(b, gui);
			Survey(b, gui);
			// The battle button has the collider a tutorial guide forwards its click to.
			var battle = b.rootObject.transform.Find("MatchManager.StartOnlineGame");
			// Transform.Find with a plain name searches only the root's direct children. A
			// collider is added only when the button has none, so an existing one is kept.
			if (battle != null && battle.GetComponent<Collider>() == null)
				battle.gameObject.AddComponent<BoxCollider>();
			for (int i = 1; i <= 4; i++)
			{
				// Copied because a lambda captures the for variable itself; without the copy every
				// factory would build step 5.
				var step = i;
				EngineHost.RegisterPrefab("Tutorial/Lobby/LobbyTutorial" + step, () => LobbyTutorial(step));
			}
			EngineHost.RegisterPrefab("Tutorial/TutorialSkip", TutorialSkipButton);
			// An arena's thumbnail and ribbon title (ArenaPresenter: the profile's arena).
			foreach (var arena in arenaFolders)
			{
				EngineHost.RegisterPrefab("Arena/" + arena + "/Thumb", () => new GameObject("Thumb", typeof(UI2DSprite)));
				EngineHost.RegisterPrefab("Arena/" + arena + "/Ribbon", () => new GameObject("Ribbon", typeof(UILabel)));
			}
		}

		static ProfilePopup Profile(SceneBuilder b, LobbyGUIManager gui)
		{
			var profile = b.Make<ProfilePopup>("ProfilePopup", gui);
			profile.nickname = Child<UILabel>("nickname", profile);
			profile.level = Num("level", profile);
			profile.trophies = Num("trophies", profile);
			profile.victories = Num("victories", profile);
			profile.perfectVictories = Num("perfectVictories", profile);
			profile.highestTrophies = Num("highestTrophies", profile);
			profile.record = Num("record", profile);
			profile.cards = Child<UILabel>("cards", profile);
			Btn("ProfilePopup.Close", profile.Close, profile);
			return profile;
		}

		static void Friends(SceneBuilder b, LobbyGUIManager gui, ProfilePopup profile)
		{
			var friends = b.Make<FriendsListPresenter>("FriendsList", gui);
			friends.gameObject.AddComponent<UIPanel>();
			friends.gameObject.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
			friends.grid = Child<UIWrapContent>("grid", friends);
			friends.childRoot = friends.grid.gameObject;
			var numFriends = Child<UILabel>("numFriends", friends);
			friends.presentNumFriends = new PresentRatioValue();
			// Shows the two values as "players/all": 12 and 50 give "12/50".
			friends.presentNumFriends.AddListener((players, all) => numFriends.text = players + "/" + all);
			friends.giveGoldCount = Child<UILocalizeWithParam>("giveGoldCount", friends);
			friends.giveGoldCount.gameObject.AddComponent<UILabel>();
			// The key is the format itself, with two placeholders.
			friends.giveGoldCount.key = "{0}/{1}";
			friends.takeGoldAllBtn = Btn("FriendsListPresenter.TakeGoldAll", friends.TakeGoldAll, friends);
			Btn("FriendsListPresenter.OnShow", friends.OnShow, gui);

			var row = Template<FriendPresenter>(b, friends);
			friends.template = row;
			Text(ref row.presentNickname, "nickname", row);
			Num(ref row.presentLevel, "level", row);
			Num(ref row.presentTrophies, "trophies", row);
			row.presentOnline = Shows(Label("online", row, "online").gameObject);
			row.giveGoleButton = Btn("FriendPresenter.GiveGold", null, row);
			row.takeGoldButton = Btn("FriendPresenter.TakeGold", null, row);
			row.challengeButton = Btn("FriendPresenter.SendChallenge", null, row);
			Btn("FriendPresenter.ShowProfile", row.ShowProfile, row);
			row.profilePopup = profile;

			var invite = b.Make<FriendInvite>("FriendInvite", gui);
			invite.inviteButton = Btn("FriendInvite.Invite", invite.Invite, invite);

			var notice = b.Make<NewFriendNotificationPopup>("NewFriendNotificationPopup", gui);
			notice.gameObject.SetActive(false);
			var newFriend = Template<FriendProfile>(b, notice);
			Text(ref newFriend.presentName, "name", newFriend);
			Btn("NewFriendNotificationPopup.Close", notice.GetComponent<UIPopupBase>().Close, notice);

			// The receiver is optional. It is found with inactive objects included, and it is
			// added to the loader's receivers only when present.
			var receiver = b.rootObject.GetComponentInChildren<FriendlyMatchReceiver>(true);
			b.Make<FriendLoader>("FriendLoader").eventReceivers = receiver == null ? new[] { friends.gameObject, notice.gameObject }
				: new[] { friends.gameObject, notice.gameObject, receiver.gameObject };
		}

		static void Ranking(SceneBuilder b, LobbyGUIManager gui, ProfilePopup profile)
		{
			var ranks = b.Make<RankListPresenter>("RankList", gui);
			ranks.grid = Child<UIGrid>("grid", ranks);
			ranks.childRoot = ranks.grid.gameObject;
			ranks.calculate = Label("calculate", ranks, "calculating").gameObject;
			Btn("RankListPresenter.OnShow", ranks.OnShow, gui);

			var row = Template<RankPresenter>(b, ranks);
			ranks.template = row;
			Num(ref row.rankNumber, "rank", row);
			Text(ref row.userId, "nickname", row);
			Text(ref row.trophy, "trophy", row);
			Text(ref row.reward, "reward", row);
			row.background = Child<UISprite>("background", row);
			row.profilePopup = profile;
			Btn("RankPresenter.ShowProfile", row.ShowProfile, row);

			var mine = b.Make<RankUserInfoPresenter>("RankUserInfo", ranks);
			ranks.rankUserInfo = mine;
			Num(ref mine.rankNumber, "myRank", mine);
			Text(ref mine.userId, "myId", mine);
			Text(ref mine.trophy, "myTrophy", mine);
			Text(ref mine.reward, "myReward", mine);
			Btn("RankUserInfoPresenter.RankReward", mine.RankReward, mine);

			var info = b.Make<RankInfoPopup>("RankInfoPopup", gui);
			ranks.infoPopup = info;
			// Ten labels named reward1 to reward10, so index 0 holds "reward1".
			info.rewardLabelList = new UILabel[10];   // the rewarded ranks
			for (int i = 0; i < info.rewardLabelList.Length; i++)
				info.rewardLabelList[i] = Child<UILabel>("reward" + (i + 1), info);
			Btn("RankInfoPopup.Open", () => info.Open(), ranks);
			Btn("RankInfoPopup.Close", info.Close, info);

			var reward = b.Make<RankRewardPopup>("RankRewardPopup", gui);
			mine.rewardPopup = reward;
			Num(ref reward.ranking, "ranking", reward);
			reward.trophy = Child<UILabel>("trophy", reward);
			reward.rewardGem = Child<UILabel>("rewardGem", reward);
			Btn("RankRewardPopup.Receive", reward.Receive, reward);
		}

		static void Gifts(SceneBuilder b, LobbyGUIManager gui)
		{
			var gift = b.Make<GiftReceivePopup>("GiftReceivePopup", gui);
			gift.gold = Currency("gold", gift);
			gift.gem = Currency("gem", gift);
			gift.item = Child<ItemRewardPresenter>("item", gift);
			Num(ref gift.item.presentIncrements, "amount", gift.item);
			Num(ref gift.item.presentItemType, "itemType", gift.item);
			gift.card = b.Make<CardRewardPresenter>("card", gift);
			Num(ref gift.card.presentIncrements, "amount", gift.card);
			// The receive button carries its own UILocalizeWithParam and UILabel; the popup holds
			// the localizer, not the button.
			gift.receiveBtn = Btn("GiftReceivePopup.GiftReveive", gift.GiftReveive, gift).gameObject.AddComponent<UILocalizeWithParam>();
			gift.receiveBtn.gameObject.AddComponent<UILabel>();
		}

		static CurrencyRewardPresenter Currency(string name, Component parent)
		{
			var c = Child<CurrencyRewardPresenter>(name, parent);
			Num(ref c.presentIncrements, "amount", c);
			c.presentCurrentAmount = new PresentIntValue();
			return c;
		}

		static void Notices(SceneBuilder b, LobbyGUIManager gui)
		{
			var notice = b.Make<NoticePopup>("NoticePopup", gui);
			notice.listPresenter = b.Make<NoticeListPresenter>("list", notice);
			var banner = Template<NoticeBanner>(b, notice.listPresenter);
			banner.bannerImage = Child<UITexture>("image", banner);
			banner.button = Btn("NoticeBanner.ClickEvent", banner.ClickEvent, banner);
			Btn("NoticePopup.NoMoreOpen", notice.NoMoreOpen, notice);
			Btn("NoticePopup.Close", notice.Close, notice);
		}

		static void ArenaAndHelp(SceneBuilder b, LobbyGUIManager gui)
		{
			var arenas = b.Make<ArenaInfoPopup>("ArenaInfoPopup", gui);
			// Starts hidden, as does each arena's "coming soon" label.
			arenas.gameObject.SetActive(false);
			arenas.grid = Child<UIGrid>("grid", arenas);
			var arena = Template<ArenaInfoPresenter>(b, arenas);
			Num(ref arena.presentArena, "arena", arena);
			Num(ref arena.presentTrophy, "trophy", arena);
			arena.comingSoon = Label("comingSoon", arena, "coming soon").gameObject;
			arena.comingSoon.SetActive(false);
			arena.availableCards = b.Make<CardListPresenter>("cards", arena);
			var card = Template<CardItemSprite>(b, arena.availableCards);
			Num(ref card.presentType, "card", card);
			Btn("ArenaInfoPopup.Open", arenas.Open, gui);
			Btn("ArenaInfoPopup.Close", arenas.GetComponent<UIPopupBase>().Close, arenas);

			var help = b.Make<HelpPopup>("HelpPopup", gui);
			help.tabListPresnter = b.Make<HelpTabListPresenter>("tabs", help);
			var tab = Template<HelpTabItem>(b, help.tabListPresnter);
			tab.localize = Child<UILocalize>("title", tab);
			tab.localize.gameObject.AddComponent<UILabel>();
			Click(tab, tab.ClickEvent);
			help.dataListPresenter = b.Make<HelpDataListPresenter>("entries", help);
			var entry = Template<HelpDataItem>(b, help.dataListPresenter);
			entry.titleLocalize = Child<UILocalize>("title", entry);
			entry.titleLocalize.gameObject.AddComponent<UILabel>();
			entry.textLocalize = Child<UILocalize>("text", entry);
			entry.textLocalize.gameObject.AddComponent<UILabel>();
			entry.textLocalize.gameObject.SetActive(false);
			Click(entry, entry.ClickEvent);
			Btn("HelpPopup.Close", help.Close, help);
			var open = b.Make<OpenTextPopupWithParams>("OpenTextPopupWithParams", gui);
			open.gameObject.AddComponent<UIButton>();
			open.popup = help;
		}

		static void Survey(SceneBuilder b, LobbyGUIManager gui)
		{
			var survey = b.Make<SurveyPopup>("SurveyPopup", gui);
			survey.maleCheck = Child<UIToggle>("male", survey);
			survey.femaleCheck = Child<UIToggle>("female", survey);
			foreach (var check in new[] { survey.maleCheck, survey.femaleCheck })
			{
				var toggle = check;
				toggle.onChange.Add(new EventDelegate(() => survey.SelectCheckbox(toggle)));
			}
			// Items AGE_TYPE_1 to AGE_TYPE_6; with isLocalized set, they are keys rather than
			// shown text.
			survey.ageList = Choices("age", "AGE_TYPE_", 6, survey.SelectAgePopupList, survey);
			survey.frequencyList = Choices("frequency", "FREQUENCY_TYPE_", 5, survey.SelectFrequencyPopupLIst, survey);
			survey.submitBtn = Btn("SurveyPopup.Submit", survey.Submit, survey);
			Btn("SurveyPopup.Close", survey.Close, survey);
		}

		/// <summary>A popup list of prefix1..prefixN, its menu opened by a click.</summary>
		static UIPopupList Choices(string name, string prefix, int count, EventDelegate.Callback onChange, Component parent)
		{
			var list = Child<UIPopupList>(name, parent);
			list.textLabel = list.gameObject.AddComponent<UILabel>();
			list.isLocalized = true;
			list.onChange.Add(new EventDelegate(onChange));
			// Numbered from 1: a count of 5 gives prefix1 to prefix5.
			for (int i = 1; i <= count; i++)
				list.items.Add(prefix + i);
			Menu(list);
			return list;
		}

		/// <summary>
		/// A lobby tutorial overlay: each direct child is one step (TutorialPopup shows them in turn).
		/// Steps 1-3 end with a guide over the battle button, which starts that step's tutorial match;
		/// step 4 ends with the guide that finishes the tutorial.
		/// </summary>
		static GameObject LobbyTutorial(int step)
		{
			var b = new SceneBuilder("LobbyTutorial" + step);
			var popup = b.Root<LobbyTutorialPopup>();
			// Every overlay has two steps. Steps 1-3 pair their lobby message with
			// TUTORIAL_BATTLE; step 4 pairs TUTORIAL_LOBBY_4 with TUTORIAL_FINISH.
			var messages = step < 4 ? new[] { "TUTORIAL_LOBBY_" + step, "TUTORIAL_BATTLE" } : new[] { "TUTORIAL_LOBBY_4", "TUTORIAL_FINISH" };
			for (int i = 0; i < messages.Length; i++)
			{
				var stepObject = Child("Step" + (i + 1), b.rootObject.transform);
				var message = Child<UILocalize>("message", stepObject.transform);
				message.gameObject.AddComponent<UILabel>();
				message.key = messages[i];
				var last = i == messages.Length - 1;
				// The guide's object name tells its role: Next within an overlay, and Battle or
				// TutorialFinish on its last step.
				var guide = Child<TutorialGuide>(last ? (step < 4 ? "TutorialGuide.Battle" : "LobbyTutorialPopup.TutorialFinish") : "TutorialGuide.Next", stepObject.transform);
				// A fresh event, so onClick is never null. The battle guide gets no listener and
				// relies on targetPath, which names the button given a collider in LobbySocial.
				guide.onClick = new UnityEvent();
				if (!last)
					guide.onClick.AddListener(popup.Next);
				else if (step < 4)
					guide.targetPath = "UI Root/MatchManager.StartOnlineGame";
				else
					guide.onClick.AddListener(popup.TutorialFinish);
			}
			return b.rootObject;
		}

		static GameObject TutorialSkipButton()
		{
			var b = new SceneBuilder("TutorialSkip");
			var skip = b.Root<TutorialSkip>();
			Click(skip, skip.TutorialFinish);
			return b.rootObject;
		}
	}
}
