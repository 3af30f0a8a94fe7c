/*
 * Runs the fixed match-shape table over a board through a PatternFinder and wraps each hit as a
 * MatchedBlocks carrying its color, base cell and shape. Find builds a fresh list on every call,
 * and an empty list means no shape matched.
 */
using System.Collections.Generic;
using UnityEngine;

public class MatchFinder {
	private readonly PatternFinder<MatchPattern> finder;
	private readonly IEnumerable<MatchPattern> patterns;

	public MatchFinder(BoardLookup board) {
		this.finder = new PatternFinder<MatchPattern>(board);
		this.patterns = MatchArchive.matchPatterns;
	}

	/// <summary>
	/// 盤面検索を行い、可能なエフェクト一覧を返す
	/// </summary>
	public List<MatchedBlocks> Find(params BoardCoordinate[] movedBlocks) {
		// マッチング処理
		List<MatchedBlocks> matchedBlocks = new List<MatchedBlocks>();
		foreach (var match in finder.Find(patterns)) {
			var effect = new MatchedBlocks(match.color, match.position, match.pattern);
			matchedBlocks.Add(effect);
		}

		return matchedBlocks;
	}
}
