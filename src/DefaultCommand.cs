using System.Collections.Generic;

/// <summary>
/// The plain move: swaps a block with its neighbour. The inputs are the selected block first and
/// then the neighbour it was dragged to; a swap that makes no match is undone by the queue.
/// </summary>
public class DefaultCommand : Command
{
	/// <summary>
	/// Sent as the used item id when no item is used.
	/// </summary>
	public const string defaultItemId = "0";

	public DefaultCommand() : base(defaultItemId)
	{
	}

	public override int numInputs
	{
		get { return 2; }
	}

	public override bool isDragInput
	{
		get { return true; }
	}

	public override bool Accepts(BoardLookup board, int index, BoardCoordinate position)
	{
		return IsMovable(board, position);
	}

	protected override bool IsValid(IList<BoardCoordinate> positions)
	{
		return (positions[1] - positions[0]).manhattanDistance == 1;
	}

	/// <summary>
	/// BasicMatch resolves the pair: a special combination or a plain match of the two positions.
	/// </summary>
	protected override void Apply(OperationRequester requester, IList<BoardCoordinate> positions)
	{
		BoardCoordinate select = positions[0];
		BoardCoordinate target = positions[1];
		requester.Push(new SwapBlocks(select, target), new BasicMatch(select, target));
	}
}
