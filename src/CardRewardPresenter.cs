/*
 * Shows a card reward: its block color, the gained amount and the card info, plus a new-card flag
 * worked out from the inventory copy of the card.
 */
using UnityEngine;

public class CardRewardPresenter : MonoBehaviour
{
    public PresentIntValue presentBlock;
    public PresentIntValue presentIncrements;
    public ToggleEvent presentIsNew;
    public CardFlipAnimation flipAnimaion;
    public CardItemInfoPresenter presentCardInfo;

    public void Set(CardId card, int amount)
    {
        presentIncrements.Invoke(amount);
        presentBlock.Invoke(card.color);

        CardItemInfo item = LocalPlayer.Lobby.cardItems.Find(cardItem => cardItem.type == card.type);
        IndividualCardInfo cardInfo = PassiveSingleton<LocalPlayerController>.Instance.FindCardFromInventory(card);

        bool bIsNew = item == null;

        // Level 0 counts as new. At level 1 the card is new only when its whole exp equals this
        // reward, for example exp 3 from amount 3. Higher levels are never new.
        if (cardInfo.level == 0)
            bIsNew = true;
        else if (cardInfo.level == 1)
        {
            if (cardInfo.exp == amount)
                bIsNew = true;
            else
                bIsNew = false;
        }
        else
            bIsNew = false;

        presentCardInfo.Set(item, card.color, amount);
        presentIsNew.Invoke(bIsNew);
    }
}
