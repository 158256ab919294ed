/**
 * 通信プロトコル.
 */
public enum E_PROTOCOL
{
	/// <summary>
	/// Zero is the default value of any enum in C#, so an E_PROTOCOL field or array element that
	/// was never assigned reads as this invalid value rather than as a real command.
	/// </summary>
	E_PROTOCOL_INVALID			    = 0,	/**< 無効 */
	/// <summary>
	/// Every member sets its number explicitly, so reordering or inserting lines never shifts the
	/// others. The values run from 0 to 113 with no gaps or repeats, and a new command takes the
	/// next unused number.
	/// </summary>
	E_PROTOCOL_GETDATA			    = 1,	/**< データ取得 */
	E_PROTOCOL_SETDATA			    = 2,	/**< データ更新 */
	E_PROTOCOL_SET_SCRIPTFLAG	    = 3,	/**< スクリプトフラグセット */
	E_PROTOCOL_DEBUG			    = 4,	/**< デバッグ */
	E_PROTOCOL_GETREWARDDATA	    = 5,	/**< 報酬データ取得. */
	E_PROTOCOL_LOGIN			    = 6,	/**< ログイン. */
	/// <summary>
	/// Replay set and get keep the low numbers 7 and 8. The later replay list, upload, download and
	/// delete commands sit apart at 50 to 53.
	/// </summary>
	E_PROTOCOL_SET_REPLAY		    = 7,	/**< リプレイ情報セット */
	E_PROTOCOL_GET_REPLAY		    = 8,	/**< リプレイ情報取得 */
	E_PROTOCOL_TRAINING			    = 9,	/**< トレーニング */
	E_PROTOCOL_SEARCH			    = 10,	/**< 武器屋さん */
	E_PROTOCOL_BUY_WEAPON		    = 11,	/**< 武器購入 */
	E_PROTOCOL_SELL_WEAPON		    = 12,	/**< 武器売却 */
	E_PROTOCOL_SELL_PLAYER		    = 13,	/**< プレイヤー売却 */
	E_PROTOCOL_GET_FRIEND_LIST	    = 14,	/**< フレンドリスト */
	E_PROTOCOL_FRIEND_COMMAND	    = 15,	/**< フレンド関連 */
	E_PROTOCOL_CLAIM_GIFT		    = 16,	/**< ギフト受け取り */
	E_PROTOCOL_STRENGTHENING	    = 17,	/**< 強化 */
	E_PROTOCOL_INVITE_CODE		    = 18,	/**< 招待コード */
	/// <summary>
	/// Getting and setting battle result data use 19 and 20, while clearing that data was given 56
	/// further down, so the three are not adjacent.
	/// </summary>
	E_PROTOCOL_GETBATTLERESULTDATA  = 19,	/**< バトルリザルトデータの取得 */
	E_PROTOCOL_SETBATTLERESULTDATA  = 20,	/**< バトルリザルトデータのセット */
	E_PROTOCOL_SEARCH_INFO		    = 21,	/**< 掘り出し物情報取得 */
	E_PROTOCOL_BUY_CONSUMABLE	    = 22,	/**< 消費アイテム購入 */
	E_PROTOCOL_SELL_CONSUMABLE	    = 23,	/**< 消費アイテム売却 */
	E_PROTOCOL_BUY_BILLING 		    = 24,	/**< 課金ショップ購入 */
	E_PROTOCOL_SUCCESSION 		    = 25,	/**< 装備継承 */
	E_PROTOCOL_CLASS_CHANGE 	    = 26,	/**< ジョブチェンジ */
	E_PROTOCOL_PROTECT 		        = 27,	/**< 保護 */
	E_PROTOCOL_SET_AGE 		        = 28,	/**< 年齢登録 */
	/// <summary>
	/// Both charge reward members carry the same comment and differ only by number, 29 and 30. The
	/// other charge reward members come later, at 64, 67 and 73.
	/// </summary>
	E_PROTOCOL_CHARGE_ANDROID 	    = 29,	/**< 課金報酬受取 */
	E_PROTOCOL_CHARGE_APPLE 	    = 30,	/**< 課金報酬受取 */
	E_PROTOCOL_SEND_MESSAGE     	= 31,	/**< メッセージ送信 */
	E_PROTOCOL_RECOVER_ENERGY    	= 32,	/**< エナジー回復 */
	E_PROTOCOL_SET_LEADER   	    = 33,	/**< リーダーセット */
	E_PROTOCOL_SERIAL_INPUT         = 34,   /**< シリアル入力     */
    E_PROTOCOL_GET_EVENT_DUNGEON    = 35,   /**< イベントダンジョン情報  */
    E_PROTOCOL_JEWEL_EXCHANGE       = 36,   /**< 宝玉交換  */
    E_PROTOCOL_GET_SPONSOR_SETTING  = 37,   /**< スポンサー設定取得  */
    E_PROTOCOL_SET_SPONSOR_SETTING  = 38,   /**< スポンサー設定       */
    E_PROTOCOL_GET_SPONSOR_LIST     = 39,   /**< スポンサー取得　一覧 */
    E_PROTOCOL_SPONSOR_LEVELUP      = 40,   /**< スポンサー　レベルアップ */
    /// <summary>
    /// This login bonus at 41 is a separate value from the first-login bonus at 96 and the new
    /// player bonus banner at 95.
    /// </summary>
    E_PROTOCOL_GET_LOGIN_BONUS      = 41,   /**< ログイン報酬 */
    E_PROTOCOL_GET_TOROPHY          = 42,   // トロフィー記録
    E_PROTOCOL_CHECK_TOROPHY        = 43,   // チェック済みのトロフィーの記録
    E_PROTOCOL_GET_TOROPHY_LIST     = 44,   // ユーザーのトロフィー記録
    E_PROTOCOL_GUSER_NAME_CHECK     = 45,   /**< アカウント管理：ユーザー名検証 */
    E_PROTOCOL_GUSER_NAME_REGIST    = 46,   /**< アカウント管理：ユーザー名登録 */
    E_PROTOCOL_BATTLE_CONTINUE      = 47,   /**< バトルコンティニュー */
    E_PROTOCOL_RECV_DEVICE_CHANGE_CODE = 48,/**< 機種変更：コード受信 */
    E_PROTOCOL_INPUT_DEVICE_CHANGE_CODE = 49,/**< 機種変更：コード入力 */
    E_PROTOCOL_GET_REPLAY_LIST      = 50,   /**< リプレイリストIDを取得 */
    E_PROTOCOL_UPLOAD_REPLAY        = 51,   /**< リプレイをアップロード */
    E_PROTOCOL_DOWNLOAD_REPLAY      = 52,   /**< リプレイをダウンロード */
    E_PROTOCOL_DELETE_REPLAY        = 53,   /**< リプレイを削除 */
    E_PROTOCOL_RECEIVE_EMERGENCY_REPORT_REWARD    = 54,   /**< 緊急報告報酬受取り */
    E_PROTOCOL_GET_CHRONOLOGY       = 55,   /**< 冒険譚取得 */
    E_PROTOCOL_CLEAR_BATTLERESULTDATA = 56, /**< バトルリザルトデータのクリア */
    E_PROTOCOL_GET_EVENT_BANNER     = 57,   /**< イベントバナー */
    E_PROTOCOL_GET_SALE_ITEMPACK    = 58,   /**< セールパック取得 */
    E_PROTOCOL_DELETE_MSG           = 59,   /**< メッセージ削除 */
    E_PROTOCOL_SET_AGREE_VERSION    = 60,   /** 同意バージョン記録 */ 
    E_PROTOCOL_GET_MISSION_DATA     = 61,   /**< ミッション　*/ 
    E_PROTOCOL_GET_MISSION_REWARD   = 62,   /**< ミッション　報酬　*/
    E_PROTOCOL_GET_CHANGE_EQUIP     = 63,   /**< 装備変更計算 */ 
    E_PROTOCOL_CHARGE_AMAZON        = 64,   /**<　AMAZON課金報酬 */ 
    E_PROTOCOL_GET_RANKING          = 65,   /**<　ランキング情報取得  */ 
    E_PROTOCOL_GET_POINT_REWARD     = 66,   /**<　ポイント・コレクション報酬 */ 
    E_PROTOCOL_CHARGE_RAKUTEN       = 67,   /**<　楽天課金報酬 */ 
    E_PROTOCOL_GET_EXCURSION_CAMPAIGN = 68, /**<　野外調査：キャンペーン */
    E_PROTOCOL_GET_EXCURSION_SUBJECT  = 69, /**<　野外調査：調査情報の取得 */
    E_PROTOCOL_GET_EXCURSION_REWARD   = 70, /**<　野外調査：報酬類リクエスト */
    E_PROTOCOL_EVENT_WORK_COMMAND     = 71, /**<　イベント系関連 */
    E_PROTOCOL_INTERACTIVE     		= 72, /**<　インタラクティブ関連コマンド */
    E_PROTOCOL_CHARGE_PSN           = 73,   /**<　PSN課金報酬 */ 
    E_PROTOCOL_GET_USER_ID_FROM_NPID= 74,        /**< NPIDから、NPオンラインIDを返却 */
    E_PROTOCOL_SET_CLIENT_SETTINGS  = 75,   /**<　クライアント設定 */ 
    E_PROTOCOL_GET_ISSUE_SERIALS    = 76,   /**<　シリアルの発行履歴の取得 */ 
    E_PROTOCOL_CUSTOMIZE            = 77,   /**<　プレイヤーカスタマイズ */ 
    E_PROTOCOL_RANKMATCH_ENTRY      = 78,    /**<　ランクマッチ参加 */ 
    E_PROTOCOL_RANKMATCH_GET_SESSION= 79,    /**<　ランクマッチ期間情報取得 */ 
    E_PROTOCOL_RANKMATCH_GET_REWARD = 80,    /**<　ランクマッチ報酬取得 */ 
    E_PROTOCOL_RANKMATCH_GET_SESSION_RESULT = 81, /**<　ランクマッチ期間結果取得 */
	E_PROTOCOL_GET_LICENSE 			= 82,   /**<　ライセンス取得 */ 
    E_PROTOCOL_ENLIGHTEN			= 83,   /**<　ライセンス昇格 */
    E_PROTOCOL_BREAKED_BATTLE_CONTINUE  = 84, /**< 異常終了したバトルの続きを行う */
    E_PROTOCOL_BLACKLIST_CHECK    = 85,   /**<　ブラックリストチェック */ 
    /// <summary>
    /// Like E_PROTOCOL_DEBUG at 4, this debug member is an ordinary value of the enum, and nothing
    /// in the type itself sets debug commands apart from the rest.
    /// </summary>
    E_PROTOCOL_DEBUG_GET_BATTLE_CHECK_LOG = 86, // バトルチェックログの取得
    E_PROTOCOL_LOTTERYGACHA			= 87,   /**<　クジガチャ */
    /// <summary>
    /// Cooperative event commands take 88 to 91 and force event commands take 92 to 94, so each
    /// event's requests form a contiguous range.
    /// </summary>
    E_PROTOCOL_COOPEVENT_ENTRY_GROUP= 88,   /**<　協力イベント：グループエントリー */
    E_PROTOCOL_COOPEVENT_BATTLE_RESULT= 89, /**<　協力イベント：バトル結果 */
    E_PROTOCOL_COOPEVENT_GET_REWARD= 90,    /**<　協力イベント：報酬獲得 */
	E_PROTOCOL_COOPEVENT_GET_DATA   = 91,   /**<　協力イベント：データ取得 */
    E_PROTOCOL_FORCE_EVENT_ENTRY    = 92,   /**<　勢力イベント：エントリー */    
    E_PROTOCOL_FORCE_EVENT_RETREAT_ALL= 93, /**<　勢力イベント：全戦闘を引き返し */
    E_PROTOCOL_FORCE_EVENT_TICKET_EXCHANGE= 94, /**<　勢力イベント：チケット交換 */
    E_PROTOCOL_NEW_PLAYER_BONUS_BANNER=95,  // 新規プレイヤーボーナスバナー
    E_PROTOCOL_NEW_USER_LOGIN_BONUS=96, /**<　初回ログインボーナス */
    E_PROTOCOL_PLAYER_RESET = 97, /** ユーザー情報をリセットする */
    E_PROTOCOL_EXPEDITION_COMMAND = 98,		/**<　E_QUEST_TYPE_Expediton:クエスト「遠征」操作 */
    E_PROTOCOL_SET_WARGOD				= 99,		/**<　戦の祭神登録（変更）処理	*/
	E_PROTOCOL_UPDATE_GUIDE_FLAG 		= 100,  /**<　ガイドゲートフラグの更新 */
	E_PROTOCOL_COLLABO_MISSION_COMMAND	= 101,  /**<　コラボ：ミッションコマンド */
	E_PROTOCOL_GET_MESSAGE              = 102,  /**<　メッセージ取得 */
	/// <summary>
	/// Group ranking fetch and group decide share 103 and 104, while the plain ranking fetch is 65
	/// and the ranking reward fetch is 112.
	/// </summary>
	E_PROTOCOL_GET_GROUP_RANKING         = 103,  /**<　グループランキング情報取得 */
	E_PROTOCOL_GROUP_RAKNING_DECIDE_GROUP = 104, /**<　グループランキング：グループ決定 */
	E_PROTOCOL_ASSAULT_EVENT_USER        = 105,  /**< アサルトイベントユーザー情報取得 */
	E_PROTOCOL_REISO                     = 106,
    E_PROTOCOL_PLAYER_PROMOTE_GET_PROGRESS=107, // プレイヤー戦力底上げ プログレス取得
    E_PROTOCOL_PLAYER_PROMOTE_EXEC       = 108, // プレイヤー戦力底上げ 実行
    E_PROTOCOL_COST_LIMIT_CHECK          = 109, // コスト利用限界チェック
    /// <summary>
    /// Selling uses a separate number for each kind: weapon 12, player 13, consumable 23, and this
    /// multi-item sell at 110.
    /// </summary>
    E_PROTOCOL_SELL_MULTI                = 110, //複数に売却
    E_PROTOCOL_GET_EXCHANGE_DATA         = 111,           /// プレイヤー交換取得 
    E_PROTOCOL_GET_RANKING_REWARD   = 112, // ランキング報酬獲得
	/// <summary>
	/// This is the highest value so far. Casting 114 or any other unlisted int to E_PROTOCOL is
	/// legal in C# and yields an unnamed value that Enum.IsDefined reports as undefined, so code
	/// converting integers back cannot rely on the cast alone to reject unknown commands.
	/// </summary>
	E_PROTOCOL_SKIP_TUTORIAL 		= 113,  /**< チュートリアルスキップ */
};
