/*
 * A loading screen that animates a progress bar towards targets set by SetProgress, and also runs
 * the dotted loading label. ProgressAnim runs from Start until the bar reaches 1. WaitClose waits
 * for it to get there, and Close jumps to full and hides the object.
 */
using UnityEngine;
using System.Collections;

public class TempProgress : MonoBehaviour 
{
	public UIProgressBar progress;
	public UILabel loadingLabel;
	private float progressPer = 0f;
	private float progressDiff = 0f;
	public string loadingText = "Loading...";
	public int startCharNum = 8;
	
	void Start()
	{
		if(loadingText != null)
			StartCoroutine(LoadingDotAnim());
		
		StartCoroutine(ProgressAnim());
	}
	
	IEnumerator LoadingDotAnim ()
	{
		var currentCharNum = startCharNum;
		while(true)
		{
			if(currentCharNum > loadingText.Length)
				currentCharNum = startCharNum;
			
			loadingLabel.text = loadingText.Substring(0,currentCharNum);
			++currentCharNum;
			
			yield return new WaitForSeconds(0.5f);
		}
	}

	public void SetProgress(float currentPer)
	{
		progressPer = currentPer;
		// Each frame adds 6% of the gap that was left at call time. From 0 to 0.3 that is 0.018
		// per frame, about 17 frames.
		progressDiff = (currentPer - progress.value) * 0.06f;
	
		// A target at or below the current value gives 0.01, but ProgressAnim only steps while the
		// value is below the target.
		if( progressDiff <= 0f)
			progressDiff = 0.01f;
	}
	
	IEnumerator ProgressAnim ()
	{
		while(progress.value < 1f)
		{
			if(progress.value < progressPer)
				progress.value += progressDiff;
			yield return null;
		}
		
		progress.value = 1f;
	}
	
	public void Close()
	{
		progress.value = 1f;
		this.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Finishes only when ProgressAnim raises the value to 1, so the object must be active.
	/// </summary>
	public IEnumerator WaitClose()
	{
		SetProgress(1f);
		while(progress.value < 1f)
			yield return null;
	}
}
