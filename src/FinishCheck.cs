/// <summary>
/// 終了判定が欲しい時
/// </summary>
interface FinishCheck {
    /// <summary>
    /// Read-only flag; implementers decide when work counts as done.
    /// </summary>
    bool isFinish { get; }
}
