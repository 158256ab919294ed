/*
 * Draws a sprite, or a sub-rectangle of it, as a quad sized at 0.01 units per texture pixel, and
 * maps the bar rate to the visible width. Update rebuilds the mesh only when sprite, rect or pivot
 * differ from their cached copies. UpdateRendererState pushes texture and tint through a
 * MaterialPropertyBlock only when color or texture changed. The mesh is owned here and destroyed
 * with the component.
 */
using System;
using UnityEngine;

public class KTUIRectSprite : KTUIBar
{
	public Sprite sprite;

	public Color color = Color.white;

	public Vector2 pivot = new Vector2(0.5f, 0.5f);

	/// <summary>
	/// The fraction of the sprite to draw, as 0..1 of its texture rect; OnUpdateRate narrows its
	/// width.
	/// </summary>
	public Rect rect = new Rect(0f, 0f, 1f, 1f);

	private MeshFilter m_cMeshFilter;

	private Sprite m_cSprite;

	private Texture2D m_cTexture;

	private Mesh m_cMesh;

	private Vector3[] m_cVertex;

	private Vector2[] m_cUVs;

	private Color[] m_cColors;

	private int[] m_nTriangles;

	private MaterialPropertyBlock m_mpb;

	private int m_mpb_ColorID;

	private int m_mpb_MainTex;

	private Color m_cColor = Color.white;

	private Rect m_cRect = new Rect(0f, 0f, 1f, 1f);

	private Vector2 m_pivot = new Vector2(0.5f, 0.5f);

	private void Awake()
	{
	}

	private void Start()
	{
	}

	private void Update()
	{
		// A colour change alone never rebuilds the mesh: vertex colours stay white and the tint
		// comes from the property block.
		if (this.m_cSprite != this.sprite || this.m_cRect != this.rect || this.m_pivot != this.pivot)
		{
			this.UpdateMesh(false);
		}
		this.UpdateRendererState();
	}

	private void OnDestroy()
	{
		if (this.m_cMeshFilter != null)
		{
			this.m_cMeshFilter.sharedMesh = null;
		}
		if (this.m_cMesh != null)
		{
			UnityEngine.Object.DestroyImmediate(this.m_cMesh);
			this.m_cMesh = null;
		}
	}

	private void OnValidate()
	{
		this.UpdateMesh(true);
		this.UpdateRendererState();
	}

	private void UpdateRendererState()
	{
		// Nothing is sent while sprite is null, so the renderer keeps whatever block it last had.
		if (this.sprite != null && (this.m_cColor != this.color || this.m_cTexture != this.sprite.texture))
		{
			if (this.m_mpb == null)
			{
				this.m_mpb = new MaterialPropertyBlock();
				this.m_mpb_ColorID = Shader.PropertyToID("_Color");
				this.m_mpb_MainTex = Shader.PropertyToID("_MainTex");
			}
			this.m_mpb.Clear();
			this.m_mpb.SetTexture(this.m_mpb_MainTex, this.sprite.texture);
			this.m_mpb.SetColor(this.m_mpb_ColorID, this.color);
			base.GetComponent<Renderer>().SetPropertyBlock(this.m_mpb);
			this.m_cColor = this.color.Duplicate();
			this.m_cTexture = this.sprite.texture;
		}
	}

