/// <summary>
/// 進捗と終了判定が欲しい時
/// </summary>
public interface ProgressInterface {
    /// <summary>
    /// The range of the returned value is not fixed here and is set by each implementer.
    /// </summary>
    float GetProgress();
    bool IsFinish();
}
