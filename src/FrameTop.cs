/*
 * Draws the lobby's top bar (nickname, golds, gems, level, exp, trophies, arena, profile image)
 * whenever LobbyGUIManager raises RefreshTop. If the local player controller still holds
 * pre-change data, the bar first shows those old values. Gold, gem, exp and trophy coroutines then
 * run side by side, each playing its popup animation and counting its figure toward the current
 * value frame by frame. Once the trophy effect ends, the level-up popup runs if the level rose.
 */
using System.Collections;
using UnityEngine;
using StaticData;
using System.Collections.Generic;

public class FrameTop : MonoBehaviour {
    public PresentStringValue presentId;
    public PresentIntValue presentGolds;
    public PresentIntValue presentGems;
    public PresentIntValue presentLevel;
    public PresentRatioValue presentExps;
    public PresentIntValue presentTrophies;
    public PresentIntValue presentArena;
    public PresentStringValue presentProfileImage;
    public GameObject goldEffect;
    public UILabel goldEffectText;
    public GameObject expEffect;
    public UILabel expEffectText;
    public GameObject trophyEffect;
    public UILabel trophyEffectText;
    public GameObject gemEffect;
    public UILabel gemEffectText;
    
    /// <summary>
    /// Copy of the controller's pre-change values, taken at the start of RefreshEffect; ExpEffect
    /// reads it later to fill the old level's bar.
    /// </summary>
    private BeforePlayerInfo beforeData;
    
    private void Awake() {
        GenericSingleton<LobbyGUIManager>.Instance.RefreshTop += Refresh;
    }
    
    public void Refresh() {
        // Pre-change data switches to the animated path instead of the plain redraw below.
        if (PassiveSingleton<LocalPlayerController>.Instance.beforeData != null) {
            StartCoroutine(RefreshEffect());
            return;
        }
        presentId.Invoke(LocalPlayer.Lobby.nickName);
        presentGolds.Invoke(LocalPlayer.Lobby.golds);
        presentGems.Invoke(LocalPlayer.Lobby.gems);
        presentProfileImage.Invoke(LocalPlayer.Lobby.profileImageUrl);

        var combat = LocalPlayer.Lobby.combat;
        if (combat != null) {
            presentLevel.Invoke(combat.level);
            presentExps.Invoke(combat.exp, combat.requireExp);
            presentTrophies.Invoke(combat.trophies);
            presentArena.Invoke(combat.arenaId);
        }
    }
    
    private IEnumerator RefreshEffect() {
        beforeData = new BeforePlayerInfo(PassiveSingleton<LocalPlayerController>.Instance.beforeData);
        var combat = LocalPlayer.Lobby.combat;
        
        var goldAmount = LocalPlayer.Lobby.golds - beforeData.golds;
        var gemAmount = LocalPlayer.Lobby.gems - beforeData.gems;
        var levelAmount = combat.level - beforeData.level;
        // Without a level-up the gain is the plain difference; with one it is what was left to
        // fill the old bar plus the new exp, e.g. before 80 of 100, now 30 gives 30 + (100 - 80) =
        // 50.
        var expAmount = levelAmount <= 0 ? combat.exp - beforeData.exp : combat.exp + (beforeData.req_exp - beforeData.exp);
        var trophyAmount = combat.trophies - beforeData.trophies;
        
        presentId.Invoke(LocalPlayer.Lobby.nickName);
        // Old values are shown first so each effect counts up or down from them.
        presentGolds.Invoke(beforeData.golds);
        presentGems.Invoke(beforeData.gems);
        presentProfileImage.Invoke(LocalPlayer.Lobby.profileImageUrl);
        if (combat != null) {
            presentArena.Invoke(combat.arenaId);
            presentLevel.Invoke(beforeData.level);
            presentExps.Invoke(beforeData.exp, beforeData.req_exp);
            presentTrophies.Invoke(beforeData.trophies);
        }
        
        // Exp animates only on a gain, while gold and gem effects start alongside it without being
        // awaited.
        if (expAmount > 0) {
            StartCoroutine(ExpEffect(levelAmount, expAmount));
        }
        StartCoroutine(GoldEffect(goldAmount));
        StartCoroutine(GemEffect(gemAmount));
        // Only the trophy effect is awaited, so the level-up popup waits for it but not for the
        // others.
        yield return StartCoroutine(TrophyEffect(trophyAmount));           // 트로피 이펙트가 끝나면 LevelupPopup을 진행 한다. 트로피 이펙트는 그외 효과가 없으므로 넣어줬다.
        if (levelAmount > 0) {
            yield return GenericSingleton<LobbyGUIManager>.Instance.levelupPopup.SetPopup();
        }
    }
    
