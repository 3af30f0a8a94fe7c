/*
 * Lifts every child sprite while active by adding sortingOrderIncrements to its order and moving
 * it to targetLayer. On deactivate, the orders and layers cached at first use are restored.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteOrderHighlighter : Highlighter
{
	public string targetLayer;
	public int sortingOrderIncrements = 1;
	int targetLayerId;
	IList<CachedSprite> sprites;

	void Init()
	{
		sprites = CachedSprite.FindRenderers(gameObject);
		// If the ID is 0, layers stay unchanged, because CachedSprite ignores 0.
		targetLayerId = SortingLayer.NameToID(targetLayer);
	}

	protected override void OnActive(object[] param)
	{
		// Renderers are captured only on first activation, so sprites added later are not
		// affected.
		if (sprites == null) Init();
		foreach ( var sprite in sprites ) {
			sprite.sortingOrder += sortingOrderIncrements;
			sprite.sortingLayer = targetLayerId;
		}
	}

	protected override void OnDeactive()
	{
		if (sprites == null) return;
		foreach ( var sprite in sprites ) {
			sprite.ResetSortingOrder();
		}
	}
}
