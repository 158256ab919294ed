/*
 * Shows a texture on one quad that the user can scroll and zoom, with noise and colour values sent
 * to the shader. Touch callbacks turn finger movement into a scroll velocity and a per-second zoom
 * rate. Once the fingers lift, OnUpdate lets those rates fade, and ProcessScale and ProcessScroll
 * apply them and clamp the result. The amount that went past a clamp is kept in m_cScrollAdd and
 * m_fScaleAdd, so the view stretches past an edge and then springs back. Each frame CreateMesh
 * rebuilds the quad, UpdateMesh writes the visible rectangle into the UVs, and UpdateRendererState
 * fills a property block.
 */
using UnityEngine;

public partial class KTUIDrawmap : ExMonoBehaviour
{
	// =============================================================================
	public Color		color		= Color.white;
	public Texture2D	texture		= null;
	public Texture2D	textureNoise = null;
	public Color		colorScreen	= Color.green;
	public Color		colorScreen2= Color.green;
	
	// =============================================================================
	private bool				m_isAutoScroll	= false;
	private bool				m_isAutoScale	= false;
	
	public	float				scale			= 1.0f;
	/// <summary>
	/// Zoom rate as a factor per second. ProcessScale raises it to Time.deltaTime to get this
	/// frame's factor, so a value of 1 means no zoom.
	/// </summary>
	public	float				m_fScaleV;
	public	Vector2				scroll			= Vector2.zero;
	private Vector2				m_cScrollV		= Vector2.zero;
	/// <summary>
	/// Scroll overshoot beyond the GetScrollRect limits. It is added to scroll only when the UVs
	/// are built and shrinks toward zero in OnUpdate, which makes the edge bounce.
	/// </summary>
	private Vector2				m_cScrollAdd	= Vector2.zero;
	private Vector2				m_cScaleCenter	= Vector2.zero;
	
	public Rect					scrollRect		= new Rect( 0.0f, 0.0f, 1.0f, 1.0f );

	public float				m_fScaleAdd		= 1.0f;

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
		
		// Random walk of up to ±0.05 per frame, held between 0.5 and 1.5, and sent to the shader
		// as _Param.w.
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
		
		// Falls by 0.25 per second and jumps up by 1.2 once it drops below -0.1, so it sweeps from
		// about 1.1 down to -0.1 every 4.8 seconds. It is sent as _Param.z.
		m_fAlpha2	-= Time.deltaTime / 4.0f;
		if( m_fAlpha2 < -0.1f )
		{
			m_fAlpha2 += 1.2f;
		}
		
		if( m_isAutoScale )
		{
			// The exponent 1/(1+5·dt) shrinks the rate's logarithm every frame, so after a pinch
			// ends the zoom drifts back toward a factor of 1.
			m_fScaleV = Mathf.Pow( m_fScaleV, 1.0f / ( 1.0f + Time.deltaTime * 5.0f ) );
			ProcessScale();
		}
		if( m_isAutoScroll )
		{
			// The velocity keeps 0.0001 of itself per second. At 60 fps each frame multiplies it
			// by about 0.858.
			m_cScrollV *= Mathf.Pow( 0.0001f, Time.deltaTime );
			ProcessScroll();
		}
		
		// Both overshoots relax every frame, even during a drag. m_fScaleAdd moves toward 1 six
		// times faster than m_fScaleV does above.
		m_cScrollAdd		*= Mathf.Pow( 0.000001f, Time.deltaTime );
		m_fScaleAdd			= Mathf.Pow( m_fScaleAdd, 1.0f / ( 1.0f + Time.deltaTime * 30.0f ) );
		
