using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads the rows of a comma-separated TextAsset one by one. A cell may be quoted ("a, b"), with
/// "" for a quote inside; a quoted cell may span lines. Blank lines are skipped. Header rows are
/// not skipped here: StaticData.CsvUtil.CreateParser reads past the two header rows itself.
/// </summary>
public class CsvParser
{
	private readonly string text;
	private int position;

	public CsvParser(TextAsset textAsset)
	{
		this.text = textAsset.text ?? string.Empty;
		// A byte order mark left at the start would stick to the first cell.
		if (text.Length > 0 && text[0] == '\uFEFF')
			position = 1;
		SkipBlankLines();
	}

	public bool HasNextRow()
	{
		return position < text.Length;
	}

	/// <summary>
	/// The next row; a row past the end is empty.
	/// </summary>
	public CsvRow NextRow()
	{
		var cells = new List<string>();
		var cell = new StringBuilder();
		bool quoted = false;
		while (position < text.Length)
		{
			char c = text[position++];
			if (quoted)
			{
				if (c != '"')
					cell.Append(c);
				else if (position < text.Length && text[position] == '"')
				{
					cell.Append('"');
					++position;
				}
				else
					quoted = false;
			}
			else if (c == '"')
				quoted = true;
			else if (c == ',')
			{
				cells.Add(cell.ToString());
				cell.Length = 0;
			}
			else if (c == '\r' || c == '\n')
				break;
			else
				cell.Append(c);
		}
		cells.Add(cell.ToString());
		SkipBlankLines();
		return new CsvRow(cells);
	}

	private void SkipBlankLines()
	{
		while (position < text.Length && (text[position] == '\r' || text[position] == '\n'))
			++position;
	}
}

/// <summary>
/// One row of cells, read by column index. A column past the end of the row reads as an empty cell.
/// </summary>
public class CsvRow
{
	private readonly List<string> cells;

	public CsvRow(List<string> cells)
	{
		this.cells = cells;
	}

	public string GetString(int column)
	{
		if (column < 0 || column >= cells.Count)
			return string.Empty;
		return cells[column];
	}

	/// <summary>
	/// An empty cell reads as 0; any other text that is not an integer throws FormatException, which
	/// CsvUtil.ParseCsvData passes on to its caller.
	/// </summary>
	public int GetInt(int column)
	{
		string cell = GetString(column).Trim();
		if (cell.Length == 0)
			return 0;
		return int.Parse(cell, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}
}
