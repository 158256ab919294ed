/*
 * Runs an enemy's entry animation, chosen by whether the enemy is a boss and whether a boss appear
 * effect is configured. Nothing is shown until fTimeOffset has passed. The first active frame
 * marks the enemy as appeared, recomputes battle lines and resets the piece position. For a boss
 * with an effect, that frame waits until the effect and its sound finish loading. The chosen
 * routine returns false when done, and the component then destroys itself. A skip flag ends it at
 * once and removes any effect objects it spawned.
 */
using System.Collections;
using UnityEngine;

public class AnimationEnemyAppear : AnimationBase
{
	private enum AnimationType
	{
		None = 0,
		Normal,
		BossDrop,
		BossEffected,
	}
	public float fTimeOffset{get;set;}
	public BattleEnemyData enemyData{get;set;}
	public EnemyPiece enemyPiece{get;set;}
	
	float fTime;
	
	bool isSE = false;
	
	bool animationFlag1 = false;
	bool animationFlag2 = false;
	
	AnimationCombineChild.AnimationCombineData animationData = new AnimationCombineChild.AnimationCombineData();
	
	ArrayList addEffectList;
	
	public AnimationEnemyAppear()
	{
		fTimeOffset = 0f;
	}
	/// <summary>
	/// A boss with no configured appear effect takes the drop-in landing; a boss with one fades in
	/// after the effect's first display time.
	/// </summary>
	private AnimationEnemyAppear.AnimationType animationType
	{
		get{
			if(enemyData.isBoss){
				if(bossEffect == null){
					return AnimationEnemyAppear.AnimationType.BossDrop;
				}else{
					return AnimationEnemyAppear.AnimationType.BossEffected;
				}
			}else{
				return AnimationEnemyAppear.AnimationType.Normal;
			}
		}
	}
	/// <summary>
	/// An nAppearEffect of zero or less means no appear effect; otherwise the value indexes the
	/// shared effect table.
	/// </summary>
	private ConstEffectData bossEffect
	{
		get{
			if(enemyData.isBoss
				&& enemyData.enemyData.nAppearEffect > 0){
				return ConstData.Instance.effectData[enemyData.enemyData.nAppearEffect];
			}else{
				return null;
			}
		}
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		
		animationData.Init(gameObject);
	}
	
	protected override void OnStart()
	{
		base.OnStart();

		animationData.scale = Vector3.zero;
		animationData.color = Color.black;
	}

	
	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		// Negative values mean the start offset has not elapsed yet, so the enemy is held
		// invisible at zero scale and black.
		fTime = UpdateBase() - fTimeOffset;
		if(fTime < 0){
			animationData.scale = Vector3.zero;
			animationData.color = Color.black;
			return;
		}
		
		bool isAnimation = false;
		if(!animationTime.IsSet(AnimationTime.Flag.Skip)){
			if( !enemyData.isAppear )
			{
				if( bossEffect != null ){
					// While either resource is still loading, isAppear stays false, so this branch
					// runs again next frame and retries the load.
					if( !PlayEffect( bossEffect ) )
					{
						ReverseTime();
						return;
					}
				}
				enemyData.isAppear = true;
				// The line layout is recomputed only after isAppear is set, because the line
				// counts include appeared enemies only.
				BattleData.Instance.enemyData.UpdateLine();	//敵に現在の情報を入力する
				enemyPiece.ResetPos();
			}
			
			BattleBG.Instance.isEnemyExist = true;
			
			switch(animationType){
			case AnimationEnemyAppear.AnimationType.Normal:{
				isAnimation = AnimationNormal( fTime );
				break;
			}
			case AnimationEnemyAppear.AnimationType.BossDrop:{
				isAnimation = AnimationBoss(fTime);
				break;
			}
			case AnimationEnemyAppear.AnimationType.BossEffected:{
				isAnimation = AnimationBossEffected(fTime);
				break;
			}
			}
		}
		
