/*
 * Shows the name of an overtaken friend and can send them a boast. Notify stores the target and
 * sets the message. SendBoastMessage waits behind an input block until the server callback fires,
 * then closes. Disabling the popup forgets the target. The loader hook updates the player's
 * ranking among friends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OvertakePopup : UIPopupBase, FriendLoader.Listener {

	public UILocalizeWithParam content;
	public ToggleEvent canSendMessage;

	SnsFriend target;

	bool FriendLoader.Listener.isPersistent { get { return false; } }

	void FriendLoader.Listener.OnStartLoad() {
	}

	IEnumerator FriendLoader.Listener.OnFinishLoad(IList<SnsFriend> friends) {
		var overtooks = LocalPlayerController.Instance.ranking.Update(friends);
		yield return null;
	}

	public WaitUntil Notify(SnsFriend friend) {
		content.SetParams(friend.nickname);
		target = friend;

		return Open();
	}

	public void SendBoastMessage() {
		StartCoroutine(SendBoastMessageAux());
	}

	private IEnumerator SendBoastMessageAux() {

		using(var loading = LobbyGUIManager.Instance.BlockInputs()) {
			
			bool isFinish = false;
			GameServerManager.snsServer.SendBoast(target, (result) => {
				isFinish = true;
			});
			// Waits for the callback whatever result it reports.
			yield return new WaitUntil(() => isFinish == true);
		}

		Close();
	}

	private void OnDisable() {
		target = null;
	}
}
