/*
 * Announcement popup. StartDownload fetches an info list through AnnounceData and, if the calling
 * scene is still active and the list is not empty, shows entry 0. Closing the popup or opening an
 * entry's link advances to the next entry, and stepping past the last entry hides the popup. Each
 * shown entry loads its banner asynchronously.
 */
using UnityEngine;

public class AnnounceUI : PopupUI
{
    public SpriteRenderer bannerImage;

    Vector3 bannerImageOriginScale;

    int currentIndex;

    AnnounceData data;

    protected override void Awake()
    {
        base.Awake();
        
        data = new AnnounceData(this);

        bannerImageOriginScale = bannerImage.transform.localScale;
    }

    void OnOpenLinkBtn()
    {
        if (!Visible) return;

        Application.OpenURL(data.InfoAt(currentIndex).url);

        ShowNext();
    }

    public override void OnCloseBtn()
    {
        if (!Visible) return;
        
        ShowNext();
    }

    void ShowNext()
    {
        ShowAt(currentIndex + 1);
    }

    public void StartDownload(GameSceneControl fromScene)
    {
        data.DownloadInfoList(() =>
        {
            if (!fromScene.IsActiveScene) return;
            if (data.InfoCount == 0) return;

            ShowAt(0);
        });
    }

    void ShowAt(int index)
    {
        if (index < 0 || index >= data.InfoCount)
        {
            Show(false);
            return;
        }

        Show(true);

        currentIndex = index;

        bannerImage.sprite = null;

        AnnounceData.Info info = data.InfoAt(currentIndex);
        data.DownloadBanner(info.bannerUrl, () =>
        {
            // A later ShowAt may have changed currentIndex before this download finished, so a
            // late banner is dropped rather than overwriting the entry now shown.
            if (index != currentIndex) return;
            bannerImage.sprite = data.banner;
            // Scales the banner so its width maps to 420 units relative to the original scale; for
            // example, an 840-pixel-wide sprite gets half the original scale.
            bannerImage.transform.localScale = bannerImageOriginScale * (420.0f / bannerImage.sprite.rect.width);
        });
    }
}
