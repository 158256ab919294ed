/*
 * Drives an enemy sprite's per-frame pose. Each OnUpdate sets the base position and scale from the
 * enemy's scale, layers either paralysis shaking or the current state (attack, post-attack hold,
 * or split) onto animationData, adds idle breathing when allowed, and tells the EnemyPiece which
 * image to show. StartAttack enters Attack, which runs a magic or physical timeline and then
 * switches itself to AttackRemain. AttackRemain holds until EndAttack, then counts down to Normal.
 * Glow copies of the sprite live only while a frame asks for them.
 */
using UnityEngine;

/// <summary>
/// 敵アニメーション制御
/// </summary>
public class BattleEnemyAnimation : AnimationCombineChild
{
	// アニメーションタイプ
	public enum AnimationType
	{
		Normal,					// 通常
		Attack,					// 攻撃開始
		AttackRemain,			// 攻撃硬直から復帰移行期間
		Schizogenesis,			// 増殖
	}
	public AnimationType animationType;

	// 攻撃停止中フラグ
	bool isAttackingStop;

	// 増殖使用用の方向
	float fSchizogenesisDir;

	// アニメーション用経過時間
	float fAnimationTime;

	// 使用した行動ID
	int playedActionID = -1;

	// EnemyPiece
	EnemyPiece enemyPiece;
	
	// EnemyImage
	float fAnimeFrame;

	// 被ダメ画像再生中フラグ
	public bool isDamagedFrame;

	// アニメーション用オブジェクト（攻撃中の光とか）
	GameObject[] objAnimation;

	// 攻撃動作開始に設定された行動データ
	BattleEnemyAction cAttackingAction;

	// 魔法か否か
	private bool __isMagic;
	/// <summary>
	/// Refreshes the cached flag only while a valid action is set. Once the attack clears the
	/// action, the last value (or one set by StartAttack(bool) or DebugSetMagic) is kept, so
	/// AttackRemain still shows the right image.
	/// </summary>
	private bool isMagic{
		get{
			if(cAttackingAction != null && cAttackingAction.isValid()){
				__isMagic = cAttackingAction.isMagic();
			}
			return __isMagic;
		}
	}

	// 攻撃時に使用する画像
	private EnemyImageType imageAttack{
		get{
			return this.isMagic ? EnemyImageType.Skill : EnemyImageType.Attack;
		}
	}

	/// <summary>
	/// 被ダメ画像に切り替わる時間を取得する（魔法か物理かで変わる）.
	/// </summary>
	/// <returns>時間[s].</returns>
	public float GetDamagedFrameTime()
	{
		// 0.5 s is where the magic timeline first sets isDamagedFrame.
		return isMagic ? 0.5f : 0.375f;
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		// Looks for EnemyPiece on this object first, then on the parent, so a parent must exist
		// when this object has none.
		enemyPiece = GetComponent<EnemyPiece>();
		if(enemyPiece == null){
			enemyPiece = transform.parent.gameObject.GetComponent<EnemyPiece>();
		}
		// Random starting phase so that several enemies do not breathe in step.
		fAnimeFrame = GameMath.randF();
	}


