/*
 * Shows a popup for a card item. Set stores the item, Play activates the object only for card
 * items, OnEnable fills the sprite and fires playAnim, and OnAnimFinished clears the item and
 * hides the popup.
 */
using UnityEngine;

[RequireComponent(typeof(CardItemSprite))]
public class ActiveItemPopup : MonoBehaviour
{
    public PresentEvent playAnim;

    CardItemSprite sprite;
    ActiveItem current;

    public Board board;
    
    bool isReady
    {
        get
        {
            return current != null && current.isCardItem;
        }
    }

    public void Set(ActiveItem activeItem)
    {
        current = activeItem;
    }

    public void Play()
    {
        if (!isReady)
        {
            return;
        }

        gameObject.SetActive(true);
    }

    void OnEnable()
    {
        if (sprite == null)
        {
            sprite = GetComponent<CardItemSprite>();
        }

        sprite.Set(current.type);

        if (current.command is LollipopItemCommand)
        {
            var item = (InventoryItem) current;
            foreach (var coord in current.command.coords)
            {
                // Each pass overwrites the level, so the block color at the last coordinate
                // decides the level shown.
                sprite.SetLevel(item.Levels[board.GetBlock(coord).color]);
            }
        }

        playAnim.Invoke();
    }

    public void OnAnimFinished()
    {
        current = null;
        gameObject.SetActive(false);
    }
}
