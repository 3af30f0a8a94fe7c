/*
 * Tests each pattern in turn at every base cell, from the highest x down and y upward, and yields
 * each place where the pattern's cells share one color. Both scans test against a BoardSnapshot
 * built with a fixed type mask rather than the live board.
 */
using System.Collections.Generic;
using UnityEngine;

public class PatternFinder<T> where T: Pattern {
	private int width, height;
	private BoardLookup board;

	public PatternFinder(BoardLookup board) {
		this.width = board.width;
		this.height = board.height;
		this.board = board;
	}

	public struct FoundResult {
		public readonly int color;
		public readonly BoardCoordinate position;
		public readonly T pattern;
		public FoundResult(int matchedColor, BoardCoordinate basis, T pattern) {
			this.color    = matchedColor;
			this.position = basis;
			this.pattern  = pattern;
		}
	}
	static readonly BlockTypeMask exceptUnwrap = new BlockTypeMask(false,
		Block.Type.UNWRAPPED, Block.Type.COOKIE, Block.Type.LIQUORICE
	);

	public IEnumerable<FoundResult> Find(IEnumerable<T> patterns) {
		var copiedBoard = new BoardSnapshot(this.board, exceptUnwrap);
		foreach (var pattern in patterns) {
			for (int x = width - 1 ; x >= 0; x--)
			for (int y = 0  ; y < height ; y++) {
				BoardCoordinate basis = new BoardCoordinate(x, y);
				int matchedColor = pattern.Estimate(copiedBoard, basis);
				if (matchedColor < 0) { continue; }
				var match = new FoundResult(matchedColor, basis, pattern);
				// This is an iterator, so the removal below runs only when the caller asks for the
				// next result. Each matched cell is then taken out of the snapshot before any
				// later base or pattern in this call is tested.
				yield return match;
				// 消した座標を記録し、前提のパターンが重ならないようにする
				foreach (BoardCoordinate coord in pattern.coords) {
					BoardCoordinate position = basis + coord;
					copiedBoard.Remove(position);
				}
			}
		}
	}
	/// <summary>
	/// FindメソッドをListにしたもの。
	/// パターンが被ってもいいとき用
	/// </summary>
	public IEnumerable<FoundResult> FindList(IEnumerable<T> patterns) {
		var copiedBoard = new BoardSnapshot(this.board, exceptUnwrap);
		var matchList = new List<FoundResult>();
		foreach (var pattern in patterns) {
			for (int x = width - 1 ; x >= 0; x--)
			for (int y = 0  ; y < height ; y++) {
				BoardCoordinate basis = new BoardCoordinate(x, y);
				int matchedColor = pattern.Estimate(copiedBoard, basis);
				if (matchedColor < 0) { continue; }
				// Nothing is removed here, so overlapping matches of the same or different
				// patterns are all yielded.
				yield return new FoundResult(matchedColor, basis, pattern);
			}
		}
	}
}
