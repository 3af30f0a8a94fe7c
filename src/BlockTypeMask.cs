/*
 * Filters blocks by type with one flag per real type; the parameterless form leaves the mask null,
 * which allows every type.
 */
using UnityEngine;

public class BlockTypeMask : BlockFilter
{
	readonly bool[] mask;

	public BlockTypeMask()
	{
		this.mask = null;
	}

	/// <summary>
	/// Every flag starts as the opposite of allow, and listed types get allow; listing NONE or
	/// NUM_TYPES throws because they fall outside the array.
	/// </summary>
	public BlockTypeMask(bool allow, params Block.Type[] types)
	{
		this.mask = new bool[(int)Block.Type.NUM_TYPES];
		for (int i = 0; i < mask.Length; ++i) {
			mask[i] = !allow;
		}
		if(types == null)
			return;
		foreach(var type in types) {
			mask[(int)type] = allow;
		}
	}

	public override bool DoesAllow(BlockLookup subject)
	{
		if(subject == null)
			return false;
		return DoesAllow(subject.type);
	}

	public bool DoesAllow(Block.Type blockType)
	{
		if(this.mask == null)
			return true;
		int index = (int)blockType;
		// With a built mask, NONE and NUM_TYPES fall outside the array and are rejected.
		if (index < 0 || index >= mask.Length) {
			return false;
		}
		return mask[index];
	}

	public int GetColorWithFilter(BlockLookup subject)
	{
		if(!DoesAllow(subject))
			return -1;
		return subject.color;
	}
}
