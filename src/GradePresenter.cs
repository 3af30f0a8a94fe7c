/*
 * Tints the attached UISprite with a color chosen by grade, clamping the grade into the colors
 * array so that values out of range get the first or last color.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class GradePresenter : MonoBehaviour
{
	public Color[] colors;
	UISprite sprite;

	void Awake()
	{
		sprite = this.GetComponent<UISprite>();
	}

	public void Set(int grade)
	{
		// sprite stays null until Awake has run.
		if (sprite == null)
		{
			return;
		}

		// Example: with 3 colors, grade 7 gives index 2 and grade -1 gives index 0.
		var colorIndex = Mathf.Clamp(grade, 0, colors.Length - 1);
		sprite.color = colors[colorIndex];
	}
}
