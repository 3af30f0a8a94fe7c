using UnityEngine;

public static class ScreenAdjustScale
{
	/// <summary>
	/// The layout is made for a 9:16 portrait screen.
	/// </summary>
	private const float DesignAspect = 9f / 16f;

	/// <summary>
	/// The horizontal scale that keeps the board inside a screen narrower than 9:16 (the camera's
	/// height is fixed, so a narrower screen shows less width). Wider screens keep 1.
	/// </summary>
	public static float GetScreenAdjustX()
	{
		if (Screen.height <= 0)
			return 1f;
		float aspect = (float)Screen.width / Screen.height;
		return Mathf.Min(1f, aspect / DesignAspect);
	}
}
