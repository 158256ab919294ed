/*
 * Shows one row of the guide list, with the localized title and a "new" marker for guides not yet
 * seen. The banner and icon groups both have layouts with their own bound adjustment, but
 * OnChangeItemData always hides both. The bounds recorded on the first data change are the base
 * for the banner layout's height change.
 */
using UnityEngine;

// ガイドのリストコンポーネント。
public class HomeGuideSelectItem : SelectDlgItemBase<ConstGuideData>
{
    public enum GuideType
    {
        NONE = 0,
        BANNER,
        ICON,
    }
    public enum LinkType
    {
        NONE = 0,
        DUNGEON,
        SEARCH,
        WEB,
        SHOP,

        NUM
    }

    public GameObject objBannerGroup;
    public GameObject objIconGroup;

    public KTUIDrawFont objTitle;
    public KTUIDrawFont objBannerText;
    public KTUIDrawFont objBannerPromptText;
    public GameObject objInfo;
    public EventBannerIcon objBannerImg;
    public KTUIDrawFont objIconText;
    public SpriteRenderer objIconImg;
    public SpriteRenderer objNew;

    private float fDefaultBoundY;
    private float fDefaultLineHeight;
    /// <summary>
    /// Fallback height, used when no KTUIBoundObject is found on the first run.
    /// </summary>
    private float fDefaultBoundHeight = 2.5f;

    private bool bFirstRun = true;

    public HomeGuideSelectItem() { bFirstRun = true; }

    protected override void OnChangeItemData()
    {
        // Defaults are captured once, before any layout has changed the bounds.
        if(bFirstRun)
        {
            GetBounds();
            bFirstRun = false;
        }

        // Both optional groups are turned off on every data change, so only the title and new
        // marker stay visible.
        ToggleBanner(false);
        ToggleIcon(false);

        UpdateSelf();
    }

    public void UpdateSelf()
    {
        objTitle.Text = itemData.title.Localize();
        // The marker is visible while the guide's seen flag is not set.
        objNew.gameObject.SetActive(!GameData.Instance.guideFlags.IsSeen(itemData.id));
    }

    private void ToggleBanner(bool bActive)
    {
        // If any of the parts it uses is missing, the group is left as it is.
        if (objBannerGroup == null ||
            objBannerText == null || objBannerImg == null)
        {
            return;
        }

        if(bActive)
        {
            objTitle        .Text       = itemData.title.Localize();
            objBannerText   .Text       = "Text";
            objBannerImg    .resourceID = 0;
            UpdateBannerBounds();
        }

        objBannerGroup.SetActive(bActive);
    }

    private void ToggleIcon(bool bActive)
    {
        if (objIconGroup == null ||
            objIconText == null || objIconImg == null)
        {
            return;
        }

        if (bActive)
        {
            objTitle        .Text = itemData.title.Localize();
            objIconText     .Text = "Text";
            UpdateIconBounds();
        }

        objIconGroup.SetActive(bActive);
    }

    private void GetBounds()
    {
        KTUIBoundObject boundThis   = this.gameObject.GetComponent<KTUIBoundObject>();
        if(boundThis)
        {
            fDefaultBoundY          = boundThis.bound.y;
            fDefaultBoundHeight     = boundThis.bound.height;
        }

        if(objBannerText)
        {
            fDefaultLineHeight      = objBannerText.m_fStringHeight;
        }
    }

    private void UpdateBannerBounds()
    {
        if (objBannerText)
        {
            // Rebuilds the text mesh first so that m_fStringHeight reflects the current text.
            objBannerText.UpdateMesh(false, false);
            float fHeightDiff           = objBannerText.m_fStringHeight - fDefaultLineHeight;
            KTUIBoundObject boundThis   = this.gameObject.GetComponent<KTUIBoundObject>();

            if (boundThis)
            {
                // Grows the bound by the extra text height and moves its centre down by half of
                // it. Example: default height 2.5, line height 0.5, text height 1.5 gives height
                // 3.5 and y lowered by 0.5.
                boundThis.bound.height  = fDefaultBoundHeight + fHeightDiff;
                boundThis.bound.y       = fDefaultBoundY - (fHeightDiff * 0.5f);
            }
        }
    }

    private void UpdateIconBounds()
    {
        KTUIBoundObject boundThis       = this.gameObject.GetComponent<KTUIBoundObject>();
        if (boundThis)
        {
            // The icon layout uses fixed bounds rather than the captured defaults.
            boundThis.bound.height      = 2.5f;
            boundThis.bound.y           = -0.2f;
        }
    }
}
