/*
 * Projectile that shows a block sprite and grows along a curve during flight. On arrival it
 * restores its scale and releases the sprite before being pooled.
 */
using UnityEngine;

[RequireComponent(typeof(BlockSpriteForEffect))]
public class BulletAnim : ProjectileAnim
{
	public float maxScale;
	public AnimationCurve scaleCurve;

    BlockSpriteForEffect sprite;

    public void SetBlock(BlockLookup block)
    {
        // The component is fetched on the first call and kept for later ones.
        if (sprite == null)
        {
            sprite = GetComponent<BlockSpriteForEffect>();
        }

        sprite.Set(block);
    }

	protected override void OnUpdate(float t)
	{
		// A curve value of 0 gives scale 1 and a value of 1 gives maxScale; with maxScale 2 and a
		// curve value of 0.5 the scale is 1.5.
		cachedTransform.localScale = Mathf.Lerp(1f, maxScale, scaleCurve.Evaluate(t)) * Vector3.one;
	}

	protected override void OnFinish()
	{
		// Restored before pooling, so a reused instance starts at size 1.
		cachedTransform.localScale = Vector3.one;

        if(sprite != null)
        {
            sprite.Release();
        }

		base.OnFinish();
	}
}
