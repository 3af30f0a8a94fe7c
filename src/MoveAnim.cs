/*
 * Moves a transform's local position linearly to a board cell's world position over a duration,
 * starting from wherever the transform is when the move begins.
 */
using UnityEngine;

public class MoveAnim : TransformAnim
{
	protected Vector3 end;
	protected Vector3 start;

	public MoveAnim(Transform target, BoardCoordinate moveTo, float duration, bool isAdjust = false)
		: base(target, duration)
	{
		end = moveTo.ToWorld(isAdjust);
	}

    protected override void OnStart()
    {
        // Sampled when the animation starts, not at construction, so earlier movement is taken
        // into account.
        start = target.localPosition;
    }

    protected override void OnInterpolate(float value)
    {
        target.localPosition = Vector3.Lerp(start, end, value);
    }
}
