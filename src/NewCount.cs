/*
 * Shows a count badge chosen by countType. One type counts special-deal cards the player does not
 * own or holds at level 0. The other counts card groups that contain at least one card ready to
 * level up. Counting must be called by other code; a count of zero hides the badge.
 */
using UnityEngine;
using StaticData;

public class NewCount : MonoBehaviour {

    public enum COUNT_TYPE
    {
        NONE = 0,               //아무것도 안함
        SHOP_NEW_ITEM,          //Shop에 New 아이템수
        ENABLE_CARD_LEVEL_UP    //업그레이드 가능한 카드수
    }
    public COUNT_TYPE countType;

    public UILabel countLabel;

    public GameObject enableObj;

    public void Counting()
    {
        int countValue = 0;

        switch (countType)
        {
            case COUNT_TYPE.SHOP_NEW_ITEM:
                var cards = SpecialDealList.Instance.cards;
                if (cards != null)
                {
                    foreach (var card in cards)
                    {
                        var tempItem = PassiveSingleton<LocalPlayerController>.Instance.FindCardFromInventory(card.id);
                        if(tempItem == null || tempItem.level == 0)
                        {
                            countValue++;
                        }
                    }
                }

                break;
            case COUNT_TYPE.ENABLE_CARD_LEVEL_UP:
                var cardItems = PassiveSingleton<LocalPlayerController>.Instance.cardItems;
                if(cardItems != null)
                {
                    foreach (var cardItem in cardItems)
                    {
                        // The break stops after the first ready card, so each group counts at most
                        // once; a group with three ready cards adds 1.
                        foreach (var card in cardItem)
                        {
                            // A requireExp of 0 or less never counts as ready.
                            if(card.requireExp > 0 && card.exp >= card.requireExp)
                            {
                                countValue++;
                                break;
                            }
                        }
                    }
                }

                break;
        }

        // NONE leaves the count at 0 and hides the badge; the label text is only updated when the
        // count is positive.
        if (countValue > 0)
        {
            enableObj.SetActive(true);
            countLabel.text = countValue.ToString();
        }
        else
        {
            enableObj.SetActive(false);
        }
    }
}
