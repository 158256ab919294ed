/*
 * Drives the hit feedback for one battle actor. Damage starts a half-second shake and red tint,
 * which OnUpdate writes into the inherited position and color each frame. Damage and Heal also
 * spawn floating number displays through DispNumber. Displays with a nonzero ID are pooled, so
 * hits sharing an ID add into one running total until NumberDispFinish releases them, while ID
 * zero makes a fresh display each time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimationDamage : AnimationCombineChild {
	public CameraBase cameraBase{get; set;}

	public GameObject numberDispParent = null;

	/// <summary>
	/// fRedMax sets both the fade-to-red window (as a fraction of the shake) and the base shake
	/// size. fRedEnd is the scale and lifetime of the per-hit hop number.
	/// </summary>
	private const float fRedMax = 0.1f;
	private const float fRedEnd = 0.75f;

	private float fDamageTimeOrg = 0.0f;
	private float fDamageTime = 0.0f;
	private float fDamageSize = 0.0f;

	private int nDispNumberCount;
	private EffectManager.Number_ColorID m_colorID = EffectManager.Number_ColorID.DamageNormal;

	public Vector2[] damageDispPos{get; set;}

	private AnimationDamage()
	{
		damageDispPos = new Vector2[1];
		// Default anchor is horizontally centered and half the sprite height below the pivot.
		// CreateNumberDisp scales it by the sprite size.
		damageDispPos[0] = new Vector2(0.0f, -0.5f);
		nDispNumberCount = 0;
		fDamageTime = 0;
	}


	override protected void OnStart(){
		if(numberDispParent == null){
			numberDispParent = this.gameObject;
		}
		base.OnStart();
	}


	private ArrayList arrayBattleNumberDisp = new ArrayList();
	/// <summary>
	/// Pooled displays are marked not to auto-destroy, so they survive between hits. isCreated
	/// tells DispNumber whether this hit started a display or adds to one.
	/// </summary>
	public BattleNumberDisp GetNumberDisp(int nID, out bool isCreated){
		if(nID == 0){
			isCreated = true;
			return CreateNumberDisp(m_colorID);
		}
		int nCount = arrayBattleNumberDisp.Count;
		for(int i=0; i<nCount; i++){
			BattleNumberDisp disp = arrayBattleNumberDisp[i] as BattleNumberDisp;
			if(disp != null && disp.m_nID == nID){
				isCreated = false;
				return disp;
			}
		}
		BattleNumberDisp createDisp = CreateNumberDisp(m_colorID);
		createDisp.m_nID = nID;
		createDisp.m_isAutoDestroy = false;
		arrayBattleNumberDisp.Add(createDisp);
		isCreated = true;
		return createDisp;
	}

	public BattleNumberDisp CreateNumberDisp(EffectManager.Number_ColorID color, bool isSub = false){
		m_colorID = color;
		//disp number.
		GameObject numberDisp = new GameObject("NumberParent");
		numberDisp.transform.parent = numberDispParent.transform;
		numberDisp.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		numberDisp.AddComponent<SetSortingLayer>();

		BattleNumberDisp disp = numberDisp.AddComponent<BattleNumberDisp>();
		SpriteRenderer sprite = (GetComponent<Renderer>() as SpriteRenderer);
		Vector3 offset;
		if(sprite != null){
			Rect rect = sprite.sprite.rect;
			// The sprite rect is in pixels, and 0.01 turns it into units at 100 pixels per unit.
			// For example, a 200x300 sprite at scale 1 with anchor (0,-0.5) gives an offset of
			// (0,-1.5,0).
			offset = new Vector3(rect.width * 0.01f * this.transform.lossyScale.x * damageDispPos[0].x, sprite.sprite.rect.height * 0.01f * this.transform.lossyScale.y * damageDispPos[0].y, 0);
		}else{
			offset = new Vector3(0, 0.2f, 0);
		}
		// Under the enemy zoom camera the display stays in this actor's local space. Otherwise the
		// offset is converted into the effect manager's space. Sub displays sit 0.4 higher so they
		// don't overlap the main one.
		if(BattleEnemyZoom.Instance != null && BattleEnemyZoom.Instance.cameraBase == this.cameraBase){
			if(isSub){
				offset += new Vector3(0, 0.4f, 0);
			}
			disp.SetLocalPos(offset);
			numberDisp.SetLayerChildAll(numberDispParent, 200);
		}else{
			if(cameraBase != null){
				offset = BattleMain.Instance.effectManager.ConvPos(cameraBase, offset);
			}
			if(isSub){
				offset += new Vector3(0, 0.4f, 0);
			}
			disp.SetLocalPos(offset);
			numberDisp.SetLayerChildAll(BattleMain.Instance.effectManager.gameObject, 200);
		}
		return disp;
	}

	override protected void OnUpdate(){
		base.OnUpdate();
		// Reset every frame, so these differ from neutral only while the shake timer runs.
		position = Vector3.zero;
		color = Color.white;
		if(fDamageTime > 0.0f){
			fDamageTime -= GameMath.DeltaTime();
			if(fDamageTime > 0.0f){
				float rate = fDamageTime / fDamageTimeOrg;
				// rate falls from 1 to 0 over the shake. The amplitude is
				// sqrt(rate)*2*fDamageSize, which is 0.2 units at the start when fScale is 1.
				float size = Mathf.Sqrt(rate) * fDamageSize * 2.0f;
				position = new Vector3((GameMath.randF() - 0.5f) * size,
				                            (GameMath.randF() - 0.5f) * size,
				                            0.0f);
				//red
				if(rate > 0.25f){
					float rate2;
					// Above rate 0.9, the tint ramps up to full red over the first 0.05 s. From
					// 0.9 down to 0.25 it fades linearly back, and below 0.25 it stays white. For
					// example, rate 0.575 gives rate2 0.5, so green and blue are 0.5.
					if(rate > 0.9f){
						rate2 = (1.0f - rate) / fRedMax;
						rate2 = Mathf.Sqrt(rate2);
					}else{
						rate2 = 1.0f - (0.9f - rate) / (0.9f - 0.25f);
					}
					color = new Color(Mathf.Lerp(1.0f, 1.0f, rate2),
					                     Mathf.Lerp(1.0f, 0.0f, rate2),
					                     Mathf.Lerp(1.0f, 0.0f, rate2),
					                     1.0f);
				}
			}
		}
	}

	public bool isActive(){
		return (fDamageTime>0) ? true : false;
	}

	public AnimationStatus Heal(int nHeal, int nID = 0, bool isLast = true){
		if(nHeal > 0){
			return this.DispNumber(nHeal, false, nID, isLast, EffectManager.Number_ColorID.Heal);
		}
		return null;
	}

	public AnimationStatus Damage(int nDamage, int nID = 0, bool isLast = true, EffectManager.Number_ColorID color = EffectManager.Number_ColorID.DamageNormal, float fScale = 1.0f, BattleTurnResult.CalcResultFlag flag = BattleTurnResult.CalcResultFlag.None, BattleActorData actorAttacker = null, BattleActorData actorDeffender = null){
		//disp damage

		fDamageTimeOrg = 0.5f;
		fDamageTime = fDamageTimeOrg;
		fDamageSize = fRedMax * fScale;
		// The shake starts even for zero damage. A zero number is shown only when isLast, so the
		// final hit still updates the display.
		if(nDamage > 0 || isLast){
			return this.DispNumber(nDamage, true, nID, isLast, color, fScale, flag, actorAttacker, actorDeffender);
		}
		return null;
	}

	/// <summary>
	/// Returns every pooled display to auto-destroy with a 2 s finish and empties the pool, so the
	/// next nonzero ID starts a new total.
	/// </summary>
	public void NumberDispFinish(){
		int nCount = arrayBattleNumberDisp.Count;
		for(int i=0; i<nCount; i++){
			BattleNumberDisp disp = arrayBattleNumberDisp[i] as BattleNumberDisp;
			if(disp != null){
				disp.m_isAutoDestroy = true;
				disp.Finish(2.0f);
			}
		}
		arrayBattleNumberDisp.Clear();
	}

	private AnimationStatus DispNumber(int nNumber, bool isDamage, int nID, bool isLast, EffectManager.Number_ColorID color, float fScale = 1.0f, BattleTurnResult.CalcResultFlag flag = BattleTurnResult.CalcResultFlag.None, BattleActorData actorAttacker = null, BattleActorData actorDeffender = null){
		bool isCreate;
		bool isSubCreated = false;
		BattleNumberDisp disp = this.GetNumberDisp(nID, out isCreate);
		// A display's total is signed, so a heal landing on a damage total, or the reverse, goes
		// to a sub display. That sub display is created once and then reused.
		if((isDamage && disp.isHeal()) ||
		   (!isDamage && disp.isDamage())){
			isSubCreated = true;
			if(disp.m_subNumberDisp == null){
				isCreate = true;
				disp.m_subNumberDisp = CreateNumberDisp(color, isSubCreated);
			}
			disp = disp.m_subNumberDisp;
		}

		// When adding to an existing total, a small hop number shows this hit's amount while the
		// main display shows the new sum.
		if(isCreate == false){
			//effect...
			BattleNumberDisp disp2 = CreateNumberDisp(m_colorID, isSubCreated);
			if(nNumber > 0){
				disp2.Set(nNumber, isDamage, true, color);
				disp2.transform.localScale = new Vector3(fRedEnd * fScale, fRedEnd * fScale, 1.0f);
				disp2.SetAnime(BattleNumberDisp.AnimeType.Hop);
				disp2.Finish(fRedEnd);
			}
		}
		disp.Set(nNumber, isDamage, isLast, color);
		if(nNumber > 0 || isLast){
			disp.SetLocalScale(new Vector3(fScale, fScale, 1.0f));
			disp.SetAnime(BattleNumberDisp.AnimeType.Bound);
			// dispY starts one digit height above the number. Each badge added by AddSpriteAnime
			// stacks above the previous one and returns the new top.
			float dispY = BattleMain.Instance.effectManager.spriteNumbers[0].numbers[0].rect.height * 0.01f * fScale;
			if(isLast){
				bool dispSE = false;
				// Fatal replaces the digits with one sprite and lifts it, while the other flags
				// add badges above. Race sprites are looked up by the other actor's race ID and
				// skipped when that ID is past the array.
				if((flag & BattleTurnResult.CalcResultFlag.Fatal) != 0){
					dispSE = true;
					disp.SetSprite(BattleMain.Instance.effectManager.spriteFatal);
					disp.SetLocalPos(disp.transform.localPosition + new Vector3(0, dispY, 0));
				}else{
					if((flag & BattleTurnResult.CalcResultFlag.Critical) != 0){
						dispSE = true;
						//critical...
						dispY = this.AddSpriteAnime(disp.m_cPosOrg, dispY, BattleMain.Instance.effectManager.spriteCritical);
					}
					if((flag & BattleTurnResult.CalcResultFlag.RaceAttack) != 0){
						Sprite spriteRace = null;
						if(actorDeffender.GetRaceID() < BattleMain.Instance.effectManager.spriteRaceAttack.Length){
							spriteRace = BattleMain.Instance.effectManager.spriteRaceAttack[actorDeffender.GetRaceID()];
						}
						if(spriteRace != null){
							dispSE = true;
							dispY = this.AddSpriteAnime(disp.m_cPosOrg, dispY, spriteRace);
						}
					}else if((flag & BattleTurnResult.CalcResultFlag.CommonAttack) != 0){
						//common
						dispSE = true;
						dispY = this.AddSpriteAnime(disp.m_cPosOrg, dispY, BattleMain.Instance.effectManager.spriteCommonAttack);
					}
					if((flag & BattleTurnResult.CalcResultFlag.RaceDeffence) != 0){
						Sprite spriteRace = null;
						if(actorAttacker.GetRaceID() < BattleMain.Instance.effectManager.spriteRaceDeffence.Length){
							spriteRace = BattleMain.Instance.effectManager.spriteRaceDeffence[actorAttacker.GetRaceID()];
						}
						if(spriteRace != null){
							dispY = this.AddSpriteAnime(disp.m_cPosOrg, dispY, spriteRace);
						}
					}
				}
				if(dispSE == true){
					SoundManager.Instance.PlaySE(SE_ID.BattleCriticalHit, 1.0f, false, 0.1f);
				}
			}
		}
		// Non-final hits keep the display for 10 s so later hits can add to it. Finish only
		// shortens a pending timer, so the final 2 s call takes effect.
		if(isLast){
			disp.Finish(2.0f);
		}else{
			disp.Finish(10.0f);
		}
		return null;
	}

	private float AddSpriteAnime(Vector3 basePos, float fAdd, Sprite sprite){
		// Centers the badge half its height above fAdd and returns its top edge. For example, fAdd
		// 0.5 with a 40 px badge places it at 0.7 and returns 0.9.
		float dispY = fAdd + sprite.rect.height * 0.01f * 0.5f;
		//critical...
		BattleNumberDisp dispSub = CreateNumberDisp(m_colorID);
		dispSub.SetSprite(sprite);
		dispSub.SetLocalPos(basePos + new Vector3(0, dispY, 0));
		dispSub.SetLocalScale(Vector3.one);
		dispSub.SetAnime(BattleNumberDisp.AnimeType.Bound);
		dispSub.Finish();
		dispY += sprite.rect.height * 0.01f * 0.5f;
		return dispY;
	}

	private IEnumerator WaitEndNumber(AnimationStatus status){
		yield return StartCoroutine(status.WaitEnd());
		nDispNumberCount--;
		if(nDispNumberCount <= 0){
			nDispNumberCount = 0;
		}
	}
}
