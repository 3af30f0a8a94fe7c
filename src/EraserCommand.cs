/// <summary>
/// The eraser: like the hammer, but the block is removed without an animation or effect.
/// </summary>
public class EraserCommand : HammerCommand
{
	public EraserCommand(string itemId) : base(itemId)
	{
	}

	protected override bool doSilently
	{
		get { return true; }
	}
}
