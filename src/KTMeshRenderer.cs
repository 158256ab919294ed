/*
 * Pushes the inspector texture and tint onto this object's Renderer through a
 * MaterialPropertyBlock, from OnValidate and from every Update, but only when either value has
 * changed since the last push.
 */
using UnityEngine;

public class KTMeshRenderer : MonoBehaviour
{
	MaterialPropertyBlock mpb;
	public Texture2D texture;
	Texture2D m_cTexture;
	public Color color = Color.white;
	Color m_cColor = Color.white;
	
	void OnValidate()
	{
		UpdateMaterialProperty();
	}
	
	// Update is called once per frame
	void Update ()
	{
		UpdateMaterialProperty();
	}
	
	void UpdateMaterialProperty()
	{
		if(texture == null) return;
		// The cached copies make unchanged frames a no-op. A null texture skips everything and
		// leaves any earlier block in place.
		if(texture == m_cTexture && color == m_cColor) return;

		if(mpb == null){
			mpb = new MaterialPropertyBlock();
		}
		else {
			mpb.Clear();
		}
		mpb.SetTexture("_MainTex", texture);
		mpb.SetColor("_Color", color);
		GetComponent<Renderer>().SetPropertyBlock(mpb);

		m_cTexture = texture;
		m_cColor = color.Duplicate();
	}
}
