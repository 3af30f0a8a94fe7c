/*
 * Sequenced destroy effect that shows one block sprite, set by color, type and surprise flag, and
 * releases it when the effect removes itself.
 */
using UnityEngine;

public class SequencedAnimWithBlockSprite : SequencedDestroyAnim
{
	public BlockSpriteForEffect sprite;

	public void SetSprite(int color, Block.Type type, bool isSurprise)
	{
		sprite.Set(color, type, isSurprise);
	}

	protected override void RemoveSelfAux()
	{
		sprite.Release();
		base.RemoveSelfAux();
	}
}
