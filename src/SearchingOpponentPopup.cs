/*
 * Drives the matchmaking popup. It reports the equipped items to the lobby server and polls for an
 * opponent at the server's polling interval. Once matched, it starts a SpreadColor duel and loads
 * the game scene. A Status value shared by the coroutines and the server callbacks steers the
 * flow: Search keeps polling, Cancel pauses polling while a cancel request is pending, and Match
 * ends the loop. Any server error closes the popup, which stops this component's coroutines,
 * releases a pending input block and resets the status and the single-play flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ForceDeactivateGameObjectOnStartup]
public class SearchingOpponentPopup : UIPopupBase
{
    const GameType gameMode = GameType.SpreadColor;
    public PresentIntValue presentRemaindTimes;
    public ToggleEvent showCancelButton;
    public ToggleEvent showReadyForStart;
    protected int waitingNumber;
    protected Status status;
    /// <summary>
    /// Kept so that ClosePopup can release the cancel input block even when the cancel coroutine is
    /// stopped before its using block ends.
    /// </summary>
    private System.IDisposable cancelInputBlock;

    public void StartGame(bool singlePlay)
    {
        // Ignores the call while the popup is already shown. Also does nothing when no equipped
        // items are returned.
        if (this.isActiveAndEnabled)
        {
            return;
        }
        IList<int> myItems = GenericSingleton<LobbyGUIManager>.Instance.GetEquipMarketItems();
        if (myItems == null)
        {
            return;
        }
        this.Open();
        GenericSingleton<SoundManager>.Instance.PlaySoundEffect(StaticData.SoundArchive.Instance.startGame, true);
        GameServerManager.singlePlayMode = singlePlay;
        
        StartCoroutine(Searching(myItems));
    }

    void OnEnable()
    {
        // Each opening starts idle, with the cancel and ready indicators hidden and the remaining
        // time at zero.
        status = Status.Idle;
        showCancelButton.Invoke(false);
        showReadyForStart.Invoke(false);
        presentRemaindTimes.Invoke(0);
    }

    public IEnumerator Searching(IList<int> equipItems)
    {
        if (status != Status.Idle)
        {
            yield break;
        }
        // Tutorial games against the tutorial server skip the lobby search and go straight to
        // Match after a one-second pause.
        var isTutorial = SingletonWithoutMono<TutorialManager>.Instance.GetGameMode() != null && GameServerManager.duelServer is TutorialServer;
        if (isTutorial)
        {
            status = Status.Match;
            yield return new WaitForSeconds(1f);
        }
        else
        {
            status = Status.Search;
            yield return GameServerManager.lobbyServer.FindOpponent(equipItems, OnReceiveWaitingNumber, OnError);
            // Refreshes player and lobby data after the find request, before polling begins.
            yield return PassiveSingleton<LocalPlayerController>.Instance.Refresh();
            GenericSingleton<LobbyGUIManager>.Instance.Refresh();
        }

        // Polls only in Search. In Cancel it keeps waiting, so a refused cancel can resume
        // polling.
        while (status == Status.Search || status == Status.Cancel)
        {
            yield return new WaitForSeconds(IXVONOServer.pollingInterval);
            if (status == Status.Search)
            {
                yield return GameServerManager.lobbyServer.WaitOpponent(waitingNumber, OnWait, OnError);
            }
        }

        yield return SingletonWithoutMono<DuelManager>.Instance.StartDuel(waitingNumber, gameMode, OnError);
        GoToNextScene();
    }

    protected void OnReceiveWaitingNumber(int waitingNumber, bool founded)
    {
        // Stores the number first, because later polls and any cancel request use it.
        this.waitingNumber = waitingNumber;
        if (founded)
        {
            OnOpponentFound();
        }
        // Cancel is offered only when it is allowed and the opponent was not found at once.
        var isAvailableCancel = allowCancel && !founded;
        showCancelButton.Invoke(isAvailableCancel);
    }

    protected void OnWait(int approximateRemainedSeconds, bool founded, bool isAI)
    {
        presentRemaindTimes.Invoke(approximateRemainedSeconds);
        if (founded)
        {
            OnOpponentFound();
        }
        // An AI opponent switches the game to single-play mode. Only ClosePopup sets the flag back
        // to false.
        if (isAI)
        {
            GameServerManager.singlePlayMode = isAI;
        }
    }

    protected void OnReveiceWaitNumber(int waitingNumber)
    {
        this.waitingNumber = waitingNumber;
    }

    protected void OnOpponentFound()
    {
        status = Status.Match;
        showCancelButton.Invoke(false);
        showReadyForStart.Invoke(true);
    }

    public static void GoToNextScene()
    {
        // Backs up player data before the scene change.
        PassiveSingleton<LocalPlayerController>.Instance.DataBackup();
        UnityEngine.SceneManagement.SceneManager.LoadScene("GameScene");
    }

    public override void Cancel()
    {
        if (!allowCancel)
        {
            return;
        }
        StartCoroutine(OnCancelSearchAux());
    }

    private IEnumerator OnCancelSearchAux()
    {
        var inputBlock = GenericSingleton<LobbyGUIManager>.Instance.BlockInputs();
        cancelInputBlock = inputBlock;
        using (inputBlock)
        {
            // Setting Cancel before the request pauses polling in Searching while the server
            // answers.
            status = Status.Cancel;
            yield return GameServerManager.lobbyServer.CancelFindOpponent(waitingNumber, OnCancelResponse, OnError);
        }
        cancelInputBlock = null;
        // If the status is still Cancel, the server accepted the cancel. A refused cancel put it
        // back to Search, so the search carries on and an error is shown.
        if (status == Status.Cancel)
        {
            ClosePopup();
            GenericSingleton<SoundManager>.Instance.PlaySoundEffect(StaticData.SoundArchive.Instance.purchaseFail, true);
        }
        else
        {
            LobbyError.CancelFailed();
        }
    }

    void OnCancelResponse(bool isSuccess)
    {
        // A response that arrives after the status has moved on, for example after a match was
        // found meanwhile, is ignored.
        if (status != Status.Cancel)
        {
            return;
        }
        if (!isSuccess)
        {
            status = Status.Search;
        }
        else
        {
            status = Status.Cancel;
        }
    }

    public void ClosePopup()
    {
        // Stops the search and cancel coroutines before closing, so no further poll or duel start
        // runs.
        StopAllCoroutines();
        var block = cancelInputBlock;
        cancelInputBlock = null;
        if (block != null)
        {
            block.Dispose();
        }
        this.Close();
        status = Status.Idle;
        GameServerManager.singlePlayMode = false;
    }

    protected void OnError(GameServerError error)
    {
        ClosePopup();
        NotifyError(error);
    }

    public static void NotifyError(GameServerError error)
    {
        // Only three error types show a message. The two cases listed without action, and any
        // other type, show nothing here.
        switch (error.type)
        {
            case GameServerError.Defined.NOT_ENOUGH_GOLDS:
                LobbyError.NotEnoughGolds();
                break;

            case GameServerError.Defined.CANNOT_FIND_OPPONENT:
                LobbyError.CannotFindOpponent();
                break;

            case GameServerError.Defined.NOT_ENOUGH_GOLDS_BUY_ITEM:
                LobbyError.NotEnoughGoldsBuyItem();
                break;

            case GameServerError.Defined.PURCHASE_ERROR_INVALID_RECEIPT:
                break;
            case GameServerError.Defined.FRIENDLY_MATCH_CANCELED:
                break;
        }
    }

    protected enum Status
    {
        Idle, Search, Cancel, Match
    }
}