	protected override void OnUpdate()
	{
		base.OnUpdate();

		// Without a piece or its data, nothing is updated, not even the image type.
		if(enemyPiece == null || enemyPiece.enemyData == null){
			return;
		}

		// 基本スケール
		float fScale = enemyPiece.enemyData.fScale;
		position = Vector3.zero;
		scale = new Vector3(fScale, fScale, 1.0f);

		// コピーオブジェクトを使うか
		bool isUseObjAnimation = false;

		// 画像タイプ
		bool isNormalMove = true;
		EnemyImageType imageType = EnemyImageType.Normal;

		// 麻痺中のアニメーション
		if(enemyPiece.enemyData.IsParalysis()){
			imageType = EnemyImageType.Normal;
			isNormalMove = false;
			// 麻痺の効果上昇
			animationData.position.x += GameMath.randF() * 0.05f - 0.025f;
			animationData.position.y += GameMath.randF() * 0.02f - 0.001f;
		}else{
			switch(animationType){
			case AnimationType.Attack:
				AnimationAttack(ref imageType, ref isUseObjAnimation, ref isNormalMove);
				break;
			case AnimationType.AttackRemain:
				AnimationAttackRemain(ref imageType, ref isUseObjAnimation, ref isNormalMove);
				break;
			case AnimationType.Schizogenesis:
				AnimationSchizogenesis(ref imageType, ref isUseObjAnimation, ref isNormalMove);
				break;
			}
		}

		// 待機アニメーション
		if(isNormalMove){

			EnemySize eSize = enemyPiece.enemyData.nSize;
			float fAnimationFrame;
			float fWaitPower = 1.0f;
			float fPower = 1.5f;
			// Bigger enemies breathe more slowly: one idle cycle lasts about fAnimationFrame
			// seconds (Small 2, Middle 2.75, Large 3.5, Huge 5), varied by a random per-frame
			// speed factor. Huge enemies also use half the squash.
			switch(eSize){
			case EnemySize.Huge:
				fAnimationFrame = 5.0f;
				fWaitPower = 0.5f;
				break;
			case EnemySize.Large:
				fAnimationFrame = 3.5f;
				break;
			case EnemySize.Middle:
				fAnimationFrame = 2.75f;
				break;
			default: // eSize == EnemySize.Small
				fAnimationFrame = 2.0f;
				break;
			}
			fAnimeFrame += GameMath.DeltaTime() * (GameMath.randF() * 0.6f + 0.7f) / fAnimationFrame;
			if (fAnimeFrame >= 1.0f)
			{
				// Wraps the phase back into 0..1 by dropping the integer part.
				fAnimeFrame -= (int)fAnimeFrame;
			}

			// The power curve followed by a raised cosine gives a smooth pulse from 0 to 1. At the
			// peak, x narrows by 1.5% and y stretches by 4%, both times fWaitPower.
			float fAlpha = Mathf.Pow( 1.0f - fAnimeFrame, fPower );
			fAlpha = ( 1.0f - Mathf.Cos( fAlpha * Mathf.PI * 2.0f ) ) * 0.5f;

			animationData.scale.x *= ( 1.0f - fAlpha * 0.015f * fWaitPower );
			animationData.scale.y *= ( 1.0f + fAlpha * 0.04f * fWaitPower );
		}

		if(enemyPiece != null){
			enemyPiece.imageType = imageType;
		}

		// Copies are destroyed on any frame that does not use them, for example once the magic
		// phase has ended.
		if(!isUseObjAnimation){
			DestroyCopyedObject();
		}
	}

