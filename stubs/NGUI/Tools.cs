// Stand-in replacing NGUI's helpers NGUITools, NGUIMath, NGUIText and its input dispatcher UICamera.
// UICamera here reads no devices: the host feeds touches through Press / Move / Release / Click,
// which set UICamera.currentTouch and send NGUI's messages (OnPress, OnDragStart, OnDrag,
// OnDragEnd, OnClick) to the touched object, as NGUI's dispatcher would.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent)
	{
		var go = new GameObject("GameObject");
		Attach(parent, go);
		return go;
	}

	/// <summary>A copy of prefab under parent, with its local position, rotation and scale reset.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = Object.Instantiate(prefab);
		go.name = prefab.name;
		Attach(parent, go);
		return go;
	}

	public static T AddChild<T>(GameObject parent) where T : Component
	{
		var go = AddChild(parent);
		go.name = typeof(T).Name;
		return go.AddComponent<T>();
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (parent == null) return;
		var t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	public static T AddWidget<T>(GameObject go, int depth) where T : UIWidget
	{
		var w = AddChild<T>(go);
		w.depth = depth;
		return w;
	}

	/// <summary>A BoxCollider sized to the widget on go, so touches can reach it.</summary>
	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		if (go == null) return null;
		var box = go.GetComponent<BoxCollider>();
		if (box == null) box = go.AddComponent<BoxCollider>();
		var w = go.GetComponent<UIWidget>();
		if (w != null) w.ResizeCollider();
		return box;
	}

	public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }

	public static void SetActive(GameObject go, bool state, bool compatibilityMode)
	{
		if (go != null && go.activeSelf != state) go.SetActive(state);
	}

	public static T FindInParents<T>(GameObject go) where T : Component { return go == null ? null : FindInParents<T>(go.transform); }

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (var t = trans; t != null; t = t.parent)
		{
			var comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static bool IsChild(Transform parent, Transform child)
	{
		for (var t = child; t != null; t = t.parent) if (t == parent) return true;
		return false;
	}

	/// <summary>Sends funcName to every active object of the loaded scenes.</summary>
	public static void Broadcast(string funcName)
	{
		foreach (var go in Object.FindObjectsOfType<GameObject>())
			if (go != null && go.activeInHierarchy) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
	}
}

public static class NGUIMath
{
	/// <summary>Bounds of every active widget under trans, in world space.</summary>
	public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
	{
		return Collect(trans, null);
	}

	/// <summary>Bounds of every active widget under content, in relativeTo's local space.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		return Collect(content, relativeTo);
	}

	static Bounds Collect(Transform root, Transform space)
	{
		var b = new Bounds(space != null ? Vector3.zero : (root != null ? root.position : Vector3.zero), Vector3.zero);
		if (root == null) return b;
		bool any = false;
		foreach (var w in root.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			foreach (var c in w.worldCorners)
			{
				var p = space != null ? space.InverseTransformPoint(c) : c;
				if (any) b.Encapsulate(p);
				else { b = new Bounds(p, Vector3.zero); any = true; }
			}
		}
		return b;
	}
}

/// <summary>Text measuring for TruncateText: a character is fontSize/2 wide (full fontSize for
/// wide scripts), a line fontSize high.</summary>
public static class NGUIText
{
	public static UIFont bitmapFont;
	public static Font dynamicFont;
	public static int fontSize = 16;
	public static int rectWidth = 1000000;
	public static int rectHeight = 1000000;
	public static int maxLines;
	public static float spacingY;

	public static void Update(bool request) { }

	static float CharWidth(char c) { return c < 0x1100 ? fontSize * 0.5f : fontSize; }

