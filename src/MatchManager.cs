/*
 * Routes lobby requests to start matches through a set of popups and refuses a new request while
 * any of those popups is on screen. An online game first asks the lobby server about a ranking
 * reward. A reward sends the player to the ranking view instead of matching. Otherwise a full
 * chest-slot count asks for confirmation before the normal match popup starts. Friendly
 * challenges, sent or received, run as coroutines: they show the betting or accept popup, pass its
 * result to the friendly match popup, then wait until every popup has closed. On quit, a friend id
 * left under a PlayerPrefs key triggers a cancel request, and the key is deleted once the server
 * confirms.
 */
using System;
using System.Collections;
using UnityEngine;
using StaticData;

public class MatchManager : GenericSingleton<MatchManager>
{
    public SearchingOpponentPopup normalMatch;
    public FriendlyMatchWaitPopup waitForFriendlyMatch;
    public FriendlyMatchPopup friendlyMatch;
    //친선 경기 배팅 팝업
    public BettingPopup bettingPopup;
    //친선 경기 수락 팝업
    public FriendlyMatchAcceptPopup acceptPopup;
    //매칭 중에 랭킹 보사금이 도착하면 랭킹으로 포지션 이동 어새서블쪽에서 스크롤뷰를 가져와야하기때문에 스크롤뷰 포커스를 가져온다.
    public ScrollViewFocuser rankFocus;
    /// <summary>
    /// True while any of the five popups is active and enabled; every entry point except
    /// StartFriendlyMatch checks it, so only one match flow runs at a time.
    /// </summary>
    public bool isInProgress
    {
        get
        {
            return normalMatch.isActiveAndEnabled ||
                   waitForFriendlyMatch.isActiveAndEnabled ||
                   friendlyMatch.isActiveAndEnabled ||
                   bettingPopup.isActiveAndEnabled ||
                   acceptPopup.isActiveAndEnabled;
        }
    }

    /// <summary>
    /// Builds a new WaitUntil on each read, so each coroutine that yields it polls isInProgress
    /// until every popup has closed.
    /// </summary>
    CustomYieldInstruction waitUntilFinish { get { return new WaitUntil(() => !isInProgress); } }
    

    public void StartSingleGame()
    {
        if (isInProgress)
        {
            return;
        }

        // Single game passes true here, while both online paths pass false.
        normalMatch.StartGame(true);
    }

    public void PracticeGame()
    {
        if (isInProgress)
        {
            return;
        }

        // The single-play flag is set on the server manager before the duel manager starts
        // practice.
        GameServerManager.singlePlayMode = true;
        DuelManager.Instance.StartPractice();
    }

    public void StartOnlineGame()
    {
        // No isInProgress check happens here; StartOnlineGameAux makes it only after the server
        // answers the reward check.
        StartCoroutine(RankingRewardCheck());
    }

    public System.Collections.IEnumerator RankingRewardCheck()
    {
        yield return GameServerManager.lobbyServer.RankingRewardCheck(
        (int result) =>
        {
            // A result of 1 shows the GOTO_RANKING_REWARD notice, whose callback moves the rank
            // scroll view focus, and no match starts; any other result continues to the match.
            if (result == 1)
            {
                var temp = NotificationPopup.Popup("GOTO_RANKING_REWARD");
                temp.AddCallback(rankFocus.OnButtonClicked);
            }
            else
            {
                StartOnlineGameAux();
            }
        }, OnError);
    }

    protected void OnError(GameServerError error)
    {
        LobbyError.ErrorFromServer(error);
    }

    public void StartOnlineGameAux()
    {
        if (isInProgress)
        {
            return;
        }

        // Counts non-null entries in the reward chest list; four or more filled slots require a
        // confirm dialog before matching.
        int slotCount = 0;
        foreach (var rewardChest in LocalPlayer.Lobby.rewardChests)
        {
            if (rewardChest != null)
            {
                slotCount++;
            }
        }

        if (slotCount >= 4)
        {
            var handle = NotificationPopup.Confirm("CHEST_SLOT_FULL");
            handle.AddCallback(() =>
            {
                // The match starts only when the dialog was not canceled, and it goes through
                // StartGame, which waits one frame first.
                StartCoroutine(StartGame(!handle.isCanceled));
            });
        }
        else
        {
            normalMatch.StartGame(false);
        }
    }

    public IEnumerator StartGame(bool isStart)
    {
        yield return null;

        if (isStart)
        {
            normalMatch.StartGame(false);
        }
    }

    public Coroutine SendChallenge(SnsFriend opponent)
    {
        if (opponent == null)
        {
            return null;
        }

        if (isInProgress)
        {
            return null;
        }
        return StartCoroutine(SendChallengeAux(opponent));
    }

    private IEnumerator SendChallengeAux(SnsFriend opponent)
    {
        // Waits for the betting popup to finish; canceling ends the challenge before any request
        // is made.
        yield return bettingPopup.Open();

        if (bettingPopup.isCanceled)
        {
            yield break;
        }

        friendlyMatch.Challenge(opponent, bettingPopup.stake);

        // Keeps the returned Coroutine alive until every match popup has closed, so callers can
        // yield on the whole flow.
        yield return waitUntilFinish;
    }

    public Coroutine OnReceiveChallenge(FriendlyMatchChallenge challenge)
    {
        if (challenge == null)
        {
            return null;
        }

        if (isInProgress)
        {
            return null;
        }

        return StartCoroutine(OnReceiveChallengeAux(challenge));
    }

    private IEnumerator OnReceiveChallengeAux(FriendlyMatchChallenge challenge)
    {
        // Falls back to the id's digits when the inviter is not in the local friend list.
        string friendNickname = GetInviterNickname(challenge.idx);

        yield return acceptPopup.Ask(friendNickname, challenge.bet);
        // The popup's answer is passed on whatever it is, so a refusal also goes through Accept.
        friendlyMatch.Accept(challenge.idx, acceptPopup.answer);

        yield return waitUntilFinish;
    }

    private static string GetInviterNickname(int inviterSnsId)
    {
        SnsFriend result = PassiveSingleton<LocalPlayerController>.Instance.friends.Find(
            data => data.userIdx == inviterSnsId);

        if (result == null)
        {
            return inviterSnsId.ToString();
        }
        else
        {
            return result.nickname;
        }
    }

    public void StartFriendlyMatch(int friendId, DateTime readyLimit, bool requester)
    {
        GenericSingleton<SoundManager>.Instance.PlaySoundEffect(StaticData.SoundArchive.Instance.openPopup, true);
        waitForFriendlyMatch.StartFriendlyMatch(friendId, readyLimit, requester);
    }

    void OnApplicationQuit()
    {
        // A value of 0 or a missing key means no friendly wait is pending; the key is deleted only
        // when the cancel result is true, and no error callback is given.
        const string friendlyMatchWaitKey = "FRIENDLY_MATCH_WAIT";
        int unfinishedFriendId = PlayerPrefs.GetInt(friendlyMatchWaitKey, 0);
        if (unfinishedFriendId > 0)
        {
            GameServerManager.lobbyServer.FriendlyMatchCancel(
                unfinishedFriendId, (bool result) =>
                {
                    if (result)
                    {
                        PlayerPrefs.DeleteKey(friendlyMatchWaitKey);
                    }
                }, null);
        }
    }
}
