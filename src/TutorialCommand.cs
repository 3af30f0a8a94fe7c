using System.Collections.Generic;

/// <summary>
/// Captures only the move the tutorial asks for. It takes its input form from the required
/// command and accepts no position outside it; the same positions in another order count too.
/// </summary>
public class TutorialCommand : Command
{
	private Command required;

	public TutorialCommand() : base(null)
	{
	}

	public void SetRequired(Command required)
	{
		this.required = required;
		Cancel();
	}

	public override string itemId
	{
		get { return required == null ? null : required.itemId; }
	}

	public override int numInputs
	{
		get { return required == null ? 0 : required.numInputs; }
	}

	public override bool isDragInput
	{
		get { return required != null && required.isDragInput; }
	}

	public override bool showsTargets
	{
		get { return required != null && required.showsTargets; }
	}

	public override bool Accepts(BoardLookup board, int index, BoardCoordinate position)
	{
		return required != null && new List<BoardCoordinate>(required.coords).Contains(position);
	}

	protected override bool IsValid(IList<BoardCoordinate> positions)
	{
		var rest = new List<BoardCoordinate>(required.coords);
		foreach (BoardCoordinate position in positions)
		{
			if (!rest.Remove(position))
			{
				return false;
			}
		}
		return rest.Count == 0;
	}

	protected override void Apply(OperationRequester requester, IList<BoardCoordinate> positions)
	{
		required.Apply();
	}
}