		// The quad is rebuilt every frame. UpdateMesh is guarded because, when there is no
		// texture, CreateMesh returns before it sets up m_cMesh.
		CreateMesh();
		if( texture != null )
		{
			UpdateMesh();
		}
		UpdateRendererState();
	}

	//--------------------------------------------------
	// OnDestroyCalledでオーバーライド.
	protected override void OnDestroyCalled()
	{
		// The mesh is detached from the filter before it is destroyed, so the filter does not keep
		// a destroyed mesh.
		if( m_cMeshFilter != null ) m_cMeshFilter.sharedMesh = null;
		if( m_cMesh != null )
		{
			DestroyImmediate( m_cMesh );
			m_cMesh = null;
		}
		
		base.OnDestroyCalled();
	}
	
	//--------------------------------------------------
	private void ProcessScale()
	{
		// This frame's zoom factor. fReqScaleAdd is the scale shown on screen, including any
		// overshoot, before the zoom.
		float		fReqScale	= Mathf.Pow( m_fScaleV, Time.deltaTime );
		float		fReqScaleAdd= scale * m_fScaleAdd;
		scale *= fReqScale;
		
		float		fScaleV		= Mathf.Pow( 0.5f, Time.deltaTime );
		// When scale leaves the range 1 to 5 it is clamped. The excess ratio moves into
		// m_fScaleAdd (scale 5.5 multiplies m_fScaleAdd by 1.1), and the rate is damped by raising
		// it to the power 0.5^dt.
		if( 1.0f > scale )
		{
			m_fScaleAdd	*= scale / 1.0f;
			m_fScaleV	= Mathf.Pow( m_fScaleV, fScaleV );
			scale		= 1.0f;
		}
		else
		if( 5.0f < scale )
		{
			m_fScaleAdd	*= scale / 5.0f;
			m_fScaleV	= Mathf.Pow( m_fScaleV, fScaleV ); 
			scale		= 5.0f;
		}
		
		float		fAfterScaleAdd	= scale * m_fScaleAdd;
		// Shifts scroll so the zoom pivots on m_cScaleCenter. Example: scale goes from 2 to 2.2
		// with centre x 0.2, so the ratio is 1.1 and scroll.x grows by 0.2·0.1/2.2 ≈ 0.0091.
		scroll		-= new Vector2( m_cScaleCenter.x * ( 1.0f - fAfterScaleAdd / fReqScaleAdd ) / scale,
									m_cScaleCenter.y * ( 1.0f - fAfterScaleAdd / fReqScaleAdd ) / scale );
		
		// Passing false runs only the clamp against GetScrollRect and skips the velocity step.
		ProcessScroll( false );
	}
	
	//--------------------------------------------------
	private void ProcessScroll( bool isUpdateScroll = true )
	{
		if( isUpdateScroll )
		{
			scroll		-= m_cScrollV * Time.deltaTime;
		}
		
		Rect rect;
		GetScrollRect( out rect );
		
		// At a limit, that axis is clamped, the overshoot is added to m_cScrollAdd, and the axis's
		// velocity is cut to 1e-6 per second, so the coasting stops at the edge.
		float		fScroll		= Mathf.Pow( 0.000001f, Time.deltaTime );
		if( scroll.x < rect.xMin )
		{
			m_cScrollAdd.x	+= scroll.x - rect.xMin;
			m_cScrollV.x	*= fScroll;
			scroll.x	= rect.xMin;
		}
		else
		if( scroll.x > rect.xMax )
		{
			m_cScrollAdd.x	+= scroll.x - rect.xMax;
			m_cScrollV.x	*= fScroll;
			scroll.x	= rect.xMax;
		}
		
		if( scroll.y < rect.yMin )
		{
			m_cScrollAdd.y	+= scroll.y - rect.yMin;
			m_cScrollV.y	*= fScroll;
			scroll.y	= rect.yMin;
		}
		else
		if( scroll.y > rect.yMax )
		{
			m_cScrollAdd.y	+= scroll.y - rect.yMax;
			m_cScrollV.y	*= fScroll;
			scroll.y	= rect.yMax;
		}
	}
		
	//--------------------------------------------------
	public void OnStartMultiTouch( MouseManager_EventParam_MultiTouch p )
	{
		StartDrag();
		StartScale();
	}
	public void OnMultiTouching( MouseManager_EventParam_MultiTouch p )
	{
		Dragging( p.vect );
		
		// Zoom happens only with exactly two pointers. The pinch centre is moved into the quad's
		// local space, or stays at the origin when no camera is found.
		if( p.pointDevices.Length == 2 )
		{
			Camera cCamera		= gameObject.GetCamera();
			
			Vector3		v		= Vector3.zero;
			if( cCamera != null )
			{
				v = transform.InverseTransformPoint( cCamera.GlobalPixel2Pos( p.posGlobal ) );
			}
			
			Scaling( v, p.length );
		}

		p.device.ResetMultiTouchMove();
	}
	public void OnEndMultiTouch( MouseManager_EventParam_MultiTouch p )
	{
		EndDrag();
		
		EndScale();
	}
	
	//--------------------------------------------------
	public void OnSliding( MouseManager_EventParam p )
	{
		Dragging( p.vectDrag );
		
		p.device.ResetMove();
	}
	public void OnSlideEnd( MouseManager_EventParam p )
	{
		EndDrag();
	}
	
	//--------------------------------------------------
	private void StartDrag()
	{
	}
	
	private void Dragging( Vector3 vect )
	{
		if( KTUIButton.szOnlyArrowedButton != null )
		{
			return;
		}

		// The velocity is chosen so that ProcessScroll's v·dt step moves scroll by exactly
		// vect/scale·GetScaleBase() this frame. Example: vect.x 10 at scale 2 with a base of 0.01
		// moves 0.05.
		m_cScrollV = (Vector2)vect / scale * GetScaleBase() / Time.deltaTime;
		ProcessScroll();
		m_isAutoScroll	= false;
	}
	
	private void EndDrag()
	{
		// Half the last drag velocity is handed to OnUpdate, which lets it fade as coasting.
		m_cScrollV	/= 2.0f;
		m_isAutoScroll	= true;
	}

	//--------------------------------------------------
	private void StartScale()
	{
	}
	
	private void Scaling( Vector3 center, float fMove )
	{
		// The per-second rate is chosen so that ProcessScale's pow(rate, dt) gives exactly
		// 1.5^fMove this frame. fMove 1 zooms by 1.5, -1 zooms by 1/1.5, and 0 leaves scale
		// unchanged.
		m_fScaleV = Mathf.Pow( Mathf.Pow( 1.5f, fMove ), 1.0f / Time.deltaTime );
		m_cScaleCenter	= center;
		ProcessScale();
		m_isAutoScale	= false;
	}

	private void EndScale()
	{
		// The square root halves the rate's logarithm, so the pinch coasts at half speed while
		// OnUpdate damps it.
		m_fScaleV = Mathf.Pow( m_fScaleV, 0.5f );
		m_isAutoScale	= true;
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
		if( texture != null )
		{
			// One block is reused and cleared each call. The values go to this renderer only,
			// leaving the shared material unchanged.
			if( mpb == null )
			{
				mpb = new MaterialPropertyBlock();
			}
			else
			{
				mpb.Clear();
			}
			mpb.SetTexture( "_MainTex", texture );
			mpb.SetTexture( "_NoiseTex", textureNoise );
			mpb.SetColor( "_Color", color );
			mpb.SetColor( "_ColorScreen", colorScreen );
			mpb.SetColor( "_ColorScreen2", colorScreen2 );
			// These noise values are drawn again on every call, and OnUpdate calls this every
			// frame.
			mpb.SetVector( "_NoiseParam", new Vector4(
														GameMath.randF() * 2.0f + 4.0f,
														GameMath.randF() * 2.0f + 5.0f,
														GameMath.randF(),
														GameMath.randF() ) );
			
			// A random value is squared, given a random sign and scaled by 0.05, then multiplied
			// by the visible UV width so the offset follows the zoom.
			float	fTemp	= Mathf.Pow( GameMath.randF(), 2.0f );
					fTemp	= fTemp * 0.05f * ( GameMath.rand( 2 ) != 0 ? 1.0f : -1.0f );
			mpb.SetVector( "_Param", new Vector4(	GameMath.randF(),
													fTemp * ( m_cUVs[1].x - m_cUVs[0].x ),
													m_fAlpha2,	
													m_fAlpha
													));
			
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
		// Without a texture the filter's mesh is cleared and m_cMesh is left unset, which is why
		// OnUpdate checks texture before it calls UpdateMesh.
		if( texture == null )
		{
			m_cMeshFilter.sharedMesh = null;
			
			return;
		}
		
		// 頂点情報を作成.
		int		v = 0;
		// Unit quad centred on the origin. GetScaleBase reads the transform's scale to convert
		// drag distances.
		m_cVertex[ v++ ] = new Vector3( -0.5f, -0.5f, 0.0f );
		m_cVertex[ v++ ] = new Vector3(  0.5f, -0.5f, 0.0f );
		m_cVertex[ v++ ] = new Vector3(  0.5f,  0.5f, 0.0f );
		m_cVertex[ v++ ] = new Vector3( -0.5f,  0.5f, 0.0f );
		int		t = 0;
		m_cUV2s[ t++ ] = new Vector2( 0.0f, 0.0f );
		m_cUV2s[ t++ ] = new Vector2( 1.0f, 0.0f );
		m_cUV2s[ t++ ] = new Vector2( 1.0f, 1.0f );
		m_cUV2s[ t++ ] = new Vector2( 0.0f, 1.0f );
		
		// インデックス情報を作成.
		t = 0;
		m_nTriangles = new int[ 6 ];
		// Two triangles, 0-3-1 and 1-3-2, cover the quad, and their winding decides which side is
		// drawn.
		m_nTriangles[ t++ ] = 0;
		m_nTriangles[ t++ ] = 3;
		m_nTriangles[ t++ ] = 1;
		m_nTriangles[ t++ ] = 1;
		m_nTriangles[ t++ ] = 3;
		m_nTriangles[ t++ ] = 2;
		
		// メッシュを作成し、頂点とインデックスを割り当て.
		
		if( m_cMesh == null )
		{
			m_cMesh = new Mesh();
		}
		else
		{
			// One mesh is reused and cleared instead of a new one being made every frame. Only
			// OnDestroyCalled destroys it.
			m_cMesh.Clear();
		}
		m_cMesh.vertices = m_cVertex;
		m_cMesh.uv2 = m_cUV2s;
		m_cMesh.colors = m_cColors;
		m_cMesh.SetTriangles( m_nTriangles, 0 ); 
		m_cMesh.RecalculateBounds();
		
		UpdateMesh();
	}
	
	//--------------------------------------------------
	private float GetScaleBase()
	{
		// Returns 1 over the larger of localScale x and y. For example, a scale of (200, 100)
		// gives 0.005.
		Vector3		v = transform.localScale;
		if( v.x < transform.localScale.y )
		{
			return 1.0f / transform.localScale.y;
		}
		else
		{
			return 1.0f / transform.localScale.x;
		}
	}
	
	//--------------------------------------------------
	private void UpdateMesh()
	{
		if( 1.0f > scale )
		{
			scale = 1.0f;
		}
		
		Rect	rect;
		// The overshoot is added only to what is drawn, so the stored scroll stays inside its
		// limits.
		GetUVRect( out rect, scroll + m_cScrollAdd );

		// UVの割り当てを変更.
		int		u = 0;
		
		// The corners are in the same order as the vertices, so the visible rectangle maps onto
		// the quad without flipping.
		m_cUVs[ u++ ] = new Vector2( rect.xMin, rect.yMin );
		m_cUVs[ u++ ] = new Vector2( rect.xMax, rect.yMin );
		m_cUVs[ u++ ] = new Vector2( rect.xMax, rect.yMax );
		m_cUVs[ u++ ] = new Vector2( rect.xMin, rect.yMax );
		
		m_cMesh.uv = m_cUVs;
		m_cMeshFilter.sharedMesh = m_cMesh;
		m_cMeshFilter.sharedMesh.name = "Sprite";
	}
}
