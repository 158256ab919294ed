/*
 * Draws a 1×1 quad and drives a swing shader on it. UpdateMesh builds the quad into the MeshFilter
 * at start and again on every inspector edit. SetMaterialProperty sends the textures, tint, swing
 * settings and phase through a MaterialPropertyBlock. Update advances a four-channel phase by
 * swingSpeed each second and resends the block every frame. OnDestroy detaches and destroys the
 * mesh this component created.
 */
using UnityEngine;

public class EffectSwingTexture : MonoBehaviour {
	public Texture2D texture;
	public Texture2D swingTexture;
	public Color color = Color.white;
	public Vector4 swingPower  = new Vector4(0.035f, 0.035f, 0.035f, 0.035f);
	public Vector4 swingSpeed = new Vector4(0.2f, 0.2f, 0.2f, 0.2f);

	private Mesh	m_cMesh	= null;
	private MeshFilter m_cMeshFilter	=	null;
	private MeshRenderer m_cMeshRenderer	=	null;
	private MaterialPropertyBlock	m_cMPB;

	//--------.メッシュ情報.--------.
	private Vector3[] m_cVertices;
	private int[] m_nTriangles;
	private Vector2[] m_cUVs;
	private Color[] m_cColors;
	/// <summary>
	/// Phase for each channel, advanced in Update and sent to the shader as _Rotate.
	/// </summary>
	private Vector4 vRotate = new Vector4(0, 0, 0, 0);

	/// <summary>
	/// Scales only the alpha of color when it is sent to the shader; 1 leaves the tint unchanged.
	/// </summary>
	public float fAlphaRate { get; set; }
	public EffectSwingTexture()
	{
		fAlphaRate = 1.0f;
	}
	void Start()
	{
		UpdateMesh ();
		SetMaterialProperty ();
	}
	void Update()
	{
		vRotate += swingSpeed * Time.deltaTime;
		// Each channel drops by 1 once it passes 1, so the phase cycles; at speed 0.2 a channel
		// wraps about every 5 seconds.
		if (vRotate.x > 1.0f) vRotate.x -= 1.0f;
		if (vRotate.y > 1.0f) vRotate.y -= 1.0f;
		if (vRotate.z > 1.0f) vRotate.z -= 1.0f;
		if (vRotate.w > 1.0f) vRotate.w -= 1.0f;

		SetMaterialProperty ();
	}

	void OnValidate()
	{
		UpdateMesh (true);
		SetMaterialProperty ();
	}

	void OnDestroy()
	{
		if (m_cMeshFilter != null) {
			// The filter is detached first so it does not keep a reference to the mesh destroyed
			// below.
			m_cMeshFilter.sharedMesh = null;
		}

		if (m_cMesh != null) {
			DestroyImmediate (m_cMesh);
			m_cMesh = null;
		}
	}

	private void SetMaterialProperty()
	{
		if (m_cMPB == null) {
			m_cMPB = new MaterialPropertyBlock ();
		}
		m_cMPB.Clear();
		m_cMPB.SetTexture ( "_MainTex", texture);
		m_cMPB.SetTexture ( "_SwingTex", swingTexture);
		// Example: a color alpha of 0.8 with fAlphaRate 0.5 sends alpha 0.4.
		m_cMPB.SetColor ("_Color", new Color (color.r, color.g, color.b, color.a * fAlphaRate));
		m_cMPB.SetVector ("_Setting", swingPower);
		m_cMPB.SetVector ("_Const", new Vector4(Mathf.PI*2.0f, 4.0f, 3.0f, 0.0f));
		m_cMPB.SetVector ("_Rotate", vRotate);
		GetComponent<Renderer> ().SetPropertyBlock (m_cMPB);
	}

	private void UpdateMesh(bool isInOnValidate = false)
	{
		if (m_cMesh == null) {
			m_cMesh = new Mesh ();
		}
		if (m_cMeshFilter == null) {
			m_cMeshFilter = GetComponent<MeshFilter> ();
		}

		// Clearing lets the same Mesh object be refilled on each OnValidate instead of allocating
		// a new one every time.
		m_cMesh.Clear();

		//Triangle, 三角形群
		m_nTriangles = new int[] { 
			0, 1, 2,
			2, 1, 3
		};

		//--------.頂点設定.--------.
		m_cVertices = new Vector3[4];
		m_cVertices[0] = new Vector3(-0.5f, -0.5f, 0.0f);
		m_cVertices[1] = new Vector3(0.5f, -0.5f, 0.0f);
		m_cVertices[2] = new Vector3(-0.5f, 0.5f, 0.0f);
		m_cVertices[3] = new Vector3(0.5f, 0.5f, 0.0f);

		//--------.UV値の設定.--------.
		m_cUVs = new Vector2[ 4 ];
		m_cUVs[0] = new Vector2(0.0f,0.0f);
		m_cUVs[1] = new Vector2(1.0f,0.0f);
		m_cUVs[2] = new Vector2(0.0f,1.0f);
		m_cUVs[3] = new Vector2(1.0f,1.0f);

		//--------.カラー値の設定.--------.
		m_cColors = new Color[ 4 ];
		m_cColors[0] = Color.white;
		m_cColors[1] = Color.white;
		m_cColors[2] = Color.white;
		m_cColors[3] = Color.white;

		//--------.メッシュ情報を最終確定.--------.
		m_cMesh.vertices = m_cVertices;
		m_cMesh.uv	= m_cUVs;
		m_cMesh.colors = m_cColors;
		m_cMesh.SetTriangles(m_nTriangles, 0);
		m_cMesh.RecalculateBounds();

		m_cMeshFilter.sharedMesh = m_cMesh;
		m_cMeshFilter.sharedMesh.name = "Mesh";
	}
}
