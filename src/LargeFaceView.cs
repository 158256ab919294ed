/*
 * Full-screen viewer for a large face image that is loaded as tiled textures. OnAwake allows one
 * instance at a time through the static isOpen flag. OnStart releases earlier faces, starts an
 * async read for faceId and shows the loading overlay. OnUpdate polls the reader until it
 * finishes, then builds one sprite child per tile under objDragMove and derives the zoom limits
 * from the screen size. OnBeforeScaling and OnBeforeDragging clamp zoom and pan to those limits.
 */
using UnityEngine;



public class LargeFaceView : ExMonoBehaviour
{
    public GameObject objErrorText;
    public GameObject objDragMove;
    public int faceId;

    /// <summary>
    /// Set once the reader has finished, whether the load succeeded or not, so polling stops.
    /// </summary>
    bool m_isInit = false;

    float m_fWXSprite;
    float m_fWYSprite;

    /// <summary>
    /// Scale at which the image width (or height) exactly fills the screen; zoom below it locks
    /// that pan axis.
    /// </summary>
    float m_fScaleMinX;
    float m_fScaleMinY;
    float m_fScaleMin;
    /// <summary>
    /// Starts as the default cap of 2.0; after loading it becomes the larger of this cap and the
    /// fit scale.
    /// </summary>
    float m_fScaleMax = 2.0f;

    /// <summary>
    /// Static, so it is shared by all instances; OnDestroyCalled clears it.
    /// </summary>
    public static bool isOpen = false;
    Rect m_moveRect;

    protected override void OnAwake()
    {
        // 多重起動抑止
        if (isOpen)
        {
            // Returns before setting isOpen, so the viewer that is already open keeps the flag.
            GameObject.Destroy(gameObject);
            return;
        }

        base.OnAwake();
        Hook_HelpMessage();
        isOpen = true;
    }

    // OnDestroy時に呼び出される
    protected override void OnDestroyCalled()
    {
        isOpen = false;

        // ローディング非表示
        if (isShowProgressing)
        {
            KTUIRoot.HideProcessing();
            isShowProgressing = false;
        }

        base.OnDestroyCalled();
    }

    protected override void OnStart()
    {
        base.OnStart();

        // 重複しないようにリリースしておく
        if (LargeFaceReader.Instance != null)
        {
            // ReleaseAll followed by UnloadUnusedAssets frees the textures of earlier faces before
            // the new read starts.
            LargeFaceReader.Instance.ReleaseAll();
            Resources.UnloadUnusedAssets();
        }

        // Reader取得
        reader = LargeFaceReader.Instance.Get(faceId);

        // ローディング表示
        KTUIRoot.ShowProcessing(KTUIRoot.ProcessingFadeType.None, reader);
        isShowProgressing = true;
    }


    ResourceManager<LargeFaceResourceData, LargeFaceResourceData>.ResourceReadAsync reader = null;
    bool isShowProgressing = false;

