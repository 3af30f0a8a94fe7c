/*
 * Scales a transform from its scale at start toward end, which is zero by default, over
 * animLength, then resets it to unit scale when finished.
 */
using UnityEngine;

public class ScaleAnim : TransformAnim
{
	public Vector3 end = Vector3.zero;
	Vector3 start = Vector3.one;

    public ScaleAnim(Transform target, float animLength) : base(target, animLength)
    {}

	protected override void OnStart()
	{
		start = target.localScale;
	}

    protected override void OnEnd()
    {
        // Resets to unit scale, not to start or end.
        target.localScale = Vector3.one;
    }

	protected override void OnInterpolate(float value)
	{
        target.localScale = Vector3.Lerp(start, end, value);
	}
}
