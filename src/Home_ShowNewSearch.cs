/*
 * Window announcing a new search. Set stores a banner ID, and each frame OnUpdate fetches that
 * banner from BannerImageReader and shows it on objBanner's SpriteRenderer once the sprite exists.
 * Two methods rewrite the main and sub texts for other announcements, and Back closes the window
 * once.
 */
using UnityEngine;

public class Home_ShowNewSearch : KTUIWindowBase
{
    public Home_ShowNewSearch()
    {
        this.isClosed = false;
    }
    public GameObject objBanner;
    public GameObject objMainText;
    public GameObject objSubText;

    public bool isClosed { get; set; }

    /// <summary>
    /// -1 means no banner has been set, and OnUpdate does nothing until Set supplies an ID.
    /// </summary>
    private int nBannerID = -1;

    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (nBannerID != -1)
        {
            Sprite sprite = BannerImageReader.Instance.Get(nBannerID, true).resource;
            // A null sprite is skipped and retried next frame, and the renderer is only reassigned
            // when the sprite differs from the current one.
            if (sprite != null)
            {
                SpriteRenderer renderer = objBanner.GetComponent<SpriteRenderer>();
                if (sprite != renderer.sprite)
                {
                    renderer.sprite = sprite;
                }
            }
        }
    }

    public void Set(int nID)
    {
        nBannerID = nID;
    }

    public void OnPushButton(string name)
    {
        if (this.isClosed == false && name == "Back")
        {
            this.gameObject.Close();
            this.isClosed = true;
        }
    }

    public void UpdateTextStartSearch()
    {
        if (objMainText != null)
        {
            objMainText.ChangeText("7日間限定登場！");
        }
        if (objSubText != null)
        {
            objSubText.SetActive(false);
        }
    }

    public void UpdateTextNewUserKakinItem()
    {
        if (objMainText != null)
        {
            objMainText.ChangeText("７２時間限定商品登場！");
        }
        if (objSubText != null)
        {
            objSubText.ChangeText("詳細は「購入」ボタンから！");
        }
    }
}
