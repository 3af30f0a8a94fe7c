/*
 * Reacts when the friend loader finishes by keeping only the GameFriend entries flagged isNew as
 * the list source and opening the attached popup. Notify returns null when there is nothing to
 * show, so a coroutine yielding on it continues at once; otherwise it returns the popup's wait.
 * The list is redrawn each time the object is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(UIPopupBase))]
public class NewFriendNotificationPopup : SimpleListPresenter<SnsFriend, FriendProfile>, FriendLoader.Listener {

    private List<SnsFriend> newFriends = new List<SnsFriend>();

    protected override IList<SnsFriend> source {
        get {
            return newFriends;
        }
    }

    bool FriendLoader.Listener.isPersistent { get { return true; } }

    void FriendLoader.Listener.OnStartLoad() {
    }

    IEnumerator FriendLoader.Listener.OnFinishLoad(IList<SnsFriend> friends) {
        yield return Notify(friends);
    }

    public WaitUntil Notify(IEnumerable<SnsFriend> friends) {

        if(friends == null) {
            return null;
        }

        // Cleared first so friends from an earlier load are not shown again.
        newFriends.Clear();
        newFriends.AddRange(ExtractNewFriends(friends));

        if(newFriends.IsNullOrEmpty()) {
            return null;
        }

        var popup = GetComponent<UIPopupBase>();
        return popup.Open();
    }

    private IEnumerable<SnsFriend> ExtractNewFriends(IEnumerable<SnsFriend> friends) {

        foreach(var friend in friends) {
            var gameFriend = friend as GameFriend;
            if(gameFriend == null) {
                continue;
            }

            if(!gameFriend.isNew) {
                continue;
            }

            yield return friend;
        }
    }

    private void OnEnable() {
        Refresh();    
    }
}
