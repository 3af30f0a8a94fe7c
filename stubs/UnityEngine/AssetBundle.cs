// Stand-in for the Unity engine's AssetBundle, AssetBundleManifest, Hash128 and Caching.
//
// A bundle is a zip of one folder of assets/; file paths inside the zip are relative to that folder.
// LoadAsset matches names case-insensitively against the path inside the zip, with or without extension,
// optionally prefixed with folder names (e.g. "Sound/Sound Archive" finds "Sound Archive.asset"), or the bare
// file name. What it gives, by the requested type (or, for Object, by the file's extension):
//   TextAsset        - the file's text and bytes (any file)
//   ScriptableObject - CreateInstance(type), then the fields from the .asset file's JSON (objects, arrays, enums by
//                      name or number; a string in an Object-typed field is an asset path, loaded from this bundle
//                      or any other loaded one). A "$type" key names the class when the requested type is abstract.
//   Sprite, Texture2D, Texture, AudioClip - blank placeholders named like the file (same object on each load)
//   Sprite[]         - LoadAssetWithSubAssets of an image: one blank sprite per line of "<image file>.sprites" beside it
//                      (e.g. "tiles.png.sprites"), in order; without that file, the one sprite named like the image
//   GameObject       - the prefab the host registered with EngineHost.RegisterPrefab for the .prefab file's path
//                      (tried as "<bundle name>/<path inside the bundle>" and as the path inside the bundle; a bundle
//                      from WWW is named after the last segment of its URL; null if none is registered)
//
// Manifest format: the manifest bundle (named after the platform) is a zip holding "manifest.txt": one bundle
// name per line, optionally followed by whitespace and a 32-hex-digit hash (no hash: Hash128 is not valid and the
// game downloads the bundle afresh), optionally followed by dependencies (ignored).
// Empty lines and lines starting with '#' are skipped. LoadAsset<AssetBundleManifest>("assetbundlemanifest") reads it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		internal static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
		readonly Dictionary<string, byte[]> m_Files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, Object> m_Cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, Object[]> m_Sheets = new Dictionary<string, Object[]>(StringComparer.OrdinalIgnoreCase);

		AssetBundle() { }
		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			var b = new AssetBundle();
			try
			{
				using (var zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
					foreach (var e in zip.Entries)
					{
						if (e.FullName.EndsWith("/")) continue;
						using (var s = e.Open()) { var ms = new MemoryStream(); s.CopyTo(ms); b.m_Files[e.FullName.Replace('\\', '/')] = ms.ToArray(); }
					}
			}
			catch (InvalidDataException) { Engine.LogError("Failed to read data for the AssetBundle."); return null; }
			s_Loaded.Add(b);
			return b;
		}

		IEnumerable<string> Match(string name)
		{
			if (string.IsNullOrEmpty(name)) yield break;
			name = name.Replace('\\', '/').Trim('/');
			foreach (var path in m_Files.Keys)
			{
				var noExt = StripExt(path);
				var file = path.Substring(path.LastIndexOf('/') + 1);
				if (Eq(name, path) || Eq(name, noExt) || Eq(name, file) || Eq(name, StripExt(file))
					|| name.EndsWith("/" + path, StringComparison.OrdinalIgnoreCase) || name.EndsWith("/" + noExt, StringComparison.OrdinalIgnoreCase))
					yield return path;
			}
		}
		static bool Eq(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		static string StripExt(string p) { int d = p.LastIndexOf('.'); return d > p.LastIndexOf('/') ? p.Substring(0, d) : p; }
		static string Ext(string p) => Path.GetExtension(p).ToLowerInvariant();
		static readonly string[] s_Images = { ".png", ".jpg", ".jpeg", ".psd", ".tga", ".bmp", ".gif" };
		static readonly string[] s_Audio = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };

		/// <summary>The type an asset file gives when loaded as Object.</summary>
		static Type NaturalType(string path, byte[] data)
		{
			var ext = Ext(path);
			if (ext == ".prefab") return typeof(GameObject);
			if (s_Images.Contains(ext)) return typeof(Texture2D);
			if (s_Audio.Contains(ext)) return typeof(AudioClip);
			if (ext == ".asset") { var t = DeclaredType(data); if (t != null) return t; }
			return typeof(TextAsset);
		}
		static Type DeclaredType(byte[] data)
		{
			try
			{
				using (var doc = JsonDocument.Parse(data))
					if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty("$type", out var t)) return Engine.FindType(t.GetString());
			}
			catch { }
			return null;
		}

		bool Fits(string path, Type type)
		{
			var ext = Ext(path);
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return ext == ".prefab";
			if (type == typeof(Sprite) || typeof(Texture).IsAssignableFrom(type)) return s_Images.Contains(ext);
			if (type == typeof(AudioClip)) return s_Audio.Contains(ext);
			if (typeof(ScriptableObject).IsAssignableFrom(type)) return ext == ".asset";
			return true;
		}

		public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;
		public Object LoadAsset(string name, Type type)
		{
			if (type == typeof(AssetBundleManifest) && Eq(name, "assetbundlemanifest"))
				return m_Files.TryGetValue("manifest.txt", out var mf) ? AssetBundleManifest.Parse(Encoding.UTF8.GetString(mf)) : null;
			foreach (var path in Match(name).OrderBy(p => p.Length))
			{
				if (!Fits(path, type) && type != typeof(Object) && type != typeof(TextAsset)) continue;
				var o = Load(path, type == typeof(Object) ? NaturalType(path, m_Files[path]) : type);
				if (o != null && type.IsInstanceOfType(o)) return o;
				if (o is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
			}
			return null;
		}

		Object Load(string path, Type type)
		{
			var key = path + "|" + type.FullName;
			if (m_Cache.TryGetValue(key, out var cached) && cached) return cached;
			var data = m_Files[path];
			var fileName = Path.GetFileNameWithoutExtension(path);
			Object o = null;
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) o = (name.Length > 0 ? EngineHost.LoadPrefab(name + "/" + StripExt(path)) : null) ?? EngineHost.LoadPrefab(StripExt(path));
			else if (type == typeof(Sprite)) o = new Sprite { name = fileName };
			else if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D(2, 2) { name = fileName };
			else if (type == typeof(AudioClip)) o = new AudioClip { name = fileName };
			else if (type == typeof(TextAsset)) o = new TextAsset(data) { name = fileName };
			else if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				var t = type.IsAbstract || type == typeof(ScriptableObject) ? DeclaredType(data) : type;
				if (t == null || t.IsAbstract || !type.IsAssignableFrom(t)) return null;
				var so = (ScriptableObject)Activator.CreateInstance(t, true);
				so.name = fileName;
				m_Cache[key] = so;
				try
				{
					using (var doc = JsonDocument.Parse(data, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
						JsonFields.Fill(so, doc.RootElement, this);
				}
				catch (Exception e) { Engine.LogError("Asset " + path + ": " + e.Message); }
				Engine.CallPlain(so, "Awake");
				Engine.CallPlain(so, "OnEnable");
				return so;
			}
			if (o != null) m_Cache[key] = o;
			return o;
		}

		public T[] LoadAssetWithSubAssets<T>(string name) where T : Object => LoadAssetWithSubAssets(name, typeof(T)).Cast<T>().ToArray();
		/// <summary>For an image with a "&lt;file&gt;.sprites" file beside it (one sprite name a line): those sprites, in order.</summary>
		public Object[] LoadAssetWithSubAssets(string name, Type type)
		{
			if (type == typeof(Sprite) || type == typeof(Object))
				foreach (var path in Match(name).OrderBy(p => p.Length))
					if (s_Images.Contains(Ext(path)) && m_Files.TryGetValue(path + ".sprites", out var list))
					{
						var key = path + "|sprites";
						if (!m_Sheets.TryGetValue(key, out var sheet))
							m_Sheets[key] = sheet = Encoding.UTF8.GetString(list).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).Select(l => (Object)new Sprite { name = l }).ToArray();
						return sheet;
					}
			var o = LoadAsset(name, type);
			return o == null ? new Object[0] : new[] { o };
		}

		/// <summary>Resolves an asset path written in a .asset file: this bundle first, then every loaded one.</summary>
		internal Object Resolve(string path, Type type)
		{
			var o = LoadAsset(path, type);
			if (o != null) return o;
			foreach (var b in s_Loaded.ToArray()) if (b != this && (o = b.LoadAsset(path, type)) != null) return o;
			return null;
		}
	}

	public class AssetBundleManifest : Object
	{
		readonly List<string> m_Names = new List<string>();
		readonly Dictionary<string, Hash128> m_Hashes = new Dictionary<string, Hash128>();
		internal static AssetBundleManifest Parse(string text)
		{
			var m = new AssetBundleManifest { name = "AssetBundleManifest" };
			foreach (var raw in text.Split('\n'))
			{
				var line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				var parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				m.m_Names.Add(parts[0]);
				m.m_Hashes[parts[0]] = parts.Length > 1 ? Hash128.Parse(parts[1]) : new Hash128();
			}
			return m;
		}
		public string[] GetAllAssetBundles() => m_Names.ToArray();
		public Hash128 GetAssetBundleHash(string assetBundleName) => m_Hashes.TryGetValue(assetBundleName, out var h) ? h : new Hash128();
	}

	[Serializable]
	public struct Hash128 : IEquatable<Hash128>
	{
		[SerializeField] uint m_u32_0, m_u32_1, m_u32_2, m_u32_3;
		public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3) { m_u32_0 = u32_0; m_u32_1 = u32_1; m_u32_2 = u32_2; m_u32_3 = u32_3; }
		public bool isValid => m_u32_0 != 0 || m_u32_1 != 0 || m_u32_2 != 0 || m_u32_3 != 0;
		public static Hash128 Parse(string hashString)
		{
			hashString = (hashString ?? "").PadRight(32, '0');
			uint P(int i) { uint.TryParse(hashString.Substring(i * 8, 8), System.Globalization.NumberStyles.HexNumber, null, out var v); return v; }
			return new Hash128(P(0), P(1), P(2), P(3));
		}
		public override string ToString() => m_u32_0.ToString("x8") + m_u32_1.ToString("x8") + m_u32_2.ToString("x8") + m_u32_3.ToString("x8");
		public bool Equals(Hash128 o) => m_u32_0 == o.m_u32_0 && m_u32_1 == o.m_u32_1 && m_u32_2 == o.m_u32_2 && m_u32_3 == o.m_u32_3;
		public override bool Equals(object o) => o is Hash128 h && Equals(h);
		public override int GetHashCode() => (int)(m_u32_0 ^ m_u32_1 ^ m_u32_2 ^ m_u32_3);
	}

	/// <summary>The download cache used by WWW.LoadFromCacheOrDownload (a folder under persistentDataPath).</summary>
	public static class Caching
	{
		internal static string CacheFolder => Path.Combine(Application.persistentDataPath, "cache", "bundles");
		public static int expirationDelay { get; set; } = 150 * 24 * 60 * 60;
		public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
	}

	/// <summary>Sets serialized fields of an object from JSON (the .asset files' format).</summary>
	internal static class JsonFields
	{
		internal static void Fill(object target, JsonElement obj, AssetBundle bundle)
		{
			if (obj.ValueKind != JsonValueKind.Object) return;
			var fields = Cloner.SerializedFields(target.GetType());
			foreach (var p in obj.EnumerateObject())
			{
				var f = fields.FirstOrDefault(x => x.Name == p.Name)
					?? fields.FirstOrDefault(x => x.GetCustomAttributes<Serialization.FormerlySerializedAsAttribute>().Any(a => a.oldName == p.Name))
					?? fields.FirstOrDefault(x => string.Equals(x.Name, p.Name, StringComparison.OrdinalIgnoreCase));
				if (f == null) continue;
				try { f.SetValue(target, Convert(p.Value, f.FieldType, bundle, f.GetValue(target))); }
				catch (Exception e) { Engine.LogError("Field " + target.GetType().Name + "." + f.Name + ": " + e.Message); }
			}
		}

		internal static object Convert(JsonElement v, Type t, AssetBundle bundle, object existing = null)
		{
			if (v.ValueKind == JsonValueKind.Null || v.ValueKind == JsonValueKind.Undefined) return t.IsValueType ? Activator.CreateInstance(t) : null;
			var nt = Nullable.GetUnderlyingType(t);
			if (nt != null) return Convert(v, nt, bundle);
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0) || (v.ValueKind == JsonValueKind.String && bool.TryParse(v.GetString(), out var bb) && bb);
			if (t.IsEnum)
			{
				if (v.ValueKind == JsonValueKind.Number) return Enum.ToObject(t, v.GetInt64());
				var s = v.GetString();
				return long.TryParse(s, out var n) ? Enum.ToObject(t, n) : Enum.Parse(t, s.Replace('|', ','), true);
			}
			if (t.IsPrimitive || t == typeof(decimal))
			{
				double d = v.ValueKind == JsonValueKind.String ? double.Parse(v.GetString(), System.Globalization.CultureInfo.InvariantCulture) : v.GetDouble();
				return System.Convert.ChangeType(t == typeof(char) ? (object)(int)d : d, t, System.Globalization.CultureInfo.InvariantCulture);
			}
			if (typeof(Object).IsAssignableFrom(t))
				return v.ValueKind == JsonValueKind.String && bundle != null ? bundle.Resolve(v.GetString(), t) : null;
			if (t.IsArray)
			{
				var et = t.GetElementType();
				var items = v.ValueKind == JsonValueKind.Array ? v.EnumerateArray().ToList() : new List<JsonElement>();
				var arr = Array.CreateInstance(et, items.Count);
				for (int i = 0; i < items.Count; i++) arr.SetValue(Convert(items[i], et, bundle), i);
				return arr;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var et = t.GetGenericArguments()[0];
				var list = (IList)Activator.CreateInstance(t);
				if (v.ValueKind == JsonValueKind.Array) foreach (var e in v.EnumerateArray()) list.Add(Convert(e, et, bundle));
				return list;
			}
			if (v.ValueKind != JsonValueKind.Object) return existing;
			object o = t.IsValueType ? Activator.CreateInstance(t) : (existing ?? Activator.CreateInstance(t, true));
			var fields = Cloner.SerializedFields(t);
			foreach (var p in v.EnumerateObject())
			{
				var f = fields.FirstOrDefault(x => x.Name == p.Name) ?? fields.FirstOrDefault(x => string.Equals(x.Name, p.Name, StringComparison.OrdinalIgnoreCase));
				if (f != null) f.SetValue(o, Convert(p.Value, f.FieldType, bundle, f.GetValue(o)));
			}
			return o;
		}
	}
}
