using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows what an opened chest gave: the chest, the gold and gem rewards counting up to the
/// balances, and one card presenter per rewarded card or card slot. The returned WaitUntil ends
/// when the popup is closed.
/// </summary>
public class RewardPopup : UIPopupBase
{
	public PresentIntValue presentChestType;
	public CurrencyRewardPresenter golds;
	public CurrencyRewardPresenter gems;
	public CardRewardPresenter cardTemplate;
	public GameObject cardRoot;

	private PresenterList<CardRewardPresenter> cards;

	public WaitUntil ShowRewards(ChestType chestType, OpenChestResult result)
	{
		presentChestType.Invoke((int)chestType);

		// The lobby has already added the rewards to the player when this shows; the result's own
		// balances win when the reply carried them (gold is -1 when it did not).
		int currentGolds = result.golds >= 0 ? result.golds : LocalPlayer.Lobby.golds;
		int currentGems = result.freeGems >= 0 && result.cashGems >= 0 ? result.freeGems + result.cashGems : LocalPlayer.Lobby.gems;
		golds.gameObject.SetActive(result.rewardGolds > 0);
		golds.Set(result.rewardGolds, currentGolds);
		gems.gameObject.SetActive(result.rewardGems > 0);
		gems.Set(result.rewardGems, currentGems);

		// Slots already owned come back with an amount of 0 and are not shown.
		var rewards = new List<KeyValuePair<CardId, int>>();
		AddRewards(rewards, result.rewardCards);
		AddRewards(rewards, result.rewardSlots);
		if (cards == null)
			cards = new PresenterList<CardRewardPresenter>(cardTemplate, cardRoot);
		cards.Resize(rewards.Count);
		for (int i = 0; i < rewards.Count; i++)
			cards[i].Set(rewards[i].Key, rewards[i].Value);

		GenericSingleton<SoundManager>.Instance.PlaySoundEffect(StaticData.SoundArchive.Instance.chestOpen, true);
		WaitUntil closed = Open();
		// Counting runs as a coroutine, so it starts once the popup is shown.
		if (result.rewardGolds > 0)
			golds.Counting();
		if (result.rewardGems > 0)
			gems.Counting();
		return closed;
	}

	private static void AddRewards(List<KeyValuePair<CardId, int>> rewards, IList<KeyValuePair<CardId, int>> source)
	{
		if (source == null)
			return;
		foreach (var reward in source)
		{
			if (reward.Value > 0)
				rewards.Add(reward);
		}
	}
}
