// Stand-in for the Unity engine's Input (keys) and Camera (one fixed orthographic mapping:
// screen Screen.width x Screen.height, the camera's position at the screen centre, orthographicSize world units
// from the centre to the top edge; 720x1280 with size 6.4 gives 100 pixels per world unit).
// Input is fed by the host through EngineHost.KeyDown; one key per frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Input
	{
		internal static readonly Queue<KeyCode> s_Queue = new Queue<KeyCode>();
		static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) => s_KeysDown.Contains(key);

		internal static void Reset() { s_Queue.Clear(); s_KeysDown.Clear(); }

		/// <summary>Start of a frame: drop last frame's key, apply the next queued one.</summary>
		internal static void BeginFrame()
		{
			s_KeysDown.Clear();
			if (s_Queue.Count > 0) s_KeysDown.Add(s_Queue.Dequeue());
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
		public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
	}
}
