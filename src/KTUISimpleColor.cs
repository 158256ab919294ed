/*
 * Pushes color into this Renderer's _Color through a MaterialPropertyBlock, reapplying on
 * inspector edits and in Update only when color differs from the last value applied.
 */
using UnityEngine;

public class KTUISimpleColor : MonoBehaviour
{
	public Color color = Color.white;
	Color _color;

	MaterialPropertyBlock mpb;
	int mpb_colorID;

	void Start()
	{
		SetRenderSetting();
	}

	void Update()
	{
		if (color != _color)
		{
			SetRenderSetting();
		}
	}

	void OnValidate()
	{
		SetRenderSetting();
	}

	void SetRenderSetting()
	{
		if (mpb == null) {
			mpb = new MaterialPropertyBlock ();
			mpb_colorID = Shader.PropertyToID ("_Color");
		}

		mpb.Clear ();
		mpb.SetColor (mpb_colorID, color);

		GetComponent<Renderer> ().SetPropertyBlock (mpb);

		_color = color;
	}
}
