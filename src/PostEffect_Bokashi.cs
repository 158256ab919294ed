/*
 * A blur post effect that works in two passes. SetupMaterial first draws the source into the
 * smaller m_cRenderTexture2 as five offset quads with falling alpha, then sets the PS_Bokashi3
 * material to sample that texture with offsets scaled by m_fAlpha. RenderInside writes the result
 * into the base class texture. Init needs GameController.Instance to exist so that
 * m_cRenderTexture2 is created before rendering.
 */
using UnityEngine;

public class PostEffect_Bokashi : PostEffect_Base
{
	private Material m_cMaterial;
	public float m_fAlpha;
	/// <summary>
	/// Base blur offset in UV units; it is scaled by m_nDiv / 4 and by m_fAlpha.
	/// </summary>
	public Vector2 m_cUV = new Vector2(0.0075f, 0.005f);

	public RenderTexture m_cRenderTexture2;
	public int m_nDiv = 4;

	public PostEffect_Bokashi()
		: base(1)
	{
	}

	/*
		分割数を初期化
	*/
	public void Init()
	{
		if(GameController.Instance != null) {
			// The division is passed to CreateRenderTexture and also scales the offsets: 6 / 4 =
			// 1.5.
			m_nDiv = 6;
			m_cRenderTexture2 = GameController.Instance.CreateRenderTexture (m_nDiv);	// 標準戦闘レンダーテクスチャーより小さく
		}
	}
		
	protected override void InitMaterial()
	{
		m_cMaterial = CreateNormalMaterial("PS_Bokashi3");
	}
	protected override void ReleaseMaterial()
	{
		DestroyMaterial(m_cMaterial);
		m_cMaterial = null;
	}
	public override void Release()
	{
		// The texture this class owns is released before the base class cleans up.
		if (m_cRenderTexture2 != null) {
			m_cRenderTexture2.Release();
			m_cRenderTexture2 = null;
		}
		base.Release ();
	}

	protected override RenderTexture RenderInside(RenderTexture srcTexture, Material mat)
	{
		bool isNeedBlit = true;
		// Below alpha 0.99 the source is copied into the target first, and RenderPostEffect is
		// told not to blit again.
		if(m_fAlpha < 0.99f) {
			BlitTexture(srcTexture, m_cRenderTexture);
			isNeedBlit = false;
		}

		RenderPostEffect(srcTexture, m_cRenderTexture, mat, isNeedBlit);
		return m_cRenderTexture;
	}
//ぶれぶれ
	private void Blit2(Rect rect, Vector2 offset, float fAlpha)
	{
		Color vCol = new Color(1,1,1,fAlpha);

		GL.TexCoord2(rect.xMin + offset.x, rect.yMin + offset.y);
		GL.Color(vCol);
		GL.Vertex3(rect.xMin, rect.yMin, 0.1f);
		GL.TexCoord2(rect.xMax + offset.x, rect.yMin + offset.y);
		GL.Color(vCol);
		GL.Vertex3(rect.xMax, rect.yMin, 0.1f);
		GL.TexCoord2(rect.xMax + offset.x, rect.yMax + offset.y);
		GL.Color(vCol);
		GL.Vertex3(rect.xMax, rect.yMax, 0.1f);
		GL.TexCoord2(rect.xMin + offset.x, rect.yMax + offset.y);
		GL.Color(vCol);
		GL.Vertex3(rect.xMin, rect.yMax, 0.1f);
	}
	private void Blit(RenderTexture srcTexture)
	{
		Rect vRect = CameraMain.GetCameraRect(new Rect(0, 0, 1, 1), srcTexture);

		// ブルーム用に縮小したコピーを作成
		RenderTexture.active = m_cRenderTexture2;
		GL.Clear(true, true, Color.black);
		GL.PushMatrix();
		GL.LoadOrtho();
		CameraMain.Instance.matrialBitBlitC.mainTexture = srcTexture;
		CameraMain.Instance.matrialBitBlitC.SetPass(0);
		GL.Begin(GL.QUADS);
		// With the default m_cUV and m_nDiv 6, vUV is (0.01125, 0.0075), so each diagonal quad is
		// shifted by (±0.005625, ±0.00375).
		Vector2 vUV = m_cUV * (m_nDiv / 4.0f);
		// The centered quad has alpha 1, and the four diagonal copies have alpha 1/2, 1/3, 1/4 and
		// 1/5.
		Blit2(vRect, Vector2.zero, 1.0f);
		Blit2(vRect, new Vector2(vUV.x*0.5f, vUV.y*0.5f), 1.0f / 2.0f);
		Blit2(vRect, new Vector2(-vUV.x*0.5f, -vUV.y*0.5f), 1.0f / 3.0f);
		Blit2(vRect, new Vector2(-vUV.x*0.5f, vUV.y*0.5f), 1.0f / 4.0f);
		Blit2(vRect, new Vector2(vUV.x*0.5f, -vUV.y*0.5f), 1.0f / 5.0f);
		GL.End();
		GL.PopMatrix();
	}
	public override Material SetupMaterial(RenderTexture srcTexture)
	{
		// ブルーム用に縮小したコピーを作成
		Blit(srcTexture);

		m_cMaterial.SetTexture("_MainTex", m_cRenderTexture2);
		// With m_nDiv 6 and alpha 1, the offset is 0.0075 × 0.35 × √1.5 ≈ 0.0032 in X and about
		// 0.0021 in Y; alpha 0 removes the offset.
		float fOffsetX = m_cUV.x * m_fAlpha * 0.35f * Mathf.Sqrt(m_nDiv / 4.0f);
		float fOffsetY = m_cUV.y * m_fAlpha * 0.35f * Mathf.Sqrt(m_nDiv / 4.0f);
		m_cMaterial.SetVector("_Param1", new Vector4(fOffsetX, fOffsetY, -fOffsetX, -fOffsetY));
		// The RGB color is a fixed 0.25 gray, and the alpha follows the blur strength.
		m_cMaterial.SetColor("_Color", new Color(0.25f, 0.25f, 0.25f, m_fAlpha));

		return m_cMaterial;
	}
}
