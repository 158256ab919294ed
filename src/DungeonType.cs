/// <summary>
/// ダンジョンの種類(通常、エキストラ、ラスト)
/// </summary>
public enum DungeonType
{
	/// <summary>
	/// Read from the dungeon tables as a number.
	/// </summary>
	Normal	= 0,	// 通常
	Extra	= 1,	// エキストラ
	Last	= 2,	// ラスト
}
