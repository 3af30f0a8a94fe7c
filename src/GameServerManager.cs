/*
 * Chooses which server objects the game talks to and hands them out through static properties. The
 * first read of lobbyServer or duelServer, or any change of singlePlayMode, runs
 * ResetServerInstances, which points both at the single-player server or at the online defaults.
 * An active TutorialServer keeps the duel slot through that reset. SetTutorial, SkipTutorial and
 * RegisterReplay swap the duel server directly. ReplayServer answers duel requests from a recorded
 * game after a short delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class GameServerManager
{
    /// <summary>
    /// Both defaults are read from the ixvonoServer property during static initialization, so they
    /// keep the instance Util.FindOrCreateInstance returned at that moment.
    /// </summary>
    static LobbyServerInterface defaultLobbyServer = ixvonoServer;
    static DuelServerInterface defaultDuelServer = ixvonoServer;

    private static bool isSinglePlay = false;

    private static IXVONOServer ixvonoServer { get { return Util.FindOrCreateInstance<IXVONOServer>(withLog : true); } }
    /// <summary>
    /// Each read calls Util.FindOrCreateInstance again and sets ixvonoServer on the result before
    /// returning it.
    /// </summary>
    private static SingleGameServer singleServer
    {
        get
        {
            var single = Util.FindOrCreateInstance<SingleGameServer>(withLog : true);
            single.ixvonoServer = ixvonoServer;
            return single;
        }
    }

    public static bool singlePlayMode
    {
        get { return isSinglePlay; }
        set
        {
            isSinglePlay = value;
            ResetServerInstances();
        }
    }

    private static void ResetServerInstances()
    {
        if(singlePlayMode)
        {
            lobbyServer = singleServer;
        }
        else
        {
            lobbyServer = defaultLobbyServer;
        }

        // A running tutorial keeps its duel server, so only the lobby follows a mode change while
        // one is active.
        if(duelServerInstance is TutorialServer)
        {
            return;
        }
        if(singlePlayMode)
        {
            duelServer = singleServer;
            // Going to single play copies the online server's saveUsedItem into the single
            // server's usedItem.
            singleServer.usedItem = ixvonoServer.saveUsedItem;
        }
        else
        {
            duelServer = defaultDuelServer;
        }
    }

    static LobbyServerInterface lobbyServerInstance = null;
    public static LobbyServerInterface lobbyServer
    {
        get
        {
            // A null field means nothing has been selected yet. The reset fills both the lobby and
            // duel fields, not just this one.
            if (lobbyServerInstance == null)
            {
                ResetServerInstances();
            }
            return lobbyServerInstance;
        }
        private set
        {
            lobbyServerInstance = value;
        }
    }

    static DuelServerInterface duelServerInstance = null;
    public static DuelServerInterface duelServer
    {
        get
        {
            if (duelServerInstance == null)
            {
                ResetServerInstances();
            }
            return duelServerInstance;
        }
        private set
        {
            duelServerInstance = value;
        }
    }
		
    public static SnsServerInterface snsServer
    {
        get
        {
            if (snsServerInstance == null)
            {
                snsServerInstance = SocialPlatformService.Instance;
            }
            return snsServerInstance;
        }
    }
	/// <summary>
	/// Set by InitDeviceId and never cleared. IXVONOServerCommunicator.ProcessResponse reads it
	/// before comparing each response's device_id with this device.
	/// </summary>
	static bool initDeviceid = false;
	public static void InitDeviceId()
	{
		initDeviceid = true;
	}
	public static bool IsDeviceIdInit()
	{
		return initDeviceid;
	}
    static SnsServerInterface snsServerInstance = null;

    public static void RegisterReplay(Replay replay)
    {
        var replayInstance = Util.FindOrCreateInstance<ReplayServer>();
        replayInstance.Init(replay, 0.01f);

        // Replaces the active duel server directly, bypassing the singlePlayMode selection.
        duelServer = replayInstance;
    }


    static Action restoreOnlineServer;

    public static void SetTutorial(TutorialMode tutorial)
    {
        // With no scenario, duels run on the single-player server and no restore hook is added.
        if(tutorial.scenario == null)
        {
            duelServer = singleServer;
            return;
        }
        duelServer = new TutorialServer(tutorial, ixvonoServer, singleServer);

        // The restore delegate is built once and cached, and each subscription to
        // InGameEvents.onGameEnd uses that same instance. When it fires, duels return to the
        // online server whatever singlePlayMode is.
        if (restoreOnlineServer == null)
        {
            restoreOnlineServer = delegate
            {
                duelServer = ixvonoServer;
            };
        }
        InGameEvents.onGameEnd += restoreOnlineServer;
    }

    public static void SkipTutorial()
    {
        TutorialServer tut = duelServer as TutorialServer;
        if (tut != null)
            tut.Dispose();
        duelServer = ixvonoServer;
    }
}

/// <summary>
/// Serves duel requests from a recorded Replay. turnInfo.Current is the turn the game is expected
/// to reach next, and answers arrive through this.Invoke after delay seconds.
/// </summary>
public class ReplayServer : MonoBehaviour, DuelServerInterface
{
    DuelInformation duelInfo;
    IEnumerator<ReplayTurn> turnInfo;
    float delay = 0.01f;

    public void Init(Replay replay, float delay)
    {
        // Delays below 0.01 seconds are raised to it, so 0 becomes 0.01 and 0.5 stays 0.5.
        this.delay = Mathf.Max(delay, 0.01f);

        duelInfo = replay.duelInfo;
        turnInfo = replay.Turns();
        // Moves onto the first turn so that Current is valid for the first RequestOpponentMove and
        // ValidateGameStatus.
        turnInfo.MoveNext();
    }

    public UnityEngine.Coroutine RequestDuelInfos(GameType gameMode, int waitingNumber, Action<DuelInformation> onSuccess, ErrorResponse onError)
    {
       return this.Invoke(delegate
        {
            onSuccess(duelInfo);
        }, delay);
    }

    public UnityEngine.Coroutine PlayMyTurn(UserInputs command, Action onSuccess, ErrorResponse onError)
    {
        return this.Invoke(delegate
           {
               onError(GameServerError.ErrorForTest(GameServerError.Defined.GAME_SYNC_DENIED));
           }, delay);
       
    }

    public UnityEngine.Coroutine SendSubstituteMove(DuelPlayerInfo player, UserInputs command, Action onSuccess, ErrorResponse onError)
    {
        return this.Invoke(delegate
           {
               onSuccess();
           }, delay);
    }

    public UnityEngine.Coroutine RequestOpponentMove(Action<UserInputs> onSuccess, ErrorResponse onError)
    {
        // The move is taken from the turn that is current when the request is made, not when the
        // delayed callback runs.
        var nextCommand = turnInfo.Current.inputs;
        return this.Invoke(delegate
           {
               onSuccess(nextCommand);
           }, delay);
    }

	public UnityEngine.Coroutine ValidateGameStatus(string boardHash, string nextPlayerId, Scores scores, Action<bool> onSuccess, ErrorResponse onError)
    {
        // The board hash and the next player must both match the recorded turn. Only then does the
        // replay advance, and the continue flag is the negation of the new turn's isFinish.
        var isSuccess = (boardHash == turnInfo.Current.hash) && (nextPlayerId == turnInfo.Current.nextPlayerId);
        if (isSuccess)
        {
            turnInfo.MoveNext();
            var isContinue = !(turnInfo.Current.isFinish);

            return this.Invoke(delegate
               {
                   onSuccess(isContinue);
               }, delay);
        }
        else
        {
            return this.Invoke(delegate
                {
                   onError(GameServerError.ErrorForTest(GameServerError.Defined.GAME_SYNC_DENIED));
                }, delay);
        }
    }

    public UnityEngine.Coroutine RequestGameResult(Scores scores, System.Action<GameResult> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(delegate
           {
               onSuccess(new SingleGameResult(scores));
           }, delay);
    }

    public UnityEngine.Coroutine CompleteTutorial(TutorialProgress progress, Scores scores, System.Action<GameResult> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(delegate
           {
               onError(GameServerError.ErrorForTest(GameServerError.Defined.CANNOT_ACCESS_TO_SERVER));
           }, delay);
    }

    /// <summary>
    /// Returns null and never calls either callback.
    /// </summary>
    public UnityEngine.Coroutine RewardOpen(string duelIdx, bool autoMatch, bool useGem, Action<OpenChestResult> onSuccess, ErrorResponse onError)
    {
        return null;
    }

    public UnityEngine.Coroutine ChangeAutoMatch(Action<int> onSuccess, ErrorResponse onError)
    {
        return null;
    }

    public void StopGame()
    {
        StopAllCoroutines();
    }

    public List<string> GetUsedItem()
    {
        return null;
    }

    public UnityEngine.Coroutine AdRewardForTrophy(int duelIdx, bool isAutoMatch, Action<int> onSuccess, ErrorResponse onError)
    {
        return null;
    }
}
