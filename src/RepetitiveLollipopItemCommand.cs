using System.Collections.Generic;

/// <summary>
/// A card that turns the tapped block into a block of one type (a wood box or a stone) keeping its
/// colour. The tap must be on a block of the owner's tiles, of a colour the card has a level for;
/// that level becomes the new block's durability. Using it counts as a card use.
/// </summary>
public class RepetitiveLollipopItemCommand : Command
{
	private readonly Block.Type changeTo;
	private readonly LollipopItemLevel levels;
	private readonly Tile.Owner owner;
	private readonly BlockFilter constraint;

	public RepetitiveLollipopItemCommand(string itemId, Block.Type changeTo, LollipopItemLevel levels, Tile.Owner owner) : base(itemId)
	{
		this.changeTo = changeTo;
		this.levels = levels;
		this.owner = owner;

		BlockFilter colors = (levels == null) ? new BlockColorFilter() : levels.GetConstraint();
		this.constraint = new BlockFilterGroup(
			colors,
			new BlockFilterByTileOwner(true, owner),
			new BlockTypeMask(false, Block.Type.COOKIE, Block.Type.LIQUORICE));
	}

	public override int numInputs
	{
		get { return 1; }
	}

	public override bool showsTargets
	{
		get { return true; }
	}

	public override bool Accepts(BoardLookup board, int index, BoardCoordinate position)
	{
		BlockLookup block = BlockAt(board, position);
		return block != null && constraint.DoesAllow(block);
	}

	protected override void Apply(OperationRequester requester, IList<BoardCoordinate> positions)
	{
		requester.Push(new ChangeBlocks(changeTo, new List<BoardCoordinate>(positions), GetDurabilities(), true, owner));
	}

	/// <summary>
	/// One durability per colour, the card's level for that colour; null without levels, which
	/// gives durability 1.
	/// </summary>
	private IList<int> GetDurabilities()
	{
		if (levels == null || levels.Count == 0)
		{
			return null;
		}

		int numColors = BlockNameArchive.Load().numColors;
		var durabilities = new List<int>();
		for (int color = 0; color < numColors; color++)
		{
			durabilities.Add(levels[color]);
		}
		return durabilities;
	}
}
