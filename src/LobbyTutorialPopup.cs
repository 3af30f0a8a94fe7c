/*
 * Ends the lobby tutorial by reporting the Finish step to the game server. On success it records a
 * first-time-experience event, refreshes local player data and the lobby GUI, clears the tutorial
 * manager's state and advances to the next message.
 */
using UnityEngine;
using System.Collections;
using IgaworksUnityAOS;

public class LobbyTutorialPopup : TutorialPopup {
	public GameObject parentPanel;

	void OnDestroy() {
		if(parentPanel != null)
			Destroy (parentPanel);
	}
	public void TutorialFinish() {
		GameServerManager.duelServer.CompleteTutorial (TutorialProgress.Finish, null, 
			result => {
				IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("CompletedTutorial");
				StartCoroutine(DataRefresh());
			}, OnError);
	}

	IEnumerator DataRefresh() {
		yield return PassiveSingleton<LocalPlayerController>.Instance.Refresh ();
		GenericSingleton<LobbyGUIManager>.Instance.Refresh ();
		SingletonWithoutMono<TutorialManager>.Instance.TutorialFinish ();
		Next ();
	}

	void OnError(GameServerError error) {
		NotificationPopup.PopupAndQuit (error.ToString ());
	}
}
