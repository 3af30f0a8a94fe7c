/*
 * Downloads an image to a local folder through a DownLoader component, then loads the saved file
 * into a UITexture. StartDownload attaches or reuses this component on the texture's object and
 * passes the widget's current size. Initialize adds a DownLoader and starts it with
 * OnDownLoadComplete as the callback. For an existing or newly saved file, the texture is built
 * from disk and applied, the listener runs, and both components are destroyed; disabling the
 * object destroys them as well.
 */
using System;
using UnityEngine;

public class ImageDownLoader : MonoBehaviour {
    public delegate void OnLoadComplete();

    private string downloadUrl;
    private UITexture texture;
    private Vector2 size;
    private int depth;

    private DownLoader imgLoader;
    private string fileName;
    private string downloadPath;

    
    private OnLoadComplete callback;


    public static void StartDownload(string urlPath,UITexture texture, bool forceDownloadEvenIfAlreadyExist,int depth=1) {
        var downloader = texture.gameObject.GetOrAddComponent<ImageDownLoader>();
        downloader.Initialize(GameConstant.DownloadedImages, urlPath, texture,texture.localSize, forceDownloadEvenIfAlreadyExist, depth);
    }
    
    public static void StartDownload(string urlPath,UITexture texture,string fileName, bool forceDownloadEvenIfAlreadyExist,int depth=1) {
        var downloader = texture.gameObject.GetOrAddComponent<ImageDownLoader>();
        downloader.Initialize(GameConstant.DownloadedImages, urlPath,fileName, texture,texture.localSize, forceDownloadEvenIfAlreadyExist,depth);
    }
    
    public void Initialize(string parentPath, string urlPath, UITexture texture,Vector2 size, bool forceDownloadEvenIfAlreadyExist,int depth=1) {
        Initialize(parentPath,urlPath, CreateFileName(urlPath),texture, size,forceDownloadEvenIfAlreadyExist,depth);
    }

    public void Initialize(string parentPath,string urlPath, string fileName,UITexture texture, Vector2 size, bool forceDownloadEvenIfAlreadyExist,int depth=1) {
        this.downloadUrl = urlPath;
        this.texture = texture;
        this.size = size;
        this.depth = depth;

        this.fileName = fileName;

        this.downloadPath = parentPath;

        // Each call adds another DownLoader; the field keeps only the latest one, and only that
        // one is destroyed later.
        imgLoader = gameObject.AddComponent<DownLoader>();
        
        var downType = forceDownloadEvenIfAlreadyExist ? DownLoadType.FORCE_DOWNLOAD : DownLoadType.RETRY;
        imgLoader.DownLoad(urlPath, parentPath, fileName, (OnDownLoadComplete), downType);
    }

    private void OnDisable() {
        Destroy(imgLoader);
        Destroy(gameObject.GetComponent<ImageDownLoader>());
    }

    /// <summary>
    /// The listener is read when loading finishes, so setting it affects only a completion that has
    /// not happened yet.
    /// </summary>
    public void SetListenner(OnLoadComplete callback) {
        this.callback = callback;
    } 

    private void OnDownLoadComplete(DownResponse response, WWW result) {
        // Any other response leaves the texture unchanged and the components in place.
        if (response != DownResponse.FILE_EXITS && response != DownResponse.FILE_SAVED) {
            return;
        }

        OnProfileTexutreChange(fileName);
    }

    private void OnProfileTexutreChange(string saveFileName) {
        // The widget is sized from the captured size, truncated to ints, and not from the image's
        // own dimensions.
        SetProfileTexture(texture, GetProfileTexture(downloadPath,saveFileName), (int)size.x, (int)size.y,depth);
        if (callback != null) {
            callback.Invoke();
        }
        Destroy(imgLoader);
        Destroy(gameObject.GetComponent<ImageDownLoader>());
    }

    private static string CreateFileName(string urlPath) {
        var fileName = FileUtile.GetPathInFileName(urlPath);

        if (string.IsNullOrEmpty(fileName)) {
            // Used when no file name comes out of the URL: each non-alphanumeric character becomes
            // an underscore, so "img?id=7" gives "img_id_7.jpg".
            fileName = System.Text.RegularExpressions.Regex.Replace(urlPath, @"[^a-zA-Z0-9]", "_");
            fileName += ".jpg";
        }

        return fileName;
    }

    
    public static Texture2D GetProfileTexture(string downloadPath, string filepath) {
        // The 1x1 texture is a placeholder; LoadImage resizes it to the decoded image.
        var temp = new Texture2D(1, 1);
        temp.LoadImage(FileUtile.GetBytes(downloadPath, filepath));

        return temp;
    }

    public static void SetProfileTexture(UITexture adjust, Texture2D temp, int width, int height,int depth=1) {
        adjust.mainTexture = temp;
        adjust.depth = depth;
        adjust.width = width;
        adjust.height = height;

    }

}
