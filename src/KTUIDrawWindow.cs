/*
 * Builds a nine-slice window: a 3 by 3 grid of cells whose corners keep a fixed pixel size while
 * the edges and centre stretch with size. CreateMesh fills vertex, UV, colour and index arrays
 * through SetVertex, uploads them to a Mesh it owns, and packs the sprite's slice boundaries into
 * _UV1 to _UV3 of a MaterialPropertyBlock. UpdateMesh, run every frame, rebuilds when size differs
 * from the last build and otherwise re-pushes the cached block while the renderer is visible.
 * OnDestroyCalled detaches and destroys the owned mesh.
 */
using UnityEngine;

public class KTUIDrawWindow : ExMonoBehaviour
{
    public Sprite sprite;
    public Color color = Color.white;
    public Vector2 size = new Vector2(1, 1);
    public Vector2 sizeLT = new Vector2(16, 16);
    public Vector2 sizeRB = new Vector2(16, 16);
    /// <summary>
    /// Size at the last rebuild; UpdateMesh compares against it.
    /// </summary>
    private Vector2 sizePrev = new Vector2(1, 1);
    public bool isHorizontalLoop = true;
    public bool isVerticalLoop = true;

    private MeshFilter m_cMeshFilter;
    private Vector3[] m_cVertex;
    private Vector2[] m_cUVs;
    private Color[] m_cColors;
    private int[] m_nTriangles;
    private Mesh m_cMesh;
    [HideInInspector]
    public Vector2 posOffset = Vector2.zero;

    private MaterialPropertyBlock mpb = null;
    private int mpb_colorID = 0;
    /// <summary>
    /// Slice start and width values computed in CreateMesh and reused by UpdateMesh on every
    /// visible frame.
    /// </summary>
    Vector4 mpb_uv1 = Vector4.zero;
    Vector4 mpb_uv2 = Vector4.zero;
    Vector4 mpb_uv3 = Vector4.zero;

    public KTUIDrawWindow()
    {
    }

    /// <summary>
    /// Copies appearance fields only; posOffset and the mesh itself are not copied.
    /// </summary>
    public void Copy(KTUIDrawWindow src)
    {
        sprite = src.sprite;
        color = src.color;
        size = src.size;
        sizeLT = src.sizeLT;
        sizeRB = src.sizeRB;
        isHorizontalLoop = src.isHorizontalLoop;
        isVerticalLoop = src.isVerticalLoop;
    }

    // Use this for initialization
    protected override void OnAwake()
    {
        base.OnAwake();

        CreateMesh();

        // Resetting to zero makes the first UpdateMesh see a size change and rebuild again, unless
        // size is itself zero.
        sizePrev = Vector2.zero;
    }

    // Update is called once per frame
    protected override void OnUpdate()
    {
        base.OnUpdate();
        UpdateMesh();
    }
    protected override void OnDestroyCalled()
    {
        if (m_cMeshFilter != null)
        {
            m_cMeshFilter.sharedMesh = null;
        }
        if (m_cMesh != null)
        {
            DestroyImmediate(m_cMesh);
            m_cMesh = null;
        }
        base.OnDestroyCalled();
    }
    void OnValidate()
    {
        // Rebuilds on every inspector edit so changes show in the editor.
        CreateMesh(true);
    }

    public void UpdateMesh()
    {
        // Exact float comparison: any change in size, however small, rebuilds the whole mesh.
        if (sizePrev.x != size.x || sizePrev.y != size.y)
        {
            CreateMesh();
            sizePrev = size;
        }
        else if (sprite != null && GetComponent<Renderer>().isVisible == true)
        {
            // The block is rewritten from the cached slice values each frame while visible, so a
            // changed color shows without a rebuild.
            mpb.Clear();
            mpb.SetTexture("_MainTex", sprite.texture);
            mpb.SetColor(mpb_colorID, color);
            mpb.SetVector("_UV1", mpb_uv1);
            mpb.SetVector("_UV2", mpb_uv2);
            mpb.SetVector("_UV3", mpb_uv3);
            GetComponent<Renderer>().SetPropertyBlock(mpb);
        }
    }

