/*
 * Runs the startup login flow. Start waits for the bundle download, initialises the platforms,
 * checks server state and app version, and then starts AutoLogin. AutoLogin uses the stored login
 * type to sign in again or to show the login UI. Every successful path ends in LoginRenewal, which
 * gets the user id from the lobby server, stores the login data and loads the lobby scene. Social
 * login can also finish later through the onLogin event, which calls OnLoginSuccess. Server errors
 * stop every coroutine and quit the app.
 */
using UnityEngine;
using System.Collections;

public class AuthenticateManager : MonoBehaviour
{
	public bool useProxyServer;
	static SnsServerInterface sns { get { return GameServerManager.snsServer; } }
	public PresentEvent showTerms;
	public PresentEvent showLoginBtn;
	public ToggleEvent showLoading;
	public PresentEvent startBundle;
	public TempProgress tempProgress;
	/// <summary>
	/// Set from outside when the bundle download ends; Start waits on it.
	/// </summary>
	public bool bundleDownloadFinished { private get; set; }
	/// <summary>
	/// Holds the id the server linked to the last guest login, which LoginRenewal stores.
	/// </summary>
	string lastGuestId { get { return LocalPropertyManager.GetLastLoginId(); } }
	public UILabel versionLabel;

	IEnumerator Start ()
	{
		startBundle.Invoke ();
		// Nothing else starts until the bundles are in.
		yield return new WaitUntil (() => bundleDownloadFinished);
		GenericSingleton<DefaultSocialPlatform>.Instance .Init ();
		LanguageSelector.Init ();
		sns.Init ();
		versionLabel.text = "v" + Application.version;
		bool versionCheckResult = false;
		// Both stay false unless their callback reports true, so a check that gives no result
		// counts as failed.
		bool serverConditionResult = false;
		
		IgaworksUnityAOS.IgaworksUnityPluginAOS.InitPlugin ();
		
		showLoading.Invoke (true);
		yield return GameServerManager.lobbyServer.ServerConditionCheck (serverResult => {
			serverConditionResult = serverResult;
		}, OnLoginError);

		yield return GameServerManager.lobbyServer.VersionCheck (versionResult => {
			versionCheckResult = versionResult;
		}, OnLoginError);
		
		showLoading.Invoke (false);
		
		// The server state is checked before the version, so maintenance takes priority over an
		// update prompt.
		if (!serverConditionResult) {
			NotificationPopup.PopupAndQuit ("ServerCheck");
			yield break;
		}
		
		if (versionCheckResult == false) {
			NotificationPopup.Popup ("NewApplication")
				.AddCallback (() => {
					Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.mobilegame");
				});
			yield break;
		}

		tempProgress.SetProgress(0.1f);
		// The second call replaces the first target at once, so the bar aims straight for 0.3.
		tempProgress.SetProgress(0.3f);
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		GameServerManager.singlePlayMode = false;
		
		// Removed again in OnDestroy and on the first success, so the handler runs at most once.
		sns.onLogin += OnLoginSuccess;
		
		tempProgress.SetProgress(0.5f);
		
		BgmPlayer.Instance.Play(StaticData.SoundArchive.Instance.lobby);
		
		tempProgress.SetProgress(0.8f);
		
		StartCoroutine(AutoLogin ());
	}

	void OnDestroy()
	{
		sns.onLogin -= OnLoginSuccess;
	}
	
	/// <summary>
	/// For types above GUEST it first makes sure the platform account is signed in, polling every
	/// 0.5 s. A Facebook login without an SNS session starts that login and returns. The rest goes
	/// to LoginRenewal, or to the terms and login button when there is no known type.
	/// </summary>
	IEnumerator AutoLogin ()
	{
		var loginType = LocalPropertyManager.GetLoginType ();
		if(loginType > LOGIN_TYPE.GUEST && !GenericSingleton<DefaultSocialPlatform>.Instance.IsAuthenticated())
		{
			GenericSingleton<DefaultSocialPlatform>.Instance.Login(null, OnLoginError);
			while(!GenericSingleton<DefaultSocialPlatform>.Instance.IsAuthenticated())
				yield return new WaitForSeconds(0.5f);
		}
		
		if(loginType == LOGIN_TYPE.FACEBOOK && !sns.IsAuthenticated())
		{
			sns.Login(true, OnLoginError);
			while(!sns.IsAuthenticated())
				yield return new WaitForSeconds(0.5f);
			// LoginRenewal then runs from OnLoginSuccess when the SNS login completes.
			yield break;
		}
		
		switch (loginType) 
		{
		case LOGIN_TYPE.GUEST:
			yield return StartCoroutine (LoginRenewal (lastGuestId, null, null, LOGIN_TYPE.GUEST));
			break;
			
		case LOGIN_TYPE.GOOGLE_PLAY:
			yield return StartCoroutine (LoginRenewal (null, GenericSingleton<DefaultSocialPlatform>.Instance.userId, null, LOGIN_TYPE.GOOGLE_PLAY));
			break;
			
		case LOGIN_TYPE.GAME_CENTER:
			yield return StartCoroutine (LoginRenewal (null, GenericSingleton<DefaultSocialPlatform>.Instance.userId, null, LOGIN_TYPE.GAME_CENTER));
			break;
			
		case LOGIN_TYPE.FACEBOOK:	
			yield return StartCoroutine (LoginRenewal (null, GenericSingleton<DefaultSocialPlatform>.Instance.userId, sns.userId, LOGIN_TYPE.FACEBOOK));
			break;

		// Reached when no usable login type is stored, so the player picks one.
		default:
			tempProgress.Close ();
			showLoading.Invoke (false);
			showTerms.Invoke();
			showLoginBtn.Invoke ();
			break;
		}
	}
	
