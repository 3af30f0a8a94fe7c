/*
 * Confirmation popup for leveling up one individual card. Show looks up the card and gold cost and
 * the user experience reward for the card's type and current level, shows the next level's effect
 * text and an image, and opens. The confirm button starts a coroutine that blocks lobby input,
 * backs up player data, waits for the level-up request, then clears the card and closes.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class CardLevelUpPopup : UIPopupBase
{
	/// <summary>
	/// This is the localization key whose one parameter is the user experience reward.
	/// </summary>
	const string getExp = "Exp{0}";
	const string spriteFilePath = "CardLevelUp/";

	Dictionary<int, string> spriteName = new Dictionary<int, string>
	{
		{ 1100003, "horizon_beam_lv" },
		{ 1100004, "vertical_beam_lv" },
		{ 1100005, "cross_beam_lv" },
		{ 1100006, "double_bomb_lv" },
		{ 1100007, "bomb_lv" },
		{ 1100008, "hammer_bee_lv" },
		{ 1100009, "eraser_bee_lv" },
		{ 1100010, "bee_lv" },
		{ 1100013, "stone_block_lv" },
		{ 1100014, "horizon_beam_lv" },
		{ 1100015, "bird_horizon_beam_lv" },
		{ 1100016, "vertical_beam_lv" },
		{ 1100017, "bird_vertical_beam_lv" },
		{ 1100018, "bomb_lv" },
		{ 1100019, "bird_bomb_lv" },
		{ 1100020, "double_bomb_lv" },
		{ 1100021, "bird_double_bomb_lv" },
		{ 1100022, "cross_beam_lv" },
		{ 1100023, "bird_cross_beam_lv" },
		{ 1100026, "bee_bomb_lv" },
		{ 1100027, "bird_assassin_lv" }
	};

	/// <summary>
	/// This is the same type-to-prefix table as in the info popup; a missing type throws at the key
	/// lookups in Show.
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

	IndividualCardInfo cardInfo;

	public UILocalizeWithParam needExp;
	public UILocalizeWithParam needGold;
	public UILocalizeWithParam rewardExp;
	public UILocalize rewardCardEffect;
	public UILocalize cardEffectText;
	public UI2DSprite image;

	public void Show(IndividualCardInfo cardInfo)
	{
		this.cardInfo = cardInfo;

		int exp = 0;
		int gold = 0;
		int userExp = 0;

		// The cost and the reward are read for the current level.
		StaticData.CardItemDataArchive.GetExpAndPriceAndUserExp(cardInfo.type, cardInfo.level, out exp, out gold, out userExp);
		needExp.SetKey("{0}cards");
		needExp.SetParams(exp);
		needGold.SetKey("{0}golds");
		needGold.SetParams(gold);
		rewardExp.SetKey(getExp);
		rewardExp.SetParams(userExp);
		// The text describes level + 1, the level the card reaches. Example: type 1100010 at level
		// 4 gives BEE_LV5_EFFECT.
		rewardCardEffect.SetKey(localName[cardInfo.type] + (cardInfo.level + 1) + "_EFFECT");
		cardEffectText.SetKey(localName[cardInfo.type] + (cardInfo.level + 1) + "_TEXT");

		// The image is looked up with the current level.
		var spriteName = StaticData.CardLevelInfoResDataArchive.GetResourceName(cardInfo.type, cardInfo.level);
		var filepath = spriteFilePath + spriteName;

		Sprite searchedSprite = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleData<Sprite>(filepath, false, ".png");
		if (searchedSprite != null) {
			image.sprite2D = searchedSprite;
		}

		Open();
	}

	public void OnButtonClicked()
	{
		StartCoroutine(LevelupCardAux());
	}

	IEnumerator LevelupCardAux()
	{
		// Input stays blocked while the request is pending, and leaving the using block releases
		// it.
		using (var _ = GenericSingleton<LobbyGUIManager>.Instance.BlockInputs())
		{
			PassiveSingleton<LocalPlayerController>.Instance.DataBackup();
			yield return PassiveSingleton<LocalPlayerController>.Instance.LevelupCard(cardInfo.type, cardInfo.color);
			
			// The card is cleared before Close, so the popup holds no card until the next Show.
			cardInfo = null;
			Close();
		}
	}
}
