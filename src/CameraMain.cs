using UnityEngine;


public class CameraMain : MonoBehaviour
{
    private static CameraMain __instance;
    public GameObject objDummy = null;

    public float wxScreenAddRate = 0.0f;
    public float wyScreenAddRate = 0.0f;
    public float wxScreenAdd = 0.0f;
    public float wyScreenAdd = 0.0f;

    public float noiseAdd = 0.0f;
	public Material matrialBitBlit = null;
	public Material matrialBitBlitC = null;

    public Material materialBackWall = null;
    public Texture2D textureBackWall = null;
    public float backWallScrollSpeedX = 0;
    public float backWallScrollSpeedY = 0;
    float backWallScrollX = 0;
    float backWallScrollY = 0;

    protected PostEffect_Noise m_cPS_Noise = null;
    public Texture2D postEffectNoiseTexture = null;

    private int iPrevScreenWidth = 0;
    private int iPrevScreenHeight = 0;
    

    public const float aspectMin = 3f / 2f;
    public const float aspectMax = 1.775f;
    public const float baseAspect = 3f / 2f;
    public const float baseWxScreen = 640f;
    public float wxScreen = 640;
    public float wyScreen = 960;

    public Color colorPostEffectMono = Color.white;

    private CameraMain()
    {
        __instance = this;
    }

    public static CameraMain Instance
    {
        get{return __instance;}
    }

    public bool bSizeChanged
    {
        get;
        set;
    }

    public static GameObject GetDummyObj()
    {
        return __instance.objDummy;
    }
    


    void Awake()
    {
        UpdateScreenSize();

        InitNoise();
    }

    void InitNoise()
    {
        if (m_cPS_Noise != null)
            return;

        m_cPS_Noise = new PostEffect_Noise();
        m_cPS_Noise.m_isCreateRenderTexture = false;
        m_cPS_Noise.Init(postEffectNoiseTexture);
    }


    void Start()
    {
        DontDestroyOnLoad(gameObject);

        GameObject screen = null;
        foreach (Transform child in transform)
        {
            GameObject go = child.gameObject;
            if (go.name == "Screen")
            {
                screen = go;
                break;
            }
        }
        if (screen)
        {
            wxScreen = screen.transform.localScale.x * 100f;
            wyScreen = screen.transform.localScale.y * 100f;

            if (screen.GetComponent<Renderer>() != null)
            {
                screen.GetComponent<Renderer>().enabled = false;
            }
        }

    }

    void OnDestroy()
    {
        if (m_cPS_Noise != null)
        {
            m_cPS_Noise.Release();
        }
    }

    void Update()
    {
        if (noiseAdd > 0.000001f && m_cPS_Noise != null)
        {
            m_cPS_Noise.m_fAlpha = noiseAdd;
        }

        UpdateScreenSize();
    }

    void UpdateScreenSize()
    {
        float fAspect = GameMath.MinMax((float)Screen.height / (float)Screen.width, aspectMin, aspectMax);

        wxScreen = CameraMain.baseWxScreen;
        wyScreen = CameraMain.baseWxScreen * fAspect;

        float adjustAspect = fAspect - CameraMain.aspectMin;
        wxScreenAdd = 0;
        wyScreenAdd = CameraMain.baseWxScreen * adjustAspect * 0.5f * 0.01f;
        wxScreenAddRate = 0;
        wyScreenAddRate = CameraMain.baseWxScreen * adjustAspect * 0.01f;

        bSizeChanged = false;
        if (iPrevScreenWidth != 0 && Screen.width != iPrevScreenWidth)
        {
            bSizeChanged = true;
        }
        else if (iPrevScreenHeight != 0 && Screen.height != iPrevScreenHeight)
        {
            bSizeChanged = true;
        }

        if (bSizeChanged && MouseManager.Instance != null)
        {
            MouseManager.Instance.OnUpdateScreenSize();
        }

        iPrevScreenWidth = Screen.width;
        iPrevScreenHeight = Screen.height;
    }

