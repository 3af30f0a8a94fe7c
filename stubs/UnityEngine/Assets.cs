// Stand-in for the Unity engine's asset types: TextAsset, Texture/Texture2D, Sprite, AudioClip, Font, Material,
// Shader, Mesh, RuntimeAnimatorController, and Resources. Art and sound are blank placeholders that hold values.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes ?? new byte[0]; }
		public byte[] bytes => (byte[])m_Bytes.Clone();
		public string text
		{
			get
			{
				int start = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, start, m_Bytes.Length - start);
			}
		}
		public override string ToString() => text;
	}

	public class Texture : Object
	{
		[SerializeField] protected int m_Width = 2, m_Height = 2;
		public virtual int width { get => m_Width; set => m_Width = value; }
		public virtual int height { get => m_Height; set => m_Height = value; }
	}

	public class Texture2D : Texture
	{
		Texture2D() { }
		public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
		public void Apply() { }
		/// <summary>Reads the size from a PNG header; a JPEG is accepted as it is; other data is refused.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47)
			{
				m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
				return true;
			}
			return data[0] == 0xFF && data[1] == 0xD8;
		}
	}

	public sealed class Sprite : Object
	{
		[SerializeField] internal Texture2D m_Texture;
		[SerializeField] internal Rect m_Rect = new Rect(0, 0, 2, 2);
		[SerializeField] internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
		[SerializeField] internal float m_PixelsPerUnit = 100f;
		public Texture2D texture => m_Texture ?? (m_Texture = new Texture2D((int)m_Rect.width, (int)m_Rect.height) { name = name });
		public Rect rect => m_Rect;
		public Vector2 pivot => new Vector2(m_Pivot.x * m_Rect.width, m_Pivot.y * m_Rect.height);
		public float pixelsPerUnit => m_PixelsPerUnit;
		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0));
		/// <summary>The corners of the sprite's rectangle in local units around the pivot.</summary>
		public Vector2[] vertices
		{
			get
			{
				float w = m_Rect.width / m_PixelsPerUnit, h = m_Rect.height / m_PixelsPerUnit, x0 = -m_Pivot.x * w, y0 = -m_Pivot.y * h;
				return new[] { new Vector2(x0, y0), new Vector2(x0 + w, y0), new Vector2(x0, y0 + h), new Vector2(x0 + w, y0 + h) };
			}
		}
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
			new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = pivot, m_PixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
	}

	public sealed class AudioClip : Object
	{
		[SerializeField] internal float m_Length = 1f;
		public float length => m_Length;
	}

	public sealed class Font : Object
	{
		public Material material { get; set; }
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
		public static Shader Find(string name) => new Shader { name = name };
		public static int PropertyToID(string name) { lock (s_Ids) { if (!s_Ids.TryGetValue(name, out var id)) s_Ids[name] = id = s_Ids.Count + 1; return id; } }
	}

	public class Material : Object
	{
		[SerializeField] Shader m_Shader;
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
		Material() { }
		public Material(Shader shader) { m_Shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source) { m_Shader = source.m_Shader; name = source.name; foreach (var kv in source.m_Props) m_Props[kv.Key] = kv.Value; }
		public Shader shader { get => m_Shader; set => m_Shader = value; }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => m_Props.TryGetValue("_MainTex", out var v) ? v as Texture : null; set => m_Props["_MainTex"] = value; }
		static string K(int id) => "#" + id;
		public void SetFloat(string n, float v) => m_Props[n] = v;
		public void SetFloat(int id, float v) => m_Props[K(id)] = v;
		public float GetFloat(string n) => m_Props.TryGetValue(n, out var v) && v is float f ? f : 0f;
		public float GetFloat(int id) => GetFloat(K(id));
		public void SetColor(string n, Color v) => m_Props[n] = v;
		public void SetColor(int id, Color v) => m_Props[K(id)] = v;
		public Color GetColor(string n) => m_Props.TryGetValue(n, out var v) && v is Color c ? c : Color.white;
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Color[] colors { get; set; } = new Color[0];
		public int[] triangles { get; set; } = new int[0];
		public int vertexCount => vertices.Length;
		public Bounds bounds { get; set; }
		public void Clear() { vertices = new Vector3[0]; colors = new Color[0]; triangles = new int[0]; }
	}

	public class RuntimeAnimatorController : Object { }

	public static class Resources
	{
		/// <summary>Only prefabs the host registered (EngineHost.RegisterPrefab) can be loaded; anything else gives null.</summary>
		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type systemTypeInstance)
		{
			var g = EngineHost.LoadPrefab(path);
			if (g == null) return null;
			if (systemTypeInstance.IsInstanceOfType(g)) return g;
			return typeof(Component).IsAssignableFrom(systemTypeInstance) ? g.GetComponent(systemTypeInstance) : null;
		}
		public static Object[] FindObjectsOfTypeAll(Type type) => Engine.FindObjects(type, true).ToArray();
		public static T[] FindObjectsOfTypeAll<T>() where T : Object => Engine.FindObjects(typeof(T), true).Cast<T>().ToArray();
		public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
	}
}
