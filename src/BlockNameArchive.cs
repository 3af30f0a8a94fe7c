/*
 * Maps block colors and types to asset paths of the form blockPath/colorName/assetName, read
 * through the BlockNameArchiveReader interface. The data lives in a ScriptableObject asset that is
 * loaded once from an asset bundle and cached statically. NameTable resolves a type to its
 * configured name, GetColorName resolves a color to its folder, and Concatenate joins the parts.
 * Paths for blocks, destroy and merge animations, projectiles, and bird or butterfly animations
 * are all built this way.
 */
using UnityEngine;

public interface BlockNameArchiveReader
{
	int numColors { get; }
	string GetBlockName(int color, Block.Type type);
	string GetDestroyAnimName(int color, Block.Type type);
	string GetMergeAnim(int colorA);
	string GetProjectile(int color, Block.Type type);
	string GetBlueBirdAnim();
	string GetRedBirdAnim();
	string GetBlueBirdIsAnim();
	string GetButterflyAnim();
}

[CreateAssetMenu]
public class BlockNameArchive : ScriptableObject, BlockNameArchiveReader
{
	#region ASSET
	/// <summary>
	/// Fixed template paths for effects that do not depend on color or type.
	/// </summary>
	public const string swapEffect = "Templates/SwapEffect";
	public const string hammerAnim = "Templates/HammerAnim";
	public const string eraserAnim = "Templates/EraserAnim";
	public const string slingshotAnim = "Templates/SlingshotAnim";
	public const string bulletAnim = "Templates/bulletAnim";
	public const string specialBlockActivateAnim = "Templates/SpecialBlockActivate";
	public const string explosionBlockAnim = "Templates/ExplosionBlockAnim";
	public const string bombEffect = "Templates/bomb_effect";
	public const string mixingAnim = "Templates/MixingAnim";
	public const string ownerChange = "Templates/OwnerChangeParticle";
	#endregion

	#region STATIC
	static BlockNameArchive instance;
	#endregion

	public int numColors;
	public string blockPath;
	public const string otherColorName = "other";
	public string[] colorNames;
	public NameTable blockName;

	[Space]
	public NameTable defaultDestroyAnim;

	[Space]
	public string mergeAnim;
	public string projectile;
	public string stripedHProjectile;
	public string stripedVProjectile;
	public string wrappedProjectile;

	[Space]
	public string blueBird;
	public string redBird;
	public string butterfly;
	public string blueBirdIs;

	[System.Serializable]
	public struct NameTable
	{
		public string normal;
		public string stripeH;
		public string stripeV;
		public string wrapped;
		public string unwrapped;
		public string paintball;
		public string fish;
		public string mirrorball;
		public string liquorice;
		public string cookie;

		/// <summary>
		/// Throws for NONE and NUM_TYPES, because they have no entry.
		/// </summary>
		public string this[Block.Type type]{
			get{
				switch(type){
					case Block.Type.NORMAL:		return normal;
					case Block.Type.STRIPE_H:	return stripeH;
					case Block.Type.STRIPE_V:	return stripeV;
					case Block.Type.WRAPPED:	return wrapped;
					case Block.Type.UNWRAPPED:	return unwrapped;
					case Block.Type.MIRROR_BALL:return mirrorball;
					case Block.Type.FISH:		return fish;
					case Block.Type.PAINT_BALL:	return paintball;
					case Block.Type.LIQUORICE:	return liquorice;
					case Block.Type.COOKIE:		return cookie;
					default:
						throw new System.ArgumentException("Unknown block type requested : " + type);
				}
			}
		}
	}

	#region FACTORY METHOD
	/// <summary>
	/// The asset name comes from ControlPanel; after the first successful load, later calls return
	/// the cached instance without reading it again.
	/// </summary>
	public static BlockNameArchiveReader Load()
	{
		if(instance == null) {
			var assetName = ControlPanel.Instance.blockNameArchive;
			instance = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleData<BlockNameArchive>(assetName, false, new string[] { ".asset" });
		}
		return instance;
	}
	#endregion

	#region BlockNameArchiveReader
	int BlockNameArchiveReader.numColors
	{
		get { return this.numColors; }
	}

	public string GetBlockName(int color, Block.Type type)
	{
		return GetName(blockPath, color, type, blockName);
	}

	public string GetDestroyAnimName(int color, Block.Type type)
	{
		return GetName(blockPath, color, type, defaultDestroyAnim);
	}
	
	private string GetName(string rootPath, int color, Block.Type type, NameTable table)
	{
		string assetName = table[type];
		// An empty table entry means the type has no asset, and null is returned instead of a
		// path.
		if(string.IsNullOrEmpty(assetName)) {
			return null;
		}
		return Concatenate(rootPath, color, assetName);
	}

	public string GetMergeAnim(int color)
	{
		// Unlike GetName, no empty check is made here, so an empty mergeAnim still yields a path
		// that ends in a slash.
		return Concatenate (blockPath, color, mergeAnim);
	}
	
	public string GetProjectile(int color, Block.Type type)
	{
		var projectileName = GetProjectileNameByType(type);
		return Concatenate (blockPath, color, projectileName);
	}

	public string GetProjectileNameByType(Block.Type type)
	{
		switch(type){
			case Block.Type.NORMAL:
			case Block.Type.PAINT_BALL:
				return projectile;
			case Block.Type.STRIPE_H:
				return stripedHProjectile;
			case Block.Type.STRIPE_V:
				return stripedVProjectile;
			case Block.Type.WRAPPED:
				return wrappedProjectile;
			default:
				// MIRROR_BALL, FISH, UNWRAPPED, the obstacles and any other type fall back to the
				// plain projectile.
				goto case Block.Type.NORMAL;
		}
	}
	
	string BlockNameArchiveReader.GetBlueBirdAnim()
	{
		// Color -1 places the bird and butterfly animations under the "other" folder.
		return GetOtherAnim(-1, blueBird);
	}
	
	string BlockNameArchiveReader.GetRedBirdAnim()
	{
		return GetOtherAnim(-1, redBird);
	}

	string BlockNameArchiveReader.GetBlueBirdIsAnim()
	{
		return GetOtherAnim(-1, blueBirdIs);
	}
	
	string BlockNameArchiveReader.GetButterflyAnim()
	{
		return GetOtherAnim(-1, butterfly);
	}
	#endregion
	
	public string GetOtherAnim(int color, string name)
	{
		return Concatenate(blockPath, color, name);
	}
	
	private string Concatenate(string rootPath, int color, string assetName)
	{
		string color_name = GetColorName(color);
		
		// Example: blockPath "Blocks", color 0 with colorNames[0] "red" and asset "normal" gives
		// "Blocks/red/normal".
		return rootPath + "/" + color_name + "/" + assetName;
	}
	
	public static bool IsMonoColorType(Block.Type type)
	{
		// Only MIRROR_BALL counts as a single-color type.
		switch (type) {
		case Block.Type.MIRROR_BALL:
			{
				return true;
			}
		}
		return false;
	}
	
	public string GetColorName(int color)
	{
		if(color < 0) {
			return otherColorName;
		}
		
		// A color past the end of colorNames, or any color when colorNames is null, uses the
		// number itself, so color 7 with five names gives "7".
		bool isOutOfName = (colorNames == null || !(colorNames.Length > color));
		if(isOutOfName) {
			return color.ToString();
		}
		return colorNames [color];
	}
}
