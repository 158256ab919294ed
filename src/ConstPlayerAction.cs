/*
 * Holds one action record: its ActorActionType, how it picks enemy targets and an optional
 * friend-target id. RW loads these in a fixed column order that differs between binary and CSV.
 * Two getters resolve the friend target and the action type from ConstData.Instance tables and
 * cache what they find, and the is* methods forward to extension methods on actionID.
 */
using UnityEngine;

/// <summary>
/// 行動データ
/// </summary>
public class ConstPlayerAction : ConstBaseData
{
	// Public variables.

	/// <summary>
	/// アクションID
	/// </summary>
	public ActorActionType	actionID		{ get; set; }

	/// <summary>
	/// 行動パターン
	/// </summary>
	public PlayerActionTarget	targetEnemy		{ get; set; }

	/// <summary>
	/// 行動パターン対象パラメータ1
	/// </summary>
	public short				targetParam1	{ get; set; }

	/// <summary>
	/// 行動パターン対象パラメータ2
	/// </summary>
	public short				targetParam2	{ get; set; }

	/// <summary>
	/// 味方対象ID
	/// </summary>
	public int				targetFriendID	{ get; set; }		// 味方対象ID
	/// <summary>
	/// The cache is refreshed only when targetFriendID differs from the last ID looked up; both
	/// start at 0, so an unset ID yields null without a table read.
	/// </summary>
	private int __targetFriendID_bak;
	private ConstPlayerActionFriendTarget __targetFriend_bak;
	public ConstPlayerActionFriendTarget	targetFriend {
		get { if( targetFriendID != __targetFriendID_bak ){
				__targetFriendID_bak = targetFriendID;
				__targetFriend_bak = targetFriendID <= 0 ? null : ConstData.Instance.playerActionFriendTarget[ targetFriendID ];
			}
			return __targetFriend_bak;
		}
	}		// 味方対象
	public ConstEnemySkillTarget	skillTarget {
		get {
			return this.targetFriend == null ? null : this.targetFriend.target;
		}
	}		// 敵と同じ攻撃対象

	public string			explain			{ get; set; }		// 説明文

	/// <summary>
	/// 行動の種類
	/// </summary>
	private int __actionID_bak = -1;
	private ConstActionType __actionType_bak;
	public ConstActionType	actionType		{
		get {
			// The backup starts at -1, which no ushort can equal, so the first access always reads
			// the actionType table.
			if( (ushort)actionID != __actionID_bak ){
				__actionID_bak = (ushort)actionID;
				__actionType_bak = ConstData.Instance.actionType[ (ushort)actionID ];
			}
			return __actionType_bak;
		}
	}

	// Constructor.
	public ConstPlayerAction(){
		targetEnemy			= new PlayerActionTarget();
	}

	// Convert to binary/csv.
	protected override bool RW( DataRW data )
	{
		id					= (int)data.RW_MS ( (uint)id );
		// The name column goes through RW so the columns after it line up; its value is not kept.
		string strName		= string.Empty;
		strName				= data.RW(strName);
		actionID			= (ActorActionType)(ushort)data.RW_MS( (uint)(ushort)actionID );

		// Binary packs the enemy-target settings into one byte, while CSV puts the target count
		// before the two parameters and the target line after them.
		if( data.isBinary ){
			targetEnemy.SetByte( data.RW( (byte)targetEnemy ) );
			targetParam1		= data.RW_MS ( targetParam1 );
			targetParam2		= data.RW_MS ( targetParam2 );
		}
		else{
			targetEnemy.targetNum		= (PlayerActionTargetNum)data.RW( (byte)targetEnemy.targetNum );
			targetParam1		= data.RW_MS ( targetParam1 );
			targetParam2		= data.RW_MS ( targetParam2 );
			targetEnemy.__targetLine		= (PlayerActionTargetLine)data.RW( (byte)targetEnemy.__targetLine );
		}
		targetFriendID		= data.RW_MSU( targetFriendID );
		explain				= data.RW( explain );
		// explain is read and then cleared, so after RW it is empty whatever the data held.
		explain				= string.Empty;
		return true;
	}

	/// <summary>
	/// 通常攻撃の行動を取得する
	/// </summary>
	/// <returns>行動順</returns>
	public BattleActionOrder GetActionOrder()
	{
		// These methods all forward to extension methods on actionID, so their answers depend only
		// on the action id.
		return actionID.GetActionOrder();
	}
	/// <summary>
	/// 行動が攻撃かどうか
	/// </summary>
	/// <returns>The attack.</returns>
	public bool isAttack()
	{
		return actionID.isAttack();
	}
	public bool isMagicAttack()
	{
		return actionID.isMagicAttack();
	}
	public bool isHeal()
	{
		return actionID.isHeal();
	}
	public int actionIndex()
	{
		return actionID.GetActionIndex();
	}
	public bool isDeffence()
	{
		return actionID.isDeffence();
	}
	public bool isCover()
	{
		return actionID.isCover();
	}
	public bool isCharge()
	{
		return actionID.isCharge();
	}
	public bool isSupport()
	{
		return actionID.isSupport();
	}
	public bool isAttackSupport()
	{
		return actionID.isAttackSupport();
	}
	public bool isDeffenceSupport()
	{
		return actionID.isDeffenceSupport();
	}
	public bool isBothSupport()
	{
		return actionID.isBothSupport();
	}
	public bool isWeakening()
	{
		return actionID.isWeakening();
	}
	public bool isAttackWeakening()
	{
		return actionID.isAttackWeakening();
	}
	public bool isDeffenceWeakening()
	{
		return actionID.isDeffenceWeakening();
	}
	public bool isBothWeakening()
	{
		return actionID.isBothWeakening();
	}
	public bool isSummon()
	{
		return actionID.isSummon();
	}
	public bool isResurrect()
	{
		return actionID.isResurrect();
	}
}
