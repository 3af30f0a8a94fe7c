/*
 * Shows a score rating by setting the sprite for the given grade and triggering the "Play"
 * animation.
 */
using UnityEngine;

public class ScoreEffectPopup : MonoBehaviour
{
	public enum SCORE_EFFECT_TYPE
	{
		NONE = 0,
		GREAT,
		EXCELLENT,
		AWESOME
	}

	public Animator anim;
	public UISprite effectSprite;

	public void StartEffet (SCORE_EFFECT_TYPE effectType)
	{
		// NONE matches no case, so the previous sprite stays but the animation still plays.
		switch (effectType) 
		{
		case SCORE_EFFECT_TYPE.GREAT:
			effectSprite.spriteName = "Great";
			break;
		case SCORE_EFFECT_TYPE.EXCELLENT:
			effectSprite.spriteName = "Excellent";
			break;
		case SCORE_EFFECT_TYPE.AWESOME:
			effectSprite.spriteName = "Awesome";
			break;
		}

		anim.SetTrigger ("Play");
	}
}
