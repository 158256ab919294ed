/*
 * Holds one enemy's battle state: its master-data id and level, line and horizon slot, HP, charge,
 * support and weakening percentages, pending action and cool-down turns, plus a tree of child
 * enemies linked back through parentEnemy. Static data, still image and race are looked up from
 * ConstData, or from the debug table for large ids, and cached against the id that produced them.
 * Stats are recomputed from level on every read and raised by passive effects gathered from
 * master, hidden, race, dungeon and added passives. Set builds the enemy and its children,
 * RWInside saves and loads the same fields in a fixed order, and CloneInside deep-copies the child
 * tree.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleEnemyData : BattleActorData
{
	/// <summary>
	/// Ids at or above this value select the debug enemy table at index id minus this value instead
	/// of the master table; e.g. id 10000003 reads debug entry 3.
	/// </summary>
	public const int nDebugID_Start = 10000000;

	/// <summary>
	/// Debug overrides: the image and colour ids win only when positive, while the HP bar offset
	/// wins whenever it is nonzero, so a negative offset also overrides.
	/// </summary>
	public int nDebugImageID;
	public int nDebugColorID;
	public int nDebugHPBarOffset;

	public BattleEnemyData()
	{
		Clear();
	}

	/// <summary>
	/// Last id looked up; it starts at 0, so an id of 0 returns null without any lookup.
	/// </summary>
	int __id_bak;
	ConstEnemyData __enemyData_bak;
	/// <summary>
	/// Recomputed only when id changes. Ids of zero or below give null, and debug ids missing from
	/// the debug table also give null, while ordinary ids index the master table directly.
	/// </summary>
	public ConstEnemyData enemyData
	{
		get
		{
			if(id!=__id_bak)
			{
				__id_bak = id;
				__enemyData_bak = (id<=0) ? null : ((id>=nDebugID_Start) ? (GameWorkData.Instance.debugEnemyStaticData.ContainsKey(id - nDebugID_Start) ? GameWorkData.Instance.debugEnemyStaticData[id - nDebugID_Start] : null) : ConstData.Instance.enemyStaticData[id]);
			}
			return __enemyData_bak;
		}
	}//static data

	public int id{ get; private set; }//master data id

	public int nStillDataID
	{
		get
		{
			return enemyData!=null ? (nDebugImageID <= 0 ? enemyData.nImageID : nDebugImageID) : 0;
		}
	}
	public int nHPBarOffset
	{
		get
		{
			return enemyData!=null ? (nDebugHPBarOffset == 0 ? enemyData.nHPBarOffset : nDebugHPBarOffset) : 0;
		}
	}
	public int nColorID
	{
		get
		{
			return enemyData!=null ? (nDebugColorID <= 0 ? enemyData.nColorID : nDebugColorID) : 0;
		}
	}

	public int nLevel { get; set; }//original or cunrrent level

	public int nMaxHP{get{ return GetMaxHP(); }}
	public int nAttack
	{
		get
		{
			return GetAttack();
		}
	}
	public int nSpeed
	{
		get
		{
			return GetSpeed();
		}
	}

	/// <summary>
	/// Small when no still is resolved.
	/// </summary>
	public EnemySize nSize{ get { return (still!=null) ? still.nSize : EnemySize.Small; } }

	/// <summary>
	/// Product of the master and still scales, with a missing source counting as 1; e.g. 1.5 and
	/// 0.8 give 1.2.
	/// </summary>
	public float fScale
	{
		get
		{
			float fScale = 1.0f;
			if(enemyData != null) fScale *= enemyData.fScale;
			if(still != null) fScale *= still.fScale;
			return fScale;
		}
	}

	/// <summary>
	/// Cache keyed on nStillDataID, so setting a debug image override switches the still on the
	/// next read.
	/// </summary>
	int __nStillDataID_bak;
	ConstEnemyStill __still_bak;
	public ConstEnemyStill still
	{
		get
		{
			if(nStillDataID != __nStillDataID_bak)
			{
				__nStillDataID_bak = nStillDataID;
				__still_bak = (nStillDataID <= 0) ? null : ConstData.Instance.enemyStill[nStillDataID];
			}
			return __still_bak;
		}
	}
	public int nStillID
	{
		get
		{
			return still != null ? still.nStillID : 0;
		}
	}
	
	/// <summary>
	/// A child reports its parent's race, recursively up to the root; only a root enemy uses its
	/// own still.
	/// </summary>
	public ConstEnemyRace race
	{
		get
		{
			return (parentEnemy == null) ? ((still != null) ? still.race : null) : parentEnemy.race;
		}
	}

	public int raceID{get{ return (race != null) ? race.id : 0; }}

	public EnemyLine nLineOrg { get; set; }
	public EnemyLine nLine { get; set; }
	/// <summary>
	/// Slot centre plus a temporary shift; e.g. slot 1 of 3 gives (1+0.5)/3 = 0.5 before the shift.
	/// </summary>
	public float fHorizon { get { return GetHorizon(__nHorizon, __nHorizonTotal) + __fHorizonShift; } }
	public int nHorizon { get { return __nHorizon; } }
	public int nHorizonTotal { get { return __nHorizonTotal; } }
	
	public int nHP { get; set; }
	public int nCharge { get; set; }
	/// <summary>
	/// Support and weakening values are percentages combined by their setters; 0 means none.
	/// </summary>
	public int nAttackSupport { get; set; }
	public int nDeffenceSupport { get; set; }
	public int nCover { get; set; }
	public int nAttackWeakening { get; set; }
	public int nDeffenceWeakening { get; set; }
	
	public BattleEnemyAction action { get; set; }
	/// <summary>
	/// Per-action cool-down counters, 16 entries after Clear.
	/// </summary>
	public int[] nCoolTurn { get; set; }

	/// <summary>
	/// Children are built from the master child list; passive owner, race and dungeon passive fall
	/// back to parentEnemy.
	/// </summary>
	public BattleEnemyData[] child { get; set; }
	public BattleEnemyData parentEnemy { get; set; }

	public bool isBoss { get; set; }
	
	public bool isAppear { get; set; }
	
	/// <summary>
	/// Writing and reading must visit fields in this exact order. Core fields go only into
	/// battle-initial or progress data, the cool-down array only into progress data, the action
	/// only into turn or progress data, and children always. The unsigned casts carry ints and
	/// enums through the uint form of RW_MS and back.
	/// </summary>
	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		SaveDataRWStatus status = param as SaveDataRWStatus;
		if(status.isBattleInitialData() || status.isBattleProgressData())
		{
			base.RWInside(data,param);
			id = (int)data.RW_MS((uint)id);
			nLevel = (int)data.RW_MS((uint)nLevel);
			
			nLineOrg = (EnemyLine)(int)data.RW_MS((uint)nLineOrg);
			nLine = (EnemyLine)(int)data.RW_MS((uint)nLine);
			
			__nHorizon = (int)data.RW_MS ((uint)__nHorizon);
			__nHorizonTotal = (int)data.RW_MS ((uint)__nHorizonTotal);

			nHP = data.RW_MS(nHP);
			if(status.isBattleProgressData()) data.RWArray_MS(nCoolTurn);
			nCharge = data.RW_MS(nCharge);
			nAttackSupport = data.RW_MS(nAttackSupport);
			nDeffenceSupport = data.RW_MS(nDeffenceSupport);
			nCover = data.RW_MS(nCover);
			nAttackWeakening = data.RW_MS(nAttackWeakening);
			nDeffenceWeakening = data.RW_MS(nDeffenceWeakening);
			isBoss = data.RW(isBoss);

			// The dungeon passive exists only in data whose battle version is 12 or higher, so
			// older data leaves the field unread.
			if(BattleData.Instance.nVersion >= 12)
				__nDungeonPassiveID = data.RW_MSU(__nDungeonPassiveID);
		}
		if(status.isBattleTurnData() || status.isBattleProgressData())
		{
			action.RW(data, null);
		}
		// Children are read and written recursively with the same param, so they follow the same
		// section rules.
		child = SavedBaseDataExtension.RW(child,data,param,-1,false,true);
		
		return this;
	}
	
	/// <summary>
	/// Resets identity, action, cool-downs, children, horizon shift and dungeon passive; HP and
	/// support values are left for Set to fill.
	/// </summary>
	public void Clear()
	{
		id = 0;
		action = new BattleEnemyAction();
		nCoolTurn = new int[16];
		nLevel = 0;
		child = null;
		parentEnemy = null;
		__fHorizonShift = 0f;
		isAppear = true;
		__nDungeonPassiveID = 0;

		useActionFlag = new bool[16];
		useActionFlag.Fill(false);
	}
	/// <summary>
	/// Releases children recursively and drops references; action and nCoolTurn are null
	/// afterwards, so Clear must run before the object is used again.
	/// </summary>
	public void Release()
	{
		if(child != null)
		{
			for(int i=0; i<child.Length; ++i)
			{
				if(child[i] != null)
				{
					child[i].Release();
					child[i] = null;
				}
			}
		}
		action = null;
		nCoolTurn = null;
		parentEnemy = null;
	}
	
	public override BattleActorData GetParent()
	{
		return parentEnemy;
	}

	/// <summary>
	/// Valid only with a positive level, a positive id and valid static data.
	/// </summary>
	public override bool isValid()
	{
		return !(nLevel <= 0 || id <= 0 || !enemyData.isValid());
	}
	
	public override string GetName()
	{
		return enemyData.name;
	}
	public override int GetLevel()
	{
		return nLevel;
	}

	/// <summary>
	/// Level HP from master data raised by IncreaseHP passives with half-up rounding: base 123 and
	/// 10% give 123 + (1230+50)/100 = 135. The read also lowers nHP to the new maximum, so any
	/// nMaxHP read can change current HP.
	/// </summary>
	public override int GetMaxHP()
	{
		if(enemyData == null) return 0;
		int nResult = enemyData.GetMaxHP(nLevel);
		int nUp = ConstPassiveSkill.GetTotalEffect(GetPassiveEffectList(PassiveSkillEffectID.IncreaseHP, null));
		nResult += (nResult * nUp + 50)/100;
		if(nHP > nResult) nHP = nResult;
		return nResult;
	}
	/// <summary>
	/// Same percent rounding with IncreaseAttack passives; isWeapon is not used here.
	/// </summary>
	public override int GetAttack(bool isWeapon = false)
	{
		if(enemyData == null) return 0;
		int nResult = enemyData.GetAttack(nLevel);
		int nUp = ConstPassiveSkill.GetTotalEffect(GetPassiveEffectList(PassiveSkillEffectID.IncreaseAttack, null));
		nResult += (nResult * nUp + 50)/100;
		return nResult;
	}
	/// <summary>
	/// Raw level speed without passives; GetBattleSpeed applies IncreaseSpeed on top with the same
	/// rounding.
	/// </summary>
	public override int GetSpeed()
	{
		if(enemyData == null) return 0;
		return enemyData.GetSpeed(nLevel);
	}
	public int GetBattleSpeed()
	{
		if(enemyData == null) return 0;
		int nResult = enemyData.GetSpeed(nLevel);
		int nUp = ConstPassiveSkill.GetTotalEffect(GetPassiveEffectList(PassiveSkillEffectID.IncreaseSpeed, null));
		nResult += (nResult * nUp + 50)/100;
		return nResult;
	}
	public override int GetHP()
	{
		return nHP;
	}
	public override void SetHPDirect(int n)
	{
		nHP = n;
	}
	public override int GetCharge()
	{
		return nCharge;
	}
	public override void SetCharge(int n)
	{
		nCharge = n;
	}
	public override int GetAttackSupport()
	{
		return nAttackSupport;
	}
	public override void SetAttackSupport(int n)
	{
		// Stacks multiplicatively: 20 then 50 gives 120*150/100-100 = 80. From zero the formula
		// would also give n, so the zero branch just stores n directly.
		nAttackSupport = nAttackSupport == 0 ? n : (nAttackSupport +100)*(n+100)/100 -100;
	}
	public override int GetDeffenceSupport()
	{
		return nDeffenceSupport;
	}
	public override void SetDeffenceSupport(int n)
	{
		// Stacks as combined reductions: 20 then 50 gives 100-80*50/100 = 60.
		nDeffenceSupport = nDeffenceSupport == 0 ? n : 100 - (100-nDeffenceSupport)*(100-n)/100;
	}
	public override int GetCover()
	{
		return nCover;
	}
	public override void SetCover(int n)
	{
		nCover = n;
	}
	public override int GetAttackWeakening()
	{
		return nAttackWeakening;
	}
	public override void SetAttackWeakening(int n)
	{
		// Combined the same way as defence support.
		nAttackWeakening = nAttackWeakening == 0 ? n : 100 - (100-nAttackWeakening)*(100-n)/100;
	}
	public override int GetDeffenceWeakening()
	{
		return nDeffenceWeakening;
	}
	public override void SetDeffenceWeakening(int n)
	{
		// Combined the same way as attack support.
		nDeffenceWeakening = nDeffenceWeakening == 0 ? n : (nDeffenceWeakening +100)*(n+100)/100 -100;
	}
	public override bool IsUseWeapon()
	{
		return false;
	}
	public override void SetUseWeapon(bool b)
	{
	}
	
	/// <summary>
	/// Random roll per passive skill id, kept so repeated effect queries give the same result until
	/// ClearPassiveRands.
	/// </summary>
	Dictionary<int, int>	passiveEffectRands	= new Dictionary<int, int>();
	public void ClearPassiveRands()
	{
		passiveEffectRands.Clear();
	}
	/// <summary>
	/// Yields effects of the requested id from each listed passive whose hit condition holds, using
	/// the parent as owner for child enemies.
	/// </summary>
	public override System.Collections.IEnumerable GetPassiveEffectList(PassiveSkillEffectID effectID, BattleActorData targetActor = null, bool bSpecialEffect = true)
	{
		foreach(ConstPassiveSkill skill in GetPassiveSkillList(bSpecialEffect))
		{
			if(skill != null && skill.IsContainEffect(effectID))
			{
				if(skill.IsHitCondition (GetPlayerList(), GetEnemyList(), this, (parentEnemy == null) ? this : parentEnemy, targetActor))
				{
					int randVal = -1;
					// Effects visible on screen always use roll 0; other skills roll once through
					// btlRandNoLog(100) and reuse that roll afterwards.
					if(ConstPassiveSkill.IsConstDisplayEffect(effectID))
					{
						randVal = 0;//目で見てわかるやつは0
					}
					else if(passiveEffectRands.ContainsKey(skill.id))
					{
						randVal = passiveEffectRands[skill.id];
					}
					else
					{
						randVal = GameMath.btlRandNoLog(100);
						passiveEffectRands.Add(skill.id, randVal);
					}
					float fValueScale = 1.0f;
					// The dungeon passive weakens by 10% per consumed item: 5 items give scale
					// 0.5, so a parameter of 30 becomes 15. At 10 or more the scale reaches zero
					// and its effects are dropped, except effects with nID 112, which always pass
					// unscaled.
					if(skill.id == nDungeonPassiveID)//ダンジョン内パッシブ
					{
						if( GameData.Instance.battleResultData.nDungeonPassiveConsumable > 0)
						{
							fValueScale =  1.0f-(GameData.Instance.battleResultData.nDungeonPassiveConsumable * 0.1f);
						}
					}
					foreach(ConstPassiveSkill.Effect effect in skill.GetEffectList(GetPlayerList(), GetEnemyList(), this, (parentEnemy == null) ? this : parentEnemy, targetActor, effectID, randVal))
					{
						if(fValueScale == 1.0f || effect.nID== 112)// fValueScale==0.0fだったら止まる
							yield return effect;
						else if(fValueScale > 0.0f)
						{
							int Param = (int)(effect.nParam*fValueScale);
							yield return new ConstPassiveSkill.Effect(effect.nID,Param);
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Order: 8 master passives, 4 hidden, 8 race passives (none for an enemy without a race), the
	/// dungeon passive, then passives added by special effects. Null entries may be yielded, so
	/// callers check for null.
	/// </summary>
	public override System.Collections.IEnumerable GetPassiveSkillList(bool bSpecialEffect = true)
	{
		for(int nPassive=0; nPassive<8; ++nPassive) yield return enemyData.passive(nPassive);
		for(int nPassive=0; nPassive<4; ++nPassive) yield return enemyData.passiveHidden(nPassive);
		for(int nPassive=0; nPassive<8; ++nPassive)
		{
			if(race == null) break;
			yield return race.passive(nPassive);
		}
		if(nDungeonPassiveID > 0)
			yield return ConstData.Instance.passiveSkill[nDungeonPassiveID];

		//Add Passive
		if(bSpecialEffect)
		{
			// Added only when bSpecialEffect is true; ids of zero or below are skipped.
			if(isExistSpecialEffect(BattleActorData.SpecialEffect.AddPassive))
			{
				foreach(int id in GetSpecialEffectParam2All(BattleActorData.SpecialEffect.AddPassive))
				{
					if(id > 0)
					{
						yield return ConstData.Instance.passiveSkill[id];
					}
				}
			}
		}

	}
	public override int GetRaceID()
	{
		return raceID;
	}

	/// <summary>
	/// Order matters: id and level are set before nHP reads nMaxHP. Supports are reset to zero, and
	/// each master child is built with the same level, line, horizon and actor id as a non-boss
	/// linked back to this enemy.
	/// </summary>
	public void Set(int nID, int _nLevel = 1, EnemyLine line = EnemyLine.Front, int nHorizon = 0, int nHorTotal = 1, int nActorID = 0, bool bBoss = false)
	{
		this.id = nID;
		this.nLevel = _nLevel;
		this.nHP = nMaxHP;
		this.nLine = line;
		nLineOrg = line;
		SetHorizion(nHorizon,nHorTotal);
		nCharge = 0;
		nAttackSupport = 0;
		nDeffenceSupport = 0;
		nCover = 0;
		nAttackWeakening = 0;
		nDeffenceWeakening = 0;

		actorID.isPlayer = false;
		actorID.nActorID = nActorID;
		isBoss = bBoss;

		if(isBoss)
		{
			// A super boss with stored HP starts at that HP; otherwise recorded damage is
			// subtracted, never leaving less than 1 HP.
			if(GameWorkData.Instance.dataCoopEventBattle.bSuperBoss && GameWorkData.Instance.dataCoopEventBattle.nBossHp>0)
			{
				this.nHP = GameWorkData.Instance.dataCoopEventBattle.nBossHp;
			}
			else if(GameWorkData.Instance.dataCoopEventBattle.nDamage > 0)
			{
				nHP-=GameWorkData.Instance.dataCoopEventBattle.nDamage;
				if(nHP<=0) nHP = 1; 
			}
		}


		if(enemyData.nChildList != null && enemyData.nChildList.Length > 0)
		{
			child = new BattleEnemyData[enemyData.nChildList.Length];
			for(int i=0; i<enemyData.nChildList.Length; ++i)
			{
				BattleEnemyData data = new BattleEnemyData();
				data.Set(enemyData.nChildList[i], _nLevel, line, nHorizon, nHorTotal, nActorID);
				data.parentEnemy = this;
				child[i] = data;
			}
		}
		
		ClearTurnFlag();
	}
	/// <summary>
	/// Changes the species in place: children are rebuilt from the new master data using the
	/// current level, line, slot and actor id, and cool-downs are zeroed, while level and nHP are
	/// not recomputed.
	/// </summary>
	public void Reset(int nID)
	{
		this.id = nID;
		child = null;
		if(enemyData.nChildList != null && enemyData.nChildList.Length > 0)
		{
			child = new BattleEnemyData[enemyData.nChildList.Length];
			for(int i=0; i<enemyData.nChildList.Length; ++i)
			{
				BattleEnemyData data = new BattleEnemyData();
				data.Set(enemyData.nChildList[i], this.nLevel, this.nLine, this.__nHorizon, this.__nHorizonTotal, this.actorID.nActorID);
				data.parentEnemy = this;
				child[i] = data;
			}
		}
		for(int i=0; i<nCoolTurn.Length; ++i)
		{
			nCoolTurn[i] = 0;
		}
	}
	public void InitBeforeTurn()
	{
	}
	/// <summary>
	/// Only positive supports, cover and weakenings end with the turn; negative values remain.
	/// </summary>
	public void InitFinishTurn()
	{
		//まあ減っていくけどターン終了時にとりあえずは0

		if(nAttackSupport>0) nAttackSupport = 0;
		if(nDeffenceSupport>0) nDeffenceSupport = 0;
		if(nCover>0) nCover = 0;
		if(nAttackWeakening>0) nAttackWeakening = 0;
		if(nDeffenceWeakening>0) nDeffenceWeakening = 0;
	}
	/// <summary>
	/// Positive charge is dropped at stage clear; negative charge stays.
	/// </summary>
	public void InitStageClear()
	{
		if(nCharge > 0) nCharge = 0;


	}
	
	/// <summary>
	/// Clears this action and, recursively, every child's action.
	/// </summary>
	public void ResetAction()
	{
		action.Reset();
		if(child != null)
		{
			for(int i=0; i<child.Length; ++i)
			{
				child[i].ResetAction();
			}
		}
	}
	/// <summary>
	/// Depth first: assigns at most one new action per call and returns true when it does, so
	/// callers repeat until false. An actor gets an action only when its current one is invalid and
	/// only while the given parent is living; each enemy passes itself as parent to its children.
	/// </summary>
	public bool UpdateSkillAction(BattlePlayerData[] battlePlayerData, BattleEnemyData[] battleEnemyData, BattleEnemyData parent = null)
	{
		if(parent == null) parent = this;
		
		if(parent.isLiving)
		{
			if(action.isValid() == false)
			{
				BattleActorData[] targets;
				EnemyAlgoOne algoResult;
				algoResult = enemyData.algo.Get(battlePlayerData, battleEnemyData, this, parent, true, out targets);
				if(algoResult.isValid())
				{
					action.SetAction(parent, algoResult);

					return true;
				}
			}
			if(child != null)
			{
				for(int i=0; i<child.Length; ++i)
				{
					if(child[i].UpdateSkillAction(battlePlayerData, battleEnemyData, this))
						return true;
				}
			}
		}
		return false;
	}



	/// <summary>
	/// Splits into the first empty array slot: the clone's actor id becomes the slot index and both
	/// halves get HP*rate/100, at least 1; e.g. 500 HP at 50 gives 250 each. With no empty slot it
	/// returns null and nDataIndex stays -1.
	/// </summary>
	public BattleEnemyData Schizogenesis(BattleEnemyData[] enemyData, int nHPRate, out int nDataIndex)
	{
		nDataIndex = -1;
		for(int i=0; i<enemyData.Length; ++i)
		{
			if(enemyData[i] == null)
			{
				enemyData[i] = this.Clone() as BattleEnemyData;

				int nHP = (this.GetHP() * nHPRate)/100;
				if(nHP < 1) nHP = 1;
				this.SetHP(nHP);
				enemyData[i].SetHP(nHP);
				enemyData[i].actorID.nActorID = i;
				nDataIndex = i;
				return enemyData[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Width of one slot; 0.5 when there is at most one slot.
	/// </summary>
	public float GetHorizonWidth()
	{
		return (nHorizonTotal > 1) ? 1.0f/(float)nHorizonTotal : 0.5f;
	}
	public static float GetHorizon(int nIndex, int nTotal)
	{
		return (nTotal > 0) ? ((float)nIndex+0.5f)/(float)nTotal : 0.5f;
	}
	/// <summary>
	/// Setting the slot also cancels any temporary shift.
	/// </summary>
	public void SetHorizion(int nIndex, int nTotal)
	{
		__nHorizon = nIndex;
		__fHorizonShift = 0.0f;
		__nHorizonTotal = nTotal;
	}
	/// <summary>
	/// The shift is given in slot widths: 1 with three slots moves the position by 1/3.
	/// </summary>
	public void SetHorizonTempShift(float f)
	{
		__fHorizonShift = f * GetHorizonWidth();
	}
	/// <summary>
	/// True when this enemy or a direct child holds a valid action whose skill reports a display
	/// position.
	/// </summary>
	public bool IsSkillUse()
	{
		if(action != null && action.isValid())
		{
			if(action.skill.isDispPos()) return true;
		}
		if(child != null)
		{
			for(int i=0; i<child.Length; ++i)
			{
				if(child[i].action.isValid())
				{
					if(child[i].action.skill.isDispPos()) return true;
				}
			}
		}
		return false;
	}
	int	__nHorizon;
	int __nHorizonTotal;

	float	__fHorizonShift;

	int		__nDungeonPassiveID;	//ダンジョン補正パッシブ

	/// <summary>
	/// The getter fills the id from master data on first use and, while still zero, defers to the
	/// parent. The setter keeps the HP ratio across the max HP change, e.g. 50 of 100 becomes 60
	/// when max HP rises to 120, rounded half up, and hands the id to a parent that has none.
	/// </summary>
	public int nDungeonPassiveID
	{
		get
		{
			if(__nDungeonPassiveID == 0 && enemyData != null && enemyData.nDungeonPassiveID > 0)
			{
				__nDungeonPassiveID = enemyData.nDungeonPassiveID;
			}
			if(__nDungeonPassiveID == 0 && parentEnemy != null)
			{
				return parentEnemy.nDungeonPassiveID;
			}
			return __nDungeonPassiveID;
		}
		set
		{
			if(__nDungeonPassiveID != value)
			{
				float fCurrentRate = (float)this.nHP/(float)this.nMaxHP;
				__nDungeonPassiveID = value;
				if(parentEnemy != null && parentEnemy.nDungeonPassiveID == 0)
				{
					parentEnemy.nDungeonPassiveID = value;
				}
				this.nHP = Mathf.FloorToInt(fCurrentRate * (float)this.nMaxHP + 0.5f);
			}
		}
	}
	/// <summary>
	/// Copies cool-down counters index by index, zero-filling entries the source lacks, then
	/// recurses into children paired by index where both exist.
	/// </summary>
	public void CopyCoolTime(BattleEnemyData src)
	{
		for(int i=0; i<nCoolTurn.Length; ++i)
		{
			if(i < src.nCoolTurn.Length)
			{
				nCoolTurn[i] = src.nCoolTurn[i];
			}
			else
			{
				nCoolTurn[i] = 0;
			}
		}
		if(child != null && src.child != null)
		{
			for(int i=0; i<child.Length; ++i)
			{
				if(i < src.child.Length && child[i] != null && src.child[i] != null)
				{
					child[i].CopyCoolTime(src.child[i]);
				}
			}
		}
	}
	/// <summary>
	/// MemberwiseClone shares references, so action, cool-downs and the child tree are copied here
	/// and each cloned child is relinked to the clone; other reference fields such as
	/// passiveEffectRands stay shared with the source.
	/// </summary>
	protected override object CloneInside()
	{
		BattleEnemyData ret = base.MemberwiseClone() as BattleEnemyData;
		
		if(this.action != null) ret.action = this.action.Clone() as BattleEnemyAction;
		
		if(this.nCoolTurn != null)
		{
			ret.nCoolTurn = new int[this.nCoolTurn.Length];
			for(int i=0; i<this.nCoolTurn.Length; ++i)
			{
				ret.nCoolTurn[i] = this.nCoolTurn[i];
			}
		}
		
		if(this.child != null)
		{
			ret.child = new BattleEnemyData[this.child.Length];
			for(int i=0; i<this.child.Length; ++i)
			{
				ret.child[i] = this.child[i].CloneInside() as BattleEnemyData;
				ret.child[i].parentEnemy = ret;
			}
		}
		
		return ret;
	}

	public Color cSpriteColorOverride
	{
		get
		{
			// Only the first ChangeSpriteColor effect is used. From the lowest digits up, its
			// parameter holds one digit of alpha (0-9), then two each of blue, green and red
			// (0-99); e.g. 9950509 gives red 99, green 50, blue 50, alpha 9, about (1, 0.505,
			// 0.505, 1). White when there is no effect.
			foreach(ConstPassiveSkill.Effect effect in GetPassiveEffectList(PassiveSkillEffectID.ChangeSpriteColor, this))
			{
				int value = effect.nParam;
				int a = value%10;
				value /= 10;
				int b = value%100;
				value /= 100;
				int g = value%100;
				value /= 100;
				int r = value%100;
				value /= 100;
				return new Color(Mathf.Min(r/99.0f,1.0f), Mathf.Min(g/99.0f,1.0f), Mathf.Min(b/99.0f,1.0f), Mathf.Min(a/9.0f,1.0f));
			}
			return Color.white;
		}
	}
	/// <summary>
	/// Taken from the same first effect as the colour, as the integer quotient of its parameter by
	/// 100000000; 1 when there is no effect.
	/// </summary>
	public float fSpriteBrightnessOverride
	{
		get
		{
			foreach(ConstPassiveSkill.Effect effect in GetPassiveEffectList(PassiveSkillEffectID.ChangeSpriteColor, this))
			{
				return effect.nParam/100000000;
			}
			return 1.0f;
		}
	}
	/// <summary>
	/// Same first effect, as the integer quotient of its parameter by 10000000; 1 when there is no
	/// effect.
	/// </summary>
	public float fSpriteChromaOverride
	{
		get
		{
			foreach(ConstPassiveSkill.Effect effect in GetPassiveEffectList(PassiveSkillEffectID.ChangeSpriteColor, this))
			{
				return effect.nParam/10000000;
			}
			return 1.0f;
		}
	}
}
