/*
 * Shows a LargeMap's render texture on a quad sized to the map's screen dimensions. It uses noise
 * and colour shader values like the scrollable drawmap but has no touch scrolling or zoom.
 * OnUpdate advances a wrapping timer, then rebuilds the mesh and the property block every frame.
 * CreateMesh takes the quad size and the UV window from mapRenderer and resizes the MouseCollider
 * to match. UpdateRendererState sends the render texture, the colours and new random noise values.
 */
using UnityEngine;

public class KTUIDrawmapNew : ExMonoBehaviour {
	// =============================================================================
	public LargeMap				mapRenderer	= null;
	public Color				color		= Color.white;
	public Texture2D			textureNoise = null;
	public Color				colorScreen	= Color.green;
	public Color				colorScreen2= Color.green;
	
	// =============================================================================
	private MeshFilter			m_cMeshFilter;
	private Vector3[]			m_cVertex = null;
	private Vector2[]			m_cUVs = null;
	private Vector2[]			m_cUV2s = null;
	private Color[]				m_cColors = null;
	private int[]				m_nTriangles = null;
	private Mesh				m_cMesh = null;
	
	private float				m_fAlpha = 1.0f;
	private float				m_fAlpha2 = 0.0f;
	private MaterialPropertyBlock mpb = null;

	// =============================================================================

	protected override void OnAwake()
	{
		base.OnAwake();
		
		CreateMesh();
	}
	
	//--------------------------------------------------
	// 更新処理.Toでオーバーライド.
	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		m_fAlpha	+= GameMath.randF() * 0.1f - 0.05f;
		if( 0.5f > m_fAlpha )
		{
			m_fAlpha = 0.5f;
		}
		else
		if( 1.5f < m_fAlpha )
		{
			m_fAlpha = 1.5f;
		}
		
		// Falls by 0.25 per second and jumps up by 1.2 once it drops below -0.1, so it cycles
		// every 4.8 seconds. It is passed as _Param.z.
		m_fAlpha2	-= Time.deltaTime / 4.0f;
		if( m_fAlpha2 < -0.1f )
		{
			m_fAlpha2 += 1.2f;
		}
		
