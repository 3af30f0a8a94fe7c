/*
 * Fades a SpriteRenderer in and out as a highlight. OnActive picks a sprite from the first
 * parameter, shows the object, and fades alpha to 1 over appearTime. OnDeactive fades alpha to 0
 * over disappearTime and then hides the object. Init runs lazily and starts alpha at 0, so the
 * first fade begins transparent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SpriteHighlighter : Highlighter
{
	protected SpriteRenderer spriteRenderer;

	public float appearTime;

	public float disappearTime;

	public Sprite[] sprites;

	void Init()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		alpha = 0f;
	}

	float alpha
	{
		get { return spriteRenderer.color.a; }
		set
		{
			var color = spriteRenderer.color;
			color.a = value;
			spriteRenderer.color = color;
		}
	}

	protected override void OnActive(object[] param)
	{
		if (spriteRenderer == null) Init();
		SetSprite(param);
		gameObject.SetActive(true);
		// Stopping any running fade lets the new one start from the current alpha instead of
		// competing with the old fade.
		StopAllCoroutines();
		StartCoroutine(InterpAlpha(1f,appearTime));
	}

	void SetSprite(object[] param)
	{
		if ( sprites == null || sprites.Length <= 0 ) return;
		if ( param == null || param.Length <= 0 ) {
			SetSprite(0);
			return;
		}
		var first = param[0];
		// Only a boxed int selects a sprite; any other type falls back to sprite 0.
		if ( !(first is int) ) {
			SetSprite(0);
			return;
		}
		int index = Convert.ToInt32(first);
		SetSprite(index);
	}

	void SetSprite(int index)
	{
		// Out-of-range indices clamp: with three sprites, 5 shows sprites[2] and -1 shows
		// sprites[0].
		index = Mathf.Clamp(index,0,sprites.Length - 1);
		spriteRenderer.sprite = sprites[index];
	}

	protected override void OnDeactive()
	{
		// Skipped on inactive objects, since StartCoroutine needs an active object.
		if (!this.isActiveAndEnabled) return;
		if (spriteRenderer == null) Init();
		StopAllCoroutines();
		StartCoroutine(InterpAlpha(0f, disappearTime));
		// Hiding is scheduled with disappearTime so that it follows the fade-out.
		this.Invoke (() => {
			gameObject.SetActive(false);
		}, disappearTime);
	}

	IEnumerator InterpAlpha(float to,float duration)
	{
		float from = alpha;
		// Each value InterpolateTime yields becomes the lerp factor, and alpha is set exactly to
		// the target afterwards.
		IEnumerator<float> t = Util.InterpolateTime(duration);
		while ( t.MoveNext() ) {
			alpha = Mathf.Lerp(from, to, t.Current);
			yield return null;
		}
		alpha = to;
	}
}
