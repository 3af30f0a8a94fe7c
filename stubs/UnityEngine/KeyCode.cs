// Stand-in for the Unity engine's KeyCode enum (the keys the host can send).
namespace UnityEngine
{
	public enum KeyCode { Escape = 27 }
}
