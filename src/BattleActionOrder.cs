/// <summary>
/// 行動順
/// </summary>
public enum BattleActionOrder
{
	/// <summary>
	/// The value is the speed band (times nAddSpeedUnit): a higher band acts first. Attackers share
	/// band 1 with the enemies.
	/// </summary>
	None	= 0,
	Attack	= 1,	// 攻撃
	Heal	= 2,	// 回復
	Support	= 3,	// 支援
}
