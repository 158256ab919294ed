/*
 * A row for a simple selection dialog that shows an item's text. When a width marker is set, the
 * row shrinks the text horizontally every frame to fit the marker's width. It can also show a
 * remaining-time banner for a limited event.
 */
using UnityEngine;

public class SimpleSelectItem : SelectDlgItemBase<SimpleSelect.Item>
{
    public GameObject objText;

    public GameObject objTextRange;

    public GameObject objTextLimitEvent;
    public GameObject objLimitEventCoin;

	/// <summary> 期間限定イベント残り時間表示バナー表示位置 </summary>
	public Transform objRemainTimeBannerPos;
	/// <summary> 期間限定イベント残り時間表示バナー（Prefab) </summary>
	public GameObject objRemainTimeBannerPrefab = null;
	/// <summary> 期間限定イベント残り時間表示バナー </summary>
	private RemainTimeBanner m_remainTimeBannerCache = null;

    // Use this for initialization
    void Start()
    {
        if (objTextRange != null)
        {
            // The marker is never drawn; only its localScale.x is used as the target width.
            objTextRange.GetComponent<Renderer>().enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (objTextRange != null)
        {
            var boundsText = this.objText.GetComponent<Renderer>().bounds;

            // Skips empty text, whose near-zero width would otherwise be a divisor.
            if (boundsText.size.x > 0.001f)
            {
                float fScaleX;

                fScaleX = this.objText.transform.localScale.x;
                // New scale = current scale × target width / drawn width. Example: scale 1, target
                // 4, width 5 gives 0.8; the next frame measures 4 and keeps 0.8, so the value
                // settles.
                fScaleX = fScaleX * this.objTextRange.transform.localScale.x / this.objText.GetComponent<Renderer>().bounds.size.x;

                // Capped at 1 so short text is never stretched.
                if (fScaleX > 1.0f)
                {
                    fScaleX = 1.0f;
                }

                this.objText.transform.localScale = new Vector3(fScaleX, 1.0f, 1.0f);
            }
        }
    }

    public void SetText(string text)
    {
        if (objTextRange != null)
        {
            // Resets the scale first so the next Update measures the new text at full size.
            this.objText.transform.localScale = Vector3.one;
        }
        this.objText.ChangeText(text);
    }

    protected override void OnChangeItemData()
    {
        if (objTextRange != null)
        {
            this.objText.transform.localScale = Vector3.one;
        }

        if (this.itemData == null)
        {
            // A null item shows empty text.
            this.objText.ChangeText(string.Empty);
        }
        else
        {
            this.objText.ChangeText(this.itemData.m_szText);

        }
    }

    /// <summary>
    /// 残り時間を設定
    /// </summary>
    /// <param name='isUseTimeEnd'>期限がついているかどうか</param>
    /// <param name='timeEnd'>終了時間</param> 
    public void SetTimeEnd(bool isUseTimeEnd, NetworkDateTime timeEnd)
    {
        GameFuncs.InstantiateComponentWithCache(objRemainTimeBannerPrefab, ref m_remainTimeBannerCache, objRemainTimeBannerPos);
        // If the cache call leaves no banner, the time is silently not shown.
        if (m_remainTimeBannerCache == null) { return; }
        m_remainTimeBannerCache.SetTimeEnd(isUseTimeEnd, timeEnd);
    }
}
