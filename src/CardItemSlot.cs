/*
 * Fills the localized label's parameter with level each time the slot is enabled.
 */
using UnityEngine;

public class CardItemSlot : MonoBehaviour
{
    public UILocalizeWithParam local;

    public int level;

    void OnEnable()
    {
        local.SetParams(new object[] { level });
    }
}
