/*
 * Card button for the selection popup: shows the card image, its color and exp progress when a
 * color is given, and sends clicks upward as OnSelected.
 */
using UnityEngine;

public class SelectableCard : MonoBehaviour
{
	public CardInDeck itemImage;

	public PresentIntValue presentColor;

	public PresentRatioValue presentAmount;

	public ToggleEvent showAmount;

	public void Set(int index, int type, int color)
	{
		itemImage.Set(index, type);
		presentColor.Invoke(color);
		bool flag = color >= 0;
		showAmount.Invoke(flag);
		if (flag)
		{
			ShowAmount(type, color);
		}
	}

	private void ShowAmount(int type, int color)
	{
		CardId itemId = new CardId(type, color, false);
		IndividualCardInfo individualCardInfo = PassiveSingleton<LocalPlayerController>.Instance.FindCardFromInventory(itemId);
		// A card not in the inventory shows 0 exp against the exp that GetExpAndPrice gives for
		// level 1.
		if (individualCardInfo == null)
		{
			int requireExp = 0;
			int price = 0;
			StaticData.CardItemDataArchive.GetExpAndPrice(type, 1, out requireExp, out price);
			presentAmount.Invoke(0f, requireExp);
		}
		else
		{
			presentAmount.Invoke(individualCardInfo.exp, individualCardInfo.requireExp);
		}
	}

	public void OnButtonClicked()
	{
		SendMessageUpwards("OnSelected", this);
	}
}
