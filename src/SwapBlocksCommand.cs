using System.Collections.Generic;

/// <summary>
/// The swap item: taps numToSwap movable blocks anywhere on the board, and the blocks rotate along
/// the order they were tapped in. The swap plays its effects and is not undone when nothing
/// matches.
/// </summary>
public class SwapBlocksCommand : Command
{
	private readonly int numToSwap;

	public SwapBlocksCommand(string itemId, int numToSwap) : base(itemId)
	{
		this.numToSwap = numToSwap;
	}

	public override int numInputs
	{
		get { return numToSwap; }
	}

	public override bool showsTargets
	{
		get { return true; }
	}

	public override bool Accepts(BoardLookup board, int index, BoardCoordinate position)
	{
		return IsMovable(board, position);
	}

	protected override bool IsValid(IList<BoardCoordinate> positions)
	{
		return AreDistinct(positions);
	}

	protected override void Apply(OperationRequester requester, IList<BoardCoordinate> positions)
	{
		BoardCoordinate[] targets = new List<BoardCoordinate>(positions).ToArray();
		requester.Push(new SwapBlocks(new List<SwapEffect>(), targets), new SimpleMatch(targets));
	}
}
