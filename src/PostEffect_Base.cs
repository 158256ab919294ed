/*
 * Base for post effects. A subclass supplies a material through SetupMaterial, and Render draws
 * the source texture through it into one slot of a ring of render textures. It returns that slot,
 * or the source when the material is null. The buffers are built lazily on the first read of
 * m_cRenderTexture once GameController.Instance exists, and the setter installs one external
 * texture instead. Release frees the buffers, then calls the subclass's ReleaseMaterial.
 */
using UnityEngine;

/// <summary>
/// ポストエフェクトのベースクラス
/// </summary>
public abstract class PostEffect_Base
{
    public CameraBase m_camWindowedEffect;

    // プロパティ
    public bool m_isCreateRenderTexture = true; // レンダーテクスチャーを生成する

    protected RenderTexture m_cRenderTexture
    {
        // Reading may allocate the buffers through InitRenderTexture; the result is the front
        // slot, or null while no buffer array exists.
        get
        {
            InitRenderTexture();
            return m_cRenderTextureBuf == null ? null : m_cRenderTextureBuf[nFrontBufferIndex];
        }

        set
        {
            // Swaps in a one-slot array holding the given texture and turns off lazy creation, so
            // InitRenderTexture won't replace it.
            m_cRenderTextureBuf = new RenderTexture[1];
            m_cRenderTextureBuf[0] = value;
            m_isCreateRenderTexture = false;
        }
    }

    public PostEffect_Base(int nBufferNum = 1)
    {
        // nBufferNum must be at least 1, since nBackBufferIndex takes the index modulo it.
        // InitMaterial runs here, before the subclass constructor body, so an override can't rely
        // on fields that body sets.
        m_nBufferNum = nBufferNum;
        InitMaterial();
    }

    // メンバー変数
    private RenderTexture[] m_cRenderTextureBuf;    // レンダーテクスチャーバッファ
    private int m_nBufferNum = 1;                   // バッファ数
    private int m_nFrontBufferIndex = 0;            // 前回レンダーしたテクスチャーのインデックス

    protected int nFrontBufferIndex { get { return m_nFrontBufferIndex; } }

    protected int nBackBufferIndex(int nIndex = 0)
    {
        // Counts forward from the front slot with wraparound; with 3 buffers and front 2, nIndex 0
        // gives 0 and nIndex 1 gives 1.
        return (m_nFrontBufferIndex + nIndex + 1) % m_nBufferNum;
    }

    protected Material CreateNormalMaterial(string shaderName)
    {
        // The shader is loaded by name from the Shader/PostEffect folder under Resources.
        Material mat = new Material(Resources.Load("Shader/PostEffect/" + shaderName) as Shader);
        return mat;
    }

    protected void DestroyMaterial(Material mat)
    {
        if (mat != null)
        {
            // DestroyImmediate destroys the material at once instead of at the end of the frame.
            UnityEngine.Object.DestroyImmediate(mat);
            mat = null;
        }
    }

    protected void InitRenderTexture()
    {
        // Creation waits for GameController.Instance, which CreateRenderTexture asks for each
        // texture; until then the flag stays set and a later read tries again.
        if (m_isCreateRenderTexture && GameController.Instance != null)
        {
            m_cRenderTextureBuf = new RenderTexture[m_nBufferNum];

            for (int i = 0; i < m_nBufferNum; i++)
            {
                m_cRenderTextureBuf[i] = CreateRenderTexture();
            }
            m_isCreateRenderTexture = false;
        }
    }

    public virtual void Release()
    {
        // レンダーテクスチャーの破棄
        if (m_cRenderTextureBuf != null)
        {
            // Each slot is released and nulled, but the array remains and the creation flag stays
            // false, so a later read of m_cRenderTexture gets null instead of new buffers.
            for (int i = 0; i < m_nBufferNum; i++)
            {
                if (m_cRenderTextureBuf[i] != null)
                {
                    ReleaseRenderTexture(m_cRenderTextureBuf[i]);
                    m_cRenderTextureBuf[i] = null;
                }
            }
        }

        // マテリアルの破棄
        ReleaseMaterial();
    }

