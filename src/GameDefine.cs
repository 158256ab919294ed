/*
 * Gathers game-wide limits, counts, costs and rates in one static class. Most members are
 * compile-time constants, several derived from others, such as nine battle positions from a 3 by 3
 * formation. MAX_PLAYER, MAX_EQUIP_ITEM, MAX_WARGOD, MAX_GROUP_RANKING_DATA_LENGTH and nullObject
 * are plain static fields instead, and DefineOverrideData.RecieveData overwrites the first three
 * with values received from the server. The _TEMP and screen-scale properties are recomputed on
 * every read, so they follow those fields and the current CameraMain.
 */
using UnityEngine;

/// <summary>
/// 定数を集めたクラス
/// @ref Data.GameDefine
/// </summary>
public static class GameDefine
{
	// 換算用
	public const float fPoint2Pixel = 100f;
	/// <summary>
	/// Computed at compile time as 1 / 100, giving 0.01 points per pixel, the inverse of
	/// fPoint2Pixel.
	/// </summary>
	public const float fPixel2Point = 1/fPoint2Pixel;

	// 制限値
	public const int MAX_CREDIT				= 99999999;
	/// <summary>
	/// Upper bounds per currency or ticket count; even the largest, MAX_CREDIT at 99999999, fits
	/// well within int.
	/// </summary>
	public const int MAX_PRICIOS_STONES		= 9999;
	public const int MAX_EMPLOY_TICKET		= 99999;
	public const int MAX_FRIEND_POINT		= 9999;
	public const int MAX_SEARCH_TICKET		= 99;

	// パーティ画面
	public const int MAX_FORMATION_LINE = 3;
	public const int MAX_FORMATION_COLUMN = 3;
	/// <summary>
	/// 3 columns times 3 lines gives 9 positions, which MAX_BATTLE_PLAYER_DATA repeats.
	/// </summary>
	public const int NUM_BATTLE_PLAYER_POS = MAX_FORMATION_COLUMN * MAX_FORMATION_LINE;

	// パーティ画面からバトルへ移行して進める歩数の値
	public const int MAX_PLAYER_MOVE = 100;

	public const int MAX_PLAYER_FORMATION = 7;
	public const int MAX_BATTLE_PLAYER_DATA = NUM_BATTLE_PLAYER_POS;
	public const int MAX_BATTLE_SUB_MEMBER = 3;
	/// <summary>
	/// 7 formation members plus 3 sub members gives 10.
	/// </summary>
	public const int MAX_FORMATION_MEMBER = MAX_PLAYER_FORMATION + MAX_BATTLE_SUB_MEMBER;
	public const int MAX_SENGOKU_EQUIP = 2;	// PlayerData.uSWeaponID
	public const int MAX_FORMATION = 5;
	public const int MAX_FORMATION_USABLE_COUNT = 10;

	// 編成（軍報）
	public const int MAX_FORMATION_FORCE_EVENT = 5;
	public const int MAX_FORMATION_FORCE_EVENT_CAPACITY = 10;
	/// <summary>
	/// With a capacity of 10 each, the start indices 10, 30 and 40 keep the ranges 10 to 19, 30 to
	/// 39 and 40 to 49 apart, all below MAX_FORMATION_ALL of 50; EVENT_FORMATION_RANDOM_START_NO
	/// sits at 20 between them.
	/// </summary>
	public const int MAX_FORMATION_FORCE_EVENT_START_INDEX = 10;

	// 編成（イベント）
	public const int MAX_FORMATION_EVENT = 5;
	public const int MAX_FORMATION_EVENT_CAPACITY = 10;
	public const int EVENT_FORMATION_RANDOM_START_NO = 20;

	// 編成（遠征）
	public const int MAX_FORMATION_EXPEDITION = 1;
	public const int MAX_FORMATION_EXPEDITION_CAPACITY = 10;
	public const int MAX_FORMATION_EXPEDITION_START_INDEX = 30;

	// 編成（襲撃）
	public const int MAX_FORMATION_ASSAULT_CAPACITY = 10;
	public const int MAX_FORMATION_ASSAULT_START_INDEX = 40;

	// 編成（全体）
	public const int MAX_FORMATION_ALL = 50;

	// 戦乙女
	public static int MAX_WARGOD = 100;
	public const int MAX_WARGOD_LEVEL = 10;

	public const int WARGOD_SILVER_LEVEL = MAX_WARGOD_LEVEL;
	/// <summary>
	/// Silver level equals MAX_WARGOD_LEVEL, 10, and gold doubles it to 20.
	/// </summary>
	public const int WARGOD_GOLD_LEVEL = WARGOD_SILVER_LEVEL + WARGOD_SILVER_LEVEL;
	
