/*
 * Sets a sprite's name from a bool, using onTrue or onFalse, and does nothing when no sprite is
 * assigned.
 */
using UnityEngine;

public class ToggleSprite : MonoBehaviour 
{
	public UISprite sprite;
	public string onFalse;
	public string onTrue;

	void Reset()
	{
		sprite = GetComponent<UISprite> ();
	}
	public void OnToggle(bool value)
	{
		if (sprite == null)
			return;
		if (value)
			sprite.spriteName = onTrue;
		else 
			sprite.spriteName = onFalse;
	}
}
