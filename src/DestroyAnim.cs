/*
 * Plays a block's destroy effect: it activates the object, scales it toward a size chosen by block
 * type over animLength, and returns the object to the pool once the scale animation ends.
 */
using UnityEngine;
using System.Collections;

public class DestroyAnim : MonoBehaviour, EffectAnimation
{
    public Block.Type type;
    public float animLength = 0.5f;
    
    public virtual IEnumerator Play()
    {
        gameObject.SetActive(true);
        var anim = CreateTempAnim();
        yield return StartCoroutine(anim.Play());
        ObjectPoolManager.PoolObject(gameObject);
    }

    ScaleAnim CreateTempAnim()
    {
        var result = new ScaleAnim(this.transform, animLength);
        result.end = GetDestinationScale(this.type);
        return result;
    }

    /// <summary>
    /// Horizontal stripes grow to (5,0,5) and flatten vertically, vertical stripes do the reverse,
    /// wrapped kinds grow evenly, NONE keeps unit scale and any other type shrinks to zero.
    /// </summary>
    Vector3 GetDestinationScale(Block.Type type)
    {
        switch (type)
        {
            case Block.Type.STRIPE_H:
                return new Vector3(5, 0, 5);
            case Block.Type.STRIPE_V:
                return new Vector3(0, 5, 5);
            case Block.Type.WRAPPED:
            case Block.Type.UNWRAPPED:
                return new Vector3(5, 5, 5);
            case Block.Type.NONE:
                return Vector3.one;
            default:
                return Vector3.zero;
        }
    }
}
