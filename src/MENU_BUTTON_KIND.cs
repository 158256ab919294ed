/// <summary>
/// メニューボタンの種類（MenuButton.kind）。NORMAL と DEBUG だけがメニューに並ぶ。
/// </summary>
public enum MENU_BUTTON_KIND
{
	NORMAL		= 0,
	DEBUG		= 1,
	DEBUG2		= 2,	// デバッグ画面用
	BETA_DEBUG	= 3,	// ver.1.0.0 用のデバッグメニュー
}

/// <summary>
/// BetaDebug の処理の種類（MenuButton.debug_work_value。-1 は指定なしなので使わない）
/// </summary>
public enum BetaDebug_Mode
{
	CharaDelete	= 0,	// ユーザーデータ削除
	NextDay		= 1,	// １日進める
}
