/*
 * Forwards clipboard and share requests to static methods on Java classes through Unity's JNI
 * wrappers. Every call passes the current activity first, and each method disposes its activity
 * and class handles when the call returns.
 */
using UnityEngine;

public class AndroidClipboard : ClipboardInterface
{
	private const string JAVA_CLASS_NAME = "com.ixvono.game.share.ClipboardHandler";
	private const string SAVE_METHOD_NAME = "Save";
	private const string GET_TEXT_METHOD_NAME = "GetText";

    private const string JAVA_SHARE_CLASS_NAME = "com.ixvono.game.share.ShareData";
	private const string SHARE_METHOD_NAME = "Share";

	public void Save (string text)
	{
		using (AndroidJavaObject currentActivity = Util.GetCurrentActivity ()) 
		{
			using (AndroidJavaClass javaClass = new AndroidJavaClass (JAVA_CLASS_NAME)) 
			{
				javaClass.CallStatic (SAVE_METHOD_NAME, currentActivity, text);
			}
		}
	}

	/// <summary>
	/// No text comes back from this call. The Java side gets only the receiver GameObject's name
	/// and the method name, so receiver must not be null.
	/// </summary>
	public void GetText (GameObject receiver, string methodName)
	{
		using (AndroidJavaObject currentActivity = Util.GetCurrentActivity ()) 
		{
			using (AndroidJavaClass javaClass = new AndroidJavaClass (JAVA_CLASS_NAME)) 
			{
				javaClass.CallStatic (GET_TEXT_METHOD_NAME, currentActivity, receiver.name, methodName);
			}
		}
	}

    public void Share(string text)
    {
        using (AndroidJavaObject currentActivity = Util.GetCurrentActivity())
        {
            using (AndroidJavaClass javaClass = new AndroidJavaClass(JAVA_SHARE_CLASS_NAME))
            {
                javaClass.CallStatic(SHARE_METHOD_NAME, currentActivity, text);
            }
        }
    }
}