	/// <summary>
	/// 攻撃時のアニメーション.
	/// </summary>
	/// <remarks>
	/// 魔法か物理かで処理分岐
	/// </remarks>
	/// <param name="imageType">Image type.</param>
	/// <param name="isUseObjAnimation">Is use object animation.</param>
	/// <param name="isNormalMove">Is normal move.</param>
	void AnimationAttack(ref EnemyImageType imageType, ref bool isUseObjAnimation, ref bool isNormalMove)
	{
		// Only Huge enemies differ: fDist 0.3 cuts the shake, squash and glow growth to 30%, while
		// fTimeScale stays 1.
		EnemySize eSize = enemyPiece.enemyData.nSize;
		float fTimeScale = 1.0f;
		float fDist = 1.0f;
		switch(eSize){
		case EnemySize.Huge:
			// 速度
			fTimeScale = 1.0f;
			// 振動抑える
			fDist = 0.3f;
			break;
		}

		isNormalMove = true;
		imageType = EnemyImageType.Normal;
		fAnimationTime += GameMath.DeltaTime() * fTimeScale;
		if(this.isMagic){
			// 魔法
			float fWaitTime = 0.5f;
			float fEndTime = 0.7f;
			float fAttackTime = 1.5f;
			if(fAnimationTime < fWaitTime){
				isNormalMove = false;
				// 溜め
				float fRate = fAnimationTime / fWaitTime;
				float fRateWave = Mathf.Sin( fRate * Mathf.PI );
				animationData.position.x += ( GameMath.randF() * 0.1f - 0.05f ) * fDist * fRate * transform.lossyScale.x;
				animationData.position.y += ( GameMath.randF() * 0.04f - 0.02f ) * fDist * fRate * transform.lossyScale.y;
				animationData.scale.x *= ( 1.0f - fRateWave * 0.08f * fDist );
				animationData.scale.y *= ( 1.0f - fRateWave * 0.2f * fDist );
			}else if(fAnimationTime < fAttackTime){
				isNormalMove = false;
				isDamagedFrame = true;
				imageType = this.imageAttack;

				// 溜め終わり→攻撃
				if(fAnimationTime < fEndTime){
					float fRate = (fAnimationTime - fWaitTime) / (fEndTime - fWaitTime);
					float fRateUp = Mathf.Pow(fRate, 0.4f);
					float fRateWave = Mathf.Sin( fRateUp * Mathf.PI );
					animationData.scale.x *= ( 1.0f + fRateWave * 0.2f * fDist );
					animationData.scale.y *= ( 1.0f + fRateWave * 0.2f * fDist );
				}

				// 攻撃(疑似魔法)
				float fRateMagic = (fAnimationTime - fWaitTime) / (fAttackTime - fWaitTime);
				if(objAnimation == null){
					CreateAnimationObject(5);
					// CreateAnimationObject leaves objAnimation null when this object has no
					// EnemySpriteRenderer, in which case the glow is skipped.
					int nLoop = objAnimation != null ? objAnimation.Length : 0;
					for(int i = 0;i < nLoop;i++){
						objAnimation[i].GetComponent<EnemySpriteRenderer>().enemyMesh = enemyPiece.GetMesh(imageAttack);
					}
				}

				if(objAnimation != null){
					int nLoop = objAnimation.Length;
					isUseObjAnimation = true;
					for(int i = 0;i < nLoop;i++){
						// Copy i runs at (i+1)/5 of the shared progress, so outer copies grow
						// faster. At fRateMagic 0.5, copy 0 is at scale ≈1.10 and copy 4 at ≈1.31.
						// Alpha is full until 0.2, fades linearly to 0 at 1, and is divided by √5
						// so the stacked copies stay dim.
						float fRate = fRateMagic * (i + 1) / nLoop;
						float fAlpha = 0.0f;
						if(fRate > 0.0f){
							float fScale = 1.0f + Mathf.Pow(fRate, 0.7f) * 0.5f * fDist;
							objAnimation[i].transform.localPosition = new Vector3( 0.0f, 0.0f, objAnimation[i].transform.localPosition.z );
							objAnimation[i].transform.localScale = new Vector3( fScale, fScale, 1.0f );
							fAlpha = 1.0f;
							if(fRateMagic > 0.2f){
								fAlpha = 1.0f - ( fRateMagic - 0.2f ) / 0.8f;
							}
						}
						objAnimation[i].GetComponent<EnemySpriteRenderer>().color.a = fAlpha * ( 1.0f / Mathf.Sqrt((float)nLoop) );
					}
				}
			}else{
				imageType = this.imageAttack;
				isDamagedFrame = true;
				animationType = AnimationType.AttackRemain;
				fAnimationTime = 0.05f;
				cAttackingAction = null;
			}
		}else{
			// 物理攻撃
			float fWaitTime = 0.15f;
			float fAttackTime = 0.6f;
			
			if(fAnimationTime < fWaitTime){
				float fRate = Mathf.Pow((fAnimationTime / fWaitTime), 2.5f);
				fRate = ( 1.0f - Mathf.Cos( fRate * Mathf.PI ) ) * 0.5f;
				animationData.position.y += fRate * 0.05f * fDist;
				animationData.scale.x *= ( 1.0f - fRate * 0.25f * fDist );
				animationData.scale.y *= ( 1.0f + fRate * 0.15f * fDist );
			}else if(fAnimationTime < fAttackTime){
				
				float fRate = (fAnimationTime - fWaitTime) / (fAttackTime - fWaitTime);
				// After squaring, the rate reaching 0.5 switches to the damaged frame for good.
				// The cosine is negative while the squared rate is between 0.25 and 0.75, where
				// the body swells evenly up to 1 + 1.5 × 0.3 = 1.45 at 0.5 and dips down by as
				// much as 0.075.
				fRate = Mathf.Pow(fRate, 2.0f);
				if(fRate >= 0.5f){
					isDamagedFrame = true;
					imageType = this.imageAttack;
				}
				fRate = Mathf.Cos( fRate * Mathf.PI * 2.0f );
				if(fRate <= 0.0f){
					imageType = this.imageAttack;
					fRate *= 1.5f;
					animationData.scale.x *= ( 1.0f - fRate * 0.3f * fDist );
					animationData.scale.y *= ( 1.0f - fRate * 0.3f * fDist );
				}else{
					animationData.scale.x *= ( 1.0f - fRate * 0.25f * fDist );
					animationData.scale.y *= ( 1.0f + fRate * 0.15f * fDist );
				}
				animationData.position.y += fRate * 0.05f * fDist;
			}else{
				imageType = this.imageAttack;
				isDamagedFrame = true;
				animationType = AnimationType.AttackRemain;
				fAnimationTime = 0.2f;
				cAttackingAction = null;
			}
		}
	}

