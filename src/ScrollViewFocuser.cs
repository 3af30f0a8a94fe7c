/*
 * On click, calls LookAt on each target in order. Does nothing when the array is null or empty.
 */
using UnityEngine;

public class ScrollViewFocuser : MonoBehaviour {

    public GameObject[] targets;

    public void OnButtonClicked()
    {
        if (targets.IsNullOrEmpty())
        {
            return;
        }
        foreach (var target in targets)
        {
            target.LookAt();
        }
    }
}
