/*
 * Shows the change from one arena to another as a popup that plays a move-up or move-down
 * animation, then closes itself. SetArena works out the direction and fills the two arena views,
 * and enabling the popup starts the animation. isUpperArena is shared between the two, so SetArena
 * must run before the animation starts.
 */
using UnityEngine;
using System.Collections;

public class ArenaChangePopup : UIPopupBase 
{
	public Transform arenaArea;
	public ArenaInfoPresenter upperArena, underArena;
	public Animation anim;
	const string UPPER_ANIM = "ArenaChangeUpper";
	const string UNDER_ANIM = "ArenaChangeUnder";
	/// <summary>
	/// True when the new arena needs more trophies than the old one, which is shown as a move up.
	/// </summary>
	bool isUpperArena;
	
	public void SetArena(int beforeArenaIndex, int afterArenaIndex)
	{
		// The direction comes from the trophy values, not the indexes: from an arena needing 100
		// to one needing 300 gives true.
		isUpperArena = StaticData.ArenaArchive.Get(beforeArenaIndex).trophy < StaticData.ArenaArchive.Get(afterArenaIndex).trophy;
		
		if( isUpperArena == true)
			arenaArea.localPosition = Vector3.zero;
		else
			arenaArea.localPosition = new Vector3(0,-1700f,0);
		
		// The lower view always gets the arena with the smaller trophy value, and the upper view
		// gets the larger, whichever was first.
		underArena.Set(0, isUpperArena ? beforeArenaIndex : afterArenaIndex);
		upperArena.Set(0, isUpperArena ? afterArenaIndex : beforeArenaIndex);
	}
	
	void OnEnable()
	{
		StartCoroutine(AnimCheck());
	}
	
	/// <summary>
	/// Waits 0.5 s, plays the clip for the direction and polls each frame until it ends, then waits
	/// 1 s more and closes.
	/// </summary>
	IEnumerator AnimCheck()
	{
		// Stops any clip still running from an earlier showing.
		anim.Stop();
		yield return new WaitForSeconds(0.5f);
		
		anim.Play(isUpperArena == true ? UPPER_ANIM : UNDER_ANIM);
		
		while (anim.isPlaying)
		{
			yield return null;
		}
		
		yield return new WaitForSeconds(1f);
		Close();
	}
}
