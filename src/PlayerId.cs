/*
 * On Awake, passes the local player's lobby nickname as the single parameter of the localized
 * label.
 */
using UnityEngine;

[RequireComponent(typeof(UILocalizeWithParam))]
public class PlayerId : MonoBehaviour {

	void Awake () {
		UILocalizeWithParam label = GetComponent<UILocalizeWithParam> ();
		string id = LocalPlayer.Lobby.nickName;
		label.SetParams( new object[]{ id } );
	}
}
