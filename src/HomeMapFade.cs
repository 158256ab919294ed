/*
 * Animates a sprite with a slowly drifting distortion by feeding twelve looping phase values into
 * its material each frame. Awake seeds the phases and a reusable property block; Update advances
 * them and rebuilds the block from the SpriteRenderer's current sprite texture and color.
 */
using UnityEngine;

public class HomeMapFade : MonoBehaviour
{
	private void Awake()
	{
		this.param = new float[12];
		for (int i = 0; i < 12; i++)
		{
			this.param[i] = GameMath.randF();
		}
		this.mpb = new MaterialPropertyBlock();
	}

	private void Update()
	{
		for (int i = 0; i < 12; i++)
		{
			// Each phase advances at a per-frame random rate and wraps back into [0,1) by
			// subtracting 1.
			this.param[i] += (0.5f + GameMath.randF()) * Time.deltaTime / 10f;
			if (this.param[i] >= 1f)
			{
				this.param[i] -= 1f;
			}
		}
		this.mpb.Clear();
		this.mpb.SetTexture("_MainTex", (base.GetComponent<Renderer>() as SpriteRenderer).sprite.texture);
		this.mpb.SetColor("_Color", (base.GetComponent<Renderer>() as SpriteRenderer).color);
		// Each triple of phases becomes an amplitude (2+cos)·cos·0.01, at most 0.03 (all cosines 1
		// gives 3·1·0.01), plus a negated offset phase.
		this.mpb.SetVector("_ParamX", new Vector4((2f + Mathf.Cos(this.param[0] * 3.1415927f * 2f)) * Mathf.Cos(this.param[2] * 3.1415927f * 2f) * 0.01f, -this.param[1], (2f + Mathf.Cos(this.param[3] * 3.1415927f * 2f)) * Mathf.Cos(this.param[5] * 3.1415927f * 2f) * 0.01f, -this.param[4]));
		this.mpb.SetVector("_ParamY", new Vector4((2f + Mathf.Cos(this.param[6] * 3.1415927f * 2f)) * Mathf.Cos(this.param[8] * 3.1415927f * 2f) * 0.01f, -this.param[7], (2f + Mathf.Cos(this.param[9] * 3.1415927f * 2f)) * Mathf.Cos(this.param[11] * 3.1415927f * 2f) * 0.01f, -this.param[10]));
		base.GetComponent<Renderer>().SetPropertyBlock(this.mpb);
	}

	private float[] param;

	private MaterialPropertyBlock mpb;
}
