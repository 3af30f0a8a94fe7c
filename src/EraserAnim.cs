/*
 * Erases a block on screen by cloning each sprite renderer of the block's prefab into a copy with
 * its own material. It then sweeps a shader clip value from the sprite's top to its bottom over
 * animLength. SetBlock must run before Play, which walks the subject list SetBlock builds. Calling
 * SetBlock again destroys the earlier clones first. When the sweep ends, Play destroys the clones
 * and hands the object to the base class removal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EraserAnim : SequencedDestroyAnim
{

	/// <summary>
	/// Template each clone is instantiated from; clones are activated and parented under the
	/// template's parent.
	/// </summary>
	public GameObject subjectTemplate;

	IList<EraseSubject> subjects;

	public void SetBlock(BlockLookup target)
	{
		if (subjects != null)
		{
			ReleaseBlock();
		}

		var sprites = ExtractSprites(target);

		subjects = new EraseSubject[sprites.Length];
		for (int i = 0; i < sprites.Length; i++)
		{
			// The durability value picks the damaged-state sprite when the source renderer carries
			// durability sprites.
			subjects[i] = new EraseSubject(subjectTemplate, sprites[i], target.durability);
		}
	}

	SpriteRenderer[] ExtractSprites(BlockLookup target)
	{
		string name = BlockNameArchive.Load().GetBlockName(target.color, target.type);
		// Renderers are read from the loaded asset itself; only their sprite, sorting and world
		// scale are copied onto the clones.
		GameObject asset = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleDataAsGameObject(name, false, false);
		return asset.GetComponentsInChildren<SpriteRenderer>();
	}

	public override IEnumerator Play()
	{
		// Each step's progress value drives the clip of every subject in the same frame.
		var percentage = Util.InterpolateTime(animLength);
		while (percentage.MoveNext())
		{
			foreach (var subject in subjects)
			{
				subject.Erase(percentage.Current);
			}

			yield return null;
		}

		// Clones are destroyed right away, while the object itself is pooled only after
		// removeDelay through RemoveSelf.
		ReleaseBlock();
		RemoveSelf();
	}

	void ReleaseBlock()
	{
		if (subjects == null)
		{
			return;
		}

		foreach (var subject in subjects)
		{
			subject.Release();
		}
		subjects = null;
	}

	/// <summary>
	/// One cloned sprite paired with the function that turns progress into its clip height.
	/// </summary>
	struct EraseSubject
	{
		static readonly int clipY = Shader.PropertyToID("_ClipY");

		readonly Transform transform;
		readonly Material material;
		readonly Vector3 originalScale;
		readonly Func<float, float> calculateClipY;

		public EraseSubject(GameObject template, SpriteRenderer source, int durability)
		{
			transform = CloneObject(template);
			var renderer = transform.GetComponent<SpriteRenderer>();
			// Reading renderer.material gives this clone its own material instance, so setting
			// _ClipY here leaves other renderers untouched.
			material = renderer.material;

			Sprite sprite = GetSprite(source, durability);
			renderer.sprite = sprite;
			calculateClipY = CalculateYRange(sprite.vertices);

			CopySortingOrder(renderer, source);

			// The source's world scale is applied as the clone's local scale, so the clone matches
			// the block's size on screen.
			originalScale = source.transform.lossyScale;
			transform.localScale = originalScale;
		}

		static Transform CloneObject(GameObject template)
		{
			GameObject instance = UnityEngine.Object.Instantiate(template);
			instance.SetActive(true);

			Transform cloned = instance.transform;
			cloned.Init(template.transform.parent);
			return cloned;
		}

		static Func<float, float> CalculateYRange(Vector2[] vertices)
		{
			// Without vertex data, progress is used directly as the clip value.
			if (vertices.IsNullOrEmpty())
			{
				return t => t;
			}

			float minY = float.MaxValue;
			float maxY = float.MinValue;
			foreach (Vector2 vertex in vertices)
			{
				minY = Mathf.Min(minY, vertex.y);
				maxY = Mathf.Max(maxY, vertex.y);
			}

			// Progress 0 maps to the top and 1 to the bottom; with vertices spanning y from -0.5
			// to 0.5, t 0.25 gives 0.25.
			return t => Mathf.Lerp(maxY, minY, t);
		}

		static Sprite GetSprite(SpriteRenderer source, int durability)
		{
			var durabilitySprites = source.GetComponent<BlockDurabilitySprites>();
			if (durabilitySprites == null)
			{
				// Blocks without durability sprites fall back to the renderer's own sprite.
				return source.sprite;
			}

			return durabilitySprites.GetSprite(durability);
		}

		static void CopySortingOrder(Renderer target, SpriteRenderer source)
		{
			target.sortingLayerID = source.sortingLayerID;
			target.sortingOrder = source.sortingOrder;
		}

		public void Erase(float t)
		{
			float clip = calculateClipY(t);
			material.SetFloat(clipY, clip);
		}

		public void Release()
		{
			UnityEngine.Object.Destroy(transform.gameObject);
		}
	}
}
