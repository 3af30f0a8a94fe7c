// Stand-in for the Unity engine's asset types: TextAsset, Texture/Texture2D, Sprite, AudioClip, Font, Material,
// Shader, Mesh, RuntimeAnimatorController, and Resources. Art and sound are blank placeholders that hold values.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Only the PNG header is read, so no pixels are kept, and a JPEG leaves width and height as
	/// they were; Unity decodes either format and takes the image's own size.
	/// </summary>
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
		public virtual int width => m_Width;
		public virtual int height => m_Height;
	}

	public class Texture2D : Texture
	{
		Texture2D() { }
		public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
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
		[SerializeField] internal Rect m_Rect = new Rect(0, 0, 2, 2);
		[SerializeField] internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
		[SerializeField] internal float m_PixelsPerUnit = 100f;
		/// <summary>The corners of the sprite's rectangle in local units around the pivot.</summary>
		public Vector2[] vertices
		{
			get
			{
				float w = m_Rect.width / m_PixelsPerUnit, h = m_Rect.height / m_PixelsPerUnit, x0 = -m_Pivot.x * w, y0 = -m_Pivot.y * h;
				return new[] { new Vector2(x0, y0), new Vector2(x0 + w, y0), new Vector2(x0, y0 + h), new Vector2(x0 + w, y0 + h) };
			}
		}
	}

	public sealed class AudioClip : Object
	{
		[SerializeField] internal float m_Length = 1f;
		public float length => m_Length;
	}

	public sealed class Font : Object
	{
		public Material material { get; }
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
		/// <summary>
		/// Every name gives a new shader here, so this never returns null; Unity returns null for a
		/// shader it cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
		public static int PropertyToID(string name) { lock (s_Ids) { if (!s_Ids.TryGetValue(name, out var id)) s_Ids[name] = id = s_Ids.Count + 1; return id; } }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
		Material() { }
		public Material(Shader shader) { name = shader != null ? shader.name : ""; }
		static string K(int id) => "#" + id;
		public void SetFloat(int id, float v) => m_Props[K(id)] = v;
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; } = new Vector3[0];
		public int[] triangles { get; } = new int[0];
		public int vertexCount => vertices.Length;
	}

	public class RuntimeAnimatorController : Object { }

	public static class Resources
	{
		/// <summary>Only prefabs the host registered (EngineHost.RegisterPrefab) can be loaded; anything else gives null.</summary>
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type systemTypeInstance)
		{
			var g = EngineHost.LoadPrefab(path);
			if (g == null) return null;
			if (systemTypeInstance.IsInstanceOfType(g)) return g;
			return typeof(Component).IsAssignableFrom(systemTypeInstance) ? g.GetComponent(systemTypeInstance) : null;
		}
		public static T[] FindObjectsOfTypeAll<T>() where T : Object => Engine.FindObjects(typeof(T), true).Cast<T>().ToArray();
		/// <summary>
		/// This completes at once and frees nothing, whereas Unity unloads unreferenced assets
		/// before the operation is done.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
	}
}
