/// <summary>
/// 登用
/// </summary>
public static class Gacha
{
	/// <summary>
	/// 職業の階級（PlayerData.nJobRank）。1 から始まり 6 が最上位。
	/// </summary>
	public enum EGrade
	{
		Common			= 1,
		MasterN			= 2,
		Master			= 3,
		LowLeader		= 4,
		Leader			= 5,
		LeaderPremium	= 6,
	}
}
