/*
 * Polls the lobby server for friendly-match challenges once friends have loaded. Each OnFinishLoad
 * restarts a single polling coroutine, which first waits for the local player to load and the SNS
 * login to finish. The loop then looks up a challenge, waits until no match is in progress, passes
 * any challenge to MatchManager and sleeps for the server-given interval. A null lookup result
 * falls back to no challenge with a 60-second wait, and any server error stops the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendlyMatchReceiver : MonoBehaviour, FriendLoader.Listener {

    #region FriendLoader.Listener

    public static int lookupInterval = 2;

    bool FriendLoader.Listener.isPersistent { get { return false; } }

    void FriendLoader.Listener.OnStartLoad(){}

    IEnumerator FriendLoader.Listener.OnFinishLoad(IList<SnsFriend> friends) {
        // Stopping first keeps only one polling loop alive when friends load again.
        StopAllCoroutines();
        StartCoroutine(CheckChallenge(friends));
        yield break;
    }

    IEnumerator CheckChallenge(IList<SnsFriend> friends) {
        yield return new WaitUntil(()=>PassiveSingleton<LocalPlayerController>.hasInstance && PassiveSingleton<LocalPlayerController>.Instance.isLoaded);
        yield return new WaitUntil(GameServerManager.snsServer.IsAuthenticated);

        LookupFriendlyMatchResult result = null;
        while (true) {
            yield return GameServerManager.lobbyServer.LookupFriendlyMatch(out_result => result = out_result ?? defaultResult, OnError);

            yield return new WaitWhile(() => MatchManager.Instance.isInProgress);

            if (result.challenge != null)
                yield return MatchManager.Instance.OnReceiveChallenge(result.challenge);

            // The latest interval is also published through the static lookupInterval.
            lookupInterval = result.nextWaitingSeconds;
            yield return new WaitForSeconds(result.nextWaitingSeconds);
        }
    }

    private void OnError(GameServerError error) {
        StopAllCoroutines();
    }

    #endregion FriendLoader.Listener

    class NoChallengeAnd1Minute : LookupFriendlyMatchResult {
        public FriendlyMatchChallenge challenge { get { return null; } }
        public int nextWaitingSeconds { get { return 1 * 60; } }
    }

    private static readonly LookupFriendlyMatchResult defaultResult = new NoChallengeAnd1Minute();
}
