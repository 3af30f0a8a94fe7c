/*
 * Fills a progress bar over an in-game time limit. It shows itself when the manager enables the
 * limit and hides when the limit is disabled or runs out.
 */
using System.Collections;
using UnityEngine;

[ForceDeactivateGameObjectOnStartup, RequireComponent(typeof(UIProgressBar))]
public class TimeLimitGauge : MonoBehaviour, GUIEventSubscriber 
{
	private UIProgressBar timeBar;
	
	void Awake()
	{
		timeBar = this.GetComponent<UIProgressBar>();
	}

	/// <summary>
	/// Subscribes to the in-game GUI manager's enable and disable time-limit events.
	/// </summary>
	public void RegisterGUIEventHandler()
	{
		GenericSingleton<InGameGUIManager>.Instance.EnableTimeLimit += SetEndTime;
		GenericSingleton<InGameGUIManager>.Instance.DisableTimeLimit += Hide;
	}
	
	public void SetEndTime(ScheduledTime end)
	{
		// Stopping first means a new end time replaces any countdown already running.
		this.StopAllCoroutines();
		this.gameObject.SetActive(true);
		this.StartCoroutine(UpdateValue(end.remainedSeconds));
	}
	
	IEnumerator UpdateValue(float remainedTime)
	{
		var time = Util.InterpolateTime(remainedTime);

		while(time.MoveNext())
		{
			// The bar shows one minus each value InterpolateTime yields, frame by frame.
			timeBar.value = 1.0f - time.Current;
			yield return null;
		}
		
		Hide();
	}
	
	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
}
