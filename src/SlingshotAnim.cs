/*
 * Slingshot effect. Init places it at the source cell, resets its rotation and loads the bullet
 * sprite. Play waits for the load animation, then turns the slingshot from straight up toward the
 * target over aimDuration and fires the animator trigger. It then waits the flight time, releases
 * the bullet sprite and pools itself.
 */
using System.Collections;
using UnityEngine;

public class SlingshotAnim : MonoBehaviour, EffectAnimation
{
    int fire = Animator.StringToHash("Fire");

    public BlockSpriteForEffect bulletSprite;

	public float loadAnimLength;
	public float aimDuration;
    public float flightDuration;

	/// <summary>
	/// Time from the start of Play until the shot is fired; a load of 0.4 and an aim of 0.3 give
	/// 0.7 seconds.
	/// </summary>
	public float timeToFire { get { return loadAnimLength + aimDuration; } }

	Animator anim;
	Transform cachedTransform;

    BoardCoordinate target;
	
	void Awake()
	{
		anim = GetComponentInChildren<Animator>();
		cachedTransform = transform;
	}

    public void Init(BlockLookup bullet, BoardCoordinate source, BoardCoordinate target)
    {
        // Reset to upright because Aim always turns from straight up, while a pooled instance
        // keeps its last rotation.
        cachedTransform.up = Vector3.up;
		cachedTransform.position = source.ToWorld(true);

        this.target = target;
        bulletSprite.Set(bullet);
    }

    public IEnumerator Play()
    {
		yield return new WaitForSeconds(loadAnimLength);
        yield return StartCoroutine(Aim(target));

        anim.SetTrigger(fire);
        yield return new WaitForSeconds(flightDuration);

        bulletSprite.Release();
		ObjectPoolManager.PoolObject(gameObject);
    }

    IEnumerator Aim(BoardCoordinate target)
    {
        Vector3 direction = target.ToWorld(true) - cachedTransform.position;
        // Keeping forward on z limits the turn to the board plane, with local up pointing along
        // the given direction.
        Quaternion from = Quaternion.LookRotation(Vector3.forward, Vector3.up);
        Quaternion to = Quaternion.LookRotation(Vector3.forward, direction);

		var percentage = Util.InterpolateTime(aimDuration);
		while (percentage.MoveNext())
		{
        	// Interpolates along the shortest arc between upright and the aimed rotation.
        	cachedTransform.rotation = Quaternion.Slerp(from, to, percentage.Current);
			yield return null;
		}
    }
}
