/*
 * Sorts ActorActionType values into groups for battle: attack (four normal and four magic
 * variants), heal (four variants), defence, and a support group that also holds cover, charge,
 * buffs, debuffs, summon and resurrect. GetActionOrder builds on the group predicates to pick a
 * BattleActionOrder. GetActionIndex turns a numbered variant into a zero-based slot. Each
 * predicate is a pure switch or equality test, so they can be called in any order.
 */
using UnityEngine;

public static class ActorActionTypeExtension
{
	/// <summary>
	/// The three groups share no value, so the first test that matches decides. Deffence, and any
	/// value outside the lists below, yields BattleActionOrder.None.
	/// </summary>
	public static BattleActionOrder GetActionOrder(this ActorActionType actionID)
	{
		if(actionID.isAttack()){
			return BattleActionOrder.Attack;
		}
		if(actionID.isHeal()){
			return BattleActionOrder.Heal;
		}
		if(actionID.isSupportActoin()){
			return BattleActionOrder.Support;
		}
 		return BattleActionOrder.None;
	}
	public static bool isAttack(this ActorActionType actionID)
	{
		switch(actionID){
		case ActorActionType.NormalAttack:
		case ActorActionType.NormalAttack2:
		case ActorActionType.NormalAttack3:
		case ActorActionType.NormalAttack4:
		case ActorActionType.MagicAttack:
		case ActorActionType.MagicAttack2:
		case ActorActionType.MagicAttack3:
		case ActorActionType.MagicAttack4:
			return true;
		}
		return false;
	}
	/// <summary>
	/// A subset of isAttack that holds only the four magic variants.
	/// </summary>
	public static bool isMagicAttack(this ActorActionType actionID)
	{
		switch(actionID){
		case ActorActionType.MagicAttack:
		case ActorActionType.MagicAttack2:
		case ActorActionType.MagicAttack3:
		case ActorActionType.MagicAttack4:
			return true;
		}
		return false;
	}

	/// <summary>
	/// Maps a numbered variant to a slot: the unnumbered form is 0, variant 2 is 1, variant 3 is 2
	/// and variant 4 is 3, for normal attack, magic attack and heal alike. Any other value, such as
	/// Cover, also returns 0, so a result of 0 alone does not show that the action has slots.
	/// </summary>
	public static int GetActionIndex(this ActorActionType actionID)
	{
		switch(actionID){
		case ActorActionType.NormalAttack:
		case ActorActionType.MagicAttack:
		case ActorActionType.Heal:
			return 0;
		case ActorActionType.NormalAttack2:
		case ActorActionType.MagicAttack2:
		case ActorActionType.Heal2:
			return 1;
		case ActorActionType.NormalAttack3:
		case ActorActionType.MagicAttack3:
		case ActorActionType.Heal3:
			return 2;
		case ActorActionType.NormalAttack4:
		case ActorActionType.MagicAttack4:
		case ActorActionType.Heal4:
			return 3;
		}
		return 0;
	}

	public static bool isHeal(this ActorActionType actionID)
	{
		switch(actionID){
		case ActorActionType.Heal:
		case ActorActionType.Heal2:
		case ActorActionType.Heal3:
		case ActorActionType.Heal4:
			return true;
		}
		return false;
	}
	public static bool isDeffence(this ActorActionType actionID)
	{
		if(actionID == ActorActionType.Deffence){
			return true;
		}
		return false;
	}
	/// <summary>
	/// Wider than isSupport: besides the three buffs it covers Cover, Charge, the three weakenings,
	/// Summon and Resurrect. This wide set is what GetActionOrder treats as Support.
	/// </summary>
	public static bool isSupportActoin(this ActorActionType actionID)
	{
		switch (actionID) {
		case ActorActionType.Cover:
		case ActorActionType.Charge:
		case ActorActionType.AttackSupport:
		case ActorActionType.DeffenceSupport:
		case ActorActionType.BothSupport:
		case ActorActionType.AttackWeakening:
		case ActorActionType.DeffenceWeakening:
		case ActorActionType.BothWeakening:
		case ActorActionType.Summon:
		case ActorActionType.Resurrect:
		return true;
		}
		return false;
	}
	public static bool isSummon(this ActorActionType actionID)
	{
		if(actionID == ActorActionType.Summon){
			return true;
		}
		return false;
	}
	public static bool isResurrect(this ActorActionType actionID)
	{
		if(actionID == ActorActionType.Resurrect){
			return true;
		}
		return false;
	}
	public static bool isCover(this ActorActionType actionID)
	{
		if(actionID == ActorActionType.Cover){
			return true;
		}
		return false;
	}
	public static bool isCharge(this ActorActionType actionID)
	{
		if(actionID == ActorActionType.Charge){
			return true;
		}
		return false;
	}
	/// <summary>
	/// Holds only the three buff kinds; isSupportActoin covers the full support group.
	/// </summary>
	public static bool isSupport(this ActorActionType actionID)
	{
		switch(actionID){
		case ActorActionType.AttackSupport:
		case ActorActionType.DeffenceSupport:
		case ActorActionType.BothSupport:
			return true;
		}
		return false;
	}
	public static bool isAttackSupport(this ActorActionType actionID)
	{
		if(actionID == ActorActionType.AttackSupport){
			return true;
		}
		return false;
	}
	public static bool isDeffenceSupport(this ActorActionType actionID)
	{
		if(actionID == ActorActionType.DeffenceSupport){
			return true;
		}
		return false;
	}
	public static bool isBothSupport(this ActorActionType actionID)
	{
		if(actionID == ActorActionType.BothSupport){
			return true;
		}
		return false;
	}
	/// <summary>
	/// The three debuff kinds, each of which isSupportActoin also counts.
	/// </summary>
	public static bool isWeakening(this ActorActionType actionID)
	{
		switch(actionID){
		case ActorActionType.AttackWeakening:
		case ActorActionType.DeffenceWeakening:
		case ActorActionType.BothWeakening:
			return true;
		}
		return false;
	}
	public static bool isAttackWeakening(this ActorActionType actionID)
	{
		if(actionID == ActorActionType.AttackWeakening){
			return true;
		}
		return false;
	}
	public static bool isDeffenceWeakening(this ActorActionType actionID)
	{
		if(actionID == ActorActionType.DeffenceWeakening){
			return true;
		}
		return false;
	}
	public static bool isBothWeakening(this ActorActionType actionID)
	{
		if(actionID == ActorActionType.BothWeakening){
			return true;
		}
		return false;
	}
}
