/*
 * Compares the stats of the account found by the ID check with the current account and lets the
 * player keep one. Choosing the earlier account clears the stored login ID, sets the login type
 * and clears the local player, then reloads the intro scene after the notice. Choosing the current
 * account first sends an ID update to the server and does the same reset on success. The input
 * blocker stays on until the server answers or reports an error.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SelectIdPopup : UIPopupBase {

	public NumberPresenter beforeTrophyValue;
	public NumberPresenter beforeGoldValue;
	public NumberPresenter beforeGemValue;

	public NumberPresenter currentTrophyValue;
	public NumberPresenter currentGoldValue;
	public NumberPresenter currentGemValue;

	private int beforeId;
	public void ShowPopup(RequestIdResult result) {
		
		beforeId = result.user_id;
		
		beforeTrophyValue.SetValue(result.trophy);
		beforeGoldValue.SetValue(result.gold);
		beforeGemValue.SetValue(result.gem);

		currentTrophyValue.SetValue(LocalPlayerController.Instance.combat.trophies);
		currentGoldValue.SetValue(LocalPlayerController.Instance.golds);
		currentGemValue.SetValue(LocalPlayerController.Instance.gems);
		
		Open();
	}

	public void SelectBefore() {
		var handle = NotificationPopup.Popup("ID_LINK_RESET");
		LocalPropertyManager.SetLastLoginId(null);
		LocalPropertyManager.SetLoginType(LOGIN_TYPE.GOOGLE_PLAY);
		LocalPlayerController.Instance.Clear();
		handle.AddCallback(() => {
			SceneManager.LoadScene("IntroScene");
		});
	}

	public void SelectCurrent() {
		StartCoroutine(SelectCurrentAux());
	}

	public IEnumerator SelectCurrentAux() {

		LobbyGUIManager.Instance.inputBlocker.SetActive(true);

		yield return GameServerManager.lobbyServer.IdUpdate(
			LocalPlayerController.Instance.id,
			DefaultSocialPlatform.Instance.userId,
			true,
			(result, user_id) => {

			LobbyGUIManager.Instance.inputBlocker.SetActive(false);

			if(result) {
				var  handle = NotificationPopup.Popup("ID_LINK_RESET");

				LocalPropertyManager.SetLastLoginId(null);
				LocalPropertyManager.SetLoginType(LOGIN_TYPE.GOOGLE_PLAY);
				LocalPlayerController.Instance.Clear();
				handle.AddCallback(() => {
					SceneManager.LoadScene("IntroScene");
					Close();
				});

			} else {
				// On failure only a retry notice shows, and the popup closes without resetting
				// anything.
				NotificationPopup.Popup("RETRY");
				Close();
			}
			
		}, OnError);
	}

	private void OnError(GameServerError error) {
		LobbyGUIManager.Instance.inputBlocker.SetActive(false);
		NotificationPopup.Popup(error.ToString());
	}
}