    public float GetOrthographicSize()
    {
        return (float)wyScreen * 0.01f * 0.5f;
    }
    public void SetNoiseAlpha(float fAlpha)
    {
        if (m_cPS_Noise != null) m_cPS_Noise.m_fAlpha = fAlpha;
    }
	
    void OnPostRender()
	{
		if( LocalSettingData.Instance.isUsePostEffect )
		{
		RenderTexture rtSrc = GameController.Instance.GetDefaultTargetTexture();
		RenderTexture.active = rtSrc;
		GL.Clear( true, true, Color.black );

		rtSrc = CameraBase.RenderAll( rtSrc );

		    if (rtSrc != null)
		    {
        Rect rectTex = CameraMain.GetCameraRect(new Rect(0, 0, 1, 1), rtSrc);
        int nBaseWidth = (int)(rectTex.width * rtSrc.width + 0.5f);
        int nBaseHeight = (int)(rectTex.height * rtSrc.height + 0.5f);

        Rect rectScreenFull = CameraMain.GetCameraRect(new Rect(0, 0, 1, 1));
        int width = (int)(rectScreenFull.width * Screen.width + 0.5f);
        int height = (int)(rectScreenFull.height * Screen.height + 0.5f);

        if (Mathf.Abs(width - nBaseWidth) <= 1)
        {
            width = nBaseWidth;
        }
        if (Mathf.Abs(height - nBaseHeight) <= 1)
        {
            height = nBaseHeight;
        }

        Rect rectScreen = new Rect(
            ( (int)(rectScreenFull.xMin * Screen.width + 0.1f) / (float)Screen.width ), 
            ( (int)(rectScreenFull.yMin * Screen.height + 0.1f) / (float)Screen.height ),
            width / (float)Screen.width,
            height / (float)Screen.height);
        Rect rectTex2 = new Rect(
            ( (int)(rectTex.xMin * rtSrc.width + 0.1f) / (float)rtSrc.width ),
            ( (int)(rectTex.yMin * rtSrc.height + 0.1f) / (float)rtSrc.height ),
            rectTex.width,
            rectTex.height );

#if DEBUG || FORCE_PORTRAIT
        _DebugLog( rtSrc, rectTex2 );
#endif

        RenderTexture.active = null;
        GL.Clear(true, true, Color.black);

        InitNoise();

        Material mat;

        if (m_cPS_Noise.m_fAlpha < 0.000001f && matrialBitBlit != null)
        {
            mat = matrialBitBlit;
            mat.mainTexture = rtSrc;
        }
        else
        {
            m_cPS_Noise.m_cColorMono = colorPostEffectMono;
            mat = m_cPS_Noise.SetupMaterial(rtSrc);
        }
        
        GL.PushMatrix();
        GL.LoadOrtho();

        if( rectScreen.xMin > 0.01f || rectScreen.yMin > 0.01f )
        {
            backWallScrollX  += backWallScrollSpeedX * Time.deltaTime;
            backWallScrollX -= (int)backWallScrollX;
            backWallScrollY += backWallScrollSpeedY * Time.deltaTime;
            backWallScrollY -= (int)backWallScrollY;
            materialBackWall.SetPass( 0 );
            float tw = (float)Screen.width / (float)textureBackWall.width;
            float th = (float)Screen.height / (float)textureBackWall.height;
            GL.Begin( GL.QUADS );
            if( rectScreen.xMin > 0.01f )
            {
                // width
                float x0 = rectScreen.xMin + 2f / Screen.width;
                float x1 = rectScreen.xMax - 2f / Screen.width;
                Texturing( new Rect( backWallScrollX, backWallScrollY, tw * x0, th ), new Rect( 0, 0, x0, 1 ) );
                Texturing( new Rect( backWallScrollX + x1 * tw, backWallScrollY, tw * (1 - x1), th ), new Rect( x1, 0, 1 - x1, 1 ) );
            }
            else
            {
                // height
                float y0 = rectScreen.yMin + 2f / Screen.height;
                float y1 = rectScreen.yMax - 2f / Screen.height;
                Texturing( new Rect( backWallScrollX, backWallScrollY, tw, th * y0 ), new Rect( 0, 0, 1, y0 ) );
                Texturing( new Rect( backWallScrollX, backWallScrollY + y1 * th, tw, th * (1 - y1) ), new Rect( 0, y1, 1, 1 - y1 ) );
            }
            GL.End();
        }

        mat.SetPass(0);
        GL.Begin(GL.QUADS);
        Texturing(rectTex2, rectScreen);
        GL.End();

        GL.PopMatrix();
	    }
		}
    }

