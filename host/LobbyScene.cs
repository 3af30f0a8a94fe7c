// The host's LobbyScene (see Scenes.cs).
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void RegisterLobby()
		{
			EngineHost.RegisterScene("LobbyScene", Lobby);
		}

		static void Lobby()
		{
			var b = UiRoot("LobbyScene");
			b.Make<LobbyInitializer>("LobbyInitializer");
			b.Make<LobbyGUIManager>("LobbyGUIManager");
			b.Finish();
		}
	}

	public static partial class Prefabs
	{
		static void RegisterLobby()
		{
		}
	}
}
