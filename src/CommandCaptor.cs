using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns touches on the board into the positions of the command being captured. NGUI sends
/// OnPress and OnDrag to this object, whose collider covers the board, and they go on to a
/// listener chosen by the command: a drag past the threshold for a plain move, one tap per
/// position for items. Positions the command does not accept are ignored.
/// </summary>
public class CommandCaptor : MonoBehaviour
{
	private Board _board;
	private Command current;
	private NGUIInputListener listener;
	private readonly List<BoardCoordinate> picked = new List<BoardCoordinate>();
	private readonly List<BoardCoordinate> targets = new List<BoardCoordinate>();

	/// <summary>
	/// True once the captured command holds a complete move; Flush and StartCapture reset it.
	/// </summary>
	public bool isFinished { get; private set; }

	/// <summary>
	/// The scene's board, found on first use.
	/// </summary>
	public Board board
	{
		get
		{
			if (_board == null)
			{
				_board = FindObjectOfType<Board>();
			}
			return _board;
		}
	}

	/// <summary>
	/// A drag counts as a move once it is longer than half a cell on screen.
	/// </summary>
	public static float sqrDragThreshold
	{
		get
		{
			Camera camera = Camera.main;
			Vector3 from = camera.WorldToScreenPoint(BoardCoordinate.zero.ToWorld());
			Vector3 to = camera.WorldToScreenPoint(BoardCoordinate.right.ToWorld());
			float half = (to - from).magnitude * 0.5f;
			return half * half;
		}
	}

	/// <summary>
	/// The cell under a screen position. ToWorld scales x by the screen adjustment, so that is
	/// undone before the position is rounded to a cell.
	/// </summary>
	public static BoardCoordinate ConvertToBoardCoordinate(Vector2 screenPosition)
	{
		Vector3 world = Camera.main.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0f));
		world.x /= ScreenAdjustScale.GetScreenAdjustX();
		return BoardCoordinate.FromWorld(world);
	}

	/// <summary>
	/// Starts over with the given command; null stops capturing. The command keeps what it held
	/// until new positions are complete, so a preloaded move stays as it is.
	/// </summary>
	public void StartCapture(Command command)
	{
		Clear();
		current = command;
		if (command == null)
		{
			return;
		}

		if (command.isDragInput)
		{
			listener = new GrabTouchPositionAndDirection(OnMove);
		}
		else
		{
			listener = new GrabLastTouchPosition(OnTap);
		}

		if (command.showsTargets)
		{
			ShowTargets(command);
		}
	}

	/// <summary>
	/// Ends the capture and returns its command. A command whose capture did not finish is
	/// cancelled, so callers see isCanceled.
	/// </summary>
	public Command Flush()
	{
		Command result = current;
		if (result != null && !isFinished)
		{
			result.Cancel();
		}

		Clear();
		return result;
	}

	private void Clear()
	{
		HideHighlights();
		current = null;
		listener = null;
		isFinished = false;
	}

	public void OnPress(bool pressed)
	{
		if (listener != null)
		{
			listener.OnPress(pressed);
		}
	}

	public void OnDrag(Vector2 delta)
	{
		if (listener != null)
		{
			listener.OnDrag(delta);
		}
	}

	/// <summary>
	/// A release without a drag reports a zero direction and is ignored.
	/// </summary>
	private void OnMove(BoardCoordinate select, BoardCoordinate direction)
	{
		if (current == null || isFinished || direction == BoardCoordinate.zero)
		{
			return;
		}

		BoardCoordinate target = select + direction;
		if (!current.Accepts(board, 0, select) || !current.Accepts(board, 1, target))
		{
			return;
		}

		isFinished = current.PushInputs(new BoardCoordinate[] { select, target });
	}

	/// <summary>
	/// Collects taps until the command has all its positions; a set it refuses starts over.
	/// </summary>
	private void OnTap(BoardCoordinate position)
	{
		if (current == null || isFinished)
		{
			return;
		}

		if (picked.Contains(position) || !current.Accepts(board, picked.Count, position))
		{
			return;
		}

		picked.Add(position);
		board.SetHighlight(Highlighter.Event.Pickup, position, true);
		if (picked.Count < current.numInputs)
		{
			return;
		}

		isFinished = current.PushInputs(picked);
		if (!isFinished)
		{
			HidePicked();
		}
	}

	private void ShowTargets(Command command)
	{
		foreach (TileLookup tile in board)
		{
			if (command.Accepts(board, 0, tile.position))
			{
				targets.Add(tile.position);
				board.SetHighlight(Highlighter.Event.UseItems, tile.position, true);
			}
		}
	}

	private void HideHighlights()
	{
		HidePicked();
		foreach (BoardCoordinate position in targets)
		{
			board.SetHighlight(Highlighter.Event.UseItems, position, false);
		}
		targets.Clear();
	}

	private void HidePicked()
	{
		foreach (BoardCoordinate position in picked)
		{
			board.SetHighlight(Highlighter.Event.Pickup, position, false);
		}
		picked.Clear();
	}
}
