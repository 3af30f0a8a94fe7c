/*
 * Wraps Unity's Social API on the Google Play Games platform. Init activates that platform, and
 * Login runs local-user authentication and routes the result to one of two optional callbacks.
 * userId and nickname are read from Social.localUser on each access. OnLogout clears the cached
 * profile and friend data, marks messaging as blocked, wipes every PlayerPrefs key and raises
 * onLogout.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class DefaultSocialPlatform : GenericSingleton<DefaultSocialPlatform>
{
    public bool isLoginSns;
    public string userId { get { return Social.localUser.id; } }
    public string nickname { get { return Social.localUser.userName; } }
    public string profileImageUrl{ get; private set; }
    public bool hasMessageBlocked { get; private set; }

    public event System.Action onLogin = () => { };
    public event System.Action onLogout = () => { };

    public System.Collections.Generic.IList<SnsFriend> friends { get; private set; }

    public void Init(System.Action<bool> callback = null)
    {
        PlayGamesPlatform.Activate();
    }

    public void Login(System.Action success, System.Action<string> failed)
    {
        // Either callback may be null; on failure the error string from authentication is passed
        // to failed.
        Social.localUser.Authenticate((bool result, string error) =>
        {
            if (result)
            {
                if (success != null)
                {
                    success();
                }
            }
            else
            {
                if (failed != null)
                {
                    failed(error);
                }
            }
        });
    }

    public void OnLogout()
    {
        profileImageUrl = null;
        friends = null;
        hasMessageBlocked = true;

        PlayerPrefs.DeleteAll();
        onLogout();
    }

    public bool IsAuthenticated()
    {
        return Social.localUser.authenticated;
    }
}
