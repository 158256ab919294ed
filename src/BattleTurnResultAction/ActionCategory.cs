/*
 * Enumeration of five broad action categories, with None at zero.
 */
namespace BattleTurnResultAction
{
	public enum ActionCategory
	{
		None = 0,
		Others,
		Attack,
		Heal,
		Support,
	}
}
