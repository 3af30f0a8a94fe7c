/*
 * Shows the sprite that matches a block's remaining durability, swapping it after a delay and
 * firing the animator's Play trigger when an animator is set.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class BlockDurabilitySprites : MonoBehaviour
{
	SpriteRenderer spriteRenderer;
	
	public Animator animator;
	public static readonly int playHash
		= Animator.StringToHash("Play");

	public Sprite[] sprites;

	void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}
	
	public void Set(int durability, DamageType damageType, float delay)
	{
		if(sprites.IsNullOrEmpty()) {
			return;
		}
		var nextSprite = GetSprite(durability);
		this.Invoke(() => {
			ChangeSprite(nextSprite);
			PlayAnim();
		}, delay);
	}

	public Sprite GetSprite(int durability)
	{
		// Durability is clamped to 1..Length, so with three sprites a durability of 5 shows
		// sprites[2] and 0 or less shows sprites[0].
		var index = Mathf.Clamp(durability, 1, sprites.Length) - 1;
		return sprites[index];
	}

	void ChangeSprite(Sprite sprite)
	{
		spriteRenderer.sprite = sprite;
	}

	void PlayAnim()
	{
		if(animator == null) {
			return;
		}
		animator.SetTrigger(playHash);
	}
}
