using System.Collections.Generic;

/// <summary>
/// A move as the game passes it around: an item id with the board positions it was given. The
/// captor, the remote side, the AI and the tutorial fill it through PushInputs, and Apply hands
/// the operations it stands for to the operation queue. An item's command object is reused turn
/// after turn, so PushInputs replaces what it held.
/// </summary>
public abstract class Command : UserInputs
{
	private readonly string id;
	private readonly List<BoardCoordinate> inputs = new List<BoardCoordinate>();

	/// <summary>
	/// Set by the game while it holds the move for the replay; PushInputs and Cancel change
	/// nothing then.
	/// </summary>
	public bool isLock;

	protected Command(string itemId)
	{
		this.id = itemId;
		this.isCanceled = true;
	}

	public virtual string itemId
	{
		get { return id; }
	}

	/// <summary>
	/// The inventory item used up when the move is confirmed; factories build the command with the
	/// item's own id.
	/// </summary>
	public string itemUid
	{
		get { return itemId; }
	}

	public IEnumerable<BoardCoordinate> coords
	{
		get { return inputs; }
	}

	/// <summary>
	/// True until a complete and valid set of positions is pushed, and again after Cancel.
	/// </summary>
	public bool isCanceled { get; private set; }

	/// <summary>
	/// How many positions a complete move holds.
	/// </summary>
	public abstract int numInputs { get; }

	/// <summary>
	/// A plain move is a drag from a block toward its neighbour; items take one tap per position.
	/// </summary>
	public virtual bool isDragInput
	{
		get { return false; }
	}

	/// <summary>
	/// Items show every block they can take while they are being captured.
	/// </summary>
	public virtual bool showsTargets
	{
		get { return false; }
	}

	/// <summary>
	/// Replaces the positions. Returns false, keeping none, when the count or the positions do not
	/// make a move; returns false without any change while locked.
	/// </summary>
	public bool PushInputs(IEnumerable<BoardCoordinate> positions)
	{
		if (isLock)
		{
			return false;
		}

		// Copied first, so pushing a command's own coords back into it keeps them.
		var given = (positions == null) ? new List<BoardCoordinate>() : new List<BoardCoordinate>(positions);
		inputs.Clear();
		inputs.AddRange(given);

		isCanceled = (inputs.Count != numInputs || !IsValid(inputs));
		if (isCanceled)
		{
			inputs.Clear();
		}
		return !isCanceled;
	}

	public void Cancel()
	{
		if (isLock)
		{
			return;
		}

		inputs.Clear();
		isCanceled = true;
	}

	/// <summary>
	/// Whether the captor may take the position as the index-th input on the board as it is now.
	/// By default any position holding a block.
	/// </summary>
	public virtual bool Accepts(BoardLookup board, int index, BoardCoordinate position)
	{
		return BlockAt(board, position) != null;
	}

	/// <summary>
	/// A cancelled move pushes nothing.
	/// </summary>
	public void Apply()
	{
		if (isCanceled)
		{
			return;
		}

		Apply(PassiveSingleton<OperationRequester>.Instance, inputs);
	}

	protected abstract void Apply(OperationRequester requester, IList<BoardCoordinate> positions);

	/// <summary>
	/// Checks the positions among themselves; the board is checked by Accepts while capturing.
	/// </summary>
	protected virtual bool IsValid(IList<BoardCoordinate> positions)
	{
		return true;
	}

	protected static bool AreDistinct(IList<BoardCoordinate> positions)
	{
		for (int i = 0; i < positions.Count; i++)
		{
			for (int j = i + 1; j < positions.Count; j++)
			{
				if (positions[i] == positions[j])
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Null for a position off the board or without a block.
	/// </summary>
	protected static BlockLookup BlockAt(BoardLookup board, BoardCoordinate position)
	{
		TileLookup tile = board[position];
		return tile == null ? null : tile.block;
	}

	/// <summary>
	/// A block that can be moved: on the board, present, and not stuck to its tile.
	/// </summary>
	protected static bool IsMovable(BoardLookup board, BoardCoordinate position)
	{
		TileLookup tile = board[position];
		return tile != null && tile.block != null && !tile.isSticked;
	}
}
