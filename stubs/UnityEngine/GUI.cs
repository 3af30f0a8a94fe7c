// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent, GUISkin, GUIUtility)
// and Gizmos: calls draw nothing; styles and contents hold their values.
namespace UnityEngine
{
	public class GUIContent
	{
		public string text { get; set; } = "";
		public GUIContent(string text) { this.text = text ?? ""; }
	}

	public class GUIStyleState { public Color textColor { get; set; } = Color.black; }

	public class GUIStyle
	{
		public int fontSize { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { if (other != null) { fontSize = other.fontSize; normal = new GUIStyleState { textColor = other.normal.textColor }; } }
		/// <summary>A rough size: 0.6 of the font size per character, 1.2 of it per line.</summary>
		public Vector2 CalcSize(GUIContent content)
		{
			int fs = fontSize > 0 ? fontSize : 12;
			return new Vector2((content?.text?.Length ?? 0) * fs * 0.6f, fs * 1.2f);
		}
	}

	public sealed class GUISkin : ScriptableObject
	{
		public GUIStyle label { get; } = new GUIStyle();
	}

	public static class GUI
	{
		static GUISkin s_Skin;
		public static GUISkin skin => s_Skin ?? (s_Skin = ScriptableObject.CreateInstance<GUISkin>());
		public static void Label(Rect position, string text, GUIStyle style) { }
	}

	public static class GUILayout
	{
		public static void Label(string text) { }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
	}

	public static class GUIUtility
	{
		/// <summary>The clipboard, kept in memory. Internal, as the game reads it by reflection (non-public).</summary>
		internal static string systemCopyBuffer { get; set; } = "";
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}
}
