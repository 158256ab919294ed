/*
 * Base behaviour for animations. It supplies a time value each frame, either from an assigned
 * AnimationTimeCombine or from its own AnimationTime, and LateUpdate re-arms that timer's
 * once-per-frame guards. A status object is created lazily for callers to poll or wait on, and
 * Finish marks it done. The coroutines load an effect prefab asynchronously and instantiate it
 * under a parent. The display variants also attach EffectSpriteStudio or EffectShuriken, hand that
 * component's status to an optional WaitSync and pass the object to an optional callback.
 * DestroyThis notifies the status first, then destroys destroyGameObject if set, otherwise its own
 * GameObject.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// アニメーションベース.
///
/// 初期状態では「destroyGameObject = null」
/// である事で、このフラグが外されていた場合には
/// 指定の物を destroyThis()時に判別させる。
///
/// 本クラスは名前のとおりアニメの元。
/// ここから拡張して複数の状態のアニメを
/// 生成する。
/// </summary>

public class AnimationBase : ExMonoBehaviour {

	/// <summary>
	/// Stays null until GetStatus is first called, so Finish only notifies when someone has asked
	/// for a status.
	/// </summary>
	protected AnimationStatus		status	{ get ; private set ; }

	// すべてのアニメーションにはここからアクセスする
	// アニメーション終了後のstatusの扱いは継承によりバラバラ
	public AnimationTimeCombine		animationCombine;
	
	
	// 消滅時に指定した[GameObject] をこれで消せ.
	public GameObject			destroyGameObject { get ; set ; }
	
	// アニメーション速度管理
	public AnimationTime		animationTime { get ; set ; }
	

    /// <summary>
    /// Starts with no override destroy target, a fresh timer and no status object.
    /// </summary>
    public AnimationBase()
    {
		destroyGameObject = null;
		animationTime = new AnimationTime();
		status = null;
	}

	
	/// <summary>
	/// Unity runs LateUpdate after every Update in the frame, so re-arming the timer here lets the
	/// next frame's UpdateBase advance time exactly once.
	/// </summary>
	void LateUpdate()
	{
		LateUpdateBase();
	}
	

	/// <summary>
	/// Gives the combine's rate when one is assigned; otherwise it advances the own timer, at most
	/// once per frame, and returns its elapsed seconds.
	/// </summary>
	protected float UpdateBase()
	{
		if(animationCombine != null)
		{
			return animationCombine.GetRate();
		}
		else
		{
			animationTime.UpdateTime();
			return animationTime.fNowTime;
		}
	}
	/// <summary>
	/// Only the own timer can be stepped back; with a combine assigned this does nothing.
	/// </summary>
	protected void ReverseTime()
	{
		if(animationCombine != null)
		{
		}
		else
		{
			animationTime.ReverseTime();
		}
	}
	
	protected void LateUpdateBase()
	{
		animationTime.UpdateTimeValid();
	}
	
	
	/// <summary>
	/// Creates a __AS bound to this instance on first call, so later calls return the same object.
	/// </summary>
	public AnimationStatus	GetStatus()
	{
		if(status == null)
		{
			status = new __AS(this);
		}
		return status;
	}

	
	// アニメの終了を通知する
	protected void	Finish()
	{
		if( status != null )
		{
			(status as __AS).Finish();
		}
	}
	// 指定のGameObjectよりサポートデータを取り出して
	// アニメーションを再生するが、そのアニメーションの終了を
	// 検出する為に「destroyGameObject」として指定したものは
	// 破棄しない。――次の機会に「DestroyThis」する時にまとめて
	// 破棄して、エフェクトが表示され終わる前に消えた等のバグが発生
	// しない様に注意するのは、この関数を使った後、アニメの終了に
	// このインスタンスを使う開発者である事を念頭に。
	public IEnumerator	DispSpriteEffect(ConstEffectData effect, Vector3 pos, GameObject parent, float fRotation, bool isEnableSound=true, bool isLoop=false, WaitSync waitSync = null, Action<GameObject> result = null)
	{

		// The effect and, when the data has one, the SE are read together, and each result is
		// fetched by its key after the wait.
		ResourceReadAsyncMulti multiAsync = new ResourceReadAsyncMulti();
		multiAsync.Add("Effect",SpriteEffectReader.Instance.Get(effect.nEffectID));
		if(effect.se != null) multiAsync.Add("SE",SEReader.Instance.Get(effect.se.filename));
		
		// The wait is skipped when the reads already completed.
		if(!multiAsync.isFinish)
		{
			yield return StartCoroutine(multiAsync.WaitForReadEnd());
		}
		
		GameObject effectResource = multiAsync.GetResource("Effect") as GameObject;
		if(effectResource != null)
		{
			ConstEffectResource res = effect.resource;
			bool isSpriteStudio;
			if(res != null)
			{
				isSpriteStudio  = res.isSpriteStudio;
			}
			else
			{
				isSpriteStudio = false;
			}
			
			// SpriteStudio prefabs are scaled by 0.01, so an effect scale of 2 becomes 0.02; other
			// prefabs use the scale as given.
			float fUnitToPixel = (isSpriteStudio) ? 0.01f : 1.0f;
			
			GameObject effectObject = (GameObject)(GameObject.Instantiate(effectResource));
			// parent is dereferenced here and must be non-null.
			effectObject.transform.parent = parent.transform;
			effectObject.transform.localPosition = pos;
			effectObject.transform.localScale = new Vector3(fUnitToPixel * effect.scale.x, fUnitToPixel * effect.scale.y, 1.0f);
			effectObject.transform.localEulerAngles = new Vector3(0.0f, 0.0f, fRotation);
			effectObject.SetLayerChildAll(parent, 0);
			if(isSpriteStudio)
			{
				EffectSpriteStudio sprite = effectObject.AddComponent<EffectSpriteStudio>();
				// Looping is approximated by a loop count of 1000; otherwise the effect plays
				// once.
				sprite.nLoopCount = (isLoop) ? 1000 : 1;
				// The waiter follows the component's own status, so its Wait ends when the effect
				// reports finished.
				if(waitSync != null) waitSync.animeStatus = sprite.GetStatus();
			}
			else
			{
				EffectShuriken shuriken = effectObject.AddComponent<EffectShuriken>();
				shuriken.SetLoop(isLoop);
				if(waitSync != null) waitSync.animeStatus = shuriken.GetStatus();
			}
			if(effect.se != null)
			{
				// Sound plays only when the effect data has an SE and isEnableSound is true.
				if(isEnableSound) SoundManager.Instance.PlaySE(multiAsync.GetResource("SE") as AudioClip);
			}
			
			if(result != null) result(effectObject);
		}
		else
		{
			// When the prefab did not load, the waiter is released directly so it does not wait
			// forever.
			if(waitSync != null) waitSync.isFinish = true;
		}
	}
	
	// 指定のGameObjectよりサポートデータを取り出して
	// アニメーションを再生するが、そのアニメーションの終了を
	// 検出する為に「destroyGameObject」として指定したものは
	// 破棄しない。――次の機会に「DestroyThis」する時にまとめて
	// 破棄して、エフェクトが表示され終わる前に消えた等のバグが発生
	// しない様に注意するのは、この関数を使った後、アニメの終了に
	// このインスタンスを使う開発者である事を念頭に。
	public IEnumerator	DispEffect(string effectID, Vector3 pos, GameObject parent, float fRotation, bool isLoop=false, WaitSync waitSync = null, Action<GameObject> result = null)
	{
		ResourceReadAsyncMulti multiAsync = new ResourceReadAsyncMulti();
		multiAsync.Add("Effect",SpriteEffectReader.Instance.Get(effectID));
		
		if(!multiAsync.isFinish)
		{
			yield return StartCoroutine(multiAsync.WaitForReadEnd());
		}
		
		GameObject effectResource = multiAsync.GetResource("Effect") as GameObject;
		if(effectResource != null)
		{
			// Fixed to false, so the Shuriken branch is the one taken; unlike DispSpriteEffect, no
			// scale is applied and no sound is played.
			bool isSpriteStudio = false;
			
			GameObject effectObject = (GameObject)(GameObject.Instantiate(effectResource));
			effectObject.transform.parent = parent.transform;
			effectObject.transform.localPosition = pos;
			effectObject.transform.localEulerAngles = new Vector3(0.0f, 0.0f, fRotation);
			effectObject.SetLayerChildAll(parent, 0);
			if(isSpriteStudio)
			{
				EffectSpriteStudio sprite = effectObject.AddComponent<EffectSpriteStudio>();
				sprite.nLoopCount = (isLoop) ? 1000 : 1;
				if(waitSync != null) waitSync.animeStatus = sprite.GetStatus();
			}
			else
			{
				EffectShuriken shuriken = effectObject.AddComponent<EffectShuriken>();
				shuriken.SetLoop(isLoop);
				if(waitSync != null) waitSync.animeStatus = shuriken.GetStatus();
			}
			
			if(result != null) result(effectObject);
		}
		else
		{
			if(waitSync != null) waitSync.isFinish = true;
		}
	}
	
	/// <summary>
	/// Parents the effect to this GameObject, with no status, callback or rotation; a failed load
	/// does nothing.
	/// </summary>
	public IEnumerator	CreateEffect(string effectID, Vector3 pos)
	{
		ResourceReadAsyncMulti multiAsync = new ResourceReadAsyncMulti();
		multiAsync.Add("Effect",SpriteEffectReader.Instance.Get(effectID));
		
		if(!multiAsync.isFinish)
		{
			yield return StartCoroutine(multiAsync.WaitForReadEnd());
		}
		
		GameObject effectResource = multiAsync.GetResource("Effect") as GameObject;
		if(effectResource != null)
		{
			GameObject effectObject = (GameObject)(GameObject.Instantiate(effectResource));
			effectObject.ToChildObject(gameObject);
			effectObject.transform.localPosition = pos;
		}
	}


	// 消滅処理
	public void DestroyThis(bool isImmediate = false)
	{
		// 終了通知
		Finish();
		
		// Destroy removes the object at the end of the frame, DestroyImmediate removes it at once.
		if(destroyGameObject != null){
			if(isImmediate) GameObject.DestroyImmediate(destroyGameObject);
			else GameObject.Destroy(destroyGameObject);
		}
		else
		{
			if(isImmediate) GameObject.DestroyImmediate(gameObject);
			else GameObject.Destroy(gameObject);
		}
	}
	/// <summary>
	/// Removes only this component and leaves its GameObject in place.
	/// </summary>
	protected void	DestroyThisScript()
	{
		Finish();
		GameObject.Destroy(this);
	}


	//! サブクラス用 終了通知を would するパターンの獲得クラス。
	protected class __AS : AnimationStatus
	{
		public __AS(AnimationBase animationBase)
			: base(animationBase){}
		
		/// <summary>
		/// Sets the flag and drops the back reference, so AnimationStatus.Destroy no longer reaches
		/// the animation.
		/// </summary>
		public void			Finish(){
			isFinish = true;
			anm = null;
		}
	}
}
