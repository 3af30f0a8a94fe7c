// The host's lobby part for duels between players (see LobbyScene.cs): the matchmaking popup, the
// friendly-match popups (stake, waiting, answer) and the listener that looks up challenges.
// MatchManager (LobbyMatches.cs) gets these popups through the builder's Finish.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static partial void LobbyDuels(SceneBuilder b)
		{
			DuelButton("MatchManager.StartOnlineGame", () => GenericSingleton<MatchManager>.Instance.StartOnlineGame(), b.rootObject.transform);
			// Made before FriendlyMatchWaitPopup (a subclass), so MatchManager.normalMatch is this one.
			DuelSearching(b.Make<SearchingOpponentPopup>("SearchingOpponentPopup"), "UI_SEARCHING");
			DuelSearching(b.Make<FriendlyMatchWaitPopup>("FriendlyMatchWaitPopup"), "UI_CHALLENGE");

			var friendly = b.Make<FriendlyMatchPopup>("FriendlyMatchPopup");
			friendly.presentElapsedTime = DuelShows(DuelLabel("ElapsedSeconds", friendly, ""));
			friendly.onWait = DuelShows(DuelLabel("WaitingForFriend", friendly, "Waiting for your friend...").gameObject);
			friendly.onContact = DuelShows(DuelLabel("FriendAnswered", friendly, "Your friend accepted!").gameObject);
			DuelButton("FriendlyMatchPopup.ForceCancel", friendly.ForceCancel, friendly);
			friendly.gameObject.SetActive(false);

			var betting = b.Make<BettingPopup>("BettingPopup");
			betting.list = DuelChild<UIPopupList>("BetList", betting);
			betting.list.textLabel = DuelLabel("Selected", betting.list, "");
			betting.list.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(() => DuelMenu(betting.list)));
			betting.confirm = DuelChild<UIButton>("ConfirmButton", betting);
			DuelButton("BettingPopup.Close", betting.Close, betting);

			var accept = b.Make<FriendlyMatchAcceptPopup>("FriendlyMatchAcceptPopup");
			var inviter = DuelLabel("Inviter", accept, "");
			accept.presentInviterName = inviter.gameObject.AddComponent<UILocalizeWithParam>();
			accept.presentInviterName.key = "{0}";
			var stake = DuelLabel("Stake", accept, "");
			accept.presentStake = DuelShows(stake);
			accept.betting = DuelShows(stake.gameObject);
			accept.acceptLabel = DuelButton("FriendlyMatchAcceptPopup.Accept", accept.Accept, accept).transform;
			DuelButton("FriendlyMatchAcceptPopup.DeclineBet", accept.DeclineBet, accept);
			DuelButton("FriendlyMatchAcceptPopup.Refuse", accept.Refuse, accept);

			b.Make<FriendlyMatchReceiver>("FriendlyMatchReceiver");
		}

		/// <summary>A matchmaking popup: title, remaining seconds, its cancel button and the found-opponent line.</summary>
		static void DuelSearching(SearchingOpponentPopup popup, string title)
		{
			DuelLabel("Title", popup, Localization.Get(title));
			popup.presentRemaindTimes = DuelShows(DuelLabel("RemainedSeconds", popup, ""));
			popup.showCancelButton = DuelShows(DuelButton(popup.GetType().Name + ".Cancel", popup.Cancel, popup).gameObject);
			popup.showReadyForStart = DuelShows(DuelLabel("OpponentFound", popup, "Opponent found!").gameObject);
		}

		/// <summary>A click on a popup list opens its menu: one button a item, named by its text, that selects it.</summary>
		static void DuelMenu(UIPopupList list)
		{
			var old = list.transform.Find("Menu");
			if (old != null)
				Object.DestroyImmediate(old.gameObject);
			var menu = new GameObject("Menu").transform;
			menu.SetParent(list.transform, false);
			foreach (var item in list.items)
				DuelButton(item, () => { list.value = item; menu.gameObject.SetActive(false); }, menu);
		}

		// The popups' own widgets are added directly, not through the builder, so the builder never
		// points another part's empty UILabel/UIButton/UIPopupList field at them.
		static T DuelChild<T>(string name, Component parent) where T : Component
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			return go.AddComponent<T>();
		}

		static UILabel DuelLabel(string name, Component parent, string text)
		{
			var label = DuelChild<UILabel>(name, parent);
			label.text = text;
			return label;
		}

		static UIButton DuelButton(string name, EventDelegate.Callback handler, Component parent)
		{
			var button = DuelChild<UIButton>(name, parent);
			button.onClick.Add(new EventDelegate(handler));
			return button;
		}

		static ToggleEvent DuelShows(GameObject go)
		{
			var e = new ToggleEvent();
			e.AddListener(go.SetActive);
			return e;
		}

		static PresentIntValue DuelShows(UILabel label)
		{
			var e = new PresentIntValue();
			e.AddListener(n => label.text = n.ToString());
			return e;
		}
	}
}
