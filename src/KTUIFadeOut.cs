/*
 * Fades an overlay mesh in and out by moving fAlpha toward 1 (FadeOut) or 0 (FadeIn) on each
 * update. FadeOut and FadeIn set the direction and rate and restart updating. OnUpdate steps the
 * alpha, snaps it at the target, stops, and applies it according to the style. SetType chooses the
 * style: black with the normal material, white with the additive material, or alpha sent to the
 * main camera's noise.
 */
using UnityEngine;

/// <summary>
/// フェードアウト板
/// </summary>
public class KTUIFadeOut : KTUIFadeMesh
{
	/// <summary>
	/// フェードアウト、フェードインの方法
	/// </summary>
	public enum Type
	{
		/// <summary>
		/// SetType turns Default into FadeOut; while type is still Default, OnUpdate steps fAlpha
		/// but applies it to nothing.
		/// </summary>
		Default	= -1,
		FadeOut = 0,
		FlashOut = 1,
		Noise = 2,
	};
	[SerializeField] private Material materialNormal;
	[SerializeField] private Material materialAdd;
	
	/// <summary>
	/// フェードアウトする(タイプ指定)
	/// </summary>
	public Type type = Type.Default;

	/// <summary>
	/// 現在のアルファ値
	/// </summary>
	public float fAlpha = 0.0f;

	/// <summary>
	/// フェードアウト中か
	/// </summary>
	public bool isFadeOut = false;


	/// <summary>
	/// 速度
	/// </summary>
	private float fSpeed = 1.0f;
	
	/// <summary>
	/// 動作完了したか
	/// </summary>
	public bool isFinish {get { return !isNeedUpdate; }}
	
	/// <summary>
	/// アップデートを許可する必要があるか
	/// </summary>
	bool isNeedUpdate { get; set;}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public KTUIFadeOut ()
	{
		// Updating starts enabled, so isFinish reads false until the first fade reaches its
		// target.
		isNeedUpdate = true;
	}
	
	/// <summary>
	/// デフォルトマテリアルを設定する
	/// </summary>
	protected override void SetDefaultMaterial()
	{
		//通常マテリアル設定
		Shader shader = Shader.Find("Custom/KTUISimpleColor");
		materialNormal = new Material(shader);
		materialNormal.name = "SimpleColor";
		
		//加算マテリアル設定
		Shader shaderAdd = Shader.Find("Custom/KTUISimpleColorAdd");
		materialAdd = new Material(shaderAdd);
		materialAdd.name = "SimpleColorAdd";
		
		// Both materials are created here, but only the normal one is assigned at first; SetType
		// swaps them later.
		GetComponent<Renderer>().sharedMaterial = materialNormal;
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	protected override void OnUpdate()
	{
		if (isNeedUpdate) {			//処理を実行する場合のみ
			// fSpeed is the reciprocal of the requested speed, so the step passed here is the
			// frame time divided by that speed.
			fAlpha = GameMath.MoveValue(fAlpha, isFadeOut? 1.0f: 0.0f, Time.deltaTime * fSpeed);
			if (isFadeOut) {
				// The thresholds absorb the last tiny step; alpha is then snapped exactly and
				// updating stops, which makes isFinish true.
				if (fAlpha >= 0.9999f) {
					fAlpha = 1.0f;
					isNeedUpdate = false;
				}
			} else {
				if (fAlpha <= 0.0001f) {
					fAlpha = 0.0f;
					isNeedUpdate = false;
					// A finished fade-in hides the renderer whatever the style.
					GetComponent<Renderer>().enabled = false;
				}
			}
			switch (type) {
			case Type.FadeOut:
			case Type.FlashOut:
				GetComponent<Renderer>().enabled = (fAlpha >= 0.001f);		//fAlphaの値がほぼ０の時、描画しない。
				color = new Color(color.r, color.g, color.b, fAlpha);
				break;
			case Type.Noise:
				// The Noise style draws nothing itself, because SetType already disabled the
				// renderer.
				CameraMain.Instance.SetNoiseAlpha(fAlpha);
				break;
			}
		}

		base.OnUpdate();
	}

	/// <summary>
	/// 破棄
	/// </summary>
	protected override void OnDestroyCalled()
	{
		//マテリアル破棄
		if (materialNormal != null) {
			DestroyImmediate(materialNormal);
		}
		if (materialAdd != null) {
			DestroyImmediate(materialAdd);
		}
		
		base.OnDestroyCalled();
	}

	/// <summary>
	/// フェードアウト(速度指定)
	/// </summary>
	public void FadeOut (float speed = 0.5f, Type t = Type.FadeOut)
	{
		isFadeOut = true;
		// For example, speed 0.5 gives fSpeed 2. A speed at or below 0.001 sets alpha straight to
		// the end value, and the next OnUpdate finishes.
		if (speed > 0.001f) {
			fSpeed = 1.0f/speed;
		} else {
			fSpeed = 1.0f;
			fAlpha = 1.0f;
		}

		// SetType runs only when the style changes, so a repeated FadeOut keeps the current color
		// and material.
		if (type != t) {
			SetType(t);
		}
			
		isNeedUpdate = true;
	}

	/// <summary>
	/// フェードイン(速度指定)
	/// </summary>
	public void FadeIn (float speed = 0.5f)
	{
		isFadeOut = false;
		if (speed > 0.001f) {
			fSpeed = 1.0f/speed;
		} else {
			fSpeed = 1.0f;
			fAlpha = 0.0f;
		}
			
		isNeedUpdate = true;
	}
	
	/// <summary>
	/// フェードのタイプを設定する
	/// </summary>
	/// <param name="t">タイプ</param>
	private void SetType (Type t)
	{
		if (t == Type.Default) {
			t = Type.FadeOut;
		}
			
		switch(t) {
		case Type.FadeOut:
			color = new Color(0.0f, 0.0f, 0.0f, color.a);
			GetComponent<Renderer>().sharedMaterial = materialNormal;
			if (CameraMain.Instance != null) {
				CameraMain.Instance.SetNoiseAlpha(0.0f);
			}
			break;
		case Type.FlashOut:
			color = new Color(1.0f, 1.0f, 1.0f, color.a);
			GetComponent<Renderer>().sharedMaterial = materialAdd;
			if (CameraMain.Instance != null) {
				CameraMain.Instance.SetNoiseAlpha(0.0f);
			}
			break;
		case Type.Noise:
			GetComponent<Renderer>().enabled = false;
			break;
		}
		
		type = t;
	}
}