	/// <summary>Breaks text into lines that fit rectWidth; cuts it where the lines stop fitting
	/// rectHeight (or maxLines) and returns false then.</summary>
	public static bool WrapText(string text, out string finalText, bool keepCharCount)
	{
		text = text ?? "";
		float lineHeight = Mathf.Max(fontSize + spacingY, 1f);
		int lines = Mathf.Max(1, Mathf.FloorToInt((rectHeight + spacingY) / lineHeight));
		if (maxLines > 0) lines = Mathf.Min(lines, maxLines);
		var sb = new StringBuilder();
		int line = 1;
		float x = 0f;
		for (int i = 0; i < text.Length; ++i)
		{
			char c = text[i];
			float w = c == '\n' ? 0f : CharWidth(c);
			if (c == '\n' || (x + w > rectWidth && x > 0f))
			{
				if (++line > lines) { finalText = sb.ToString(); return false; }
				sb.Append('\n');
				x = 0f;
				if (c == '\n') continue;
				if (c == ' ') continue;
			}
			sb.Append(c);
			x += w;
		}
		finalText = sb.ToString();
		return true;
	}

	static float Hex(string s, int i)
	{
		int v = System.Convert.ToInt32(s.Substring(i, 2), 16);
		return v / 255f;
	}

	public static Color ParseColor24(string text, int offset)
	{
		try { return new Color(Hex(text, offset), Hex(text, offset + 2), Hex(text, offset + 4)); }
		catch (System.Exception) { return Color.white; }
	}

	public static Color ParseColor32(string text, int offset)
	{
		try { return new Color(Hex(text, offset), Hex(text, offset + 2), Hex(text, offset + 4), Hex(text, offset + 6)); }
		catch (System.Exception) { return Color.white; }
	}
}

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject pressed;
		public GameObject dragged;
		public bool dragStarted;
	}

	public static MouseOrTouch currentTouch;
	public static Vector2 lastEventPosition;
	public static float dragThreshold = 5f;

	static MouseOrTouch mTouch;

	public static bool IsPressed(GameObject go) { return mTouch != null && go != null && mTouch.pressed == go; }

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		if (obj == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>A touch goes down on go at screen position pos: OnPress(true).</summary>
	public static void Press(GameObject go, Vector2 pos)
	{
		mTouch = new MouseOrTouch { pos = pos, pressed = go };
		lastEventPosition = pos;
		Send(() => Notify(go, "OnPress", true));
	}

	/// <summary>The touch moves to pos: OnDragStart once past dragThreshold, then OnDrag(delta).</summary>
	public static void Move(Vector2 pos)
	{
		if (mTouch == null) return;
		mTouch.delta = pos - mTouch.pos;
		mTouch.pos = pos;
		mTouch.totalDelta += mTouch.delta;
		lastEventPosition = pos;
		Send(() =>
		{
			if (!mTouch.dragStarted && mTouch.totalDelta.magnitude >= dragThreshold)
			{
				mTouch.dragStarted = true;
				mTouch.dragged = mTouch.pressed;
				Notify(mTouch.dragged, "OnDragStart", null);
			}
			if (mTouch.dragStarted) Notify(mTouch.dragged, "OnDrag", mTouch.delta);
		});
	}

	/// <summary>The touch lifts at pos: OnDragEnd if it dragged, OnPress(false), and OnClick if it
	/// did not drag.</summary>
	public static void Release(Vector2 pos)
	{
		if (mTouch == null) return;
		if (pos != mTouch.pos) Move(pos);
		var touch = mTouch;
		Send(() =>
		{
			if (touch.dragStarted) Notify(touch.dragged, "OnDragEnd", null);
			Notify(touch.pressed, "OnPress", false);
			if (!touch.dragStarted) Notify(touch.pressed, "OnClick", null);
		});
		mTouch = null;
	}

	/// <summary>A tap on go: press and release without moving.</summary>
	public static void Click(GameObject go)
	{
		var col = go == null ? null : go.GetComponent<Collider>();
		if (col != null && !col.enabled) return;   // a touch does not hit an object whose collider is off
		Press(go, lastEventPosition);
		Release(lastEventPosition);
	}

	static void Send(System.Action action)
	{
		currentTouch = mTouch;
		try { action(); }
		finally { currentTouch = null; }
	}
}
