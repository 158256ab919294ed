/*
 * Draws a radial gauge as a mesh over a square sprite. The filled arc runs from angleStart through
 * rate of the way to angleEnd, with 0 degrees at the top and angles growing clockwise. Update
 * rebuilds the mesh only when the sprite or rate changes, and texture and color go through a
 * MaterialPropertyBlock only when they differ from the cached values. Vertices are the center,
 * four corners and the two arc endpoints projected onto the square's edge, and triangles fan from
 * the center through the corners in between. The mesh is created here and destroyed in OnDestroy.
 */
using UnityEngine;

/// <summary>
/// KTUIの円形ゲージ用クラス.
/// </summary>
public class KTUICircleSprite : KTUIBar
{
	public Sprite sprite;

	public Color color = Color.white;

	public bool isUnderCircle = false;

	public float angleStart = 0f;
	public float angleEnd   = 360f;

	private enum AnglePos
	{
		Top,
		Right,
		Bottom,
		Left
	}
	
	/// <summary>
	/// メッシュ用.
	/// </summary>
	private MeshFilter m_cMeshFilter;
	private Sprite m_cSprite;

	private Mesh m_cMesh;

	private Texture2D m_cTexture;
	
	private Vector3[] m_cVertex;
	private Vector2[] m_cUVs;
	private Color[] m_cColors;
	private int[] m_nTriangles;

	MaterialPropertyBlock mpb;

	/// <summary>
	/// キャッシュ用.
	/// </summary>
	private Color m_cColor = Color.white;

	void Awake()
	{
	}

	void Start()
	{

	}

	float m_fRate = 1f;

	void Update()
	{

		// Compares against the values used for the last build, so an unchanged gauge skips mesh
		// work.
		if (m_cSprite != sprite || m_fRate != rate)
		{
			UpdateMesh();
			m_cSprite = sprite;
			m_fRate = rate;
		}
		UpdateRendererState();
	}

	void OnDestroy()
	{
		// The filter is detached before the mesh it points to is destroyed.
		if (m_cMeshFilter != null)
		{
			m_cMeshFilter.sharedMesh = null;
		}
		if (m_cMesh != null)
		{
			DestroyImmediate(m_cMesh);
			m_cMesh = null;
		}
	}

	void OnValidate()
	{
		// Called when inspector values change; rebuilds without checking the sprite and rate
		// cache.
		UpdateMesh(true);
		UpdateRendererState();
	}

