/*
 * Static helpers that report lobby failures as notification popups, many of them paired with a
 * failure sound. Most helpers pass a message key to LobbyGUIManager's PopupNotification. Purchase,
 * chest, match and similar failures play the purchase-fail clip, and a failed card level-up plays
 * its own clip. Server errors shown in the lobby scene reload that scene through the popup's
 * callback; in other scenes they only show the popup. Missing user data goes through
 * NotificationPopup.PopupAndQuit instead of the lobby manager.
 */
using UnityEngine.SceneManagement;

public static class LobbyError
{
	/// <summary>
	/// Computed once by Localization.Get during static initialization, so later language changes
	/// are not reflected in this value.
	/// </summary>
	public static readonly string needLoginMessage = Localization.Get("Need login");

	public static readonly string sendKakaotalkMessage = "Will send kakaotalk message";

	public static void ErrorFromServer(GameServerError error)
	{
		// In the lobby scene the popup callback reloads the scene, which resets the lobby after a
		// server error; elsewhere the popup has no callback.
		if (SceneManager.GetActiveScene().name == "LobbyScene")
		{
			GenericSingleton<LobbyGUIManager>.Instance.PopupNotification(error.ToString(), delegate
			{
				SceneManager.LoadScene("LobbyScene");
			});
		}
		else
		{
			GenericSingleton<LobbyGUIManager>.Instance.PopupNotification(error.ToString());
		}
	}

	public static void CannotReceiveUserData()
	{
		NotificationPopup.PopupAndQuit("CANNOT_RECEIVE_USER_DATA");
	}

	public static void NotEnoughGolds()
	{
		GenericSingleton<LobbyGUIManager>.Instance.PopupNotification("NOT_ENOUGH_GOLDS");
		PlayPurchaseFailSound();
	}

	public static void NotEnoughGoldsBuyItem()
	{
		NotEnoughGoldsBuyItem(null);
	}

	public static void NotEnoughGoldsBuyItem(System.Action callback)
	{
		GenericSingleton<LobbyGUIManager>.Instance.PopupNotification("NOT_ENOUGH_GOLDS_BUY_ITEM", callback);
		PlayPurchaseFailSound();
	}

	public static void NotEnoughtGoldsBuyGems(int totalPrice, System.Action<bool> callback)
	{
		// Unlike the other helpers, this uses the dedicated gold popup, handing it the total price
		// and the result callback, and plays no sound here.
		GenericSingleton<LobbyGUIManager>.Instance.enoughGoldPopup.SetPopup(totalPrice, callback);
	}

	public static void NotEnoughGems()
	{
		GenericSingleton<LobbyGUIManager>.Instance.PopupNotification("NOT_ENOUGH_GEMS");
		PlayPurchaseFailSound();
	}

	public static void NotEnoughCards()
	{
		GenericSingleton<LobbyGUIManager>.Instance.PopupNotification("NOT_ENOUGH_CARDS");
		PlayPurchaseFailSound();
	}

	public static void HasNoEquipableItems()
	{
		GenericSingleton<LobbyGUIManager>.Instance.PopupNotification("NO_EQUIPABLE_ITEMS");
	}

	public static void CardLevelupFailed()
	{
		GenericSingleton<LobbyGUIManager>.Instance.PopupNotification("LEVELUP_FAILED");
		PlayLevelupFailSound();
	}

	public static void PurchaseFailed()
	{
		GenericSingleton<LobbyGUIManager>.Instance.PopupNotification("PURCHASE_FAILED");
		PlayPurchaseFailSound();
	}

	public static void FailedToOpenChest()
	{
		GenericSingleton<LobbyGUIManager>.Instance.PopupNotification("FAILED_TO_OPEN_CHEST");
		PlayPurchaseFailSound();
	}

	public static void DuplicatedSlot()
	{
		GenericSingleton<LobbyGUIManager>.Instance.PopupNotification("DUPLICATED_SLOT");
		PlayPurchaseFailSound();
	}

	public static void CancelFailed()
	{
		GenericSingleton<LobbyGUIManager>.Instance.PopupNotification("CANCEL_FAILED");
		PlayPurchaseFailSound();
	}

	public static void DealIsOver()
	{
		GenericSingleton<LobbyGUIManager>.Instance.PopupNotification("DEAL_IS_OVER");
		PlayPurchaseFailSound();
	}

	public static void AnotherRequestAlreadyExist()
	{
		GenericSingleton<LobbyGUIManager>.Instance.PopupNotification("ANOTHER_REQUEST_ALREADY_EXIST");
	}

	public static void FriendlyMatchCanceled()
	{
		GenericSingleton<LobbyGUIManager>.Instance.PopupNotification("FRIENDLY_MATCH_CANCELED");
		PlayPurchaseFailSound();
	}

	public static void CannotFindOpponent()
	{
		GenericSingleton<LobbyGUIManager>.Instance.PopupNotification("CANNOT_FIND_OPPONENT");
		PlayPurchaseFailSound();
	}

	public static void CannotRequestCard()
	{
		GenericSingleton<LobbyGUIManager>.Instance.PopupNotification("CANNOT_REQUEST_CARD");
	}

	private static void PlayPurchaseFailSound()
	{
		GenericSingleton<SoundManager>.Instance.PlaySoundEffect(StaticData.SoundArchive.Instance.purchaseFail, true);
	}

	private static void PlayLevelupFailSound()
	{
		GenericSingleton<SoundManager>.Instance.PlaySoundEffect(StaticData.SoundArchive.Instance.cardLevelupFail, true);
	}
}
