/*
 * Plays a layered sprite effect under the effect camera: a background copy, a main copy whose
 * status is tracked, and a halo particle effect loaded asynchronously. StartAnimation builds the
 * background and starts DoAnimation, which builds the main effect, waits for it to be ready and
 * then waits for it to play out. The coroutine and a tap both end through EndAnimation then End,
 * and eState decides which of them does it. End hides this object and sends OnAnimationEnd to
 * objParent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class ReikiAnimation : AnimationBase
{
	// ================================================================================
	// 定義
	// ================================================================================
	public enum STATE
	{
		START,
		ANIMATION,
		END,
	}

	// ================================================================================
	// 変数
	// ================================================================================
	public	GameObject	objAnimation;
	public GameObject prefabTapHere;

	public	GameObject	objAnimationBG;
	public	GameObject	objEffectCamera;

	public GameObject objParent { get; set; }

	protected STATE eState = STATE.START;

	private EffectSpriteStudio scriptMain;
	private EffectSpriteStudio scriptBG;

	private GameObject animationMain;
	private GameObject animationBG;

	//アニメーション終了後に加算する時間
	protected float fTimeMove = 0.1f;
	//アニメーション終了後何秒表示するか
	protected float fTimeDisplayGap = 0.5f;

	private GameObject objHaloEffect;

	// ================================================================================
	// 関数
	// ================================================================================

	//--------------------------------------------------------------------------------

	protected override void OnStart()
	{
		base.OnStart();
	}


	protected override void OnUpdate ()
	{
		base.OnUpdate ();
	}

	public void StartAnimation()
	{
		eState = STATE.START;
		//アニメーション読み込み
		this.animationBG = UnityEngine.Object.Instantiate (this.objAnimationBG) as GameObject;
		this.animationBG.transform.parent = this.objEffectCamera.transform;
		this.animationBG.transform.localPosition = new Vector3 (0.0f, 0.0f, 10f);
		this.animationBG.transform.localScale = new Vector3 (0.01f, 0.01f, 1f);
		this.scriptBG = this.animationBG.AddComponent<EffectSpriteStudio> ();
		this.scriptBG.nLoopCount = 0;
		// The background takes sorting offset 0 and the main effect takes 1, which places the main
		// effect one step above it.
		this.scriptBG.nSortingLayerOffset = 0;

		StartCoroutine (DoAnimation ());
	}


	protected IEnumerator DoAnimation()
	{
		EffectSpriteStudio.ReadySync ssReadySync = new EffectSpriteStudio.ReadySync();
		ssReadySync.Pause(true);

		//アニメーション読み込み
		this.animationMain = UnityEngine.Object.Instantiate (this.objAnimation) as GameObject;
		this.animationMain.transform.parent = this.objEffectCamera.transform;
		this.animationMain.transform.localPosition = new Vector3 (0.0f, 0.0f, 10f);
		this.animationMain.transform.localScale = new Vector3 (0.01f, 0.01f, 1f);
		this.scriptMain = this.animationMain.AddComponent<EffectSpriteStudio> ();
		this.scriptMain.m_isAutoLoopFinish = true;
		this.scriptMain.nSortingLayerOffset = 1;
		
		this.scriptMain.SetReadySync(ssReadySync);
		yield return ssReadySync.Wait();
		// The main effect stays paused until Wait completes, and only then is the sync object
		// released.
		ssReadySync.Pause(false);

		//ハロ（リソース読み込み
		ResourceReadAsyncMulti multiAsync = new ResourceReadAsyncMulti();
		multiAsync.Add ("EffectHalo",SpriteEffectReader.Instance.Get("eff_ui_halo2"),1.0f,false);

		//リソースが手に入っていない場合
		if(!multiAsync.isFinish)
		{
			//読み込み終了するまで待つ
			yield return StartCoroutine(multiAsync.WaitForReadEnd());
		}
		GameObject effectResourceHalo = multiAsync.GetResource ("EffectHalo") as GameObject;

		// Taps take effect only from here on; before this the state is START, which the tap
		// handler ignores.
		this.eState = STATE.ANIMATION;

		//アニメーション終了まで待機
		AnimationStatus status = this.scriptMain.GetStatus();
		for(;;)
		{
			// Leaves as soon as any one test holds: the main object is gone, its status is
			// finished, it is looping, or GetFrame reports 0 or more.
			if( animationMain == null || (status.isFinish || this.scriptMain.isLooping) || ( this.scriptMain.GetFrame() >= 0 ) ) break;

			yield return null;
		}

		//演出を一旦終了させる
		if(effectResourceHalo != null)
		{
			//リソースから複製
			this.objHaloEffect = GameObject.Instantiate(effectResourceHalo) as GameObject;
			//親子付け
			this.objHaloEffect.ToChildObject(this.gameObject);
			//座標補正
			this.objHaloEffect.transform.localPosition = new Vector3(0.0f,0.0f,100.0f);
			this.objHaloEffect.transform.localScale = new Vector3(0.50f, 0.50f, 1.0f);

			EffectShuriken effect = this.objHaloEffect.AddComponent<EffectShuriken> ();
			effect.playSpeed = 3.0f;
		}

		//正常終了処理のコールバック
		yield return StartCoroutine(status.WaitEnd());

		// A tap during the wait has already moved the state to END and cleaned up, so this check
		// stops a second cleanup.
		if( this.eState == STATE.ANIMATION )
		{
			this.animationTime.Reset();
			this.eState = STATE.END ;
			EndAnimation();
			End();
		}
	}

	public override void OnMouseEvent_MouseDown( MouseManager_EventParam p )
	{
		switch( this.eState )
		{
		case STATE.ANIMATION:
				//アニメーション中はスキップ
				this.eState = STATE.END ;
				EndAnimation();
				End();

			break;

		case STATE.END:
			EndAnimation();
			End();

			break;
		}
	}

	/// <summary>
	/// scriptMain must already have been set by DoAnimation; after the callback, animationTime is
	/// reset and stopped, and the main effect is destroyed.
	/// </summary>
	private void EndAnimation()
	{
		this.scriptMain.CallBackPlayEnd(this.gameObject);
		this.animationTime.Reset();

		//アニメーションの更新処理を行わせない
		this.animationTime.UpdateTimeValid();

		// メイン演出を破棄
		if ( this.animationMain != null )
		{
			Destroy( animationMain );
			this.animationMain = null;
		}
	}

	public void End()
	{
		if ( this.objHaloEffect != null )
		{
			Destroy( objHaloEffect );
			this.objHaloEffect = null;
		}

		// In Unity, deactivating an object stops its coroutines, so a DoAnimation that is still
		// waiting does not resume after a tap; objParent must be assigned or SendMessage throws.
		this.gameObject.SetActive (false);
		objParent.SendMessage ("OnAnimationEnd");

		//背景の破棄も行う
		if ( this.animationBG != null )
		{
			Destroy( animationBG );
			this.animationBG = null;
			this.scriptBG = null;
		}
	}
}
