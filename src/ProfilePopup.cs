using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// Another player's profile (a friend's or a ranked player's): name, level, trophies, arena and
/// play statistics, from the dictionary RequestProfile hands over.
/// </summary>
public class ProfilePopup : UIPopupBase
{
	public UILabel nickname;
	public NumberPresenter level;
	public NumberPresenter trophies;
	public ArenaPresenter arena;
	public NumberPresenter victories;
	public NumberPresenter perfectVictories;
	public NumberPresenter highestTrophies;
	public NumberPresenter record;
	public UILabel cards;

	/// <summary>
	/// A null profile (a reply for another user, or not a JSON object) opens nothing.
	/// </summary>
	public void ProfileLoadSuccess(Dictionary<string, object> profile)
	{
		if (profile == null)
			return;

		nickname.text = JsonUtil.GetStringValue(profile, "nickname", string.Empty);
		var combat = new CombatInfoImpl(JsonUtil.GetJsonNode<Dictionary<string, object>>(profile, "combat"));
		level.SetValue(combat.level);
		trophies.SetValue(combat.trophies);

		var statistics = new UserStatisticsInfoImpl(JsonUtil.GetJsonNode<Dictionary<string, object>>(profile, "statistic"));
		victories.SetValue(statistics.victories);
		perfectVictories.SetValue(statistics.perfectVictories);
		highestTrophies.SetValue(statistics.highestTrophies);
		record.SetValue(statistics.record);
		cards.text = statistics.foundCards + "/" + statistics.maxCards;

		Open();
		// The arena thumbnail is spawned under the shown popup.
		arena.Set(combat.arenaId);
	}
}
