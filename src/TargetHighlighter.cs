/*
 * On activate, shows the object and writes a level from the first parameter into its Animator's
 * Level integer. On deactivate, hides the object.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class TargetHighlighter : Highlighter
{
	public Animator anim;

	static readonly int levelHash = Animator.StringToHash("Level");

	void Reset()
	{
		// Reset runs in the editor when the component is added or reset, filling in anim.
		anim = GetComponent<Animator>();
	}

	protected override void OnActive(object[] param)
	{
		gameObject.SetActive(true);
		var level = ParseParam(param);
		SetLevel(level);
	}

	int ParseParam(object[] param)
	{
		if (param.IsNullOrEmpty()) return 0;
		if ( param[0] is int ) 
			return (int)param[0] + 1;
		return 0;
	}

	void SetLevel (int level)
	{
		if (anim == null) return;
		anim.SetInteger(levelHash, level);
	}

	protected override void OnDeactive()
	{
		gameObject.SetActive(false);
	}
}
