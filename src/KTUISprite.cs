/*
 * Builds a single quad mesh sized and UV-mapped to the assigned sprite's texture rectangle and
 * gives it to the sibling MeshFilter. It also passes the sprite texture and tint color to the
 * Renderer through a MaterialPropertyBlock. Update rebuilds the mesh only when the sprite
 * reference changes, and resends the property block only when the color or texture differs from
 * the cached values. OnValidate does both at once. The mesh belongs to this component and is
 * destroyed in OnDestroy after it is detached from the filter.
 */
using UnityEngine;

public class KTUISprite : MonoBehaviour {

	public Sprite sprite;
	public Color color = Color.white;

	private MeshFilter	m_cMeshFilter;
	
	private Sprite		m_cSprite;
	private Color		m_cColor = Color.white;
	private Texture2D	m_cTexture;

	private Vector3[]	m_cVertex;
	private Vector2[]	m_cUVs;

	private Color[]		m_cColors;
	private int[]		m_nTriangles;
	
	private Mesh		m_cMesh;

	private MaterialPropertyBlock mpb;

	void Update () {
		if( m_cSprite != sprite )
		{
			UpdateMesh();
			// The cache is updated after UpdateMesh, so a rebuild happens once for each new
			// sprite.
			m_cSprite = sprite;
		}

		UpdateRendererState();
	}

	void OnDestroy()
	{
		OnDestroyCalled();
	}

	void OnDestroyCalled()
	{
		if( m_cMeshFilter != null )
		{
			// The mesh is detached first so the filter is never left pointing at a destroyed mesh.
			m_cMeshFilter.sharedMesh = null;
		}

		if( m_cMesh != null )
		{
			GameObject.DestroyImmediate( m_cMesh );
			m_cMesh = null;
		}
	}

	void OnValidate()
	{
		UpdateMesh();
		UpdateRendererState();
	}

	void UpdateRendererState()
	{
		if( sprite != null )
		{
			// The cached color and texture let the property block be skipped while nothing
			// changes.
			if( m_cColor != color || m_cTexture != sprite.texture )
			{
				if( mpb == null )
				{
					mpb = new MaterialPropertyBlock();
				}
				else
				{
					mpb.Clear();
				}

				mpb.SetTexture("_MainTex", sprite.texture);
				mpb.SetColor("_Color", color);

				GetComponent<Renderer>().SetPropertyBlock(mpb);
				m_cColor = color.Duplicate();
				m_cTexture = sprite.texture;
			}
		}
	}

	void UpdateMesh()
	{
		if( m_cVertex == null )
		{
			m_cVertex = new Vector3[4];
		}

		if( m_cUVs == null )
		{
			m_cUVs = new Vector2[4];
		}

		if( m_cColors == null )
		{
			m_cColors = new Color[4];

			for( int q = 0; q < 4; q++ )
			{
				m_cColors[ q ] = Color.white;	
			}
		}

		if( m_cMeshFilter == null )
		{
			m_cMeshFilter = GetComponent<MeshFilter>();	
		}		

		// With no sprite the filter is emptied, but the existing mesh is kept for reuse.
		if( sprite == null )
		{
			m_cMeshFilter.sharedMesh = null;
			return;
		}

		Rect r = sprite.textureRect;
		Vector2 center = new Vector2( 0.5f, 0.5f );
		// 0.01 gives 100 texture pixels per world unit, and center puts the pivot in the middle. A
		// 200x100 pixel rect gives a quad from -1 to 1 in x and -0.5 to 0.5 in y.
		float scaleX = r.width * 0.01f;
		float scaleY = r.height * 0.01f;

		// UVs are the pixel rect divided by the texture size, so pixels 64 to 128 of a 256-wide
		// texture map to U 0.25 to 0.5.
		float scaleU = 1.0f / sprite.texture.width;
		float scaleV = 1.0f / sprite.texture.height;

		int q2 = 0;
		
		// Vertices go top-left, top-right, bottom-right, bottom-left, and the UVs below follow the
		// same order.
		m_cVertex[ q2++ ] = new Vector3( scaleX * ( - center.x ),
										 scaleY * ( 1 - center.y ),
										 0.0f );
										 
		m_cVertex[ q2++ ] = new Vector3( scaleX * ( 1 - center.x ),
										 scaleY * ( 1 - center.y ),
										 0.0f );
		
		m_cVertex[ q2++ ] = new Vector3( scaleX * ( 1 - center.x ),
										 scaleY * ( - center.y ),
										 0.0f );

		m_cVertex[ q2++ ] = new Vector3( scaleX * ( - center.x ),
										 scaleY * ( - center.y ),
										 0.0f );

		int q3 = 0;
		
		m_cUVs[ q3++ ] = new Vector2(r.xMin * scaleU, r.yMax * scaleV);
		m_cUVs[ q3++ ] = new Vector2(r.xMax * scaleU, r.yMax * scaleV);

		m_cUVs[ q3++ ] = new Vector2(r.xMax * scaleU, r.yMin * scaleV);
		m_cUVs[ q3++ ] = new Vector2(r.xMin * scaleU, r.yMin * scaleV);

		m_nTriangles = new int[6];

		int q4 = 0;
		
		// These are two triangles that share the diagonal from vertex 1 to vertex 3.
		m_nTriangles[ q4++ ] = 0;
		m_nTriangles[ q4++ ] = 3;
		m_nTriangles[ q4++ ] = 1;

		m_nTriangles[ q4++ ] = 1;
		m_nTriangles[ q4++ ] = 3;
		m_nTriangles[ q4++ ] = 2;

		if(m_cMesh == null)
		{
  			m_cMesh = new Mesh();
		}
		else
		{
	  		// Clearing first keeps the new vertices from being checked against old triangle
	  		// indices.
	  		m_cMesh.Clear();
		}
		
  		m_cMesh.vertices  = m_cVertex;
  		m_cMesh.uv    = m_cUVs;
  		m_cMesh.colors    = m_cColors;

  		m_cMesh.SetTriangles( m_nTriangles, 0 );

  		m_cMesh.RecalculateBounds();

		m_cMeshFilter.sharedMesh = m_cMesh;

		m_cMeshFilter.sharedMesh.name = "Sprite";
	}



}
