/*
 * Stores one enemy action pattern: a condition ID, a priority, a draw weight and an action ID,
 * which RW reads in that order. The IDs resolve through ConstData.Instance tables on each access,
 * with 0 or below meaning none. isConditionTrue treats a missing condition as met, and INVALID,
 * built with action 0, is what EnemyAlgo returns when nothing is chosen.
 */
using System.Diagnostics;

public struct EnemyAlgoOne : ConstStructInterface
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _conditionID;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _priority;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _actionID;
	public ushort rate;

	public EnemyAlgoOne(int id)
	{
		// Assigning default first satisfies the struct's definite-assignment rule, so the property
		// setters can run inside the constructor.
		this = default(EnemyAlgoOne);
		this.conditionID = 0;
		this.priority = 0;
		this.rate = RATE_MAX;
		this.actionID = id;
	}

	private int conditionID
	{
		get
		{
			return _conditionID;
		}
		set
		{
			_conditionID = value;
		}
	}
	public ConstBattleCondition condition
	{
		get {
			return conditionID <= 0
				 ? null
				 : ConstData.Instance.battleCondition[conditionID];
		}
	}

	public int priority
	{
		get
		{
			return _priority;
		}
		set
		{
			_priority = value;
		}
	}

	public int actionID
	{
		get
		{
			return _actionID;
		}
		set
		{
			_actionID = value;
		}
	}
	public ConstEnemySkill skill
	{
		get {
			return actionID <= 0
				 ? null
				 : ConstData.Instance.enemySkillData[actionID];
		}
		set
		{
			if (value != null) {
				actionID = value.id;
			} else {
				actionID = 0;
			}
		}
	}

	public bool isPhysical
	{
		get {
			return IsPhysicalAttack();
		}
	}

	public bool isMagic
	{
		get {
			return IsMagicAttack();
		}
	}
	
	/// <summary>
	/// Only the two IDs are reset; priority and rate keep their values.
	/// </summary>
	public void Clear()
	{
		conditionID = 0;
		actionID = 0;
	}
	
	private bool IsPhysicalAttack()
	{
		return false;
	}
	
	private bool IsMagicAttack()
	{
		return false;
	}
	
	/// <summary>
	/// skill is null when actionID is 0 or below, so call this only on a valid pattern.
	/// </summary>
	public PlayerLine GetAttackLine()
	{
		return skill.GetLine();
	}
	
	public PlayerColumn GetAttackColumn(float horizon)
	{
		return skill.GetColumn(horizon);
	}

	/**
	 * 	条件に合致するかをチェック
	 * 	@param playerData	in		BattlePlayerDataのArray
	 * 	@param enemyData	in		BattleEnemyDataのArray
	 * 	@param selfData		in		自分のデータ
	 * 	@param parentData	in		親がいる場合のデータ
	 **/
	public bool isConditionTrue(
		BattlePlayerData[]	playerData,
		BattleEnemyData[]	enemyData,
		BattleEnemyData		selfData,
		BattleEnemyData		parentData,
		out BattleActorData[] targetList,
		int conditionRand = -1)
	{
		if (!isValid()) {
			targetList = null;
			return false;
		}
		//指定が無ければ成立しているモノとして扱う
		if (condition == null) {
			targetList = null;
			return true;
		}

		return condition.isConditionTrue(
						playerData,
						enemyData,
						selfData,
						parentData,
						null,
						out targetList,
						conditionRand);
	}

	/**
	 * 有効な状態か
	 * @return
	 */
	public bool isValid()
	{
		return (actionID > 0);
	}

	public bool RW( DataRW data )
	{
		conditionID	= (int)data.RW_MS( (uint)conditionID );
		priority	= (int)data.RW_MS( (uint)priority );
		rate		= data.RW_MS( rate );
		// actionID is cast through ushort, so only IDs up to 65535 round-trip.
		actionID	= data.RW_MS( (ushort)actionID );
        return true;
    }

	public static EnemyAlgoOne INVALID = new EnemyAlgoOne( 0 );		//ターゲット条件が満たされなかった時のデフォルト

	public const int RATE_MAX = 10000;
}
