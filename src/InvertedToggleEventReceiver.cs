/*
 * Forwards a toggle to another event, XOR-ed with the invert flag.
 */
using UnityEngine;

public class InvertedToggleEventReceiver : MonoBehaviour
{
	public ToggleEvent eventReceiver;

	public bool invert = true;

	public void Toggle(bool enabled)
	{
		eventReceiver.Invoke(invert ^ enabled);
	}
}
