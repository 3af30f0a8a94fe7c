/// <summary>
/// Reads one integer block type from a CSV row and generates a RepetitiveLollipopItemCommand
/// carrying that type, the equipped item's levels and the tile owner.
/// </summary>
public class ChangeBlockItemFactory : ItemCommandFactory
{
    private Block.Type type;

    public ChangeBlockItemFactory(Block.Type type)
    {
        this.type = type;
    }

    public static ChangeBlockItemFactory Create(CsvRow row, ref int i)
    {
        int type = row.GetInt(i++);

        return new ChangeBlockItemFactory((Block.Type)type);
    }

    public Command Generate(string itemId, Tile.Owner owner, EquippedItem userParam)
    {
        return new RepetitiveLollipopItemCommand(itemId, type, userParam.levels, owner);
    }
}
