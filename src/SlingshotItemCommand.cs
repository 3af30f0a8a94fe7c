using System.Collections.Generic;

/// <summary>
/// The slingshot: the first tap picks a block on the owner's tiles as the bullet. With random aim
/// that is all; otherwise a second tap picks the tile it is fired at.
/// </summary>
public class SlingshotItemCommand : Command
{
	private readonly Tile.Owner owner;
	private readonly bool useRandomAim;

	public SlingshotItemCommand(string itemId, Tile.Owner owner, bool useRandomAim) : base(itemId)
	{
		this.owner = owner;
		this.useRandomAim = useRandomAim;
	}

	public override int numInputs
	{
		get { return useRandomAim ? 1 : 2; }
	}

	public override bool showsTargets
	{
		get { return true; }
	}

	/// <summary>
	/// Obstacles cannot be fired. Any tile on the board can be aimed at.
	/// </summary>
	public override bool Accepts(BoardLookup board, int index, BoardCoordinate position)
	{
		if (index > 0)
		{
			return board[position] != null;
		}

		TileLookup tile = board[position];
		return tile != null && tile.block != null && tile.owner == owner && !Block.IsObstacle(tile.block.type);
	}

	protected override bool IsValid(IList<BoardCoordinate> positions)
	{
		return AreDistinct(positions);
	}

	protected override void Apply(OperationRequester requester, IList<BoardCoordinate> positions)
	{
		if (useRandomAim)
		{
			requester.Push(new Slingshot(owner, positions[0]));
		}
		else
		{
			requester.Push(new Slingshot(owner, positions[0], positions[1]));
		}
	}
}
