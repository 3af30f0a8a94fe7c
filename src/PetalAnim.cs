/*
 * Petal projectile that drifts sideways in a single half-sine bulge, with a random signed breadth
 * no larger than the flight duration.
 */
using UnityEngine;

public class PetalAnim : ProjectileAnim
{
	public static readonly string petalAnim = BlockNameArchive.Load().GetProjectile(-1, Block.Type.NORMAL);

	public static float minDuration { get { return ControlPanel.Instance.petal_minDuration; } }
	public static float speedCoef { get { return ControlPanel.Instance.petal_speedCoef; } }

	float breadth;

	public override void Init(BoardCoordinate from, BoardCoordinate to, float duration, float finishDelay)
	{
		base.Init(from, to, duration, finishDelay);
		// The duration also bounds the breadth; a 0.8 second flight gets a breadth between -0.8
		// and 0.8.
		breadth = PassiveSingleton<RandomManager>.Instance.GetUnmanaged(-duration, duration);
	}

	// Derived from sin(x*pi).
	protected override Vector3 FlutteringOffset(float t)
	{
		// Zero at both ends, reaching the full breadth at t 0.5.
		float coef = Mathf.Sin(t * Mathf.PI);
		return new Vector3(breadth * coef, 0f, 0f);
	}
}