    private IEnumerator GoldEffect(int amount) {
        if (amount == 0) {
            yield break;
        }
        goldEffectText.text = (amount > 0) ? "+" + amount : amount.ToString();
        yield return null;
        goldEffect.SetActive(true);
        var anim = goldEffect.GetComponent<Animation>();
        // Counting starts only after the popup animation has finished playing.
        while (anim.isPlaying) {
            yield return null;
        }
        goldEffect.SetActive(false);
        
        // Each frame steps by 3% of the change, truncated and at least 1 in size, e.g. +250 gives
        // a step of 7 and about 36 frames from current - 250 toward current.
        var diff = (int)(amount * 0.03f);
        var current = LocalPlayer.Lobby.golds;
        if (amount > 0) {
            diff = (diff != 0) ? diff : 1;
            for (var i = current - amount; i < current; i += diff) {
                presentGolds.Invoke(i);
                yield return null;
            }
        }
        else {
            // For a loss the step is negative, e.g. -20 gives -0.6, which truncates to 0 and
            // becomes -1.
            diff = (diff != 0) ? diff : -1;
            for (var i = current - amount; i > current; i += diff) {
                presentGolds.Invoke(i);
                yield return null;
            }
        }
        // The step can jump past the target, so the exact current value is shown last.
        presentGolds.Invoke(current);
    }
    
    /// <summary>
    /// Same count-up animation as GoldEffect, applied to gems.
    /// </summary>
    private IEnumerator GemEffect(int amount) {
        if (amount == 0) {
            yield break;
        }
        gemEffectText.text = (amount > 0) ? "+" + amount : amount.ToString();
        yield return null;
        gemEffect.SetActive(true);
        var anim = gemEffect.GetComponent<Animation>();
        while (anim.isPlaying) {
            yield return null;
        }
        gemEffect.SetActive(false);
        var diff = (int)(amount * 0.03f);
        var current = LocalPlayer.Lobby.gems;
        if (amount > 0) {
            diff = (diff != 0) ? diff : 1;
            for (var i = current - amount; i < current; i += diff) {
                presentGems.Invoke(i);
                yield return null;
            }
        }
        else {
            diff = (diff != 0) ? diff : -1;
            for (var i = current - amount; i > current; i += diff) {
                presentGems.Invoke(i);
                yield return null;
            }
        }
        presentGems.Invoke(current);
    }
    
    /// <summary>
    /// Same count-up animation as GoldEffect, applied to trophies; RefreshEffect waits on this one.
    /// </summary>
    private IEnumerator TrophyEffect(int amount) {
        if (amount == 0) {
            yield break;
        }
        trophyEffectText.text = (amount > 0) ? "+" + amount : amount.ToString();
        yield return null;
        trophyEffect.SetActive(true);
        var anim = trophyEffect.GetComponent<Animation>();
        while (anim.isPlaying) {
            yield return null;
        }
        trophyEffect.SetActive(false);
        
        var diff = (int)(amount * 0.03f);
        var current = LocalPlayer.Lobby.combat.trophies;
        if (amount > 0) {
            diff = (diff != 0) ? diff : 1;
            for (var i = current - amount; i < current; i += diff) {
                presentTrophies.Invoke(i);
                yield return null;
            }
        }
        else {
            diff = (diff != 0) ? diff : -1;
            for (var i = current - amount; i > current; i += diff) {
                presentTrophies.Invoke(i);
                yield return null;
            }
        }
        presentTrophies.Invoke(current);
    }
    
    /// <summary>
    /// Counts exp up in one phase, or in two when the level rose: first filling the old level's
    /// bar, then the new one.
    /// </summary>
    private IEnumerator ExpEffect(int amountLevel, int amountExp) {
        expEffectText.text = "+" + amountExp;
        yield return null;
        expEffect.SetActive(true);
        var anim = expEffect.GetComponent<Animation>();
        while (anim.isPlaying) {
            yield return null;
        }
        expEffect.SetActive(false);

        var diff = (int)(amountExp * 0.03f);
        var current = LocalPlayer.Lobby.combat.exp;
        diff = (diff > 0) ? diff : 1;
        if (amountLevel > 0) {
            // First phase runs from the old exp to the old requirement, stepping by 3% of that gap
            // (at least 1) while the old level is shown.
            diff = (int)((beforeData.req_exp - beforeData.exp) * 0.03f);
            current = beforeData.req_exp;
            diff = (diff > 0) ? diff : 1;
            
            presentLevel.Invoke(beforeData.level);
            for (int i = beforeData.exp; i < beforeData.req_exp; i += diff) {
                presentExps.Invoke(i, beforeData.req_exp);
                yield return null;
            }
            presentExps.Invoke(current, beforeData.req_exp);
            
            // Whatever was spent filling the old bar is removed, so the second phase counts the
            // new bar from current - remainder up to the current exp.
            amountExp -= beforeData.req_exp - beforeData.exp;
            current = LocalPlayer.Lobby.combat.exp;
            diff = (int)(amountExp * 0.03f);
            diff = (diff > 0) ? diff : 1;
        }
        presentLevel.Invoke(LocalPlayer.Lobby.combat.level);
        for (var i = current - amountExp; i < current; i += diff) {
            presentExps.Invoke(i, LocalPlayer.Lobby.combat.requireExp);
            yield return null;
        }
        presentExps.Invoke(current, LocalPlayer.Lobby.combat.requireExp);
    }
}
