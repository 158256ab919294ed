/*
 * Battle-screen post effect combining a decaying screen shake with a timed gray or dark-out fade.
 * Process, called once per frame, decays m_fShakePower and ramps m_fGrayRate toward 1 or 0.
 * SetupMaterial turns the current values into shader parameters. It picks PS_Battle2 when dark-out
 * is set and PS_Battle otherwise, and returns null when neither shake nor gray is active.
 */
using UnityEngine;

public class PostEffect_Battle : PostEffect_Base
{
	private Material m_cMaterial = null;
	private Material m_cMaterial2 = null;

	public bool m_isGray;
	public bool m_isDarkOut;

	public float m_fShakeWidth	= 100.0f;
	public float m_fShakeDumpber = 0.003f;
	public float m_fShakePower = 0;
	public bool m_isRed=true;
	public float m_fDrag = 1.0f;
	public float m_fGrayRate = 0;
	public Texture2D fadeTexture;

	public PostEffect_Battle () : base (1)
	{
	}

	public void Init (Texture2D _fadeTexture)
	{
		this.fadeTexture = _fadeTexture;

	}

	/// <summary>
	/// マテリアルを生成します
	/// </summary>
	override protected void InitMaterial ()
	{
		m_cMaterial = CreateNormalMaterial ("PS_Battle");
		SetColorConvMatrix (m_cMaterial);
		m_cMaterial2 = CreateNormalMaterial ("PS_Battle2");
		SetColorConvMatrix (m_cMaterial2);
	}

	/// <summary>
	/// マテリアルを破棄します
	/// </summary>
	override protected void ReleaseMaterial ()
	{
		DestroyMaterial (m_cMaterial);
		m_cMaterial = null;
		DestroyMaterial (m_cMaterial2);
		m_cMaterial2 = null;
	}

	public void Process ()
	{
		if (m_fShakePower > 0) {
			// A drag above 1 slows the decay while the shake is strong and speeds it up as the
			// shake weakens. By band, the exponent is multiplied by 1, 4 or 8.
			if (m_fDrag > 1) {
				if (m_fShakePower > 0.5f) {
					m_fShakePower *= Mathf.Pow (m_fShakeDumpber, GameMath.DeltaTime () / m_fDrag);
				} else if (m_fShakePower > 0.25f) {
					m_fShakePower *= Mathf.Pow (m_fShakeDumpber, GameMath.DeltaTime () / m_fDrag * 4.0f);
				} else {
					m_fShakePower *= Mathf.Pow (m_fShakeDumpber, GameMath.DeltaTime () / m_fDrag * 8.0f);
				}
			} else {
				// Example: a damper of 0.003 at 60 fps gives 0.003^(1/60) ≈ 0.908 per frame. A
				// power of 1 then falls below the 0.01 cutoff in about 0.8 seconds.
				m_fShakePower *= Mathf.Pow (m_fShakeDumpber, GameMath.DeltaTime ());
			}
			if (m_fShakePower < 0.01f) {
				m_fShakePower = 0.0f;
			}
		}

		if (m_isGray) {
			// Reaching full gray takes 2 seconds in dark-out and 1 second otherwise. Fading back
			// to 0 takes 1 second or 0.35 seconds.
			if (m_isDarkOut) {
				m_fGrayRate += Time.deltaTime / 2.0f;
			} else {
				m_fGrayRate += Time.deltaTime / 1.0f;
			}
			if (m_fGrayRate > 1.0f) {
				m_fGrayRate = 1.0f;
			}
		} else {
			if (m_isDarkOut) {
				m_fGrayRate -= Time.deltaTime / 1.0f;
			} else {
				m_fGrayRate -= Time.deltaTime / 0.35f;
			}
			if (m_fGrayRate < 0.0f) {
				m_fGrayRate = 0.0f;
			}
		}
	}

	/// <summary>
	/// マテリアルのセットアップ
	/// </summary>
	/// <param name="srcTexture">
	/// A <see cref="RenderTexture"/>
	/// </param>
	/// <returns>
	/// A <see cref="Material"/>
	/// </returns>
	override public Material SetupMaterial (RenderTexture srcTexture)
	{
		bool bGrayEffectEnabled = false;
		Vector4 offset;
		if (m_fShakePower > 0) {
			// The jitter range scales with shake power relative to the screen size. A width of
			// 100, a screen of 1920 and a power of 1 give offsets within about ±0.026.
			float __fWidth = m_fShakeWidth / CameraMain.Instance.wxScreen * m_fShakePower;
			float __fHeight = m_fShakeWidth / CameraMain.Instance.wyScreen * m_fShakePower;
			offset = new Vector4 (GameMath.randF () * __fWidth - __fWidth * 0.5f, GameMath.randF () * __fHeight - __fHeight * 0.5f, m_isRed ? (1.0f - m_fShakePower) : 1.0f, 0.0f);
			bGrayEffectEnabled = true;
		} else {
			offset = new Vector4 (0, 0, 1.0f, 0.0f);
		}
		if (m_fGrayRate > 0) {
			bGrayEffectEnabled = true;
		}

		if (bGrayEffectEnabled) {
			if (m_isDarkOut) {
				// Dark-out jitter strength follows a cosine ease from 0.2 at gray rate 0 to 0.6 at
				// gray rate 1, whatever the shake power.
				float __f = 0.2f + (1.0f - Mathf.Cos (m_fGrayRate * Mathf.PI)) * 0.5f * 0.4f;
				float __fWidth = m_fShakeWidth / CameraMain.Instance.wxScreen * __f;
				float __fHeight = m_fShakeWidth / CameraMain.Instance.wyScreen * __f;
				offset = new Vector4 (GameMath.randF () * __fWidth - __fWidth * 0.5f, GameMath.randF () * __fHeight - __fHeight * 0.5f, m_isRed ? (1.0f - m_fShakePower) : 1.0f, 0.0f);
				m_cMaterial2.SetVector ("_VectOffset", offset);
				m_cMaterial2.SetVector ("_FadeUVMul", new Vector4 (1.0f, 1.0f, 0, 0));
				// A gray rate g is sent as (2g−1, g, g², 0), so g = 0.5 gives (0, 0.5, 0.25, 0).
				m_cMaterial2.SetVector ("_CShift", new Vector4 (m_fGrayRate * 2.0f - 1.0f, m_fGrayRate, m_fGrayRate * m_fGrayRate, 0.0f));
				m_cMaterial2.SetVector ("_CMul", new Vector4 (1.0f, 0, 0, 0));
				m_cMaterial2.SetTexture ("_FadeTex", fadeTexture);
				m_cMaterial2.SetTexture ("_MainTex", srcTexture);
				return m_cMaterial2;
			} else {
				m_cMaterial.SetVector ("_VectOffset", offset);
				// Only the second channel varies here: a gray rate of 1 sends (1, 0, 0, 1).
				m_cMaterial.SetVector ("_CShift", new Vector4 (1 - m_fGrayRate * 0.0f, 1 - m_fGrayRate * 1.0f, 0, 1));
				m_cMaterial.SetTexture ("_MainTex", srcTexture);
				return m_cMaterial;
			}
		} else {
			return null;
		}
	}
}
