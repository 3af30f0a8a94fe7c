/*
 * Butterfly projectile that swings sideways through one full sine wave, with amplitude
 * proportional to the Manhattan distance between the cells.
 */
using UnityEngine;

public class ButterflyAnim : ProjectileAnim
{
	public static float durationOfFlight { get { return ControlPanel.Instance.butterfly_duration; } }

	float breadth;

	public float breadthCoef = 1f;

	public override void Init(BoardCoordinate from, BoardCoordinate to, float duration, float finishDelay)
	{
		base.Init(from, to, duration, finishDelay);
		int manhattanDistance = (to - from).manhattanDistance;
		breadth = manhattanDistance * breadthCoef;
	}

	protected override Vector3 FlutteringOffset(float t)
	{
		// One full period: zero at t 0, 0.5 and 1, with peaks on opposite sides at t 0.25 and
		// 0.75.
		float coef = Mathf.Sin(t * 2 * Mathf.PI);
		return new Vector3(breadth * coef, 0f, 0f);
	}
}
