/*
 * A lollipop item that bombs around its target, once or twice depending on bombTwice, starting now
 * at the level looked up for the target's color.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WrappedLollipop : UseLollipop {
	private readonly bool bombTwice;

	public WrappedLollipop(bool bombTwice, LollipopItemLevel itemLevel) : base(itemLevel) {
		this.bombTwice = bombTwice;
	}
	protected override IEnumerable<EraseOperation> GetLollipopEffects(Tile.Owner tileOwner, BoardController board, int targetColor, int applyLevel) {
		if (bombTwice) {
			var spawnColor = GetSpawnColor(bombTwice, board);
			yield return DeleteAround.ByDoubleBombItem(
				tileOwner, target, spawnColor, applyLevel, startTime
			);
		} else {
			yield return DeleteAround.BySingleBombItem(
				tileOwner, target, applyLevel, startTime
			);
		}
	}
	private int GetSpawnColor(bool bombTwice, BoardLookup board) {
		if (!bombTwice) { return -1; }

		var block = board.GetBlock(target);
		// An empty target or a negative color gives 0 here, unlike the -1 that Apply's own color
		// lookup returns for an empty cell.
		if (block == null) { return 0; }
		var color = block.color;
		if (color < 0) { return 0; }
		return color;
	}
}
