/*
 * Wraps a SpriteRenderer and records its sorting layer and order when constructed. Callers can
 * then change both through the properties and put back the captured values with ResetSortingOrder.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CachedSprite
{
	readonly SpriteRenderer renderer;

	public readonly int originalOrder;

	public readonly int originalLayer;

	public CachedSprite(SpriteRenderer renderer)
	{
		this.renderer = renderer;
		this.originalLayer = renderer.sortingLayerID;
		this.originalOrder = renderer.sortingOrder;
	}

	public Sprite sprite { get { return renderer.sprite; } }

	public int sortingOrder
	{
		get { return renderer.sortingOrder; }
		set { renderer.sortingOrder = value; }
	}

	public int sortingLayer
	{
		get { return renderer.sortingLayerID; }
		set
		{
			// Assigning 0 leaves the current layer unchanged. ResetSortingOrder writes the layer
			// directly, so an original layer of 0 can still be restored.
			if (value == 0) return;
			renderer.sortingLayerID = value;
		}
	}

	public void ResetSortingOrder()
	{
		renderer.sortingOrder = originalOrder;
		renderer.sortingLayerID = originalLayer;
	}

	public static IList<CachedSprite> FindRenderers(GameObject target)
	{
		var renderers = target.GetComponentsInChildren<SpriteRenderer>();
		// Returns null rather than an empty list when nothing is found. The target's own renderer
		// is included, and inactive children are skipped by default.
		if (renderers.IsNullOrEmpty()) return null;
		return Array.ConvertAll(renderers, renderer => new CachedSprite(renderer));
	}
}