	/// <summary>
	/// 攻撃硬直から復帰移行期間用のアニメーション.
	/// </summary>
	/// <remarks>
	/// 時間経過で通常モードに戻る
	/// </remarks>
	/// <param name="imageType">Image type.</param>
	/// <param name="isUseObjAnimation">Is use obj animation.</param>
	/// <param name="isNormalMove">Is normal move.</param>
	void AnimationAttackRemain(ref EnemyImageType imageType, ref bool isUseObjAnimation, ref bool isNormalMove)
	{
		// While isAttackingStop (set by StartAttack) is true, the timer is frozen and the attack
		// image is held. Only after EndAttack does the leftover 0.05 s or 0.2 s count down to
		// Normal.
		if(!isAttackingStop){
			fAnimationTime -= GameMath.DeltaTime();
			if(fAnimationTime <= 0.0f){
				animationType = AnimationType.Normal;
			}
		}
		imageType = this.imageAttack;
	}

	/// <summary>
	/// 増殖アニメーション
	/// </summary>
	/// <remarks>
	/// 増殖アニメーション用に特殊な挙動をする
	/// </remarks>
	/// <param name="imageType">Image type.</param>
	/// <param name="isUseObjAnimation">Is use obj animation.</param>
	/// <param name="isNormalMove">Is normal move.</param>
	void AnimationSchizogenesis(ref EnemyImageType imageType, ref bool isUseObjAnimation, ref bool isNormalMove)
	{
		// Split timeline: shake and squash until 0.3 s while the value passed to
		// SetHorizonTempShift grows to fDir × 0.066, then spring back until 0.5 s with fDir ×
		// 0.33, then Normal.
		fAnimationTime += GameMath.DeltaTime();
		isNormalMove = false;
		if(fAnimationTime < 0.3f){
			// ぶるぶる縮んで溜め
			float fRate = fAnimationTime / 0.3f;
			float fRateWave = Mathf.Sin(fRate * Mathf.PI * 0.5f);
			animationData.position.x += ( GameMath.randF() * 0.1f - 0.05f ) * fRate * transform.lossyScale.x;
			animationData.position.y += ( GameMath.randF() * 0.04f - 0.02f ) * fRate * transform.lossyScale.y;
			animationData.scale.x *= ( 1.0f + fRateWave * 0.15f );
			animationData.scale.y *= ( 1.0f - fRateWave * 0.3f );
			enemyPiece.enemyData.SetHorizonTempShift(fSchizogenesisDir * 0.33f * 0.2f * fRate);
		}else if(fAnimationTime < 0.5f){
			// 伸びる
			float fRate = (fAnimationTime - 0.3f) / (0.5f - 0.3f);
			float fRateUp = Mathf.Sin(fRate * Mathf.PI * 1.5f);
			float fRateBack = Mathf.Sin(fRate * Mathf.PI * 0.5f);
			float fRateTotal = Mathf.Pow(1.0f - fRate, 4.0f);
			// fRateBack rises from 0 to 1 and fRateUp × fRateTotal adds a wobble that dies out.
			// This takes x from 1.15 to 1 and y from 0.7 to 1, continuing exactly from where the
			// squash phase ended.
			fRate = fRateBack + fRateUp * fRateTotal;
			animationData.scale.x *= 1.15f - 0.15f * fRate;
			animationData.scale.y *= 0.7f + fRate * 0.3f;
			enemyPiece.enemyData.SetHorizonTempShift(fSchizogenesisDir * 0.33f);
		}else{
			animationType = AnimationType.Normal;
		}
	}

