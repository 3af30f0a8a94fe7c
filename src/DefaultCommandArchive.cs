/// <summary>
/// Knows the moves every player has without an item. A new command is handed out on each request,
/// so a move the game still holds (locked) is never given out again, not even after a match was
/// left midway.
/// </summary>
public static class DefaultCommandArchive
{
	public static DefaultCommand defaultCommand
	{
		get { return new DefaultCommand(); }
	}

	/// <summary>
	/// The default command for the id, for either side; null for any item id.
	/// </summary>
	public static Command Find(string itemId, Tile.Owner owner)
	{
		if (itemId != DefaultCommand.defaultItemId)
		{
			return null;
		}
		return new DefaultCommand();
	}

	/// <summary>
	/// Whether the command is a default move, so no item is used by it.
	/// </summary>
	public static bool Contains(Command command)
	{
		return command != null && Find(command.itemId, Tile.Owner.My) != null;
	}
}
