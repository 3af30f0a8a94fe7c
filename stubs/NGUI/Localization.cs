// Stand-in replacing NGUI's Localization and UILocalize.
//
// Language files: Localization asks loadFunction(languageName) for the bytes of one language (the
// game's loader reads the asset "Localize/<languageName>"; without a loader Resources is tried at
// that path). The file is UTF-8 text, one entry a line:
//     key = value
// split at the first '='; key and value are trimmed; a literal \n in a value becomes a line break;
// empty lines and lines starting with "//" or "#" are skipped (a first line "KEY,..." too).
// knownLanguages: the names listed one a line in the file "Languages" (loaded the same way, i.e.
// "Localize/Languages"), plus every language loaded so far.
// Setting `language` remembers it in PlayerPrefs "Language", loads its file and sends OnLocalize
// to every active object, so UILocalize (and the game's own listeners) refresh. While a file
// cannot be loaded yet (bundle not downloaded), lookups retry it and answer with the keys.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	public delegate byte[] LoadFunction(string path);

	public static LoadFunction loadFunction;
	/// <summary>False makes the next lookup (re)load the current language's file.</summary>
	public static bool localizationHasBeenSet;

	static string mLanguage;
	static Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	static List<string> mKnown = new List<string>();
	static bool mKnownLoaded;
	static int mFailedFrame = -1, mKnownFailedFrame = -1;

	/// <summary>Keys and texts of the current language.</summary>
	public static Dictionary<string, string> dictionary { get { EnsureLoaded(); return mDictionary; } }

	public static List<string> knownLanguages
	{
		get
		{
			if (!mKnownLoaded && mKnownFailedFrame != Time.frameCount)
			{
				var bytes = Load("Languages");
				mKnownLoaded = bytes != null;
				if (bytes == null) mKnownFailedFrame = Time.frameCount;
				if (bytes != null)
					foreach (var line in Decode(bytes).Split('\n'))
						if (line.Trim().Length > 0 && !mKnown.Contains(line.Trim())) mKnown.Add(line.Trim());
			}
			return mKnown;
		}
	}

	/// <summary>The current language; unset, the one chosen earlier (PlayerPrefs "Language").
	/// Setting it loads its file and sends OnLocalize; null clears the texts.</summary>
	public static string language
	{
		get
		{
			if (string.IsNullOrEmpty(mLanguage))
			{
				var saved = PlayerPrefs.GetString("Language", "");
				if (!string.IsNullOrEmpty(saved)) mLanguage = saved;
			}
			return mLanguage;
		}
		set
		{
			if (string.IsNullOrEmpty(value))
			{
				mLanguage = null;
				mDictionary = new Dictionary<string, string>();
				localizationHasBeenSet = false;
				return;
			}
			if (value == mLanguage && localizationHasBeenSet) return;
			mLanguage = value;
			PlayerPrefs.SetString("Language", value);
			if (LoadLanguage(value)) NGUITools.Broadcast("OnLocalize");
			else { localizationHasBeenSet = false; mFailedFrame = Time.frameCount; }
		}
	}

	// Texts are loaded on first use; a failed load (file not there yet) is retried once a frame,
	// and when it finally loads the shown texts are refreshed.
	static void EnsureLoaded()
	{
		if (localizationHasBeenSet || mFailedFrame == Time.frameCount) return;
		var lang = language;
		if (string.IsNullOrEmpty(lang)) return;
		if (LoadLanguage(lang)) NGUITools.Broadcast("OnLocalize");
		else mFailedFrame = Time.frameCount;
	}

	static byte[] Load(string name)
	{
		byte[] bytes = null;
		try
		{
			if (loadFunction != null) bytes = loadFunction(name);
			else
			{
				var asset = Resources.Load<TextAsset>("Localize/" + name);
				bytes = asset != null ? asset.bytes : null;
			}
		}
		catch (Exception)
		{
			// A missing file makes the game's loader throw; it counts as absent.
		}
		return bytes;
	}

	static string Decode(byte[] bytes)
	{
		var text = Encoding.UTF8.GetString(bytes);
		return text.Length > 0 && text[0] == '\uFEFF' ? text.Substring(1) : text;
	}

	static bool LoadLanguage(string name)
	{
		var bytes = Load(name);
		if (bytes == null) return false;
		var dict = new Dictionary<string, string>();
		foreach (var raw in Decode(bytes).Split('\n'))
		{
			var line = raw.TrimEnd('\r');
			var trimmed = line.TrimStart();
			if (trimmed.Length == 0 || trimmed.StartsWith("//") || trimmed.StartsWith("#") || trimmed.StartsWith("KEY,")) continue;
			int eq = line.IndexOf('=');
			if (eq <= 0) continue;
			var key = line.Substring(0, eq).Trim();
			if (key.Length > 0) dict[key] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
		mDictionary = dict;
		mLanguage = name;
		localizationHasBeenSet = true;
		if (!mKnown.Contains(name)) mKnown.Add(name);
		return true;
	}

	/// <summary>The text of key in the current language, or the key itself when missing.</summary>
	public static string Get(string key)
	{
		if (string.IsNullOrEmpty(key)) return key;
		EnsureLoaded();
		string val;
		return mDictionary.TryGetValue(key, out val) ? val : key;
	}

	public static bool Exists(string key)
	{
		EnsureLoaded();
		return key != null && mDictionary.ContainsKey(key);
	}
}

/// <summary>Shows the text of `key` on the UILabel (or the sprite name on the UISprite) of its
/// object, when started, when enabled again and when the language changes.</summary>
public class UILocalize : MonoBehaviour
{
	public string key;

	bool mStarted;

	/// <summary>Puts a localized text on the widget; an input's label gets it as its default text.</summary>
	public virtual string value
	{
		set
		{
			if (string.IsNullOrEmpty(value)) return;
			var widget = GetComponent<UIWidget>();
			var label = widget as UILabel;
			var sprite = widget as UISprite;
			if (label != null)
			{
				var input = NGUITools.FindInParents<UIInput>(label.gameObject);
				if (input != null && input.label == label) input.defaultText = value;
				else label.text = value;
			}
			else if (sprite != null)
			{
				sprite.spriteName = value;
				sprite.MakePixelPerfect();
			}
		}
	}

	void OnEnable() { if (mStarted) OnLocalize(); }

	void Start()
	{
		mStarted = true;
		OnLocalize();
	}

	void OnLocalize()
	{
		if (!string.IsNullOrEmpty(key)) value = Localization.Get(key);
	}

	public void SetKey(string key)
	{
		this.key = key;
		InvalidateTarget();
	}

	/// <summary>Applies the text of the current key again (parameters may have changed).</summary>
	public void InvalidateTarget() { OnLocalize(); }
}
