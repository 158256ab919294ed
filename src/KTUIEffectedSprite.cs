/*
 * Draws a sprite's texture rectangle as a single quad through a MeshFilter and MeshRenderer on
 * this object, and rebuilds that quad on every update and every inspector validation. The mesh is
 * always rebuilt before the renderer's property block, so subclass hooks run only after the UVs
 * are current.
 */
using UnityEngine;

public class KTUIEffectedSprite : ExMonoBehaviour
{
	public	Sprite	sprite;
	public	Material material;
	public	Vector2	pivot			= new Vector2(0.5f, 0.5f);
	protected MeshFilter	m_cMeshFilter;
	protected MeshRenderer	m_cMeshRenderer;
	protected Vector3[]		m_cVertex;
	protected Vector2[]		m_cUVs;
	protected Vector2[]		m_cUV2s;
	protected Color[]		m_cColors;
	protected int[]			m_nTriangles;
	protected Mesh			m_cMesh;
	MaterialPropertyBlock	m_mpb;

	protected override void OnAwake()
	{
		base.OnAwake();
		if(material != null){
			InitMaterial(material);
		}
		CreateMesh();
	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate();
		CreateMesh();
		UpdateRendererState();
	}

	protected override void OnDestroyCalled()
	{
		// Detach the mesh first so the filter does not keep a reference to it. This component
		// created the mesh, so it destroys it here.
		if(m_cMeshFilter != null) m_cMeshFilter.sharedMesh = null;
		if(m_cMesh != null){
			DestroyImmediate(m_cMesh);
			m_cMesh	= null;
		}
		base.OnDestroyCalled();
	}

	private void OnValidate()
	{
		CreateMesh(true);
		UpdateRendererState();
	}
	
	protected virtual void InitMaterial(Material mat)
	{
	}

	protected virtual void SetupMaterialPropertyBlock(MaterialPropertyBlock mpb)
	{
	}
	
	private void UpdateRendererState()
	{
		if(sprite != null && sprite.texture != null){
			if(m_mpb == null){
				m_mpb = new MaterialPropertyBlock();
			}else{
				// Clearing removes values set on the previous refresh, so only the values written
				// below reach the renderer.
				m_mpb.Clear();
			}
			m_mpb.SetTexture("_MainTex", sprite.texture);
			SetupMaterialPropertyBlock(m_mpb);
			// With no sprite or texture, nothing is applied and the renderer keeps its previous
			// block.
			GetComponent<Renderer>().SetPropertyBlock(m_mpb);
		}
	}

	protected Rect GetTextureRect()
	{
		if(sprite != null){
			return sprite.textureRect;
		}
		return new Rect(0, 0, 0, 0);
	}

	private void CreateMesh(bool isInOnValidate = false)
	{
		if(m_cMeshFilter == null){
			m_cMeshFilter	= GetComponent<MeshFilter>();
			if(m_cMeshFilter == null) m_cMeshFilter = gameObject.AddComponent<MeshFilter>();
		}
		if(m_cMeshRenderer == null){
			m_cMeshRenderer	= GetComponent<MeshRenderer>();
			if(m_cMeshRenderer == null){
				m_cMeshRenderer 							 = gameObject.AddComponent<MeshRenderer>();
				m_cMeshRenderer.shadowCastingMode			 = UnityEngine.Rendering.ShadowCastingMode.Off;
				m_cMeshRenderer.receiveShadows				 = false;
			}
			// The material is only assigned when the renderer is first cached, so later edits to
			// the material field are not pushed here.
			m_cMeshRenderer.sharedMaterial	 = material;
		}

		if(sprite == null || sprite.texture == null){
			m_cMeshFilter.sharedMesh = null;
			return;
		}

		m_cVertex		 = new Vector3[4];
		m_cUVs			 = new Vector2[4];
		m_cUV2s			 = new Vector2[4];

		// カラー.
		m_cColors		 = new Color[4];
		{for(int i=0; i<4; ++i){
			m_cColors[i] = Color.white;
		}}

		// 頂点座標.
		Rect	rectWH		 = GetTextureRect();
		{
			int i = 0;
			// Size scales by 0.01, which is 100 texels per unit, and is offset by the pivot. A
			// 200x100 rect with pivot (0.5, 0.5) spans x -1..1 and y -0.5..0.5, with vertices in
			// the order bottom-left, bottom-right, top-right, top-left.
			m_cVertex[i++]	 = new Vector3(rectWH.width * 0.01f * -pivot.x,	rectWH.height * 0.01f * -pivot.y, 0);
			m_cVertex[i++]	 = new Vector3(rectWH.width * 0.01f * (1 - pivot.x),	rectWH.height * 0.01f * -pivot.y, 0);
			m_cVertex[i++]	 = new Vector3(rectWH.width * 0.01f * (1 - pivot.x),	rectWH.height * 0.01f * (1 - pivot.y), 0);
			m_cVertex[i++]	 = new Vector3(rectWH.width * 0.01f * -pivot.x,	rectWH.height * 0.01f * (1 - pivot.y), 0);
		}

		// テクスチャUV.
		{
			int j = 0;
			// Dividing the texel rect by the texture size gives atlas UVs, so xMin 64 on a
			// 256-wide texture becomes 0.25.
			float fWRate = 1.0f / sprite.texture.width;
			float fHRate = 1.0f / sprite.texture.height;
			m_cUVs[j++] = new Vector2(rectWH.xMin * fWRate, rectWH.yMin * fHRate);
			m_cUVs[j++] = new Vector2(rectWH.xMax * fWRate, rectWH.yMin * fHRate);
			m_cUVs[j++] = new Vector2(rectWH.xMax * fWRate, rectWH.yMax * fHRate);
			m_cUVs[j++] = new Vector2(rectWH.xMin * fWRate, rectWH.yMax * fHRate);
		}

		// UV2.
		{
			int i = 0;
			// UV2 always spans 0..1 over the quad, whatever part of the atlas the sprite uses.
			m_cUV2s[i++] = new Vector2(0, 0);
			m_cUV2s[i++] = new Vector2(1, 0);
			m_cUV2s[i++] = new Vector2(1, 1);
			m_cUV2s[i++] = new Vector2(0, 1);
		}

		// インデックス順.
		m_nTriangles	 = new int[6];
		{
			int i = 0;
			// Triangles (0,3,1) and (1,3,2) wind clockwise when viewed looking along +z.
			m_nTriangles[i++] = 0;
			m_nTriangles[i++] = 3;
			m_nTriangles[i++] = 1;
			m_nTriangles[i++] = 1;
			m_nTriangles[i++] = 3;
			m_nTriangles[i++] = 2;
		}

		m_cMeshFilter.sharedMesh		 = null;//削除
		if(m_cMesh == null){
			m_cMesh						 = new Mesh();
		}else{
			m_cMesh.Clear();
		}
		m_cMesh.vertices				 = m_cVertex;
		m_cMesh.uv						 = m_cUVs;
		m_cMesh.uv2						 = m_cUV2s;
		m_cMesh.colors					 = m_cColors;
		m_cMesh.SetTriangles(m_nTriangles, 0);
		m_cMesh.RecalculateBounds();

		m_cMeshFilter.sharedMesh		 = m_cMesh;
		m_cMeshFilter.sharedMesh.name	 = "Sprite";
	}
}
