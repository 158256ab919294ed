/*
 * Turns the configured text into one mesh built from an external font atlas. UpdateMesh fetches
 * the font data set, picks a material, lays the localized text out into lines, and writes one
 * padded quad per displayed character. Each quad gets atlas UVs, overlay UVs in uv2 and a vertex
 * color that names the atlas channel; with a frame size, eight offset copies are merged in with
 * the body. Rebuilds are lazy: setters such as dispLength raise isNeedUpdateMesh, and
 * CheckUpdateMesh performs the rebuild on each update and whenever totalLength is read. Colors and
 * the overlay texture go through a property block just before rendering, so changing them needs no
 * rebuild.
 */
using UnityEngine;
using UnityEngine.UI;


// 描画する文字列を管理するクラスです。
// ※ フォントテクスチャはFontReaderから取得します。
public class KTUIDrawFont : KTUIDrawFontSetting
{

#region 定数変数

////////////////////////////
// 定数変数
////////////////////////////
//

// shared resource 
public bool isStaticText = false;
public bool isStaticSprite = false;
/// <summary>
/// When set, its material replaces the font-data material in UpdateMesh, and UpdateRendererState
/// clears the property block instead of writing colors.
/// </summary>
public KTUIDrawFontMaterial sharedSetting;

/// <summary>
/// UpdateMesh fills this with the character count over all laid-out lines, before dispLength
/// clipping. Each character later becomes four vertices.
/// </summary>
private int m_nTotalLength = 0;			// メッシュを構成する頂点数

// 座標計算用。
private static Vector2[] m_cFrameOffset = new Vector2[8] {
    new Vector2(-0.7f, -0.7f),          // 左下。
    new Vector2(0.0f, -1.0f),           // 下。
    new Vector2(0.7f, -0.7f),           // 右下。
    new Vector2(-1.0f, 0.0f),           // 左。
    new Vector2(1.0f, 0.0f),            // 右。
    new Vector2(-0.7f, 0.7f),           // 左上。
    new Vector2(0.0f, 1.0f),            // 上。
    new Vector2(0.7f, 0.7f),            // 右上。
};
/// <summary>
/// The normals mark which copy a vertex belongs to in the merged mesh: body quads carry +Z and the
/// eight frame copies carry +X.
/// </summary>
private static Vector3 m_cBodyNormal = new Vector3(0.0f, 0.0f, 1.0f);
private static Vector3 m_cFrameNormal = new Vector3(1.0f,0.0f,0.0f);

#endregion	


#region メンバ変数

////////////////////////////
// メンバ変数
////////////////////////////
//

public string savedMeshName = string.Empty;
/// <summary>
/// This runtime mesh is owned by this component. It is created on the first non-empty build, reused
/// through Clear, and destroyed immediately when the text becomes empty or the component is
/// destroyed.
/// </summary>
Mesh m_cMesh = null;
MeshFilter m_cMeshFilter = null;
/// <summary>
/// These are per-build buffers with four entries per displayed character (six for triangles),
/// reallocated on every build. m_cVertices also feeds the cursor position after the build.
/// </summary>
Vector3[] m_cVertices = null;
Vector3[] m_cBodyNormals = null;
Vector3[] m_cFrameNormals = null;
int[] m_nTriangles = null;
Vector2[] m_cUVs = null;
Vector2[] m_cUV2s = null;
Color[] m_cColors = null;
/// <summary>
/// A lazily built lookup of one-hot colors, indexed by a glyph's channel, which must be 0 to 3.
/// </summary>
Color[] m_cColorPlane = null;

// _isAlphaMaterialは、プロパティのほうで処理する。
int __dispLength = int.MaxValue;            // 描画する文字数。
[SerializeField]
bool __isAlphaMaterial = false;

/// <summary>
/// Created in OnAwake only after the first UpdateMesh, so the renderer update at the end of that
/// first build skips the blue nudge.
/// </summary>
ColorUniqer _colorUniqer;

#endregion

#region プロパティ

////////////////////////////
// プロパティ
////////////////////////////
//

// 描画する文字数
public int dispLength {
    get {return __dispLength;}
    set {
        // Writing the same value does nothing. A new value only marks the mesh dirty; the rebuild
        // clamps it to the character count, so int.MaxValue shows everything.
        if(__dispLength != value){
            __dispLength = value;
            isNeedUpdateMesh = true;
        }
    }
}
/// <summary>
/// Follows the same dirty-on-change rule. When true and no sharedSetting is set, UpdateMesh picks
/// the font's alpha material.
/// </summary>
public bool isAlphaMaterial{get{return __isAlphaMaterial;} set{if(__isAlphaMaterial != value){__isAlphaMaterial = value; isNeedUpdateMesh = true;}}}

// 総文字列
public int totalLength {get{return GetTotalLength();}}

/// <summary>
/// World-unit size from the last build: width is the widest line (layout hundredths times 0.01) and
/// height is taken after any fit to the rect. Both reset to zero at the start of each build.
/// </summary>
public float m_fStringWidth{get; private set;}
public float m_fStringHeight{get; private set;}

Vector3 __m_rCursorPositionH = new Vector3(0.0f, 0.0f, 0.0f);
/// <summary>
/// Set by UpdateMesh from the last built character, already multiplied by the transform's local
/// scale.
/// </summary>
public Vector3 m_rCursorPositionH{get{return __m_rCursorPositionH;} set{__m_rCursorPositionH = value;}}

Vector3 __m_rCursorScaleH = new Vector3(0.0f, 0.0f, 0.0f);
public Vector3 m_rCursorScaleH{get{return __m_rCursorScaleH;} set{__m_rCursorScaleH = value;}}
#endregion



#region 共通処理

#region 共通

////////////////////////////////////////
// 共通
////////////////////////////////////////
////////////////////////////////////////
//
//

// コンストラクタ
public KTUIDrawFont()
{
    m_nTotalLength = 0;
    m_fStringWidth = 0.0f;
    m_fStringHeight = 0.0f;
}

// Awake
protected override void OnAwake()
{
    base.OnAwake();
    
    // Builds the geometry immediately at awake rather than waiting for the dirty flag.
    UpdateMesh();

    _colorUniqer = new ColorUniqer();
}

// Start
protected override void OnStart()
{
    base.OnStart();
    
    
}
    
// Update
protected override void OnUpdate()
{
    base.OnUpdate();
	// Rebuilds only if something has marked the mesh dirty since the last build.
	CheckUpdateMesh();
}

// 描画時設定
void OnWillRenderObject()
{
    // Unity calls this for each camera about to render the object, so color edits take effect
    // every frame without a rebuild.
    this.UpdateRendererState();
}

// 破棄時のメッシュ削除
protected override void OnDestroyCall()
{
    if(m_cMeshFilter != null){
        // The filter is detached before the mesh is destroyed, so it holds no reference to a
        // destroyed mesh.
        m_cMeshFilter.sharedMesh = null;
    }
    if(m_cMesh != null){
        GameObject.DestroyImmediate(m_cMesh);
        m_cMesh = null;
    }
    
    base.OnDestroyCall();
}

#endregion	// 共通

#region ユーティリティ

////////////////////////////////////////
// ユーティリティ
////////////////////////////////////////
//


#endregion	// ユーティリティ

#region public メソッド

////////////////////////////////////////
// public メソッド
////////////////////////////////////////
//

// 描画文字数の取得
int GetTotalLength()
{
	// Flushes any pending rebuild first, so reading totalLength can rebuild the mesh.
	CheckUpdateMesh();
	return m_nTotalLength;
}

// SaveParam更新時はAwake,Startの後に更新
// イベントごとに呼ぶ.
public bool CheckUpdateMesh()
{
	// Returns true whenever a rebuild was attempted, even if UpdateMesh bailed out early. The
	// exits for missing font data or a bad atlas size leave the flag set, so the next check tries
	// again.
	if(isNeedUpdateMesh){
		UpdateMesh();

		return true;
	}
		
	return false;
}

// メッシュの取得
public Mesh GetMesh()
{
    // This is null before the first non-empty build and after the text has been emptied.
    return m_cMesh;
}

Vector2 GetAnchorPos()
{
    // eAnchorの設定に合わせて描画位置をずらします。
    switch(eAnchor){
        // The anchor is expressed as a fraction of the text block: x runs from 0 (left) to 1
        // (right) and y from 0 (bottom) to 1 (top). Any value outside these nine cases falls back
        // to centre.
        case TextAnchor.LowerLeft:      return new Vector2(0.0f,0.0f);
        case TextAnchor.LowerCenter:    return new Vector2(0.5f,0.0f);
        case TextAnchor.LowerRight:     return new Vector2(1.0f,0.0f);
        case TextAnchor.MiddleLeft:     return new Vector2(0.0f,0.5f);
        case TextAnchor.MiddleCenter:   return new Vector2(0.5f,0.5f);
        case TextAnchor.MiddleRight:    return new Vector2(1.0f,0.5f);
        case TextAnchor.UpperLeft:      return new Vector2(0.0f,1.0f);
        case TextAnchor.UpperCenter:    return new Vector2(0.5f,1.0f);
        case TextAnchor.UpperRight:     return new Vector2(1.0f,1.0f);
    }
    return new Vector2(0.5f,0.5f);
}

public enum FontTexture
{
    None,
    Tex01,
    Tex02,
}

public void SetTexture(FontTexture tex)
{
    // None removes the overlay texture. Either texture choice also fixes the overlay scale to 36
    // by 24 and the offset to (0, -0.5), which UpdateMesh uses for uv2.
    if(tex == FontTexture.None){
        cFontTexture = null;
    } else {
        // This default is used if the switch matches neither case.
        SpriteCorrecter.TextureID id = SpriteCorrecter.TextureID.FontTexture01;
        
        switch(tex){
        case FontTexture.Tex01: id = SpriteCorrecter.TextureID.FontTexture01; break;
        case FontTexture.Tex02: id = SpriteCorrecter.TextureID.FontTexture02; break;
        }
        cFontTexture = SpriteCorrecter.GetTexture(id);
        cFontTextureScale = new Vector2(36.0f,24.0f);
        cFontTextureOffset = new Vector2(0.0f,-0.5f);
    }

}

// Rendererの更新
public void UpdateRendererState(bool isReset = false)
{
    // Without sharedSetting, the per-renderer block carries the overlay texture, text color and
    // frame color; nothing is written while no mesh exists.
    if (sharedSetting == null)
    {
        // 前準備。
        if (m_cMesh == null)
            return;

        MaterialPropertyBlock mpb = TempMaterialPropertyBlock.Get();

        // メインテクスチャがあったら...
        var colorMain = cTextColor;
        // With an overlay texture, the texture is bound and the color passes through unchanged.
        // Without one, colors whose r, g and b are all at least 231/255 are capped to 230/255 grey
        // with alpha kept, so (1, 1, 1, 0.8) becomes about (0.902, 0.902, 0.902, 0.8).
        if (cFontTexture != null)
        {
            mpb.SetTexture(TempMaterialPropertyBlock.ID_ImageTex, cFontTexture);
        }
        else
        {
            // ただの白は、white400に変更．
            if (colorMain.r >= 231.0f / 255.0f && colorMain.g >= 231.0f / 255.0f && colorMain.b >= 231.0f / 255.0f)
                colorMain = new Color(230f / 255f, 230f / 255f, 230f / 255f, cTextColor.a);

        }
        mpb.SetColor(TempMaterialPropertyBlock.ID_Color, colorMain);

        // フレームの強さ。
        if (fFrameSize > 0.01f)
        {
            // Frame alpha is multiplied by text alpha so both fade together. For sizes at or below
            // 0.01, black is sent instead, while UpdateMesh builds frame quads for any size above
            // 0.001.
            var c = cTextFrameColor;
            c.a *= cTextColor.a;

            // ほんのちかちかする技。
            if (_colorUniqer != null)
                _colorUniqer.Arrange(ref c);

            mpb.SetColor(TempMaterialPropertyBlock.ID_FrameColor, c);
        }
        else
        {
            mpb.SetColor(TempMaterialPropertyBlock.ID_FrameColor, Color.black);
        }

        _RENDERER.SetPropertyBlock(mpb);
    }
    else
    {
        // With sharedSetting, the block is cleared so the shared material's own values apply.
        _RENDERER.SetPropertyBlock(null);
    }
}



#endregion

#region プロパティ
#endregion

#region プライベート メソッド

////////////////////////////////////////
// プライベート メソッド
////////////////////////////////////////
//
private Renderer _RENDERER{
    get {
        // Looks up the Renderer once and caches it.
        if(null == _rend){
            _rend = GetComponent<Renderer>();
        }
        return _rend;
    }
}
private Renderer _rend;