    protected override void OnUpdate()
    {
        base.OnUpdate();
        
        if (!m_isInit)
        {
            // Waits for the reader singleton before touching reader.
            if (LargeFaceReader.Instance == null)
                return;
           

            if (reader.isFinish)
            {
                if (reader.resource != null)
                {
                    // ローディング非表示
                    if (isShowProgressing)
                    {
                        KTUIRoot.HideProcessing();
                        isShowProgressing = false;
                    }

                    objDragMove.SetActive(true);

                    int ix;
                    int iy;

                    // Offsets center the whole image on the parent at 100 pixels per unit; for
                    // example, width 1000 with nDivSize 512 gives -(488)*0.5*0.01 = -2.44.
                    float wxOffset = -(reader.resource.nWidth - reader.resource.nDivSize) * 0.5f * 0.01f;
                    float wyOffset = -(reader.resource.nHeight - reader.resource.nDivSize) * 0.5f * 0.01f;

                    for (iy = 0; iy < reader.resource.nDivWY; ++iy)
                    {
                        for (ix = 0; ix < reader.resource.nDivWX; ++ix)
                        {
                            GameObject objChild = objDragMove.CreateChildObject(string.Format("Sprite_{0}_{1}", iy, ix));
                            SpriteRenderer spriteRenderer = objChild.AddSpriteRenderer();
                            // The last column and row can be narrower: with width 1000 and
                            // nDivSize 512, ix 1 gives min(512, 488) = 488.
                            int nWidthSprite = Mathf.Min(reader.resource.nDivSize, reader.resource.nWidth - ix * reader.resource.nDivSize);
                            int nHeightSprite = Mathf.Min(reader.resource.nDivSize, reader.resource.nHeight - iy * reader.resource.nDivSize);
                            Rect rectSprite = new Rect(0, 0, nWidthSprite, nHeightSprite);
                            // Textures are stored row by row, so the tile at (ix, iy) is at index
                            // ix + iy * nDivWX.
                            spriteRenderer.sprite = Sprite.Create(reader.resource.texture[ix + iy * reader.resource.nDivWX], rectSprite, new Vector2(0.5f, 0.5f));

                            // Each tile is centered on its own pixel span; for ix 1 at width 488,
                            // (512 - 24*0.5)*0.01 - 2.44 = 2.56, which is the distance from the
                            // image center (500) to the tile center (756).
                            objChild.transform.localPosition = new Vector3(
                                ((float)ix * reader.resource.nDivSize - (reader.resource.nDivSize - nWidthSprite) * 0.5f) * 0.01f + wxOffset,
                                ((float)iy * reader.resource.nDivSize - (reader.resource.nDivSize - nHeightSprite) * 0.5f) * 0.01f + wyOffset,
                                1.0f);
                        }
                    }

                    m_fWXSprite = (float)reader.resource.nWidth * 0.01f;
                    m_fWYSprite = (float)reader.resource.nHeight * 0.01f;
                    // wxScreen and wyScreen are compared as pixels here, since the sprite width is
                    // nWidth*0.01 units and the screen is wxScreen*0.01 units in OnBeforeDragging.
                    m_fScaleMinX = CameraMain.Instance.wxScreen / (float)reader.resource.nWidth;
                    m_fScaleMinY = CameraMain.Instance.wyScreen / (float)reader.resource.nHeight;
                    // The fit scale is the smaller axis ratio, so the whole image is visible; for
                    // example, a 640x1136 screen with a 1280x1280 image gives 0.5 and 0.8875, so
                    // the minimum is 0.5 and the maximum stays 2.
                    m_fScaleMin = Mathf.Min(Mathf.Min(m_fScaleMinX, m_fScaleMinY), m_fScaleMax);
                    m_fScaleMax = Mathf.Max(Mathf.Min(m_fScaleMinX, m_fScaleMinY), m_fScaleMax);

                    objDragMove.transform.localScale = new Vector3(m_fScaleMin, m_fScaleMin, 1.0f);
                }
                else
                {
                    // On failure no tiles are built, but m_isInit is still set, so the error text
                    // stays up.
                    objErrorText.ChangeText("Load Error");
                    objErrorText.SetActive(true);
                }
                m_isInit = true;
            }
        }
    }

    public void OnBeforeScaling(KTUIDragMove.ScalingParam param)
    {
        // Zoom is clamped between the fit scale and the maximum worked out on load.
        param.fScale = GameMath.MinMax(param.fScale, m_fScaleMin, m_fScaleMax);
    }

    public void OnBeforeDragging(KTUIDragMove.SlidingParam param)
    {
        Vector3 v = param.movePos;

        // Below this scale the image is narrower than the screen, so horizontal pan is pinned to
        // the center.
        if (param.fScale < m_fScaleMinX)
        {
            v.x = 0;
        }
        else
        {
            // The allowed pan is half the overflow; at scale 1, a 12.8-unit-wide image on a
            // 6.4-unit screen can move ±3.2.
            float x = (m_fWXSprite * param.fScale - CameraMain.Instance.wxScreen * 0.01f) * 0.5f;
            if (v.x < -x)
                v.x = -x;
            else if (v.x > x)
                v.x = x;
        }

        if (param.fScale < m_fScaleMinY)
        {
            v.y = 0;
        }
        else
        {
            // The same half-overflow limit, applied vertically against the screen height.
            float y = (m_fWYSprite * param.fScale - CameraMain.Instance.wyScreen * 0.01f) * 0.5f;
            if (v.y < -y)
                v.y = -y;
            else if (v.y > y)
                v.y = y;
        }

        param.movePos = v;
    }

    /// <summary>
    /// ボタンプッシュイベント
    /// </summary>
    public void OnPushButton(string name)
    {
        // 閉じる
        if (name == "Back")
        {
            Destroy(gameObject);
        }
    }

    // ヘルプメッセージ取得
    public override string GetHelpMessage()
    {
        return string.Empty;
    }
}
