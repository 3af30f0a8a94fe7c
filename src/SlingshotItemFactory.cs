/// <summary>
/// Reads one integer column, where any nonzero value turns on random aim, and generates a
/// SlingshotItemCommand with the item id, the owner and that flag.
/// </summary>
public class SlingshotItemFactory : ItemCommandFactory
{
    private readonly bool useRandomAim;

    public SlingshotItemFactory(bool useRandomAim)
    {
        this.useRandomAim = useRandomAim;
    }

    public static SlingshotItemFactory Create(CsvRow row, ref int i)
    {
        var useRandomAim = row.GetInt(i++);

        return new SlingshotItemFactory(useRandomAim != 0);
    }

    public Command Generate(string itemId, Tile.Owner owner, EquippedItem userParam)
    {
        return new SlingshotItemCommand(itemId, owner, useRandomAim); 
    }
}
