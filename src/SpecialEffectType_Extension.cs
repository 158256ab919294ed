/// <summary>
/// Extension methods that translate a SpecialEffectType into its battle-actor SpecialEffect
/// counterpart and group those counterparts as beneficial effects or abnormal conditions. Conv is
/// the bridge between the two enums, and the remaining predicates classify a single value.
/// </summary>
public static class SpecialEffectType_Extension
{
	/// <summary>
	/// Several names differ between the enums (AttackDebuff maps to AttackDeBuff, and
	/// AddIncreaseRaceDamage maps to IncreaseRaceDamage), so a new SpecialEffectType needs its own
	/// case here.
	/// </summary>
	public static BattleActorData.SpecialEffect Conv(this SpecialEffectType e)
	{
		switch (e)
		{
			case SpecialEffectType.Poison:      return BattleActorData.SpecialEffect.Poison;
			case SpecialEffectType.AttackBuff:  return BattleActorData.SpecialEffect.AttackBuff;
			case SpecialEffectType.AttackDebuff:        return BattleActorData.SpecialEffect.AttackDeBuff;
			case SpecialEffectType.DiffenceBuff:        return BattleActorData.SpecialEffect.DiffenceBuff;
			case SpecialEffectType.DiffenceDebuff:      return BattleActorData.SpecialEffect.DiffenceDeBuff;
			case SpecialEffectType.SpeedBuff:   return BattleActorData.SpecialEffect.SpeedBuff;
			case SpecialEffectType.SpeedDebuff: return BattleActorData.SpecialEffect.SpeedDeBuff;
			case SpecialEffectType.SkillCantUse: return BattleActorData.SpecialEffect.SkillCantUse;
			case SpecialEffectType.WeaponCantUse: return BattleActorData.SpecialEffect.WeaponCantUse;
            case SpecialEffectType.Paralyse:    return BattleActorData.SpecialEffect.Paralyse;
			case SpecialEffectType.CantMove:    return BattleActorData.SpecialEffect.CantMove;
			case SpecialEffectType.AddEffectRegist: return BattleActorData.SpecialEffect.AddEffectRegist;
			case SpecialEffectType.AddEffectRegistDown: return BattleActorData.SpecialEffect.AddEffectRegistDown;
			case SpecialEffectType.AddIncreaseRaceDamage: return BattleActorData.SpecialEffect.IncreaseRaceDamage;
			case SpecialEffectType.AddDecreaseRaceDamage: return BattleActorData.SpecialEffect.DecreaseRaceDamage;
			case SpecialEffectType.AddIncreaseRaceDiffence: return BattleActorData.SpecialEffect.IncreaseRaceDiffence;
			case SpecialEffectType.AddDecreaseRaceDiffence: return BattleActorData.SpecialEffect.DecreaseRaceDiffence;
			case SpecialEffectType.ChargeBuff: return BattleActorData.SpecialEffect.ChargeBuff;
			case SpecialEffectType.AddHealOnAttack: return BattleActorData.SpecialEffect.HealOnAttack;
			case SpecialEffectType.AddPhysicalDamageHeal: return BattleActorData.SpecialEffect.PhysicalDamageHeal;
			case SpecialEffectType.AddMagicDamageHeal: return BattleActorData.SpecialEffect.MagicDamageHeal;
			case SpecialEffectType.AddAbsoluteDeffence: return BattleActorData.SpecialEffect.AbsoluteDeffence;
			case SpecialEffectType.IncreaseWeaponGauge: return BattleActorData.SpecialEffect.IncreaseWeaponGauge;
			case SpecialEffectType.Zombie: return BattleActorData.SpecialEffect.Zombie;
			case SpecialEffectType.AddIncreasePassiveDamage: return BattleActorData.SpecialEffect.IncreasePassiveDamage;
			case SpecialEffectType.CantHeal: return BattleActorData.SpecialEffect.CantHeal;
			case SpecialEffectType.AddPassive: return BattleActorData.SpecialEffect.AddPassive;
			case SpecialEffectType.AbnormalCondition: return BattleActorData.SpecialEffect.AbnormalCondition;
		}

		// Any type without a case, including one added later, converts to None.
		return BattleActorData.SpecialEffect.None;
	}

	/// <summary>
	/// Lists the effects counted as beneficial; debuffs, resist-down, None and any unlisted value
	/// return false.
	/// </summary>
	public static bool IsPlusEffect(this BattleActorData.SpecialEffect e)
	{
		switch (e)
		{
			case BattleActorData.SpecialEffect.AttackBuff:
			case BattleActorData.SpecialEffect.DiffenceBuff:
			case BattleActorData.SpecialEffect.SpeedBuff:
			case BattleActorData.SpecialEffect.AddEffectRegist:
			case BattleActorData.SpecialEffect.IncreaseRaceDamage:
			case BattleActorData.SpecialEffect.IncreaseRaceDiffence:
			case BattleActorData.SpecialEffect.ChargeBuff:
			case BattleActorData.SpecialEffect.HealOnAttack:
			case BattleActorData.SpecialEffect.PhysicalDamageHeal:
			case BattleActorData.SpecialEffect.MagicDamageHeal:
			case BattleActorData.SpecialEffect.AbsoluteDeffence:
			case BattleActorData.SpecialEffect.IncreaseWeaponGauge:
			case BattleActorData.SpecialEffect.IncreasePassiveDamage:
			case BattleActorData.SpecialEffect.AddPassive:
				return true;
		}
		return false;
	}

    /// <summary>
    /// Works on the SpecialEffectType side, before Conv.
    /// </summary>
    public static bool isParalysis(this SpecialEffectType e)
    {
        return e == SpecialEffectType.Paralyse;
    }

	/// <summary>
	/// Lists the effects that restrict or harm the actor, such as poison, paralysis and movement,
	/// skill, weapon or healing locks; any other value returns false.
	/// </summary>
	public static bool IsAbnormalCondition(this BattleActorData.SpecialEffect e)
	{
		switch (e)
		{
			case BattleActorData.SpecialEffect.SkillCantUse:
			case BattleActorData.SpecialEffect.WeaponCantUse:
			case BattleActorData.SpecialEffect.CantMove:
			case BattleActorData.SpecialEffect.Paralyse:
			case BattleActorData.SpecialEffect.Poison:
			case BattleActorData.SpecialEffect.Zombie:
			case BattleActorData.SpecialEffect.CantHeal:
				return true;
		}
		return false;
	}
}
