/*
 * On Awake, turns vSync off and caps the frame rate, unless the value is negative.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class FpsLimiter : MonoBehaviour
{
	public int expectedFrameRate = 30;

	private void Awake()
	{
		if (expectedFrameRate < 0) return;
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = expectedFrameRate;
	}
}
