using UnityEngine;

/// <summary>
/// 敵ラインの列挙
/// </summary>
public enum EnemyLine
{
	Invalid			= -1,	// 不正値
	Front			,		// Front
	Middle			,		// Middle
	Back			,		// Back
	/// <summary>
	/// Num is 3, the count of the real lines Front, Middle and Back.
	/// </summary>
	Num				,		// 総数
	/// <summary>
	/// All also equals 3, the same value as Num, so a switch cannot use both as separate cases.
	/// </summary>
	All				= 3,	// 全体攻撃
}
