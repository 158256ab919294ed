using UnityEngine;

/// <summary>
/// ソーティングレイヤー / Oreder in Layer のテンプレート定数群
/// </summary>
public enum GameSortingOrder
{
	// ソートレイヤーの設定
	Back		= 0,
	// ベース設定
	Base		= 10,	// 上記～Scriptより手前のベース
	/// <summary>
	/// Face is 11, one step in front of Base at 10.
	/// </summary>
	Face		= Base+1,	// 敵・プレイヤー上顔

	// シナリオ系
	ScriptStart	= 20,	// 上記以降、エフェクトなどの先頭
	/// <summary>
	/// SkillOverlay shares the value 20 with ScriptStart.
	/// </summary>
	SkillOverlay= ScriptStart,	// ダメージや特殊効果表示用のオーバーレイ表示用
	/// <summary>
	/// DamageOverlay is 21 and __DamageOverlay_0 is an alias for it; the twenty slots run 21 to 40.
	/// </summary>
	DamageOverlay,		// 全体で一枚
	__DamageOverlay_0	= DamageOverlay,
	__DamageOverlay_1,
	__DamageOverlay_2,
	__DamageOverlay_3,
	__DamageOverlay_4,
	__DamageOverlay_5,
	__DamageOverlay_6,
	__DamageOverlay_7,
	__DamageOverlay_8,
	__DamageOverlay_9,
	__DamageOverlay_10,
	__DamageOverlay_11,
	__DamageOverlay_12,
	__DamageOverlay_13,
	__DamageOverlay_14,
	__DamageOverlay_15,
	__DamageOverlay_16,
	__DamageOverlay_17,
	__DamageOverlay_18,
	__DamageOverlay_19,
	/// <summary>
	/// DamageOverlay_Max is 40, so indexes from DamageOverlay must stay below 20.
	/// </summary>
	DamageOverlay_Max	= __DamageOverlay_19,

	// 敵ソーティングオーダー
	EnemyBack	= 20,		// 後列
	EnemyMiddle	= 40,		// 中列
	EnemyFront	= 60,		// 前列
	/// <summary>
	/// Enemy_Max is 80, above EnemyFront at 60, leaving room for order offsets within the front
	/// row.
	/// </summary>
	Enemy_Max	= 80,		// もっとも大きいEnemyの値
}
