/*
 * Wraps PlayerPrefs as the device-local store for settings, login details, a pending purchase
 * marker, per-item auto-purchase flags and ad-network quotas. Most setters write and then call
 * PlayerPrefs.Save at once, and some also pass the change on to SoundManager or to notifications.
 * The ad methods work as a group: SetAdsRate stores a refill amount per network, and GetAdsType
 * picks a network with a positive remaining count, refilling from the stored amounts when none
 * remain. AdsCountDecrease spends one count after an ad is used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalPropertyManager
{
	/// <summary>
	/// These strings are the stored PlayerPrefs keys. Changing one makes values already saved on
	/// existing installs unreachable.
	/// </summary>
	private const string BGM = "BGM";
	private const string EFFECT = "EFFECT";
	private const string PUSH = "PUSH";
	private const string MESSAGE = "MESSAGE";
	private const string NICKNAME_HIDE = "NICKNAME_HIDE";
	private const string LAST_LOGIN_ID = "LastLoginID";
	private const string LOGIN_TYPE = "LoginType";
	private const string LANGUAGE = "CurrentLanguage";
	private const string KAKAO_LINK = "KAKAO_LINK";

	private const string ADS_UNITY_COUNT = "ADS_UNITY_COUNT";
	private const string ADS_UNITY_MAX_COUNT = "ADS_UNITY_MAX_COUNT";
	private const string ADS_TAPJOY_COUNT = "ADS_TAPJOY_COUNT";
	private const string ADS_TAPJOY_MAX_COUNT = "ADS_TAPJOY_MAX_COUNT";
	private const string ADS_ADMOB_COUNT = "ADS_ADMOB_COUNT";
	private const string ADS_ADMOB_MAX_COUNT = "ADS_ADMOB_MAX_COUNT";

	private const string ADS_MARKET_MAX_COUNT = "ADS_MARKET_MAX_COUNT";
	private const string ADS_CHEST_MAX_COUNT = "ADS_CHEST_MAX_COUNT";
	private const string ADS_TROPHY_MAX_COUNT = "ADS_TROPHY_MAX_COUNT";

	private const string PURCHASE_TRANSACTION = "PURCHASE_TRANSACTION";

	private const string AUTO_PURCHASE = "AutoPurchase";

	public static void RemoveAllDatas()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}

	public static void RemoveData(string key)
	{
		PlayerPrefs.DeleteKey(key);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Stores one product id as the in-flight purchase, and a new call overwrites it. Both
	/// CancelPurchase and SuccessPurchase delete it, so GetPurchaseTransaction returns an empty
	/// string once the purchase is settled.
	/// </summary>
	public static void SetPurchaseTransaction(string productId)
	{
		PlayerPrefs.SetString(PURCHASE_TRANSACTION, productId);
		PlayerPrefs.Save();
	}

	public static string GetPurchaseTransaction()
	{
		return PlayerPrefs.GetString(PURCHASE_TRANSACTION, string.Empty);
	}

	public static void CancelPurchase()
	{
		PlayerPrefs.DeleteKey(PURCHASE_TRANSACTION);
		PlayerPrefs.Save();
	}

	public static void SuccessPurchase()
	{
		PlayerPrefs.DeleteKey(PURCHASE_TRANSACTION);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The bool stored under BGM is isMute, with 1 meaning muted. IsMuteBgmSound reads it back with
	/// a default of 0, so a fresh install is unmuted. The same value is passed straight to the
	/// sound group.
	/// </summary>
	public static void SetMusicBgmOn(bool isMute)
	{
		int value = Convert.ToInt32(isMute);
		PlayerPrefs.SetInt(BGM, value);
		PlayerPrefs.Save();

		SoundManager.Instance.SetGroupMute(SoundType.BGM, isMute);
	}

	public static bool IsMuteBgmSound()
	{
		int value = PlayerPrefs.GetInt(BGM, 0);
		return Convert.ToBoolean(value);
	}

	public static void SetMusicEffectOn(bool isMute)
	{
		int value = Convert.ToInt32(isMute);
		PlayerPrefs.SetInt(EFFECT, value);
		PlayerPrefs.Save();
		SoundManager.Instance.SetGroupMute(SoundType.EFFECT, isMute);
	}

	public static bool IsMuteEffectSound()
	{
		int value = PlayerPrefs.GetInt(EFFECT, 0);
		return Convert.ToBoolean(value);
	}

	public static void SetPushMessageOn(bool isOn)
	{
		// Scheduled notifications are cancelled only when turning push off. Push defaults to on
		// (1) in IsAvailablePushMsg, and ChestPushRefesh runs after the new value is saved.
		if (isOn == false)
			LocalNotification.Android.Manager.CancelAll();
		
		int value = Convert.ToInt32(isOn);
		PlayerPrefs.SetInt(PUSH, value);
		PlayerPrefs.Save();

		PassiveSingleton<LocalPlayerController>.Instance.ChestPushRefesh();
	}

	public static void SetNicknameHideOn(bool isOn)
	{
		int value = Convert.ToInt32(isOn);
		PlayerPrefs.SetInt(NICKNAME_HIDE, value);
		PlayerPrefs.Save();
	}

	public static bool IsAvailablePushMsg()
	{
		int value = PlayerPrefs.GetInt(PUSH, 1);
		return Convert.ToBoolean(value);
	}

	public static bool IsAvailableNicknameHide()
	{
		int value = PlayerPrefs.GetInt(NICKNAME_HIDE, 0);
		return Convert.ToBoolean(value);
	}

	public static bool IsAvailableKakaoMsg()
	{
		return GameServerManager.snsServer.hasMessageBlocked ? false : true;
	}

	/// <summary>
	/// Null or empty clears the stored id. "Guest" leaves any earlier id in place, so the last
	/// non-guest login survives a guest session.
	/// </summary>
	public static void SetLastLoginId(string id)
	{
		if (string.IsNullOrEmpty(id))
		{
			PlayerPrefs.DeleteKey(LAST_LOGIN_ID);
		}
		else if (id != "Guest")
		{
			PlayerPrefs.SetString(LAST_LOGIN_ID, id);
		}

		PlayerPrefs.Save();
	}

	public static string GetLastLoginId()
	{
		return PlayerPrefs.GetString(LAST_LOGIN_ID, null);
	}

	public static void SetLoginType( LOGIN_TYPE loginType )
	{
		PlayerPrefs.SetInt(LocalPropertyManager.LOGIN_TYPE, (int)loginType);
		PlayerPrefs.Save();
	}

	public static LOGIN_TYPE GetLoginType()
	{
		// Reads -1, which is NONE, when never set.
		return (LOGIN_TYPE)PlayerPrefs.GetInt( LocalPropertyManager.LOGIN_TYPE, -1 );
	}

	public static void SetKakaoLink(bool isLink)
	{
		PlayerPrefs.SetInt(KAKAO_LINK, (isLink == true) ? 1 : 0);
		PlayerPrefs.Save();
	}

	public static int GetKakaoLink()
	{
		return PlayerPrefs.GetInt(KAKAO_LINK, 0);
	}

	/// <summary>
	/// The getter passes no default, so a missing key reads as an empty string.
	/// </summary>
	public static string notificationToken
	{
		get { return PlayerPrefs.GetString(notificationTokenKey); }
		set
		{
			PlayerPrefs.SetString(notificationTokenKey, value);
			PlayerPrefs.Save();
		}
	}

	public static SystemLanguage GetCurrentLanguage()
	{
		int language = PlayerPrefs.GetInt(LANGUAGE, (int)Application.systemLanguage);
		return (SystemLanguage)language;
	}

	public static void SetCurrentLanguage(SystemLanguage language)
	{
		PlayerPrefs.SetInt(LANGUAGE, (int)language);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The id is appended to the key, so id 7 uses "AutoPurchase7". Ids never set read as false.
	/// </summary>
	public static bool GetAutoPurchase(int id)
	{
		int value = PlayerPrefs.GetInt(AUTO_PURCHASE + id, 0);
		return value == 0 ? false : true;
	}

	public static void SetAutoPurchase(int id, bool enable)
	{
		int value = (enable == false) ? 0 : 1;
		PlayerPrefs.SetInt(AUTO_PURCHASE + id, value);
		PlayerPrefs.Save();
	}

	private const string notificationTokenKey = "NotificationToken";
	private const string nicknameKey = "NICKNAME";

	public static string nickname
	{
		get { return PlayerPrefs.GetString(nicknameKey, string.Empty); }
		set
		{
			PlayerPrefs.SetString(nicknameKey, value);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Lists shorter than three are ignored, and entries after index 2 are unused. Indexes 0, 1 and
	/// 2 set the refill amounts that ResetAdsCount adds for UNITY_ADS, TAPJOY and ADMOB. These
	/// writes are not followed by Save.
	/// </summary>
	public static void SetAdsRate( List<int> adCounts )
	{
		if (adCounts.Count < 3)
			return;
		
		PlayerPrefs.SetInt(ADS_UNITY_MAX_COUNT, adCounts[0]);
		PlayerPrefs.SetInt(ADS_TAPJOY_MAX_COUNT, adCounts[1]);
		PlayerPrefs.SetInt(ADS_ADMOB_MAX_COUNT, adCounts[2]);
	}

	public static void SetAdsMaxCount(List<int> adCounts)
	{
		if (adCounts.Count < 3)
			return;

		PlayerPrefs.SetInt(ADS_MARKET_MAX_COUNT, adCounts[0]);
		PlayerPrefs.SetInt(ADS_CHEST_MAX_COUNT, adCounts[1]);
		PlayerPrefs.SetInt(ADS_TROPHY_MAX_COUNT, adCounts[2]);
	}

	/// <summary>
	/// Maximums never stored default to 5, 5 and 10, and any other reward type gets 0.
	/// </summary>
	public static int GetAdsMaxCount( ADS_REWARD_TYPE type )
	{
		switch (type) 
		{
		case ADS_REWARD_TYPE.MARKET:
			return PlayerPrefs.GetInt(ADS_MARKET_MAX_COUNT, 5);
		case ADS_REWARD_TYPE.CHEST:
			return PlayerPrefs.GetInt(ADS_CHEST_MAX_COUNT, 5);
		case ADS_REWARD_TYPE.TROPHY:
			return PlayerPrefs.GetInt(ADS_TROPHY_MAX_COUNT, 10);
		}

		return 0;
	}

	/// <summary>
	/// Each network with a positive remaining count has an equal chance, however large its count.
	/// Example: counts 0, 2 and 1 give a list of TAPJOY and ADMOB, each picked half the time. When
	/// the sum is zero or less, the counts are refilled and the pick is Random.Range(0, 3), a value
	/// from 0 to 2, with no check of the counts.
	/// </summary>
	public static ADS_TYPE GetAdsType()
	{
		int nCnt = PlayerPrefs.GetInt(ADS_UNITY_COUNT, 0);
		int tCnt = PlayerPrefs.GetInt(ADS_TAPJOY_COUNT, 0);
		int aCnt = PlayerPrefs.GetInt(ADS_ADMOB_COUNT, 0);

		if ((nCnt+tCnt+aCnt) <= 0)
		{
			ResetAdsCount();
			return (ADS_TYPE)UnityEngine.Random.Range(0, 3);	
		}

		List<ADS_TYPE> typeList = new List<ADS_TYPE>();

		if (nCnt > 0)
			typeList.Add(ADS_TYPE.UNITY_ADS);

		if (tCnt > 0)
			typeList.Add(ADS_TYPE.TAPJOY);

		if (aCnt > 0)
			typeList.Add(ADS_TYPE.ADMOB);

		return typeList[UnityEngine.Random.Range(0, typeList.Count)];
	}

	public static ADS_TYPE GetAdsType( ADS_TYPE ignoreType )
	{
		// The ignored network's count is treated as 0, so it is never chosen while another network
		// has a positive count.
		int unityCount = (ignoreType == ADS_TYPE.UNITY_ADS) ? 0 : PlayerPrefs.GetInt(ADS_UNITY_COUNT, 0);
		int tapjoyCount = (ignoreType == ADS_TYPE.TAPJOY) ? 0 : PlayerPrefs.GetInt(ADS_TAPJOY_COUNT, 0);
		int admobCount = (ignoreType == ADS_TYPE.ADMOB) ? 0 : PlayerPrefs.GetInt(ADS_ADMOB_COUNT, 0);

		if ((unityCount + tapjoyCount + admobCount) <= 0)
		{
			ResetAdsCount();
			// After refilling, the method retries only if some non-ignored network has a positive
			// refill amount. Each retry refills again, so a count driven below zero by extra
			// decreases climbs back until the sum turns positive.
			if ((ignoreType != ADS_TYPE.UNITY_ADS && PlayerPrefs.GetInt(ADS_UNITY_MAX_COUNT, 0) > 0)
				|| (ignoreType != ADS_TYPE.TAPJOY && PlayerPrefs.GetInt(ADS_TAPJOY_MAX_COUNT, 0) > 0)
				|| (ignoreType != ADS_TYPE.ADMOB && PlayerPrefs.GetInt(ADS_ADMOB_MAX_COUNT, 0) > 0))
				return GetAdsType( ignoreType );

			// No refill amount for the remaining networks, so pick one of them at random.
			List<ADS_TYPE> fallbackList = new List<ADS_TYPE>();
			if (ignoreType != ADS_TYPE.UNITY_ADS)
				fallbackList.Add(ADS_TYPE.UNITY_ADS);
			if (ignoreType != ADS_TYPE.TAPJOY)
				fallbackList.Add(ADS_TYPE.TAPJOY);
			if (ignoreType != ADS_TYPE.ADMOB)
				fallbackList.Add(ADS_TYPE.ADMOB);
			return fallbackList[UnityEngine.Random.Range(0, fallbackList.Count)];
		}

		List<ADS_TYPE> typeList = new List<ADS_TYPE>();

		if (unityCount > 0)
			typeList.Add(ADS_TYPE.UNITY_ADS);

		if (tapjoyCount > 0)
			typeList.Add(ADS_TYPE.TAPJOY);

		if (admobCount > 0)
			typeList.Add(ADS_TYPE.ADMOB);

		return typeList[UnityEngine.Random.Range(0, typeList.Count)];
	}

	/// <summary>
	/// Adds the refill amount to the current count instead of overwriting it, so leftover or
	/// negative counts carry into the new total. Nothing is saved here.
	/// </summary>
	private static void ResetAdsCount()
	{
		PlayerPrefs.SetInt(ADS_UNITY_COUNT,  PlayerPrefs.GetInt(ADS_UNITY_COUNT,0)  + PlayerPrefs.GetInt(ADS_UNITY_MAX_COUNT, 0));
		PlayerPrefs.SetInt(ADS_TAPJOY_COUNT, PlayerPrefs.GetInt(ADS_TAPJOY_COUNT, 0)+ PlayerPrefs.GetInt(ADS_TAPJOY_MAX_COUNT, 0));
		PlayerPrefs.SetInt(ADS_ADMOB_COUNT,  PlayerPrefs.GetInt(ADS_ADMOB_COUNT, 0) + PlayerPrefs.GetInt(ADS_ADMOB_MAX_COUNT, 0));
	}

	/// <summary>
	/// There is no lower bound: a count at 0, or one never set, becomes -1, which GetAdsType treats
	/// as exhausted. Other enum values are ignored, and no Save is made.
	/// </summary>
	public static void AdsCountDecrease( ADS_TYPE adsType )
	{ 
		switch( adsType )
		{
		case ADS_TYPE.UNITY_ADS:
			PlayerPrefs.SetInt(ADS_UNITY_COUNT, PlayerPrefs.GetInt(ADS_UNITY_COUNT) - 1);
			break;

		case ADS_TYPE.TAPJOY:
			PlayerPrefs.SetInt(ADS_TAPJOY_COUNT, PlayerPrefs.GetInt(ADS_TAPJOY_COUNT) - 1);
			break;

		case ADS_TYPE.ADMOB:
			PlayerPrefs.SetInt(ADS_ADMOB_COUNT, PlayerPrefs.GetInt(ADS_ADMOB_COUNT) - 1);
			break;
		}
	}
}
