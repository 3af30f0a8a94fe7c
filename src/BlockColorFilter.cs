/*
 * Filters blocks by color using a 32-bit mask in which bit 0 stands for every negative color and
 * bit n+1 for color n, so color 2 maps to 8.
 */
using System.Collections.Generic;

public class BlockColorFilter : BlockFilter
{
	uint mask;
	const uint allowAll = 0xFFffFFff;

	public BlockColorFilter() : this(true)
	{
	}

	public BlockColorFilter(bool exceptNegative)
	{
		if(exceptNegative) {
			mask = allowAll & (~(uint)1);
		}
		else {
			mask = allowAll;
		}
	}
	
	public BlockColorFilter(params int[] allows)
		: this((IEnumerable<int>)allows)
	{
	}

	/// <summary>
	/// Starts from an empty mask, so only listed colors pass, and an empty list rejects every
	/// block.
	/// </summary>
	public BlockColorFilter(IEnumerable<int> allows)
	{
		foreach(var colorFlag in allows) {
			mask |= ToFlag(colorFlag);
		}
	}

	public override bool DoesAllow(BlockLookup subject)
	{
		if(subject == null)
			return false;

		uint flag = ToFlag(subject.color);

		return (mask & flag) != 0;
	}

	private static uint ToFlag(int color)
	{
		if(color < 0) {
			return 1;
		}
		else {
			int index = color + 1;
			return (uint)1 << index;
		}
	}
}
