// The host's lobby part for matches (see LobbyScene.cs): MatchManager and the scene buttons for a duel
// against the AI and for practice. Its popups (SearchingOpponentPopup...) are made in LobbyDuels.cs.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static partial void LobbyMatches(SceneBuilder b)
		{
			var match = b.Make<MatchManager>("MatchManager");
			Btn("MatchManager.StartSingleGame", match.StartSingleGame, b.rootObject.transform);
			Btn("MatchManager.PracticeGame", match.PracticeGame, b.rootObject.transform);
		}
	}
}