    protected virtual RenderTexture CreateRenderTexture()
    {
        if (GameController.Instance != null)
        {
            // Without a game controller the slot is left null.
            RenderTexture rnd = GameController.Instance.CreateRenderTexture(1);
            return rnd;
        }
        return null;
    }

    protected virtual void ReleaseRenderTexture(RenderTexture tex)
    {
        if (tex != null)
        {
            // Release frees the texture's GPU memory; the RenderTexture object itself is not
            // destroyed.
            tex.Release();
        }
    }

    /// <summary>
    /// マテリアルの初期化
    /// </summary>
    protected abstract void InitMaterial();

    /// <summary>
    /// マテリアルの破棄
    /// </summary>
    protected abstract void ReleaseMaterial();

    protected void SetColorConvMatrix(Material mat)
    {
        // The two matrices are inverses working on the xyz of a Vector4 with w kept: white (1,1,1)
        // gives Y 0.299+0.587+0.114 = 1 and Cb, Cr both 0, and the second matrix maps (1,0,0) back
        // to (1,1,1).
        Matrix4x4 mtxRGB2YCbCr = new Matrix4x4();
        mtxRGB2YCbCr.SetRow(0, new Vector4(0.299f, 0.587f, 0.114f, 0));
        mtxRGB2YCbCr.SetRow(1, new Vector4(-0.168736f, -0.331264f, 0.5f, 0));
        mtxRGB2YCbCr.SetRow(2, new Vector4(0.5f, -0.418688f, -0.081312f, 0));
        mtxRGB2YCbCr.SetRow(3, new Vector4(0, 0, 0, 1));
        mat.SetMatrix("_mtxRGB2YCbCr", mtxRGB2YCbCr);
        Matrix4x4 mtxYCbCr2RGB = new Matrix4x4();
        mtxYCbCr2RGB.SetRow(0, new Vector4(1, 0, 1.402f, 0));
        mtxYCbCr2RGB.SetRow(1, new Vector4(1, -0.344136f, -0.714136f, 0));
        mtxYCbCr2RGB.SetRow(2, new Vector4(1, 1.772f, 0, 0));
        mtxYCbCr2RGB.SetRow(3, new Vector4(0, 0, 0, 1));
        mat.SetMatrix("_mtxYCbCr2RGB", mtxYCbCr2RGB);
    }

    protected void CreateBlitMesh(Mesh mesh, RenderTexture src, RenderTexture dst, Rect rectBlit)
    {
        Vector3[] vertices = new Vector3[4];
        Vector2[] uvs = new Vector2[4];
        int[] triangles = new int[6];

        Rect rectCameraSrc = CameraMain.GetCameraRect(rectBlit, src);
        Rect rectCameraDst = CameraMain.GetCameraRect(rectBlit, dst);

        // The quad is sized in world units 9.6 high and 9.6 times the aspect ratio wide, centred
        // by subtracting 0.5; on 1920x1080 a full rect spans x -8.533..8.533 and y -4.8..4.8. The
        // rect is converted against dst for vertices and src for UVs.
        float wx = 9.6f * (float)Screen.width / Screen.height;
        float wy = 9.6f;

        vertices[0] = new Vector3((rectCameraDst.xMin - 0.5f) * wx, (rectCameraDst.yMin - 0.5f) * wy, 0.1f);
        vertices[1] = new Vector3((rectCameraDst.xMax - 0.5f) * wx, (rectCameraDst.yMin - 0.5f) * wy, 0.1f);
        vertices[2] = new Vector3((rectCameraDst.xMax - 0.5f) * wx, (rectCameraDst.yMax - 0.5f) * wy, 0.1f);
        vertices[3] = new Vector3((rectCameraDst.xMin - 0.5f) * wx, (rectCameraDst.yMax - 0.5f) * wy, 0.1f);
        uvs[0] = new Vector2(rectCameraSrc.xMin, rectCameraSrc.yMin);
        uvs[1] = new Vector2(rectCameraSrc.xMax, rectCameraSrc.yMin);
        uvs[2] = new Vector2(rectCameraSrc.xMax, rectCameraSrc.yMax);
        uvs[3] = new Vector2(rectCameraSrc.xMin, rectCameraSrc.yMax);
        triangles[0] = 0;
        triangles[1] = 1;
        triangles[2] = 3;
        triangles[3] = 1;
        triangles[4] = 2;
        triangles[5] = 3;

        // Clearing first drops the old triangles, so the new vertex array never meets stale
        // indices; triangles 0-1-3 and 1-2-3 split the quad along its diagonal.
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.SetTriangles(triangles, 0);
    }

