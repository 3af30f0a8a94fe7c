/*
 * Asks for confirmation before a guest login and calls the manager's guest mode only when the
 * dialog was not canceled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GuestLoginButton : SnsButton {

	public AuthenticateManager manager;

	protected override bool activateInLogin {
		get {
			return false;
		}
	}

	public override void OnButtonClick() {
		ShowConfirm();
	}

	private void ShowConfirm() {

		var popup = NotificationPopup.Confirm(
			"Guest login message"
			);

		popup.AddCallback(() => {
			if(popup.isCanceled) {
				return;
			}

			manager.OnGuestMode();
		});
	}
}
