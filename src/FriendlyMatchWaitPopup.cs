/*
 * Runs the waiting popup for a friendly match, reusing the search popup's status, waiting number
 * and callbacks. The requester reports ready, receives a waiting number and goes straight to the
 * duel. The other side reports ready and then polls until an opponent is found. Both paths run a
 * server-clock countdown alongside, which only updates the shown remaining time. Both finish by
 * starting a SpreadColor duel with the friend and loading the game scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FriendlyMatchWaitPopup : SearchingOpponentPopup
{
    public void StartFriendlyMatch(int friendId, DateTime limitTime, bool requester)
    {
        // An already open popup means a match is under way, so a second call is ignored.
        if (this.isActiveAndEnabled)
        {
            return;
        }
        this.Open();
        var myItems = GenericSingleton<LobbyGUIManager>.Instance.GetEquipMarketItems();

        if (requester)
        {
            StartCoroutine(SearchingRequester(myItems, friendId, limitTime));
        }
        else
        {
            StartCoroutine(Searching(myItems, friendId, limitTime));
        }
    }

    IEnumerator SearchingRequester(IList<int> equipItems, int friendId, DateTime limitTime)
    {
        if (status != Status.Idle)
        {
            yield break;
        }
        status = Status.Search;
        StartCoroutine(SingletonWithoutMono<ServerClock>.Instance.Countdown(limitTime, OnCountDown));
        // The requester does not poll: once the waiting number arrives, it starts the duel
        // directly.
        yield return GameServerManager.lobbyServer.FriendlyMatchOk(equipItems, OnReveiceWaitNumber, OnError);
        yield return SingletonWithoutMono<DuelManager>.Instance.StartDuel(waitingNumber, friendId, GameType.SpreadColor, OnError);
        GoToNextScene();
    }

    IEnumerator Searching(IList<int> equipItems, int friendId, DateTime limitTime)
    {
        if (status != Status.Idle)
        {
            yield break;
        }
        status = Status.Search;
        StartCoroutine(SingletonWithoutMono<ServerClock>.Instance.Countdown(limitTime, OnCountDown));
        yield return GameServerManager.lobbyServer.ReadyFriendlyMatch(equipItems, OnReceiveWaitingNumber, OnError);

        // OnOpponentFound sets Match, which ends this loop. While a cancel is pending, the loop
        // keeps waiting without polling.
        while (status == Status.Search || status == Status.Cancel)
        {
            yield return new WaitForSeconds(IXVONOServer.pollingInterval);
            if (status == Status.Search)
            {
                yield return GameServerManager.lobbyServer.WaitFriendlyMatch(waitingNumber, OnOpponentFound, OnError);
            }
        }

        yield return SingletonWithoutMono<DuelManager>.Instance.StartDuel(waitingNumber, friendId, GameType.SpreadColor, OnError);
        GoToNextScene();
    }

    void OnCountDown(TimeSpan remainedTime)
    {
        // Countdown ticks only refresh the remaining seconds. Founded and isAI are passed as
        // false, so a tick never ends the wait.
        OnWait((int)remainedTime.TotalSeconds, false, false);
    }
}