    /// <summary>
    /// テクスチャーBolitする
    /// </summary>
    /// <param name="src"></param>
    /// <param name="dst"></param>
    protected void BlitTexture(RenderTexture src, RenderTexture dst)
    {
        // The 0..1 rect covers the whole texture.
        BlitTexture(src, dst, new Rect(0.0f, 0.0f, 1.0f, 1.0f));
    }
    protected void BlitTexture(RenderTexture src, RenderTexture dst, Rect rectBlit)
    {
        Rect rectCamera = CameraMain.GetCameraRect(rectBlit, src);

        // GL.LoadOrtho sets a 0..1 projection, so the camera rect serves as both positions and
        // texture coordinates; dst is cleared to black first, and RenderTexture.active is left on
        // dst afterwards.
        RenderTexture.active = dst;
        GL.Clear(true, true, Color.black);

        GL.PushMatrix();
        GL.LoadOrtho();

        // The blit reuses CameraMain's shared material, whose main texture is replaced by src on
        // each call.
        CameraMain.Instance.matrialBitBlit.mainTexture = src;
        CameraMain.Instance.matrialBitBlit.SetPass(0);

        GL.Begin(GL.QUADS);
        GL.TexCoord2(rectCamera.xMin, rectCamera.yMin);
        GL.Vertex3(rectCamera.xMin, rectCamera.yMin, 0.1f);
        GL.TexCoord2(rectCamera.xMax, rectCamera.yMin);
        GL.Vertex3(rectCamera.xMax, rectCamera.yMin, 0.1f);
        GL.TexCoord2(rectCamera.xMax, rectCamera.yMax);
        GL.Vertex3(rectCamera.xMax, rectCamera.yMax, 0.1f);
        GL.TexCoord2(rectCamera.xMin, rectCamera.yMax);
        GL.Vertex3(rectCamera.xMin, rectCamera.yMax, 0.1f);
        GL.End();
        GL.PopMatrix();
    }

    protected void BlitTexture(RenderTexture src, RenderTexture dst, Rect rectBlit, Vector2 uvOffset)
    {
        Rect rectCamera = CameraMain.GetCameraRect(rectBlit, src);

        // Unlike the overload above, dst is not cleared, so pixels outside the rect keep their
        // content; uvOffset moves only the texture coordinates, sampling src at a shifted spot.
        RenderTexture.active = dst;

        GL.PushMatrix();
        GL.LoadOrtho();

        CameraMain.Instance.matrialBitBlit.mainTexture = src;
        CameraMain.Instance.matrialBitBlit.SetPass(0);

        GL.Begin(GL.QUADS);
        GL.TexCoord2(rectCamera.xMin + uvOffset.x, rectCamera.yMin + uvOffset.y);
        GL.Vertex3(rectCamera.xMin, rectCamera.yMin, 0.1f);
        GL.TexCoord2(rectCamera.xMax + uvOffset.x, rectCamera.yMin + uvOffset.y);
        GL.Vertex3(rectCamera.xMax, rectCamera.yMin, 0.1f);
        GL.TexCoord2(rectCamera.xMax + uvOffset.x, rectCamera.yMax + uvOffset.y);
        GL.Vertex3(rectCamera.xMax, rectCamera.yMax, 0.1f);
        GL.TexCoord2(rectCamera.xMin + uvOffset.x, rectCamera.yMax + uvOffset.y);
        GL.Vertex3(rectCamera.xMin, rectCamera.yMax, 0.1f);
        GL.End();
        GL.PopMatrix();
    }

