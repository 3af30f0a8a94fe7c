/*
 * Runs the post-duel result screen. OnGameOver fills in trophies, gold, profiles and the chest
 * view from the GameResult, opens the popup and returns a WaitUntil. That wait ends once isClose
 * is set by the close button, OnDisable or a finished chest opening. OpenChestEvent opens the
 * chest through the duel server if the player has enough gems, or offers a gem bundle otherwise.
 * The ads methods request a trophy-recovery ad and count the trophy difference toward its
 * recovered value.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ResultPopup : UIPopupBase
{
	[SerializeField]
	public Transform pivot;
	[SerializeField]
	public PlayerProfile left;
	[SerializeField]
	public PlayerProfile right;

	[SerializeField]
	public UILabel currentTrophy;
	[SerializeField]
	public UILabel trophyDiff;
	[SerializeField]
	public NumberPresenter currentGold;
	[SerializeField]
	public UILabel goldReward;
	[SerializeField]
	public ChestRange chestRange;
	[SerializeField]
	public Animator chestAnimator;
	[SerializeField]
	public UIButton closeButton;

	public ToggleEvent winGame;
	public ToggleEvent drawGame;
	public PresentIntValue presentChest;
	public ToggleEvent friendlyMatch;
	public MoneyPurchasePopup purchasePopup;
	public RewardPopup rewardPopup;
	//[Ads]
	[SerializeField]
	public UIButton adButton;
	[SerializeField]
	public UILocalizeWithParam adCount;
	
	bool singlePlayMode;
	GameResult gameResult;

	/// <summary>
	/// The single flag polled by the WaitUntil that OnGameOver returns.
	/// </summary>
	bool isClose = false;

	//[Ads]
	private bool GetIsClose()
	{
		return isClose;
	}

	private void RefreshAdCount()
	{
		// Shows the remaining ads as the maximum minus those used; with maximum 3 and 1 used, the
		// params are (2, 3). The button is disabled once used equals maximum.
		int ads_count = PassiveSingleton<LocalPlayerController>.Instance.adCount[(int)ADS_REWARD_TYPE.TROPHY];
		int maxAdCount = LocalPropertyManager.GetAdsMaxCount(ADS_REWARD_TYPE.TROPHY);
		adCount.SetParams(maxAdCount - ads_count, maxAdCount);
		if( ads_count == maxAdCount )
		{
			adButton.isEnabled = false;
		}
	}

	public WaitUntil OnGameOver(GameResult result)
	{
		singlePlayMode = GameServerManager.singlePlayMode;
        // The global mode is cleared right away; later server and ad calls use the copy saved in
        // singlePlayMode.
        GameServerManager.singlePlayMode = false;

		gameResult = result;

		// The panel sits higher (y 1080) when there is a chest reward and lower (760) otherwise.
		pivot.localPosition = new Vector3(-720f, result.hasReward ? 1080f : 760f, 0);

		currentGold.SetValue(PassiveSingleton<LocalPlayerController>.Instance.golds);
		currentTrophy.text = PassiveSingleton<LocalPlayerController>.Instance.combat.trophies.ToString();

		//[Ads]
		RefreshAdCount();
		// A Neutral winner means a draw; otherwise winGame gets true for a local win and false for
		// a loss.
		if (result.winner == Tile.Owner.Neutral) { drawGame.Invoke(true); }
		else { winGame.Invoke(result.winner == Tile.Owner.My); }

		SetProfile(left, result.GetPlayerInfo(Tile.Owner.My), result.winner == Tile.Owner.My);
		SetProfile(right, result.GetPlayerInfo(Tile.Owner.Opponent), result.winner == Tile.Owner.Opponent);
        
		trophyDiff.text = DiffToString(result.trophyDiff);
		goldReward.text = DiffToStringAddThousands(result.golds);
        
		if (result.winner == Tile.Owner.My)
		{
			GenericSingleton<SoundManager>.Instance.PlaySoundEffect(StaticData.SoundArchive.Instance.victory, true);
		}

		var chestType = (int)result.chest;

		if (result.hasReward)
		{
			chestRange.SetChestRange(result.chestRange, (int)result.chest);
			presentChest.Invoke((int)result.chest);
		}

		if (result.isFriendlyMatch) { friendlyMatch.Invoke(true); }

		Open();
		// A chest the player can receive plays Show. A chest the player can't receive still plays
		// Show and then NowOpen when it is Emerald, Sapphire or Diamond, and plays ShowLost
		// otherwise.
		if (result.hasReward)
		{
			if (result.canReceiveChest)
			{
				chestAnimator.SetTrigger("Show");
			}
			else
			{
				if (chestType == (int) ChestType.Emerald || chestType == (int)ChestType.Sapphire || chestType == (int)ChestType.Diamond)
				{
					chestAnimator.SetTrigger ("Show");
				}
				else
				{
					chestAnimator.SetTrigger ("ShowLost");
				}
			}

			if (result.canReceiveChest == false)
			{
				if (chestType == (int) ChestType.Emerald || chestType == (int)ChestType.Sapphire || chestType == (int)ChestType.Diamond)
				{
					chestAnimator.SetTrigger ("NowOpen");
				}
				
				// Every branch adds the same close handler, which sets isClose.
				EventDelegate.Add(closeButton.onClick, new EventDelegate.Callback(() => isClose = true));
			}
			else
			{
				EventDelegate.Add(closeButton.onClick, new EventDelegate.Callback(() => isClose = true));
			}
		}
		else
		{
			EventDelegate.Add(closeButton.onClick, new EventDelegate.Callback(() => isClose = true));
		}

		return new WaitUntil(GetIsClose);
	}
    /// <summary>
    /// Disabling the popup also ends the wait, so a caller waiting on the WaitUntil does not wait
    /// forever.
    /// </summary>
    private void OnDisable()
    {
        isClose = true;
    }
    void SetProfile(PlayerProfile profile, PlayerInfoForResult player, bool isWinner)
    {
		profile.Init(player.info, isWinner);
		profile.score = player.score;
    }

    string DiffToString(int value)
	{
		// Signed format: 12 gives "+12", -5 gives "-5" and 0 gives "0".
		return value.ToString("+#;-#;0");
	}

	string DiffToStringAddThousands(int value)
	{
		// Signed with grouping in the current culture: 1500 gives "+1,500" under an
		// invariant-style culture, and 0 gives "0".
		return string.Format("{0:+#,##0;-#,##0;#,##0}", value);
	}

	public void OpenChestEvent()
	{
		if (gameResult == null) { return; }

		// Other chest types cost 0, so they always pass the gem check; a cost above 0 tells the
		// server that gems are paid.
		int requireGems = 0;
		
		if (gameResult.chest == ChestType.Emerald || gameResult.chest == ChestType.Sapphire)
		{
			requireGems = 72;
		}
		else if (gameResult.chest == ChestType.Diamond)
		{
			requireGems = 144;
		}

		if (PassiveSingleton<LocalPlayerController>.Instance.gems >= requireGems)
		{
			StartCoroutine(OpenChestAux(SingletonWithoutMono<DuelManager>.Instance.duelId.ToString(), requireGems));
		}
		else
		{
			int need = requireGems - PassiveSingleton<LocalPlayerController>.Instance.gems;
			var moneyBundles = StaticData.ShopSaleList.gems;
			DisplayedMoneyBundlePresenter.Input input = null;
			// Takes the first bundle in the shop list whose amount is strictly above the
			// shortfall. With a need of 30 and bundles of 25, 30 and 80, it takes 80. If none
			// qualifies, nothing is shown.
			foreach (var bundle in moneyBundles)
			{
				if (bundle.amount > need)
				{
					input = new DisplayedMoneyBundlePresenter.Input (bundle, PurchaseGems);

					break;
				}
			}

			if (input != null)
			{
				purchasePopup.Show (input);
			}
		}
	}

	/// <summary>
	/// Callback for the bundle popup; buys the gems, then refreshes the player's data.
	/// </summary>
	Coroutine PurchaseGems(MoneyBundle gem)
	{
		return StartCoroutine(PurchaseGemsAux(gem));
	}

	IEnumerator PurchaseGemsAux(MoneyBundle gem)
	{
		yield return PassiveSingleton<LocalPlayerController>.Instance.PurchaseGems(gem);
		yield return PassiveSingleton<LocalPlayerController>.Instance.Refresh();
	}

	public IEnumerator OpenChestAux(string duelIdx, int requireGems)
    {
		OpenChestResult result = null;
        
        GenericSingleton<InGameGUIManager>.Instance.BlockInputs(true);

		// Input stays blocked during the server call. The callback fills result only on success;
		// on error OnError reports it and the coroutine ends without closing.
		yield return GameServerManager.duelServer.RewardOpen(duelIdx, singlePlayMode, requireGems > 0, (OpenChestResult outResult) => { result = outResult; }, OnError);

		GenericSingleton<InGameGUIManager>.Instance.BlockInputs(false);

        if(result == null)
            yield break;
        yield return rewardPopup.ShowRewards(gameResult.chest, result);
        isClose = true;
    }

	public static void OnError(GameServerError error)
	{
		LobbyError.ErrorFromServer(error);
	}

	//[Ads]
	public void AdsTrophyRecovery()
	{
		GenericSingleton<AdsManager>.Instance.AdsShow(LocalPropertyManager.GetAdsType(), ADS_REWARD_TYPE.TROPHY, SingletonWithoutMono<DuelManager>.Instance.duelId, singlePlayMode );
	}

	//[Ads]
	public IEnumerator TrophyRecoveryEffect()
	{
		adButton.isEnabled = false;
		RefreshAdCount();
		// Recovers half the trophy change. A loss of -20 gives -20 + 10 = -10, a recovery of 10; a
		// gain of 20 gives 10, a recovery of -10.
		int currentTrophy = (gameResult.trophyDiff <= 0) ? (gameResult.trophyDiff + Mathf.RoundToInt (Mathf.Abs (gameResult.trophyDiff) * 0.5f)) : (Mathf.RoundToInt (gameResult.trophyDiff * 0.5f));
		int trophyRecoveryValue = currentTrophy - gameResult.trophyDiff;

		if (trophyRecoveryValue == 0) 
		{
			yield break;
		}

		// The step is 3% of the recovery, truncated and at least 1 in size. For a recovery of 10
		// it is 1, so the label counts -20, -19 and on to -11 frame by frame, then ends on -10.
		int diff = (int)(trophyRecoveryValue * 0.03f);

		if (trophyRecoveryValue > 0) 
		{
			diff = (diff != 0) ? diff : 1;
			for (int i = currentTrophy - trophyRecoveryValue; i < currentTrophy; i += diff) 
			{
				this.trophyDiff.text = i.ToString ();
				yield return null;
			}
		} 
		else 
		{
			diff = (diff != 0) ? diff : -1;
			for (int i = currentTrophy - trophyRecoveryValue; i > currentTrophy; i += diff) 
			{
				this.trophyDiff.text = i.ToString ();
				yield return null;
			}
		}
		this.trophyDiff.text = currentTrophy.ToString ();
	}
}
