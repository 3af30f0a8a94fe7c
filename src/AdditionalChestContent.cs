/*
 * Forwards one reward row's name and amount to two display events.
 */
using UnityEngine;

public class AdditionalChestContent : MonoBehaviour
{
    public PresentStringValue presentName;
    public PresentIntValue presentAmount;

    public void Set(string name, int amount)
    {
        presentName.Invoke(name);
        presentAmount.Invoke(amount);
    }
}