    private void SetVertex()
    {
        float[] x = new float[4];
        float[] y = new float[4];

        float scale_w = 1.0f;
        float scale_h = 1.0f;

        // Borders are in pixels at 100 per unit. If the window is narrower than both borders
        // together, both shrink by one factor: size.x 0.2 with borders 16 and 16 needs 0.32, so
        // scale_w is 0.625, each border becomes 0.1, and the middle column has zero width.
        if (size.x < (sizeLT.x + sizeRB.x) * 0.01f)
        {
            scale_w = size.x / ((sizeLT.x + sizeRB.x) * 0.01f);
        }
        if (size.y < (sizeLT.y + sizeRB.y) * 0.01f)
        {
            scale_h = size.y / ((sizeLT.y + sizeRB.y) * 0.01f);
        }
        
        // x runs left to right and y top to bottom: indices 0 and 3 are the outer edges, 1 and 2
        // the inner border lines, all shifted by posOffset.
        x[0] = -size.x * 0.5f + posOffset.x;
        x[3] = size.x * 0.5f + posOffset.x;
        x[1] = x[0] + sizeLT.x * 0.01f * scale_w;
        x[2] = x[3] - sizeRB.x * 0.01f * scale_w;

        y[0] = size.y * 0.5f + posOffset.y;
        y[3] = -size.y * 0.5f + posOffset.y;
        y[1] = y[0] - sizeLT.y * 0.01f * scale_h;
        y[2] = y[3] + sizeRB.y * 0.01f * scale_h;

        int i, j;
        int index = 0;
        int triangles_index = 0;
        // Row j and column i pick the cell; each cell adds four vertices and two triangles,
        // filling 36 vertices and 54 indices.
        for (j = 0; j < 3; j++)
        {
            // Cell-local UVs run from 0.001 to 0.999 unless the middle row or column tiles.
            float tv1 = 0.999f;
            if (j == 1 && isVerticalLoop == true)
            {
                // For a looping middle row, V grows past 1 by how many times the sprite's middle
                // strip fits the row height; v_length is clamped to 1 pixel so a zero or negative
                // strip cannot divide by zero or flip the sign.
                float v_length = sprite.textureRect.height - sizeLT.y - sizeRB.y;
                if (v_length < 1)
                {
                    v_length = 1;
                }
                tv1 = (y[1] - y[2]) / (v_length * 0.01f);
            }
            for (i = 0; i < 3; i++)
            {
                // Vertex colour carries the cell position: red is 0.1, 0.3 or 0.5 by column and
                // green the same by row; blue and alpha are 0.
                var color = new Color(i * 0.2f + 0.1f, j * 0.2f + 0.1f, 0, 0);
                // Vertices go top-left, top-right, bottom-right, bottom-left, so triangles (0,1,3)
                // and (1,2,3) cover the quad.
                m_nTriangles[triangles_index++] = index + 0;
                m_nTriangles[triangles_index++] = index + 1;
                m_nTriangles[triangles_index++] = index + 3;
                m_nTriangles[triangles_index++] = index + 1;
                m_nTriangles[triangles_index++] = index + 2;
                m_nTriangles[triangles_index++] = index + 3;

                float tu1 = 0.999f;
                if (i == 1 && isHorizontalLoop == true)
                {
                    float u_length = sprite.textureRect.width - sizeLT.x - sizeRB.x;
                    if (u_length < 1)
                    {
                        u_length = 1;
                    }
                    // Example: a middle column 1.0 unit wide on a 64-pixel sprite with 16-pixel
                    // borders gives u_length 32, so tu1 is 1.0 / 0.32 = 3.125 repeats.
                    tu1 = (x[2] - x[1]) / (u_length * 0.01f);
                }
                m_cVertex[index] = new Vector3(x[i + 0], y[j], 0);
                m_cUVs[index] = new Vector2(0.001f, tv1);
                m_cColors[index] = color;
                ++index;
                m_cVertex[index] = new Vector3(x[i + 1], y[j], 0);
                m_cUVs[index] = new Vector2(tu1, tv1);
                m_cColors[index] = color;
                ++index;
                m_cVertex[index] = new Vector3(x[i + 1], y[j + 1], 0);
                m_cUVs[index] = new Vector2(tu1, 0.001f);
                m_cColors[index] = color;
                ++index;
                m_cVertex[index] = new Vector3(x[i + 0], y[j + 1], 0);
                m_cUVs[index] = new Vector2(0.001f, 0.001f);
                m_cColors[index] = color;
                ++index;
            }
        }

    }

