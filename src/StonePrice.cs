/// <summary>
/// 石の消費数
/// </summary>
public static class StonePrice
{
	public const int Continue			= 5;
	/// <summary>
	/// A zero price is kept as a constant, so callers read it like any other stone cost.
	/// </summary>
	public const int RemoveSponsorA		= 0;
	public const int RemoveSponsorB		= 3;
	public const int RecoverEnergy		= 5;
	public const int DailyDungeonRetry	= 3;
}

public static class VideoAdsDef
{
	public const int ConsumableId		= 99999;
}
