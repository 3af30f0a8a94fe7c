/*
 * On each enable, finds the object at targetPath and calls LookAt on it.
 */
using UnityEngine;

public class ForceFocus : MonoBehaviour {
	public string targetPath;

	void OnEnable() {
		Transform target = Util.FindObjectByPath(targetPath);
		target.gameObject.LookAt ();
	}
}
