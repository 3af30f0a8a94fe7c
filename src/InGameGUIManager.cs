/*
 * Singleton front for the in-game UI. Game code calls it to show turns, popups, score effects and
 * results, and gets back coroutines or wait objects to yield on. On Awake it asks every
 * GUIEventSubscriber among its children, inactive ones and itself included, to register handlers.
 * These handlers replace the do-nothing default delegates, so calls still work before or without a
 * subscriber. Several methods rely on popups that signal completion by deactivating themselves.
 */
using System;
using System.Collections;
using UnityEngine;

public class InGameGUIManager : GenericSingleton<InGameGUIManager>, GUIEventSubscriber
{
    public GameObject[] animsToWait;
    [SerializeField]
    ResultPopup resultPopup;
    [SerializeField]
    ActiveItemPopup activeItemPopup;

    [SerializeField]
    ToggleEvent onTurnFinish;
    [SerializeField]
    PresentIntValue onTurnCountChange;

    [SerializeField]
    ToggleEvent onTimesUp;

    [SerializeField]
    IntroPopup introPopup;
    [SerializeField]
    IntroPopup startPopup;
    [SerializeField]
    OutroPopup outroPopup;

    [SerializeField]
    GameObject shufflePopup;

    [SerializeField]
    ScoreEffectPopup scoreEffectPopup;

    [SerializeField]
    GameObject inputBlocker;

    public ScoreBoard scoreBoard;

    /// <summary>
    /// The defaults do nothing or return null, so callers need no null checks. For the Func fields,
    /// handlers added with += make the invocation return only the last handler's value.
    /// </summary>
    public Action<int> ShowPlayerId = a => { };
    public Func<Coroutine> HidePlayerId = () => { return null; };
    public Action<Scores> SetScores = a => { };
    public Action<ScheduledTime> EnableTimeLimit = a => { };
    public Action DisableTimeLimit = () => { };
    public Func<string, NotificationPopup.Handle> PopupNotification = a => { return null; };

    private void Awake()
    {
        var subscribers = GetComponentsInChildren<GUIEventSubscriber>(true);

        foreach (var subscriber in subscribers)
        {
            subscriber.RegisterGUIEventHandler();
        }
    }

    public void RegisterGUIEventHandler()
    {
        PopupNotification = message =>
        {
            SoundManager.Instance.PlaySoundEffect(StaticData.SoundArchive.Instance.alert);
            return NotificationPopup.PopupWithNoButton(message);
        };
    }

    public void ShowTimesUp()
    {
        SoundManager.Instance.PlaySoundEffect(StaticData.SoundArchive.Instance.timeover);
        onTimesUp.Invoke(true);
        // Hides the times-up display again one second later through the delayed Invoke helper.
        this.Invoke(() => onTimesUp.Invoke(false), 1f);
    }

    public void FinishTurn(Tile.Owner nextTurnOwner, int turns)
    {
        // onTurnFinish receives true when the next turn is not the local player's.
        onTurnFinish.Invoke(nextTurnOwner != Tile.Owner.My);
        TurnCountChange(turns);
    }

    public void TurnCountChange(int turn)
    {
        onTurnCountChange.Invoke(turn);
    }

    public Coroutine OnValidationFinish()
    {
        return StartCoroutine(WaitForAnimFinishAux());
    }

    IEnumerator WaitForAnimFinishAux()
    {
        if (!animsToWait.IsNullOrEmpty())
        {
            // Waits until every listed animation object is inactive in the hierarchy, then until
            // the player-id display has finished hiding.
            yield return new WaitUntil(() => Array.TrueForAll(animsToWait, (element) => !element.activeInHierarchy));
        }
        yield return HidePlayerId();
    }

    public WaitUntil GameOver(GameResult result)
    {
        // A null result returns null, which a coroutine yield treats as a one-frame wait.
        if (result == null)
        {
            return null;
        }
        return resultPopup.OnGameOver(result);
    }

    public void SetActiveItem(ActiveItem item)
    {
        activeItemPopup.Set(item);
    }

    public Coroutine ShowActiveItem()
    {
        activeItemPopup.Play();
        // If Play skipped activation because the item is not a card item, the popup is already
        // inactive and the wait ends at once.
        return StartCoroutine(WaitUntilDeactivate(activeItemPopup.gameObject));
    }

    public static IEnumerator WaitUntilDeactivate(GameObject popup)
    {
        yield return new WaitUntil(() => !popup.activeSelf);
    }

    public IEnumerator ShowIntro()
    {
        introPopup.SetIntro();
        yield return StartCoroutine(introPopup.StartIntro());
    }

    public IEnumerator ShowStart()
    {
        startPopup.SetIntro();
        yield return StartCoroutine(startPopup.StartIntro());
    }

    public IEnumerator ShowOutro(Scores scores)
    {
        outroPopup.SetOutro(scores);
        yield return new WaitForSeconds(2f);
    }

    public IEnumerator ShowShuffle()
    {
        shufflePopup.SetActive(true);
        yield return new WaitForSeconds(1f);
        shufflePopup.SetActive(false);
    }

    public void ScoreEffect(int diffCount)
    {
        var effectType = ScoreEffectPopup.SCORE_EFFECT_TYPE.NONE;
        // Thresholds are checked highest first: 30 gives EXCELLENT, and 14 gives no effect.
        if (diffCount >= 35)
            effectType = ScoreEffectPopup.SCORE_EFFECT_TYPE.AWESOME;
        else if (diffCount >= 25)
            effectType = ScoreEffectPopup.SCORE_EFFECT_TYPE.EXCELLENT;
        else if (diffCount >= 15)
            effectType = ScoreEffectPopup.SCORE_EFFECT_TYPE.GREAT;
        if (effectType != ScoreEffectPopup.SCORE_EFFECT_TYPE.NONE)
            scoreEffectPopup.StartEffet(effectType);
    }

    public void BlockInputs(bool activate)
    {
        inputBlocker.SetActive(activate);
    }

    public void AdsTrophyRecoveryEffect()
    {
        StartCoroutine(resultPopup.TrophyRecoveryEffect());
    }
}
