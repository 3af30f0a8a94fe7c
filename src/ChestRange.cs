/*
 * ChestItem shows or hides one chest icon and dims it to 45% alpha unless it is selected.
 * ChestRange sizes its background to the number of chests offered, then updates every ChestItem in
 * its list against the offered ids and the selected one.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChestItem : MonoBehaviour
{
    public CHEST_INDEX chestIndex;
    public UISprite chest;
    public GameObject selected;

    public enum CHEST_INDEX
    {
        NONE = 0,
        TUTORIAL_CHEST = 1100057,
        SILVER_CHEST = 1100052,
        GOLD_CHEST = 1100053,
        TREASURE_CHEST = 1100054,
        RARE_CHEST = 1100055,
        LEGEND_CHEST = 1100056,
        TUTORIAL_CHEST_2 = 1100058,
        TUTORIAL_CHEST_3 = 1100059,
    }

    public void Set(bool isShow, bool isSelected)
    {
        gameObject.SetActive(isShow);
        selected.SetActive(isSelected);

        chest.color = isSelected ? Color.white : new Color(1, 1, 1, 0.45f);
    }
}

public class ChestRange : MonoBehaviour
{
    public UIGrid grid;
    public UISprite background;

    [SerializeField]
    public List<ChestItem> chestList;

    public void SetChestRange(List<int> list, int selectedChest)
    {
        var count = list.Count;
        // With a cellWidth of 100 and three chests, the width is 320; the extra 20 pads the cells.
        background.width = (int)grid.cellWidth * count + 20;

        foreach (var chest in chestList)
        {
            var chestIndex = (int)chest.chestIndex;
            var isShow = list.Exists(d => d == chestIndex);
            var isSelected = chestIndex == selectedChest;
            chest.Set(isShow, isSelected);
        }
    }
}
