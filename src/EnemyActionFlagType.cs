/// <summary>
/// 発動フラグ(ビット)判定がいらない場合<br>
/// ビットフラグは拡張次第で増えていくので設定時は複数指定で使用して調整すること。<br>
/// </summary>
public enum EnemyActionFlagType : byte
{
	None	= 0,			///< 動作説明：指定なし

	/// <summary>
	/// Each flag is its own bit, so several can be combined; the byte base type leaves room for
	/// eight flags.
	/// </summary>
	MaxHPRate = 1 << 0,		///< 動作説明：最大HP割合
	Stun	= 1 << 1,		///< 動作説明：気絶
}
