/*
 * Shows both players' nicknames when a duel starts, then hides itself. SetIntro fills the labels
 * from DuelManager, moves both groups to fixed positions when the board is mirrored, and activates
 * the popup. StartIntro waits for the length of the animator's current state on layer 0 and then
 * deactivates the object.
 */
using System.Collections;
using UnityEngine;

public class IntroPopup : MonoBehaviour
{
	public Transform myNicknameGroup;
	public Transform opponentNicknameGroup;

	public UILabel myNickname;
	public UILabel opponentNickname;

	public Animator anim;

	/// <summary>
	/// The two mirrored positions are point reflections of each other through the origin: (-280,
	/// 285) and (280, -285).
	/// </summary>
	Vector3 myMirroredPosition = new Vector3(-280f, 285f,0f);

	Vector3 opponentMirroredPosition = new Vector3(280f, -285f,0);

	public void SetIntro()
	{
		var my = SingletonWithoutMono<DuelManager>.Instance.GetPlayerInfo(Tile.Owner.My);
		var opponent = SingletonWithoutMono<DuelManager>.Instance.GetPlayerInfo(Tile.Owner.Opponent);
		
		myNickname.text = my.id;
		opponentNickname.text = opponent.id;

		// Positions are written only in the mirrored case; otherwise the scene's own layout stays.
		if (BoardCoordinate.mirroredToWorld)
		{
			myNicknameGroup.localPosition = myMirroredPosition;
			opponentNicknameGroup.localPosition = opponentMirroredPosition;
		}

		gameObject.SetActive(true);
	}

	public IEnumerator StartIntro()
	{
		// The length is read once, when the coroutine first runs, so it belongs to whatever state
		// is playing at that moment.
		var animState = anim.GetCurrentAnimatorStateInfo(0);
		yield return new WaitForSeconds(animState.length);
		
		gameObject.SetActive(false);
		yield break;
	}
}