	/// <summary>
	/// 攻撃状態になる
	/// </summary>
	/// <returns><c>true</c>, 再生可能, <c>false</c> 再生できない場合.</returns>
	/// <param name="action">Action.</param>
	/// <param name="nID">Action ID.</param>
	public bool StartAttack(
		BattleEnemyAction action,
		int nID = -1
	){
		// Passing the same non-negative nID twice returns false, so one action plays only once. A
		// negative nID always plays.
		if(nID >= 0){
			if(playedActionID == nID){
				return false;
			}
		}
		playedActionID = nID;
		animationType = AnimationType.Attack;
		// The caller must later call EndAttack, or the enemy stays in AttackRemain indefinitely.
		isAttackingStop = true;
		isDamagedFrame = false;
		fAnimationTime = 0.0f;
		cAttackingAction = action;
		return true;
	}

	/// <summary>
	/// 攻撃状態になる
	/// </summary>
	public bool StartAttack(bool isMagic){
		// No action is set here, so the isMagic getter will not overwrite the flag assigned on the
		// next line.
		this.StartAttack(null, -1);
		this.__isMagic = isMagic;
		return true;
	}

	/// <summary>
	/// 攻撃状態終了
	/// </summary>
	public void EndAttack()
	{
		isAttackingStop = false;
	}

	/// <summary>
	/// 増殖
	/// </summary>
	public void Schizogenesis(float fDir)
	{
		animationType = AnimationType.Schizogenesis;
		fSchizogenesisDir = fDir;
		fAnimationTime = 0.0f;
	}

	/// <summary>
	/// 作成したオブジェクトの破棄
	/// </summary>
	void DestroyCopyedObject()
	{
		if(objAnimation != null){
			for(int i = 0;i < objAnimation.Length;i++){
				Destroy(objAnimation[i]);
			}
			objAnimation = null;
		}
	}

	/// <summary>
	/// アニメーション用のコピーオブジェクト(キラキラ的な光オブジェクト)生成.
	/// </summary>
	/// <param name="nNum">生成数.</param>
	public void CreateAnimationObject(int nNum)
	{
		// Existing copies are destroyed first. New copies are parented here at z −1 with zero
		// scale until the magic animation sizes them, and they take this object's layer.
		DestroyCopyedObject();

		EnemySpriteRenderer esr = GetComponent<EnemySpriteRenderer>();
		if(esr != null){
			objAnimation = new GameObject[ nNum ];
			for(int i = 0;i < nNum;i++){
				objAnimation[i] = esr.CreateCopyObject();
				objAnimation[i].transform.parent = transform;
				objAnimation[i].transform.localPosition = new Vector3( 0.0f, 0.0f, -1.0f );
				objAnimation[i].transform.localScale = Vector3.zero;
				GameObjectExtension.SetLayerChildAll( objAnimation[i], this.gameObject );
			}
		}
	}

	public void DebugSetMagic(bool magic){
		this.__isMagic = magic;
	}
}
