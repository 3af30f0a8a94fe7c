/// <summary>
/// 카드 인벤토리
/// </summary>
public interface CardItemInfo : System.Collections.Generic.IEnumerable<IndividualCardInfo>
{
    int type { get; }
    int equippedPosition { get; }

    CardGrade grade { get; }

    IndividualCardInfo this[int color] { get; }
}

/// <summary>
/// Grades run from Diamond at 0 down to Normal, with None and then UNDEFINED last.
/// </summary>
public enum CardGrade
{
    Diamond,
    Gold,
    Silver,
    Normal,
    None,
    UNDEFINED
}
