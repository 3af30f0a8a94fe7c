/*
 * Cycles random localized tips. In Awake it collects every localization key that starts with TIP_;
 * while enabled, it shows a random one every interval seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

[RequireComponent(typeof(UILocalize))]
public class TipMessage : MonoBehaviour
{
    const string prefix = "TIP_";
    public float interval;
    private List<string> wholeTips;
    
    UILocalize text;

    private void Awake()
    {
        List<string> tips = new List<string>(Localization.dictionary.Keys);
        wholeTips = tips.FindAll(key => key.StartsWith(prefix));
        text = GetComponent<UILocalize>();
    }

    private void OnEnable()
    {
        // With no TIP_ keys, no loop is started.
        if (wholeTips.IsNullOrEmpty())
        {
            return;
        }
        StartCoroutine(ShowTips());
    }
    IEnumerator ShowTips()
    {
        var waitForInterval = new WaitForSeconds(interval);
        while (true)
        {
            // The upper bound is exclusive, so with 5 tips the index runs from 0 to 4. The same
            // tip can come up twice in a row.
            var randomIndex = UnityEngine.Random.Range(0, wholeTips.Count);
            text.SetKey(wholeTips[randomIndex]);
            yield return waitForInterval;
        }
    }
}
