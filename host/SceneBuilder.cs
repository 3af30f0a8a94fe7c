// The host's part of a scene: makes the objects a scene or prefab holds and fills their serialized
// references the way a saved scene would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	public class SceneBuilder
	{
		const int MaxDepth = 5;
		readonly List<Component> made = new List<Component>();
		readonly Transform root;

		/// <summary>A builder whose objects go under a new root object (the scene's 2D root when it holds a BackButtonProcessor).</summary>
		public SceneBuilder(string rootName)
		{
			root = new GameObject(rootName).transform;
		}

		public GameObject rootObject => root.gameObject;

		/// <summary>T on the root object itself (a prefab's main component).</summary>
		public T Root<T>() where T : Component
		{
			var c = root.gameObject.AddComponent<T>();
			made.Add(c);
			return c;
		}

		/// <summary>A scene object named name holding T (under parent, else the root); empty fields of this game type elsewhere in the scene are pointed at it.</summary>
		public T Make<T>(string name, Component parent = null) where T : Component => (T)Make(typeof(T), name, parent);

		public Component Make(Type type, string name, Component parent = null)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent != null ? parent.transform : root, false);
			var c = go.AddComponent(type);
			made.Add(c);
			return c;
		}

		/// <summary>Fills every made object's empty serialized references; call once after the explicit lines.</summary>
		public GameObject Finish()
		{
			foreach (var c in made.ToList())
				Fill(c, 0);
			foreach (var c in made)
				if (StartsInactive(c))
					c.gameObject.SetActive(false);
			return root.gameObject;
		}

		void Fill(Component c, int depth)
		{
			for (var t = c.GetType(); t != null && t.Assembly == typeof(UIPopupBase).Assembly; t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Serialized(f) || f.GetValue(c) != null && !(f.GetValue(c) is UnityEngine.Object o && o == null))
						continue;
					f.SetValue(c, Value(f.FieldType, f.Name, c, depth));
				}
			}
		}

		static bool StartsInactive(Component c) =>
			c is UIPopupBase || c.GetType().GetCustomAttribute<ForceDeactivateGameObjectOnStartupAttribute>(true) != null;

		static bool Serialized(FieldInfo f) =>
			!f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized && !f.Name.Contains("<")
			&& (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null);

		object Value(Type type, string name, Component owner, int depth)
		{
			if (type == typeof(string))
				return "";
			if (type.IsArray)
				return Array.CreateInstance(type.GetElementType(), 0);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return Activator.CreateInstance(type);
			if (typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(type) && !type.IsAbstract)
				return Activator.CreateInstance(type);
			if (type == typeof(GameObject))
				return depth < MaxDepth ? Scenes.Child(name, owner) : null;
			if (type == typeof(Transform))
				return depth < MaxDepth ? Scenes.Child(name, owner).transform : null;
			if (typeof(Component).IsAssignableFrom(type))
			{
				var existing = made.FirstOrDefault(m => type.IsInstanceOfType(m) && m.GetType().Assembly == typeof(UIPopupBase).Assembly);
				if (existing != null)
					return existing;
				if (type.IsAbstract || depth >= MaxDepth)
					return null;
				var go = Scenes.Child(name, owner);
				var c = go.AddComponent(type);
				if (c is UILocalize)
					go.AddComponent<UILabel>();
				if (StartsInactive(c))
					go.SetActive(false);
				Fill(c, depth + 1);
				return c;
			}
			if (type.IsClass && !type.IsAbstract && type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null && !typeof(UnityEngine.Object).IsAssignableFrom(type))
				return Activator.CreateInstance(type);
			return null;
		}
	}
}