    [System.Diagnostics.Conditional("DEBUG"), System.Diagnostics.Conditional("FORCE_PORTRAIT")]
    void _DebugLog( RenderTexture tex, Rect rectTex2 ){}

	void Texturing( Rect rectTex, Rect rectScreen )
	{
		GL.TexCoord2(rectTex.xMin, rectTex.yMin);
		GL.Vertex3(rectScreen.xMin, rectScreen.yMin, 0.1f);

		GL.TexCoord2(rectTex.xMax, rectTex.yMin);
		GL.Vertex3(rectScreen.xMax, rectScreen.yMin, 0.1f);

		GL.TexCoord2(rectTex.xMax, rectTex.yMax);
		GL.Vertex3(rectScreen.xMax, rectScreen.yMax, 0.1f);

		GL.TexCoord2(rectTex.xMin, rectTex.yMax);
		GL.Vertex3(rectScreen.xMin, rectScreen.yMax, 0.1f);
	}

    public static Rect GetCameraRect(Rect rect, RenderTexture targetTexture)
    {
        Rect result = new Rect(rect.x, rect.y, rect.width, rect.height);
        GetCameraRectWithRef(ref result, targetTexture);
        return result;
    }
    public static void GetCameraRectWithRef(ref Rect refRect, RenderTexture targetTexture)
    {
        Rect src = refRect;

        GetCameraRectWithRef(ref refRect);

        if (targetTexture == null)
        {
            return;
        }

        // 枠外に水タンクが映るため、カメラビューポートの高さに合わせて調整
        Rect rectCamera = GetCameraRectFull();

        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        float widthRateScreen = 1;

        float widthRateTexture = targetTexture.width / screenWidth;
        float heightRateTexture = targetTexture.height / screenHeight;

        // ズームアウトしているのでテクスチャに収まる範囲で
        if (widthRateTexture < heightRateTexture)
        {
            if (heightRateTexture < 1)
            {
                widthRateScreen = heightRateTexture;
            }
        }
        else if (widthRateTexture < 1)
        {
            widthRateScreen = widthRateTexture;
        }

        // スクリーンサイズで計算し
        float width = (screenWidth * refRect.width * widthRateScreen);
        float height = (screenHeight * refRect.height * widthRateScreen);

        // スクリーン範囲外の場合、テクスチャへ補正する
        float x = (targetTexture.width - (screenWidth * rectCamera.width * widthRateScreen)) * 0.5f + src.xMin * screenWidth * rectCamera.width * widthRateScreen;
        float y = (targetTexture.height - (screenHeight * rectCamera.height * widthRateScreen)) * 0.5f + src.yMin * screenHeight * rectCamera.height * widthRateScreen;

        // レンダーテクスチャに合わせて出力する
        refRect.x = x / targetTexture.width;
        refRect.y = y / targetTexture.height;
        refRect.width = width / targetTexture.width;
        refRect.height = height / targetTexture.height;
    }

