/*
 * Post effect that feeds each frame back into the next. RenderInside first draws the previous
 * frame, held in m_cRenderTexture, over the current source with the PS_Attention material. It then
 * copies the current source into m_cRenderTexture for the next frame. SetupMaterial supplies the
 * material only while fEffectPower is above a small threshold; otherwise it returns null and
 * re-arms the first-frame flag. Process must run each frame to advance the pulse timer used in the
 * shader parameters.
 */
using UnityEngine;

public class PostEffect_Attention : PostEffect_Base {
	protected Texture2D m_cAttentionTexture = null;
	/// <summary>
	/// When assigned, this texture is used as the history buffer instead of a new one, and
	/// ReleaseRenderTexture leaves it unreleased.
	/// </summary>
	public RenderTexture m_cDebugTexture = null;

	private Mesh m_cMesh;
	public float fEffectPower;

	private float m_fTime;

	public PostEffect_Attention() : base(1) {}

	public void Init(Texture2D attentionTexture, CameraBase cam) {
		m_cAttentionTexture = attentionTexture;
		m_cCameraBase = cam;
	}

	private Material m_cMaterial;
	protected override void InitMaterial() 
	{
		m_cMaterial = CreateNormalMaterial("PS_Attention");
		SetColorConvMatrix(m_cMaterial);
	}

	protected override void ReleaseMaterial() {
		DestroyMaterial(m_cMaterial);
		m_cMaterial = null;
	}

	protected override void ReleaseRenderTexture(RenderTexture tex) {
		if(tex != m_cDebugTexture) {
			tex.Release();
		}
	}

	protected override RenderTexture CreateRenderTexture()
	{
		if(m_cDebugTexture != null) {
			return m_cDebugTexture;
		}
		// The history buffer is 128×128 with no depth buffer. It is cleared to black so the first
		// feedback pass reads no leftover data, and the previously active target is restored
		// afterwards.
		RenderTexture texture = new RenderTexture(128, 128, 0);
		texture.useMipMap = false;
		texture.autoGenerateMips = false;
		texture.Create();
		RenderTexture rt = RenderTexture.active;
		RenderTexture.active = texture;
		GL.Clear(true, true, Color.black);
		RenderTexture.active = rt;
		return texture;
	}

	public void Process()
	{
		// The timer advances by deltaTime scaled by one plus a random value, so the pulse rate
		// jitters. The loop keeps the timer in [0, 1).
		m_fTime += Time.deltaTime*(GameMath.randF() + 1.0f)*1.0f;
		while(m_fTime >= 1.0f) {
			m_fTime -= 1.0f;
		}
	}

