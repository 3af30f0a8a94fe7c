// The host's GameScene and PracticeScene (see Scenes.cs), and the board for show and swipe.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void RegisterGame()
		{
		}

		/// <summary>A move on the board by touch, from one cell to the next; an error line or null.</summary>
		public static string Swipe(BoardCoordinate from, BoardCoordinate to)
		{
			return "error: no board";
		}

		/// <summary>The board's cells, one line a row, when a board is shown.</summary>
		public static string ShowBoard()
		{
			return "";
		}
	}

	public static partial class Prefabs
	{
		static void RegisterGame()
		{
		}
	}
}
