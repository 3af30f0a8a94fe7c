/*
 * Base for transform animations. Play calls OnStart, then OnInterpolate once per frame with each
 * value from Util.InterpolateTime over duration, and finally OnEnd, which subclasses may override
 * to clean up.
 */
using UnityEngine;
using System.Collections;

public abstract class TransformAnim : EffectAnimation
{
    protected Transform target;
    protected abstract void OnStart();
    protected abstract void OnInterpolate(float value);

    protected float duration = .5f;

    public TransformAnim(Transform target, float duration)
    {
        this.target = target;
        this.duration = duration;
    }

    public IEnumerator Play()
    {
        OnStart();
        var iter = Util.InterpolateTime(duration);
        while (iter.MoveNext())
        {
            OnInterpolate(iter.Current);
            yield return null;
        }
        OnEnd();
    }

    protected virtual void OnEnd()
    { }
}