	public void UpdateMesh(bool isInOnValidate = false)
	{
		if (this.m_cVertex == null)
		{
			this.m_cVertex = new Vector3[4];
		}
		if (this.m_cUVs == null)
		{
			this.m_cUVs = new Vector2[4];
		}
		if (this.m_cColors == null)
		{
			this.m_cColors = new Color[4];
		}
		for (int i = 0; i < 4; i++)
		{
			this.m_cColors[i] = Color.white;
		}
		if (this.m_cMeshFilter == null)
		{
			this.m_cMeshFilter = base.GetComponent<MeshFilter>();
		}
		// With no sprite the filter loses its mesh, but the cached sprite, rect and pivot are left
		// as they were.
		if (this.sprite == null)
		{
			this.m_cMeshFilter.sharedMesh = null;
		}
		else
		{
			Rect textureRect = this.sprite.textureRect;
			// Example: a 200x100 pixel texture rect gives a 2x1 quad. With pivot (0.5, 0.5) and
			// the full rect, the left edge is 2*(-0.5+0) = -1 and the right edge is 2*(1-0.5) = 1.
			float fWidth = textureRect.width * 0.01f;
			float fHeight = textureRect.height * 0.01f;
			float fTexelW = 1f / (float)this.sprite.texture.width;
			float fTexelH = 1f / (float)this.sprite.texture.height;
			int nVertex = 0;
			float fLeft = fWidth * (-this.pivot.x + this.rect.xMin);
			float fRight = fWidth * (this.rect.xMax - this.pivot.x);
			float fBottom = fHeight * (-this.pivot.y + this.rect.yMin);
			float fTop = fHeight * (this.rect.yMax - this.pivot.y);
			this.m_cVertex[nVertex++] = new Vector3(fLeft, fTop, 0f);
			this.m_cVertex[nVertex++] = new Vector3(fRight, fTop, 0f);
			this.m_cVertex[nVertex++] = new Vector3(fLeft, fBottom, 0f);
			this.m_cVertex[nVertex++] = new Vector3(fRight, fBottom, 0f);
			int nUV = 0;
			// The UVs select the same fraction inside the sprite's texture rect. With xMin 32,
			// width 200, rect.xMax 0.5 and a 256-wide texture, fUVRight is (32+100)/256 =
			// 0.515625.
			float fUVLeft = (textureRect.xMin + textureRect.width * this.rect.xMin) * fTexelW;
			float fUVRight = (textureRect.xMin + textureRect.width * this.rect.xMax) * fTexelW;
			float fUVBottom = (textureRect.yMin + textureRect.height * this.rect.yMin) * fTexelH;
			float fUVTop = (textureRect.yMin + textureRect.height * this.rect.yMax) * fTexelH;
			this.m_cUVs[nUV++] = new Vector2(fUVLeft, fUVTop);
			this.m_cUVs[nUV++] = new Vector2(fUVRight, fUVTop);
			this.m_cUVs[nUV++] = new Vector2(fUVLeft, fUVBottom);
			this.m_cUVs[nUV++] = new Vector2(fUVRight, fUVBottom);
			this.m_nTriangles = new int[6];
			this.m_nTriangles[0] = 0;
			this.m_nTriangles[1] = 1;
			this.m_nTriangles[2] = 2;
			this.m_nTriangles[3] = 2;
			this.m_nTriangles[4] = 1;
			this.m_nTriangles[5] = 3;
			if (this.m_cMesh == null)
			{
				this.m_cMesh = new Mesh();
			}
			else
			{
				this.m_cMesh.Clear();
			}
			this.m_cMesh.vertices = this.m_cVertex;
			this.m_cMesh.uv = this.m_cUVs;
			this.m_cMesh.colors = this.m_cColors;
			this.m_cMesh.SetTriangles(this.m_nTriangles, 0);
			this.m_cMesh.RecalculateBounds();
			this.m_cMeshFilter.sharedMesh = this.m_cMesh;
			this.m_cMeshFilter.sharedMesh.name = "RectSprite";
			// Cached after each build so that Update can skip frames where nothing changed.
			this.m_cSprite = this.sprite;
			this.m_cRect = this.rect;
			this.m_pivot = this.pivot;
		}
	}

	protected override void OnUpdateRate()
	{
		// Keeps the left edge and draws only rate of the width. For example, rate 0.25 with pivot
		// x 0.5 puts the right edge at fWidth*(0.25-0.5).
		this.rect = new Rect(0f, 0f, this.rate, 1f);
	}

	protected override void OnChangeVisible()
	{
		GameObjectExtension.EnableRendererChildAll(base.gameObject, this.isVisible);
	}
}
