/*
 * Renders a full-screen colored quad for fades. On Awake it adds its own MeshFilter and
 * MeshRenderer, builds a very large quad, assigns a color shader material and starts with a fully
 * transparent property block; each Update then pushes the public color to the renderer through
 * that block. Destroy releases the generated mesh and the material it created, and the virtual
 * hooks let subclasses extend each step.
 */
using UnityEngine;


public class KTUIFadeMesh : MonoBehaviour
{
	protected MeshFilter			meshFilter;
	protected Mesh mesh;

	/// <summary>
	/// Reused every frame; null until CreateMesh runs, so OnUpdate does nothing before then.
	/// </summary>
	protected MaterialPropertyBlock	m_cMPB = null;

	public Color color = Color.white;
	
	//--------------------------------------------------
	// 初期化.
	
	void Awake()
	{
		OnAwake();
	}

	protected virtual void OnAwake()
	{
		meshFilter = gameObject.AddComponent<MeshFilter>();
		
		MeshRenderer renderer = gameObject.AddComponent<MeshRenderer>();
		renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		renderer.receiveShadows = false;
		
		CreateMesh();
	}

	void Start()
	{
		OnStart();
	}

	protected virtual void OnStart(){}

	void Update()
	{
		OnUpdate();
	}

	protected virtual void OnUpdate()
	{
		// Clearing before SetColor leaves _Color as the only override, so color changes show on
		// the next frame without touching the material itself.
		if( GetComponent<Renderer>() && GetComponent<Renderer>().enabled && m_cMPB != null )
		{
			m_cMPB.Clear();
			m_cMPB.SetColor( "_Color" , color );
		
			GetComponent<Renderer>().SetPropertyBlock( m_cMPB );
		}
	}
	
	//--------------------------------------------------
	// 削除.

	void OnDestroy()
	{
		OnDestroyCalled();
	}

	protected virtual void OnDestroyCalled()
	{
		if( meshFilter != null ) meshFilter.sharedMesh = null;
		if( mesh != null )
		{
			DestroyImmediate( mesh );
			mesh = null;
		}
		// The material is destroyed only when its hideFlags include any of the HideAndDontSave
		// bits.
		if( GetComponent<Renderer>().sharedMaterial != null && (GetComponent<Renderer>().sharedMaterial.hideFlags & (HideFlags.HideAndDontSave)) != 0 )
		{
			Destroy( GetComponent<Renderer>().sharedMaterial );
			GetComponent<Renderer>().sharedMaterial = null;
		}
	}
	
	/// <summary>
	/// Two triangles spanning ±10000 units, far beyond any camera view, so the quad covers the
	/// whole screen.
	/// </summary>
	void CreateMesh()
	{
		int i;
		Vector3[] verList = new Vector3[4];
		Color[] colList = new Color[4];
		for( i = 0 ; i < 4 ; i++ ) colList[i] = Color.white;
		int v = 0;
		verList[v++] = new Vector3(-10000f,-10000f,0f);
		verList[v++] = new Vector3( 10000f,-10000f,0f);
		verList[v++] = new Vector3( 10000f, 10000f,0f);
		verList[v++] = new Vector3(-10000f, 10000f,0f);

		int t = 0;
		int[] triList = new int[6];
		triList[t++] = 0; triList[t++] = 3; triList[t++] = 1;//====|>
		triList[t++] = 1; triList[t++] = 3; triList[t++] = 2;//===|>
		
		mesh = new Mesh();
		mesh.vertices = verList;
		mesh.colors = colList;
		mesh.SetTriangles( triList , 0 );
		
		mesh.RecalculateBounds();

		meshFilter.sharedMesh = mesh;
		meshFilter.sharedMesh.name = "Fade";

		SetDefaultMaterial();

		// Starts transparent black so the quad stays invisible until the first Update applies
		// color.
		m_cMPB = new MaterialPropertyBlock();
		m_cMPB.SetColor( "_Color" , new Color( 0f , 0f , 0f , 0f ) );
		GetComponent<Renderer>().SetPropertyBlock( m_cMPB );

	}

	protected virtual void SetDefaultMaterial()
	{
		Shader shader = Shader.Find( "Custom/KTUISimpleColor" );
		Material material = new Material( shader );
		material.name = "SimpleColor(KTUIFadeMesh)";
		GetComponent<Renderer>().material = material;
	}

}
