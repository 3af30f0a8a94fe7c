/*
 * Holds preset colors for each board column and hands them out one at a time. Get returns -1 for a
 * random color once a column is empty, missing or out of range. Presets come from a text grid in
 * which each line is a row and each character a digit color; the parser reverses the rows, so the
 * last line is handed out first.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class InitialBlocks
{
	Queue<int>[] reservations;
	public const int randomColor = -1;

	public InitialBlocks(int boardWidth, string blocks)
		: this (boardWidth, Parser.Parse(blocks))
	{
	}

	/// <summary>
	/// Columns beyond the parsed data, or with no entries, stay null, and Get treats them as
	/// random.
	/// </summary>
	public InitialBlocks(int boardWidth, ICollection<int>[] blocks)
	{
		// to supply infinite blocks, use Dictionary instead.
		this.reservations = new Queue<int>[boardWidth];
		
		if(blocks.IsNullOrEmpty()) {
			return;
		}
		
		for(int x = 0; x < boardWidth; ++x) {
			if(blocks.IsOutOfIndex(x)) {
				// just to assure init each column, regardless of parsed. 
				return;
			}
			var coloumn = blocks[x];
			if(coloumn.IsNullOrEmpty()) {
				// nothing to insert at this column. should init anyway.
				continue;
			}
			this.reservations[x] = new Queue<int>(coloumn);
		}
	}

	public override string ToString()
	{
		var builder = new StringBuilder();
		foreach(var column in reservations) {
			builder.AppendLine(column.Join());
		}
		return builder.ToString();
	}

	public int Get(int columnIndex)
	{
		if(reservations == null) {
			return randomColor;
		}
		
		if(reservations.IsOutOfIndex(columnIndex)) {
			return randomColor;
		}
		var column = reservations[columnIndex];
		if(column == null) {
			return randomColor;
		}
		if(column.Count <= 0) {
			return randomColor;
		}
		
		return column.Dequeue();
	}
	
	class Parser
	{
		private static readonly string[] newlines
			= new string[] {"\n", "\r\n"};
		
		readonly string[] rows;
		public readonly int height;
		public readonly int width;

		Parser(string blocks)
		{
			this.rows = blocks == null
				? new string[0]
				: blocks.Trim().Split(InitialBlocks.Parser.newlines, System.StringSplitOptions.None);
			this.width = GetMaxWidth ();
			this.height = rows.Length;
		}

		public static ICollection<int>[] Parse (string blocks)
		{
			var parser = new Parser (blocks);
			var columns = new ICollection<int>[parser.width];
			for(int x = 0;  x < parser.width; ++x) {
				columns[x] = new List<int>(parser.height);
			}
			// Example: "12\n3" reads "3" first, padding column 1 with -1, then reads "12", giving
			// column 0 = [3,1] and column 1 = [-1,2].
			foreach(var row in parser.GetRows()) {
				int x = 0;
				for( ; x < row.Length; ++x) {
					// Non-digit characters give -1 from GetNumericValue, so they also mean a
					// random color.
					int color = (int)char.GetNumericValue(row[x]);
					columns[x].Add(color);
				}
				for( ; x < parser.width; ++x) {
					columns[x].Add(randomColor);
				}
			}
			return columns;
		}

		int GetMaxWidth()
		{
			int result = 0;
			foreach(string row in rows) {
				result = Mathf.Max(row.Length, result);
			}
			return result;
		}

		public IEnumerable<string> GetRows()
		{
			for(int i = rows.Length - 1; i >= 0; --i) {
				yield return rows[i];
			}
		}
	}
}
