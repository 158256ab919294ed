/*
 * Enumeration of the action kinds a battle turn result can carry, with None at zero.
 */
namespace BattleTurnResultAction
{
	public enum ActionType
	{
		None = 0,
		Root,
		Miss,
		Attack,
		Heal,
		Charge,
		AttackSupport,
		DeffenceSupport,
		BothSupport,
		Cover,
		AttackWeakening,
		DeffenceWeakening,
		BothWeakening,
		Paralysis,
		ForceDestroy,
		Resurrect,
		Schizogenesis,
		Summon,
		ForceHeal,
		WeaponLink,
		AddEffect,
		RemoveEffect,
		ForceMove,
		Script,
		Change,
		DestroySkill,
		SummonPlayer,
		ResurrectPlayer,
		RemainReduction,
		/// <summary>
		/// Num follows the last real value, so it equals their count, 29.
		/// </summary>
		Num
	}
}