	// 敵データ
	public const int MAX_ENEMY = 30;
	public const int MAX_ENEMY_DATA = 2048;
	public const int MAX_ENEMY_ALGO = 16;

	// 評価数
	public const int MAX_EVALUATION = 8;

	// スポンサー数
	public const int MAX_SPONSOR = 256;

	// ログインボーナス表示NEXT数
	public const int NUM_SHOW_LOGINBONUS_NEXT = 4;

	// スポンサー会話数
	public const int NUM_SPONSOR_NORMAL_CONTACT  = 6;
	public const int NUM_SPONSOR_LIMITED_CONTACT = 3;

	// 指令数
	public const int MAX_MISSION = 512;
	
	// 期間限定指令数
	public const int MAX_LIMITED_MISSION = 1028;

	// 体力復活（分）
	public const int ENERGY_RECOVER_MINUTE = 6;
	// プレミアムサービス利用時間（匿名券制定まで：30分）
	public const int PREMIUM_SERVICE_DURATION = 30;
	// プレミアムサービス追加時間(日数(制定まで：30日)・匿名券制定にあたり)
	public const int PREMIUM_SERVICE_ADDDAY = 30;
	// プレミアムサービスプラン１体力復活（分）
	public const int PREMIUM1_ENERGY_RECOVER_MINUTE = 5;
	// プレミアムアイテムキャンペーン倍率追加
	public const int PREMIUM1_EXP_ADDRATE = 20;
	public const int PREMIUM2_EXP_ADDRATE = 10;
	/// <summary>
	/// Campaign add rates fall from plan 1 to plan 3 as 20, 10 and 5, the same for EXP and credit.
	/// </summary>
	public const int PREMIUM3_EXP_ADDRATE = 5;
	public const int PREMIUM1_CREDIT_ADDRATE = 20;
	public const int PREMIUM2_CREDIT_ADDRATE = 10;
	public const int PREMIUM3_CREDIT_ADDRATE = 5;
	// プレミアムログイン石も匿名券から
	public const int PREMIUM_LOGIN_BONUS_STONE = 5;
	
	// 最大フレンド数
	public const int MAX_FRIEND = 100;
	// 最大フレンドギフト数
	public const int MAX_GIFT = 100;
	// 最大フレンドメッセージ数
	public const int MAX_MSG = 100;
	
	// 最大フレンドリクエスト数
	public const int MAX_FRIEND_REQUEST = 50;
	
	// 解放可能なトロフィー数
	public const int MAX_UNLOCK_TOROPHY = 256;

	// 解放可能な時空記録数
	public const int MAX_UNLOCK_CHRONO = 2048;
	
	// オワリダダリンのボス
	public const int DUNGEON_OWARI_BOSS_ID = 15;
	
	// ダンジョンカテゴリのオワリダダリンID
	public const int DUNGEON_CATEGORY_OWARI = 2;
	
	// バトルメンバー上限（初期値）
	public const int BATTLE_MEMBER_MAX_DEFAULT = 4;
	
	// 探索を開始する時に消費するストーン
	public const int SEARCH_USE_STONE_COST = 20;
	
	// 探索を開始する時に消費するフレンドポイント
	public const int SEARCH_USE_FRIEND_POINT = 100;
	
	// 探索時の抽選回数
	public const int MAX_SEARCH_COUNT = 10;

	// プレイヤー最大レベル
	public const int MAX_PLAYER_LEVEL = 100;

	// 育成時にあげられる強化素材Playerの最大枚数
	public const int MAX_TRAINING_FOOD	= 10;
	// プレイヤー最大レベル 計算式用の値
	// レベル上限がランク数に応じて上昇するようにするために、計算式の値を変更する。
	// レベル上限	: 10 + ランク数
	// Rank値の決定	: JOB.dat の Lv020 / 5
	public const int MAX_PLAYER_LIMIT_LEVEL_BASE			= 10;		// + Job Rank
	/// <summary>
	/// Integer division: 200 / 20 gives 10.
	/// </summary>
	public const int MAX_PLAYER_LIMIT_LEVEL_RANK_REVISION	= 200 / 20;	// 200 : ランクの最大値, // 20 : revision

	// 育成時にキャラに加算する最低経験値
	public const int MIN_TRAINING_ADDEXP = 10;
	
