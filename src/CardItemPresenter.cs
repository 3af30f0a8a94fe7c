/*
 * Shows one entry in the card list and remembers whether it can be equipped and which type it is.
 * Set builds a sort name from slot availability, equip position, grade and type, and toggles the
 * equip and level-up indicators. A click asks the enclosing LobbyCardInventoryPresenter to show
 * details for that type.
 */
using UnityEngine;

public class CardItemPresenter : MonoBehaviour
{
	public CardItemSprite sprite;
	public ToggleEvent presentCanEquip;
	public ToggleEvent levelUp;

	public bool canEquip
	{
		get;
		private set;
	}

	public int type
	{
		get;
		private set;
	}

	public void OnButtonClicked()
	{
		var window = this.GetComponentInParent<LobbyCardInventoryPresenter>();
		if (window == null)
		{
			return;
		}

		window.ShowDetailInfo(type);
	}

	public void Set(CardItemInfo item)
	{
		var hasAnySlot = CardItemInfoPresenter.HasAnySlot(item);
		// The object name is the sort key the list orders by (see GetArrangeName).
		name = GetArrangeName(hasAnySlot, item.equippedPosition, item.grade, item.type);

		// The card can be equipped only when it is not equipped yet and some individual card has a
		// slot at level 1 or higher.
		this.canEquip = (item.equippedPosition < 0) && (hasAnySlot == true);
		type = item.type;

		sprite.Set(item.type, item.grade);
		presentCanEquip.Invoke(this.canEquip);

		var levelUp = false;
		// levelUp becomes true if any individual card has a positive requireExp and exp at or
		// above it.
		foreach (var individual in item)
		{
			if (individual.requireExp > 0 && individual.exp >= individual.requireExp)
			{
				levelUp = true;
			}
		}
		this.levelUp.Invoke(levelUp);
	}

	/// <summary>
	/// Example: a usable, unequipped card of grade 2 and type 7 gives "x.2.7.item", the same card
	/// equipped at 1 gives "1.2.7.item", and a card with no usable slot gives "y.2.7.item".
	/// </summary>
	static string GetArrangeName(bool canEquip, int equippedPosition, CardGrade itemGrade, int type)
	{
		var arrangedCanEquip = ConvertPositionToString(canEquip, equippedPosition);
		var arrangedGrade = ((int)itemGrade).ToString();

		return string.Format("{0}.{1}.{2}.item", arrangedCanEquip, arrangedGrade, type);
	}

	static string ConvertPositionToString(bool canEquip, int position)
	{
		if (canEquip == false)
			return "y";

		if (position < 0)
			return "x";

		return position.ToString();
	}
}