	/// <summary>
	/// 状態の更新.
	/// </summary>
	private void UpdateRendererState()
	{
		if (sprite != null)
		{
			// The cache starts as white with no texture, so the first frame with a sprite always
			// pushes the block.
			if (m_cColor != color || m_cTexture != sprite.texture)
			{
				if (mpb == null)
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

	AnglePos GetAnglePosID(float fAngle, out float fOffsetAngle)
	{
		// Normalizes into [-45, 315) and picks the side, leaving an offset in [-45, 45). For
		// example, 300 becomes Left with offset 30.
		while (fAngle > 315f)
		{
			fAngle -= 360f;
		}

		while (fAngle < -45)
		{
			fAngle += 360f;
		}
		if (fAngle < 45)
		{
			fOffsetAngle = fAngle;
			return AnglePos.Top;
		}
		if (fAngle < 135)
		{
			fOffsetAngle = fAngle - 90;
			return AnglePos.Right;
		}
		if (fAngle < 225)
		{
			fOffsetAngle = fAngle - 180;
			return AnglePos.Bottom;
		}
		fOffsetAngle = fAngle - 270;
		return AnglePos.Left;
	}

	Vector2 GetAnglePos(float fAngle)
	{
		float fOffsetAngle;

		switch(GetAnglePosID(fAngle, out fOffsetAngle))
		{
		case AnglePos.Top:
			// The tangent projects the angle onto that side: Top at 45 gives (1, 1), and Left at
			// offset 30 gives about (0, 0.789).
			return new Vector2(0.5f +  Mathf.Tan(fOffsetAngle * Mathf.Deg2Rad) * 0.5f, 1f);
		case AnglePos.Right:
			return new Vector2(1f, 0.5f +  -Mathf.Tan(fOffsetAngle * Mathf.Deg2Rad) * 0.5f);
		case AnglePos.Bottom:
			return new Vector2(0.5f +  -Mathf.Tan(fOffsetAngle * Mathf.Deg2Rad) * 0.5f, 0f);
		case AnglePos.Left:
			return new Vector2(0f, 0.5f +  Mathf.Tan(fOffsetAngle * Mathf.Deg2Rad) * 0.5f);
		default:
			return Vector2.zero;
		}
	}

	/// <summary>
	/// 円形ゲージのメッシュを更新する.
	/// </summary>
	/// <param name="isInOnValidate">Is in OnValidate.</param>
	private void UpdateMesh(bool isInOnValidate = false)
	{
		if (m_cVertex == null)
		{
			// Seven vertices: center, top-left, top-right, bottom-right, bottom-left, arc start
			// and arc end.
			m_cVertex = new Vector3[8 - 1];
		}
		if (m_cUVs == null)
		{
			m_cUVs = new Vector2[8 - 1];
		}

		if (m_cColors == null)
		{
			m_cColors = new Color[8 - 1];
			// Vertex colors stay white; the tint comes from _Color in the property block.
			for(int i = 0 ; i < 8 - 1 ; ++i)
			{
				m_cColors[i] = Color.white;
			}
		}
		if (m_cMeshFilter == null)
		{
			m_cMeshFilter = GetComponent<MeshFilter>();
		}
		
		if (sprite == null)
		{
			// With no sprite the filter's mesh is cleared and nothing is built.
			m_cMeshFilter.sharedMesh = null;
			return;
		}
		
		Rect rectTex = sprite.textureRect;
		
		// ピボットポイント.
		// とりあえず、中心 = 0.5固定.
		Vector2 pivotPoint = new Vector2(0.5f, 0.5f);
		float anglePosFrom = angleStart;
		// With angleStart 0, angleEnd 360 and rate 0.25 the arc ends at 90, the middle of the
		// right edge.
		float anglePosTo   = angleStart + rate * (angleEnd - angleStart);

		float t;
		// Swaps the ends so from ≤ to, which covers a negative rate or angleEnd below angleStart.
		if (anglePosFrom > anglePosTo)
		{
			t = anglePosFrom;
			anglePosFrom = anglePosTo;
			anglePosTo = t;
		}

		// Limits the arc to one full turn.
		if (anglePosTo > anglePosFrom + 360)
		{
			anglePosTo = anglePosFrom + 360f;
		}
		

		Vector2 basePointFrom = GetAnglePos(anglePosFrom);
		Vector2 basePointTo = GetAnglePos(anglePosTo);

		// メッシュを作る.
		float fRateX = rectTex.width * 0.01f;
		float fRateY = rectTex.height * 0.01f;

		float uvRateX = 1f / sprite.texture.width;
		float uvRateY = 1f / sprite.texture.height;

		// Doubles the mesh height and extends the texture rect upward by its own height; the arc
		// UVs below use the enlarged rect.
		if (isUnderCircle)
		{
			fRateY *= 2;
			rectTex.yMax += rectTex.height;
		}
		
		int vertexId = 0;
		m_cVertex[vertexId++] = new Vector3( fRateX * (0.5f - pivotPoint.x), fRateY * (0.5f - pivotPoint.y), 0f);

		m_cVertex[vertexId++] = new Vector3( fRateX * (0f - pivotPoint.x), fRateY * (1f - pivotPoint.y), 0f);

		m_cVertex[vertexId++] = new Vector3( fRateX * (1f - pivotPoint.x), fRateY * (1f - pivotPoint.y), 0f);

		m_cVertex[vertexId++] = new Vector3( fRateX * (1f - pivotPoint.x), fRateY * (0f - pivotPoint.y), 0f);

		m_cVertex[vertexId++] = new Vector3( fRateX * (0f - pivotPoint.x), fRateY * (0f - pivotPoint.y), 0f);

		m_cVertex[vertexId++] = new Vector3( fRateX * (basePointFrom.x - pivotPoint.x), fRateY * (basePointFrom.y - pivotPoint.y), 0f);

		m_cVertex[vertexId++] = new Vector3( fRateX * (basePointTo.x - pivotPoint.x), fRateY * (basePointTo.y - pivotPoint.y), 0f);

		
		int uvId = 0;
		// 中心
		m_cUVs[uvId++] = new Vector2( rectTex.center.x * uvRateX, rectTex.center.y * uvRateY);
		m_cUVs[uvId++] = new Vector2( rectTex.xMin * uvRateX, rectTex.yMax * uvRateY);
		m_cUVs[uvId++] = new Vector2( rectTex.xMax * uvRateX, rectTex.yMax * uvRateY);
		m_cUVs[uvId++] = new Vector2( rectTex.xMax * uvRateX, rectTex.yMin * uvRateY);
		m_cUVs[uvId++] = new Vector2( rectTex.xMin * uvRateX, rectTex.yMin * uvRateY);

		m_cUVs[uvId++] = new Vector2( (rectTex.xMin + rectTex.width * basePointFrom.x) * uvRateX, (rectTex.yMin + rectTex.height * basePointFrom.y) * uvRateY);
		m_cUVs[uvId++] = new Vector2( (rectTex.xMin + rectTex.width * basePointTo.x) * uvRateX, (rectTex.yMin + rectTex.height * basePointTo.y) * uvRateY);

		
		// Room for 8 triangles of 3 indices each.
		int[] arrTri = new int [12 * 2];
		int triId = 0;

		float fFrom = anglePosFrom + 45;
		float fTo = anglePosTo + 45;

		// Both ends shift together, keeping their difference, so the quarter indices are
		// non-negative; % 4 later wraps them onto corner vertices.
		while(fFrom < 0)
		{
			fFrom += 360;
			fTo += 360;
		}

		// The +45 offset makes quarter 0 the top side, 1 the right, 2 the bottom and 3 the left,
		// matching GetAnglePosID.
		int quarterFrom = (int)(fFrom / 90);
		int quarterTo = (int)(fTo / 90);




		// Both ends on the same side need only one triangle from the center.
		if (quarterFrom == quarterTo)
		{
			arrTri[triId++] = 0;
			arrTri[triId++] = 5;
			arrTri[triId++] = 6;
		}
		else
		{
			
			arrTri[triId++] = 0;
			arrTri[triId++] = 5;
			// The corner that ends side q clockwise is ((q % 4) + 1) % 4 + 1: q 0 gives 2
			// (top-right) and q 3 gives 1 (top-left).
			arrTri[triId++] = ((quarterFrom % 4) + 1) % 4 + 1;

			// From 0 to 180: quarters 0 and 2 give triangles (0,5,2), (0,2,3) and (0,3,6), filling
			// the right half.
			for(int i = quarterFrom ; i < quarterTo - 1 ; i++)
			{
				arrTri[triId++] = 0;
				arrTri[triId++] = ((i % 4) + 1) % 4 + 1;
				arrTri[triId++] = ((i % 4) + 2) % 4 + 1;
			}

			arrTri[triId++] = 0;
			// The corner that starts side quarterTo clockwise, e.g. quarter 1 gives 2, top-right.
			arrTri[triId++] = (quarterTo % 4) + 1;
			arrTri[triId++] = 6;
		}

		// Copies only the indices actually used.
		m_nTriangles = new int[triId];
		for(int i = 0 ; i < triId ; ++i)
		{
			m_nTriangles[i] = arrTri[i];
		}
		
		// 作成したポイント配列から、メッシュを作る.
		if (m_cMesh == null)
		{
			m_cMesh = new Mesh();
		}
		else
		{
			// Reuses the same mesh object between rebuilds instead of creating a new one each
			// time.
			m_cMesh.Clear();
		}
		m_cMesh.vertices  = m_cVertex;
		m_cMesh.uv        = m_cUVs;
		m_cMesh.colors    = m_cColors;
		m_cMesh.SetTriangles(m_nTriangles, 0);
		m_cMesh.RecalculateBounds();
		
		m_cMeshFilter.sharedMesh = m_cMesh;
		m_cMeshFilter.sharedMesh.name = "CircleSprite";
	}

	/// <summary>
	/// 表示状態が変化.
	/// </summary>
	protected override void OnChangeVisible()
	{
		GameObjectExtension.EnableRendererChildAll(this.gameObject, this.isVisible);
	}
}
