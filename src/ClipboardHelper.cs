/*
 * Reads and writes the system clipboard through reflection on a non-public static GUIUtility
 * property. The PropertyInfo is looked up once and then cached in a static field.
 */
using System;
using System.Reflection;
using UnityEngine;

public class ClipboardHelper 
{
    private static PropertyInfo m_systemCopyBufferProperty = null;
    private static PropertyInfo GetSystemCopyBufferProperty() 
    {
        // The lookup runs until it succeeds. A failed lookup throws and leaves the cache null, so
        // the next access tries again.
        if (m_systemCopyBufferProperty == null) 
        {
            Type T = typeof(GUIUtility);
            m_systemCopyBufferProperty = T.GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic);
            if (m_systemCopyBufferProperty == null) 
            {
                throw new Exception("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");
            }
        }
        return m_systemCopyBufferProperty;
    }

    public static string clipBoard 
    {
		get
		{
			PropertyInfo P = GetSystemCopyBufferProperty();
			return (string)P.GetValue(null, null);
        }
		set
		{
			PropertyInfo P = GetSystemCopyBufferProperty();
			P.SetValue(null, value, null);
        }
    }
}