		// When skipping, isAnimation stays false, so the enemy is still registered as appeared
		// before the component is removed.
		if( !isAnimation )
		{
			if( enemyData.isAppear == false )
			{
				enemyData.isAppear = true;
				BattleData.Instance.enemyData.UpdateLine();	//敵に現在の情報を入力する
				enemyPiece.ResetPos();
			}
			if(animationTime.IsSet(AnimationTime.Flag.Skip)){
				if(addEffectList != null){
					// Only effects spawned by PlayEffect are tracked here; the landing effect from
					// AnimationBoss is not added to this list.
					foreach(GameObject pEffect in addEffectList){
						GameObject.Destroy(pEffect);
					}
				}
			}
			
			animationData.Destroy();
			DestroyThisScript();
		}
	}
	
	public float GetAnimationTime()
	{
		switch(animationType)
		{
		case AnimationEnemyAppear.AnimationType.Normal:
			return 0.5f;
		case AnimationEnemyAppear.AnimationType.BossDrop:
			return 1.2f;
		case AnimationEnemyAppear.AnimationType.BossEffected:
			// Length is the boss effect's first display time plus a fixed tail.
			return bossEffect.dispTimeData[0].dispTime + 1.5f;
		default:
			return 0;
		}
	}
	
	//仕様書 20120518 p34
	private bool AnimationNormal( float fTime )
	{
		if(isSE == false)
		{
			SoundManager.Instance.PlaySE(SE_ID.Battle_EnemyPop);
			isSE = true;
		}

		// Over 0.75 s the colour channels rise twice as fast as alpha. At fTime=0.375, fR=0.5, so
		// RGB has already clamped to 1 while alpha is 0.5^1.5≈0.35.
		if( fTime < 0.75f )
		{
			// 2012/11/28 艦これバージョンに。
			const float fWhiteOutTime = 0.75f;
			float fR = fTime / fWhiteOutTime;
			float fAlpha = Mathf.Clamp01( fR * 2f );
			float fBright = Mathf.Pow( fR, 1.5f );
			animationData.color = new Color(fAlpha,fAlpha,fAlpha,fBright);
			animationData.scale = Vector3.one;
			animationData.position = Vector3.zero;
		}
		else
		{
			animationData.color = Color.white;
			animationData.scale = Vector3.one;
			animationData.position = Vector3.zero;

			// Returning false tells OnUpdate the routine is over, so the final white, unit-scale
			// state is left in place.
			return false;
		}
		
		return true;
	}
	private bool AnimationNormal_Old( float fTime )
	{
		if(isSE == false)
		{
			SoundManager.Instance.PlaySE(SE_ID.Battle_EnemyPop);
			isSE = true;
		}
		
		// Older two-stage version: a half-second black squash-and-drop, then a half-second fade to
		// white.
		if( fTime < 0.5f )
		{
			float fR = fTime / 0.5f;
			
			float fX = 1f - ( 1f + Mathf.Cos( Mathf.Pow( fR, 1.5f ) * Mathf.PI ) )/2f;
			float fY = ( 1f - Mathf.Cos( ( fR*1.5f + .5f ) * Mathf.PI ) )/2f*.8f + ( Mathf.Sqrt( fR ) * 1.5f - .5f );
			animationData.scale = new Vector3( fX, fY, 1 );

			animationData.color = Color.black;
			
			float fDestY = fR * 1.5f;
			if( fDestY > 1f )
			{
				fDestY = 1f;
			}

			fDestY = 1f - fDestY;
			animationData.position = new Vector3( 0, fDestY*fDestY*2, 0 );
		}
		else if( fTime < 1f )
		{
			float fWhiteTime = ( fTime - 0.5f )/0.5f;
			animationData.color = new Color(fWhiteTime,fWhiteTime,fWhiteTime,1);
			animationData.scale = Vector3.one;
			animationData.position = Vector3.zero;
		}
		else
		{
			animationData.color = Color.white;
			animationData.scale = Vector3.one;
			animationData.position = Vector3.zero;

			return false;
		}
		
		return true;
	}
	private bool AnimationBoss(float fTime)
	{
		if(isSE == false)
		{
			SoundManager.Instance.PlaySE(SE_ID.Battle_BossPop);
			isSE = true;
		}
		
		// The colour fade finishes at 0.4 s, while the drop runs until 0.8 s.
		if( fTime < 0.4f )
		{
			float fR = fTime / 0.4f;
			animationData.color = new Color(fR,fR,fR,fR);
		}
		else
		{
			animationData.color = Color.white;
		}

		if( fTime < 0.8f )
		{
			float fR = fTime/0.8f;
			// The 5.5 power keeps the enemy high for most of the drop, then plunges it. At
			// fTime=0.4, fR≈0.022, so it still sits at about 3.91 of its starting height of 4.
			fR = Mathf.Pow( fR, 5.5f );
			
			
			fR = 1 - fR;
			animationData.scale = Vector3.one;
			animationData.position = new Vector3( 0, fR * 4, 0 );
		}
		else
		{
			// animationFlag1 makes the shake, the landing sound and the landing effect happen
			// once, on the first frame past 0.8 s.
			if(!animationFlag1){
				animationFlag1 = true;
				
				if(GameController.Instance.isUsePostEffect){
					// 本番
					BattleMain.Instance.effectManager.Shake(0.8f, 0.015f);
				}else{
					// デバッグ
					BattleMain.Instance.enemySet.Shake(1f, 0.01f);
				}
				
				// エフェクト追加
				SoundManager.Instance.PlaySE(SE_ID.Boss_Landing);
				GameObject bossAppearObj = (GameObject)GameObject.Instantiate(BattleMain.Instance.objectBossAppearance2);
				bossAppearObj.transform.parent = BattleMain.Instance.enemySet.transform;
				bossAppearObj.transform.localPosition = BattleMain.Instance.enemySet.GetEnemyPos(this.transform.parent.gameObject, 0.5f, 0.1f);
				bossAppearObj.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
				EffectSpriteStudio bossAppear = bossAppearObj.AddComponent<EffectSpriteStudio>();
				string sortingLayerName;
				int sortingLayerOrder;
				this.transform.parent.gameObject.GetSortingLayer(out sortingLayerName, out sortingLayerOrder);
				// The landing effect sorts five orders above the enemy's parent, so it draws over
				// the enemy.
				bossAppear.nSortingLayerOffset = sortingLayerOrder + 5;
				bossAppearObj.SetLayerChildAll(BattleMain.Instance.enemySet.gameObject, 0);
			}
			if( fTime < 0.8f+0.25f )
			{
				// A 0.25 s damped wobble follows. sin(fR2·2.5π) swings width up to +10% and height
				// down to 15% in opposite phase, and (1-fR2) fades it out, so the routine ends at
				// 1.05 s.
				float fR = ( fTime - 0.8f )/0.25f;
				float fR2 = Mathf.Pow( fR, 1.75f );
				
				animationData.scale = new Vector3(
					1f + Mathf.Sin(fR2 * Mathf.PI * 2.5f )*(1f-fR2)*.1f
					,1f - Mathf.Sin(fR2 * Mathf.PI * 2.5f )*(1f-fR2)*.15f
					,1 );

				animationData.position = Vector3.zero;
			}
			else
			{
				animationData.scale = Vector3.one;
				animationData.position = Vector3.zero;

				return false;
			}
		}
		
		return true;
	}
	
	/** ボスシェイク表示かどうか */
	private bool isBossShake_Start(){
		return true;
	}
	/** ボスシェイク表示かどうか */
	private bool isBossShake_Disp(){
		ConstEffectData data = bossEffect;
		if(data == null){
			return false;
		}
		switch(data.id){
		// Only effect 202 gets the stronger shake when it becomes visible.
		case 202:	// ID202の時だけ、このタイミングでシェイクする。他は表示開始時にシェイク
			return true;
		}
		return false;
	}
	private bool AnimationBossEffected(float fTime)
	{
		ConstEffectData effectData = bossEffect;
		if(effectData == null){
			return false;
		}
		if(effectData.dispTimeData == null){
			return false;
		}
		if(isSE == false)
		{
			SoundManager.Instance.PlaySE(SE_ID.Battle_BossPop);
			isSE = true;
		}
		
		float scale;
		float alpha;
		
		float startTime = effectData.dispTimeData[0].dispTime;
		bool isContinue = true;
		// isBossShake_Start returns true, so this shake is requested on every frame the routine
		// runs.
		if(isBossShake_Start()){
			BattleMain.Instance.enemySet.Shake(0.29999998f, 0.01f);
		}
		
		// The enemy stays hidden until the effect's first display time, then times itself from
		// that point. With startTime=0.5 and fTime=0.6, scale is already 1 while alpha is
		// 0.1/0.35≈0.29. The routine ends 1 s after startTime.
		if(fTime < startTime){
			scale = 0;
			alpha = 0;
		}else{
			
			if(isBossShake_Disp() && !animationFlag2){
				animationFlag2 = true;
				BattleMain.Instance.enemySet.Shake(2f, 0.03f);
			}
			fTime = fTime - startTime;
			
			if(fTime < 0.35f){
				alpha = fTime / 0.35f;
			}else{
				alpha = 1f;
			}
			
			if(fTime < 0.1f){
				scale = fTime / 0.1f;
			}else{
				scale = 1f;
			}
			if(fTime >= 1f){
				isContinue = false;
			}
		}
		animationData.color = new Color(alpha, alpha, alpha, alpha);
		animationData.scale = new Vector3(scale, scale, 1f);
		
		return isContinue;
	}
	
	//効果音を再生
	private bool PlayEffect(ConstEffectData effect)
	{
		GameObject objEffect = null;
		AudioClip clip = null;
		// Get is called again on every retry, and the method returns false until both the effect
		// and its optional sound report finished.
		ResourceManager<GameObject, GameObject>.ResourceReadAsync reader =  SpriteEffectReader.Instance.Get(effect.nEffectID);
		if( !reader.isFinish )
		{
			return false;
		}
		objEffect = reader.resource;
		
		if(effect.se != null){
			ResourceManager<AudioClip, AudioClip>.ResourceReadAsync reader2 =  SEReader.Instance.Get(effect.se.filename);
			if( !reader2.isFinish )
			{
				return false;
			}
			clip = reader2.resource;
		}

		if(objEffect != null)
		{
			var obj = (GameObject)GameObject.Instantiate( objEffect );
			// The effect is parented to the enemy's parent at z=-10 and unit scale. If the loaded
			// effect is null, nothing spawns, no sound plays, and the method still returns true.
			obj.ToChildObject(transform.parent.gameObject);
			obj.transform.localPosition = new Vector3(0,0,-10f);
			obj.transform.localScale = Vector3.one;
			
			if(clip != null){
				SoundManager.Instance.PlaySE(clip);
			}
			
			if(addEffectList == null){
				addEffectList = new ArrayList();
			}
			addEffectList.Add(obj);
		}
		
		return true;
	}
}
