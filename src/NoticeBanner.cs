/*
 * Represents one notice banner entry. Set stores the data, and OnEnable starts downloading its
 * image into the texture. The button is enabled only when a link exists. A click opens the link
 * only if UrlRedirector accepts it.
 */
using UnityEngine;

public class NoticeBanner : SimpleListElementPresenter<NoticeLoader.BannerData> 
{
    public UITexture bannerImage;

    public NoticeLoader.BannerData data;

    public UIButton button;

    public override void Set(int idx, NoticeLoader.BannerData bannerData)
    {
        data = bannerData;
    }

    private void OnEnable()
    {
        // Reads data, so Set must have been called before the object is enabled.
        ImageDownLoader loader = gameObject.AddComponent<ImageDownLoader>();
        loader.Initialize(GameConstant.DownloadedImages, data.imageUrl, data.imageName, bannerImage, bannerImage.localSize, false, bannerImage.depth);
        button.isEnabled = !string.IsNullOrEmpty(data.link);
    }

    public void ClickEvent()
    {
        if (string.IsNullOrEmpty(data.link))
        {
            return;
        }

        if (UrlRedirector.IsValidURL(data.link))
        {
            Application.OpenURL(data.link);
        }
    }
}
