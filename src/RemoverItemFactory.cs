/// <summary>
/// Reads one integer flag from a CSV row, where only 1 means silent, and generates an EraserCommand
/// when silent or a HammerCommand otherwise; owner and equipped item are ignored.
/// </summary>
public class RemoverItemFactory : ItemCommandFactory
{
    private bool doSilently;

    public RemoverItemFactory(bool doSilently)
    {
        this.doSilently = doSilently;
    }

    public static RemoverItemFactory Create(CsvRow row, ref int i)
    {
        bool doSilently = (row.GetInt(i++) == 1);

        return new RemoverItemFactory(doSilently);
    }

    public Command Generate(string itemId, Tile.Owner owner, EquippedItem userParam)
    {
        if (doSilently == true)
        {
            return new EraserCommand(itemId);
        }

        return new HammerCommand(itemId);
    }
}
