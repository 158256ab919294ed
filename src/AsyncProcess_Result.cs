/// <summary>
/// AsyncProcessの処理結果
/// </summary>
public enum AsyncProcess_Result
{
	None = 0,		// 未開始
	Processing,		// 処理中
	Success,		// 成功
	Failer,			// 失敗
}
