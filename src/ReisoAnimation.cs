/*
 * Plays a two-stage sprite effect around a character face, an appear clip followed by a turn clip,
 * then tidies up the hierarchy. OnAwake prepares the Target child for TrainingTarget's position
 * correction. CreateAnimation fills in the face and starts the StartAnimation coroutine, which
 * plays the clips in order and ends through EndAnimation. A tap calls EndAnimation at any point
 * and skips whatever remains.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ReisoAnimation : AnimationBase
{
	// ================================================================================
	// 変数
	// ================================================================================
	public Camera sceneCamera;
	public	PlayerData	targetPlayer;
	public	GameObject	objTarget;
	public	GameObject	objTargetFace;
	public	GameObject	objAnimationAppear;
	public	GameObject	objAnimationTurn;

	private	GameObject	objAppear;
	private	GameObject	objTurn;
	private EffectSpriteStudio scriptAppear;
	private EffectSpriteStudio scriptTurn;


	// ================================================================================
	// 関数
	// ================================================================================
	//--------------------------------------------------------------------------------
	protected override void OnAwake()
	{
		base.OnAwake ();

		// The target is always a fresh PlayerData with id 1, and the face receives it in
		// CreateAnimation.
		PlayerData playerData = new PlayerData ();
		playerData.id = 1;
		this.targetPlayer = playerData;

		//キャラ顔
		if ( this.objTarget == null )
		{
			// A child named Target that carries TrainingTarget must exist, or the next line
			// throws.
			this.objTarget = this.gameObject.FindFromNameInChild( "Target", int.MaxValue );
		}

		// Recording the starting spot gives TrainingTarget the point it drifts back to on each
		// update.
		this.objTarget.GetComponent<TrainingTarget>().vDefaultPos = this.objTarget.transform.localPosition;

		// Zero gravity keeps the body from falling while still letting 2D trigger callbacks reach
		// TrainingTarget.
		Rigidbody2D rigid = this.objTarget.AddComponent<Rigidbody2D> ();
		rigid.gravityScale = 0.0f;
	}


	protected override void OnStart()
	{
		base.OnStart();
	}

	public void CreateAnimation()
	{
		PlayerFace playerFace = this.gameObject.FindFromNameInChildWithCache( "TargetFace", ref objTargetFace, int.MaxValue ).GetComponent<PlayerFace> ();
		playerFace.playerData = this.targetPlayer;

		StartCoroutine (StartAnimation ());
	}

	public IEnumerator StartAnimation()
	{
		EffectSpriteStudio.ReadySync ssReadySync = new EffectSpriteStudio.ReadySync();
		ssReadySync.Pause(true);

		SoundManager.Instance.PlaySE(SE_ID.EFF_0154,1f,false,0f);

		this.objAppear = UnityEngine.Object.Instantiate(this.objAnimationAppear) as GameObject;
		this.objAppear.transform.parent = this.gameObject.transform;
		this.objAppear.transform.localPosition = new Vector3 (0.0f, 0.0f, 10f);
		this.objAppear.transform.localScale = new Vector3 (0.01f, 0.01f, 1f);
		this.scriptAppear = this.objAppear.AddComponent<EffectSpriteStudio> ();
		this.scriptAppear.m_isAutoLoopFinish = true;
		this.scriptAppear.nSortingLayerOffset = 1;
		this.scriptAppear.isAutoDelete = true;

		// The same sync object serves both clips, and each clip waits on it before its playback is
		// released.
		scriptAppear.SetReadySync(ssReadySync);
		yield return ssReadySync.Wait();
		ssReadySync.Pause(false);

		// Each clip is awaited in two steps: the loop waits until it is gone, finished or looping,
		// and then WaitEnd waits for the end itself.
		AnimationStatus status = this.scriptAppear.GetStatus ();
		for (;;) {
			if (this.objAppear == null || (status.isFinish || this.scriptAppear.isLooping)) break;
			yield return null;
		}
		yield return StartCoroutine (status.WaitEnd ());

		this.objTurn = UnityEngine.Object.Instantiate (this.objAnimationTurn) as GameObject;
		this.objTurn.transform.parent = this.gameObject.transform;
		this.objTurn.transform.localPosition = new Vector3 (0.0f, 0.0f, 10f);
		this.objTurn.transform.localScale = new Vector3 (0.01f, 0.01f, 1f);
		this.scriptTurn = this.objTurn.AddComponent<EffectSpriteStudio> ();
		this.scriptTurn.m_isAutoLoopFinish = true;
		this.scriptTurn.isAutoDelete = true;
		this.scriptTurn.nSortingLayerOffset = 1;

		scriptTurn.SetReadySync(ssReadySync);
		yield return ssReadySync.Wait();
		ssReadySync.Pause(false);

		status = this.scriptTurn.GetStatus ();
		for (;;) {
			if (this.objAppear == null || (status.isFinish || this.scriptTurn.isLooping)) break;
			yield return null;
		}
		yield return StartCoroutine (status.WaitEnd ());

		this.animationTime.Reset ();
		EndAnimation ();
	}

	public void EndAnimation()
	{
		if ( this.scriptAppear != null )
		{
			this.scriptAppear.CallBackPlayEnd( this.gameObject );
		}

		if ( this.scriptTurn != null )
		{
			this.scriptTurn.CallBackPlayEnd( this.gameObject );
		}

		if (this.objAppear != null) {
			Destroy( this.objAppear );
			this.objAppear = null;
		}

		if (this.objTurn != null) {
			Destroy( this.objTurn );
			this.objTurn = null;
		}

		SoundManager.Instance.StopSE( SE_ID.EFF_0154 );

		// Every direct child except one named Target is destroyed, so the target survives for the
		// next run while leftover effect objects are removed.
		foreach( Transform childTra in this.gameObject.transform )
		{
			GameObject child = childTra.gameObject;
			
			if(child.name != "Target")
				Destroy(child);
		}

		// Recentres the target in x and y but keeps its depth; for example, (0.3, -0.2, 5) becomes
		// (0, 0, 5).
		this.objTarget.transform.localPosition = new Vector3 (0.0f, 0.0f, this.objTarget.transform.localPosition.z);

		Finish ();

		DestroyThisScript();
	}

	/// <summary>
	/// A tap ends the effect at once, whatever stage the coroutine has reached.
	/// </summary>
	public override void OnMouseEvent_MouseDown( MouseManager_EventParam p )
	{
		EndAnimation ();
	}
}