    class ColorUniqer
    {
        float _hash;
        public ColorUniqer()
        {
            // _hash is the reciprocal of this instance's hash code, a tiny per-instance value that
            // may be negative. A hash of 1000 would add 0.001 to the frame color's blue.
            _hash = 1f / GetHashCode();
        }
        public void Arrange(ref Color color)
        {
            color.b += _hash;
        }
    }


/// <summary>
/// Runs the same line layout as UpdateMesh without building any geometry, and returns each line's
/// width in world units. Returns null when font data or layout is missing.
/// </summary>
public float[] GetLineWidth()
{
    //////////////
    // 前準備。

    FontDataSet data = FontReader.Instance.Get(eFontType);
    if (null == data) return null;

	// 	表示用文字列からメッシュを作ります。
	int maxWidth = int.MaxValue / 2;		// 行の幅(Unit)
	if(IsUseRect == true && eRectType == RectType.AutoCR){
        // コンポーネント横幅を幅の上限とする。
        maxWidth = (int)(cTextRect.x * 100.0f + 0.5f);
    }

    // Layout runs at 1.5 times size: limits passed in are divided by this scale, and widths coming
    // back are multiplied by it.
    const float scale = 1.0f/1.5f;

	// With AutoCR and a rect width of 2.0, maxWidth is 200 hundredths and 300 is passed. A tab
	// width of 0.5 becomes 75.
	FontDataSet.CharLocationLine[] infoLine = data.GetLocation(LocalizedText, (int)(maxWidth/scale + 0.5f), IsKinsoku, UnityEngine.Mathf.RoundToInt(fTabWidth * 100.0f / scale));
	if(null == infoLine) return null;

    float[] widths = new float[infoLine.Length];
    for(int i=0; i<infoLine.Length; ++i){
        // A layout width of 300 becomes (int)200.5 = 200, then 2.0, then about 1.333 after the
        // division by 1.5.
        widths[i] = (int)(infoLine[i].width*scale+.5f)*.01f/1.5f;
    }

    return widths;
}

// Mesh作成
// Edit中にisFixedSaveをfalseで実行
// 実機中にisFixedSaveをtrueで実行
public void UpdateMesh(bool isFixedSave=false,bool isInOnValidate=false)
{
    // m_cColorsをいくつかに分けてアクセスする。
    // 0 なら、Blue = 1,       それらはfloat。
    // 1 なら、Green = 1
    // 2 なら、Red = 1
    // 3 なら、Alpha = 1
    if(m_cColorPlane == null){
        m_cColorPlane = new Color[4];
        m_cColorPlane[0] = new Color(0.0f,0.0f,1.0f,0.0f);
        m_cColorPlane[1] = new Color(0.0f,1.0f,0.0f,0.0f);
        m_cColorPlane[2] = new Color(1.0f,0.0f,0.0f,0.0f);
        m_cColorPlane[3] = new Color(0.0f,0.0f,0.0f,1.0f);
    }
    

    ////////////////////////////////////////
    // 前準備。
    m_fStringWidth = 0.0f;
    m_fStringHeight = 0.0f;


    // フォントデータがないと始まらないので、なかったら抜ける。
    FontDataSet data = FontReader.Instance.Get(eFontType);
    // Missing font data leaves isNeedUpdateMesh set, so CheckUpdateMesh retries on later frames.
    if(data == null){
        return;
    }

    // コンポーネントを取得。
   	if(m_cMeshFilter == null){
		m_cMeshFilter = GetComponent<MeshFilter>();
	}
	
	// Unless isFixedSave is passed, static text or sprite objects return here, before any material
	// or mesh change, and keep whatever they already have.
	if(!isFixedSave){
		if(this.isStaticText || this.isStaticSprite){
			return;
		}			
	}

    // 
    if (sharedSetting != null)
    {
        // Material priority is sharedSetting, then the font's alpha material, then materialMT when
        // an overlay texture is set, and otherwise the plain material. The atlas is then written
        // into that shared material, which affects every renderer using it.
        _RENDERER.sharedMaterial = sharedSetting.GetMaterial();
    }
    else
    {
        if (isAlphaMaterial)
            _RENDERER.sharedMaterial = data.materialAlpha;
        else if (cFontTexture != null)
            _RENDERER.sharedMaterial = data.materialMT;
        else
            _RENDERER.sharedMaterial = data.material;

        // マテリアルにフォントイメージテクスチャを割り当て。
        _RENDERER.sharedMaterial.mainTexture = data.texture;
        _RENDERER.sharedMaterial.SetPass(0);
    }

    ////////////////////////////////////////
    // 空っぽだったら。
    if (Text == string.Empty)
    {
        // メッシュがあったら破棄しちゃう。
        if (m_cMesh != null)
        {
            m_cMeshFilter.mesh = null;
            GameObject.DestroyImmediate(m_cMesh);
            m_cMesh = null;
        }

        // レンダラーを無効化しちゃう。
        GetComponent<Renderer>().enabled = false;

        // Clearing the flag stops CheckUpdateMesh from rebuilding every frame while the text is
        // empty. Emptiness is tested on Text, whereas the layout reads LocalizedText.
        this.isNeedUpdateMesh = false;

        return;
    }

    // Re-enabled here because an earlier empty build may have disabled it.
    GetComponent<Renderer>().enabled = true;

    ////////////////////////////////////////
    // おやくそく。
    if(m_cMesh == null){
        // Created once and reused; later builds call Clear on it instead of reallocating.
        m_cMesh = new Mesh();
        m_cMesh.name = "FontMesh";
    }

    int fontWidth, fontHeight;
    fontWidth = data.widthTexture;
    fontHeight = data.heightTexture;

    // テクスチャサイズの取得。
    if(fontWidth <= 0 || fontHeight <= 0){
        // An unusable atlas size returns with the dirty flag still set and before Clear runs, so
        // the previous geometry stays visible.
        return;
    }

    // The flag is cleared before the geometry is written.
    this.isNeedUpdateMesh = false;
    

    m_cMesh.Clear();


    //////////////
    // フォント描画を作るぞ!

    // せってい。
    float space = fLineSpace + 0.04f;		// デフォルトスペース分調整する。
    // space is in world units: fLineSpace plus 0.04 per line gap. maxWidth is in hundredths of a
    // unit and is effectively unlimited unless AutoCR is on.
    int maxWidth = int.MaxValue / 2;		// 行の幅(Unit)
    if(IsUseRect == true && eRectType == RectType.AutoCR){
        // コンポーネント横幅を幅の上限とする。
        maxWidth = (int)(cTextRect.x * 100.0f + 0.5f);
    }
    float font_start_x = 0.0f;
    float font_start_y = 0.0f;

    // eAnchorの設定に合わせて描画位置をずらします。
    var anchorPos = GetAnchorPos();
    font_start_x = anchorPos.x;
    font_start_y = anchorPos.y;

    // 	表示用文字列からメッシュを作ります。

    /* 1. 文字列を文字の集合に変換し、(mm梢で)文字位置の決定・保存 */
    const float scale = 1.0f/1.5f;

    // The line-break width and the tab width are both passed at 1.5 times, matching GetLineWidth.
    FontDataSet.CharLocationLine[] infoLine = data.GetLocation(LocalizedText, (int)(maxWidth / scale + 0.5f), IsKinsoku, UnityEngine.Mathf.RoundToInt(fTabWidth * 100.0f / scale));


    // When there is no layout, the size is zero and no new geometry is written. The mesh was
    // already cleared and is still assigned below, so nothing draws.
    if(null == infoLine){
        m_fStringWidth = 0.0f;
        m_fStringHeight = 0.0f;
        
    } else {
        // 改行された最大の長さと全体の長さを求める。
        int width = 0;
        m_nTotalLength = 0;
        for(var i=0; i<infoLine.Length; ++i)
        {
            // Lines without locations add no characters and do not affect the width, but they
            // still take vertical space in the height and placement below.
            if(infoLine[i].locations == null)
            	continue;
                
            int lineLength = infoLine[i].locations.Length;
            // Widths come back at layout scale: 300 becomes 200 hundredths, so m_fStringWidth
            // would be 2.0.
            int s = (int)(infoLine[i].width*scale+.5f);

            if (s > width)
                width = s;

            m_nTotalLength += lineLength;
        }
        m_fStringWidth = width * 0.01f;

        // 幅制限とrectを揃える。
        if(IsUseRect == true && eRectType == RectType.AutoCR){
            // With AutoCR, the block width is the rect limit, so alignment and anchor work against
            // the rect rather than the widest line.
            width = maxWidth;
        }
    
        
            
        // Total height in hundredths: a font height of 36, three lines and a space of 0.04 give 72
        // + 5.33 + 0.5, truncated to 77, which is 0.77 units.
        int fontHeightTotal = (int)(data.fontHeight*scale*infoLine.Length + space*100.0f*scale*(infoLine.Length-1) + 0.5f);

        float usageScaleX = 1.0f;
        float usageScaleY = 1.0f;

            
        // コンポーネント内で描画限度幅が決まっていたら、そっちに倍率をあわせる。
        float totalHeightF = fontHeightTotal * 0.01f;
        // Resize shrinks horizontally only when the widest line overflows. A width of 300
        // hundredths against a rect of 2.0 gives usageScaleX 2/3 and a width of 200.
        if(IsUseRect && eRectType == RectType.Resize && width > 0)
        {
            if(cTextRect.x < width * 0.01f){
                usageScaleX = cTextRect.x / (width*0.01f);
                width = Mathf.RoundToInt(cTextRect.x * 100.0f);
            }
        }
        // The vertical fit applies for any rect type: a total height of 0.77 in a rect height of
        // 0.5 gives usageScaleY of about 0.649.
        if(IsUseRect && fontHeightTotal > 0)
        {
            if(cTextRect.y < totalHeightF){
                usageScaleY = cTextRect.y / totalHeightF;
            }
        }
        m_fStringHeight = totalHeightF * usageScaleY;

        // 適用。
        float usageScale = scale * usageScaleX;
        // usageScale converts layout units to fitted hundredths in x, and usageScaleY2 does the
        // same in y.
        float usageScaleY2 = scale * usageScaleY;

        /* 2. 文字のUVを求め、メッシュの座標情報、 i次元UV情報を入れ込む */

        // 上で求めた文字列数を作る。
        // ただし、dispLengthが決められていたらそっちの長さにする。
        int length = dispLength;
        // A dispLength of 5 with 12 characters builds 5 quads, counted across the lines in order.
        if(length > m_nTotalLength){
            length = m_nTotalLength;
        }

        // A zero or negative length writes nothing and leaves the mesh cleared.
        if(length > 0) 
        {
            // Each character uses four vertices and two triangles.
            m_nTriangles = new int[length * 6];
            m_cVertices = new Vector3[length * 4];
            m_cBodyNormals = new Vector3[length * 4];
            m_cFrameNormals = new Vector3[length * 4];
            m_cUVs = new Vector2[length * 4];
            m_cUV2s = new Vector2[length * 4];
            m_cColors = new Color[length * 4];

            // 指定サイズから中央ぞろえにする。
            float width_half_size = (-width * 0.01f) * font_start_x;
            // The block's left edge is -width * 0.01 * anchor x, and its top is the fitted height
            // times anchor y. For example, a width of 200 with a centre anchor starts at -1.0, and
            // a 0.77 height with a middle anchor puts the first line's top at 0.385. Each later
            // line moves down from there.
            float height_half_size = (fontHeightTotal * 0.01f) * font_start_y * usageScaleY2 / scale;
            
            int vIndex = 0;
            int buIndex = 0;
            int fnIndex = 0;
            int idIndex = 0;
            int cIndex = 0;
            int uvIndex = 0;
            int triIndex = 0;
            for(int i=0; i<infoLine.Length; ++i)
            {
                if(infoLine[i].locations == null){
                    // Empty lines still step down by one line height plus spacing.
                    height_half_size -= (data.fontHeight*0.01f + space) * usageScaleY2;
                    continue;
                }
                
                FontDataSet.CharLocation[] info = infoLine[i].locations;
               	int infoLen = info.Length;


                // Despite the name, this holds the line's fitted width in hundredths.
                float height = infoLine[i].width * usageScale;
            
                /* 文字列の行ごとの幅を取得 */
                switch(eAlignment){
                    case TextAlignment.Left:    font_start_x = 0.0f; break;
                    case TextAlignment.Center:  font_start_x = 0.5f; break;
                    case TextAlignment.Right:   font_start_x = 1.0f; break;
                }
                // Alignment replaces the anchor x for each line's offset inside the block. A width
                // of 200, a line of 120 and centre alignment give -1.0 + 0.8 * 0.5 = -0.6. An
                // alignment outside the three cases keeps the previous value.
                float start_x = width_half_size + (width - height) * 0.01f * font_start_x;

                for(int k=0; k<infoLen; ++k)
                {
                    // Stops placing characters once dispLength is used up; the remaining lines
                    // only advance the height.
                    if(length <= 0)break;
                    
                    var c = info[k].data;

                    // 高さ/横位置を決める。
                    float x1 = start_x + (info[k].x - 1) * 0.01f * usageScale;
                    // Quads are padded by one layout unit on each side, matching the one-texel UV
                    // padding below; x is measured from the line start.
                    float x2 = x1 + (c.width + 2) * 0.01f * usageScale;
                    // yOffset is measured downward from the line top, so y1 is the glyph top and
                    // y2 lies c.height + 2 units below it.
                    float y1 = (height_half_size - (c.yOffset-1) * 0.01f * usageScaleY2);
                    float y2 = (y1 - ((c.height+2) * 0.01f * usageScaleY2));

                    // イタリック対応．
                    float fItalicOffset = 0.0f;
                    // Italic style forces a 0.2 shear; otherwise each character's own fItalic is
                    // used. The offset is half the sheared height, pushing the top right and the
                    // bottom left. A 30-unit glyph at a fitted scale of 2/3 gives 0.02.
                    if ((eStyle & Style.Italic) != 0)
                    {
                        fItalicOffset = 0.2f * c.height * 0.01f * usageScaleY2 * 0.5f;
                    }
                    else
                    {
                        fItalicOffset = info[k].fItalic * c.height * 0.01f * usageScaleY2 * 0.5f;
                    }


                    // フォント本体。
                    float u1, u2, v1, v2;
                    // Atlas UVs widen the glyph rectangle by one texel on each side, and v
                    // decreases downward from fVT.
                    u1 = (info[k].fUL - (1.0f / fontWidth));
                    u2 = (u1 + (float)(c.width + 2) / fontWidth);
                    v1 = (info[k].fVT + (1.0f / fontHeight));
                    v2 = (v1 - (float)(c.height + 2) / fontHeight);

                    // テクスチャサイズの指定がないと面白くないぜ。

                    float u3, u4;
                    // uv2 maps the overlay texture. In global mode it follows object-space x, so a
                    // scale of 36 repeats every 0.36 units across the string. Otherwise it is
                    // centred on 0.5 for each glyph: a 24-unit glyph with scale 36 spans 0.167 to
                    // 0.833 before the offset.
                    if (IsGlobalFontTexture)
                    {
                        if (cFontTextureScale.x > 0.001f)
                        {
                            u3 = (x1 / (cFontTextureScale.x * 0.01f)) + cFontTextureOffset.x;
                            u4 = (x2 / (cFontTextureScale.x * 0.01f)) + cFontTextureOffset.x;
                        }
                        else
                        {
                            u3 = (x1 / 0.36f) + cFontTextureOffset.x;
                            u4 = (x2 / 0.36f) + cFontTextureOffset.x;
                        }
                    }
                    else
                    {
                        float widthUV = 0.0f;
                        if (cFontTextureScale.x > 0.001f)
                        {
                            widthUV = (c.width * 0.5f) / cFontTextureScale.x;
                        }
                        else
                        {
                            widthUV = (c.width * 0.5f) / 0.36f;
                        }
                        u3 = 0.5f - widthUV + cFontTextureOffset.x;
                        u4 = 0.5f + widthUV + cFontTextureOffset.x;
                    }

                    float v3, v4;
                    // Overlay v runs down from the top by yOffset and height over the y scale.
                    // With SetTexture's 24 and offset -0.5, a yOffset of 6 and height of 12 give
                    // v3 = 1.25 and v4 = 0.75.
                    if (cFontTextureScale.y > 0.001f)
                    {
                        v3 = 1.0f - c.yOffset / cFontTextureScale.y - cFontTextureOffset.y;
                        v4 = v3 - c.height / cFontTextureScale.y;
                    }
                    else
                    {
                        v3 = 1.0f - c.yOffset / 36.00f - cFontTextureOffset.y;
                        v4 = v3 - c.height / 36.00f;
                    }

                    // Vertices go top-left, top-right, bottom-left, bottom-right, and the
                    // triangles are (0,1,2) and (2,1,3).
                    m_nTriangles[triIndex + 0] = vIndex + 0;
                    m_nTriangles[triIndex + 1] = vIndex + 1;
                    m_nTriangles[triIndex + 2] = vIndex + 2;
                    m_nTriangles[triIndex + 3] = vIndex + 2;
                    m_nTriangles[triIndex + 4] = vIndex + 1;
                    m_nTriangles[triIndex + 5] = vIndex + 3;
                    triIndex += 6;
                    
                    // 頂点。
                    m_cVertices[vIndex++] = new Vector3(x1 + fItalicOffset, y1, 0.0f);
                    m_cVertices[vIndex++] = new Vector3(x2 + fItalicOffset, y1, 0.0f);
                    m_cVertices[vIndex++] = new Vector3(x1 - fItalicOffset, y2, 0.0f);
                    m_cVertices[vIndex++] = new Vector3(x2 - fItalicOffset, y2, 0.0f);

                    m_cBodyNormals[buIndex++] = m_cBodyNormal;
                    m_cBodyNormals[buIndex++] = m_cBodyNormal;
                    m_cBodyNormals[buIndex++] = m_cBodyNormal;
                    m_cBodyNormals[buIndex++] = m_cBodyNormal;
                    m_cFrameNormals[fnIndex++] = m_cFrameNormal;
                    m_cFrameNormals[fnIndex++] = m_cFrameNormal;
                    m_cFrameNormals[fnIndex++] = m_cFrameNormal;
                    m_cFrameNormals[fnIndex++] = m_cFrameNormal;

                    // UV。
                    m_cUVs[uvIndex++] = new Vector2(u1, v1);
                    m_cUVs[uvIndex++] = new Vector2(u2, v1);
                    m_cUVs[uvIndex++] = new Vector2(u1, v2);
                    m_cUVs[uvIndex++] = new Vector2(u2, v2);
                    m_cUV2s[idIndex++] = new Vector2(u3, v3);
                    m_cUV2s[idIndex++] = new Vector2(u4, v3);
                    m_cUV2s[idIndex++] = new Vector2(u3, v4);
                    m_cUV2s[idIndex++] = new Vector2(u4, v4);

                    // フォント毎にカラーで情報を持つ。
                    m_cColors[cIndex++] = m_cColorPlane[c.channel];
                    // All four vertices of a glyph get the same one-hot color, chosen by
                    // c.channel.
                    m_cColors[cIndex++] = m_cColorPlane[c.channel];
                    m_cColors[cIndex++] = m_cColorPlane[c.channel];
                    m_cColors[cIndex++] = m_cColorPlane[c.channel];

                    --length;
                }

                // Moves to the next line by the font height plus spacing, scaled by the vertical
                // fit.
                height_half_size -= (data.fontHeight*0.01f + space) * usageScaleY2;
            }

            // With a frame, eight copies of the quads carrying frame normals are shifted by
            // fFrameSize hundredths along the m_cFrameOffset directions. They are merged into one
            // mesh with the body, which is appended last. A size of 3 moves the side copies 0.03
            // units and the diagonal copies 0.021 per axis.
            if(this.fFrameSize > 0.001f){
				Mesh subMesh0 = new Mesh();
				// These temporary meshes are not saved and are destroyed immediately after
				// combining.
				subMesh0.hideFlags = HideFlags.DontSave;
				subMesh0.name = "FontMesh_Frame";
				Mesh subMesh1 = new Mesh();
				subMesh1.hideFlags = HideFlags.DontSave;
				subMesh1.name = "FontMesh_Body";
				
                subMesh0.vertices = m_cVertices;
                subMesh0.normals = m_cFrameNormals;
                subMesh0.uv = m_cUVs;
                subMesh0.uv2 = m_cUV2s;
                subMesh0.colors = m_cColors;
                subMesh0.SetTriangles(m_nTriangles, 0);
                subMesh0.RecalculateBounds();
                
                subMesh1.vertices = m_cVertices;
                subMesh1.normals = m_cBodyNormals;
                subMesh1.uv = m_cUVs;
                subMesh1.uv2 = m_cUV2s;
                subMesh1.colors = m_cColors;
                subMesh1.SetTriangles(m_nTriangles, 0);
                subMesh1.RecalculateBounds();

				int subMeshLength = m_cFrameOffset.Length + 1;
				CombineInstance[] combines = new CombineInstance[subMeshLength];
				
                float fFrameSize2 = this.fFrameSize * 0.01f;
				int combineIndex = 0;
				for(var i=0; i<m_cFrameOffset.Length; ++i)
				{
					combines[combineIndex].mesh = subMesh0;
					combines[combineIndex].transform
						= Matrix4x4.TRS(new Vector3(fFrameSize2 * m_cFrameOffset[i].x, fFrameSize2 * m_cFrameOffset[i].y, 0.0f),
										Quaternion.identity,
										Vector3.one);
					
					combineIndex++;
				}
				
				combines[combineIndex].mesh = subMesh1;
				combines[combineIndex].transform = Matrix4x4.identity;
				combineIndex++;
				
				// CombineMeshes bakes each offset into the vertex positions, so the result has
				// nine times the vertices of the plain build.
				m_cMesh.CombineMeshes(combines);
				
				GameObject.DestroyImmediate(subMesh0);
				GameObject.DestroyImmediate(subMesh1);
            } else {
                // Without a frame, the buffers go straight into the mesh.
                m_cMesh.vertices = m_cVertices;
                m_cMesh.normals = m_cBodyNormals;
                m_cMesh.uv = m_cUVs;
                m_cMesh.uv2 = m_cUV2s;
                m_cMesh.colors = m_cColors;
                m_cMesh.SetTriangles(m_nTriangles, 0);
                m_cMesh.RecalculateBounds();

                
            }
        }
    }

    // Assigned even when the build produced no geometry.
    m_cMeshFilter.sharedMesh = m_cMesh;


    /* カーソル描画位置計算 */
    if(m_cVertices != null && m_cVertices.Length > 0){
        // The cursor sits at the last vertex, the bottom-right of the last placed character,
        // vertically midway between its top-right and bottom-right corners. Both coordinates are
        // scaled by the transform's local scale.
        float last_x = m_cVertices[m_cVertices.Length-1].x * transform.localScale.x;
        float last_y = (m_cVertices[m_cVertices.Length-3].y+m_cVertices[m_cVertices.Length-1].y)/2.0f * transform.localScale.y;

        m_rCursorPositionH = new Vector3(last_x,last_y,1.0f);
    }else{
        m_rCursorPositionH = new Vector3(0.0f,0.0f,1.0f);
    }
    // The cursor scale is fixed at 0.3 wide and 3.5 times the local y scale tall.
    m_rCursorScaleH = new Vector3(0.3f,3.5f*transform.localScale.y,0.0f);


    ////////////////////////////////////////
    // マテリアルは描画状態を更新しちゃう。
    UpdateRendererState(true);
}

public void UpdateRendererStateReset()
{
    this.UpdateRendererState(true);
}

#endregion

#endregion

// ユーティリティ
public void Copy(KTUIDrawFontSetting script)
{
    // Copies the text, layout, color, frame, rect and overlay settings from another setting
    // component. The static flags, sharedSetting, dispLength and the alpha-material flag are left
    // unchanged, and no rebuild is called here.
    eAnchor = script.eAnchor;
    eAlignment = script.eAlignment;
    
    Text = script.Text;
    eStyle = script.eStyle;
    cTextColor = script.cTextColor;
    cTextFrameColor = script.cTextFrameColor;
    fFrameSize = script.fFrameSize;
    fLineSpace = script.fLineSpace;
    
    eFontType = script.eFontType;
    
    IsUseRect = script.IsUseRect;
    eRectType = script.eRectType;
    cTextRect = script.cTextRect;

    IsKinsoku = script.IsKinsoku;
    fTabWidth = script.fTabWidth;
    
    cFontTexture = script.cFontTexture;
    IsGlobalFontTexture = script.IsGlobalFontTexture;
    cFontTextureScale = script.cFontTextureScale;
    cFontTextureOffset = script.cFontTextureOffset;
}

#region デバッグ用

// デバッグゲージの描画
void OnDrawGizmos()
{
}
#endregion

}