    /// <summary>
    /// ポストエフェクト用処理
    /// </summary>
    /// <param name="src"></param>
    /// <param name="dst"></param>
    /// <param name="mat"></param>
    protected void RenderPostEffect(RenderTexture src, RenderTexture dst, Material mat, bool isClear = true)
    {
        Rect rectCamera;
        // Windowed effects draw only over the display rect of m_camWindowedEffect, others over the
        // whole 0..1 area; src only feeds the rect conversion and is not bound to mat here.
        if (m_camWindowedEffect != null)
        {
            // ウィンドウ型エフェクトの場合は、カメラの表示レクト情報を使う
            rectCamera = CameraMain.GetCameraRect(m_camWindowedEffect.GetDispRect(), src);
        }
        else
        {
            rectCamera = CameraMain.GetCameraRect(new Rect(0.0f, 0.0f, 1.0f, 1.0f), src);
        }

        RenderTexture.active = dst;
        // With isClear false, dst keeps its existing pixels outside the quad.
        if (isClear)
        {
            GL.Clear(true, true, Color.black);
        }
        GL.PushMatrix();
        GL.LoadOrtho();

        mat.SetPass(0);

        GL.Begin(GL.QUADS);
        GL.TexCoord2(rectCamera.xMin, rectCamera.yMin);
        GL.Vertex3(rectCamera.xMin, rectCamera.yMin, 0.1f);
        GL.TexCoord2(rectCamera.xMax, rectCamera.yMin);
        GL.Vertex3(rectCamera.xMax, rectCamera.yMin, 0.1f);
        GL.TexCoord2(rectCamera.xMax, rectCamera.yMax);
        GL.Vertex3(rectCamera.xMax, rectCamera.yMax, 0.1f);
        GL.TexCoord2(rectCamera.xMin, rectCamera.yMax);
        GL.Vertex3(rectCamera.xMin, rectCamera.yMax, 0.1f);
        GL.End();
        GL.PopMatrix();
    }

    /// <summary>
    /// バッファインデックスを更新する
    /// </summary>
    private void UpdateBufferIndex()
    {
        // Wraps to 0 at m_nBufferNum; with 2 buffers the front index alternates 0, 1, 0.
        m_nFrontBufferIndex++;
        if (m_nFrontBufferIndex >= m_nBufferNum)
        {
            m_nFrontBufferIndex = 0;
        }
    }

    /// <summary>
    /// 描画対象のレンダーテクスチャーを準備する
    /// </summary>
    /// <param name="targetTexture"></param>
    /// <returns></returns>
    public virtual RenderTexture SetupTargetTexture(RenderTexture targetTexture)
    {
        return targetTexture;
    }


    public RenderTexture Render(RenderTexture srcTexture)
    {
        if (srcTexture != null)
        {
            // The index advances before SetupMaterial, so RenderInside draws into the newly
            // current slot while earlier output stays in the other slots; a null source returns
            // null, and a null material returns the source with the index already advanced.
            UpdateBufferIndex();

            Material mat = SetupMaterial(srcTexture);

            if (mat != null)
            {
                RenderTexture dstTexture = RenderInside(srcTexture, mat);
                return dstTexture;
            }
        }
        return srcTexture;
    }

    protected virtual RenderTexture RenderInside(RenderTexture srcTexture, Material mat)
    {
        // Draws into the current front slot and returns that same texture; subclasses may override
        // to render differently.
        RenderPostEffect(srcTexture, m_cRenderTexture, mat);

        return m_cRenderTexture;
    }

    public abstract Material SetupMaterial(RenderTexture srcTexture);
}
