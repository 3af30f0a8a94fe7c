/// <summary>
/// One card's identity, color, slot flag, level progress and levelup gold cost.
/// </summary>
public interface IndividualCardInfo
{
    string id { get; }
    int type { get; }
    int color { get; }
    bool hasSlot { get; }
    int level { get; }
    int exp { get; }
    int requireExp { get; }
    int levelupGold { get; }
}
