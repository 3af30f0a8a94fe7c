/*
 * Lists the local player's friends in a wrap-content grid whose item indices run from negative
 * values up to zero. Refresh runs when the friend loader finishes. It reads the lobby friend list,
 * updates the counts, the collect-all button and the give-count label, then sizes the grid and
 * item pool. OnShow and TakeGoldAll reload data from the server behind an input block and then
 * refresh the lobby GUI. The static numFriends is shared by every instance and holds the count
 * from the latest Refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class FriendsListPresenter : MonoBehaviour, FriendLoader.Listener {

	IList<SnsFriend> friends;

    public static int numFriends {
        get;
        private set;
    }

	public PresentRatioValue presentNumFriends;
	public UIWrapContent grid;
	public GameObject childRoot;
	public FriendPresenter template;
    protected PresenterList<FriendPresenter> list = null;

	public UIButton takeGoldAllBtn;
	public UILocalizeWithParam giveGoldCount;

	private void Reset() {
		childRoot = gameObject;
	}
	private void Start() {
		grid.onInitializeItem = OnInitItem;
	}

	public void OnShow() {
		StartCoroutine(RefreshUserData());
	}

	private IEnumerator RefreshUserData() {
		using(var loading = LobbyGUIManager.Instance.BlockInputs()) {
            yield return GameServerManager.snsServer.FriendsLoad();
            yield return LocalPlayerController.Instance.Refresh();
        }

        LobbyGUIManager.Instance.Refresh();
	}

	protected void Refresh() {
		
		if(LocalPlayerController.hasInstance) {
            friends = LocalPlayer.Lobby.friends;
        } else {
            friends = null;
        }

		// A null or empty list shows 0 of 0; otherwise the first number counts only GameFriend
		// entries.
		if(friends.IsNullOrEmpty()) {
			numFriends = 0;
			presentNumFriends.Invoke(0, 0);
		} else {
			numFriends = friends.Count;
			var numGameFriends = CountGameFriend(friends);
			presentNumFriends.Invoke(numGameFriends, numFriends);
		}

		takeGoldAllBtn.isEnabled = isExistTakeGold();
		giveGoldCount.SetParams(LocalPlayerController.hasInstance ? LocalPlayerController.Instance.availableGiveCount : 0, 10);

		UpdateGrid();

		var scrollview = GetComponentInParent<UIScrollView>();
		if(scrollview != null) {
			scrollview.RestrictWithinBounds(true);
		}
	}

	private static int CountGameFriend(IList<SnsFriend> friends) {
		return friends.FindAll(friend => friend is GameFriend).Count;
	}

	protected void UpdateGrid() {
        if(list == null) {
            list = new PresenterList<FriendPresenter>(template, childRoot);
        }

        // Items are indexed 0, -1, -2 and so on, so 5 friends give a range of -4 to 0, and one or
        // zero friends give -1 to 0.
        grid.minIndex = numFriends <= 1 ? -1 : -1 * (numFriends - 1);
        grid.maxIndex = 0;
        // At most 10 pooled items are created, and the wrap content reuses them for longer lists.
        list.Resize(Mathf.Min(numFriends, 10));
    }

	private void OnInitItem(GameObject go, int wrapIndex, int realIndex) {

		if(!go.activeInHierarchy) {
			return;
		}

		var presenter = go.GetComponent<FriendPresenter>();
		// Negates the wrap index back to a list position, e.g. realIndex -3 reads friends[3].
		var index = realIndex * -1;
		presenter.Set(index, friends[index]);
	}

	bool FriendLoader.Listener.isPersistent { get { return true; } }

	void FriendLoader.Listener.OnStartLoad() {
	}

	IEnumerator FriendLoader.Listener.OnFinishLoad(IList<SnsFriend> friends) {
		Refresh();
		yield break;
	}

	public void TakeGoldAll() {
		var friendsList = new List<int>();
		for (var i = 0; i < friends.Count; i++)
		{
			var gameFriend = friends[i] as GameFriend;
			// Collects GameFriend entries with giveGold set and giveYet clear, the same test
			// isExistTakeGold uses to enable the button.
			if(gameFriend != null && gameFriend.giveGold && !gameFriend.giveYet) {
				friendsList.Add(gameFriend.userIdx);
			}
		}

		if(friendsList != null && friendsList.Count > 0) {
			StartCoroutine(TakeGoldAllAux(friendsList));
		}
	}

	private IEnumerator TakeGoldAllAux(List<int> friendsList) {
		using(var loading = LobbyGUIManager.Instance.BlockInputs()) {
			yield return LocalPlayerController.Instance.TakeGoldAll(friendsList);
			yield return LocalPlayerController.Instance.Refresh();

			LobbyGUIManager.Instance.Refresh();

			// OnShow starts a further reload coroutine after this one's server calls finish.
			OnShow();
		}

        LobbyGUIManager.Instance.Refresh();
	}

	private bool isExistTakeGold() {
		
		if(friends == null || friends.Count <= 0) {
			return false;
		}
		
		for(var i = 0; i < friends.Count; i++) {
			var gameFriend = friends[i] as GameFriend;
			if(gameFriend != null && gameFriend.giveGold && !gameFriend.giveYet) {
				return true;
			}
		}

		return false;
	}
}
