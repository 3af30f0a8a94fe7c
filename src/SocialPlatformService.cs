/*
 * Implements the social login service on the Facebook SDK. Login asks for read permissions and, on
 * success, stores the user id and profile image address, then starts asynchronous Graph API
 * requests for the name and a 128-pixel thumbnail. Those requests fill their properties later, so
 * nickname and thumbnail can still be null when the login callback runs. FriendsLoad is a
 * coroutine that waits for the friends request and then replaces the friends list. SendInvitation
 * reports the number of invited ids to the local player, and Logout clears cached state and
 * PlayerPrefs before raising onLogout.
 */
using Facebook.MiniJSON;
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SocialPlatformService : GenericSingleton<SocialPlatformService>, SnsServerInterface
{
    /// <summary>
    /// Built either from one entry of the Graph friends response, which must be a dictionary with
    /// id and name keys, or by copying another SnsFriend and adding a user index. The first form
    /// leaves userIdx at zero.
    /// </summary>
    public class FacebookFriendInfo : SnsFriend
    {
        public FacebookFriendInfo(object data)
        {
            Dictionary<string, object> friendData = (Dictionary<string, object>)data;
            snsId = friendData["id"].ToString();
            nickname = friendData["name"].ToString();
            // 가져온 친구의 정보중 picture는 버그로 데이터가 들어오지 않고있다.
            profileImageUrl = "http://graph.facebook.com/" + snsId + "/picture";
        }

        public FacebookFriendInfo(SnsFriend rawData, int userIdx)
        {
            snsId = rawData.snsId;
            this.userIdx = userIdx;
            nickname = rawData.nickname;
            profileImageUrl = rawData.profileImageUrl;
        }

        //===============================================
        // SNS 고유 id
        //===============================================
        public string snsId { get; private set; }

        //===============================================
        // 유저 고유 인덱스번호
        //===============================================
        public int userIdx { get; private set; }

        //===============================================
        // 유저닉네임
        //===============================================
        public string nickname { get; private set; }

        //===============================================
        // 프로필 사진 경로
        //===============================================
        public string profileImageUrl { get; private set; }
    };

    public string userId { get; private set; }
    public string nickname{ get; private set; }
    public string profileImageUrl{ get; private set; }
    public Texture2D thumbnail{ get; private set; }
    public bool hasMessageBlocked { get; private set; }

    public event System.Action onLogin = () => { };
    public event System.Action onLogout = () => { };

    public System.Collections.Generic.IList<SnsFriend> friends { get; private set; }

    /// <summary>
    /// If the SDK is already initialized, only the app is activated. callback is called only with
    /// false, when initialization does not complete, and is never called on success.
    /// </summary>
    public void Init(System.Action<bool> callback)
    {
        if (!FB.IsInitialized)
        {
            FB.Init(delegate() {
                if (FB.IsInitialized)
                {
                    FB.ActivateApp();
                }
                else if(null != callback)
                {
                    callback(false);
                }
            }
            , null);
        }
        else
        {
            FB.ActivateApp();
        }
    }
    
    public void JustLogin(System.Action<string> callback)
    {
    }

    /// <summary>
    /// Every branch calls callback, so it must not be null. It receives the SDK error text on
    /// failure and null otherwise, whether or not the user ended up logged in. automate is not
    /// read.
    /// </summary>
    public void Login(bool automate, System.Action<string> callback)
    {
        List<string> permissions = new List<string>();
        permissions.Add("public_profile");
        permissions.Add("email"); 
        permissions.Add("user_friends");

        FB.LogInWithReadPermissions(permissions, delegate (ILoginResult result)
        {
            if (null != result.Error)
            {
                callback(result.Error);
            }
            else if (FB.IsLoggedIn)
            {
                // A successful login also marks DefaultSocialPlatform as logged in to SNS before
                // the profile data is requested.
                GenericSingleton<DefaultSocialPlatform>.Instance.isLoginSns = true;
                AccessToken token = AccessToken.CurrentAccessToken;
                userId = token.UserId;
                profileImageUrl = "http://graph.facebook.com/" + userId + "/picture?type=large";
                GetUserName();
                GetThumbnailLoad();

                FB.API("/me/friends", HttpMethod.GET, delegate (IGraphResult data)
                {
                }, null);

                // callback and onLogin run right after the requests are sent, before the name and
                // thumbnail responses arrive.
                callback(null);
                onLogin();
            }
            else
            {
                callback(null);
            }
        });
    }

    //==========================================
    // 계정 이름을 가져온다
    //==========================================
    private void GetUserName(bool isForce = false) 
    {
        // Requests the name only when none is cached, unless isForce is set; a failed response
        // leaves nickname unchanged.
        if (nickname == null || nickname.Equals(string.Empty) || isForce)
        {
            FB.API("/me", HttpMethod.GET, delegate (IGraphResult result)
            {
                if (result.Error == null)
                {
                    nickname = result.ResultDictionary["name"].ToString();
                }
            }, null);
        }
    }

    //==========================================
    // 유저 아이콘을 가져온다
    //==========================================
    private void GetThumbnailLoad(bool isForce = false)
    {
        // Follows the same caching rule as GetUserName, based on thumbnail; a successful response
        // replaces it with the returned texture.
        if (thumbnail == null || isForce)
        {
            FB.API("/me/picture?type=square&height=128&width=128", HttpMethod.GET, delegate (IGraphResult result)
            {
                if (result.Error == null)
                {
                    thumbnail = result.Texture;
                }
            }, null);
        }
    }

    //==========================================
    // 친구 목록을 로드 한다
    //==========================================
    public IEnumerator FriendsLoad()
    {
        // When not logged in, the coroutine ends at once and friends keeps its previous value.
        if (FB.IsLoggedIn)
        {
            List<SnsFriend> list = new List<SnsFriend>();
            bool done = false;

            FB.API("/me/friends", HttpMethod.GET, delegate (IGraphResult data)
            {
                done = true;
                // The friend list is assigned only inside the async callback; the coroutine waits
                // until the callback has run before it returns.
                var friendData = Json.Deserialize(data.RawResult) as Dictionary<string, object>;
                if (null != friendData)
                {
                    // Each entry of the data array becomes a FacebookFriendInfo. A response that
                    // does not parse to a dictionary leaves the list empty, but a parsed one must
                    // contain the data key.
                    List<object> dataList = (List<object>)friendData["data"];
                    if (dataList != null)
                    {
                        foreach (object obj in dataList)
                        {
                            SnsFriend info = new FacebookFriendInfo(obj);

                            list.Add(info);
                        }
                    }
                }

                // friends is replaced even when the new list is empty.
                friends = list;

                foreach (FacebookFriendInfo info in friends)
                {
                }
            }, null);

            while (!done)
            {
                yield return null;
            }
        }
        
        yield break;
    }

    //===============================================
    // 초대 메시지 내용을 얻는다
    //===============================================
    public string SendMessageResult()
    {
        return string.Empty;
    }

    //===============================================
    // 초대 메시지를 보낸다
    //===============================================
    public void SendInvitation()
    {
        // Opens the Facebook app-request dialog. In the callback, null and empty ids are not
        // counted, and the count reaches LocalPlayerController only when the result has a
        // recipient list.
        FB.AppRequest(
            message: "Come and play this awesome game!!\nZooZooArena!!!",
            filters: null,
            excludeIds: null,
            maxRecipients: null,
            data: null,
            title: "Invite Friends",
            callback: delegate (IAppRequestResult result)
            {
                int inviteCount = 0;
                if (result.To != null)
                {
                    foreach (string s in result.To)
                    {
                        if (s != null && s != string.Empty)
                        {
                            inviteCount++;
                        }
                    }
                    PassiveSingleton<LocalPlayerController>.Instance.InviteFriendCount(inviteCount);
                }
            });
    }

    public void SendChallenge(SnsFriend receiver, int myGameId, System.Action<string> callback)
    {
    }

    public void SendBoast(SnsFriend receiver, System.Action<string> callback)
    {
    }

    //===============================================
    // 메세지 도배 방지 처리
    //===============================================
    public void BlockMessage(System.Action callback = null)
    {
        // The flag is set before the optional callback runs. No member of this class sets it back
        // to false.
        hasMessageBlocked = true;
        if (callback != null)
            callback();
    }

    //===============================================
    // 로그아웃
    //===============================================
    public void Logout()
    {
        // The SDK logout happens before local state is cleared. OnLogout can also be called alone
        // to clear state without logging out of the SDK.
        FB.LogOut();
        OnLogout();
    }

    public void OnLogout()
    {
        profileImageUrl = null;
        friends = null;
        hasMessageBlocked = true;
        
        // Deletes every PlayerPrefs key, not only those written by this class.
        PlayerPrefs.DeleteAll();
        onLogout();
    }

    //===============================================
    // 앱 연결을 끊는다
    //===============================================
    public void Unlink()
    {
    }

    //===============================================
    // 로그인 여부 체크
    //===============================================
    public bool IsAuthenticated()
    {
        // Reflects the SDK's login state, not the isLoginSns flag set on DefaultSocialPlatform.
        return FB.IsLoggedIn;
    }
}
