/*
 * Wraps a noise post effect: it is created at half strength with the given texture on awake and
 * released on destroy. Each PostEffect call pushes the current mono colour before rendering the
 * source through it.
 */
using UnityEngine;

/**
 * ロード中のノイズエフェクト制御
 */
public class GameDataLoadEffect : EffectManager
{
	protected PostEffect_Noise			m_cPS_Noise		=null;

	public Texture2D					postEffectNoiseTexture;

	public Color						colorPostEffectMono=Color.white;

	protected override void OnAwake()
	{
		base.OnAwake();

		this.m_cPS_Noise = new PostEffect_Noise();
		this.m_cPS_Noise.Init(postEffectNoiseTexture);

		// ノイズ强度設定
		this.m_cPS_Noise.m_fAlpha = 0.5f;
	}

	// OnDestroy
	protected override void OnDestroyCalled()
	{
		if( m_cPS_Noise != null )
		{
			m_cPS_Noise.Release();
		}

		base.OnDestroyCalled();
	}

	// ポストエフェクト処理用メソッド
	protected override RenderTexture PostEffect(RenderTexture srcTexture)
	{
		// ノイズ抽出色。モノクロになる色を指定。
		m_cPS_Noise.m_cColorMono	=colorPostEffectMono;

		return m_cPS_Noise.Render(srcTexture);
	}
}
