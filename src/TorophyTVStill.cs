/*
 * Shows a trophy's TV still by rendering it offscreen once the trophy resource has loaded, then
 * revealing it through a fading noise effect. Awake shrinks the object to zero scale. In the
 * Reading state it waits for rootScript.reader, then creates a camera that renders into
 * renderTexture, adds a TorophyCreateTVTexture builder and starts a coroutine. The coroutine
 * copies the centre of the render into texture and the noise sprite, then sets Finish. After that
 * each frame advances the reveal, and isFinish becomes true once animeLength has elapsed.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class TorophyTVStill : ExMonoBehaviour
{
	public GameObject loadingText;
	private AnimationCombine loadingTextAnimation;
	public TorophyRoot rootScript;

	private const float noiseRateAnimeMax = 1.0f;
	public float animeLength = noiseRateAnimeMax;
	private float noiseRate = 1.0f;
	
	const int nStillWX = 592;
	const int nStillWY = 332;

	public Texture2D texture;
	public RenderTexture renderTexture;
	
	private KTUIEffectedSprite_Noise noiseScript;
	
	private State state = State.Reading;
	private float m_fTime = 0.0f;
	private float m_fNoiseAdd = 0.0f;

	Vector3 ltScaleOrg;
	Vector3 scaleOrg;

	public bool isFinish { get {return m_fTime>=animeLength;} }
	
	private enum State
{
	Reading,
	Rendering,
	Copy2DTexture,
	Finish
}

	//--------------------------------------------------
	// ロード中から結果へと変化させます。
	//--------------------------------------------------

	private TorophyCreateTVTexture textureCreater;

	//==============================================================
	
protected override void OnAwake()
{
	base.OnAwake();

	noiseScript = GetComponent<KTUIEffectedSprite_Noise>();
	ltScaleOrg = loadingText.transform.localScale;
	scaleOrg = transform.localScale;

	transform.localScale = Vector3.zero;
}

protected override void OnStart()
{
	base.OnStart();

	// If the resource has already finished loading, the loading text is removed at once instead of
	// being animated away.
	if(rootScript!=null && rootScript.reader!=null && rootScript.reader.isFinish && loadingText!=null)
	{
		Destroy(loadingText);
		loadingText = null;
	}
	
	if(loadingText != null) {
		loadingTextAnimation = loadingText.GetComponent<AnimationCombine>();
	}
}

protected override void OnDestroyCalled()
{
	base.OnDestroyCalled();

	// Removes the builder and its camera if this object is destroyed before the coroutine has done
	// so.
	if(textureCreater!=null)
	{
		Destroy(textureCreater.gameObject);
		textureCreater = null;
	}
}

protected override void OnUpdate()
{
	base.OnUpdate();

	switch(state)
	{
	case State.Reading:
		if(rootScript.reader.isFinish)
		{
			GameObject obj = new GameObject("TVTexCreater");
			// The camera sees only layer 25. An orthographicSize of half the texture height × 0.01
			// makes 100 pixels one unit, so a 360 px height gives 1.8.
			obj.layer = 25;
			obj.transform.localPosition = Vector3.zero;
			
			Camera cam = obj.AddComponent<Camera>();
			cam.orthographic = true;
			cam.aspect = (float)renderTexture.width / (float)renderTexture.height;
			cam.orthographicSize = (renderTexture.height * 0.5f) * 0.01f;
			cam.nearClipPlane = 0.3f;
			cam.farClipPlane = 1000.0f;
			cam.clearFlags = CameraClearFlags.SolidColor;
			cam.backgroundColor = new Color(0,0,0,1);
			cam.depth = 50;
			cam.cullingMask = 1 << 25;
			cam.targetTexture = renderTexture;
			
			textureCreater = obj.AddComponent<TorophyCreateTVTexture>();
			textureCreater.resource = rootScript.reader.resource;
			textureCreater.torophyData = rootScript.torophyData;
			
			state = State.Rendering;

			StartCoroutine(RenderTexture2Texture2D());
		}
		break;
	case State.Rendering:
		break;
	case State.Copy2DTexture:
	// Finish lands here. Progress t runs from 0 to 1 over animeLength and the noise fades as 1 −
	// t, while the still's scale is driven by SubRate over the 0–0.4 span of t.
	default:

		m_fTime += Time.deltaTime;
		if(m_fTime>animeLength) m_fTime = animeLength;

		float noiseTime = m_fTime / animeLength;

		float wx = OtherExtension.SubRate(noiseTime,0.0f,0.4f);
		
		noiseRate = noiseRateAnimeMax - noiseTime;

		{
			if(loadingText!=null)
			{
				// The loading text shrinks with the noise and is destroyed once the noise falls
				// below 0.0001.
				if(noiseRate<0.0001f)
				{
					Destroy(loadingText);
					loadingText = null;
				}
				else
				{
					Vector2 scale = AnimationShow.GetScale(noiseRate);
					if(loadingTextAnimation!=null)
					loadingTextAnimation.scaleOrg = new Vector3(ltScaleOrg.x*scale.x,ltScaleOrg.y*scale.y,ltScaleOrg.z);
				}
			}
			Vector2 scale2 = AnimationShow.GetScale(wx);
			transform.localScale = new Vector3(scaleOrg.x*scale2.x,scaleOrg.y*scale2.y,scaleOrg.z);
		}

		if(GameMath.randF()<0.005f) m_fNoiseAdd = GameMath.randF();

		m_fNoiseAdd *= Mathf.Pow(0.001f,Time.deltaTime);

		noiseScript.m_fNoiseRate = ( noiseRateAnimeMax * noiseRate ) + ( m_fNoiseAdd * ( 0.0f ) );
		noiseScript.colorScreen2 = Color.Lerp( Color.white, Color.gray, noiseRate);
		noiseScript.m_fNoiseLineRate = 0.2f * noiseRate;
		break;
	}
}

	//==============================================================
	
	private IEnumerator RenderTexture2Texture2D()
{
	while(textureCreater.renderTextureReady==false) yield return null;

	// Waits until the builder's icons are ready, then for the end of the frame so the render into
	// renderTexture is complete before it is read.
	yield return new WaitForEndOfFrame();

	if(textureCreater!=null)
	{
		texture = new Texture2D(nStillWX,nStillWY,TextureFormat.RGB24,false);
		texture.anisoLevel = 9;
		texture.wrapMode = TextureWrapMode.Clamp;
		texture.filterMode = FilterMode.Bilinear;

		RenderTexture.active = renderTexture;

		// Reads a 592×332 block centred in the render texture; for 640×360 the origin is (24, 14).
		texture.ReadPixels(new Rect((renderTexture.width-nStillWX)/2,(renderTexture.height-nStillWY)/2,nStillWX,nStillWY),0,0);
		texture.Apply();

		Sprite sprite = Sprite.Create(texture,new Rect(0,0,nStillWX,nStillWY),new Vector2(0.5f,0.5f));
		noiseScript.sprite = sprite;
		
		RenderTexture.active = null;

		Destroy(textureCreater.gameObject);
		textureCreater = null;
	}

	state = State.Finish;
}
}
