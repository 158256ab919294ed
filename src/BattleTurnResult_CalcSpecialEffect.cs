/*
 * Applies a set of special effects to targets and turns the results into battle actions. Set
 * stores the base effects and the battle context, and Add appends extra effects. Each Process call
 * filters the effects by their conditions for one target, then either removes effects (Recover) or
 * hit-checks, calculates and adds them, recording each change that succeeded. Output converts the
 * recorded additions into one action per effect type and the removals into a single action. The
 * records accumulate across Process calls, and Output does not clear them.
 */
using System.Collections;

public class BattleTurnResult_CalcSpecialEffect
{
	public BattleActorData self
	{
		get {
			return selfData;
		}
	}

	public BattleActorData parent
	{
		get {
			return parentData;
		}
	}

	public void Set(ConstSpecialEffect[] e, BattlePlayerData[] _playerData, BattleEnemyData[] _enemyData, BattleActorData _selfData, BattleActorData _parentData)
	{
		specialEffect = e;
		playerData = _playerData;
		enemyData = _enemyData;
		selfData = _selfData;
		parentData = _parentData;
	}

	public void Add(ConstSpecialEffect e)
	{
		// The extra list is created on first use, and Set does not reset it.
		if (specialEffectAdd == null) {
			specialEffectAdd = new ArrayList();
		}
		specialEffectAdd.Add(e);
	}

	/// <summary>
	/// Yields the base effects and then the added ones, skipping null entries and any effect whose
	/// condition fails. One random roll is taken when enumeration starts and is shared by every
	/// condition for this target.
	/// </summary>
	private IEnumerable GetSpecialEffectList(BattleActorData targetActor)
	{
		int nRand = GameMath.btlRandNoLog(100);

		if (specialEffect != null) {
			foreach (ConstSpecialEffect e in specialEffect) {
				if (e != null) {
					if (e.condition != null && e.condition.isConditionTrue(playerData, enemyData, selfData, parentData, targetActor, nRand) == false) {
						continue;
					}

					yield return e;
				}
			}
		}

		if (specialEffectAdd != null) {
			foreach (object o in specialEffectAdd) {
				ConstSpecialEffect e = o as ConstSpecialEffect;
				if (e != null) {
					if (e.condition != null && e.condition.isConditionTrue(playerData, enemyData, selfData, parentData, targetActor, nRand) == false) {
						continue;
					}

					yield return e;
				}
			}
		}
	}

	public void Process(BattleActorData actor, BattleActorData target, bool isFriend, BattleTurnResult turnResult, bool isWeapon = false, int nBaseDamage = 0)
	{
		// A target at 0 HP or below receives nothing, not even removals.
		if (target.GetHP() <= 0) {
			return;
		}

		foreach (ConstSpecialEffect e in GetSpecialEffectList(target)) {
			if (e != null) {
				if (e.effect == SpecialEffectType.Recover) {
					// When param1 is 0, effects are cleared by side: a friend loses the types that
					// are not plus effects, and a foe loses the plus effects. param2 is passed as
					// the turn amount to every removal.
					if (e.param1 == 0) {
						for (int i = (int)SpecialEffectType.None + 1; i < (int)SpecialEffectType.Num; i++) {
							if (isFriend) {
								if (((SpecialEffectType)i).Conv().IsPlusEffect() == true) continue;
							} else {
								if (((SpecialEffectType)i).Conv().IsPlusEffect() == false) continue;
							}

							RemoveEffect(target, (SpecialEffectType)i, e.param2);
						}
					} else if (e.param1 == (int)SpecialEffectType.Num - 1) {
						for (int i = (int)SpecialEffectType.None + 1; i < (int)SpecialEffectType.Num; i++) {
							if (((SpecialEffectType)i).Conv().IsAbnormalCondition()) {
								RemoveEffect(target, (SpecialEffectType)i, e.param2);
							}
						}
					} else {
						RemoveEffect(target, (SpecialEffectType)e.param1, e.param2);
					}
				} else {
					if (target.IsHitSpecialEffect(e, turnResult, actor) == true) {
						ConstSpecialEffectSub effect = e.Calc(actor, isWeapon, nBaseDamage);
						// The effect is passed by ref, so the record keeps whatever
						// AddSpecialEffect left in it.
						if (target.AddSpecialEffect(ref effect, actor, turnResult) == true) {
							BattleTurnResultAction.ActionAddEffect.SpecialEffect effAdd;
							effAdd.actor = target.actorID;
							effAdd.effect = effect;
							
							if (specialEffectAddList == null) {
								specialEffectAddList = new ArrayList();
							}
							specialEffectAddList.Add(effAdd);
						}
					}
				}
			}
		}
	}

	private void RemoveEffect(BattleActorData target, SpecialEffectType effect, int nTurn)
	{
		if (target.RemoveSpecialEffect(effect, nTurn) == true) {
			BattleTurnResultAction.ActionRemoveEffect.SpecialEffect effAdd;
			effAdd.actor = target.actorID;
			effAdd.effectID = effect;
			effAdd.nTurn = nTurn;

			if (specialEffectRemoveList == null) {
				specialEffectRemoveList = new ArrayList();
			}
			specialEffectRemoveList.Add(effAdd);
		}
	}

