using System.Collections.Generic;

/// <summary>
/// The hammer: one tap on any block, which is destroyed with the usual effect. The tile goes to
/// whoever the game says owns the match at that position.
/// </summary>
public class HammerCommand : Command
{
	public HammerCommand(string itemId) : base(itemId)
	{
	}

	public override int numInputs
	{
		get { return 1; }
	}

	public override bool showsTargets
	{
		get { return true; }
	}

	protected virtual bool doSilently
	{
		get { return false; }
	}

	protected override void Apply(OperationRequester requester, IList<BoardCoordinate> positions)
	{
		requester.Push(new RemoveBlock(positions[0], doSilently));
	}

	/// <summary>
	/// The owner is estimated when the operation runs, on the board as it is then.
	/// </summary>
	private class RemoveBlock : EraseOperation
	{
		private readonly BoardCoordinate target;
		private readonly bool doSilently;

		public RemoveBlock(BoardCoordinate target, bool doSilently)
		{
			this.target = target;
			this.doSilently = doSilently;
		}

		public bool Apply(BoardController board)
		{
			Tile.Owner owner = BasicMatch.EstimateTileOwner(board, target);
			return new DeleteBlocks(owner, doSilently, ScheduledTime.now, target).Apply(board);
		}
	}
}
