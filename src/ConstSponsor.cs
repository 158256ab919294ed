/// <summary>
/// サポート（スポンサー）の種類。SelfData の配列の添字で、サーバーの sa1～sa6 / sl1～sl4 の順。
/// </summary>
public static class ConstSponsor
{
	// サポート有効（anSponsorActive, aSponsorActiveSetDate）
	public enum Type
	{
		DOUBLE_GOLD	= 0,
		DOUBLE_EXP	= 1,
		DOUBLE_DROP	= 2,
		SILVER_BOX	= 3,
		GOLD_BOX	= 4,
		BRONZE_BOX	= 5,
	}

	// サポート制限（anSponsorLimited, aSponsorLimitedSetDate）
	public enum Limit
	{
		DOUBLE_GOLD	= 0,
		DOUBLE_EVAL	= 1,
		DOUBLE_DROP	= 2,
		CALL_FRIEND	= 3,
	}
}

/// <summary>
/// 編成上限拡張の種類。SelfData.arCostLimitExpire の添字で、サーバーの ce1～ce4 の順。
/// </summary>
public static class ConstCostExpand
{
	public enum Type
	{
		QUEST_1			= 0,
		QUEST_2			= 1,
		SINGLE_BATTLE	= 2,
		INFINITY_WALL	= 3,
	}
}

/// <summary>
/// サポート枠拡張の種類。SelfData.arSponsorLimitExpire の添字で、サーバーの se1～se3 の順。
/// </summary>
public static class ConstSponsorExpand
{
	public enum Type
	{
		NORMAL_DUNGEON	= 0,
		BOSS_BATTLE		= 1,
		RANK_BATTLE		= 2,
	}
}
