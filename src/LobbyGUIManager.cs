/*
 * Lobby-wide singleton that holds the lobby's popups and routes notifications, sounds and chest
 * opening through them. Awake resets the object pool, initializes language selection and
 * subscribes to login and logout on the SNS server; OnDestroy removes the same handlers so a
 * destroyed manager is not called. Login triggers Refresh, which broadcasts a Refresh message into
 * each child hierarchy and clears the local player's backup data; logout loads the intro scene.
 * Chest opening runs as a coroutine that blocks input while server calls run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LobbyGUIManager : GenericSingleton<LobbyGUIManager>
{
	public GameObject inputBlocker;

	public RewardPopup rewardPopup;

	public PlayerLevelUpPopup levelupPopup;

	public MarketItemListPresenter marketItemList;

	public QuitPopup quitPopup;

	public NoticePopup noticePopup;

	public EnoughGoldPopup enoughGoldPopup;

	public InviteSuccessPopup inviteSuccessPopup;

	public SurveyPopup surveyPopup;

	public NicknamePopup nicknamePopup;

	/// <summary>
	/// PurchaseNotification passes the product name as argument {0} and the amount as {1}.
	/// </summary>
	private const string PurchaseNotificationMessageKey = "{1} of {0} purchased";

	/// <summary>
	/// Starts as an empty delegate, so it can be invoked without a null check.
	/// </summary>
	public System.Action RefreshTop = delegate
	{
	};

	private void Awake()
	{
		ObjectPoolManager.Reset();
		LanguageSelector.Init();
		GameServerManager.snsServer.onLogin += Refresh;
		GameServerManager.snsServer.onLogout += MovePreviousScene;
	}

	private void OnDestroy()
	{
		GameServerManager.snsServer.onLogin -= Refresh;
		GameServerManager.snsServer.onLogout -= MovePreviousScene;
	}

	private void MovePreviousScene()
	{
		SceneManager.LoadScene("IntroScene");
	}

	public void Refresh()
	{
		// Only direct children and their descendants get the message, not the manager's own
		// object; children with no Refresh receiver are ignored.
		foreach (Transform item in base.transform)
		{
			item.BroadcastMessage("Refresh", SendMessageOptions.DontRequireReceiver);
		}
		PassiveSingleton<LocalPlayerController>.Instance.BackupDataClear();
	}

	public DisposableGameObject BlockInputs()
	{
		return DisposableGameObject.Activate(inputBlocker);
	}

	public void PopupNotification(string message, params object[] args)
	{
		NotificationPopup.Popup(message, args);
	}

	public void PopupNotification(string message, System.Action callback, params object[] args)
	{
		NotificationPopup.Handle handle = NotificationPopup.Popup(message, args);
		handle.AddCallback(callback);
	}

	public void PurchaseNotification(string localizedProductName, int amount)
	{
		NotificationPopup.Popup(PurchaseNotificationMessageKey, localizedProductName, amount);
	}

	public IList<int> GetEquipMarketItems()
	{
		return marketItemList.GetEquipItems();
	}

	public Coroutine OpenChest(string chestId, int requireGems)
	{
		return StartCoroutine(OpenChestAux(chestId, requireGems));
	}

	public IEnumerator OpenChestAux(string chestId, int requireGems)
	{
		ChestInfo targetChest = PassiveSingleton<LocalPlayerController>.Instance.FindChest(chestId);
		if (targetChest == null)
		{
			yield break;
		}
		// Tutorial step-one chests skip the gem check; for any other chest, 5 gems against
		// requireGems 10 shows the not-enough-gems popup and stops.
		if (targetChest.type != ChestType.Tutorial_Step1 && LocalPlayer.Lobby.gems < requireGems)
		{
			LobbyError.NotEnoughGems();
			yield break;
		}
		OpenChestResult result = null;
		// Disposing the handle at the end of the using block ends the input block once the server
		// request finishes.
		using (BlockInputs())
		{
			yield return PassiveSingleton<LocalPlayerController>.Instance.OpenChest(chestId, requireGems, delegate(OpenChestResult out_result)
			{
				result = out_result;
			});
		}
		// Null means the callback never delivered a result, so no rewards are shown and no refresh
		// happens.
		if (result == null)
		{
			yield break;
		}
		// Rewards are shown with input unblocked; player data is then reloaded under a new block
		// before the GUI refresh.
		yield return rewardPopup.ShowRewards(targetChest.type, result);
		using (BlockInputs())
		{
			yield return PassiveSingleton<LocalPlayerController>.Instance.Refresh();
		}
		Refresh();
	}

	public void PlaySwipeSound()
	{
		GenericSingleton<SoundManager>.Instance.PlaySoundEffect(StaticData.SoundArchive.Instance.lobbySwipe, true);
	}

	public void PlayClangorSound()
	{
		GenericSingleton<SoundManager>.Instance.PlaySoundEffect(StaticData.SoundArchive.Instance.clangor, true);
	}
}
