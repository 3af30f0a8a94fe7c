/*
 * Popup that browses a card's per-level information from level 1 to 10. Show stores the card and
 * the starting level, fills the labels and opens the popup. PrevLevel and NextLevel move
 * currentLevel within 1 to 10 and redraw through SetInfo. Text keys join the type's localName
 * prefix, the level and a suffix, and the image is loaded from an asset bundle under CardLevelUp/.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardLevelUpInfoPopup : UIPopupBase
{
	const string spriteFilePath = "CardLevelUp/";

	CardItemInfo cardInfo;
	int currentLevel = 1;

	public UILocalizeWithParam title;
	public NameTable titleName;
	public NameTable name;
	public NameTable grade;
	public UILabel level;
	public UILocalize cardEffect;
	public UILocalize cardText;
	public UI2DSprite image;
	public UIButton prevButton;
	public UIButton nextButton;

	/// <summary>
	/// Maps a card type to its localization key prefix. A type missing from this table makes
	/// SetInfo throw KeyNotFoundException.
	/// </summary>
	Dictionary<int, string> localName = new Dictionary<int, string>
	{
		{ 1100003, "HORIZON_BEAM_LV" },
		{ 1100004, "VERTICAL_BEAM_LV" },
		{ 1100005, "CROSS_BEAM_LV" },
		{ 1100006, "DOUBLE_BOMB_LV" },
		{ 1100007, "BOMB_LV" },
		{ 1100008, "BEE_HAMMER_LV" },
		{ 1100009, "BEE_ERASER_LV" },
		{ 1100010, "BEE_LV" },
		{ 1100013, "STONE_BLOCK_LV" },
		{ 1100014, "BUTTERFLY_HORIZON_BEAM_LV" },
		{ 1100015, "BIRD_HORIZON_BEAM_LV" },
		{ 1100016, "BUTTERFLY_VERTICAL_BEAM_LV" },
		{ 1100017, "BIRD_VERTICAL_BEAM_LV" },
		{ 1100018, "BUTTERFLY_BOMB_LV" },
		{ 1100019, "BIRD_BOMB_LV" },
		{ 1100020, "BUTTERFLY_DOUBLE_BOMB_LV" },
		{ 1100021, "BIRD_DOUBLE_BOMB_LV" },
		{ 1100022, "BUTTERFLY_CROSS_BEAM_LV" },
		{ 1100023, "BIRD_CROSS_BEAM_LV" },
		{ 1100026, "BEE_BOMB_LV" },
		{ 1100027, "BIRD_ASSASSIN_LV" }
	};

	public void Show(CardItemInfo info, int level)
	{
		cardInfo = info;
		currentLevel = level;

		SetInfo(info, level);

		Open();
	}

	void SetInfo(CardItemInfo info, int level)
	{
		// The buttons are disabled at the ends of the 1 to 10 range, which match the bounds in
		// PrevLevel and NextLevel.
		prevButton.isEnabled = !(level == 1);
		nextButton.isEnabled = !(level == 10);

		name.Set(info.type);
		titleName.Set(info.type);
		grade.Set((int)info.grade);

		this.level.text = level.ToString();
		// Example: type 1100007 at level 3 gives the key BOMB_LV3_EFFECT.
		cardEffect.SetKey(localName[info.type] + level + "_EFFECT");
		// On every path through Show, PrevLevel and NextLevel, cardInfo is the same object as
		// info.
		cardText.SetKey(localName[cardInfo.type] + level + "_TEXT");

		var spriteName = StaticData.CardLevelInfoResDataArchive.GetResourceName(info.type, level);
		var filepath = spriteFilePath + spriteName;

		Sprite searchedSprite = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleData<Sprite>(filepath, false, ".png");
		// If no sprite is found, the previous image stays.
		if (searchedSprite != null)
		{
			image.sprite2D = searchedSprite;
		}
	}

	public void SetTitle(string nameKey)
	{
		// It reads currentLevel at call time, so the title shows whichever level is current then.
		title.SetParams(Localization.Get(nameKey), currentLevel);
	}

	public void PrevLevel()
	{
		if (currentLevel > 1)
		{
			// currentLevel -= 1 updates the field first and then passes the new value.
			SetInfo(cardInfo, currentLevel -= 1);
		}
	}

	public void NextLevel()
	{
		if (currentLevel < 10)
		{
			SetInfo(cardInfo, currentLevel += 1);
		}
	}
}
