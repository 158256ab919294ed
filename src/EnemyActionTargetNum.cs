/// <summary>
/// 対象人数
/// </summary>
public enum EnemyActionTargetNum : ushort
{
    /// <summary>
    /// Values are set explicitly, so a stored number keeps its meaning if members are reordered.
    /// </summary>
    None = 0, ///< 動作説明：指定なし
    Single = 1, ///< 動作説明：単体
    HorizonLine = 2, ///< 動作説明：横一列
    VerticalLine = 3, ///< 動作説明：縦一列
    Near4 = 4, ///< 動作説明：周囲四方
    All = 5, ///< 動作説明：全員
}
