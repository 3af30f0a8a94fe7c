/*
 * Builds a stake-choice popup whose list holds each entry of betCandidates as its item data, and
 * reports the chosen amount through stake when the confirm button closes the popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class BettingPopup : UIPopupBase {
    public UIPopupList list;
    public UIButton confirm;

    public static IList<int> betCandidates = new [] { 0, 100, 500, 1000, 5000 };

    public int stake { get; private set; }
    /// <summary>
    /// Stake is reset to -1 on every enable, so a popup closed without pressing confirm reads as
    /// canceled.
    /// </summary>
    public bool isCanceled { get { return stake < 0; } }
    
    private void Awake() {
        list.Clear();
        foreach (var cand in betCandidates) {
            if (cand <= 0) {
                list.AddItem(Localization.Get("NONE_BETTING"), cand);          // 배팅 없는 경우 다국어 적용
            } else {
                list.AddItem(cand + " " + Localization.Get("Golds"), cand);    // Golds에 띄워쓰기
            }
        }
        list.value = list.items[0];

        EventDelegate.Add(confirm.onClick, OnConfirm);
    }

    private void OnEnable() {
        stake = -1;
    }
    
    public void OnConfirm() {
        stake = (int) list.data;
        Close();
    }
}
