/// <summary>
/// Classifies enemy skill types: StrongAttack and SpecialSkill count as isDispPos, and only
/// SpecialSkill counts as isSpecialEffect.
/// </summary>
public static class EnemySkillTypeExtension
{
	public static bool isDispPos(this EnemySkillType type)
	{
		switch ( type ) {
		case EnemySkillType.StrongAttack:
		case EnemySkillType.SpecialSkill: {
			return true;
		}
		}
		return false;
	}

	public static bool isSpecialEffect(this EnemySkillType type)
	{
		switch ( type ) {
		case EnemySkillType.SpecialSkill: {
			return true;
		}
		}
		return false;
	}
}
