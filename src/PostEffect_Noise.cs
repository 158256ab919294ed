/*
 * Builds the noise post-effect material. Init stores the noise texture, and each SetupMaterial
 * call binds the source texture and sets parameters derived from m_fAlpha.
 */
using UnityEngine;

public class PostEffect_Noise : PostEffect_Base
{
	protected Texture2D m_cNoiseTexture;
	public float m_fAlpha;

	private Material m_cMaterial;

    public Color m_cColorMono = Color.white;

    public PostEffect_Noise():base(1)
	{
	}

	public void Init(Texture2D noiseTexture)
	{
		m_cNoiseTexture = noiseTexture;
	}

	protected override void InitMaterial()
	{
		m_cMaterial = CreateNormalMaterial("PS_Noise");
	}

	protected override void ReleaseMaterial()
	{
		DestroyMaterial(m_cMaterial);
		m_cMaterial = null;
	}

	public override Material SetupMaterial(RenderTexture srcTexture)
	{
		// Worked values: alpha 0 gives 3, which is clamped to 1, and alpha 0.8 gives 0.6.
		float FnoiseAlpha = (1.0f - m_fAlpha) * 3.0f;
		if (FnoiseAlpha >1) FnoiseAlpha = 1;
		m_cMaterial.SetTexture("_MainTex", srcTexture);
		m_cMaterial.SetTexture("_NoiseTex", m_cNoiseTexture);
		m_cMaterial.SetVector("_Param", new Vector4(
			m_fAlpha * 0.05f, FnoiseAlpha, m_fAlpha * 0.35f
				, 0.0f));
		// These values are drawn again on every call, so the noise pattern changes each time the
		// material is set up.
		m_cMaterial.SetVector("_NoiseParam", new Vector4(
			(float)(GameMath.randF() * 2.0f + 4.0f), 
			(float)(GameMath.randF() * 2.0f + 5.0f),
			GameMath.randF(), GameMath.randF()));

        m_cMaterial.SetColor("_ColorNoise", m_cColorMono);

		return m_cMaterial;
	}
}
