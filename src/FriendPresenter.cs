/*
 * Fills one row of the friends list from an SnsFriend and handles the row's buttons. Every friend
 * gets a nickname and profile image. Game friends also show level, trophies, online state and gold
 * button states. Give and take gold each run a server call with lobby input blocked, redraw the
 * row and refresh the player and lobby. ShowProfile requests another user's profile into
 * profilePopup.
 */
using System.Collections;

using UnityEngine;

public class FriendPresenter : SimpleListElementPresenter<SnsFriend> {
    public PresentIntValue presentBackground;
    public PresentStringValue presentProfileImage;
    public PresentStringValue presentNickname;
    
    public ToggleEvent onMessageAllowed;
    
    public ToggleEvent onGameFriend;
    public PresentIntValue presentLevel;
    public PresentIntValue presentTrophies;
    public ToggleEvent presentOnline;
    public UIButton giveGoleButton;
    public UIButton takeGoldButton;
    public UIButton challengeButton;
    
    public ProfilePopup profilePopup;
    
    /// <summary>
    /// Shared across rows, created from OnError on the first profile request and reused afterward.
    /// </summary>
    private static ErrorResponse errorResponse;
    private SnsFriend friend;

    private void Awake() {
        EventDelegate.Add(giveGoleButton.onClick, GiveGold);
        EventDelegate.Add(takeGoldButton.onClick, TakeGold);
        EventDelegate.Add(challengeButton.onClick, SendChallenge);
    }
    
    public override void Set(int index, SnsFriend friend) {
        this.friend = friend;
        var backgroundType = GetBackgroundType(index);
        
        presentBackground.Invoke(backgroundType);
        var gameFriend = friend as GameFriend;
        var isGameFriend = (gameFriend != null);
        onGameFriend.Invoke(isGameFriend);
        if (isGameFriend) {
            PresentGameData(gameFriend);
        }
        PresentProfile(friend);
    }
    
    /// <summary>
    /// Row background is 0 for the first row, 2 for the last, 1 otherwise, e.g. with numFriends 5
    /// index 4 gives 2.
    /// </summary>
    private static int GetBackgroundType(int index) {
        if (index <= 0) {
            return 0;
        }
        if (index + 1 >= FriendsListPresenter.numFriends) {
            return 2;
        }
        return 1;
    }
    
    private void PresentGameData(GameFriend friend) {
        if (friend == null) {
            return;
        }
        // presenter pattern
        presentLevel.Invoke(friend.level);
        presentTrophies.Invoke(friend.trophies);
        presentOnline.Invoke(friend.isOnline);
        // Give is disabled once this friend got a donation; take is shown only if the friend gave
        // gold and disabled once giveYet is set.
        giveGoleButton.isEnabled = !friend.goldDonation;
        takeGoldButton.gameObject.SetActive(friend.giveGold);
        takeGoldButton.isEnabled = !friend.giveYet;
    }
    
    private void PresentProfile(SnsFriend friend) {
        presentNickname.Invoke(friend.nickname);
        presentProfileImage.Invoke(friend.profileImageUrl);
    }
    
    public void SendChallenge() {
        if (friend == null) {
            return;
        }
        GenericSingleton<MatchManager>.Instance.SendChallenge(friend);
    }
    
    public void GiveGold() {
        var gameFriend = friend as GameFriend;
        if (gameFriend == null) {
            return;
        }
        if (gameFriend.goldDonation) {
            return;
        }
        // Giving also needs at least one give left for the local player.
        if (PassiveSingleton<LocalPlayerController>.Instance.availableGiveCount <= 0) {
            return;
        }
        StartCoroutine(GiveGoldAux(gameFriend));
    }
    
    private IEnumerator GiveGoldAux(GameFriend gameFriend) {
        // PresentGameData after the call redraws the buttons from the friend's updated fields
        // while input stays blocked.
        using (GenericSingleton<LobbyGUIManager>.Instance.BlockInputs()) {
            yield return PassiveSingleton<LocalPlayerController>.Instance.GiveGold(gameFriend);
            PresentGameData(gameFriend);
            yield return PassiveSingleton<LocalPlayerController>.Instance.Refresh();
            GenericSingleton<LobbyGUIManager>.Instance.Refresh();
        }
        GenericSingleton<LobbyGUIManager>.Instance.Refresh();
    }
    
    public void TakeGold() {
        var gameFriend = friend as GameFriend;
        if (gameFriend == null) {
            return;
        }
        // Taking needs gold offered by the friend and not yet taken.
        if (!gameFriend.giveGold) {
            return;
        }
        if (gameFriend.giveYet) {
            return;
        }
        StartCoroutine(TakeGoldAux(gameFriend));
    }
    
    private IEnumerator TakeGoldAux(GameFriend gameFriend) {
        using (GenericSingleton<LobbyGUIManager>.Instance.BlockInputs()) {
            yield return PassiveSingleton<LocalPlayerController>.Instance.TakeGold(gameFriend);
            PresentGameData(gameFriend);
            yield return PassiveSingleton<LocalPlayerController>.Instance.Refresh();
            GenericSingleton<LobbyGUIManager>.Instance.Refresh();
        }
        GenericSingleton<LobbyGUIManager>.Instance.Refresh();
    }

    public void ShowProfile() {
        // A request goes out only for a friend found by snsId in the controller's list and with a
        // positive userIdx.
        var gameFriend = PassiveSingleton<LocalPlayerController>.Instance.friends.Find(d => d.snsId == friend.snsId);

        if (gameFriend != null && friend.userIdx > 0) {
            StartCoroutine(OtherUserProfileLoad(friend.userIdx));
        }
    }

    private IEnumerator OtherUserProfileLoad(int userId) {
        using(GenericSingleton<LobbyGUIManager>.Instance.BlockInputs()) {
            GameServerManager.lobbyServer.RequestProfile(userId, profilePopup.ProfileLoadSuccess, errorResponse ?? (errorResponse = OnError));
        }
        yield return null;
    }

    /// <summary>
    /// Server errors from the profile request go to the lobby's error handling.
    /// </summary>
    public static void OnError(GameServerError error) {
        LobbyError.ErrorFromServer(error);
    }
}
