using UnityEngine;

//--------------------------------------------------------------------
// レイヤー
//--------------------------------------------------------------------

public enum LayerID
{

	/// <summary>
	/// -1 is not a Unity layer index; it marks that the layer is left as it is and must not be
	/// passed to Unity as a layer.
	/// </summary>
	NotChange = -1, // 変更しない

// 特別なUnityで確保している奴
	Default			= 0,	// デフォルト
    TransparentFX = 1, // 透明オブジェクト
    IgnoreReycast	= 2, // 無視するレイ
	/// <summary>
	/// Water is 4 to match Unity's built-in layer; 3 is skipped here.
	/// </summary>
	Water			= 4,	// 水面
	UI_CategorySelect	= 5,	// 5..7: DungeonCategorySelectMain adds its Mode (0..2) to it
//////////////////////////////////	
	// プレイヤユーザー
	// ガチャオブジェクト
	PlayerSet		= 8,	// バトルシーンのプレイヤオブジェクトのレイヤーメンバー
	// 敵
	EnemySet		= 9,	// バトルシーンのエネミーオブジェクトのレイヤーメンバー
	// エフェクト
	Effect			= 10,	// エフェクト（カメラのCullingMaskに設定）

	// 重ねる
	Overlap01		= 11,	// Overlap01
	Overlap02		= 12,	// Overlap02
	Overlap03		= 13,	// Overlap03

	/// <summary>
	/// User06 and User07 are out of order with User01 to User05 at 25 to 29.
	/// </summary>
	User06			= 14,
	User07			= 15,

	PCBrowserExtraRegion	= 16,	// 範囲の外側にあるPC Browserのクリック判定。
	SceneMenu				= 17,	// シーンメニューで使う見た目用

	PlayerSetBase	= 18, // プレイヤー情報のプレーンレイヤー

/////////////////////////////////////////
// DEBUG用
	OverlapList		= 19,	// Overlapリスト
	MousePlane		= 20,   // プレーン
	MouseTrace		= 21,   // ワールド空間にある表示	
	DebugInfo		= 22,   // デバッグ用レイヤー
	
	ScriptOverlay	= 23,	// メニュー系が重なるとめんどう（現在使われてないっぽい）

//ver.2.0以降は画面外からくる演出はHudに移動させたため、OverlayUIはAbilityルート画面の家族選択UIのみとする
	OverlayUI		= 24,	//OverlayUI
	
	// ユーザーレイヤー
	User01			= 25,	// シーンに配置してるカメラ1
	User02			= 26,	// シーンに配置してるカメラ2
	User03			= 27,	// シーンに配置してるカメラ3
	User04			= 28,	// シーンに配置してるカメラ4
	User05			= 29,	// シーンに配置してるカめら5
	
	GUI				= 30,	//PC入力用のUI用レイヤー

	/// <summary>
	/// 31 is the highest layer Unity allows, so no more layers can follow it.
	/// </summary>
	PCBrowserExtraRegionInner				= 31,	// 範囲内側にあるPC Browserのクリック判定。
}
