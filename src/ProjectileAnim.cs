/*
 * Base projectile. Init stores the world endpoints, the rotation from world up to the flight
 * direction, and the timing. Play then moves the object each frame along a curved interpolation
 * plus a subclass offset turned into the flight frame, and points the object's up axis along its
 * motion. At the end it snaps to the target, calls OnFinish and waits finishDelay. Subclasses
 * shape the path through FlutteringOffset and react through OnUpdate and OnFinish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProjectileAnim : MonoBehaviour, EffectAnimation
{
	protected Vector3 from { get; private set; }
	protected Vector3 to { get; private set; }
	protected Quaternion orientation { get; private set; }
	protected float duration { get; private set; }

    float finishDelay;

	protected Transform cachedTransform;

	public AnimationCurve movingCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

	public bool ignoreVelocityDirection;

	public virtual void Init(BoardCoordinate from, BoardCoordinate to, float duration, float finishDelay)
	{
		this.from = from.ToWorld(true);
		this.to = to.ToWorld(true);
		// Subclass offsets lie along x, so this rotation turns them perpendicular to the flight
		// line.
		this.orientation = Quaternion.FromToRotation(Vector3.up, this.to - this.from);

		this.duration = duration;
        this.finishDelay = finishDelay;

		if (cachedTransform == null)
		{
			cachedTransform = transform;
		}
	}

	public IEnumerator Play()
	{
		var percentage = Util.InterpolateTime(duration);
		while (percentage.MoveNext())
		{
			float t = percentage.Current;
			Vector3 oldPosition = cachedTransform.position;
			Vector3 newPosition = InterpPosition(t) + orientation * FlutteringOffset(t);
			cachedTransform.position = newPosition;

			if (!ignoreVelocityDirection)
			{
				// The direction comes from frame-to-frame movement, so sideways flutter also tilts
				// the object.
				cachedTransform.up = newPosition - oldPosition;
			}
			
			OnUpdate(t);

			yield return null;
		}

		// The last loop position may still carry a sideways offset, so the object is placed
		// exactly on the target.
		cachedTransform.position = to;
		// The default OnFinish pools the object, and the coroutine still waits finishDelay
		// afterwards.
		OnFinish();

		yield return new WaitForSeconds(finishDelay);
	}

	Vector3 InterpPosition(float t)
	{
		float coef = movingCurve.Evaluate(t);
		// movingCurve defaults to ease-in-out, so progress is slow at both ends.
		return Vector3.Lerp(from, to, coef);
	}

	protected virtual Vector3 FlutteringOffset(float t)
	{
		return Vector3.zero;
	}

	protected virtual void OnUpdate(float t)
	{}

	protected virtual void OnFinish()
	{
		ObjectPoolManager.PoolObject(gameObject);
	}
}
