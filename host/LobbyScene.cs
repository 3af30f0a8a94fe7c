// The host's LobbyScene (see Scenes.cs). Each part of the lobby is built in its own file:
// LobbyAccount.cs (start, account, settings), LobbyMatches.cs (MatchManager, AI duel and practice),
// LobbyDuels.cs (auto-matched and friendly duels between players), LobbyShop.cs (chests,
// cards, shop), LobbySocial.cs (friends, ranking, gifts, notices, tutorial, survey).
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void RegisterLobby()
		{
			EngineHost.RegisterScene("LobbyScene", Lobby);
		}

		static partial void LobbyAccount(SceneBuilder b);
		static partial void LobbyMatches(SceneBuilder b);
		static partial void LobbyDuels(SceneBuilder b);
		static partial void LobbyShop(SceneBuilder b);
		static partial void LobbySocial(SceneBuilder b);

		/// <summary>The lobby's two main objects, for the parts' builders (set before the parts run).</summary>
		static LobbyInitializer lobbyInitializer;
		static LobbyGUIManager lobbyGui;
		/// <summary>Lines a part needs after b.Finish() (fields that Finish fills): the part adds them, the core runs them.</summary>
		static readonly System.Collections.Generic.List<System.Action> lobbyAfterFinish = new System.Collections.Generic.List<System.Action>();

		static void Lobby()
		{
			var b = UiRoot();
			lobbyAfterFinish.Clear();
			lobbyInitializer = b.Make<LobbyInitializer>("LobbyInitializer");
			lobbyGui = b.Make<LobbyGUIManager>("LobbyGUIManager");
			// Saved inactive: BlockInputs shows it while a server call runs.
			lobbyGui.inputBlocker = Child("InputBlocker", b.rootObject.transform);
			lobbyGui.inputBlocker.SetActive(false);
			// The Back key with no popup open asks LobbyInitializer.Quit.
			var back = b.rootObject.GetComponent<BackButtonProcessor>();
			back.defaultProcess = "Quit";
			back.defaultReceiver = lobbyInitializer.gameObject;
			LobbyAccount(b);
			LobbyMatches(b);
			LobbyDuels(b);
			LobbyShop(b);
			LobbySocial(b);
			b.Finish();
			foreach (var after in lobbyAfterFinish)
				after();
		}
	}
}
