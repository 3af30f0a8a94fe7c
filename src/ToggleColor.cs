/*
 * Sets a widget's color from a bool, using one color for true and one for false.
 */
using UnityEngine;

public class ToggleColor : MonoBehaviour 
{
	public UIWidget widget;
	public Color onFalse = Color.white;
	public Color onTrue = Color.white;

	/// <summary>
	/// An editor context-menu action that swaps the two colors.
	/// </summary>
	[ContextMenu("Swap")]
	public void Swap()
	{
		Color temp = onFalse;
		onFalse = onTrue;
		onTrue = temp;
	}

	void Reset()
	{
		widget = GetComponent<UIWidget> ();
	}
	public void OnToggle(bool value)
	{
		// Does nothing when no widget is assigned.
		if (widget == null)
			return;
		if (value)
			widget.color = onTrue;
		else
			widget.color = onFalse;
	}
}
