// Stand-in for the Unity engine's KeyCode enum (the keys the host can send).
namespace UnityEngine
{
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319 }
}
