// Stand-in for the Unity engine's UnityEngine.Object: identity (a destroyed object compares equal to null),
// name, instance id, Instantiate (deep copy with references inside the copy remapped), Destroy, Find*.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId = 1;
		internal int m_InstanceID = s_nextId++;
		internal bool m_Destroyed;
		internal bool m_DestroyPending;
		string m_Name = "";

		public virtual string name { get => m_Name; set => m_Name = value ?? ""; }
		public override int GetHashCode() => m_InstanceID;
		public override bool Equals(object other) => other is Object o ? this == o : (other == null && !IsAlive(this));
		public override string ToString() => IsAlive(this) ? name + " (" + GetType().FullName + ")" : "null";

		internal static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o.m_Destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = !IsAlive(a), bn = !IsAlive(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => IsAlive(o);

		// ---- Destroy ----
		public static void Destroy(Object obj)
		{
			if (!IsAlive(obj) || obj.m_DestroyPending) return;
			obj.m_DestroyPending = true;
			Engine.pendingDestroys.Add(obj);
		}
		public static void DestroyObject(Object obj) => Destroy(obj);
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Marks the root of the hierarchy, whereas Unity only accepts root GameObjects or
			// components on them and warns otherwise.
			if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
		}

		// ---- Find ----
		public static Object FindObjectOfType(Type type) => Engine.FindObjects(type, false).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object[] FindObjectsOfType(Type type) => Engine.FindObjects(type, false).ToArray();
		public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T), false).Cast<T>().ToArray();

		// ---- Instantiate ----
		public static Object Instantiate(Object original) => Cloner.Clone(original);
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
	}

	/// <summary>Deep copy of a GameObject hierarchy / ScriptableObject, with Unity's serialization rules for fields.</summary>
	internal static class Cloner
	{
		internal static Object Clone(Object original)
		{
			if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is ScriptableObject so)
			{
				var copy = (ScriptableObject)ScriptableObject.CreateInstance(so.GetType());
				CopyFields(so, copy, new Dictionary<object, object> { [so] = copy });
				copy.name = so.name + "(Clone)";
				return copy;
			}
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				var c = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, c, new Dictionary<object, object>());
				c.name = original.name;
				return c;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component, Component)>();
			GameObject root;
			Engine.suspend++;
			try
			{
				root = CloneGo(srcGo, map, pairs);
				foreach (var (s, d) in pairs) CopyFields(s, d, map);
			}
			finally { Engine.suspend--; }
			root.name = srcGo.name + "(Clone)";
			var st = srcGo.transform; var dt = root.transform;
			dt.m_LocalPosition = st.position; dt.m_LocalRotation = st.rotation;
			Engine.Awaken(root);
			return original is Component comp ? (Object)map[comp] : root;
		}

		static GameObject CloneGo(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var go = new GameObject(src.name);
			map[src] = go;
			go.tag = src.tag; go.layer = src.layer; go.m_ActiveSelf = src.m_ActiveSelf;
			var st = src.transform; var dt = go.transform;
			map[st] = dt;
			dt.m_LocalPosition = st.m_LocalPosition; dt.m_LocalRotation = st.m_LocalRotation; dt.m_LocalScale = st.m_LocalScale;
			foreach (var c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				var nc = go.AddComponentRaw(c.GetType());
				map[c] = nc;
				pairs.Add((c, nc));
			}
			pairs.Add((st, dt));
			foreach (var child in st.m_Children.ToArray())
			{
				if (child.m_Destroyed) continue;
				var cg = CloneGo(child.gameObject, map, pairs);
				cg.transform.SetParentRaw(dt);
			}
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
		internal static FieldInfo[] SerializedFields(Type t)
		{
			lock (s_fields)
			{
				if (s_fields.TryGetValue(t, out var r)) return r;
				var list = new List<FieldInfo>();
				for (var x = t; x != null && x != typeof(object) && x != typeof(Object); x = x.BaseType)
					foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsInitOnly || f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
						if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
						if (f.GetCustomAttribute<System.Runtime.CompilerServices.CompilerGeneratedAttribute>() != null) continue;
						list.Add(f);
					}
				return s_fields[t] = list.ToArray();
			}
		}

		internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (var f in SerializedFields(src.GetType()))
			{
				if (!IsSerializableType(f.FieldType) && f.DeclaringType != typeof(Events.UnityEventBase)) continue;
				f.SetValue(dst, Convert(f.GetValue(src), f.FieldType, map));
			}
		}

		static bool IsSerializableType(Type t)
		{
			// Every value type counts as serializable here, while Unity only serializes custom
			// structs marked [Serializable].
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			return t.IsClass && !t.IsAbstract && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(IDictionary).IsAssignableFrom(t);
		}

		static object Convert(object v, Type declared, Dictionary<object, object> map)
		{
			// A null field stays null in the copy, unlike Unity's serializer, which has no null
			// for custom classes and gives a new instance.
			if (v == null) return null;
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (v is Object uo) return map.TryGetValue(uo, out var m) ? m : uo;
			if (v is Delegate d)
			{
				Delegate res = null;
				foreach (var part in d.GetInvocationList())
				{
					var p = part;
					if (part.Target != null && map.TryGetValue(part.Target, out var nt))
						p = Delegate.CreateDelegate(part.GetType(), nt, part.Method);
					res = Delegate.Combine(res, p);
				}
				return res;
			}
			if (t.IsValueType) return v;
			if (v is Array arr)
			{
				var et = t.GetElementType();
				var na = Array.CreateInstance(et, arr.Length);
				for (int i = 0; i < arr.Length; i++) na.SetValue(Convert(arr.GetValue(i), et, map), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var et = t.GetGenericArguments()[0];
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) nl.Add(Convert(e, et, map));
				return nl;
			}
			// Through the map, two fields that share one plain class instance share one copy, and
			// the copy keeps the runtime subclass, whereas Unity's default serialization
			// duplicates shared instances and uses the field's declared type.
			if (map.TryGetValue(v, out var done)) return done;
			if (!IsSerializableType(t)) return v;
			object copy;
			try { copy = Activator.CreateInstance(t, true); }
			catch { copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
			map[v] = copy;
			CopyFields(v, copy, map);
			return copy;
		}
	}
}