	// 育成でレベル上限UPするプレイヤーの上限
	public const int TRAINING_LEVELMAXUP_PLAYER_LIMIT	= 20;
	// 育成でレベル上限UPする確率
	public const int TRAINING_LEVELMAXUP_RATE_SR		= 500;
	public const int TRAINING_LEVELMAXUP_RATE_HR		= 200;
	/// <summary>
	/// Level-cap-up rates fall by rarity: 500 for SR, 200 for HR, 100 for R and 50 for C.
	/// </summary>
	public const int TRAINING_LEVELMAXUP_RATE_R			= 100;
	public const int TRAINING_LEVELMAXUP_RATE_C			= 50;
	// 育成 同名キャラ
	public const int TRAINING_LEVELMAXUP_SAME_ID_RATE	= 10;

	// 雇用チケット獲得確率
	public const int SELL_PLAYER_EMPLOYTICKET_SP_PASSIVE_SKILL_RATE = 5;
	public const int SELL_PLAYER_EMPLOYTICKET_RATE_SR	= 70;
	public const int SELL_PLAYER_EMPLOYTICKET_RATE_HR	= 20;
	public const int SELL_PLAYER_EMPLOYTICKET_RATE_R	= 1;
	/// <summary>
	/// Employ ticket rates likewise fall with rarity, down to 0 for C.
	/// </summary>
	public const int SELL_PLAYER_EMPLOYTICKET_RATE_C	= 0;

	// プレイヤーの最小ステータス値
	public const int MIN_PLAYER_HP		= 10;
	public const int MIN_PLAYER_ATTACK	= 10;
	/// <summary>
	/// Floor values for player stats; the speed floor of 1 is lower than the 10 for HP and attack.
	/// </summary>
	public const int MIN_PLAYER_SPEED	= 1;

	// JobクラスをJOB.dat の Lv020からレアリティーにするための係数
	public const int TRAINING_JOB_REVISION = 150;

	// 育成コスト
	public const int TRAINING_LEVEL_COST = 100;

	// プレイヤー喪失時の注意表示
	public const int LOST_PLAYER_CAUTION_LEVEL = 1;
	public const int LOST_PLAYER_CAUTION_RARITY = 2;

	// フレンドポイント加算値
	public const int ADD_FRIEND_POINT_OTHERS = 5;
	public const int ADD_FRIEND_POINT_FRIEND = 20;

	// 継承時の補助プレイヤー最大数
	public const int SUCCESSION_MAX_ASSISST_PLAYER = 5;

	// ダンジョン報酬
	public const int MAX_DUNGEON_ONE_SHOT_REWARD = 4;
	public const int MAX_DUNGEON_DROP_REWARD = 5;
	public const int MAX_REWARD_PLAYER = 9;
	public const int MAX_REWARD_ITEM = 9;
	public const int MAX_REWARD_WARGOD = 3;

	// 売却価格の減少率
	public const float SELL_PRICE_DOWN = 0.1f;

	// 緊急任務のダンジョン数
	public const int MAX_DUNGEON_EMERGENCY_REPORT_TYPE = 8;

	// クラスチェンジ
	public const int CLASSCHANGE_CREDIT_BASE_COST = 10;
	public const int CLASSCHANGE_CREDIT_RANK_COST = 10;
	public const int CLASSCHANGE_STONE_COST = 25;
	/// <summary>
	/// CLASSCHANGE_RESET_ITEM_ID, CUSTOMIZE_RESET_ITEM_ID and FORCE_EVENT_SALVAGE_ITEM_ID are
	/// separate constants that all hold 41, so changing one leaves the others alone.
	/// </summary>
	public const int CLASSCHANGE_RESET_ITEM_ID = 41;

	// コスト上限突破量
	public const int COST_LIMIT_BREAK_AMOUNT = 10;

	// フレンド招待
	public const int MAX_FRIEND_INVITE_NUM = 10;
	public const int FRIEND_INVITE_STONE_GET = 10;

	// 他ユーザーの装備アイテム数
	public const int MAX_FRIEND_EQUIP_ITEM = 30;
	public const int MAX_OTHER_EQUIP_ITEM = 300;

	// 最大レアリティ
	public const int MAX_RARE = 4;

	// カスタマイズリセット
	public const int CUSTOMIZE_RESET_STONE_COST = 20;
	public const int CUSTOMIZE_RESET_ITEM_ID = 41;

	// 軍報
	public const int FORCE_EVENT_ENTRY_STONE_COST = 10;
	public const int FORCE_EVENT_ENTRY_ITEM_ID = 169;
	public const int FORCE_EVENT_CLEAR_COUNT_BONUS_MAX = 5;
	public const int FORCE_EVENT_SALVAGE_ITEM_ID = 41;
	/// <summary>
	/// Matches CLASSCHANGE_STONE_COST at 25 but is its own constant.
	/// </summary>
	public const int FORCE_EVENT_SALVAGE_STONE_COST = 25;

