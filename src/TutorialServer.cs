/*
 * Plays a scripted tutorial duel by sending duel-server calls to a ReplayServer built from the
 * tutorial scenario, then to the single-play server once the replay reports the game over.
 * ValidateGameStatus watches for that end and sets tutorialFinish, after which the routed calls go
 * to singleServer. The final result is requested from duelServer as tutorial completion. The
 * constructor hooks message popups to turn starts and Dispose to game end; Dispose unhooks both
 * and destroys the replay object.
 */
using System;
using UnityEngine;

public class TutorialServer : DuelServerInterface
{
    /// <summary>
    /// The progress this tutorial advances to. RequestGameResult sends this value, not the current
    /// step, when completing the tutorial.
    /// </summary>
    private readonly TutorialProgress nextProgress;
    private readonly ReplayServer replayServer;
    private readonly DuelServerInterface duelServer;
    private readonly DuelServerInterface singleServer;
    /// <summary>
    /// Shows scenario messages at turn starts and reacts to every user input passed in.
    /// </summary>
    private InGameTutorialMessagePopups popups;

    private bool isMyTurn;
    /// <summary>
    /// Switches routing from replayServer to singleServer. It is set in ValidateGameStatus and not
    /// cleared.
    /// </summary>
    private bool tutorialFinish;

    public TutorialServer(TutorialMode gameMode, DuelServerInterface duelServer, DuelServerInterface singleServer)
    {
        nextProgress = gameMode.nextProgress;
        replayServer = CreatePlayer(gameMode.scenario);
        this.duelServer = duelServer;
        this.singleServer = singleServer;
        popups = new InGameTutorialMessagePopups(gameMode.messages);
        InGameEvents.onTurnStart += popups.ShowMessage;
        // Dispose removes both subscriptions when the game ends; until that event fires, the
        // handlers and the replay object stay alive.
        InGameEvents.onGameEnd += Dispose;
    }

    public void Dispose()
    {
        UnityEngine.Object.Destroy(replayServer.gameObject);
        InGameEvents.onTurnStart -= popups.ShowMessage;
        InGameEvents.onGameEnd -= Dispose;
    }

    private ReplayServer CreatePlayer(TextAsset tutorialScenario)
    {
        var replay = new Replay(tutorialScenario.text);
        var obj = Util.FindOrCreateInstance<ReplayServer>(true);
        obj.Init(replay, 0.01f);
        return obj;
    }

    public void OnEveryUserInput()
    {
        popups.OnEveryInput();
    }

    #region DuelServerInterface

    public Coroutine RequestDuelInfos(GameType gameMode, int waitingNumber, Action<DuelInformation> onSuccess, ErrorResponse onError)
    {
        if (tutorialFinish)
        {
            return singleServer.RequestDuelInfos(gameMode, waitingNumber, onSuccess, onError);
        }
        return replayServer.RequestDuelInfos(gameMode, waitingNumber, onSuccess, onError);
    }

    public Coroutine PlayMyTurn(UserInputs input, Action onSuccess, ErrorResponse onError)
    {
        if (tutorialFinish)
        {
            return singleServer.PlayMyTurn(input, onSuccess, onError);
        }
        return replayServer.PlayMyTurn(input, onSuccess, onError);
    }

    public Coroutine RequestOpponentMove(Action<UserInputs> onSuccess, ErrorResponse onError)
    {
        if (tutorialFinish)
        {
            return singleServer.RequestOpponentMove(onSuccess, onError);
        }
        // When the local player moves next, the replay answers at once; otherwise the request is
        // deferred through LazyInvokeCallback by 1.
        if (isMyTurn)
        {
            return replayServer.RequestOpponentMove(onSuccess, onError);
        }

        return GenericSingleton<LazyInvokeCallback>.Instance.Call(() =>
        {
            replayServer.RequestOpponentMove(onSuccess, onError);
        }, 1);
    }

    public Coroutine ValidateGameStatus(string boardHash, string nextPlayerId, Scores scores, Action<bool> onSuccess, ErrorResponse onError)
    {
        if (tutorialFinish)
        {
            return singleServer.ValidateGameStatus(boardHash, nextPlayerId, scores, onSuccess, onError);
        }

        // isMyTurn must be taken from the real next player id before the id is rewritten below;
        // local id 12345 matches the string "12345".
        isMyTurn = nextPlayerId == PassiveSingleton<LocalPlayerController>.Instance.id.ToString();
        if (!string.IsNullOrEmpty(nextPlayerId))
        {
            // Any non-empty id becomes "UnityEditor" before the replay sees it, and an empty id
            // stays empty.
            nextPlayerId = "UnityEditor";
        }
        return replayServer.ValidateGameStatus(boardHash, nextPlayerId, scores, isContinue =>
        {
            // When the replay reports the game over, the flag is set, DuelManager is told, and the
            // caller still gets true. Play therefore continues, and later calls reach
            // singleServer.
            if (isContinue)
            {
                onSuccess(isContinue);
            }
            else
            {
                tutorialFinish = true;
                SingletonWithoutMono<DuelManager>.Instance.TutorialFinish();
                onSuccess(true);
            }
        }, onError);
    }

    public Coroutine SendSubstituteMove(DuelPlayerInfo playerInfo, UserInputs input, Action onSuccess, ErrorResponse onError)
    {
        if (tutorialFinish)
        {
            return singleServer.SendSubstituteMove(playerInfo, input, onSuccess, onError);
        }
        return replayServer.SendSubstituteMove(playerInfo, input, onSuccess, onError);
    }

    public Coroutine RequestGameResult(Scores scores, Action<GameResult> onSuccess, ErrorResponse onError)
    {
        // On reply, a first-time-experience event is sent for the step just finished: nextProgress
        // Tutorial_Step2 sends "TutorialStep1" and Tutorial_Step3 sends "TutorialStep2". Other
        // steps send none, and the result is then passed on.
        return duelServer.CompleteTutorial(nextProgress, scores, (GameResult result) =>
        {
            //튜토리얼 완료 어드브릭스 코드 (2017년 12월 15일)
            switch (nextProgress)
            {
                case TutorialProgress.Tutorial_Step2:
                    IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("TutorialStep1");
                break;
                case TutorialProgress.Tutorial_Step3:
                    IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("TutorialStep2");
                break;
            }
            onSuccess(result);
        }, onError);
    }

    public Coroutine CompleteTutorial(TutorialProgress progress, Scores scores, Action<GameResult> onSuccess, ErrorResponse onError)
    {
        // Forwarded unchanged to duelServer.
        return duelServer.CompleteTutorial(progress, scores, onSuccess, onError);
    }

    // 2017-11-09 광고 보상 상자
    public Coroutine RewardOpen(string duelIdx, bool autoMathc, bool useGem, Action<OpenChestResult> onSuccess, ErrorResponse onError)
    {
        // Reward chests, auto-match changes and trophy ad rewards return null during the tutorial.
        return null;
    }

    public Coroutine ChangeAutoMatch(Action<int> onSuccess, ErrorResponse onError)
    {
        return null;
    }
    // 2018-02-01 승수트로피 보상(link)
    public Coroutine AdRewardForTrophy(int duelIdx, bool isAutoMatch, Action<int> onSuccess, ErrorResponse onError)
    {
        return null;
    }

    public void StopGame()
    {
        replayServer.StopGame();
    }

    #endregion
}
