// Stand-in for the Unity engine's Input (touches, mouse, keys) and Camera (one fixed orthographic mapping:
// screen Screen.width x Screen.height, the camera's position at the screen centre, orthographicSize world units
// from the centre to the top edge; 720x1280 with size 6.4 gives 100 pixels per world unit).
// Input is fed by the host through EngineHost (PointerDown/PointerMove/PointerUp/KeyDown); one event per frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal enum Kind { Down, Move, Up, Key }
		internal static readonly Queue<(Kind kind, Vector2 pos, KeyCode key)> s_Queue = new Queue<(Kind, Vector2, KeyCode)>();
		static readonly List<Touch> s_Touches = new List<Touch>();
		static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
		static Vector3 s_Mouse;
		static bool s_Pressed, s_PressedDown, s_PressedUp;
		public static Vector3 mousePosition => s_Mouse;
		public static int touchCount => s_Touches.Count;
		public static Touch[] touches => s_Touches.ToArray();
		public static Touch GetTouch(int index) => s_Touches[index];
		public static bool GetMouseButton(int button) => button == 0 && s_Pressed;
		public static bool GetMouseButtonDown(int button) => button == 0 && s_PressedDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && s_PressedUp;
		public static bool GetKeyDown(KeyCode key) => s_KeysDown.Contains(key);

		internal static void Reset() { s_Queue.Clear(); s_Touches.Clear(); s_KeysDown.Clear(); s_Pressed = s_PressedDown = s_PressedUp = false; s_Mouse = Vector3.zero; }

		/// <summary>Start of a frame: drop last frame's transient states, apply the next queued event.</summary>
		internal static void BeginFrame(float dt)
		{
			s_PressedDown = s_PressedUp = false;
			s_KeysDown.Clear();
			for (int i = s_Touches.Count - 1; i >= 0; i--)
			{
				var t = s_Touches[i];
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) { s_Touches.RemoveAt(i); continue; }
				t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero;
				s_Touches[i] = t;
			}
			if (s_Queue.Count == 0) return;
			var (kind, pos, key) = s_Queue.Dequeue();
			if (kind == Kind.Key) { s_KeysDown.Add(key); return; }
			var prev = (Vector2)s_Mouse;
			s_Mouse = new Vector3(pos.x, pos.y, 0f);
			if (kind == Kind.Down)
			{
				s_Pressed = true; s_PressedDown = true;
				s_Touches.Clear();
				s_Touches.Add(new Touch { fingerId = 0, position = pos, phase = TouchPhase.Began, tapCount = 1 });
				return;
			}
			if (s_Touches.Count == 0) { if (kind == Kind.Up && s_Pressed) { s_Pressed = false; s_PressedUp = true; } return; }
			var tc = s_Touches[0];
			tc.deltaPosition = pos - prev; tc.position = pos;
			tc.phase = kind == Kind.Up ? TouchPhase.Ended : TouchPhase.Moved;
			s_Touches[0] = tc;
			if (kind == Kind.Up) { s_Pressed = false; s_PressedUp = true; }
		}
	}

	public class Camera : Behaviour
	{
		[SerializeField] public float orthographicSize = 6.4f;
		public static Camera main => Engine.AllGameObjects(false).Where(g => g.CompareTag("MainCamera")).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
		public static Camera[] allCameras => Engine.AllGameObjects(false).SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled).ToArray();

		float PixelsPerUnit => Screen.height / (2f * orthographicSize);
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var c = transform.position; var k = PixelsPerUnit;
			return new Vector3((p.x - c.x) * k + Screen.width / 2f, (p.y - c.y) * k + Screen.height / 2f, p.z - c.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			var c = transform.position; var k = PixelsPerUnit;
			return new Vector3((s.x - Screen.width / 2f) / k + c.x, (s.y - Screen.height / 2f) / k + c.y, c.z + s.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		public Vector3 WorldToViewportPoint(Vector3 p) => ScreenToViewportPoint(WorldToScreenPoint(p));
		public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(ViewportToScreenPoint(v));
	}
}
