/*
 * Sends an item reward's amount and item type to two display events.
 */
using UnityEngine;

public class ItemRewardPresenter : MonoBehaviour
{
    public PresentIntValue presentIncrements;
    public PresentIntValue presentItemType;
    public void Set(int itemType, int amount)
    {
        presentIncrements.Invoke(amount);
        presentItemType.Invoke(itemType);
    }
}
