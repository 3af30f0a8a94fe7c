/*
 * A component that plays its effect asset through SoundManager when enabled (if playOnAwake is
 * set) and stops it on disable when it loops.
 */
using UnityEngine;

public class SoundPlayer : MonoBehaviour
{
	private const SoundType type = SoundType.EFFECT;

	[SelectSoundEffect]
	public string asset;
	public bool loop = false;
	public bool playOnAwake = true;

	void OnEnable()
	{
		if ( playOnAwake ) Play();
	}

	void OnDisable()
	{
		if ( loop ) Stop();
	}

	public void Play()
	{
		SoundManager.Instance.Play( type, asset, !loop );
	}

	public void Stop()
	{
		SoundManager.Instance.SoundStop( type, asset );
	}
}