	/// <summary>
	/// Asks the server for a user id using whichever of the three ids is given. A result of 0 or
	/// less is treated as an empty response and ends the app through the error handler. On success
	/// it stores the login type and creates the player. It then clears any pending friendly match,
	/// waits for the progress bar, records the login, registers the device and loads the lobby.
	/// </summary>
	IEnumerator LoginRenewal(string guestId, string linkedId, string socialId, LOGIN_TYPE loginType)
	{
		var userId = 0;
		string connectLinkedId = null;
		yield return GameServerManager.lobbyServer.RequestId( guestId, linkedId, socialId, result => {
			userId = result.user_id;
			connectLinkedId = result.linked_id;
		}, OnLoginError);
		
		if (userId <= 0) {
			OnLoginError(new GameServerError(GameServerError.Defined.EMPTY_RESPONSE, -4));
			yield break;
		}
		
		LocalPropertyManager.SetLoginType (loginType);
		if(loginType == LOGIN_TYPE.GUEST)
			LocalPropertyManager.SetLastLoginId(connectLinkedId);
		
		LocalPlayer.Create(userId);
		// A match id left here by an earlier session; the key is deleted only when the cancel
		// succeeds.
		var waitMatchId = PlayerPrefs.GetInt ("FRIENDLY_MATCH_WAIT", 0);
		
		if (waitMatchId > 0) // 친선 매치 취소
		{
			yield return GameServerManager.lobbyServer.FriendlyMatchCancel (waitMatchId, result => {
						if (result) { PlayerPrefs.DeleteKey ("FRIENDLY_MATCH_WAIT"); }
					}, null);
		}
		
		// The bar may already be hidden by the default or error paths, and then there is nothing
		// to wait for.
		if (tempProgress.gameObject.activeSelf) {
			yield return StartCoroutine (tempProgress.WaitClose ());
		}
		
		switch(loginType)
		{
		case LOGIN_TYPE.GUEST:
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("GuestLogin");
			break;
		case LOGIN_TYPE.GOOGLE_PLAY:
		// Game Center is recorded under the same event name as Google Play.
		case LOGIN_TYPE.GAME_CENTER:
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("GoogleLogin");
			break;
		case LOGIN_TYPE.FACEBOOK:
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("FacebookLogin");
			break;
		}
		
		yield return GameServerManager.lobbyServer.DeviceIdInsert( null, OnLoginError);
		
		MoveToNextScene ();
	}
	
	/// <summary>
	/// With the platform account already signed in, it goes straight to Google login or SNS login.
	/// Otherwise it signs in to the platform first and continues in the success callback.
	/// </summary>
	public void OnSocialLogin(bool isFacebook) 
	{
		showLoading.Invoke (true);
		
		if (GenericSingleton<DefaultSocialPlatform>.Instance.IsAuthenticated ()) {
			if (isFacebook == false)
				StartCoroutine (LoginRenewal (null, GenericSingleton<DefaultSocialPlatform>.Instance.userId, null, LOGIN_TYPE.GOOGLE_PLAY));
			else
				sns.Login (true, OnLoginError);
		} else {
			if (isFacebook == true) 
			{
				GenericSingleton<DefaultSocialPlatform>.Instance.Login (() => {
						  sns.Login (true, OnLoginError);
				}, OnLoginError);
			}
			else
			{
				GenericSingleton<DefaultSocialPlatform>.Instance.Login (() => {
						StartCoroutine (LoginRenewal (null, GenericSingleton<DefaultSocialPlatform>.Instance.userId, null, LOGIN_TYPE.GOOGLE_PLAY));
				}, OnLoginError);
			}
				
		}
	}
	
	public void OnLoginButtonClick()
	{
		showLoading.Invoke (true);
		sns.Login (false, OnLoginError);
	}
	
	/// <summary>
	/// A null or empty message is ignored. Otherwise it shows the error and returns to the login
	/// button so the player can try again.
	/// </summary>
	void OnLoginError(string error)
	{
		if (!string.IsNullOrEmpty (error)) {
			NotificationPopup.Popup (Localization.Get("SOCIAL_LOGIN_FAILED") + "[" + error + "]" );
			tempProgress.Close ();
			showLoading.Invoke (false);
			showLoginBtn.Invoke ();
		}
	}

	public void OnGuestMode ()
	{
		// Empty ids rather than the stored guest id, so the server treats this as a new guest.
		StartCoroutine (LoginRenewal (string.Empty, string.Empty, string.Empty, LOGIN_TYPE.GUEST));
	}
	
	/// <summary>
	/// Unsubscribes before starting so a repeated event can't start a second renewal.
	/// </summary>
	void OnLoginSuccess()
	{
		sns.onLogin -= OnLoginSuccess;
		StartCoroutine (LoginRenewal (null, GenericSingleton<DefaultSocialPlatform>.Instance.userId, sns.userId, LOGIN_TYPE.FACEBOOK));
	}

	/// <summary>
	/// Stops every coroutine on this object, including the polling loops, before the popup that
	/// quits the app.
	/// </summary>
	void OnLoginError(GameServerError error)
	{
		showLoading.Invoke (false);
		StopAllCoroutines ();
        NotificationPopup.PopupAndQuit (error.ToString());
	}
	
	void MoveToNextScene()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene ("LobbyScene");
	}

	static string CreateGuestId()
	{
		// Device model followed by a random number's text.
		return SystemInfo.deviceModel + UnityEngine.Random.value.ToString();
	}
	
	public void Quit()
	{
		Application.Quit ();
	}
}
