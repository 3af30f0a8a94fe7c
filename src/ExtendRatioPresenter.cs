/*
 * A ratio bar that swaps to a separate "max" object when the value reaches the maximum. It
 * restarts that object's sprite animations each time it is shown.
 */
using UnityEngine;

public class ExtendRatioPresenter : RatioPresenter
{
	public GameObject maxRatioObj;
	
	public override void SetBar (float current, float max)
	{
		// The normal bar is used when there is no max object, when max is not positive or when the
		// value is below max. For example 5 of 10 fills half, and 10 of 10 switches over.
		if( maxRatioObj == null || max <= 0 || current < max )
		{
			bar.gameObject.SetActive(true);
			if( maxRatioObj != null )
			maxRatioObj.SetActive(false);
			
			base.SetBar(current, max);
			
		}
		else if( maxRatioObj != null )
		{
			maxRatioObj.SetActive(true);
			
			var anims = maxRatioObj.GetComponentsInChildren<UI2DSpriteAnimation>();
			foreach(var anim in anims)
				anim.ResetToBeginning();
			
			if( bar != null )
				bar.gameObject.SetActive(false);
		}
	}
}