	// レベル差補正用：補正倍率が変化するレベル差
	public const int LEVELING_SUPPRESSION_LEVEL_DEFFERENCE = 5;
	// レベル差補正用：補正倍率の減算値
	public const int LEVELING_SUPPRESSION_SUB_RATE = 15;

	// ランキングスコアの詳細の最大数
	public const int MAX_RANKING_SCORE_DETAIL = 20;

	// イベント対戦賞の最大数
	public const int MAX_EVENT_BATTLE_REWARD = 8;

	// ポイント報酬最大数
	public const int MAX_POINT_REWARD = 500;

	// ランキング報酬最大数
	public const int MAX_RANKING_REWARD = 500;

	// 遠征キャンペーン最大数
	public const int MAX_EXCURSION_CAMPAIGN = 16;

	// 大型イベント用遠征キャンペーン最大数
	public const int MAX_EXCURSION_SUBJECT = 100;

	// 期間限定イベント用遠征キャンペーン最大数
	public const int MAX_LIMIT_EVENT = 100;

	// 曖昧な記述が許容されないURL置換文字
	public const string RESTRICTION_NAME = "＿";

	// 消費アイテム履歴の最大数
	public const int MAX_CONSUMABLE_HISTORY = 10;
	
	// 協力者ポイント最大数
	public const int MAX_COOP_POINT = 10000000;
	
	// 軍報ポイント最大数
	public const int MAX_FORCE_POINT = 9999;
	
	// アイテムパック最大種類数
	public const int MAX_ITEM_PACK_SALE = 20;
	
	// アイテムパック内の最大内容アイテム
	public const int MAX_ITEM_PACK_CONTENTS = 20;
	
	// 個人アイテムページ毎の表示アイテム数
	public const int MAX_PERSON_ITEMS_PER_PAGE			= 200; //※PSPの容量問題があまりなくなったため、UIへの影響がなるべく少なくなるように１ページ数を大きく設定
	public const int MAX_PERSON_ITEMS_PER_PAGE_FOR_VITA	= 120; //※PSVでは、最大18steps(本来は15steps)表示まで対応
	
	// 最大-ダンジョンイベント-ダンジョン
	public const int MAX_DUNGEON_EVENT_DUNGEON = 8;
	// 最大-ダンジョンイベント-ダンジョンランダム
	public const int MAX_DUNGEON_EVENT_RANDOM = 8;
	// 最大-ダンジョンイベント-ランダムダンジョン
	public const int MAX_DUNGEON_EVENT_RANDOM_DUNGEON = 16;
	
	// 権力
	public const int POWER_SHIHAN_ID = 47;
	
	// プレイヤーパッシブ
	public const int PLAYER_PASSIVE_NUM = 3;
	public const int PLAYER_ENLIGHTEN_PASSIVE_NUM = 2;	// MAX Lv3

	// 御用聞き
	public static System.Object nullObject = new System.Object();		// 御用聞き用のダミー空オブジェクト


	/// <summary>
	/// Read fresh from MAX_PLAYER each time, so after a server override to 300 this returns 325;
	/// with the default 200 it returns 225.
	/// </summary>
	public static int MAX_PLAYER_TEMP
	{
		get { return (MAX_PLAYER + 25); }
	}
	public static int MAX_EQUIP_ITEM_TEMP
	{
		get { return (MAX_EQUIP_ITEM + 25); }
	}

// 汎用変数
	public static int MAX_PLAYER = 200;
	/// <summary>
	/// Static rather than const because DefineOverrideData.RecieveData replaces it, together with
	/// MAX_PLAYER and MAX_WARGOD; code reading it before that call sees 200.
	/// </summary>
	public static int MAX_EQUIP_ITEM = 200;

	/// <summary>
	/// Also a plain static field, but DefineOverrideData does not assign it.
	/// </summary>
	public static int MAX_GROUP_RANKING_DATA_LENGTH = 20;


	// メニュートグル計算用
	public static float fPointX2ScreenX { get { return (1 / (CameraMain.Instance.wxScreen * fPixel2Point)); } } // = GameDefine.fPointX2ScreenX
	/// <summary>
	/// Works out to 1 / (wyScreen * 0.01), that is 100 / wyScreen, e.g. 0.2 for a wyScreen of 500;
	/// it needs CameraMain.Instance to exist when read.
	/// </summary>
	public static float fPointY2ScreenY { get { return (1 / (CameraMain.Instance.wyScreen * fPixel2Point)); } } // = GameDefine.fPointY2ScreenY
}
