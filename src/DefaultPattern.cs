/*
 * Turns a text picture into a list of cell offsets and tests whether every offset from a base cell
 * holds a block of one shared color. Rows are read bottom-up and each '@' becomes one coordinate,
 * which Estimate then checks against a board.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DefaultPattern : Pattern {
	private const char TARGET = '@';
	private const char BLANK = ' ';

	public DefaultPattern(params string[] pattern) {
		ParsePattern(pattern);
	}

	public BoardCoordinate[] coords { get; private set; }

	protected void ParsePattern(string[] pattern) {
		List<BoardCoordinate> coord = new List<BoardCoordinate>();
		for (int y = 0 ; y < pattern.Length ; y++) {
			// The last string becomes row 0. For "@@@","@" the single '@' lands at (0,0) and the
			// three at y = 1. Leading spaces keep their x offset, while trailing spaces are
			// trimmed.
			int reverseY = pattern.Length - 1 - y;
			string reverseList = pattern[reverseY].TrimEnd();
			for (int x = 0 ; x < reverseList.Length ; x++) {
				char type = reverseList[x];
				if (type == BLANK) { continue; } // 該当なし
				bool succeed = Parse(type, x, y);
				if (!succeed) { continue; } // 該当なし
				coord.Add(new BoardCoordinate(x, y));
			}
		}

		this.coords = coord.ToArray();
	}
	protected delegate bool ParseSymbol(char symbol, int x, int y);
	protected virtual bool Parse(char symbol, int x, int y) {
		if (symbol == TARGET) { return true; }
		return false;
	}
	/// <summary>
	/// パターンに合致しているか
	/// 合致する場合、そのパターンの代表アイテムを返す
	/// </summary>
	public virtual int Estimate(BoardLookup board, BoardCoordinate basis) {
		// Returns the shared color, or -1 if any cell is off-board or empty, has a negative color,
		// or differs from the others. An empty pattern also gives -1.
		int color = -1;
		for (int i = coords.Length - 1 ; i >= 0 ; i--) {
			BoardCoordinate coord = coords[i];
			BoardCoordinate position = basis + coord;
			var block = board.GetBlock(position.x, position.y);
			if (block == null) { return -1; }
			int blockColor = block.color;
			if (blockColor < 0) { return -1; }
			if (color < 0) {
				color = blockColor;
			} else if (color != blockColor) {
				return -1;
			}
		}
		return color;
	}
}
