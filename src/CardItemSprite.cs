/*
 * Pushes a card item's type, grade and level to presentation events. The one-argument Set looks
 * the grade up by type in static card data.
 */
using UnityEngine;
using UnityEngine.Events;

public class CardItemSprite : MonoBehaviour
{
    public PresentIntValue presentType;
    public PresentIntValue presentGrade;
    public PresentIntValue presentLevel;

    public void Set(int type)
    {
        var grade = StaticData.CardItemDataArchive.GetGrade(type);
        Set(type, grade);
    }

    public void Set(int type, CardGrade grade)
    {
        presentType.Invoke(type);
        presentGrade.Invoke((int)grade);
    }

    public void SetLevel(int level)
    {
        presentLevel.Invoke(level);
    }
}