	public void Output(ArrayList output, bool isEffect)
	{
		// 特殊効果加算.
		if (specialEffectAddList != null) {
			int nNum = specialEffectAddList.Count;
			if (nNum > 0) {
				
				// Groups the additions into one action per effect type present, in ascending
				// SpecialEffectType order and in record order within each type. For example,
				// records of Poison on A, Paralyse on B and Poison on C give a Poison action
				// holding A then C and a Paralyse action holding B.
				for (int i = (int)SpecialEffectType.None; i < (int)SpecialEffectType.Num; i++) {
					int nNumSub = 0;
					for (int j = 0; j < nNum; j++) {
						BattleTurnResultAction.ActionAddEffect.SpecialEffect effAdd = (BattleTurnResultAction.ActionAddEffect.SpecialEffect)specialEffectAddList[j];
						if ((int)effAdd.effect.effect == i) {
							nNumSub++;
						}
					}

					if (nNumSub > 0) {
						BattleTurnResultAction.ActionAddEffect newAdd = new BattleTurnResultAction.ActionAddEffect();
						newAdd.isEffect = isEffect;
						newAdd.specialEffect = new BattleTurnResultAction.ActionAddEffect.SpecialEffect[nNumSub];
					
						nNumSub = 0;
						for (int j = 0; j < nNum; j++) {
							BattleTurnResultAction.ActionAddEffect.SpecialEffect effAdd = (BattleTurnResultAction.ActionAddEffect.SpecialEffect)specialEffectAddList[j];
							if ((int)effAdd.effect.effect == i) {
								newAdd.specialEffect[nNumSub] = (BattleTurnResultAction.ActionAddEffect.SpecialEffect)specialEffectAddList[j];
								nNumSub++;
							}
						}
					
						BattleTurnResultAction.ActionRoot newAction = new BattleTurnResultAction.ActionRoot(BattleTurnResultAction.ActionRoot.Type.Normal);
						newAction.actions = new BattleTurnResultAction.Action[1];
						newAction.actions[0] = newAdd;

						// Only the seven listed types map to a visual through the conversion
						// table. Any other type, or a table ID of 0, gives the action no visual.
						if (isEffect == true) {
							int nEffectDataID = 0;
							switch ((SpecialEffectType)i) {
							case SpecialEffectType.SkillCantUse:
								nEffectDataID = ConstData.Instance.effectConversionTable[(int)ConstEffectCustomID.SpSkillCantUse].nEffectDataID;
								break;

							case SpecialEffectType.WeaponCantUse:
								nEffectDataID = ConstData.Instance.effectConversionTable[(int)ConstEffectCustomID.WeaponCantUse].nEffectDataID;
								break;

							case SpecialEffectType.CantMove:
								nEffectDataID = ConstData.Instance.effectConversionTable[(int)ConstEffectCustomID.CantWalk].nEffectDataID;
								break;

							case SpecialEffectType.Zombie:
								nEffectDataID = ConstData.Instance.effectConversionTable[(int)ConstEffectCustomID.Zombi].nEffectDataID;
								break;

							case SpecialEffectType.CantHeal:
								nEffectDataID = ConstData.Instance.effectConversionTable[(int)ConstEffectCustomID.CantHeal].nEffectDataID;
								break;

							case SpecialEffectType.Paralyse:
								nEffectDataID = ConstData.Instance.effectConversionTable[(int)ConstEffectCustomID.Birabira].nEffectDataID;
								break;
							case SpecialEffectType.Poison:
								nEffectDataID = ConstData.Instance.effectConversionTable[(int)ConstEffectCustomID.Poison].nEffectDataID;
								break;
							}
						
							if (nEffectDataID > 0) {
								newAction.effect = new EffectDispData(1, nEffectDataID);
							} else {
								newAction.effect = EffectDispData.Invalid;
							}
						} else {
							newAction.effect = EffectDispData.Invalid;
						}
						
						output.Add(newAction);
					}
				}
			}
		}
		
		// 特殊効果解除.
		if (specialEffectRemoveList != null) {
			int nNum = specialEffectRemoveList.Count;
			if (nNum > 0) {
				BattleTurnResultAction.ActionRemoveEffect newAdd = new BattleTurnResultAction.ActionRemoveEffect();
				newAdd.specialEffect = new BattleTurnResultAction.ActionRemoveEffect.SpecialEffect[nNum];

				for (int i = 0; i < nNum; i++ ) {
					newAdd.specialEffect[i] = (BattleTurnResultAction.ActionRemoveEffect.SpecialEffect)specialEffectRemoveList[i];
				}
				
				BattleTurnResultAction.ActionRoot newAction = new BattleTurnResultAction.ActionRoot(BattleTurnResultAction.ActionRoot.Type.Normal);
				newAction.actions = new BattleTurnResultAction.Action[1];
				newAction.actions[0] = newAdd;
				newAction.effect = EffectDispData.Invalid;
				
				output.Add(newAction);
			}
		}
	}
	
	private ConstSpecialEffect[] specialEffect;
	private BattlePlayerData[] playerData;
	private BattleEnemyData[] enemyData;
	private BattleActorData selfData, parentData;
	private ArrayList specialEffectAdd, specialEffectAddList, specialEffectRemoveList;
}
