/*
 * Runs a battle animation in phases: OnStart calls OnInit, then OnUpdate polls IsInitFinish until
 * it returns true, calls OnStartAnimation once, and from then on adds the game delta to fTime and
 * calls OnAnimation every frame. Subclasses override these empty hooks and call FinishAnimation
 * when they are done. Finishing waits until every registered effect status reports isFinish, and
 * then ForceFinish tears everything down.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationBattleBase : AnimationBase {
	protected AnimationCombineChild.AnimationCombineData animationData = new AnimationCombineChild.AnimationCombineData();
	protected float fTime = 0;

	/// <summary>
	/// Set by FinishAnimation while spawned effects are still running; after that, OnUpdate only
	/// polls FinishProcess instead of animating.
	/// </summary>
	private bool isFinish = false;
	private List<AnimationStatus> waitAnime = new List<AnimationStatus>();
	private bool isTempEnablePushSpeedup = false;

	/// <summary>
	/// Stays true until IsInitFinish first succeeds; while it is set, OnUpdate skips animation and
	/// IsStart returns false.
	/// </summary>
	protected bool isReading = true;

	public EnemyPiece	enemyPieceScript = null;

	private bool m_isShowPlayer = true;	//プレイヤーは表示されているか

	protected override void OnAwake()
	{
		base.OnAwake();
		animationData.Init( gameObject );
	}

	protected override void OnStart()
	{
		base.OnStart();
		OnInit();
	}

	protected  override void OnUpdate()
	{
		base.OnUpdate();
		if (isFinish) 
		{
			FinishProcess();
			return;
		}

		if (isReading) 
		{
			if (IsInitFinish()) 
			{
				isReading = false;
				OnStartAnimation();
			}
			else
			{
				return;
			}
		}
		fTime += GameMath.DeltaTime();
		OnAnimation ();
	}

	public bool IsStart()
	{
		if (isReading) 
		{
			return false;
		}

		if (isFinish) 
		{
			return true;
		}
		return IsStartAnimation();
	}

	protected virtual void OnInit()
	{
	}

	protected virtual bool IsInitFinish()
	{
		return true;
	}

	protected virtual void OnStartAnimation()
	{
		
	}
	
	protected virtual bool IsStartAnimation()
	{
		return true;
	}

	protected virtual void OnAnimation()
	{

	}

	protected virtual void OnFinish()
	{

	}

	//生成物を待つ
	protected bool IsFinishWaitAnime()
	{
		// Null entries count as finished, so an empty list is done at once.
		foreach(AnimationStatus wait in waitAnime)
		{
			if (wait != null && wait.isFinish != true)
			{
				return false;
			}
		}

		return true;
	}

	private bool FinishProcess()
	{
		bool isFinish = IsFinishWaitAnime ();

		if (isFinish) 
		{
			ForceFinish ();
			return true;
		}

		return false;
	}

	protected void FinishAnimation()
	{
		if (isTempEnablePushSpeedup) 
		{
			GameMath.RemoveTempEnablePushSpeedup(GetStatus());
			isTempEnablePushSpeedup = false;
		}

		// If FinishProcess succeeds, it has already destroyed the script through ForceFinish;
		// otherwise the pending flag makes OnUpdate retry each frame.
		if (FinishProcess() == true) 
		{
			return;
		}
		
		isFinish = true;
	}

	protected void AddWaitAnime(AnimationStatus status)
	{
		waitAnime.Add (status);
	}

	public void ForceFinish()
	{
		OnFinish ();

		// Brings back a player hidden by ShowPlayer(false), so the player and UI are shown again
		// however the animation ends.
		if (m_isShowPlayer != true) 
		{
			ShowPlayer (true);
		}

		if (isTempEnablePushSpeedup) 
		{
			GameMath.RemoveTempEnablePushSpeedup(GetStatus());
			isTempEnablePushSpeedup = false;
		}

		animationData.Destroy ();
		DestroyThisScript ();
	}

	protected void ShowPlayer(bool isShow)
	{
		BattleMain.Instance.playerSet.isRender = isShow;
		if (isShow) 
		{
			BattleMain.Instance.RestoreUI();
		}
		else 
		{
			BattleMain.Instance.EraseUI();
		}
		m_isShowPlayer = isShow;
	}
	
	protected void EnableSpeedup(bool isEnable)
	{
		if(isEnable)
		{
			GameMath.TempEnablePushSpeedup(GetStatus(),true,3.0f,true);
		}
		else
		{
			GameMath.TempEnablePushSpeedup(GetStatus(),false,3.0f,false);
		}

		// Recorded for both true and false, because either call sets a temporary state that
		// FinishAnimation or ForceFinish must remove.
		isTempEnablePushSpeedup = true;
	}

	protected EffectSpriteStudio CreateSpriteStudioEffectFromEnemy(GameObject effect, float xOffset = 0.5f, float yOffset = 0.5f, float fScale = 1.0f, float fSpeed = 1.0f)
	{
		if( enemyPieceScript != null )
		{
			// Returns null when there is no enemy; otherwise the effect is placed at the enemy
			// position shifted by -10 on z.
			return CreateSpriteStudioEffect( effect
				                                 , enemyPieceScript.gameObject
				                                 , BattleMain.Instance.enemySet.GetEnemyPos(enemyPieceScript.gameObject, xOffset, yOffset,false) + new Vector3(0,0, - 10.0f)
				                                 , fScale
				                                 , fSpeed );
		}

		return null;
	}

	protected EffectSpriteStudio CreateSpriteStudioEffect(GameObject effect, GameObject parent, Vector3 pos, float fScale = 1.0f, float fSpeed = 1.0f)
	{
		GameObject	obj = (GameObject)Object.Instantiate( effect );
		obj.transform.parent = parent.transform;
		obj.transform.localPosition = pos;
		// The 0.01 factor maps fScale to local scale; for example, fScale 2 gives 0.02 on x and y,
		// with z kept at 1.
		obj.transform.localScale = new Vector3( fScale * 0.01f, fScale * 0.01f, 1.0f );
		
		EffectSpriteStudio instance = obj.AddComponent<EffectSpriteStudio>();
		instance.playSpeed = fSpeed;
		
		instance.nSortingLayerOffset = 200;
		obj.SetLayerChildAll( BattleMain.Instance.enemySet.gameObject, 0 );
		SetSortingLayer sortScript = obj.AddComponent<SetSortingLayer>();
		sortScript.OrderInLayer = 200;
		// Registered so that FinishAnimation waits for this effect before destroying the script.
		AddWaitAnime(instance.GetStatus ());
		
		return instance;
	}


}
