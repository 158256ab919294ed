/// <summary>
/// 戦闘評価ランク
/// </summary>
public enum BattleRank
{
	/// <summary>
	/// Ordered worst to best, so a smaller value is a worse result; the values are the stored
	/// evaluation (nResult 1 = E to 6 = S) and index the rank sprites.
	/// </summary>
	None	= 0,	// 未クリア
	E		= 1,
	D		= 2,
	C		= 3,
	B		= 4,
	A		= 5,
	S		= 6,
}
