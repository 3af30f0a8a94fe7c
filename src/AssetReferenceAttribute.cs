using System;
using UnityEngine;

/// <summary>
/// Marks a string field that holds an asset path for AssetBundleManager (without extension), so an
/// editor drawer can offer assets of assetType with the given extension. Nothing reads it at run
/// time.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class AssetReferenceAttribute : PropertyAttribute
{
	public readonly Type assetType;
	public readonly string extension;

	public AssetReferenceAttribute() : this(typeof(GameObject), ".prefab") { }

	public AssetReferenceAttribute(Type assetType, string extension)
	{
		this.assetType = assetType;
		this.extension = extension;
	}
}
