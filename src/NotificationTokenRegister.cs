/*
 * A one-shot MonoBehaviour that survives scene loads and waits for Firebase Messaging to deliver a
 * push token and for the local player to have a positive id. It then reports the token to the
 * lobby server and destroys itself. The last reported token is kept in LocalPropertyManager, so
 * the server is called only when the token differs, and it receives both the old and the new
 * value. The GCM native module is created at start and disposed just before the object is
 * destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Firebase;
using Firebase.Messaging;
using UnityEngine;

public class NotificationTokenRegister : MonoBehaviour
{
    private NotificationInterface nativeModule;

    private NotificationServerInterface server { get { return GameServerManager.lobbyServer; } }
    private string newToken = string.Empty;
    private string oldToken 
    {
        get { return LocalPropertyManager.notificationToken; }
        set { LocalPropertyManager.notificationToken = value; }
    }

    DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

    IEnumerator Start()
    {
        DontDestroyOnLoad(this.gameObject);

        nativeModule = CreateNativeModule();

        FCMInitialize();

        // newToken starts as string.Empty and changes only in OnTokenReceived, which is attached
        // only after the Firebase dependency check reports Available; until then the coroutine
        // keeps waiting.
        while (newToken == string.Empty)
        {
            yield return null;
        }

        // Registration waits for a player to exist, detected as a LocalPlayerController instance
        // whose id is above zero.
        while (!PassiveSingleton<LocalPlayerController>.hasInstance || PassiveSingleton<LocalPlayerController>.Instance.id <= 0)
        {
            yield return null;
        }

        if (string.IsNullOrEmpty(newToken))
        {
            Register(oldToken);
        }
        else
        {
            Register(newToken);
        }

        nativeModule.Dispose();

        Destroy(this.gameObject);
    }

    private void FCMInitialize()
    {
        Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
            dependencyStatus = task.Result;
            if (dependencyStatus == DependencyStatus.Available)
            {
                // Automatic registration at startup is turned on before the handlers are
                // attached.
                Firebase.Messaging.FirebaseMessaging.TokenRegistrationOnInitEnabled = true;
                Firebase.Messaging.FirebaseMessaging.MessageReceived += OnMessageReceived;
                Firebase.Messaging.FirebaseMessaging.TokenReceived += OnTokenReceived;
            }
        });
    }

    public virtual void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        FirebaseNotification notification = e.Message.Notification;
        if (notification != null)
        {
        }
        if (e.Message.From.Length > 0)
        {
        }
        if (e.Message.Link != null)
        {
        }
        if (e.Message.Data.Count > 0)
        {
            foreach (KeyValuePair<string, string> iter in e.Message.Data)
            {
            }
        }
    }

    public virtual void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        newToken = token.Token;
    }

    private static NotificationInterface CreateNativeModule()
    {
        return new GcmInterface();
    }

    private void Unregister()
    {
        if (string.IsNullOrEmpty(oldToken))
        {
            return;
        }

        nativeModule.Unregister();
        Register(string.Empty);
    }

    /// <summary>
    /// Skips the server call when the token equals the stored one; otherwise the server gets the
    /// old and new values and the new one is stored. Unregister sends an empty string this way.
    /// </summary>
    private void Register(string newToken)
    {
        if (newToken == oldToken)
        {
            return;
        }

        server.RegisterNotificationToken(oldToken, newToken);
        oldToken = newToken;
    }

    /// <summary>
    /// Polls the native module once per frame until it returns a non-null token or reports an
    /// error, then passes the token to outToken. If Register fails or an error appears, outToken is
    /// never called.
    /// </summary>
    private IEnumerator RequestToken(Action<string> outToken)
    {
        if (!nativeModule.Register())
        {
            yield break;
        }

        string newToken = null;
        while (newToken == null)
        {
            if (nativeModule.HasError())
            {
                yield break;
            }

            newToken = nativeModule.GetToken();
            yield return null;
        }

        outToken(newToken);
    }
}