		// Rebuilding every frame lets changes to the map's screen size or rectangle show at once.
		CreateMesh();
		UpdateRendererState();
	}

	//--------------------------------------------------
	// OnDestroyCalledでオーバーライド.
	protected override void OnDestroyCalled()
	{
		if( m_cMeshFilter != null ) m_cMeshFilter.sharedMesh = null;
		if( m_cMesh != null )
		{
			DestroyImmediate( m_cMesh );
			m_cMesh = null;
		}
		
		base.OnDestroyCalled();
	}
	
	//--------------------------------------------------
	private void OnValidate()
	{
		CreateMesh();
		UpdateRendererState();
	}
	
	//--------------------------------------------------
	private void UpdateRendererState()
	{
		// Skipped while the map has no render texture, the same condition under which CreateMesh
		// clears the mesh.
		if( mapRenderer.renderTexture != null )
		{
			if( mpb == null )
			{
				mpb = new MaterialPropertyBlock();
			}
			else
			{
				mpb.Clear();
			}
			mpb.SetTexture( "_MainTex", mapRenderer.renderTexture );
			mpb.SetTexture( "_NoiseTex", textureNoise );
			mpb.SetColor( "_Color", color );
			mpb.SetColor( "_ColorScreen", colorScreen );
			mpb.SetColor( "_ColorScreen2", colorScreen2 );
			mpb.SetVector( "_NoiseParam", new Vector4(
														GameMath.randF() * 2.0f + 4.0f,
														GameMath.randF() * 2.0f + 5.0f,
														2.0f + GameMath.randF(),
														GameMath.randF() ) );
			
			float	fTemp	= Mathf.Pow( GameMath.randF(), 2.0f );
					fTemp	= fTemp * 0.05f * ( GameMath.rand( 2 ) != 0 ? 1.0f : -1.0f );
			// _Param.x gets a random value only when a first random draw is below 0.1, and -10
			// otherwise. w is fixed at 20. y is a random signed offset of up to 0.05 of the UV
			// width.
			mpb.SetVector( "_Param", new Vector4(	GameMath.randF() < 0.1f ? GameMath.randF() : -10.0f,
													fTemp * ( m_cUVs[1].x - m_cUVs[0].x ),
													m_fAlpha2,	
													20.0f ));
			
			GetComponent< Renderer >().SetPropertyBlock( mpb );
		}
	}

	//--------------------------------------------------
	private void CreateMesh()
	{
		// 変数の初期化.
		m_cVertex = new Vector3[ 4 ];
		m_cUVs = new Vector2[ 4 ];
		m_cUV2s = new Vector2[ 4 ];
		m_cColors = new Color[ 4 ];
		for( int i = 0 ; i < 4 ; i++ )
		{
			m_cColors[ i ] = Color.white;
		}
		
		// メッシュフィルタを取得し、テクスチャがnull場合は何もしない.
		m_cMeshFilter = GetComponent< MeshFilter >();
		// Without a render texture the filter's mesh is cleared and nothing is built.
		if( mapRenderer.renderTexture == null )
		{
			m_cMeshFilter.sharedMesh = null;
			
			return;
		}
		
		int		v = 0;
		// The quad is centred on the origin and spans the map's screen size. Example: 640 by 360
		// gives corners at ±320, ±180.
		m_cVertex[ v++ ] = new Vector3( -mapRenderer.wxSizeScreen * 0.5f, -mapRenderer.wySizeScreen * 0.5f, 0.0f );
		m_cVertex[ v++ ] = new Vector3(  mapRenderer.wxSizeScreen * 0.5f, -mapRenderer.wySizeScreen * 0.5f, 0.0f );
		m_cVertex[ v++ ] = new Vector3(  mapRenderer.wxSizeScreen * 0.5f,  mapRenderer.wySizeScreen * 0.5f, 0.0f );
		m_cVertex[ v++ ] = new Vector3( -mapRenderer.wxSizeScreen * 0.5f,  mapRenderer.wySizeScreen * 0.5f, 0.0f );
		
		MouseCollider	cCollider = GetComponent< MouseCollider >();
		if( cCollider != null )
		{
			// Keeps the touch area the same size as the drawn quad.
			cCollider.size = new Vector2( mapRenderer.wxSizeScreen, mapRenderer.wySizeScreen );
		}
		
		// The UVs come straight from the map's rectangle, not from a scroll offset.
		Rect	rect	= mapRenderer.GetRect();
		int		u = 0;
		m_cUVs[ u++ ] = new Vector2( rect.xMin, rect.yMin );
		m_cUVs[ u++ ] = new Vector2( rect.xMax, rect.yMin );
		m_cUVs[ u++ ] = new Vector2( rect.xMax, rect.yMax );
		m_cUVs[ u++ ] = new Vector2( rect.xMin, rect.yMax );
		int		t = 0;
		m_cUV2s[ t++ ] = new Vector2( 0.0f, 0.0f );
		m_cUV2s[ t++ ] = new Vector2( 1.0f, 0.0f );
		m_cUV2s[ t++ ] = new Vector2( 1.0f, 1.0f );
		m_cUV2s[ t++ ] = new Vector2( 0.0f, 1.0f );
		
		// インデックス情報を作成.
		t = 0;
		m_nTriangles = new int[ 6 ];
		m_nTriangles[ t++ ] = 0;
		m_nTriangles[ t++ ] = 3;
		m_nTriangles[ t++ ] = 1;
		m_nTriangles[ t++ ] = 1;
		m_nTriangles[ t++ ] = 3;
		m_nTriangles[ t++ ] = 2;
		
		// メッシュを作成し、頂点とインデックスを割り当て.
		m_cMeshFilter.sharedMesh = null;
		
		// The mesh stays detached from the filter while it is cleared and refilled, and is
		// reattached at the end.
		if( m_cMesh == null )
		{
			m_cMesh = new Mesh();
		}
		else
		{
			m_cMesh.Clear();
		}
		m_cMesh.vertices = m_cVertex;
		m_cMesh.uv = m_cUVs;
		m_cMesh.uv2 = m_cUV2s;
		m_cMesh.colors = m_cColors;
		m_cMesh.SetTriangles( m_nTriangles, 0 ); 
		m_cMesh.RecalculateBounds();
		
		m_cMeshFilter.sharedMesh = m_cMesh;
		m_cMeshFilter.sharedMesh.name = "Sprite";
	}
}
