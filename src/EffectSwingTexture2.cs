/*
 * Animates the swing shader on whatever mesh the renderer already has. Each frame it sends the
 * textures, tint, scaled swing strength and an advancing phase through a MaterialPropertyBlock.
 */
using UnityEngine;

public class EffectSwingTexture2 : MonoBehaviour {
	public Texture2D texture;
	public Texture2D swingTexture;
	private	MaterialPropertyBlock	m_cMPB;
	public Color color = Color.white;
	public Vector4 swingPower  = new Vector4(0.035f, 0.035f, 0.035f, 0.035f);
	public float fSwingPowerRate = 1.0f;
	public Vector4 swingSpeed = new Vector4(0.2f, 0.2f, 0.2f, 0.2f);
	private Vector4 vRotate = new Vector4(0, 0, 0, 0);

	void Start()
	{
		SetMaterialProperty ();
	}
	void Update()
	{
		vRotate += swingSpeed * Time.deltaTime;
		// Subtracting 1 after a channel passes 1 keeps the phase cycling instead of growing
		// without end.
		if (vRotate.x > 1.0f) vRotate.x -= 1.0f;
		if (vRotate.y > 1.0f) vRotate.y -= 1.0f;
		if (vRotate.z > 1.0f) vRotate.z -= 1.0f;
		if (vRotate.w > 1.0f) vRotate.w -= 1.0f;

		SetMaterialProperty ();
	}

	void OnValidate()
	{
		SetMaterialProperty ();
	}

	private void SetMaterialProperty()
	{
		if (m_cMPB == null) {
			m_cMPB = new MaterialPropertyBlock ();
		}
		m_cMPB.Clear();
		// A null texture is not set, so the material's own texture stays in effect for that slot.
		if (texture != null) {
			m_cMPB.SetTexture ("_MainTex", texture);
		}
		if (swingTexture != null) {
			m_cMPB.SetTexture ("_SwingTex", swingTexture);
		}
		m_cMPB.SetColor ("_Color", color);
		// fSwingPowerRate scales all four channels, for example 0.035 × 0.5 = 0.0175.
		m_cMPB.SetVector ("_Setting", swingPower*fSwingPowerRate);
		m_cMPB.SetVector ("_Const", new Vector4(Mathf.PI*2.0f, 0, 0, 0));
		m_cMPB.SetVector ("_Rotate", vRotate);
		GetComponent<Renderer> ().SetPropertyBlock (m_cMPB);
	}
}
