/*
 * Each time the object is enabled, asks every component on it to ResetToBeginning and then Play,
 * so its animation restarts from the start.
 */
using UnityEngine;

public class ResetAnimationOnEnable : MonoBehaviour
{
	void OnEnable()
	{
		SendMessage ("ResetToBeginning");
		SendMessage ("Play");
	}
}
