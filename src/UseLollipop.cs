/*
 * Base for lollipop items. SetTarget stores the cell; Apply then reads the owner and color there,
 * looks up the item level for that color, applies each erase operation the subclass yields and
 * finally raises the item-used event. The color is read before any subclass effect runs, and is -1
 * for an empty cell.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class UseLollipop : EraseOperation {
	public readonly LollipopItemLevel itemLevels;
	protected BoardCoordinate target;

	public UseLollipop(LollipopItemLevel itemLevel) {
		this.itemLevels = itemLevel;
	}

	public void SetTarget(BoardCoordinate target) {
		this.target = target;
	}

	public bool Apply(BoardController board) {
		Tile.Owner tileOwner = BasicMatch.EstimateTileOwner(board, target);
		int targetColor = ExtractTargetColor(board);
		int applyLevel = itemLevels[targetColor];
		foreach (EraseOperation effect in GetLollipopEffects(tileOwner, board, targetColor, applyLevel)) {
			effect.Apply(board);
		}
		InGameEvents.CardItemUsed();
		return true;
	}
	private int ExtractTargetColor(BoardLookup board) {
		var block = board.GetBlock(target);
		if (block == null) { return -1; }
		return block.color;
	}

	protected static ScheduledTime startTime => ScheduledTime.now;
	protected abstract IEnumerable<EraseOperation> GetLollipopEffects(Tile.Owner tileOwner, BoardController board, int targetColor, int applyLevel);
}
