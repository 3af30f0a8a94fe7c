/*
 * Marks items as active, inactive or used by their item id, and raises onItemActivated when an
 * item is activated.
 */
using System;
using UnityEngine;

public interface ItemInventory
{
    void ItemUsed(string itemId);
    ActiveItem SetActiveItem(string itemId);
    ActiveItem GetActiveItem();
    Collider GetItemButton(string itemId);
    void DeactiveItem();
    void TutorialFinish();

    event Action<ActiveItem> onItemActivated;
}
