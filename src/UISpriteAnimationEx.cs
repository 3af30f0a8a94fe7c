/*
 * Plays a frame animation from the attached UISprite's atlas. Sprite names matching regexPattern
 * are collected, sorted and used as frames. A coroutine steps through them at fps, forward or
 * backward from currentFrame, optionally looping. RebuildSprite runs on Start and on each pattern
 * change, rebuilding the list and redrawing the current frame. The iterators advance currentFrame
 * in place, so a later Play resumes from wherever the previous one stopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class UISpriteAnimationEx : MonoBehaviour
{
    /// <summary>
    /// The default matches names that end in digits following a non-digit, such as "coin_7".
    /// </summary>
    [SerializeField]
    string regexPattern = @"^.*\D\d+$";

    /// <summary>
    /// Animation framerate.
    /// </summary>
    public int fps = 30;

    /// <summary>
    /// Whether the animation will loop or not.
    /// </summary>
    public bool loop;

    /// <summary>
    /// Should the animation be pixel-perfect to avoid non-pixel intervals between frames?
    /// </summary>
    public bool snap = true;

    [SerializeField]
    int currentFrame;

    UISprite sprite;
    List<string> spriteNames;
    IEnumerator animLoop;
    const int firstFrame = 0;

    int lastFrame
    {
        get
        {
            // A missing list gives 0; an empty list gives -1.
            if (spriteNames == null) return 0;
            return spriteNames.Count - 1;
        }
    }

    public int initialFrame
    {
        get
        {
            return currentFrame;
        }
        set
        {
            // Clamped to the frame range. Before Start builds the list, lastFrame is 0, so any
            // assignment becomes 0.
            currentFrame = Mathf.Clamp(value, 0, lastFrame);
        }
    }


    void Start()
    {
        RebuildSprite();
    }

    public void ChangePattern(string newPattern)
    {
        regexPattern = newPattern;
        RebuildSprite();
    }

    private void RebuildSprite()
    {
        if (sprite == null)
            sprite = GetComponent<UISprite>();

        if (spriteNames == null) spriteNames = new List<string>();
        spriteNames.Clear();

        var atlasExist = sprite != null && sprite.atlas != null;
        if (atlasExist == false) return;

        var regex = new Regex(regexPattern);

        foreach (var spriteData in sprite.atlas.spriteList)
        {
            var matches = regex.Match(spriteData.name);
            if (matches.Success == false) continue;
            
            spriteNames.Add(spriteData.name);
        }
        // Sorting compares strings, not numbers: "coin_10" comes before "coin_2", so frame numbers
        // need equal width.
        spriteNames.Sort();

        SetSprite(currentFrame);
    }

    void OnDisable()
    {
        FinishAnim();
    }

    void FinishAnim()
    {
        // When disabled, a non-looping animation that is still running is drained at once: each
        // remaining frame is shown in turn, ending on the last. A looping one would never end, so
        // it is left alone.
        if (animLoop == null || loop) return;
        while (animLoop.MoveNext());
    }

    [ContextMenu("PlayForward")]
    public void PlayForward()
    {
        Play(forward: true);
    }

    [ContextMenu("PlayBackward")]
    public void PlayBackward()
    {
        Play(forward: false);
    }

    /// <summary>
    /// Play the animation.
    /// </summary>
    public void Play(bool forward)
    {
        if (spriteNames.IsNullOrEmpty()) return;

        // At fps 30, each frame stays about 0.033 seconds.
        var frameSeconds = new WaitForSeconds(1f / fps);
        var iterator = forward ? GetForwardIterator() : GetBackwardIterator();

        if (animLoop != null)
            StopCoroutine(animLoop);

        // The previous animation is stopped even when this object is inactive, but in that case
        // the new one is not started.
        if (this.isActiveAndEnabled == false)
            return;

        animLoop = PlayAnim(frameSeconds, iterator);
        StartCoroutine(animLoop);
    }

    public void Stop()
    {
        StopCoroutine(animLoop);
        animLoop = null;
    }

    IEnumerable<int> GetForwardIterator()
    {
        // Captured once per run. With three frames and currentFrame 1, a non-looping forward run
        // yields 1, then 2.
        var lastFrame = this.lastFrame;

        while (true)
        {

            while (currentFrame < lastFrame)
            {
                yield return currentFrame;
                ++currentFrame;
            }
            yield return currentFrame;

            // When looping, playback wraps to the first frame and continues indefinitely.
            if (loop == false) break;
            else currentFrame = firstFrame;
        }
    }

    IEnumerable<int> GetBackwardIterator()
    {
        while (true)
        {
            while (currentFrame > firstFrame)
            {
                yield return currentFrame;
                --currentFrame;
            }
            yield return currentFrame;

            if (loop == false) break;
            else currentFrame = lastFrame;
        }
    }

    IEnumerator PlayAnim(WaitForSeconds frameSeconds, IEnumerable<int> iterator)
    {
        foreach (var frameNumber in iterator)
        {
            SetSprite(frameNumber);
            yield return frameSeconds;
        }

        // Clearing animLoop marks that no animation is running.
        animLoop = null;
    }

    void SetSprite(int frameNumber)
    {
        // Frames that IsOutOfIndex rejects blank the sprite name instead of indexing the list.
        if (spriteNames.IsOutOfIndex(frameNumber))
        {
            sprite.spriteName = string.Empty;
        }
        else
        {
            sprite.spriteName = spriteNames[frameNumber];

            if (snap)
                sprite.MakePixelPerfect();
        }
    }
}
