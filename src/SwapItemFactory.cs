/// <summary>
/// Reads one integer count from a CSV row and generates a SwapBlocksCommand with the slot id and
/// that count; owner and equipped item are ignored.
/// </summary>
public class SwapItemFactory : ItemCommandFactory
{
    private readonly int numToSwap;

    public SwapItemFactory(int numToSwap)
    {
        this.numToSwap = numToSwap;
    }

    public static SwapItemFactory Create(CsvRow row, ref int i)
    {
        int numToSwap = row.GetInt(i++);

        return new SwapItemFactory(numToSwap);
    }

    public Command Generate(string slotId, Tile.Owner owner, EquippedItem userParam)
    {
        return new SwapBlocksCommand(slotId, numToSwap);
    }
}
