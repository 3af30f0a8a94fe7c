/*
 * Activates the object, slides it to a board cell over animLength, and returns it to the pool.
 * Init must set the destination before Play runs.
 */
using System.Collections;
using UnityEngine;

public class MergeAnim : MonoBehaviour, EffectAnimation
{
	BoardCoordinate destination;

	public float animLength = 0.5f;

	public void Init(BoardCoordinate destination)
	{
		this.destination = destination;
	}

	public IEnumerator Play()
	{
		gameObject.SetActive(true);

		MoveAnim anim = new MoveAnim(transform, destination, animLength, true);
		// Waits for the move to finish before pooling.
		yield return StartCoroutine(anim.Play());

		ObjectPoolManager.PoolObject(gameObject);
	}
}
