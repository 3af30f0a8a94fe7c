/*
 * Snapshots a player's golds, gems, level, exp, required exp, trophies and reward chest ids,
 * either from a LobbyPlayerInfo or by copying another snapshot. A null chest or null id is stored
 * as an empty string, so the list keeps one entry per reward slot in the original order.
 */
using System.Collections.Generic;

public class BeforePlayerInfo {
    public BeforePlayerInfo(LobbyPlayerInfo info) {
        golds = info.golds;
        gems = info.gems;
        level = info.combat.level;
        exp = info.combat.exp;
        req_exp = info.combat.requireExp;
        trophies = info.combat.trophies;

        rewardChestId = new List<string>();
        foreach (RewardChestInfo chest in info.rewardChests) {
            if (chest != null) {
                rewardChestId.Add(chest.id);
            } else {
                rewardChestId.Add(string.Empty);
            }
        }
    }

    public BeforePlayerInfo(BeforePlayerInfo info) {
        // A null source leaves every number at zero and rewardChestId null, so callers of the copy
        // constructor must handle a null list.
        if (info == null) {
            return;
        }
        golds = info.golds;
        gems = info.gems;
        level = info.level;
        exp = info.exp;
        req_exp = info.req_exp;
        trophies = info.trophies;

        rewardChestId = new List<string>();
        foreach (string id in info.rewardChestId) {
            if (id != null) {
                rewardChestId.Add(id);
            } else {
                rewardChestId.Add(string.Empty);
            }
        }
    }

    public int golds { get; set; }
    public int gems { get; set; }
    public int level { get; set; }
    public int exp { get; set; }
    public int req_exp { get; set; }
    public int trophies { get; set; }

    public List<string> rewardChestId { get; set; }
}
