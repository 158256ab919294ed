/*
 * Builds one centred quad sized to a LargeMap's screen and textures it with that map's render
 * texture through a material property block. CreateMesh rebuilds the quad, its UVs and an optional
 * MouseCollider size from the LargeMap on awake, on every update and on inspector changes, and
 * reuses one Mesh that this component owns. UpdateRendererState then pushes the current texture
 * and tint. On destroy the mesh is detached from the MeshFilter and freed.
 */
using UnityEngine;

/** マップ描画クラス */
public class HomeMapRenderer : ExMonoBehaviour
{
    /// <summary>
    /// Source of the render texture, screen size and viewport rect. While it is null, the quad is
    /// left as it was and no texture is set.
    /// </summary>
    public LargeMap mapRenderer = null;
    MeshFilter m_cMeshFilter = null;
    Vector3[]  m_cVertex = null;
    Vector2[]  m_cUVs = null;
    Color[]    m_cColors = null;
    int[]      m_nTriangles = null;
    Mesh       m_cMesh = null;
    /// <summary>
    /// Reused each time the renderer state is pushed, so the texture and colour are set per
    /// renderer without touching the shared material.
    /// </summary>
    MaterialPropertyBlock mpb;


    /// <summary>
    /// Tint written to the shader's _Color on every update while a render texture exists, so a
    /// change shows on the next update.
    /// </summary>
    public Color color = Color.white;
    
    //------------------------------------------------------------------------
    /** 初期化 */
    protected override void OnAwake()
    {
        base.OnAwake ();

        CreateMesh();
    }
    
    //------------------------------------------------------------------------
    /** 更新 */
    protected override void OnUpdate()
    {
        base.OnUpdate();
        
        CreateMesh();
        UpdateRendererState();
    }

    //------------------------------------------------------------------------
    /** リソース破棄 */
    protected override void OnDestroyCalled()
    {
        if(m_cMeshFilter != null)
        {
            // The mesh is detached first so the filter is not left pointing at a destroyed mesh.
            m_cMeshFilter.sharedMesh = null;
        }
        if(m_cMesh != null)
        {
            // The mesh was created here with new Mesh, so this component owns it and frees it.
            DestroyImmediate(m_cMesh);
            m_cMesh = null;
        }

        base.OnDestroyCalled();
    }

    //------------------------------------------------------------------------
    /** 中身が変化したら再度生成 */
    void OnValidate()
    {
        CreateMesh();
        UpdateRendererState();
    }

    private void UpdateRendererState()
    {
        if(mapRenderer != null && mapRenderer.renderTexture != null)
        {
            // The block is cleared on reuse so that no value from an earlier call stays in it.
            if(mpb == null)
                mpb = new MaterialPropertyBlock();
            else
                mpb.Clear();

            mpb.SetTexture("_MainTex", mapRenderer.renderTexture);
            mpb.SetColor("_Color", color);
            GetComponent<Renderer>().SetPropertyBlock(mpb);
        }
    }
    //------------------------------------------------------------------------
    /** メッシュを生成する */
    void CreateMesh()
    {
        // 最低限のバッファを１つ用意しておく
        m_cVertex = new Vector3[4];
        m_cUVs = new Vector2[4];
        m_cColors = new Color[4];
        // Vertex colours stay white, so only the property block colour tints the quad.
        for (int i = 0; i < 4; ++i)
        {
            m_cColors[i] = Color.white;
        }

        // バッファの初期化
        m_cMeshFilter = this.GetComponent<MeshFilter>();

        if(mapRenderer == null)
        {
            return;
        }

        // Without a render texture the quad is removed from the filter, so nothing is drawn until
        // the texture exists.
        if (mapRenderer.renderTexture == null)
        {
            m_cMeshFilter.sharedMesh = null;
            return;
        }

        // 座標
        int vert = 0;
        // Corners run counter-clockwise from bottom-left around the origin; a screen of 4 by 2
        // gives (-2,-1), (2,-1), (2,1) and (-2,1).
        m_cVertex[vert++] = new Vector3(-mapRenderer.wxSizeScreen * 0.5f, -mapRenderer.wySizeScreen * 0.5f, 0.0f);
        m_cVertex[vert++] = new Vector3(mapRenderer.wxSizeScreen * 0.5f, -mapRenderer.wySizeScreen * 0.5f, 0.0f);
        m_cVertex[vert++] = new Vector3(mapRenderer.wxSizeScreen * 0.5f, mapRenderer.wySizeScreen * 0.5f, 0.0f);
        m_cVertex[vert++] = new Vector3(-mapRenderer.wxSizeScreen * 0.5f, mapRenderer.wySizeScreen * 0.5f, 0.0f);

        MouseCollider coll =  GetComponent<MouseCollider>();
        if(coll != null)
        {
            // Keeps the mouse hit area the same size as the drawn quad.
            coll.size = new Vector2(mapRenderer.wxSizeScreen, mapRenderer.wySizeScreen);
        }

        // This is the camera's viewport rect, so the UVs sample only the band of the render
        // texture the camera draws into. For a letterboxed wide view that is x 0 to 1 and y
        // 0.21875 to 0.78125.
        Rect rect = mapRenderer.GetRect();
        // UV
        int uv = 0;
        m_cUVs[uv++] = new Vector2(rect.xMin, rect.yMin);
        m_cUVs[uv++] = new Vector2(rect.xMax, rect.yMin);
        m_cUVs[uv++] = new Vector2(rect.xMax, rect.yMax);
        m_cUVs[uv++] = new Vector2(rect.xMin, rect.yMax);

        int tri = 0;
        m_nTriangles = new int[6];
        // Two triangles, 0-3-1 and 1-3-2, share the 1-3 diagonal and together cover the quad.
        m_nTriangles[tri++] = 0;
        m_nTriangles[tri++] = 3;
        m_nTriangles[tri++] = 1;
        m_nTriangles[tri++] = 1;
        m_nTriangles[tri++] = 3;
        m_nTriangles[tri++] = 2;

        // メッシュの生成
        m_cMeshFilter.sharedMesh = null;
        // The mesh is made once and cleared on later calls, because this runs every frame.
        if (m_cMesh == null)
        {
            m_cMesh = new Mesh();
        }
        else
        {
            m_cMesh.Clear();
        }
        m_cMesh.vertices = m_cVertex;
        m_cMesh.uv = m_cUVs;
        m_cMesh.colors = m_cColors;
        m_cMesh.SetTriangles(m_nTriangles, 0);
        // Bounds are recomputed because the screen size can change between rebuilds.
        m_cMesh.RecalculateBounds();
        // MeshFilterに渡す
        m_cMeshFilter.sharedMesh = m_cMesh;
        m_cMeshFilter.sharedMesh.name = "Sprite";

        
    }

}
