/*
 * Shows a profile picture by first restoring the texture's original image and then downloading
 * from the URL. The download is cached under a name made only of the URL's digits.
 */
using UnityEngine;
using System.Text.RegularExpressions;

[RequireComponent(typeof(UITexture))]
public class ProfileDownloader : MonoBehaviour
{
    public bool forceDownload;

    UITexture texture;

    Texture defaultImage;

    void Init()
    {
        texture = GetComponent<UITexture>();
        defaultImage = texture.mainTexture;
    }

    public void Set(string url)
    {
        if (texture == null)
        {
            Init();
        }

        texture.mainTexture = defaultImage;

        if (string.IsNullOrEmpty(url))
        {
            return;
        }

        var imageId = Regex.Replace(url, "[^0-9]", "");
        imageId += ".jpg";

        ImageDownLoader.StartDownload(url, texture, imageId, forceDownload, 1);
    }
}
