/*
 * Parses the player's combat node into arena, level, exp and trophies, then derives the required
 * exp and the available deck size from static tables for the current level. ChangeLevelExp and
 * AddExp repeat that lookup after changing values, so both derived values track level.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class CombatInfoImpl: CombatInfo {
	/// <summary>
	/// Reads the first arena entry once, when the type is first used; an empty arena archive would
	/// fail here.
	/// </summary>
	private static readonly int defaultArenaId = StaticData.ArenaArchive.datas[0].id;

	public CombatInfoImpl(Dictionary<string, object> combatNode) {
		arenaId = JsonUtil.GetIntValue(combatNode, "arena");
		// When keys are absent, level defaults to 1, and exp and trophies default to 0.
		level = JsonUtil.GetIntValue(combatNode, "user_level", 1);
		exp = JsonUtil.GetIntValue(combatNode, "user_exp", 0);
		trophies = JsonUtil.GetIntValue(combatNode, "trophy", 0);
		
		// NOTE 적절하지 않는 아레나 값은 초기값으로 대체.
		if (arenaId <= 0 || StaticData.ArenaArchive.Get(arenaId) == null)
			arenaId = defaultArenaId;

		// requireExp and availableDeckSize depend only on level, which is fully set by this point.
		RecalculateLevel();
	}

	public int arenaId { get; private set; }
	
	// NOTE 유저 레벨.
	public int level { get; private set; }
	// NOTE 현재 유저의 경험치.
	public int exp { get; private set; }
	// NOTE 트로피.
	public int trophies { get; private set; }

	// NOTE 다음 레벨업 경험치.
	public int requireExp { get; private set; }
	public int availableDeckSize { get; private set; }
	public int maxDeckSize {
		get { return StaticData.DeckSizeTable.max; }
	}

	public void ChangeLevelExp(int level, int exp) {
		this.level = level;
		this.exp = exp;
		RecalculateLevel();
	}

	public void AddExp(int increments) {
		// Exp only grows here; the level never changes unless ChangeLevelExp is called.
		exp += increments;
		RecalculateLevel();
	}

	void RecalculateLevel() {
		requireExp = StaticData.UserLevelExpTable.Get(level);
		availableDeckSize = StaticData.DeckSizeTable.GetAvailableSize(level);
	}

	public override string ToString() {
		return string.Format ("{{ Arena : {0}, Deck : {1}/{2}, Trophy : {3}, Lv.{4} ({5}/{6})}}",
		                      arenaId, availableDeckSize, maxDeckSize,
		                      trophies, level, exp, requireExp);
	}
}
