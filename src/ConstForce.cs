/// <summary>
/// 力の試練
/// </summary>
public static class ConstForce
{
	/// <summary>
	/// Routes are numbered 1 to nROUTE_NUM; a sub dungeon blocks at most the other
	/// nROUTE_NUM - 1 routes (ConstDungeonSub.anForceRouteBlock).
	/// </summary>
	public const int nROUTE_NUM = 8;
}
