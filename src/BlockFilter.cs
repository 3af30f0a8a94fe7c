/*
 * Base predicate over BlockLookup; adding two filters yields a group that allows only what both
 * allow.
 */
using UnityEngine;

public abstract class BlockFilter
{
	public abstract bool DoesAllow(BlockLookup subject);

	public static BlockFilter operator +(BlockFilter left, BlockFilter right)
	{
		return new BlockFilterGroup(new BlockFilter[] {left, right});
	}
}
