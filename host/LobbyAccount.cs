// The host's lobby part for the start, account and settings (see LobbyScene.cs): the top bar, the
// nickname, setting, terms, select-id and quit popups, the account buttons (link, log out, delete,
// block messages) and the achievement and leaderboard buttons.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static readonly string[] languageKeys = { "LANGUAGE_KOREAN", "LANGUAGE_ENGLISH", "LANGUAGE_INDONESIAN", "LANGUAGE_THAI", "LANGUAGE_PORTUGUESE", "LANGUAGE_SPANISH" };

		static partial void LobbyAccount(SceneBuilder b)
		{
			var gui = lobbyGui;

			// The top bar, a child of LobbyGUIManager so its Refresh broadcast reaches it.
			var top = b.Make<FrameTop>("FrameTop", gui);
			Text(ref top.presentId, "Nickname", top);
			Num(ref top.presentGolds, "Golds", top);
			Num(ref top.presentGems, "Gems", top);
			Num(ref top.presentLevel, "Level", top);
			var exp = Child<UILabel>("Exp", top);
			(top.presentExps = new PresentRatioValue()).AddListener((now, max) => exp.text = now + "/" + max);
			Num(ref top.presentTrophies, "Trophies", top);
			Num(ref top.presentArena, "Arena", top);
			foreach (var effect in new[] { "goldEffect", "expEffect", "trophyEffect", "gemEffect" })
			{
				var go = Child(effect, top);
				go.AddComponent<Animation>();
				go.SetActive(false);
				typeof(FrameTop).GetField(effect).SetValue(top, go);
			}

			// The arena change that LobbyInitializer shows when a refresh moved the player to another arena.
			lobbyInitializer.arenaChangePopup = b.Make<ArenaChangePopup>("ArenaChangePopup", gui);

			// The nickname popup (LobbyInitializer opens it for a new player).
			var nickname = b.Make<NicknamePopup>("NicknamePopup", gui);
			var title = Child<UILabel>("Title", nickname);
			(nickname.presentTitle = new PresentStringValue()).AddListener(key => title.text = Localization.Get(key));
			nickname.nicknameInput = Child<UIInput>("NicknameInput", nickname);
			nickname.nicknameInput.onChange.Add(new EventDelegate(() => nickname.NicknameChangeEvent(nickname.nicknameInput.value)));
			nickname.nicknameInput.onSubmit.Add(new EventDelegate(() => nickname.NicknameSubmitEvent(nickname.nicknameInput.value)));
			Btn("NicknamePopup.NicknameChange", nickname.NicknameChange, nickname);
			nickname.CloseBtn = Btn("NicknamePopup.Close", nickname.Close, nickname).gameObject;
			Btn("NicknamePopup.Open", () => nickname.Open(), top);

			// The setting popup and what it opens.
			var setting = b.Make<SettingPopup>("SettingPopup", gui);
			Btn("SettingPopup.Open", () => setting.Open(), b.rootObject.transform);
			Btn("SettingPopup.Close", setting.Close, setting);
			setting.bgm = Child<UIToggle>("BgmToggle", setting);
			setting.effects = Child<UIToggle>("EffectsToggle", setting);
			setting.push = Child<UIToggle>("PushToggle", setting);
			var languages = setting.languageList = Child<UIPopupList>("LanguageList", setting);
			languages.textLabel = Child<UILabel>("Selected", languages);
			languages.isLocalized = true;
			foreach (var key in languageKeys)
				languages.AddItem(key);
			Menu(languages);
			languages.onChange.Add(new EventDelegate(setting.LanguageChange));
			setting.version = AccountLocalized<UILocalizeWithParam>("Version", setting, "UI_VERSION{0}");
			setting.serviceId = AccountLocalized<UILocalizeWithParam>("ServiceId", setting, "UI_SERVICE_ID{0}");
			Btn("SettingPopup.Inquire", setting.Inquire, setting);
			Btn("SettingPopup.ShowTerms", setting.ShowTerms, setting);
			Btn("SettingPopup.ResetAccount", setting.ResetAccount, setting);

			var terms = b.Make<TermsPopup>("TermsPopup", gui);
			terms.title = AccountLocalized<UILocalize>("Title", terms, "");
			var termText = b.Make<TermText>("TermText", terms);
			termText.textArea = Child<UILabel>("Text", termText);
			termText.textAsset = new TextAsset(Localization.Get("TermsContentsIXVONO"));
			var termList = b.Make<TermTextList>("TermTextList", terms);
			termList.textList = Child<UITextList>("TextList", termList);
			termList.textList.textLabel = Child<UILabel>("Text", termList.textList);
			termList.textFile = new TextAsset(Localization.Get("TermsContentsKakao"));
			Btn("TermsPopup.Close", terms.Close, terms);

			// Account: linking (SelectIdPopup when the social account already has one), log out,
			// delete, block messages.
			var selectId = b.Make<SelectIdPopup>("SelectIdPopup", gui);
			foreach (var field in new[] { "beforeTrophyValue", "beforeGoldValue", "beforeGemValue", "currentTrophyValue", "currentGoldValue", "currentGemValue" })
				typeof(SelectIdPopup).GetField(field).SetValue(selectId, Num(field, selectId));
			Btn("SelectIdPopup.SelectBefore", selectId.SelectBefore, selectId);
			Btn("SelectIdPopup.SelectCurrent", selectId.SelectCurrent, selectId);

			// SettingPopup.LinkButton: a click links to Facebook, its child button to Google Play.
			var link = b.Make<SnsLoginButton>("SnsLoginButton.OnButtonClickForLink", setting);
			setting.LinkButton = link.gameObject;
			Click(link, link.OnButtonClickForLink);
			link.googleBtn = Btn("SnsLoginButton.DefaultSocialLogin", link.DefaultSocialLogin, link).gameObject;
			link.gamecenterBtn = Child("gamecenterBtn", link);
			AccountSnsButton(b.Make<SnsLogoutButton>("SnsLogoutButton", setting));
			var unlink = b.Make<SnsLogoutButton>("SnsLogoutButton(unlink)", setting);
			unlink.unlink = true;
			AccountSnsButton(unlink);
			AccountSnsButton(b.Make<BlockMessageButton>("BlockMessageButton", setting));

			// Achievements and leaderboard, shown while signed in to Google Play Games.
			var gpgs = b.Make<GPGSContentsBtn>("GPGSContentsBtn", gui);
			gpgs.contentsBtn = new[]
			{
				Btn("GPGSContentsBtn.ShowAchievement", gpgs.ShowAchievement, gpgs).gameObject,
				Btn("GPGSContentsBtn.ShowLeaderBoard", gpgs.ShowLeaderBoard, gpgs).gameObject,
			};

			// The quit popup that the Back key opens (LobbyInitializer.Quit).
			var quit = b.Make<QuitPopup>("QuitPopup", gui);
			Btn("QuitPopup.Quit", quit.Quit, quit);
			Btn("QuitPopup.Close", quit.Close, quit);
		}

		/// <summary>An SnsButton's own click (its editor Reset wires OnButtonClick).</summary>
		static void AccountSnsButton(SnsButton button) => Click(button, button.OnButtonClick);

		static T AccountLocalized<T>(string name, Component parent, string key) where T : UILocalize
		{
			var label = Child<UILabel>(name, parent);
			var localize = label.gameObject.AddComponent<T>();
			localize.key = key;
			return localize;
		}
	}
}
