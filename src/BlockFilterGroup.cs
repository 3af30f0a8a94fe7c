/*
 * Combines filters with AND: DoesAllow stops at the first filter that rejects, so an empty group
 * allows every subject, null included.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockFilterGroup : BlockFilter
{
	List<BlockFilter> filters;

	public BlockFilterGroup(params BlockFilter[] filters)
	{
		this.filters = new List<BlockFilter>();
		if(!filters.IsNullOrEmpty()) {
			Add(filters);
		}
	}

	public BlockFilterGroup Add(BlockFilter filter)
	{
		filters.Add(filter);
		return this;
	}

	// duplicated!(just because of [params].)
	public BlockFilterGroup Add(IEnumerable<BlockFilter> filters)
	{
		this.filters.AddRange(filters);
		return this;
	}

	public override bool DoesAllow(BlockLookup subject)
	{
		foreach(var filter in filters) {
			if(!filter.DoesAllow(subject))
				return false;
		}
		return true;
	}

	/// <summary>
	/// The filters of both groups are copied into one new flat group rather than nested, and
	/// neither operand is changed.
	/// </summary>
	public static BlockFilter operator +(BlockFilterGroup left, BlockFilterGroup right)
	{
		var result = new BlockFilterGroup ();
		result.Add (left.filters);
		result.Add (right.filters);
		return result;
	}

	public static BlockFilter operator +(BlockFilterGroup left, BlockFilter right)
	{
		var result = new BlockFilterGroup ();
		result.Add (left.filters);
		result.Add (right);
		return result;
	}

	public static BlockFilter operator +(BlockFilter left, BlockFilterGroup right)
	{
		// Reuses the group-plus-filter overload, so the single filter is checked after all of the
		// group's filters.
		return right + left;
	}
}
