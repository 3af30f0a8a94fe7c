/*
 * Holds a tutorial step open until a scene object goes inactive, or until a named component on it
 * stops being active and enabled, then advances the parent TutorialPopup.
 */
using UnityEngine;
using System.Collections;

public class DelayTutorialUntilInactivate : MonoBehaviour {
	public string targetPath;
	public string targetType;

	// Use this for initialization
	IEnumerator Start () {
		Transform target = Util.FindObjectByPath(targetPath);
		if(string.IsNullOrEmpty(targetType)) {
			yield return new WaitWhile(()=>target.gameObject.activeInHierarchy);
		} else {
			Behaviour targetScript = target.GetComponent(targetType) as Behaviour;
			yield return new WaitWhile(()=>targetScript.isActiveAndEnabled);
		}
		GetComponentInParent<TutorialPopup> ().Next ();
	}
}
