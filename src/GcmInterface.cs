/*
 * Drives an Android Java class through JNI to register or unregister for push notifications and to
 * poll its token and error state. The Java class handle is created lazily on first use and held in
 * a static field. Dispose therefore releases it for every instance, and the next call creates it
 * again.
 */
using UnityEngine;

public class GcmInterface : NotificationInterface
{
    private const string SENDER_ID = "YOUR_GCM_SENDER_ID";

    private static AndroidJavaClass _gcmRegisterClass;
    private static AndroidJavaClass gcmRegisterClass
    {
        get
        {
            if (_gcmRegisterClass == null)
            {
                _gcmRegisterClass = new AndroidJavaClass("com.ixvono.game.gcm.GcmRegistrationIntentService");
            }
            return _gcmRegisterClass;
        }
    }

    public bool Register()
    {
        return StartIntentService(true);
    }

    public bool Unregister()
    {
        return StartIntentService(false);
    }

    /// <summary>
    /// Passes the current activity, the sender id and the direction flag to the Java Start method.
    /// A Java exception becomes false, and the activity reference is released once the call
    /// returns.
    /// </summary>
    private bool StartIntentService(bool isRegistration) 
    {
        try
        {
            using (var unityActivity = Util.GetCurrentActivity())
            {
                return gcmRegisterClass.CallStatic<bool>("Start", unityActivity, SENDER_ID, isRegistration);
            }
        }
        catch (AndroidJavaException)
        {
            return false;
        }
    }

    public string GetToken()
    {
        return gcmRegisterClass.CallStatic<string>("GetToken");
    }

    public bool HasError()
    {
        return gcmRegisterClass.CallStatic<string>("HasError") != null;
    }

    public void Dispose()
    {
        if (_gcmRegisterClass == null)
        {
            return;
        }

        _gcmRegisterClass.Dispose();
        _gcmRegisterClass = null;
    }
}
