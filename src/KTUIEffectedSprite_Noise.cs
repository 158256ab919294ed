/*
 * Drives a noise shader from the base sprite: colour-conversion matrices are written to the
 * material once at awake, and each refresh writes colours, settings and freshly randomised
 * parameters into the property block.
 */
using UnityEngine;

/// <summary>
/// ノイズエフェクト付きスプライト
/// </summary>
public class KTUIEffectedSprite_Noise : KTUIEffectedSprite
{
	public	Texture2D	textureNoise;
	public	Color		color		= Color.gray;
	public	Color		colorScreen = Color.white;
	public	Color		colorScreen2 = Color.gray;
	//
	public	float		m_fNoiseLineSpace	 = 200f;
	public	float		m_fNoiseMax			 = 5f;
	public	float		m_fNoiseRate;
	public	float		m_fNoiseLineRate	 = 0.05f;
	public	float		m_fNoiseSwingWidth	 = 0.1f;
	protected		float		m_fAlpha2;

	protected override void InitMaterial(Material mat)
	{
		// The matrices go onto the material itself, so every renderer sharing that material sees
		// them.
		if(mat != null){
			Matrix4x4 m = new Matrix4x4();
			m.SetRow(0, new Vector4( 0.299000f,  0.587000f,  0.114000f, 0.0f));
			m.SetRow(1, new Vector4(-0.168736f, -0.331264f,  0.500000f, 0.0f));
			m.SetRow(2, new Vector4( 0.500000f, -0.418688f, -0.081312f, 0.0f));
			m.SetRow(3, new Vector4(       0.0f,        0.0f,       0.0f, 1.0f));
			mat.SetMatrix("_mtxRGB2YCbCr", m);
			m.SetRow(0, new Vector4(1.0f,  0.0f,       1.402f, 0.0f));
			m.SetRow(1, new Vector4(1.0f, -0.344136f, -0.714136f, 0.0f));
			m.SetRow(2, new Vector4(1.0f,  1.772f,      0.0f, 0.0f));
			m.SetRow(3, new Vector4(0.0f,        0.0f,       0.0f, 1.0f));
			mat.SetMatrix("_mtxYCbCr2RGB", m);
		}
	}

	protected override void OnUpdate()
	{
		// Falls by a quarter per second and wraps by 1.2 once below -0.1, which gives a 4.8 second
		// cycle.
		m_fAlpha2	-= Time.deltaTime / 4;
		if(m_fAlpha2 < -0.1f) m_fAlpha2 += 1.2f;

		base.OnUpdate();
	}

	/// <summary>
	/// This is only reached after CreateMesh with a texture present, so m_cUVs is filled. In
	/// _Settings, a rate of 0.25 with max 5 gives y 1.25 and z 0.5.
	/// </summary>
	protected override void SetupMaterialPropertyBlock(MaterialPropertyBlock mpb)
	{
		// ノイズのテクスチャ
		mpb.SetTexture	("_NoiseTex"		, textureNoise);
		// 乗算色
		mpb.SetColor	("_Color"			, color);
		// スクリーン色
		mpb.SetColor	("_ColorScreen"		, colorScreen);
		// スクリーン色2
		mpb.SetColor	("_ColorScreen2"	, colorScreen2);
		// x = ピッチ, y = 強さ, z = 乱れの度合い, w = ライン幅.
		mpb.SetVector	("_Settings"		, new Vector4(
			m_fNoiseLineSpace, m_fNoiseMax * m_fNoiseRate,
			Mathf.Sqrt(Mathf.Abs(m_fNoiseRate)),
			m_fNoiseLineRate
		));
		mpb.SetVector	("_NoiseParam"		, new Vector4(
			GameMath.randF() * 2 + 4,
			GameMath.randF() * 2 + 5,
			GameMath.randF(),
			GameMath.randF()
		));
		// x = ドットの開始位置, y = 振れ幅.
		float	fSwingWidth	 = Mathf.Pow(GameMath.randF(), 2) * 0.05f * (GameMath.rand(2) != 0 ? 1 : -1);
		float	fPosY		 = -100;
		// The dot start stays at -100 unless m_fNoiseRate beats a random draw.
		if(m_fNoiseRate > GameMath.randF()){
			fPosY = GameMath.randF();
		}
		// The swing is scaled by the sprite's UV width. w is the reciprocal of the swing width,
		// floored at 0.001, so it is never above 1000.
		mpb.SetVector	("_Param"			, new Vector4(
			fPosY, fSwingWidth * (m_cUVs[1].x - m_cUVs[0].x),
			m_fAlpha2, 1 / (m_fNoiseSwingWidth > 0.001f ? m_fNoiseSwingWidth : 0.001f)
		));
	}
}
