/*
 * Plays a one-shot effect by activating the object for animLength seconds, then pooling it after
 * removeDelay more seconds. Subclasses extend RemoveSelfAux to release extra resources before
 * pooling.
 */
using System.Collections;
using UnityEngine;

public class SequencedDestroyAnim : MonoBehaviour, EffectAnimation
{
    public float removeDelay;

	public float animLength = 0.5f;

    public virtual IEnumerator Play()
	{
		gameObject.SetActive(true);
		yield return new WaitForSeconds(animLength);
        RemoveSelf();
    }

    protected Coroutine RemoveSelf()
    {
        return this.Invoke(RemoveSelfAux, removeDelay);
    }

    protected virtual void RemoveSelfAux()
    {
        ObjectPoolManager.PoolObject(gameObject);
    }
}
