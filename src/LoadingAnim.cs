/*
 * Animates a loading label by showing a growing prefix of loadingText every 0.5 s, starting again
 * from startCharNum after the full text.
 */
using UnityEngine;
using System.Collections;

public class LoadingAnim : MonoBehaviour
{
	public UILabel loadingLabel;
	private float progressPer = 0f;
	private float progressDiff = 0f;
	public string loadingText = "Loading...";
	public int startCharNum = 8;
	
	void Start()
	{
		if(loadingText != null)
			StartCoroutine(LoadingDotAnim());
	}
	
	IEnumerator LoadingDotAnim ()
	{
		var currentCharNum = startCharNum;
		while(true)
		{
			// With "Loading..." (10 chars) and 8, the cycle is "Loading.", "Loading..",
			// "Loading..." and then back.
			if(currentCharNum > loadingText.Length)
				currentCharNum = startCharNum;
			
			loadingLabel.text = loadingText.Substring(0,currentCharNum);
			++currentCharNum;
			
			yield return new WaitForSeconds(0.5f);
		}
	}
}
