/*
 * Builds a vertical gradient quad spanning -0.5 to 0.5 on both axes. Each gradation stop becomes a
 * row of two vertices at height rate - 0.5, colored with that stop's color, so the mesh blends
 * between stops. CreateMesh runs on Awake and on every inspector change, and it hands the mesh and
 * a property block to the components. Update then writes the tint color into "_Color" each frame.
 */
using UnityEngine;

public class KTUIGradationQuad : MonoBehaviour {

	[System.Serializable]
	public class GradationData{
		public float rate;
		public Color color = Color.white;
	}
	public GradationData[] gradation;

	public Color color = Color.white;
	
	protected Mesh mesh = null;
	protected MaterialPropertyBlock m_cMPB = null;

	void Awake(){
		CreateMesh();
	}
	void OnValidate(){
		CreateMesh(true);
	}
	void Update(){
		// Runs only after CreateMesh has made the block, which needs a non-empty gradation and a
		// MeshFilter. Clearing first rebuilds the block from color alone each frame.
		if(GetComponent<Renderer>()!=null)if(GetComponent<Renderer>().enabled){
			if(m_cMPB!=null){
				m_cMPB.Clear();
				m_cMPB.SetColor("_Color", color);
				GetComponent<Renderer>().SetPropertyBlock(m_cMPB);
			}
		}
	}
	void OnDestroy(){
		// Detaches the mesh from the filter before destroying it, so the filter keeps no reference
		// to a destroyed mesh.
		if(GetComponent<MeshFilter>()!=null)GetComponent<MeshFilter>().sharedMesh = null;
		if(mesh!=null){
			DestroyImmediate(mesh);
			mesh = null;
		}
	}

	//Meshの作成
	void CreateMesh(bool isInOnValidate=false){
		int nVertNum = 0;
		if(gradation.Length > 0){

			MeshFilter cFilter = GetComponent<MeshFilter>();
			if(cFilter!=null){
				nVertNum = gradation.Length;
				// Adds padding rows. A first rate above 0.0001 adds a bottom row at y -0.5, and a
				// last rate below 0.9999 adds a top row at 0.5, each repeating the nearest stop's
				// color. Example: rates 0.3 and 0.7 give 4 rows at y -0.5, -0.2, 0.2 and 0.5.
				if(gradation[0].rate > 0.0001f)nVertNum++;
				if(gradation[gradation.Length-1].rate < 0.9999f)nVertNum++;

				Vector3[] vertices = new Vector3[nVertNum * 2];
				Color[] colors = new Color[nVertNum * 2];

				int nVertCount=0;
				int nColorCount=0;
				if(gradation[0].rate > 0.0001f){
					vertices[nVertCount++] = new Vector3(-0.5f, -0.5f, 0);
					vertices[nVertCount++] = new Vector3(0.5f, -0.5f, 0);

					colors[nColorCount++] = gradation[0].color;
					colors[nColorCount++] = gradation[0].color;
				}
				for(int i=0; i < gradation.Length; ++i){
					vertices[nVertCount++] = new Vector3(-0.5f, gradation[i].rate - 0.5f, 0);
					vertices[nVertCount++] = new Vector3(0.5f, gradation[i].rate - 0.5f, 0);

					colors[nColorCount++] = gradation[i].color;
					colors[nColorCount++] = gradation[i].color;
				}
				if(gradation[gradation.Length-1].rate < 0.9999f){
					vertices[nVertCount++] = new Vector3(-0.5f, 0.5f, 0);
					vertices[nVertCount++] = new Vector3(0.5f, 0.5f, 0);

					colors[nColorCount++] = gradation[gradation.Length-1].color;
					colors[nColorCount++] = gradation[gradation.Length-1].color;
				}

				int triCount = 0;
				// Row i uses vertex 2i on the left and 2i+1 on the right. Each band between rows i
				// and i+1 becomes two triangles, so 4 rows make 3 bands and 18 indices.
				int[] indices = new int[(nVertNum-1)*3*2];
				for(int i=0; i < nVertNum-1; ++i){
					indices[triCount++] = i*2+0;
					indices[triCount++] = i*2+2;
					indices[triCount++] = i*2+1;

					indices[triCount++] = i*2+1;
					indices[triCount++] = i*2+2;
					indices[triCount++] = i*2+3;
				}

				mesh = new Mesh();
				mesh.vertices = vertices;
				mesh.colors = colors;
				mesh.SetTriangles(indices,0);
				mesh.RecalculateBounds();
				cFilter.sharedMesh = mesh;
				cFilter.sharedMesh.name = "Fade";

				m_cMPB = new MaterialPropertyBlock();
				m_cMPB.SetColor("_Color", color);
				GetComponent<Renderer>().SetPropertyBlock(m_cMPB);
			}
		}
	}
}
