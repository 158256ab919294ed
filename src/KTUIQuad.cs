/*
 * Builds a one-unit square mesh centred on its GameObject at wake-up, adding its own MeshFilter,
 * MeshRenderer and a default material, then tints it each frame through a MaterialPropertyBlock.
 * Subclasses hook in through the virtual OnAwake, OnStart, OnUpdate and OnDestroyCalled. An
 * override of OnAwake must call the base, because the mesh and property block only exist after it
 * runs. On destruction the mesh is detached and destroyed, and the renderer's material is cleared.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

public class KTUIQuad : MonoBehaviour
{
	public Color color = Color.white;

	/// <summary>
	/// One colour per vertex, in the order top-left, top-right, bottom-left, bottom-right. It is
	/// read once when the mesh is built, so later edits do not reach the mesh.
	/// </summary>
	public Color[] vertexColors = new Color[]
	{
		Color.white,
		Color.white,
		Color.white,
		Color.white
	};

	protected MeshFilter meshFilter;

	protected Mesh mesh;

	protected MaterialPropertyBlock m_cMPB;

	private void Awake()
	{
		this.OnAwake();
	}

	protected virtual void OnAwake()
	{
		// Both components are added before CreateMesh, which reads the filter field and the
		// Renderer.
		this.meshFilter = base.gameObject.AddComponent<MeshFilter>();
		MeshRenderer meshRenderer = base.gameObject.AddComponent<MeshRenderer>();
		meshRenderer.shadowCastingMode = ShadowCastingMode.Off;
		meshRenderer.receiveShadows = false;
		this.CreateMesh();
	}

	private void Start()
	{
		this.OnStart();
	}

	protected virtual void OnStart()
	{
	}

	private void Update()
	{
		this.OnUpdate();
	}

	protected virtual void OnUpdate()
	{
		// The colour is pushed only while the renderer is enabled, so a hidden quad keeps its last
		// block.
		if (base.GetComponent<Renderer>() != null && base.GetComponent<Renderer>().enabled && this.m_cMPB != null)
		{
			this.m_cMPB.Clear();
			this.m_cMPB.SetColor("_Color", this.color);
			base.GetComponent<Renderer>().SetPropertyBlock(this.m_cMPB);
		}
	}

	private void OnDestroy()
	{
		this.OnDestroyCalled();
	}

	protected virtual void OnDestroyCalled()
	{
		if (this.meshFilter != null)
		{
			this.meshFilter.sharedMesh = null;
		}
		if (this.mesh != null)
		{
			UnityEngine.Object.DestroyImmediate(this.mesh);
			this.mesh = null;
		}
		// A material is destroyed here only if it carries at least one of the HideAndDontSave flag
		// bits; any other material is just detached from the renderer.
		if (base.GetComponent<Renderer>() != null && base.GetComponent<Renderer>().sharedMaterial != null)
		{
			if ((base.GetComponent<Renderer>().sharedMaterial.hideFlags & HideFlags.HideAndDontSave) != HideFlags.None)
			{
				UnityEngine.Object.DestroyImmediate(base.GetComponent<Renderer>().sharedMaterial);
			}
			base.GetComponent<Renderer>().sharedMaterial = null;
		}
	}

	private void CreateMesh()
	{
		Vector3[] vertices = new Vector3[4];
		int nVertex = 0;
		vertices[nVertex++] = new Vector3(-0.5f, 0.5f, 0f);
		vertices[nVertex++] = new Vector3(0.5f, 0.5f, 0f);
		vertices[nVertex++] = new Vector3(-0.5f, -0.5f, 0f);
		vertices[nVertex++] = new Vector3(0.5f, -0.5f, 0f);
		int nIndex = 0;
		int[] triangles = new int[6];
		triangles[nIndex++] = 0;
		triangles[nIndex++] = 2;
		triangles[nIndex++] = 1;
		triangles[nIndex++] = 1;
		triangles[nIndex++] = 2;
		triangles[nIndex++] = 3;
		this.mesh = new Mesh();
		this.mesh.vertices = vertices;
		this.mesh.colors = this.vertexColors;
		this.mesh.SetTriangles(triangles, 0);
		this.mesh.RecalculateBounds();
		this.meshFilter.sharedMesh = this.mesh;
		this.meshFilter.sharedMesh.name = "Fade";
		this.SetDefaultMaterial();
		this.m_cMPB = new MaterialPropertyBlock();
		// Starts as fully transparent black until the first OnUpdate replaces it with color.
		this.m_cMPB.SetColor("_Color", new Color(0f, 0f, 0f, 0f));
		base.GetComponent<Renderer>().SetPropertyBlock(this.m_cMPB);
	}

	protected virtual void SetDefaultMaterial()
	{
		Shader shader = Shader.Find("Custom/KTUISimpleColor");
		Material material = new Material(shader);
		material.name = "SimpleColor";
		base.GetComponent<Renderer>().material = material;
	}
}
