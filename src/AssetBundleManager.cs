using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads assets from the bundles AssetBundleDownloader fetched. A bundle holds one top folder of
/// the game's assets and is named after that folder in lower case, so "Sound/Sound Archive" is read
/// from the bundle "sound" and "ControlPanel" from "controlpanel". Paths are given without
/// extension; the extensions tried are passed by the caller. A missing asset gives null.
/// </summary>
public class AssetBundleManager
{
	private Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

	public bool isInitialized { get; private set; }

	/// <summary>
	/// Takes the downloaded bundles by name. The manifest only listed them for the download, so it
	/// is not kept.
	/// </summary>
	public void Init(AssetBundleManifest manifest, Dictionary<string, AssetBundle> bundles)
	{
		this.bundles = bundles ?? new Dictionary<string, AssetBundle>();
		isInitialized = true;
	}

	/// <summary>
	/// The asset itself, or a copy of it when instantiate is set.
	/// </summary>
	public T GetAssetBundleData<T>(string path, bool instantiate = false, params string[] extensions) where T : Object
	{
		T asset = Load<T>(path, extensions);
		if (asset == null)
		{
			Debug.LogWarning("Cannot find an asset : " + path);
			return null;
		}
		return instantiate ? Object.Instantiate(asset) : asset;
	}

	/// <summary>
	/// A prefab, instantiated by default (a new object at the scene root). dontDestroyOnLoad keeps the
	/// new object across scene loads (SoundPool's audio objects). A path that is not a prefab gives
	/// null, which SoundPool uses to fall back to a plain audio clip.
	/// </summary>
	public GameObject GetAssetBundleDataAsGameObject(string path, bool instantiate = true, bool dontDestroyOnLoad = false)
	{
		GameObject prefab = Load<GameObject>(path, PrefabExtensions);
		if (prefab == null || instantiate == false)
			return prefab;

		GameObject instance = Object.Instantiate(prefab);
		if (dontDestroyOnLoad)
			Object.DontDestroyOnLoad(instance);
		return instance;
	}

	/// <summary>
	/// Every sprite cut from one image (a sprite sheet), or null.
	/// </summary>
	public Sprite[] GetSpritesData(string path, params string[] extensions)
	{
		AssetBundle bundle = FindBundle(path);
		if (bundle == null)
			return null;
		foreach (string name in AssetNames(path, extensions))
		{
			Sprite[] sprites = bundle.LoadAssetWithSubAssets<Sprite>(name);
			if (sprites != null && sprites.Length > 0)
				return sprites;
		}
		return null;
	}

	private static readonly string[] PrefabExtensions = { ".prefab" };

	private T Load<T>(string path, string[] extensions) where T : Object
	{
		AssetBundle bundle = FindBundle(path);
		if (bundle == null)
			return null;
		foreach (string name in AssetNames(path, extensions))
		{
			T asset = bundle.LoadAsset<T>(name);
			if (asset != null)
				return asset;
		}
		return null;
	}

	private AssetBundle FindBundle(string path)
	{
		if (string.IsNullOrEmpty(path))
			return null;
		int slash = path.IndexOf('/');
		string bundleName = (slash < 0 ? path : path.Substring(0, slash)).ToLower();
		AssetBundle bundle;
		// The downloader keeps a null entry for a bundle that failed to download.
		return bundles.TryGetValue(bundleName, out bundle) ? bundle : null;
	}

	/// <summary>
	/// The names an asset may be stored under in its bundle, for each extension (or none): the path
	/// from the top folder ("Sound/Sound Archive.asset"), then the bare file name, which finds an asset
	/// kept in another folder of the bundle (a colourless block's "Block/other/DestroyNormal").
	/// </summary>
	private static IEnumerable<string> AssetNames(string path, string[] extensions)
	{
		if (extensions == null || extensions.Length == 0)
			extensions = new string[] { string.Empty };

		int lastSlash = path.LastIndexOf('/');
		foreach (string extension in extensions)
		{
			yield return path + extension;
			if (lastSlash >= 0)
				yield return path.Substring(lastSlash + 1) + extension;
		}
	}
}
