/// <summary>
/// Lists the kinds of action an actor can take, stored as a 16-bit unsigned value; None is 0, the
/// default, and codes run without gaps through 23.
/// </summary>
public enum ActorActionType : ushort 
{
	None 			= 0,
	NormalAttack	= 1,
	MagicAttack		= 2,
	Deffence		= 3,
	Cover			= 4,
	Heal			= 5,
	Charge 			= 6,
	AttackSupport	= 7,
	DeffenceSupport = 8,
	BothSupport		= 9,
	AttackWeakening = 10,
	DeffenceWeakening = 11,
	BothWeakening = 12,
	NormalAttack2 = 13,
	NormalAttack3 = 14,
	NormalAttack4 = 15,
	MagicAttack2  = 16,
	MagicAttack3  = 17,
	MagicAttack4  = 18,
	Heal2 = 19,
	Heal3 = 20,
	Heal4 = 21,
	Summon = 22,
	Resurrect = 23,
}