    public static Rect GetCameraRect(Rect rect)
    {
        Rect result = new Rect(rect.x, rect.y, rect.width, rect.height);
        GetCameraRectWithRef(ref result);
        return result;
    }
    public static void GetCameraRectWithRef(ref Rect refRect)
    {
        bool isCache = false;
        if (refRect.x == 0.0f && refRect.y == 0.0f && refRect.width == 1.0f && refRect.height == 1.0f)
        {
            isCache = true;
            if (timeCache == Time.time)
            {
                refRect.x = rectCache.x;
                refRect.y = rectCache.y;
                refRect.width = rectCache.width;
                refRect.height = rectCache.height;
                return;
            }
        }

        Rect src = refRect;
        float cameraWidth = Screen.width;
        float cameraHeight = Screen.height;

        float wareWidth = cameraWidth / (float)CameraMain.Instance.wxScreen;
        float wareHeight = cameraHeight / (float)CameraMain.Instance.wyScreen;
        if (wareHeight < wareWidth)
        {
            float xx = (1 - ((float)CameraMain.Instance.wxScreen * cameraHeight) / ((float)CameraMain.Instance.wyScreen * cameraWidth)) * 0.5f;
            float width = 1 - xx * 2.0f;

            refRect.x = (xx + src.xMin * width);
            refRect.y = (src.yMin);
            refRect.width = (src.width * width);
            refRect.height = (src.height);
        }
        else
        {
            float yy = (1 - ((float)CameraMain.Instance.wyScreen * cameraWidth) / ((float)CameraMain.Instance.wxScreen * cameraHeight)) * 0.5f;
            float height = 1 - yy * 2.0f;

            refRect.x = (src.xMin);
            refRect.y = (yy + src.yMin * height);
            refRect.width = (src.width);
            refRect.height = (src.height * height);
        }

        if (isCache)
        {
            rectCache = new Rect(refRect.x, refRect.y, refRect.width, refRect.height);
            timeCache = Time.time;
        }
    }

    public static float GetCameraHeightRate(Camera camera = null)
    {
        Rect rectCamera;
        if (camera != null && camera.targetTexture != null)
        {
            rectCamera = CameraMain.GetCameraRect(new Rect(0, 0, 1, 1), camera.targetTexture);
        }
        else
        {
            rectCamera = CameraMain.GetCameraRect(new Rect(0, 0, 1, 1));
        }

        return rectCamera.height;
    }


    public static void SetCameraRect(Camera cam, Rect rect)
    {
        if (cam.targetTexture != null)
        {
            cam.rect = CameraMain.GetCameraRect(rect, cam.targetTexture);
        }
        else
        {
            cam.rect = CameraMain.GetCameraRect(rect);
        }
        cam.orthographicSize = CameraMain.Instance.wyScreen * 0.01f * 0.5f * rect.height;
    }

    static Rect rectCache = new Rect(0, 0, 1, 1);
    static float timeCache = -1f;

    static Rect rectCacheScreen = new Rect(0, 0, 1, 1);
    static float timeCacheScreen = -1f;

    static Rect rectCacheFull = new Rect(0, 0, 1, 1);
    static float timeCacheFull = -1f;

    /// <summary>
    /// 画面全体枠
    /// </summary>
    public static Rect GetCameraRectScreen()
    {
        if (PCBrowserExtraRegion.Instance != null && PCBrowserExtraRegion.Instance.isCalcNormalScreenRect)
        {
            Rect result = new Rect(0, 0, 1, 1);
            GetCameraRectWithRef(ref result);
            return result;
        }

        if (timeCacheScreen == Time.time)
        {
            return rectCacheScreen;
        }

        rectCacheScreen = new Rect(0, 0, 1, 1);
        GetCameraRectWithRef(ref rectCacheScreen);

        timeCacheScreen = Time.time;

        return rectCacheScreen;
    }

    /// <summary>
    /// ゲーム画面黒枠を含めた画面全体枠
    /// </summary>
    public static Rect GetCameraRectFull()
    {
        if (PCBrowserExtraRegion.Instance != null && PCBrowserExtraRegion.Instance.isCalcNormalScreenRect)
        {
            Rect result = new Rect(0, 0, 1, 1);
            GetCameraRectWithRef(ref result);
            return result;
        }

        if (timeCacheFull == Time.time)
        {
            return rectCacheFull;
        }

        rectCacheFull = new Rect(0, 0, 1, 1);
        GetCameraRectWithRef(ref rectCacheFull);

        timeCacheFull = Time.time;

        return rectCacheFull;
    }
}
