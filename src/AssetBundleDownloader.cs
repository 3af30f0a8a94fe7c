/*
 * Downloads the manifest and then every bundle it lists from a per-platform folder on the server,
 * hands them to AssetBundleManager, raises onDownloadFinished and destroys its own object. Start
 * exits early when no server address is set or the manager is already initialized, and it still
 * raises the finish event in both cases. Otherwise it waits for startFlag. Downloads run one after
 * another as nested coroutines and report names and progress through events. Errors go through
 * OnError.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;

public class AssetBundleDownloader : MonoBehaviour
{
    public static bool developmentVersion = true;

    public string serverAddress;

    public PresentEvent onDownloadFinished;
    public PresentStringValue onStartBundleDownload;
    public PresentRatioValue onDownloadProgress;
    public PresentStringValue onErrorOccured;

    public int expirationDays = 30;
    public int capacityMibs = 100;
    public bool doesShowLog = true;

    public AssetBundleManifest manifest { get; private set; }
    public Dictionary<string, AssetBundle> downloadedBundles { get; private set;}

    /// <summary>
    /// With serverAddress "cdn", platform name "Android" and developmentVersion true, this gives
    /// "cdn/android_d/"; a trailing '/' already on the address is not doubled.
    /// </summary>
    private string baseUrl {
        get {
            // To make End with '/'
            var format = (!serverAddress.EndsWith("/")) ? "{0}/{1}/" : "{0}{1}/";
            
            if(developmentVersion) {
                return string.Format(format, serverAddress, currentPlatform.ToLower() + "_d");
            }

            return string.Format(format, serverAddress, currentPlatform.ToLower());
        }
    }

    private static string currentPlatform {
        get {
            return AssetBundles.Utility.GetPlatformName();
        }
    }

    /// <summary>
    /// Written by other objects; once the early exits have passed, Start polls it once per frame.
    /// </summary>
    public bool startFlag { private get; set; }

    private void Awake()
    {
        // Converts days to seconds and MiB to bytes: 30 days is 2,592,000 s and 100 MiB is
        // 104,857,600 bytes. These are global Caching settings.
        Caching.expirationDelay = expirationDays * 24 * 60 * 60;
        Caching.maximumAvailableDiskSpace = capacityMibs * 1024 * 1024;
    }

    IEnumerator Start()
    {
        // Check server Addresss
        if(string.IsNullOrEmpty(serverAddress)) {
            onDownloadFinished.Invoke();
            yield break;
        }

        if(SingletonWithoutMono<AssetBundleManager>.Instance.isInitialized) {
            onDownloadFinished.Invoke();
            yield break;
        }

        DontDestroyOnLoad(gameObject);

        while (!startFlag) {
            yield return null;
        }

        Log("Start AssetBundle Download!!! >>>>>");

        Clear();

        yield return StartCoroutine(DownloadManifest());

        if (manifest == null) {
            OnError(PossibleError.cannotFindManifest);
            yield break;
        }

        // Each nested StartCoroutine is awaited, so the next bundle starts only after the previous
        // one has finished.
        foreach (var bundleName in manifest.GetAllAssetBundles()) {
            yield return StartCoroutine(DownloadAssetBundle(new AssetBundleIdentifier(bundleName, manifest.GetAssetBundleHash(bundleName))));
        }

        // OK!!
        Log("AssetBundle Download Finished!!! >>>>>");

        // The manager receives the manifest and the filled dictionary before listeners are told
        // that the download is done.
        SingletonWithoutMono<AssetBundleManager>.Instance.Init(
            manifest, downloadedBundles);
        onDownloadFinished.Invoke();

        Destroy(gameObject);
    }

    private void Clear()
    {
        manifest = null;

        if(downloadedBundles == null) {
            downloadedBundles = new Dictionary<string, AssetBundle>();
        }
        downloadedBundles.Clear();
    }

    private IEnumerator DownloadManifest()
    {
        // The manifest bundle sits in the platform folder under the unlowercased platform name,
        // e.g. "cdn/android_d/Android".
        var url = baseUrl + currentPlatform;

        AssetBundle bundle = null;

        onStartBundleDownload.Invoke("manifest");

        yield return StartDownload(url, new Hash128(), out_bundle =>
        {
            bundle = out_bundle;
        });

        // A failed or empty download leaves bundle null, which Start then reports as a missing
        // manifest.
        manifest = bundle != null ? bundle.LoadAsset<AssetBundleManifest>("assetbundlemanifest") : null;
    }

    private IEnumerator DownloadAssetBundle(AssetBundleIdentifier bundleId)
    {
        // Keyed by the lowercased name, so once one variant of a bundle is stored, any later
        // variant is skipped.
        if (downloadedBundles.ContainsKey(bundleId.name)) {
            Log("Skip duplicated bundle : " + bundleId.rawName);
            yield break;
        }

        var url = baseUrl + bundleId.rawName;

        AssetBundle bundle = null;

        onStartBundleDownload.Invoke(bundleId.name);

        yield return StartDownload(url, bundleId.hash, out_bundle => {
            bundle = out_bundle;
        });

        // If the download ended without an error but gave no bundle, a null entry is stored under
        // the name.
        downloadedBundles.Add(bundleId.name, bundle);
    }

    private IEnumerator StartDownload(string url, Hash128 hash, Action<AssetBundle> onFinish)
    {
        Log("DownloadStart : " + url);

        WWW www = null;

        // Creating the request can fail on cache storage; both I/O and access exceptions are
        // reported as a full disk.
        try {
            www = Download(url, hash);
        } catch (System.IO.IOException) {
            DiskFullError();
        } catch (System.UnauthorizedAccessException) {
            DiskFullError();
        }

        if (www == null) {
            yield break;
        }

        while (!www.isDone) {
            yield return null;

            onDownloadProgress.Invoke(www.progress, 1.0f);
        }

        using (www) {
            if (!string.IsNullOrEmpty(www.error)) {
                DownloadFailed(www.error);
                yield break;
            }

            var bundle = www.assetBundle;
            if (bundle != null) {
                onFinish(bundle);
            }

            Log("Download finished");
        }
    }

    private struct AssetBundleIdentifier
    {
        public readonly string name;
        public readonly string variant;
        public readonly string rawName;
        public readonly Hash128 hash;

        const char separator = '.';

        /// <summary>
        /// Splits at '.': "Tiles.HD" gives name "tiles" and variant "HD", while rawName keeps the
        /// original text for the URL.
        /// </summary>
        public AssetBundleIdentifier(string rawName, Hash128 hash)
        {
            this.rawName = rawName;
            this.hash = hash;

            var splited = rawName.Split(separator);
            name = splited[0].ToLower();

            if (splited.Length > 1) {
                variant = splited[1];
            } else {
                variant = null;
            }
        }
    }

    private static WWW Download(string url, Hash128 hash)
    {
        // A valid hash goes through Unity's cache, so an unchanged bundle is not fetched again;
        // without one, a plain uncached request is made.
        if (hash.isValid) {
            return WWW.LoadFromCacheOrDownload(url, hash);
        } else {
            return new WWW(url);
        }
    }

    private void DownloadFailed(string error)
    {
        // Error text containing "Rebuild" is treated as a client/server version mismatch, and any
        // other text as a connection error.
        if (error.Contains("Rebuild")) {
            OnError(PossibleError.clientVersionMismatch);
        } else {
            OnError(PossibleError.connectionError);
        }
    }

    private void DiskFullError()
    {
        OnError(PossibleError.storageIsFull);
    }

    private void Log(string logMessage)
    {
        if (!doesShowLog) {
            return;
        }
    }

    private void OnError(string message)
    {
        // Stops every coroutine on this component, including Start. After an error,
        // onDownloadFinished is not raised and the object is not destroyed.
        StopAllCoroutines();

        onErrorOccured.Invoke(message);
    }

    private static class PossibleError
    {
        public const string cannotFindManifest = "CANNOT_FIND_MANIFEST";
        public const string storageIsFull = "FILE_IO_DISK_FULL";
        public const string clientVersionMismatch = "CLIENT_VERSION_MISMATCH";
        public const string connectionError = "SERVER_CONNECTION_ERROR";
    }
}
