/*
 * Tracks which tutorial step is running and builds its UI from asset bundle prefabs. Check
 * compares the player's saved tutorialProgress with the current TutorialMode. For a new step it
 * adds that step's lobby prefab and a skip button, and hands the matching in-game mode to
 * GameServerManager. GetGameMode returns that mode to the game scene. TutorialFinish and
 * TutorialSkip clear the state and tell the server manager to skip.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using IgaworksUnityAOS;

public class TutorialManager : SingletonWithoutMono<TutorialManager> {
    const string tutorialSkipBtn = "Tutorial/TutorialSkip";
    const string lobbyTutorial1 = "Tutorial/Lobby/LobbyTutorial1";
    const string lobbyTutorial2 = "Tutorial/Lobby/LobbyTutorial2";
    const string lobbyTutorial3 = "Tutorial/Lobby/LobbyTutorial3";
    const string lobbyTutorial4 = "Tutorial/Lobby/LobbyTutorial4";
    const string inGameTutorial1 = "Tutorial/InGame/Tutorial1/Tutorial1";
    const string inGameTutorial2 = "Tutorial/InGame/Tutorial2/Tutorial2";
    const string inGameTutorial3 = "Tutorial/InGame/Tutorial3/Tutorial3";

    /// <summary>
    /// Mode for the step already set up; Check uses its progress to avoid building the same step
    /// twice, and TutorialFinish resets it to null.
    /// </summary>
    TutorialMode current;
    /// <summary>
    /// Lobby prefab instance for steps 1 to 3, kept so TutorialFinish can destroy it; the step 4
    /// prefab is not stored here.
    /// </summary>
    GameObject currentLobbyTutorial;
    public Action SkipCallback;

    public void Check() {
		TutorialProgress progress = LocalPlayer.Lobby.tutorialProgress;
		bool isTutorialDone = current != null && current.progress == progress;
		if (isTutorialDone)
			return;
		// Sent on every call that gets past the early return, including the Finish and unlisted
		// progress values.
		IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("TutorialStart");
		switch(progress) {
		case TutorialProgress.Tutorial_Step1:
			GameObject tutorial1 = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleData<GameObject>(lobbyTutorial1, false, new string[]{ ".prefab" });
			currentLobbyTutorial = NGUITools.AddChild(GenericSingleton<LobbyGUIManager>.Instance.gameObject, tutorial1);
            SetTutorialSkip();
            SetupTutorial (inGameTutorial1);
			break;
		case TutorialProgress.Tutorial_Step2:
			GameObject tutorial2 = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleData<GameObject>(lobbyTutorial2, false, new string[]{ ".prefab" });
			currentLobbyTutorial = NGUITools.AddChild(GenericSingleton<LobbyGUIManager>.Instance.gameObject, tutorial2);
            SetTutorialSkip();
            SetupTutorial (inGameTutorial2);
			break;
		case TutorialProgress.Tutorial_Step3:
			GameObject tutorial3 = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleData<GameObject>(lobbyTutorial3, false, new string[]{ ".prefab" });
			currentLobbyTutorial = NGUITools.AddChild(GenericSingleton<LobbyGUIManager>.Instance.gameObject, tutorial3);
            SetTutorialSkip();
            SetupTutorial (inGameTutorial3);
			break;
		// Step 4 has no in-game mode asset or skip button; a bare TutorialMode carrying only the
		// progress value is stored so that a later Check with the same progress returns early.
		case TutorialProgress.Tutorial_Step4:
			GameObject tutorial4 = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleData<GameObject>(lobbyTutorial4, false, new string[]{ ".prefab" });
			NGUITools.AddChild(GenericSingleton<LobbyGUIManager>.Instance.gameObject, tutorial4);
			current = new TutorialMode ();
			current.progress = TutorialProgress.Tutorial_Step4;
			break;
		case TutorialProgress.Finish:
			break;
		default:
			return;
		}
	}

    private void SetTutorialSkip() {
        GameObject skipObj = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleData<GameObject>(tutorialSkipBtn, false, new string[]{ ".prefab" });
        NGUITools.AddChild(GenericSingleton<LobbyGUIManager>.Instance.gameObject, skipObj);
    }

    private void SetTutorialSkipForInGame() {
        GameObject skipObj = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleData<GameObject>(tutorialSkipBtn, false, new string[]{ ".prefab" });
        NGUITools.AddChild(GenericSingleton<InGameGUIManager>.Instance.gameObject, skipObj);
    }

    void SetupTutorial(string tutorialAssetPath) {
		TutorialMode mode = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleData<TutorialMode> (tutorialAssetPath, false, new string[]{ ".asset" });
		GameServerManager.SetTutorial (mode);
		current = mode;
	}

	/// <summary>
	/// Each call made while a mode is set and GameScene is active adds another skip button under
	/// the in-game GUI.
	/// </summary>
	public TutorialMode GetGameMode() {
		if (current != null) {
			if(SceneManager.GetActiveScene().name == "GameScene")
				SetTutorialSkipForInGame();
		}
		return current;
	}
	
	public void TutorialFinish() {
		current = null;
		if(currentLobbyTutorial != null)
			UnityEngine.Object.Destroy(currentLobbyTutorial);
        currentLobbyTutorial = null;
        GameServerManager.SkipTutorial ();
        SkipCallback = null;
	}

    /// <summary>
    /// Runs SkipCallback before TutorialFinish, because TutorialFinish sets the callback to null.
    /// </summary>
    public void TutorialSkip() {
        if (SkipCallback != null) {
            SkipCallback();
        }
        TutorialFinish ();
        if (SceneManager.GetActiveScene ().name != "LobbyScene")
            SceneManager.LoadScene ("LobbyScene");
    }
}