    public void CreateMesh(bool isInOnValidate = false)
    {
        // Fixed sizes for nine cells: 4 vertices and 6 indices each; the arrays are reallocated on
        // every call.
        m_cVertex = new Vector3[36];
        m_cUVs = new Vector2[36];
        m_cColors = new Color[36];
        m_nTriangles = new int[54];

        m_cMeshFilter = GetComponent<MeshFilter>();
        // Without a sprite the filter is emptied and no block is set; SetVertex reads the sprite,
        // so it must not run in that case.
        if (sprite == null)
        {
            m_cMeshFilter.sharedMesh = null;
            return;
        }

        SetVertex();
        // One Mesh object is reused across rebuilds and only cleared, so the filter holds a single
        // mesh owned by this component.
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
        m_cMesh.RecalculateBounds();
        m_cMeshFilter.sharedMesh = m_cMesh;
        m_cMeshFilter.sharedMesh.name = "Window";

        // Slice boundaries in normalised texture coordinates: uv_x from the sprite's left edge,
        // uv_y from its top edge (yMax) downward.
        var uv_x = new float[4];
        var uv_y = new float[4];
        float w = 1.0f / sprite.texture.width;
        float h = 1.0f / sprite.texture.height;
        uv_x[0] = sprite.textureRect.xMin * w;
        uv_x[1] = (sprite.textureRect.xMin + sizeLT.x) * w;
        uv_x[2] = (sprite.textureRect.xMax - sizeRB.x) * w;
        uv_x[3] = sprite.textureRect.xMax * w;
        uv_y[0] = sprite.textureRect.yMax * h;
        uv_y[1] = (sprite.textureRect.yMax - sizeLT.y) * h;
        uv_y[2] = (sprite.textureRect.yMin + sizeRB.y) * h;
        uv_y[3] = sprite.textureRect.yMin * h;

        if (mpb == null)
        {
            mpb = new MaterialPropertyBlock();
        }
        else
        {
            mpb.Clear();
        }

        // Each vector packs start and width pairs: _UV1 holds the left and middle columns, _UV2
        // the right column and top row, _UV3 the middle and bottom rows.
        mpb_uv1 = new Vector4(uv_x[0], uv_x[1] - uv_x[0], uv_x[1], uv_x[2] - uv_x[1]);
        mpb_uv2 = new Vector4(uv_x[2], uv_x[3] - uv_x[2], uv_y[1], uv_y[0] - uv_y[1]);
        mpb_uv3 = new Vector4(uv_y[2], uv_y[1] - uv_y[2], uv_y[3], uv_y[2] - uv_y[3]);
        mpb_colorID = Shader.PropertyToID("_Color");

        mpb.SetTexture("_MainTex", sprite.texture);
        mpb.SetColor(mpb_colorID, color);
        mpb.SetVector("_UV1", mpb_uv1);
        mpb.SetVector("_UV2", mpb_uv2);
        mpb.SetVector("_UV3", mpb_uv3);
        GetComponent<Renderer>().SetPropertyBlock(mpb);
    }

}
