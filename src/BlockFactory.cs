/*
 * Builds Block instances from one template prefab plus a model asset chosen by color and type,
 * reusing pooled objects when the pool has one. Model names come from a BlockNameArchiveReader
 * held in a static field, so every factory shares the archive that the first one loaded. Each new
 * block is tagged with the same pool key that Generate looks up, which lets released blocks be
 * found again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class BlockFactory
{
	private readonly Block blockTemplate;
	
	static BlockNameArchiveReader archive;
	private const string assetNameSuffix = ".block";
	
	public BlockFactory(string blockTemplate)
	{
		// if archive is not set, try to load default archive. 
		if(archive == null){
			archive = BlockNameArchive.Load();
		}
		var asset = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleDataAsGameObject (blockTemplate, false, false);
		this.blockTemplate = asset.GetComponent<Block>();
	}
	
	public Block Generate(int color, Block.Type type)
	{
		// Colorless types use color -1, which the archive maps to its shared "other" folder.
		if(ColorlessBlockType.Contains(type))
			color = -1;

		var modelName = archive.GetBlockName (color, type);
		var pooled = FindBlockFromObjectPool(modelName);
		// A pooled block is returned as it is, without calling Init again.
		if(pooled != null) {
			return pooled;
		}
		
		return GenerateNewBlock(modelName, color, type);
	}
	
	private static readonly IList<Block.Type> ColorlessBlockType
		= new Block.Type[] {
			Block.Type.MIRROR_BALL,
			Block.Type.LIQUORICE,
			Block.Type.COOKIE
		};
	
	private Block FindBlockFromObjectPool(string modelName)
	{
		var pooled = ObjectPoolManager.GetObject (modelName + assetNameSuffix, true);
		if(pooled == null) {
			return null;
		}
		
		return pooled.GetComponent<Block>();
	}
	
	private Block GenerateNewBlock(string modelName, int color, Block.Type type)
	{
		var generated = GameObject.Instantiate(blockTemplate) as Block;
		var modelAsset = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleDataAsGameObject (modelName, true, false);
		generated.Init (color, type, modelAsset.transform);

		//  set pool key
		var pp = generated.gameObject.AddComponent<PoolableObjectProperty>();
		pp.pooledResourceName = modelName + assetNameSuffix;

		return generated;
	}

	#region API
	public int GetRandomColor(int[] excludeColors)
	{
		if(excludeColors == null
		   || excludeColors.Length == 0) {
			return RandomManager.Instance.Get(archive.numColors);
		}
		
		// Picks among the remaining colors, then shifts the pick past each excluded color in
		// ascending order; the caller's array is sorted in place. Example: 5 colors, exclude
		// {3,1}: a pick of 2 passes 1 to become 3, then passes 3 to become 4.
		var legalColorCount = archive.numColors - excludeColors.Length;
		System.Array.Sort(excludeColors);
		
		var random = RandomManager.Instance.Get(legalColorCount);
		
		foreach(var color in excludeColors) {
			if(random >= color) {
				random += 1;
			}
		}
		
		return random;
	}
	#endregion
}
