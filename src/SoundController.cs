/*
 * Plays the AudioSource on the same GameObject. For a one-shot sound it waits the clip's length,
 * calls the completion delegate and returns the object to SoundPool. Looping sounds start and
 * return at once, so stopping and pooling them is up to the caller.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Sound 오브젝트에 포함되는 오디오 소스를 제어한다.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundController : MonoBehaviour
{
    public delegate void OnPlayCompleted();

    private WaitForSeconds waitInstruction;

    private AudioSource audio
    {
        get { return GetComponent<AudioSource>(); }
    }

    /// <summary>
    /// Without a clip nothing plays and onComplete never fires.
    /// </summary>
    public void Play(bool looping, float volume, bool mute, OnPlayCompleted onComplete)
    {
        if (audio.clip == null)
        {
            return;
        }

        audio.loop = looping;
        audio.mute = mute;
        audio.volume = volume;

        audio.Play();

        if (looping)
        {
            return;
        }

        StartCoroutine(WaitForComplete(onComplete));
    }

    private IEnumerator WaitForComplete(OnPlayCompleted onCompleted)
    {
        // The wait is built from the clip length on the first one-shot play and reused by every
        // later play of this component.
        if (waitInstruction == null)
        {
            waitInstruction = new WaitForSeconds(audio.clip.length);
        }

        yield return waitInstruction;

        if (onCompleted != null)
        {
            onCompleted();
        }

        SingletonWithoutMono<SoundPool>.Instance.PoolObject(gameObject);
    }
}
