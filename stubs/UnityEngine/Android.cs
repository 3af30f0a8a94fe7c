// Stand-in for the Unity engine's AndroidJavaClass / AndroidJavaObject / AndroidJavaException.
// There is no Java VM: a class works only if a stand-in was registered for its name with
// AndroidJavaClass.RegisterStandIn(className, handler). handler(member, args) answers CallStatic/Call (args is the
// argument array) and GetStatic/Get (args is null); "<init>" is the constructor call of new AndroidJavaObject, and
// if that returns a Func<string, object[], object>, it answers that instance's calls. Any other class throws
// AndroidJavaException, as on a device without that plugin.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		internal static readonly Dictionary<string, Func<string, object[], object>> s_StandIns = new Dictionary<string, Func<string, object[], object>>();
		private protected struct ClassMarker { }
		internal Func<string, object[], object> m_Handler;

		private protected AndroidJavaObject(string className, ClassMarker isClass)
		{
			if (!s_StandIns.TryGetValue(className ?? "", out m_Handler))
				throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
		}
		public AndroidJavaObject(string className, params object[] args) : this(className, default(ClassMarker))
		{
			if (m_Handler("<init>", args ?? new object[0]) is Func<string, object[], object> own) m_Handler = own;
		}

		internal static T As<T>(object r)
		{
			if (r == null) return default(T);
			if (r is T t) return t;
			return (T)System.Convert.ChangeType(r, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
		}
		public T Call<T>(string methodName, params object[] args) => As<T>(m_Handler(methodName, args ?? new object[0]));
		public void CallStatic(string methodName, params object[] args) => m_Handler(methodName, args ?? new object[0]);
		public T CallStatic<T>(string methodName, params object[] args) => As<T>(m_Handler(methodName, args ?? new object[0]));
		public T GetStatic<T>(string fieldName) => As<T>(m_Handler(fieldName, null));
		public void SetStatic<T>(string fieldName, T val) => m_Handler("set:" + fieldName, new object[] { val });
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, default(ClassMarker)) { }
		/// <summary>Stand-in only: makes the named Java class available (null handler removes it).</summary>
		public static void RegisterStandIn(string className, Func<string, object[], object> handler)
		{
			if (handler == null) s_StandIns.Remove(className); else s_StandIns[className] = handler;
		}
		internal static void ClearStandIns() => s_StandIns.Clear();
	}
}
