/*
 * A text pattern paired with the special block type that a match of it rewards.
 */
using UnityEngine;

public class MatchPattern : DefaultPattern {
	public readonly Block.Type reward;

	public MatchPattern(Block.Type reward, params string[] pattern) : base(pattern) {
		this.reward = reward;
	}
}
