/// <summary>
/// An activated item: its command, its type, and whether it comes from a card.
/// </summary>
public interface ActiveItem
{
    Command command { get; }
    int type { get; }
    
    bool isCardItem { get; }
}
