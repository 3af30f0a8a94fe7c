/*
 * Skip button behaviour: once the player confirms a warning popup, it reports the skip to the game
 * server. On success it records a first-time-experience event and runs the optional callback. In
 * the lobby it refreshes player data and the lobby GUI, clears the tutorial manager and removes
 * itself. Elsewhere it calls TutorialManager.TutorialSkip, which also loads the lobby scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class TutorialSkip : MonoBehaviour {
    public Action callback;

    public void TutorialFinish() {
        NotificationPopup.Handle popup = NotificationPopup.Confirm("TUTORIAL_SKIP_WARNING");
        popup.AddCallback(() => {
            if (popup.isCanceled) return;
            GameServerManager.duelServer.CompleteTutorial(TutorialProgress.Tutorial_Skip, null,
               result => {
                   IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("CompletedTutorial");
                   StartCoroutine(DataRefresh());
               }, OnError);
        });
    }

    IEnumerator DataRefresh() {
        if(callback != null) {
            callback();
        }
        if (SceneManager.GetActiveScene().name == "LobbyScene") {
            yield return PassiveSingleton<LocalPlayerController>.Instance.Refresh();
            GenericSingleton<LobbyGUIManager>.Instance.Refresh();
            SingletonWithoutMono<TutorialManager>.Instance.TutorialFinish();
            Destroy(gameObject);
        } else {
            SingletonWithoutMono<TutorialManager>.Instance.TutorialSkip();            
        }
    }

    void OnError(GameServerError error) {
        NotificationPopup.PopupAndQuit(error.ToString());
    }
}
