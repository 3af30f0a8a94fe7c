/*
 * Runs the waiting popup for a friendly match, as the challenger through Challenge or the receiver
 * through Accept. Both paths check equip market items, then call the lobby server. When contact
 * arrives with a ready deadline still ahead of the server clock, the popup closes on the next
 * frame and MatchManager starts the match with friendId, readyLimit and requester. Errors close
 * the popup and show a message; the canceled error gets its own.
 */
using System;
using System.Collections;
using StaticData;
using UnityEngine;

public class FriendlyMatchPopup : MonoBehaviour {
    private static readonly string friendlyMatchFailMessage = "FAILED_TO_START_FRIENDLY_MATCH";
    private static readonly WaitForSeconds waitASecond = new WaitForSeconds(1);
    public PresentIntValue presentElapsedTime;
    public ToggleEvent onWait;
    public ToggleEvent onContact;

    private int friendId;
    private bool requester;
    /// <summary>
    /// MinValue means no contact yet; the elapsed-time counter runs while the deadline is still
    /// before now.
    /// </summary>
    private DateTime readyLimit = DateTime.MinValue;
    
    /// <summary>
    /// Clears the previous match on each open and turns both state toggles off.
    /// </summary>
    private void OnEnable() {
        friendId = 0;
        readyLimit = DateTime.MinValue;
        state = null;
        GenericSingleton<SoundManager>.Instance.PlaySoundEffect(SoundArchive.Instance.openPopup, true);
    }
    
    /// <summary>
    /// Turns on only the toggle equal to the value given; null turns both off.
    /// </summary>
    private ToggleEvent state {
        set {
            onWait.Invoke(value == onWait);
            onContact.Invoke(value == onContact);
        }
    }
    
    public void Cancel() {
        gameObject.SetActive(false);
    }
    
    public void ForceCancel() {
        StartCoroutine(ForceCancelAux());
    }
    
    /// <summary>
    /// Hides the popup only when the server confirms the cancel, but always deletes the stored wait
    /// key.
    /// </summary>
    private IEnumerator ForceCancelAux() {
        yield return GameServerManager.lobbyServer.FriendlyMatchCancel(friendId, isSuccess => {
            if (isSuccess) {
                gameObject.SetActive(false);
            }
        }, OnError);
        PlayerPrefs.DeleteKey("FRIENDLY_MATCH_WAIT");
    }
    
    private void Fail() {
        Fail(friendlyMatchFailMessage);
    }
    
    private void Fail(string errorMessage) {
        if (!string.IsNullOrEmpty(errorMessage)) {
            NotificationPopup.Popup(errorMessage);
        }
        Cancel();
    }
    
    public bool Challenge(SnsFriend friend, int stake) {
        gameObject.SetActive(true);
        StartCoroutine(ChallengeAux(friend, stake));
        return true;
    }
    
    /// <summary>
    /// Input stays blocked through the checks and the request. A successful request stores friendId
    /// under the wait key, an error goes to OnError, and an unregistered result fails with the
    /// generic message. Only then does the timer start and the wait for contact begin.
    /// </summary>
    private IEnumerator ChallengeAux(SnsFriend friend, int stake) {
        requester = true;
        using (GenericSingleton<LobbyGUIManager>.Instance.BlockInputs()) {
            friendId = friend.userIdx;
            RequestFriendlyMatchResult result = null;
            GameServerError error = null;
            if (GenericSingleton<LobbyGUIManager>.Instance.GetEquipMarketItems() == null) {
                OnError(new GameServerError(GameServerError.Defined.NOT_ENOUGH_GOLDS_BUY_ITEM, 0));
                yield break;
            }
            yield return GameServerManager.lobbyServer.RequestFriendlyMatch(friendId, stake, requestResult => {
                result = requestResult;
                PlayerPrefs.SetInt("FRIENDLY_MATCH_WAIT", friendId);
            }, outError => { error = outError; });
            if (error != null) {
                OnError(error);
                yield break;
            }
            var isSuccess = (result != null) && result.isRegistered;
            if (!isSuccess) {
                Fail();
                yield break;
            }
        }
        StartCoroutine(PresentElapsedTime());
        yield return GameServerManager.lobbyServer.WaitFriendlyMatchContact(friendId, OnMatchContact, OnError);
    }
    
    public void Accept(int friendId, FriendlyMatchAcceptStatus acceptStatus) {
        gameObject.SetActive(true);
        requester = false;
        this.friendId = friendId;
        var userId = PassiveSingleton<LocalPlayerController>.Instance.id;
        if (GenericSingleton<LobbyGUIManager>.Instance.GetEquipMarketItems() == null) {
            OnError(new GameServerError(GameServerError.Defined.NOT_ENOUGH_GOLDS_BUY_ITEM, 0));
            return;
        }
        // A refusing receiver who gets the canceled error just closes, without a message.
        var errorCallback = new ErrorResponse(error => {
            var match = acceptStatus == FriendlyMatchAcceptStatus.Refuse && error == GameServerError.Defined.FRIENDLY_MATCH_CANCELED;
            if (match) {
                Cancel();
            }
            else {
                OnError(error);
            }
        });
        GameServerManager.lobbyServer.FriendlyMatchContact(userId, friendId, acceptStatus, OnMatchContact, errorCallback);
    }
    
    private void OnMatchContact(DateTime readyLimit) {
        // Contact whose deadline has already passed by the server clock cancels instead of
        // starting.
        var match = readyLimit >= SingletonWithoutMono<ServerClock>.Instance.now;
        if (!match) {
            Cancel();
            return;
        }
        this.readyLimit = readyLimit;
        StartCoroutine(CountdownForReady());
    }
    
    public void StartMatch() {
        Cancel();
        GenericSingleton<MatchManager>.Instance.StartFriendlyMatch(friendId, readyLimit, requester);
    }
    
    /// <summary>
    /// Waits one frame, then closes the popup and starts the match.
    /// </summary>
    public IEnumerator CountdownForReady() {
        yield return null;
        StartMatch();
    }
    
    private IEnumerator PresentElapsedTime() {
        state = onWait;
        var elapsedTime = 0;
        while (readyLimit < SingletonWithoutMono<ServerClock>.Instance.now) {
            presentElapsedTime.Invoke(elapsedTime);
            yield return waitASecond;
            elapsedTime++;
        }
    }
    
    private void OnError(GameServerError error) {
        Cancel();
        NotifyError(error);
    }
    
    /// <summary>
    /// Canceled matches get their own message; all other errors go to SearchingOpponentPopup.
    /// </summary>
    public static void NotifyError(GameServerError error) {
        switch (error.type) {
        case GameServerError.Defined.FRIENDLY_MATCH_CANCELED:
            LobbyError.FriendlyMatchCanceled();
            break;
        default:
            SearchingOpponentPopup.NotifyError(error);
            break;
        }
    }
}
