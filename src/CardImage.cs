/*
 * Picks a sprite name by a clamped colour index and switches the sprite between white and a dimmed
 * colour.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class CardImage : MonoBehaviour {

	private UISprite sprite;
	public string[] spriteNames;

	public Color dimColor = new Color(1f, 1f, 1f, 0.3f);

	public void Set(int color) {
		if(sprite == null) {
			sprite = GetComponent<UISprite>();
		}

		// Out-of-range values clamp to the ends, e.g. -2 uses the first name and 99 the last.
		var index = Mathf.Clamp(color, 0, spriteNames.Length - 1);
		sprite.spriteName = spriteNames[index];
	}

	public bool hasSlot {
		// Uses the sprite cached by Set, so Set must run first.
		set {
			if(value){
				sprite.color = Color.white;
			} else {
				sprite.color = dimColor;
			}
		}
	}
}
