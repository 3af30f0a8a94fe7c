/*
 * Runs queued visual effects and scheduled sounds in rounds. Register queues a creator with a
 * start delay. PlayEffects starts every queued effect up to the next null entry, waits until all
 * running ones have finished, and repeats while the queue is not empty, so HoldForAnimFinish
 * splits effects into batches that play one after another. Each started effect holds a node in
 * activeAnims until it ends, and the wait checks that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectManager : GenericSingleton<EffectManager>
{
    public const float DefaultAnimLength = 0.5f;

    public struct EffectInWait
    {
        public readonly Func<EffectAnimation> createFunc;
        public readonly float startDelay;

        public EffectInWait(Func<EffectAnimation> createFunc, float startDelay)
        {
            this.createFunc = createFunc;
            this.startDelay = startDelay;
        }
    }

    Queue<EffectInWait> waitQueue = new Queue<EffectInWait>();
    SoundEffectScheduler soundScheduler = new SoundEffectScheduler();

    LinkedList<EffectAnimation> activeAnims = new LinkedList<EffectAnimation>();

    public void Register(Func<EffectAnimation> createFunc, float startDelay)
    {
        var effect = new EffectInWait(createFunc, startDelay);
        waitQueue.Enqueue(effect);
    }

    public void RegisterSoundEffect(string assetName, float startDelay)
    {
        soundScheduler.Add(assetName, startDelay);
    }

    public void HoldForAnimFinish()
    {
        soundScheduler.Wait();
        // A null creator is the batch barrier that PlayNextAnims stops at; the sound scheduler is
        // also told to wait.
        Register(null, 0);
    }

    public Coroutine PlayEffects()
    {
        return StartCoroutine(PlayEffectsAux());
    }

    private IEnumerator PlayEffectsAux()
    {
        do
        {
            PlaySoundEffects();
            PlayNextAnims();
            yield return new WaitUntil(HasNoActiveAnim);
        } while (waitQueue.Count > 0);
    }
    
    void PlaySoundEffects()
    {
        foreach (var sound in soundScheduler.GetNextPlaylist())
        {
            // Sounds go through the same StartAnim path, so they also count as active until they
            // end.
            StartCoroutine(StartAnim(sound));
        }
    }

    void PlayNextAnims()
    {
        while (waitQueue.Count > 0)
        {
            var next = waitQueue.Dequeue();
            if (next.createFunc == null)
            {
                return;
            }
            StartCoroutine(StartAnim(next));
        }
    }
    
    bool HasNoActiveAnim()
    {
        return activeAnims.Count <= 0;
    }

    IEnumerator StartAnim(EffectInWait current)
    {
        // The node is added before the delay, so a pending effect already counts as active and the
        // round does not end early.
        var node = CreateActiveAnimNode();

        if (current.startDelay > 0)
        {
            yield return new WaitForSeconds(current.startDelay);
        }
        
        var anim = current.createFunc();
        if(anim == null)
        {
            // A creator that returns null just frees its slot without playing anything.
            activeAnims.Remove(node);
            yield break;
        }

        node.Value = anim;
        yield return StartCoroutine(anim.Play());
        activeAnims.Remove(node);
    }

    LinkedListNode<EffectAnimation> CreateActiveAnimNode()
    {
        return activeAnims.AddLast((EffectAnimation) null);
    }

    HashSet<string> duplicateSoundTable = new HashSet<string>();
    public void PlaySoundEffectInstantly(string assetName)
    {
        if (string.IsNullOrEmpty(assetName))
        {
            return;
        }
        // A repeat of the same asset is dropped until the delayed callback given 0.1 removes the
        // name, so a second bounce sound requested right after the first is not played.
        if (duplicateSoundTable.Contains(assetName))
        {
            return;
        }
        SoundManager.Instance.PlaySoundEffect(assetName, true);
        duplicateSoundTable.Add(assetName);
        this.Invoke(() =>
        {
            duplicateSoundTable.Remove(assetName);
        }, 0.1f);
    }
}
