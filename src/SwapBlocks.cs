/*
 * Moves blocks along a chain of coordinates with animation. The effect-free constructor uses no
 * delay, plays the move sound and allows Undo. With an effect list, it uses a delay of 1.0,
 * highlights each target, plays the swap sound and refuses Undo.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

public class SwapBlocks : SwapOperation {
	private readonly BoardCoordinate[] targets;
	private readonly float delay;
	private IList<SwapEffect> effects;

	public SwapBlocks(params BoardCoordinate[] targets) : this(0.0f, null, targets) {}
	public SwapBlocks(IList<SwapEffect> effects, params BoardCoordinate[] targets) : this(1.0f, effects, targets) {}
	private SwapBlocks(float delay, IList<SwapEffect> effects, BoardCoordinate[] targets) {
		this.targets = targets;
		this.effects = effects;
		this.delay = delay;
	}
	private static float animDuration => ControlPanel.Instance.swap_animLength;
	private bool allowUndo => effects == null;

	public void Apply(BoardController board) {
		if (effects != null) {
			AddEffects(board);
			InGameSoundEffect.Reserve(StaticData.SoundArchive.Instance.swap, delay);
		} else {
			InGameSoundEffect.Reserve(StaticData.SoundArchive.Instance.move, delay);
		}
		// Pairs run from the end: for targets A, B, C it swaps B with C and then A with B. A
		// single target makes no swap.
		for (int i = targets.Length - 1 ; i >= 1; i--) {
			board.SwapBlocks(targets[i - 1], targets[i], animDuration, delay);
		}
	}
	private void AddEffects(BoardHighlighter board) {
		// Highlights last from 0 until the swap animation ends, and each effect is stopped at that
		// same time.
		float endTime = delay + animDuration;
		for (int i = 0 ; i < targets.Length ; i++) {
			BoardCoordinate target = targets[i];
			board.SetHighlight(Highlighter.Event.Swap, target, 0.0f, endTime);
			// Effects that were not supplied, or fall past the end of the list, are spawned here
			// so every target that can spawn one gets one.
			SwapEffect effect = GetEffect(i);
			if (effect == null) {
				var block = board.GetBlock(target);
				effect = SwapEffect.Spawn(block, i);
			}
			if (effect != null) { effect.Stop(endTime); }
		}
	}
	private SwapEffect GetEffect(int index) {
		if (effects.IsOutOfIndex(index)) { return null; }
		return effects[index];
	}

	public bool Undo(BoardController board) {
		if (!allowUndo) { return false; }

		// Swaps A with B and then B with C, the reverse of Apply's order, with no delay and one
		// move sound per swap.
		for (int i = targets.Length - 1, count = 0 ; count < i ; count++) {
			board.SwapBlocks(targets[count + 1], targets[count], animDuration);
			InGameSoundEffect.Reserve(StaticData.SoundArchive.Instance.move, 0.0f);
		}
		return true;
	}
}
