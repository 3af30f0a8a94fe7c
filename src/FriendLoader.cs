/*
 * Polls the friend list and hands it to Listener components found on eventReceivers. Polling
 * starts once static data is loaded, the SNS session is authenticated, the player is loaded and
 * the side-menu tutorial is finished. After that it repeats at
 * FriendlyMatchReceiver.lookupInterval. Each round tells listeners a load started, reloads friends
 * through the controller, then awaits each listener's OnFinishLoad in order.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class FriendLoader : MonoBehaviour {
    /// <summary>
    /// A listener with isPersistent false is dropped after its first OnFinishLoad.
    /// </summary>
    public interface Listener {
        bool isPersistent { get; }
        void OnStartLoad();
        IEnumerator OnFinishLoad(IList<SnsFriend> friends);
    }
    
    [UnityEngine.Serialization.FormerlySerializedAs("listeners")]
    public GameObject[] eventReceivers;
    private IList<Listener> listeners;
    
    private void Start() {
        GameServerManager.snsServer.onLogout += OnLogout;
        listeners = new List<Listener>(ExtractListeners(eventReceivers));
        StartCoroutine(RefreshFriendInfoAux());
    }
    
    /// <summary>
    /// Game objects without a Listener component are skipped.
    /// </summary>
    private static IEnumerable<Listener> ExtractListeners(IList<GameObject> gameObjects) {
        foreach (var gameObject in gameObjects) {
            var listener = gameObject.GetComponent<Listener>();
            if (listener == null) {
                continue;
            }
            yield return listener;
        }
    }
    
    private void OnDestroy() {
        GameServerManager.snsServer.onLogout -= OnLogout;
    }
    
    /// <summary>
    /// Logout stops polling and pushes the controller's current list to listeners once more without
    /// reloading; polling is not restarted here.
    /// </summary>
    private void OnLogout() {
        StopAllCoroutines();
        OnStartLoad();
        StartCoroutine(OnFinishLoad());
    }
    
    private IEnumerator RefreshFriendInfoAux() {
        yield return LoadServerSideStaticDatas.WaitUntilLoadFinish;
        yield return new WaitUntil(GameServerManager.snsServer.IsAuthenticated);
        yield return new WaitUntil(() => (PassiveSingleton<LocalPlayerController>.Instance.isLoaded == true));
        // Rechecks the tutorial every 60 frames' worth of time until it reaches Finished.
        while ((int) PassiveSingleton<LocalPlayerController>.Instance.tutorialProgress < (int) SideMenuTutorialProgress.Finished) {
            yield return new WaitForSeconds(60 * Time.deltaTime);
        }
        while (true) {
            OnStartLoad();
            yield return StartCoroutine(PassiveSingleton<LocalPlayerController>.Instance.LoadFriends());
            yield return StartCoroutine(OnFinishLoad());
            yield return new WaitForSeconds(FriendlyMatchReceiver.lookupInterval);
        }
    }
    
    private void OnStartLoad() {
        foreach (var listener in listeners) {
            listener.OnStartLoad();
        }
    }
    
    private IEnumerator OnFinishLoad() {
        var friends = GetFriends();
        for (var i = 0; i < listeners.Count; i++) {
            var listener = listeners[i];
            yield return StartCoroutine(listener.OnFinishLoad(friends));
            if (!listener.isPersistent) {
                listeners.RemoveAt(i);
                // Stepping back after removal keeps the next listener from being skipped.
                i--;
            }
        }
    }
    
    private IList<SnsFriend> GetFriends() {
        // Null is passed to listeners when no controller instance exists.
        if (!PassiveSingleton<LocalPlayerController>.hasInstance) {
            return null;
        }
        return LocalPlayer.Lobby.friends;
    }
}
