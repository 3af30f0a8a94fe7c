/*
 * Flies a projectile between two board cells along a sideways arc whose width grows with their
 * Manhattan distance. If the bulge at the arc's midpoint would fall outside the on-screen board
 * area, the arc is bent to the other side instead.
 */
using UnityEngine;

public class BeeAnim : ProjectileAnim
{
	public static float minDuration { get { return ControlPanel.Instance.bee_minDuration; } }
	public static float speedCoef { get { return ControlPanel.Instance.bee_speedCoef; } }

	/// <summary>
	/// Viewport rectangle the arc's bulge must stay inside: x from 0 to 1 and y from 0.21 to 0.74,
	/// since Rect takes x, y, width and height.
	/// </summary>
	static readonly Rect boardRange = new Rect(0f, 0.21f, 1f, 0.53f);

	float breadth;

	public float breadthCoef = 0.4f;

	/// <summary>
	/// The default curve is zero everywhere, so the bee flies straight unless the curve is edited.
	/// </summary>
	public AnimationCurve breadthCurve = AnimationCurve.Linear(0f, 0f, 1f, 0f);

	public override void Init(BoardCoordinate from, BoardCoordinate to, float duration, float finishDelay)
	{
		base.Init(from, to, duration, finishDelay);
		// Example: cells three columns and two rows apart give distance 5, so the breadth is 2
		// with the default coefficient 0.4.
		breadth = (from - to).manhattanDistance * breadthCoef;

		// The positive side is tested first; if it fails, the sign is flipped without testing the
		// opposite side.
		bool wouldBeInsideOfScreen = WouldBeInsideOfScreen();
		if (!wouldBeInsideOfScreen)
		{
			breadth *= -1f;
		}
	}

	bool WouldBeInsideOfScreen()
	{
		Vector3 mid = (to + from) * 0.5f;
		Vector3 threeDimOffset = orientation * new Vector3(breadth, 0f, 0f);
		Vector3 destination = mid + threeDimOffset;
		Vector3 screen = Camera.main.WorldToViewportPoint(destination);
		return boardRange.Contains(screen);
	}

	protected override Vector3 FlutteringOffset(float t)
	{
		float coef = breadthCurve.Evaluate(t);
		return new Vector3(breadth * coef, 0f, 0f);
	}
}
