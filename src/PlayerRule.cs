/// <summary>
/// プレイヤーの列
/// </summary>
public enum PlayerColumn
{
	Invalid		= -1,	// 不正値
	Left		,
	Middle		,
	Right		,
	/// <summary>
	/// Num is 3 and can size arrays indexed by column.
	/// </summary>
	Num			,		// 総数
}

/// <summary>
/// プレイヤーのライン
/// </summary>
public enum PlayerLine
{
	Invalid		= -1,	// 不正値
	/// <summary>
	/// The order is Back, Middle, Front, the reverse of EnemyLine, so the same index means
	/// different rows on each side.
	/// </summary>
	Back		,
	Middle		,
	Front		,
	/// <summary>
	/// Num is 3 and can size arrays indexed by line.
	/// </summary>
	Num			,		// 総数
}

/// <summary>
/// レアリティ
/// </summary>
public enum PlayerRarity
{
	/// <summary>
	/// Rarity values run 1 to 6 with 0 meaning none, so a value can be used as a star count.
	/// </summary>
	None		= 0,
	Common		= 1,
	UnCommon	= 2,
	Rare		= 3,
	HighRare	= 4,
	SupreRare	= 5,
	UltraRare	= 6,
}

/// <summary>
/// プレイヤースキルの種類
/// </summary>
public enum PlayerSkillType
{
	None		= 0,
	Attack		= 1,
	Heal		= 2,
	Support		= 3,
	Charge		= 4,
}

/// <summary>
/// 陣形コンボ
/// </summary>
public enum FormationCombo : byte
{
	/// <summary>
	/// Values are set explicitly and fit in a byte.
	/// </summary>
	None		= 0,
	Column		= 1,
	Row			= 2,
	Slanting	= 3,
	Square		= 4,
	Circle		= 5,
}

/// <summary>
/// 対象ライン
/// </summary>
public enum PlayerActionTargetLine : byte
{
	/// <summary>
	/// Unlike EnemyLine, these values start at 1 with 0 meaning none, so the two enums cannot be
	/// cast to each other.
	/// </summary>
	None		= 0,
	Front		= 1,
	Middle		= 2,
	Back		= 3,
	All			= 4,
}

/// <summary>
/// 対象人数
/// </summary>
public enum PlayerActionTargetNum : byte
{
	None					= 0,
	Single					= 1,
	Line					= 2,
	All						= 3,
	Line_Limit				= 4,
	All_Limit				= 5,
	/// <summary>
	/// Value 6 is kept as a deleted placeholder so later values keep their numbers.
	/// </summary>
	__Deleted__SameBefore	= 6,
	Line_Condition			= 7,
	All_Condition			= 8,
}

/// <summary>
/// 対象パーティー
/// </summary>
public enum PlayerActionTargetParty : byte
{
	None		= 0,
	Front		= 1,
	Side		= 2,
	Back		= 3,
	All			= 4,
}
