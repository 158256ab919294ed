/*
 * Holds the serialized layout, colour and font-texture settings for a text label and exposes each
 * through a property. Setters that affect layout set isNeedUpdateMesh, and only when the value
 * really changes; the text colour and frame colour setters leave it alone. Unity callbacks forward
 * to protected virtual hooks for subclasses. In the base Awake hook, a plain settings component on
 * an object with no KTUIDrawFont replaces itself with a KTUIDrawFont that receives its settings,
 * and ExecuteInEditMode makes that swap happen in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(RectTransform))]
public class KTUIDrawFontSetting : MonoBehaviour {

    [SerializeField]
    private TextAnchor anchor = TextAnchor.MiddleCenter;
    [SerializeField]
    private TextAlignment alignment = TextAlignment.Center;
    [SerializeField]
    private string text = string.Empty;
    [SerializeField]
    private Color color = Color.white;
    [SerializeField]
    private Color frameColor = Color.black;
    [SerializeField]
    private float frameSize = 0;
    [SerializeField]
    private float lineSpace = 0;
    [SerializeField]
    private FontType font;
    /// <summary>
    /// 0 means no style flags are set; Italic is the only named value.
    /// </summary>
    [SerializeField]
    private Style style = 0;

    [SerializeField]
    private bool isUseRect = false;

    public enum RectType
    {
        None,
        AutoCR,
        Resize,
    }
    public enum Style
    {
        Italic = 1,
    }
    [SerializeField]
    private RectType rectType = RectType.AutoCR;
    [SerializeField]
    private Vector2 textRect = new Vector2(1, 1);
    [SerializeField]
    private bool isKinsoku = true;

    /// <summary>
    /// Public field with no setter, so changing it does not mark the mesh for rebuild.
    /// </summary>
    public float fTabWidth = 0;
    [SerializeField]
    private Texture2D fontTexture = null;
    [SerializeField]
    private bool globalFontTexture = false;
    /// <summary>
    /// Initialised from Vector3 values; the implicit conversion to Vector2 drops z.
    /// </summary>
    [SerializeField]
    private Vector2 fontTextureScale = new Vector3(36, 36);
    [SerializeField]
    private Vector2 fontTextureOffset = new Vector3(0, 0);

    /// <summary>
    /// Set by the property setters when a layout value changes; nothing in this class clears it.
    /// </summary>
    protected bool isNeedUpdateMesh = true;

    //アンカー
    public TextAnchor eAnchor
    {
        get { return anchor; }
        set
        {
            if (anchor != value)
            {
                anchor = value;
                isNeedUpdateMesh = true;
            }
        }
    }
    //アライメント
    public TextAlignment eAlignment
    {
        get { return alignment; }
        set
        {
            if (alignment != value)
            {
                alignment = value;
                isNeedUpdateMesh = true;
            }
        }
    }
    //テキスト
    public string Text
    {
        get { return text; }
        set
        {
            // String inequality compares contents, so assigning an equal string does not mark a
            // rebuild.
            if (text != value)
            {
                text = value;
                isNeedUpdateMesh = true;
            }
        }
    }
    //ローカライズテキスト
    public string LocalizedText
    {
        // Localizes on every read; the stored text itself is never replaced by its localized form.
        get { return text.Localize(); }
    }
    //文字色
    public Color cTextColor
    {
        get { return color; }
        set
        {
            // Colour changes do not set isNeedUpdateMesh, so they never trigger a mesh rebuild
            // here.
            if (color != value)
            {
                color = value;
            }
        }
    }
    //縁どりの文字色
    public Color cTextFrameColor
    {
        get { return frameColor; }
        set
        {
            if (frameColor != value)
            {
                frameColor = value;
            }
        }
    }
    //縁どりのサイズ
    public float fFrameSize
    {
        get { return frameSize; }
        set
        {
            if (frameSize != value)
            {
                frameSize = value;
                isNeedUpdateMesh = true;
            }
        }
    }
    //改行幅
    public float fLineSpace
    {
        get { return lineSpace; }
        set
        {
            if (lineSpace != value)
            {
                lineSpace = value;
                isNeedUpdateMesh = true;
            }
        }
    }
    //使用フォント
    public FontType eFontType
    {
        get { return font; }
        set
        {
            if (font != value)
            {
                font = value;
                isNeedUpdateMesh = true;
            }
        }
    }
    //モード
    public Style eStyle
    {
        get { return style; }
        set
        {
            if (style != value)
            {
                style = value;
                isNeedUpdateMesh = true;
            }
        }
    }
    public bool IsUseRect
    {
        get { return isUseRect; }
        set
        {
            if (isUseRect != value)
            {
                isUseRect = value;
                isNeedUpdateMesh = true;
            }
        }
    }
    public RectType eRectType
    {
        get { return rectType; }
        set
        {
            if (rectType != value)
            {
                rectType = value;
                isNeedUpdateMesh = true;
            }
        }
    }
    public Vector2 cTextRect
    {
        get { return textRect; }
        set
        {
            if (textRect != value)
            {
                textRect = value;
                isNeedUpdateMesh = true;
            }
        }
    }
    public bool IsKinsoku
    {
        get { return isKinsoku; }
        set
        {
            if (isKinsoku != value)
            {
                isKinsoku = value;
                isNeedUpdateMesh = true;
            }
        }
    }
    public Texture2D cFontTexture
    {
        get { return fontTexture; }
        set
        {
            if (fontTexture != value)
            {
                fontTexture = value;
                isNeedUpdateMesh = true;
            }
        }
    }
    public bool IsGlobalFontTexture
    {
        get { return globalFontTexture; }
        set
        {
            if (globalFontTexture != value)
            {
                globalFontTexture = value;
                isNeedUpdateMesh = true;
            }
        }
    }
    public Vector2 cFontTextureScale
    {
        get { return fontTextureScale; }
        set
        {
            if (fontTextureScale != value)
            {
                fontTextureScale = value;
                isNeedUpdateMesh = true;
            }
        }
    }
    public Vector2 cFontTextureOffset
    {
        get { return fontTextureOffset; }
        set
        {
            if (fontTextureOffset != value)
            {
                fontTextureOffset = value;
                isNeedUpdateMesh = true;
            }
        }
    }

    void Awake()
    {
        OnAwake();
    }
    void Start()
    {
        OnStart();
    }
    void Update()
    {
        OnUpdate();
    }
    void OnDestroy()
    {
        OnDestroyCall();
    }

    protected virtual void OnAwake()
    {
        // The type test keeps a KTUIDrawFont, which runs this same hook, from replacing itself;
        // the component check stops a second KTUIDrawFont from being added.
        if (!(this is KTUIDrawFont) && gameObject.GetComponent<KTUIDrawFont>() == null)
        {
            KTUIDrawFont nextScript = gameObject.AddComponent<KTUIDrawFont>() as KTUIDrawFont;
            nextScript.Copy(this);
            // DestroyImmediate removes this component at once rather than at the end of the frame,
            // leaving only the new KTUIDrawFont on the object.
            DestroyImmediate(this);
            return;
        }
    }
    protected virtual void OnStart() { }
    protected virtual void OnUpdate() { }
    protected virtual void OnDestroyCall() { }

    /// <summary>
    /// Assigns the backing fields directly, so no property setter runs and isNeedUpdateMesh is not
    /// changed by copying.
    /// </summary>
    public void Copy(KTUIDrawFont script)
    {
        anchor = script.anchor;
        alignment = script.alignment;
        text = script.text;
        color = script.color;
        frameColor = script.frameColor;
        frameSize = script.frameSize;
        font = script.font;
        isUseRect = script.isUseRect;
        rectType = script.rectType;
        textRect = script.textRect;
        isKinsoku = script.isKinsoku;
        fontTexture = script.fontTexture;
        globalFontTexture = script.globalFontTexture;
        fontTextureScale = script.fontTextureScale;
        fontTextureOffset = script.fontTextureOffset;
    }
}
