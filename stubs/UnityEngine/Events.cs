// Stand-in for the Unity engine's UnityEngine.Events: UnityEvent (0-2 arguments) and UnityAction.
// Listeners are kept in a serialized list, so a copy made by Instantiate keeps them, with targets inside
// the copied hierarchy remapped (how a scene's persistent calls behave).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		[SerializeField] internal List<Delegate> m_Calls = new List<Delegate>();
		internal void Add(Delegate d) { if (d != null) m_Calls.Add(d); }
		internal void Each<TD>(Action<TD> call) where TD : Delegate
		{
			foreach (var d in m_Calls.ToArray())
			{
				if (d.Target is Object o && !o) continue;
				call((TD)d);
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => Add(call);
		public void Invoke() => Each<UnityAction>(d => d());
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => Add(call);
		public void Invoke(T0 arg0) => Each<UnityAction<T0>>(d => d(arg0));
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) => Add(call);
		public void Invoke(T0 arg0, T1 arg1) => Each<UnityAction<T0, T1>>(d => d(arg0, arg1));
	}

}
