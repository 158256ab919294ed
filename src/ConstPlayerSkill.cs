/*
 * Holds a skill's four action slots and chooses which of them fire in battle. GetAction tests slot
 * conditions in priority groups set by conditionGroup, using one shared random roll and the static
 * isHitConditionWork buffer. It then builds the firing actions, each with an ActionAddInfo
 * carrying rate, condition, targets, charge flag and special effects, and merges weapon and
 * passive effects into free effect slots. RW resolves special effect ids through
 * ConstData.Instance.specialEffect, so that table must be loaded first, and copies the front type
 * into unset middle and back types.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//----------------------------------------
// プレイヤー技データ
//----------------------------------------
public class ConstPlayerSkill : ConstBaseData
{
	public const int NUM_ACTION = 4;					// アクションの数

	public struct SkillAction
	{
		public const int NUM_SPECIALEFFECT = 4;	// 最大数

		public int							nConditionID;		// アクション発動条件ID
		public int							nActionID;			// アクションID
		public int							nRate;				// アクションの発動率

		public int[]						specialEffectID;	// 特殊設定エフェクトのID
		public ConstSpecialEffect[]			specialEffect;		// 特殊設定エフェクト
	}

	private EffectDispData					__effect;			// エフェクト情報

	/// <summary>
	/// Slots whose index is below this count get isChargeContinue; for example, 2 flags slots 0 and
	/// 1.
	/// </summary>
	public int								chargeContinue;		// チャージ継続行動数
	public ConditionGroup					conditionGroup;		// 使用する行動条件グループ

	public ConstPlayerSkill()
	{
		name			= string.Empty;
		nameStillID		= 0;
		explain			= string.Empty;
		skillAction		= new SkillAction[NUM_ACTION];
		for( int i = 0; i < NUM_ACTION; i++ ){
			skillAction[i].specialEffect = new ConstSpecialEffect[ SkillAction.NUM_SPECIALEFFECT ];
			for( int j = 0; j < SkillAction.NUM_SPECIALEFFECT; j++ ){
				skillAction[i].nConditionID = 0;
				skillAction[i].specialEffect[j] = ConstSpecialEffect.NULL;
			}
		}
		rubi			= string.Empty;
		chargeContinue	= 0;
	}

	public string						name				{ get; set; }		// 名称
	public int							nameStillID			{ get; set; }		// 名称吹き出しID

	public string						explain				{ get; set; }		// 説明文
	public EffectDispData				effect {
		get { return __effect; }		// エフェクト情報
		set { __effect = value; }
	}

	public SkillAction[]				skillAction			{ get; set; }		// スキルアクション
	public string						rubi				{ get; set; }		// 演出ルビ

	/// <summary>
	/// Takes the type from slot 0's action, so slot 0 must reference an existing playerAction
	/// entry.
	/// </summary>
	public ConstActionType				actionType			{ get { return ConstData.Instance.playerAction[ skillAction[0].nActionID ].actionType; } }			// スキルの種類

	//----------------------------------------
	// 行動条件回収用
	//----------------------------------------

	// 行動条件グループID
	public enum ConditionGroup {
		All			// 1234
		,Group_1_234// 1-234
		,Group_123_4// 123-4
		,Group_12_34// 12-34
		,Group_12_3_4// 12-3-4
		,Group_1_23_4// 1-23-4
		,Group_1_2_34// 1-2-34
		,Group_1_2_3_4// 1-2-3-4
	}

	/// <summary>
	/// All instances share this buffer; GetAction refills it with true at its start and reads it
	/// within the same call.
	/// </summary>
	private static bool[] isHitConditionWork = new bool[NUM_ACTION];		// 条件判定用ワーク

	// アクション番号から行動条件グループ内の順位を取得する
	private int GetConditionGroupID( int nIndex )
	{
		// Ranks a slot within its group, where a lower rank is an earlier group. Example for
		// Group_12_3_4: slots 0 and 1 give 0, slot 2 gives 1 and slot 3 gives 2. Ranks never
		// decrease as the index grows, which GetAction's in-order scan depends on.
		switch( conditionGroup )
		{
		case ConditionGroup.All:			return 0;
		case ConditionGroup.Group_1_234:	return nIndex == 0 ? 0 : 1;
		case ConditionGroup.Group_123_4:	return nIndex < 3 ? 0 : 1;
		case ConditionGroup.Group_12_34:	return nIndex < 2 ? 0 : 1;
		case ConditionGroup.Group_12_3_4:	return nIndex < 2 ? 0 : ( nIndex == 2 ? 1 : 2 );
		case ConditionGroup.Group_1_23_4:	return nIndex == 0 ? 0 : ( nIndex < 3 ? 1 : 2 );
		case ConditionGroup.Group_1_2_34:	return nIndex < 2 ? nIndex : 2;
		case ConditionGroup.Group_1_2_3_4:	return nIndex;
		}
		return 0;
	}

	public class ActionAddInfo
	{
		public ConstSpecialEffect[] specialEffect;		// スキルのアクション情報についている特殊設定
		/// <summary>
		/// Turns a percentage into a fraction, so nRate 75 gives 0.75; the float constructors go
		/// the other way and round 0.333 to 33.
		/// </summary>
		public float fRate { get{ return (float)nRate * 0.01f; } }	// スキルのアクションが発生する確率
		public int nRate = 100;
		public bool isChargeContinue;
		public ConstBattleCondition condition;
		public BattleActorData[] targetList;
		public int nConditionID;
		public int nConditionRand = -1;

		public ActionAddInfo(){}
		public ActionAddInfo( float _fRate ){
			nRate = Mathf.RoundToInt( _fRate * 100 );
		}
		public ActionAddInfo( float _fRate, ConstSpecialEffect[] eff ){
			nRate = Mathf.RoundToInt( _fRate * 100 );
			specialEffect = eff;
		}

		/// <summary>
		/// Re-runs the stored condition with the saved roll and refreshes targetList. It returns
		/// true when there is no condition id, no table entry, or no player or enemy data.
		/// </summary>
		public bool RecalcCondition( BattlePlayerData[] playerData = null, BattleEnemyData[] enemyData = null, BattlePlayerData selfData = null ){
			if( this.nConditionID > 0 && playerData != null && enemyData != null ){
				// 条件分岐による行動判定
				ConstBattleCondition condition = ConstData.Instance.battleCondition[ this.nConditionID ];
				if( condition != null ){
					return condition.isConditionTrue( playerData, enemyData, selfData, selfData, null, out targetList, this.nConditionRand );
				}
			}
			return true;
		}
	}

	//----------------------------------------
	//----------------------------------------

	/// <summary>
	/// その時に発生する行動を取得する
	/// </summary>
	/// <returns>発生する行動</returns>
	/// <param name='addInfo'>アクションを実行する時に追加される特殊効果なので、アクションを実行するバトル部分で調べてください</param>
	/// <param name='playerData'>プレイヤーの情報（NULLはAI戦闘でしか使わないので直接対戦では不要）.
	/// playerDataが必要なコンディションがある時に必要</param>
	/// <param name='enemyData'>エネミーの情報（NULLはAI戦闘でしか使わないので直接対戦では不要）.
	/// enemyDataが必要なコンディションがある時に必要</param>
	/// <param name='selfData'>攻撃した本人のデータ</param>
	/// <param name='weaponData'>武器攻撃の情報</param>
	/// <param name='nWeaponCombo'>武器攻撃のコンボ</param>
	public ConstPlayerAction[] GetAction( out ActionAddInfo[] addInfo, BattlePlayerData[] playerData = null, BattleEnemyData[] enemyData = null, BattlePlayerData selfData = null, EquipItemData.Weapon weaponData = null, int nWeaponCombo = 0 )
	{
		addInfo = null;
		int nHitNum = 0;

		// 行動条件初期化
		ValueExtension.Fill( isHitConditionWork, true );

		BattleActorData[][] targetList = new BattleActorData[NUM_ACTION][];
		// Starts above every rank, so no slot is held back before the first hit.
		int maxCondition = NUM_ACTION;

		// One roll serves every condition in this call, and each ActionAddInfo stores it so
		// RecalcCondition can reuse it.
		int nConditionRand = GameMath.btlRandNoLog ( 100 );	// 条件判定用ランダム

		// 条件判定
		for( int n = 0; n < NUM_ACTION; n++ )
		{
			if( skillAction[n].nActionID > 0 && ConstData.Instance.playerAction[ skillAction[n].nActionID ] != null )
			{
				int conditionGroup = GetConditionGroupID( n );
				// A hit makes its rank the ceiling: slots in later groups are excluded, while
				// slots in the same group are still tested. With Group_1_234, a hit on slot 0
				// excludes slots 1 to 3; a miss lets each of them be tested, and every hit fires.
				if( maxCondition < conditionGroup )
				{
					// より上ランクの条件判定があるので、判定スルー
					isHitConditionWork[n] = false;
				}
				else
				{
					// A slot with no condition id, or a call without both player and enemy data,
					// keeps the true from the fill and counts as a hit.
					if( skillAction[n].nConditionID > 0 && playerData != null && enemyData != null ){
						// 条件分岐による行動判定
						ConstBattleCondition condition = ConstData.Instance.battleCondition[ skillAction[n].nConditionID ];
						if( condition != null ){
							// 行動条件コンディション
							isHitConditionWork[n] = condition.isConditionTrue( playerData, enemyData, selfData, selfData, null, out targetList[n], nConditionRand );

							// 何もしないをスキップの有無
							if( selfData != null && selfData.useActionFlag != null && n < selfData.useActionFlag.Length ){
								selfData.useActionFlag[n] = isHitConditionWork[n];
							}
						}
					}
				}
				if( isHitConditionWork[n] ){
					maxCondition = conditionGroup;
					nHitNum++;
				}
			}
		}

		// When nothing hits, the method returns null and leaves addInfo null.
		if( nHitNum == 0 ) return null;

		ConstPlayerAction[] action = new ConstPlayerAction[ nHitNum ];
		addInfo = new ActionAddInfo[ nHitNum ];
		nHitNum = 0;

		// 武器特殊効果の追加発動を判定する
		List<ConstSpecialEffect> addSpEffectList = new List<ConstSpecialEffect>();

		// 武器に設定されている特殊効果を発動させる
		if( weaponData != null ){
			if( weaponData.weaponSpecialEffect != null ){
				addSpEffectList.Add( weaponData.weaponSpecialEffect.specialEffect );
			}

			// 戦闘武将の共通のパッシブ
			if( selfData != null ){
				foreach( ConstPassiveSkill.Effect passiveEffect in selfData.GetPassiveEffectList( PassiveSkillEffectID.AddWeaponSpecialEffect ) ){
					if( passiveEffect.nParam > 0 && passiveEffect.nParam < ConstData.Instance.specialEffect.Length ){
						ConstSpecialEffect specialEffect = ConstData.Instance.specialEffect[ passiveEffect.nParam ];
						if( specialEffect != null ){
							addSpEffectList.Add( specialEffect );
						}
					}
				}
			}
		}

		// アクションを実行して、追加効果を取得する
		for( int n = 0; n < NUM_ACTION; n++ )
		{
			// This must use the same test as the first pass, or the arrays sized from nHitNum would
			// overrun or leave null entries.
			if( skillAction[n].nActionID > 0 && ConstData.Instance.playerAction[ skillAction[n].nActionID ] != null && isHitConditionWork[n] )
			{
				action[nHitNum] = ConstData.Instance.playerAction[ skillAction[n].nActionID ];
				addInfo[nHitNum] = new ActionAddInfo();
				addInfo[nHitNum].nConditionID = skillAction[n].nConditionID;
				addInfo[nHitNum].nConditionRand = nConditionRand;
				addInfo[nHitNum].nRate = skillAction[n].nRate;
				addInfo[nHitNum].isChargeContinue = this.chargeContinue > n;

				// 特殊効果を取得する
				if( addSpEffectList.Count > 0 ){

					// 既存の特殊効果を設定
					ConstSpecialEffect[] specialEffect = new ConstSpecialEffect[ skillAction[n].specialEffect.Length ];
					// Additions go into this new array, so skillAction's own array is left as it
					// is.
					OtherExtension.CopyArray<ConstSpecialEffect>( specialEffect, skillAction[n].specialEffect );

					// 特殊効果を取得して、空いている特殊効果枠に設定
					int nNullNum = 0;
					// Added effects are written in order from the first free slot onward. Used
					// slots that sit between the free ones are skipped.
					int nNullStart = specialEffect.Length;		// 一番最初の空きindex
					for( int i = 0; i < specialEffect.Length; i++ ){
						if( specialEffect[i] == ConstSpecialEffect.NULL ){
							if( nNullNum++ == 0 ){
								nNullStart = i;
							}
						}
					}

					// Grows the array by the shortfall. The new tail slots are null, and the fill
					// loop treats them as free, like NULL. Example: A, NULL, B, NULL with three
					// additions gives two free slots and nNullStart 1, the array grows to 5, and
					// the additions land in 1, 3 and 4, skipping B.
					if( nNullNum < addSpEffectList.Count ){
						// 空きよりも追加する数の方が多いので、拡張する
						ConstSpecialEffect[] effect = new ConstSpecialEffect[ specialEffect.Length + ( addSpEffectList.Count - nNullNum ) ];
						Array.Copy( specialEffect, effect, specialEffect.Length );
						specialEffect = effect;
					}

					// 追加する特殊効果の情報をコピーする
					foreach( ConstSpecialEffect addEffect in addSpEffectList ){
						ConstSpecialEffect effect = addEffect;
						// 連撃ダメージの場合は、連撃数をセットする
						if( effect.effect == SpecialEffectType.WeaponComboDamageUp ){
							// The combo count goes on a copy, so the shared master effect is
							// left unchanged.
							effect = new ConstSpecialEffect( addEffect );
							effect.param2 = nWeaponCombo;
						}

						while( specialEffect[nNullStart] != null && specialEffect[nNullStart] != ConstSpecialEffect.NULL ) nNullStart++;
						specialEffect[nNullStart++] = effect;
					}

					// 特殊効果を設定
					addInfo[nHitNum].specialEffect = specialEffect;

					// Clearing the list means the extras attach only to the first firing slot;
					// later slots take the else branch.
					addSpEffectList.Clear();
				}
				else
				{
					// Without additions the slot's own array is handed out by reference.
					addInfo[nHitNum].specialEffect = skillAction[n].specialEffect;
				}
				// condition is null for slots without a condition id, and targetList is whatever
				// the first pass filled, which is null when no condition ran.
				addInfo[nHitNum].condition = skillAction[n].nConditionID <= 0 ? null : ConstData.Instance.battleCondition[ skillAction[n].nConditionID ];
				addInfo[nHitNum].targetList = targetList[n];
				nHitNum++;
			}
		}

		// チャージ継続数によるチャージ行動の終了判定
		// 攻撃行動があったら、チャージ行動をなしにする
		if( this.chargeContinue < NUM_ACTION ){
			for( int n = nHitNum - 1; n >= 0; n-- ){
				if( action[n].isAttack() ){
					addInfo[ n ].isChargeContinue = false;
					break;
				}
			}
		}

		return action;
	}

	/// <summary>
	/// 行動の種類取得（通常攻撃の情報に更新）
	/// </summary>
	/// <returns>行動の種類</returns>
	public PlayerSkillType GetSkillType( PlayerLine line )
	{
		switch( line )
		{
		case PlayerLine.Front:	return frontType;
		case PlayerLine.Middle:	return middleType;
		case PlayerLine.Back:	return backType;
		}
		// Any other line falls back to frontType.
		return frontType;
	}

	public PlayerSkillType frontType	{ get; set; }		// 前衛での行動の種類
	public PlayerSkillType middleType	{ get; set; }		// 中衛での行動の種類
	public PlayerSkillType backType		{ get; set; }		// 後衛での行動の種類

	/// <summary>
	/// 通常攻撃の行動を取得する
	/// </summary>
	/// <param name='line'>前衛・中衛・後衛</param>
	/// <returns>行動順</returns>
	public BattleActionOrder GetActionOrder( PlayerLine line ){
		switch( GetSkillType( line ) ){
		case PlayerSkillType.Attack:
			return BattleActionOrder.Attack;
		case PlayerSkillType.Heal:
			return BattleActionOrder.Heal;
		case PlayerSkillType.Support:
		// Charge shares the Support order.
		case PlayerSkillType.Charge:
			return BattleActionOrder.Support;
		default:
			return BattleActionOrder.None;
		}
	}

	// Convert to binary/csv.
	protected override bool RW( DataRW data )
	{
		id					= (int)data.RW_MS ( (uint)id );
		name				= data.RW( name );
		nameStillID			= data.RW_MSU( nameStillID );
		explain				= data.RW( explain );

		frontType			= (PlayerSkillType)data.RW_MS ( (uint)frontType );

		__effect.RW( data );

		for( int i = 0; i < NUM_ACTION; i++ ){
			// Slot 0's condition id is read later, after the special effect ids, at its own place
			// in the stream.
			if( i > 0 ) skillAction[i].nConditionID = data.RW_MSU( skillAction[i].nConditionID );		// 行動条件

			skillAction[i].nActionID = data.RW_MSU( skillAction[i].nActionID );
			skillAction[i].nRate		= data.RW_MS ( skillAction[i].nRate );

			// バイナリデータの場合は、先頭に文字列から変えた特殊設定が保存されているので、それをスキップする
			if( data.isBinary ){
				data.RW_MS ( (uint)skillAction[i].specialEffect[0].effect );
				data.RW_MSU( skillAction[i].specialEffect[0].param1 );
				data.RW_MSU( skillAction[i].specialEffect[0].param2 );
				data.RW_MSU( skillAction[i].specialEffect[0].param3 );
				data.RW_MSU( skillAction[i].specialEffect[0].param4 );
			}
		}
		rubi				= data.RW( rubi );
		chargeContinue		= data.RW_MSU( chargeContinue );
		for( int i = 0; i < NUM_ACTION; i++ ){
			for( int j = 0; j < SkillAction.NUM_SPECIALEFFECT; j++ ){
				// Each id resolves through the specialEffect table, and 0 or a negative id becomes
				// ConstSpecialEffect.NULL, which GetAction counts as a free slot.
				int spEffectID = data.RW_MSU( skillAction[i].specialEffect[j].id );
				skillAction[i].specialEffect[j] = spEffectID <= 0 ? ConstSpecialEffect.NULL : ConstData.Instance.specialEffect[ spEffectID ];
			}
		}

		skillAction[0].nConditionID	= data.RW_MSU( skillAction[0].nConditionID );		// スキルの条件

		conditionGroup				= (ConditionGroup)data.RW_MS ( (uint)conditionGroup );	// 使用する行動条件グループ

		middleType		= (PlayerSkillType)data.RW_MS ( (uint)middleType );
		if( middleType == PlayerSkillType.None ) middleType = frontType;	// 通常指定の場合は前衛と同じ

		backType		= (PlayerSkillType)data.RW_MS ( (uint)backType );
		if( backType == PlayerSkillType.None ) backType = frontType;		// 通常指定の場合は前衛と同じ

		return true;
	}
}
