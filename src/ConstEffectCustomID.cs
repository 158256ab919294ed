/// <summary>
/// エフェクト変換テーブルのID(特殊状態)
/// </summary>
public enum ConstEffectCustomID
{
	/// <summary>
	/// Rows of EffectConversionTable: 1 is the paralysis effect and 13 the poison damage. Rows 2 to
	/// 12 serve the battle's fixed effects, and 14 to 18 the other states, in state order.
	/// </summary>
	Birabira		= 1,	// 麻痺
	Poison			= 13,	// 毒
	SpSkillCantUse	= 14,	// スキル使用不能
	WeaponCantUse	= 15,	// 武器使用不能
	CantWalk		= 16,	// 行動不能
	Zombi			= 17,	// ゾンビ化
	CantHeal		= 18,	// 回復不能
}
