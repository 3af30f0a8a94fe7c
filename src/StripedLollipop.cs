/*
 * A lollipop item that clears lines through its target in the configured direction. It starts now
 * and uses the level looked up for the target's color.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StripedLollipop : UseLollipop {
	private readonly DeleteLines.Direction type;

	public StripedLollipop(DeleteLines.Direction type, LollipopItemLevel itemLevel) : base(itemLevel) {
		this.type = type;
	}
	protected override IEnumerable<EraseOperation> GetLollipopEffects(Tile.Owner tileOwner, BoardController board, int targetColor, int applyLevel) {
		yield return DeleteLines.ByLollipopItem(
			tileOwner, type, this.target, startTime, applyLevel
		);
	}
}
