/// <summary>
/// ダンジョン詳細の選択UI（ConstDungeonSub.nDetailUI）。これ以外の値は六角形のUI。
/// </summary>
public enum HomeDungeonSelectType
{
	/// <summary>
	/// 1 is nDetailUI's default in ConstDungeonSub; nothing else in the code gives the number.
	/// </summary>
	VerticalList	= 1,	// 縦並びのリスト
}
