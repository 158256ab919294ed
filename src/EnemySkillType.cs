/// <summary>
/// エネミースキルの種類
/// </summary>
public enum EnemySkillType
{
	/// <summary>
	/// Invalid is -1 so that zero stays a valid kind, Normal.
	/// </summary>
	Invalid			= -1,	// 不正値
	Normal			= 0,
	StrongAttack	= 1,
	SpecialSkill	= 2,
}
