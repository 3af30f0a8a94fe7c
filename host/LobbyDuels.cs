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
			Btn("MatchManager.StartOnlineGame", () => GenericSingleton<MatchManager>.Instance.StartOnlineGame(), b.rootObject.transform);
			// Made before FriendlyMatchWaitPopup (a subclass), so MatchManager.normalMatch is this one.
			DuelSearching(b.Make<SearchingOpponentPopup>("SearchingOpponentPopup"), "UI_SEARCHING");
			DuelSearching(b.Make<FriendlyMatchWaitPopup>("FriendlyMatchWaitPopup"), "UI_CHALLENGE");

			var friendly = b.Make<FriendlyMatchPopup>("FriendlyMatchPopup");
			Num(ref friendly.presentElapsedTime, "ElapsedSeconds", friendly);
			friendly.onWait = Shows(Label("WaitingForFriend", friendly, "Waiting for your friend...").gameObject);
			friendly.onContact = Shows(Label("FriendAnswered", friendly, "Your friend accepted!").gameObject);
			Btn("FriendlyMatchPopup.ForceCancel", friendly.ForceCancel, friendly);
			friendly.gameObject.SetActive(false);

			var betting = b.Make<BettingPopup>("BettingPopup");
			betting.list = Child<UIPopupList>("BetList", betting);
			betting.list.textLabel = Child<UILabel>("Selected", betting.list);
			Menu(betting.list);
			betting.confirm = Child<UIButton>("ConfirmButton", betting);
			Btn("BettingPopup.Close", betting.Close, betting);

			var accept = b.Make<FriendlyMatchAcceptPopup>("FriendlyMatchAcceptPopup");
			accept.presentInviterName = Child<UILabel>("Inviter", accept).gameObject.AddComponent<UILocalizeWithParam>();
			accept.presentInviterName.key = "{0}";
			Num(ref accept.presentStake, "Stake", accept);
			accept.betting = Shows(accept.transform.Find("Stake").gameObject);
			accept.acceptLabel = Btn("FriendlyMatchAcceptPopup.Accept", accept.Accept, accept).transform;
			Btn("FriendlyMatchAcceptPopup.DeclineBet", accept.DeclineBet, accept);
			Btn("FriendlyMatchAcceptPopup.Refuse", accept.Refuse, accept);

			b.Make<FriendlyMatchReceiver>("FriendlyMatchReceiver");
		}

		/// <summary>A matchmaking popup: title, remaining seconds, its cancel button and the found-opponent line.</summary>
		static void DuelSearching(SearchingOpponentPopup popup, string title)
		{
			Label("Title", popup, Localization.Get(title));
			Num(ref popup.presentRemaindTimes, "RemainedSeconds", popup);
			popup.showCancelButton = Shows(Btn(popup.GetType().Name + ".Cancel", popup.Cancel, popup).gameObject);
			popup.showReadyForStart = Shows(Label("OpponentFound", popup, "Opponent found!").gameObject);
		}
	}
}
