using System.Collections.Generic;

/// <summary>
/// A card lollipop: one tap on a block that the constraint allows, and the lollipop's effect goes
/// off there.
/// </summary>
public class LollipopItemCommand : Command
{
	private readonly UseLollipop operation;
	private readonly BlockFilterGroup constraint;

	public LollipopItemCommand(string itemId, UseLollipop operation, BlockFilterGroup constraint) : base(itemId)
	{
		this.operation = operation;
		this.constraint = constraint;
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
		operation.SetTarget(positions[0]);
		requester.Push(operation);
	}
}
