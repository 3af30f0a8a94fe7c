/*
 * Binds a pattern to the base cell where it was found and yields the matched board cells lazily,
 * as the base plus each pattern offset. Contains scans that sequence, and Length counts the
 * offsets without enumerating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FoundPattern<T> : IEnumerable<BoardCoordinate> where T: Pattern {
	/// <summary>
	/// 発見した盤面
	/// </summary>
	protected readonly T pattern;
	/// <summary>
	/// 計算元の座標
	/// </summary>
	protected readonly BoardCoordinate basis;

	public FoundPattern(BoardCoordinate basis, T pattern) {
		this.basis = basis;
		this.pattern = pattern;
	}

	public bool Contains(BoardCoordinate find) {
		foreach (BoardCoordinate position in this) {
			if (position == find) { return true; }
		}
		return false;
	}

	/// <summary>
	/// 列挙型のイテレータ
	/// </summary>
	public IEnumerator<BoardCoordinate> GetEnumerator() {
		foreach (BoardCoordinate coord in pattern.coords) {
			yield return basis + coord;
		}
	}
	IEnumerator IEnumerable.GetEnumerator() {
		return GetEnumerator();
	}

	/// <summary>
	/// 整形した盤面の長さ
	/// </summary>
	public int Length() {
		return pattern.coords.Length;
	}
}
