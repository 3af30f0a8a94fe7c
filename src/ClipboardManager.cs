/*
 * A static facade that sends clipboard and share calls to a single implementation, created lazily;
 * the factory always returns AndroidClipboard.
 */
using UnityEngine;

public static class ClipboardManager
{
	private static ClipboardInterface _impl;
    private static ClipboardInterface impl
    {
        get
        {
            // The instance is built on first access and reused for all later calls.
            if (_impl == null)
            {
                _impl = CreateClipboardManagerInstance();
            }
            return _impl;
        }
    }
    private static ClipboardInterface CreateClipboardManagerInstance()
    {
        return new AndroidClipboard();
    }

	public static void Save (string text)
	{
		impl.Save(text); 
	}

	public static void GetText (GameObject receiver, string methodName)
	{
		impl.GetText (receiver, methodName);
	}

    public static void Share(string text)
    {
        impl.Share(text);
    }
}
