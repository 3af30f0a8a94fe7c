/*
 * Turns an equipment level into an ordered list of block predicates, most valuable type first.
 * Level n checks its own type and then each lower level's type, so level 3 yields STRIPE_V, FISH,
 * NORMAL, each combined with the caller's owner filter. A final predicate accepts any NORMAL block
 * regardless of owner. The static constructor builds the seven levels once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class SnipePriorityTable {
	private static readonly LevelData level1, level2, level3, level4, level5, level6, level7;
	private static readonly LevelData[] table;

	/// <summary>
	/// 装備レベルから、影響がある範囲を取得する。
	/// </summary>
	public static IEnumerable<Predicate<BlockLookup>> GenerateEstimateFunc(int level, BlockFilterByTileOwner ownerConstraint) {
		IEnumerable<BlockFilter> filters = GetCorrespondFilter(level);
		foreach (BlockFilter levelConstraint in filters) {
			yield return EstimateByConstraints(levelConstraint, ownerConstraint);
		}
		yield return DefaultEstimate;
	}
	private static IEnumerable<BlockFilter> GetCorrespondFilter(int level) {
		// Out-of-range levels are clamped: level 0 uses table[0] and level 9 uses table[6].
		int idx = Mathf.Clamp(level, 1, table.Length);
		return table[idx - 1];
	}
	private static Predicate<BlockLookup> EstimateByConstraints(params BlockFilter[] constraints) {
		return block => {
			foreach (var constraint in constraints) {
				// A null filter, such as an absent owner constraint, is skipped rather than
				// rejecting the block.
				if (constraint == null) { continue; }
				if (!constraint.DoesAllow(block)) { return false; }
			}
			return true;
		};
	}
	private static bool DefaultEstimate(BlockLookup block) {
		return block.type == Block.Type.NORMAL;
	}

	/// <summary>
	/// Holds a List reference, so the copies returned by Add share one list. Init must run first,
	/// or Add throws on the null list.
	/// </summary>
	private struct LevelData : IEnumerable<BlockFilter> {
		private List<BlockFilter> precedencedFilter;

		public LevelData Init() {
			precedencedFilter = new List<BlockFilter>();
			return this;
		}
		public LevelData Add(params BlockFilter[] constraints) {
			// One filter is stored as is, while none or several are wrapped together as a single
			// BlockFilterGroup entry.
			if (constraints.Length == 1) {
				precedencedFilter.Add(constraints[0]);
			} else {
				BlockFilterGroup group = new BlockFilterGroup(constraints);
				precedencedFilter.Add(group);
			}
			return this;
		}
		public LevelData Add(LevelData reference) {
			// Appends the other level's current entries after this level's own.
			precedencedFilter.AddRange(reference.precedencedFilter);
			return this;
		}

		public IEnumerator<BlockFilter> GetEnumerator() {
			return precedencedFilter.GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}

	static SnipePriorityTable() {
		LevelData level1Data = new LevelData().Init();
		level1 = level1Data
			.Add(new BlockTypeMask(true, Block.Type.NORMAL));
		LevelData level2Data = new LevelData().Init();
		LevelData level2Block = level2Data
			.Add(new BlockTypeMask(true, Block.Type.FISH));
		level2 = level2Block.Add(level1);
		LevelData level3Data = new LevelData().Init();
		LevelData level3Block = level3Data
			.Add(new BlockTypeMask(true, Block.Type.STRIPE_V));
		level3 = level3Block.Add(level2);
		LevelData level4Data = new LevelData().Init();
		LevelData level4Block = level4Data
			.Add(new BlockTypeMask(true, Block.Type.STRIPE_H));
		level4 = level4Block.Add(level3);
		LevelData level5Data = new LevelData().Init();
		LevelData level5Block = level5Data
			.Add(new BlockTypeMask(true, Block.Type.WRAPPED));
		level5 = level5Block.Add(level4);
		LevelData level6Data = new LevelData().Init();
		LevelData level6Block = level6Data
			.Add(new BlockTypeMask(true, Block.Type.PAINT_BALL));
		level6 = level6Block.Add(level5);
		LevelData level7Data = new LevelData().Init();
		level7 = level7Data
			.Add(new BlockTypeMask(true, Block.Type.MIRROR_BALL))
			.Add(level6);

		table = new LevelData[] {
			level1, level2, level3, level4, level5, level6, level7,
		};
	}
}
