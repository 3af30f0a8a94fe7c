/// <summary>
/// Card grades by their equipment names, numbered as CardGrade so the two convert by a cast. Rarer
/// grades have smaller numbers (Diamond is 0), so "epic or higher" is a value at or below EPIC.
/// </summary>
public enum EquipGrade
{
	EPIC = (int)CardGrade.Gold,
}
