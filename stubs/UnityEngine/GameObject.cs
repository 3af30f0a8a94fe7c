// Stand-in for the Unity engine's GameObject, Component and Behaviour: active flags, components,
// name lookups, SendMessage/BroadcastMessage/SendMessageUpwards (by reflection), tag and layer.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's GameObject, Component and Behaviour: each object is created with a
	/// Transform as its first component and added as a root through Engine, component lookups skip
	/// destroyed components, and message sending, activation and enabling are handed to Engine.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroy;
		internal bool m_IsAsset;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_IsAsset = Engine.buildingAsset > 0;
			var t = new Transform();
			t.m_GameObject = this;
			m_Components.Add(t);
			Engine.AddRoot(this);
			if (components != null) foreach (var c in components) AddComponent(c);
		}

		public GameObject gameObject => this;
		public Transform transform => (Transform)m_Components[0];
		/// <summary>
		/// Any string is accepted here, including one that is not a defined tag, and null becomes
		/// "Untagged"; Unity rejects a tag that is not defined.
		/// </summary>
		public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
		public bool CompareTag(string t) => m_Tag == t;
		/// <summary>
		/// Any int is kept in this stub; Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf => m_ActiveSelf;
		public bool activeInHierarchy
		{
			get
			{
				for (var t = transform; t != null; t = t.m_Parent)
					if (!t.gameObject.m_ActiveSelf) return false;
				return !m_Destroyed;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed) return;
			bool before = activeInHierarchy;
			if (!value)
			{
				var was = before && !m_IsAsset ? SelfAndDescendants(false).ToList() : null;
				m_ActiveSelf = false;
				if (was != null) Engine.Deactivate(was);
				return;
			}
			m_ActiveSelf = true;
			if (activeInHierarchy) Engine.Awaken(this);
		}

		// ---- components ----
		internal Component AddComponentRaw(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			return c;
		}
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return transform;
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var rt in new[] { rc.m_Type0, rc.m_Type1 })
					if (rt != null && GetComponent(rt) == null && !rt.IsAbstract) AddComponent(rt);
			var c = AddComponentRaw(componentType);
			if (activeInHierarchy) Engine.AwakeComponent(c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component GetComponent(Type type) => m_Components.FirstOrDefault(c => !c.m_Destroyed && type.IsInstanceOfType(c));
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(string type) { var t = Engine.FindType(type); return t == null ? null : GetComponent(t); }
		public Component[] GetComponents(Type type) => m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToArray();
		public T[] GetComponents<T>() => m_Components.Where(c => !c.m_Destroyed && c is T).Cast<T>().ToArray();

		internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
		{
			if (!includeInactive && !m_ActiveSelf) yield break;
			yield return this;
			foreach (var ch in transform.m_Children.ToArray())
				foreach (var g in ch.gameObject.SelfAndDescendants(includeInactive)) yield return g;
		}
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return null;
			return SelfAndDescendants(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
		}
		public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
		public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			// The object called on is always searched (Unity's documented rule); its children by their own active flags.
			return GetComponents(type).Concat(transform.m_Children.ToArray().SelectMany(ch => ch.gameObject.SelfAndDescendants(includeInactive))
				.SelectMany(g => g.GetComponents(type))).ToArray();
		}
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		public Component GetComponentInParent(Type type)
		{
			for (var t = transform; t != null; t = t.m_Parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				var c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));

		// ---- messages ----
		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool got = Engine.SendTo(this, methodName, value);
			if (!got && options == SendMessageOptions.RequireReceiver)
				Engine.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName) => SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessageUpwards(string methodName, object value) => SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool got = false;
			for (var t = transform; t != null; t = t.m_Parent) got |= Engine.SendTo(t.gameObject, methodName, value);
			if (!got && options == SendMessageOptions.RequireReceiver)
				Engine.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool got = false;
			foreach (var g in SelfAndDescendants(false).ToList()) got |= Engine.SendTo(g, methodName, parameter);
			if (!got && options == SendMessageOptions.RequireReceiver)
				Engine.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		// ---- lookups ----
		/// <summary>An active object by name, or by path "a/b/c" (a leading '/' means a root object).</summary>
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			int slash = name.IndexOf('/', 1);
			if (slash < 0 && !name.StartsWith("/")) return Engine.AllGameObjects(false).FirstOrDefault(g => g.name == name);
			var first = name.TrimStart('/').Split('/')[0];
			var rest = name.TrimStart('/').Substring(first.Length).TrimStart('/');
			var starts = name.StartsWith("/") ? Engine.Roots(false).Where(r => r.m_ActiveSelf) : Engine.AllGameObjects(false);
			foreach (var g in starts.Where(g => g.name == first).ToList())
			{
				var t = rest.Length == 0 ? g.transform : g.transform.Find(rest);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject?.transform;
		public override string name { get => m_GameObject?.name ?? ""; set { if (m_GameObject != null) m_GameObject.name = value; } }

		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public Component GetComponent(string type) => m_GameObject.GetComponent(type);
		public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();

		public void SendMessage(string m) => m_GameObject.SendMessage(m);
		public void SendMessage(string m, SendMessageOptions o) => m_GameObject.SendMessage(m, o);
		public void SendMessageUpwards(string m) => m_GameObject.SendMessageUpwards(m);
		public void SendMessageUpwards(string m, object v) => m_GameObject.SendMessageUpwards(m, v);
		public void BroadcastMessage(string m, SendMessageOptions o) => m_GameObject.BroadcastMessage(m, o);
	}

	public class Behaviour : Component
	{
		[SerializeField] internal bool m_Enabled = true;
		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (!(this is MonoBehaviour mb)) return;
				if (value) Engine.AwakeComponent(mb);
				else if (mb.m_EnableCalled) { mb.m_EnableCalled = false; Engine.Call(mb, "OnDisable"); }
			}
		}
		public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
	}
}
