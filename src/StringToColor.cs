/*
 * Sets a widget's color from a hex string, keeping the widget's own alpha unless told otherwise.
 */
using UnityEngine;

public class StringToColor : MonoBehaviour 
{
	public UIWidget presenter;
	private const int offset = 0;
	public bool useSourceAlpha = true;

	void Reset()
	{
		presenter = GetComponent<UIWidget> ();
	}

	public void Set (string value)
	{
		Color color = Parse (value);
		if (useSourceAlpha)
			color.a = presenter.alpha;
		presenter.color = color;
	}

	private Color Parse(string value)
	{
		// Six characters are read as RGB and eight as RGBA; any other length gives white.
		if(value.Length == 6) return NGUIText.ParseColor24 (value, offset);
		if(value.Length == 8) return NGUIText.ParseColor32 (value, offset);
		return Color.white;
	}
}
