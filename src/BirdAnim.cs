/*
 * Bird projectile that mirrors its sprite vertically when flying leftward and bulges sideways by a
 * fixed breadth shaped by a curve.
 */
using UnityEngine;

public class BirdAnim : ProjectileAnim
{
	public SpriteRenderer sprite;

	public float breadth = 1f;

	public AnimationCurve breadthCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

	public static float durationOfFlight { get { return ControlPanel.Instance.bird_duration; } }

	/// <summary>
	/// Unity calls Reset in the editor when the component is added or reset, which fills in the
	/// sprite reference.
	/// </summary>
	void Reset()
	{
		sprite = GetComponentInChildren<SpriteRenderer>();
	}

	public override void Init(BoardCoordinate from, BoardCoordinate to, float duration, float finishDelay)
	{
		base.Init(from, to, duration, finishDelay);

		if (sprite == null)
		{
			return;
		}

		BoardCoordinate orientation = to - from;
		// Flips only when the target lies to the left (negative x); a purely vertical flight keeps
		// the sprite unflipped.
		sprite.flipY = orientation.x < 0;
	}

	protected override Vector3 FlutteringOffset(float t)
	{
		float coef = breadthCurve.Evaluate(t);
		// The default curve rises from 0 to 1, so the offset reaches the full breadth near
		// arrival, before ProjectileAnim snaps the bird onto the target.
		return new Vector3(breadth * coef, 0f, 0f);
	}
}
