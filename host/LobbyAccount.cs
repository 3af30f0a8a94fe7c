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
			(top.presentId = new PresentStringValue()).AddListener(AccountLabel("Nickname", top).SetText);
			(top.presentGolds = new PresentIntValue()).AddListener(AccountLabel("Golds", top).SetNumber);
			(top.presentGems = new PresentIntValue()).AddListener(AccountLabel("Gems", top).SetNumber);
			(top.presentLevel = new PresentIntValue()).AddListener(AccountLabel("Level", top).SetNumber);
			var exp = AccountLabel("Exp", top);
			(top.presentExps = new PresentRatioValue()).AddListener((now, max) => exp.text = now + "/" + max);
			(top.presentTrophies = new PresentIntValue()).AddListener(AccountLabel("Trophies", top).SetNumber);
			(top.presentArena = new PresentIntValue()).AddListener(AccountLabel("Arena", top).SetNumber);
			foreach (var effect in new[] { "goldEffect", "expEffect", "trophyEffect", "gemEffect" })
			{
				var go = new GameObject(effect);
				go.transform.SetParent(top.transform, false);
				go.AddComponent<Animation>();
				go.SetActive(false);
				typeof(FrameTop).GetField(effect).SetValue(top, go);
			}

			// The arena change that LobbyInitializer shows when a refresh moved the player to another arena.
			lobbyInitializer.arenaChangePopup = b.Make<ArenaChangePopup>("ArenaChangePopup", gui);

			// The nickname popup (LobbyInitializer opens it for a new player).
			var nickname = b.Make<NicknamePopup>("NicknamePopup", gui);
			var title = AccountLabel("Title", nickname);
			(nickname.presentTitle = new PresentStringValue()).AddListener(key => title.text = Localization.Get(key));
			nickname.nicknameInput = AccountPart<UIInput>("NicknameInput", nickname);
			nickname.nicknameInput.onChange.Add(new EventDelegate(() => nickname.NicknameChangeEvent(nickname.nicknameInput.value)));
			nickname.nicknameInput.onSubmit.Add(new EventDelegate(() => nickname.NicknameSubmitEvent(nickname.nicknameInput.value)));
			AccountButton("NicknamePopup.NicknameChange", nickname.NicknameChange, nickname);
			nickname.CloseBtn = AccountButton("NicknamePopup.Close", nickname.Close, nickname).gameObject;
			AccountButton("NicknamePopup.Open", () => nickname.Open(), top);

			// The setting popup and what it opens.
			var setting = b.Make<SettingPopup>("SettingPopup", gui);
			AccountButton("SettingPopup.Open", () => setting.Open(), b.rootObject.transform);
			AccountButton("SettingPopup.Close", setting.Close, setting);
			setting.bgm = AccountPart<UIToggle>("BgmToggle", setting);
			setting.effects = AccountPart<UIToggle>("EffectsToggle", setting);
			setting.push = AccountPart<UIToggle>("PushToggle", setting);
			var languages = setting.languageList = AccountPart<UIPopupList>("LanguageList", setting);
			languages.textLabel = AccountLabel("Selected", languages);
			languages.isLocalized = true;
			foreach (var key in languageKeys)
			{
				languages.AddItem(key);
				// The list's menu rows: a click selects that language.
				AccountButton(key, () => languages.value = key, languages);
			}
			languages.onChange.Add(new EventDelegate(setting.LanguageChange));
			setting.version = AccountLocalized<UILocalizeWithParam>("Version", setting, "UI_VERSION{0}");
			setting.serviceId = AccountLocalized<UILocalizeWithParam>("ServiceId", setting, "UI_SERVICE_ID{0}");
			AccountButton("SettingPopup.Inquire", setting.Inquire, setting);
			AccountButton("SettingPopup.ShowTerms", setting.ShowTerms, setting);
			AccountButton("SettingPopup.ResetAccount", setting.ResetAccount, setting);

			var terms = b.Make<TermsPopup>("TermsPopup", gui);
			terms.title = AccountLocalized<UILocalize>("Title", terms, "");
			var termText = b.Make<TermText>("TermText", terms);
			termText.textArea = AccountLabel("Text", termText);
			termText.textAsset = new TextAsset(Localization.Get("TermsContentsIXVONO"));
			var termList = b.Make<TermTextList>("TermTextList", terms);
			termList.textList = AccountPart<UITextList>("TextList", termList);
			termList.textList.textLabel = AccountLabel("Text", termList.textList);
			termList.textFile = new TextAsset(Localization.Get("TermsContentsKakao"));
			AccountButton("TermsPopup.Close", terms.Close, terms);

			// Account: linking (SelectIdPopup when the social account already has one), log out,
			// delete, block messages.
			var selectId = b.Make<SelectIdPopup>("SelectIdPopup", gui);
			foreach (var field in new[] { "beforeTrophyValue", "beforeGoldValue", "beforeGemValue", "currentTrophyValue", "currentGoldValue", "currentGemValue" })
				typeof(SelectIdPopup).GetField(field).SetValue(selectId, AccountLabel(field, selectId).gameObject.AddComponent<NumberPresenter>());
			AccountButton("SelectIdPopup.SelectBefore", selectId.SelectBefore, selectId);
			AccountButton("SelectIdPopup.SelectCurrent", selectId.SelectCurrent, selectId);

			// SettingPopup.LinkButton: a click links to Facebook, its child button to Google Play.
			var link = b.Make<SnsLoginButton>("SnsLoginButton.OnButtonClickForLink", setting);
			setting.LinkButton = link.gameObject;
			AccountClick(link, link.OnButtonClickForLink);
			link.googleBtn = AccountButton("SnsLoginButton.DefaultSocialLogin", link.DefaultSocialLogin, link).gameObject;
			link.gamecenterBtn = new GameObject("gamecenterBtn");
			link.gamecenterBtn.transform.SetParent(link.transform, false);
			AccountSnsButton(b.Make<SnsLogoutButton>("SnsLogoutButton", setting));
			var unlink = b.Make<SnsLogoutButton>("SnsLogoutButton(unlink)", setting);
			unlink.unlink = true;
			AccountSnsButton(unlink);
			AccountSnsButton(b.Make<BlockMessageButton>("BlockMessageButton", setting));

			// Achievements and leaderboard, shown while signed in to Google Play Games.
			var gpgs = b.Make<GPGSContentsBtn>("GPGSContentsBtn", gui);
			gpgs.contentsBtn = new[]
			{
				AccountButton("GPGSContentsBtn.ShowAchievement", gpgs.ShowAchievement, gpgs).gameObject,
				AccountButton("GPGSContentsBtn.ShowLeaderBoard", gpgs.ShowLeaderBoard, gpgs).gameObject,
			};

			// The quit popup that the Back key opens (LobbyInitializer.Quit).
			var quit = b.Make<QuitPopup>("QuitPopup", gui);
			AccountButton("QuitPopup.Quit", quit.Quit, quit);
			AccountButton("QuitPopup.Close", quit.Close, quit);
		}

		/// <summary>An SnsButton's own click (its editor Reset wires OnButtonClick).</summary>
		static void AccountSnsButton(SnsButton button) => AccountClick(button, button.OnButtonClick);

		static void AccountClick(Component c, EventDelegate.Callback handler)
		{
			var ui = c.GetComponent<UIButton>() ?? c.gameObject.AddComponent<UIButton>();
			ui.onClick.Add(new EventDelegate(handler));
		}

		/// <summary>
		/// A widget of this part, made outside the builder: Finish would point other objects' empty fields
		/// of its type (labels, buttons, toggles) at it.
		/// </summary>
		static T AccountPart<T>(string name, Component parent) where T : Component
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			return go.AddComponent<T>();
		}

		static UILabel AccountLabel(string name, Component parent) => AccountPart<UILabel>(name, parent);

		static UIButton AccountButton(string name, EventDelegate.Callback handler, Component parent)
		{
			var button = AccountPart<UIButton>(name, parent);
			button.onClick.Add(new EventDelegate(handler));
			return button;
		}

		static T AccountLocalized<T>(string name, Component parent, string key) where T : UILocalize
		{
			var label = AccountLabel(name, parent);
			var localize = label.gameObject.AddComponent<T>();
			localize.key = key;
			return localize;
		}
	}

	static class AccountLabels
	{
		public static void SetText(this UILabel label, string text) => label.text = text;
		public static void SetNumber(this UILabel label, int value) => label.text = value.ToString();
	}
}
