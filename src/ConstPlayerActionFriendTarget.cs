/// <summary>
/// Describes where a player action aims. PlayerActionTarget packs a target-count kind and a line
/// into one byte and translates the line into the enemy-side and party-side enumerations.
/// ConstPlayerActionFriendTarget is a data record that links to an enemy skill target by ID and
/// carries a special-target mode.
/// </summary>
public static class PlayerActionTargetNum_Extension
{
	public static bool IsConditionTarget(this PlayerActionTargetNum target)
	{
		switch(target){
		case PlayerActionTargetNum.Line_Condition:
		case PlayerActionTargetNum.All_Condition:
			return true;
		}
		return false;
	}
}

public class PlayerActionTarget
{
	public PlayerActionTarget()
	{
		targetNum = PlayerActionTargetNum.None;
		__targetLine = PlayerActionTargetLine.None;
	}
	//ターゲット関連
	public PlayerActionTargetNum targetNum
	{
		get;
		set;
	}
	public PlayerActionTargetLine __targetLine
	{
		get;
		set;
	}
	/// <summary>
	/// The All line maps to EnemyLine.Num; None and unlisted lines give Invalid.
	/// </summary>
	public EnemyLine enemyLine
	{
		get{
			switch(__targetLine){
			case PlayerActionTargetLine.Front:
				return EnemyLine.Front;
			case PlayerActionTargetLine.Middle:
				return EnemyLine.Middle;
			case PlayerActionTargetLine.Back:
				return EnemyLine.Back;
			case PlayerActionTargetLine.All:
				return EnemyLine.Num;
			}
			return EnemyLine.Invalid;
		}
	}
	/// <summary>
	/// On the party side the Middle line becomes Side.
	/// </summary>
	public PlayerActionTargetParty targetParty
	{
		get{
			switch(__targetLine){
			case PlayerActionTargetLine.Front:
				return PlayerActionTargetParty.Front;
			case PlayerActionTargetLine.Middle:
				return PlayerActionTargetParty.Side;
			case PlayerActionTargetLine.Back:
				return PlayerActionTargetParty.Back;
			case PlayerActionTargetLine.All:
				return PlayerActionTargetParty.All;
			}
			return PlayerActionTargetParty.None;
		}
	}
	public void SetByte(byte data)
	{
		targetNum = (PlayerActionTargetNum)(byte)(0xf & data);
		__targetLine = (PlayerActionTargetLine)(byte)((((uint)data) >> 4) & 0xf);
	}
	public static explicit operator byte ( PlayerActionTarget p )
	{
		return (byte)((byte)p.targetNum | (byte)((byte)p.__targetLine<<4));
	}
}
// プレイヤースキルの対象ランダム用のクラス
public class ConstPlayerActionFriendTarget : ConstBaseData
{
	public enum SpecialTarget{
		None,
		Condition,
		ConditionWithLinkPos,
		ConditionWithLinkNum,
		Reserved_1,
		Reserved_2,
		Reserved_3,
		Reserved_4,
		Reserved_5,
		Reserved_6,
		Reserved_7,
		Reserved_8
	}

	private int nEnemySkillTargetID;
	private int __nEnemySkillTargetID_bak;
	private ConstEnemySkillTarget __target_bak;
	public SpecialTarget specialTarget;
	/// <summary>
	/// Caches the looked-up target until the ID changes. IDs of zero or below give null without a
	/// lookup.
	/// </summary>
	public ConstEnemySkillTarget target
	{
		get{
			if(nEnemySkillTargetID != __nEnemySkillTargetID_bak){
				__nEnemySkillTargetID_bak = nEnemySkillTargetID;
				__target_bak = (nEnemySkillTargetID<=0) ? null : ConstData.Instance.enemySkillTarget[nEnemySkillTargetID];
			}
			return __target_bak;
		}
	}
	protected override bool RW (DataRW data)
	{
		id = data.RW_MSU(id);

		nEnemySkillTargetID = data.RW_MSU(nEnemySkillTargetID);
		specialTarget = (SpecialTarget)data.RW_MS( (uint)specialTarget );
		return true;
	}
}