	private bool m_isFirstFrame = true;
	public override Material SetupMaterial(RenderTexture srcTexture) {
		Material mat = null;
		if(fEffectPower > 0.0001f) {
			// If the texture has been lost or never created, recreating it empties the history, so
			// the flag makes the next RenderInside skip the feedback draw.
			if(!m_cRenderTexture.IsCreated()) {
				m_isFirstFrame = true;
				m_cRenderTexture.Create();
				RenderTexture renderTextureBackUp = RenderTexture.active;
				RenderTexture.active = m_cRenderTexture;
				GL.Clear(true, true, Color.black);
				RenderTexture.active = renderTextureBackUp;
			}
			m_cMaterial.SetTexture("_MainTex", m_cRenderTexture);
			m_cMaterial.SetTexture("_AttentionTex", m_cAttentionTexture);


			float fEffectPower	= this.fEffectPower;
			float fTime = Mathf.Cos( m_fTime*Mathf.PI*2.0f );
			// z is a sharpened cosine pulse mapped to 0–1: a timer of 0 gives 1, 0.25 gives 0.5
			// and 0.5 gives 0.
			m_cMaterial.SetVector("_Param", new Vector4((0.98f*fEffectPower), (0.98f*fEffectPower),  ( 1.0f + Mathf.Pow(Mathf.Abs(fTime), 3.0f)*Mathf.Sign( fTime ) )*0.5f, 0.0f));
			m_cMaterial.SetVector("_ParamYCbCr_Add", new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
			m_cMaterial.SetVector("_ParamYCbCr_Mul", new Vector4((0.0f*fEffectPower), (-0.1f*fEffectPower), (-0.1f*fEffectPower), 0.0f));

			mat = m_cMaterial;
		} else {
			m_isFirstFrame = true;
		}
		return mat;
	}

	private CameraBase m_cCameraBase = null;
	protected override RenderTexture RenderInside(RenderTexture srcTexture, Material mat)
	{
		if(m_cMesh == null) {
			m_cMesh = new Mesh();
		}
		Rect cCropRect;
		if(m_camWindowedEffect != null) {
			cCropRect = m_camWindowedEffect.GetDispRect();
		} else {
			cCropRect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
		}
		CreateBlitMesh(m_cMesh, this.m_cRenderTexture, srcTexture, cCropRect);
		{
			//メッシュのUV値だけを上書きしてオフセットとする
			{
				//ScreenOffsetモード値は、ここで0.02f分となる。
				float fOffsetRate = 1.0f 	-1.0f*(0.04f);	
				// These UVs run from 0.02 to 0.96, so the history image is sampled from a slightly
				// inset region stretched over the whole quad.
				Vector2[] uvs = new Vector2[4];
				uvs[0] = new Vector2(0.0f + 0.02f, 0.0f + 0.02f);
				uvs[1] = new Vector2(fOffsetRate, 0.0f + 0.02f);

				uvs[2] = new Vector2(fOffsetRate, fOffsetRate);
				uvs[3] = new Vector2(0.0f + 0.02f, fOffsetRate);
				m_cMesh.uv = uvs;

				Vector2[] uvs2 = new Vector2[4];
				uvs2[0] = new Vector2(0.0f, 0.0f);
				uvs2[1] = new Vector2(1.0f, 0.0f);
				uvs2[2] = new Vector2(1.0f, 1.0f);
				uvs2[3] = new Vector2(0.0f, 1.0f);
				m_cMesh.uv2 = uvs2;
			}

			// On the first frame the history is still black, so only the copy below runs.
			if( !m_isFirstFrame )
			{
			{
				((Component)(m_cCameraBase)).GetComponent<Camera>().targetTexture = srcTexture;
				RenderTexture.active = srcTexture;
				mat.SetPass( 0 );
				Graphics.DrawMeshNow( m_cMesh, Vector3.zero, Quaternion.identity );
			}
			}




		}
		Rect cRect;
		if(m_camWindowedEffect != null) {
			cRect = CameraMain.GetCameraRect(m_camWindowedEffect.GetDispRect(), srcTexture);
		} else {
			cRect = CameraMain.GetCameraRect(new Rect(0.0f, 0.0f, 1.0f, 1.0f), srcTexture);
		}


		// Copies the visible crop region of the source into the whole history texture with an
		// orthographic quad, ready for the next frame's feedback draw.
		RenderTexture.active = m_cRenderTexture;
		GL.PushMatrix();
		GL.LoadOrtho();
		CameraMain.Instance.matrialBitBlit.mainTexture = srcTexture;
		CameraMain.Instance.matrialBitBlit.SetPass(0);
		GL.Clear(true, true, Color.black);
		GL.Begin(GL.QUADS);
		GL.TexCoord2(cRect.xMin, cRect.yMin);
		GL.Vertex3(0.0f, 0.0f, 0.1f);
		GL.TexCoord2(cRect.xMax, cRect.yMin);
		GL.Vertex3(1.0f, 0.0f, 0.1f);
		GL.TexCoord2(cRect.xMax, cRect.yMax);
		GL.Vertex3(1.0f, 1.0f, 0.1f);
		GL.TexCoord2(cRect.xMin, cRect.yMax);
		GL.Vertex3(0.0f, 1.0f, 0.1f);
		GL.End();
		GL.PopMatrix();

		m_isFirstFrame = false;
		return srcTexture;
	}
}
