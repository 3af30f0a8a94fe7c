/*
 * SnsButton shows or hides its GameObject by SNS login state, subscribing to the shared login and
 * logout events for its lifetime. SnsLoginButton is the variant shown while logged out. Logging
 * in, plainly or as a link, blocks lobby input. OnLogin then releases the block, reports any error
 * or asks the lobby server for an existing account. An existing account opens the id selection
 * popup; otherwise the saved id is cleared, the login type is stored and the intro scene reloads
 * after a notice.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

[RequireComponent(typeof(UIButton))]
public abstract class SnsButton : MonoBehaviour
{
	/// <summary>
	/// Fetched once from GameServerManager on first use and shared by every SNS button.
	/// </summary>
	static SnsServerInterface _sns;
	protected static SnsServerInterface sns
	{
		get
		{
			if(_sns == null)
			{
				_sns = GameServerManager.snsServer;
			}

			return _sns;
		}
	}
	
	protected abstract bool activateInLogin{ get; }

	void Awake()
	{
	    sns.onLogin += OnStateChange;
		sns.onLogout += OnStateChange;

		// Called once here so visibility matches the current state before any event fires.
		OnStateChange();
	}

	void OnDestroy()
	{
		sns.onLogin -= OnStateChange;
		sns.onLogout -= OnStateChange;
	}

	/// <summary>
	/// Unity's editor Reset hook. It wires the UIButton click to OnButtonClick when the component
	/// is added or reset.
	/// </summary>
	void Reset()
	{
		var button = GetComponent<UIButton>();
		EventDelegate.Add(button.onClick, OnButtonClick);
	}

	void OnStateChange()
	{
		// Example: with activateInLogin false and no login, false ^ false is false, so the object
		// is active; once authenticated it hides.
		var isActivate = activateInLogin ^ sns.IsAuthenticated();

		gameObject.SetActive(!isActivate);
	}

	public abstract void OnButtonClick();
}

public class SnsLoginButton : SnsButton
{	
	public SelectIdPopup selectPopup;
	public GameObject googleBtn;
	public GameObject gamecenterBtn;
	public bool isFacebook;

	DisposableGameObject blocker;
	protected override bool activateInLogin{ get{ return false; } }

	void OnEnable()
	{
		// Only when both buttons are assigned: the first is shown and the second hidden.
		if(googleBtn != null && gamecenterBtn != null)
		{
			googleBtn.SetActive(true);
			gamecenterBtn.SetActive(false);
		}
	}

	public override void OnButtonClick()
	{
		// Input is blocked only when a lobby GUI exists in the scene; elsewhere the login runs
		// unblocked.
		if(FindObjectOfType<LobbyGUIManager>() != null)
		{
        	blocker = LobbyGUIManager.Instance.BlockInputs();
		}
		sns.Login(false, OnLogin);
	}
	
	public void OnButtonClickForLink()
	{
		// A guest must confirm the link first, and cancelling drops the login.
		if(LocalPropertyManager.GetLoginType() == LOGIN_TYPE.GUEST)
		{
			var popup = NotificationPopup.Confirm( "GUEST_FACEBOOK_LINK_TEXT");
			popup.AddCallback(()=>
			{		
				if(popup.isCanceled)
					return;
				
				SnsLogin();
			});
		}
		else
		{
			SnsLogin();	
		}
		
	}

	public void SnsLogin()
	{
		if(FindObjectOfType<LobbyGUIManager>() != null)
		{
        	blocker = LobbyGUIManager.Instance.BlockInputs();
		}
		sns.Login(true, OnLogin);
	}

	void OnLogin(string errorMessage)
	{
		// The block is released before the error check, so input never stays blocked after the
		// callback.
		if(blocker != null)
		{
			blocker.Dispose();
			blocker = null;
		}

		if( !string.IsNullOrEmpty(errorMessage) )
		{
			NotificationPopup.Popup(errorMessage);
			return;
		}

		if(sns.IsAuthenticated())
		{
			StartCoroutine(RequestIdAux());
		}
	}

	IEnumerator RequestIdAux()
	{		
		// Sends the last login id together with both the default social user id and the SNS user
		// id.
		yield return GameServerManager.lobbyServer.RequestId(LocalPropertyManager.GetLastLoginId(), GenericSingleton<DefaultSocialPlatform>.Instance.userId, sns.userId, 
			(result) =>
			{
				if(result.isExist)
				{
					selectPopup.ShowPopup(result);
				}
				else
				{
					var popup = NotificationPopup.Popup("ID_LINK_RESET");
					LocalPropertyManager.SetLastLoginId(null);
					LocalPropertyManager.SetLoginType(LOGIN_TYPE.FACEBOOK);
					
					popup.AddCallback( ()=>
						{
							SceneManager.LoadScene("IntroScene");
						});
				}
			}, OnError);		
	}

	public void DefaultSocialLogin()
	{
		// Does nothing when the default social platform is already authenticated.
		if(!GenericSingleton<DefaultSocialPlatform>.Instance.IsAuthenticated())
		{
			GenericSingleton<DefaultSocialPlatform>.Instance.Login(
			() =>StartCoroutine(RequestIdAuxForDefaultSocial()), 
			(error) => 
			{
				if( !string.IsNullOrEmpty(error) )
				{
					NotificationPopup.Popup(Localization.Get( "SOCIAL_LOGIN_FAILED" ) + "[" +error +"]");
				}
			});
		}
	}

	IEnumerator RequestIdAuxForDefaultSocial()
	{		
		// Same flow as RequestIdAux, but it passes no SNS id and stores a different login type.
		yield return GameServerManager.lobbyServer.RequestId(LocalPropertyManager.GetLastLoginId(), GenericSingleton<DefaultSocialPlatform>.Instance.userId, null,
			(result) => 
			{
				if(result.isExist)
				{
					selectPopup.ShowPopup(result);
				}
				else
				{					
					var popup = NotificationPopup.Popup("ID_LINK_RESET");
					LocalPropertyManager.SetLastLoginId(null);
					LocalPropertyManager.SetLoginType(LOGIN_TYPE.GOOGLE_PLAY);
					
					popup.AddCallback( ()=>
					{
						SceneManager.LoadScene("IntroScene");
					});
				}
			}, OnError);		
	}

	void OnError(GameServerError error)
	{
		NotificationPopup.Popup(error.ToString());
	}
}
