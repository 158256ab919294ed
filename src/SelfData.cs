/*
 * Holds the player's own profile: level, currencies, limits, stamina, premium and sponsor state,
 * and formation choices. It converts that state three ways: to and from the local save stream in
 * RWInside, from a server payload in RecieveData, and into an outgoing payload in CreateSendData.
 * Several properties read and write other singletons (GameWorkData, GameData) depending on which
 * formation mode flag is set, so their value depends on global state at the moment of the call.
 * Stamina is stored as a snapshot and recomputed on read from the time elapsed since RecieveData
 * stamped the client clock. The remaining helpers derive level data, experience gain, premium
 * status, bonuses and slot counts from these fields.
 */
using UnityEngine;
using System;

public class SelfData : SavedBaseData
{
	/// <summary>
	/// Wire payload with short field names, each copied one to one into a SelfData member by
	/// RecieveData and filled back from SelfData in CreateSendData. Date fields travel as strings.
	/// The ltt and newce fields travel as remaining seconds rather than as dates.
	/// </summary>
	public class NetworkData : NetworkData_Base
	{
		public string	nm;				// 名前
		public int		lv;				// レベル
		/// <summary>
		/// Starts at 100, the same default as SelfData.nMaxLevel.
		/// </summary>
		public int		mlv = 100;		// レベルMAX
		public uint		ex;				// 経験値
		public int		fp;				// フレンド
		public int		st;				// ストーン
		public int		et;				// リーダー愛情ポイントコイン
		public int		crt;			// クレジット
		public int		gt;				// 探索権
		public uint		si;				// 究極の巨人探索id
		public int		il;				// 装備所持上限
		public int		pl;				// キャラ所持上限
		public int		el;				// スタミナ上限
		public int		cl;				// 編成上限
		public int		fl;				// フレンド上限
		public int		en;				// スタミナ
		public int		em;				// スタミナ最大値基礎
		public int		est;			// スタミナ回復までの時間開始
		public int		ese;			// スタミナ回復時間
		public bool		pa1;			// プレミアム有効フラグ1
		public bool		pa2;			// プレミアム有効フラグ2
		public bool		pa3;			// プレミアム有効フラグ3
		public string	pe1;			// プレミアム有効期限1
		public string	pe2;			// プレミアム有効期限2
		public string	pe3;			// プレミアム有効期限3
		public int		plc1;			// プレミアムログインカウント1
		public int		plc2;			// プレミアムログインカウント2
		public int		plc3;			// プレミアムログインカウント3
		public uint		ld;				// リーダー
		public int		sa1;			// サポート有効 DOUBLE_GOLD
		public int		sa2;			// サポート有効 DOUBLE_EVAL
		public int		sa3;			// サポート有効 DOUBLE_DROP
		public int		sa4;			// サポート有効 SILVER_BOX
		public int		sa5;			// サポート有効 GOLD_BOX
		public int		sa6;			// サポート有効 BRONZE_BOX
		public int		sl1;			// サポート制限 DOUBLE_GOLD
		public int		sl2;			// サポート制限 DOUBLE_EVAL
		public int		sl3;			// サポート制限 DOUBLE_DROP
		public int		sl4;			// サポート制限 CALL_FRIEND
		public string	sad1;			// サポート設定期日
		public string	sad2;			// サポート設定期日
		public string	sad3;			// サポート設定期日
		public string	sad4;			// サポート設定期日
		public string	sad5;			// サポート設定期日
		public string	sad6;			// サポート設定期日
		public string	sld1;			// サポート制限設定期日
		public string	sld2;			// サポート制限設定期日
		public string	sld3;			// サポート制限設定期日
		public string	sld4;			// サポート制限設定期日
		public int		sf;				// 編成番号
		public int		sef;			// 特別イベント限定編成番号
		public int		bc;				// 戦闘回数
		public int		dbc;			// ポップアップ表示用戦闘回数
		public int		cer;			// 緊急時から復帰した時に設定する回収用の緊急伝達ID
		public string	ce1;			// 支出制限期限1
		public string	ce2;			// 支出制限期限2
		public string	ce3;			// 支出制限期限3
		public string	ce4;			// 支出制限期限4
		public int		ddc;			// デイリーダンジョン挑戦回数
		public int		ltt;			// リーダーのつぶやき残り時間（秒）
		public int		newce1;			// 解放から残っている秒数1
		public int		newce2;			// 解放から残っている秒数2
		public int		newce3;			// 解放から残っている秒数3
		public int		newce4;			// 解放から残っている秒数4
		public string	se1;			// サポート制限期限1
		public string	se2;			// サポート制限期限2
		public string	se3;			// サポート制限期限3
		public int		ser1;			// サポート制限残り時間1
		public int		ser2;			// サポート制限残り時間2
		public int		ser3;			// サポート制限残り時間3
		public int		rmr;			// ランクマッチのランク
		public int		cpt;			// 共闘イベントのポイント
		public int		stp;			// 有料ストーン所持数
		public int		stf;			// 無料ストーン所持数
		/// <summary>
		/// Both arrays are stored by reference into SelfData in RecieveData. They must hold at
		/// least four entries, because RWInside and the slot getters index 0 to 3.
		/// </summary>
		public bool[]	pfs;			// プレミアムフラグによる追加スロット
		public int[]	afs;			// 追加スロット数
		public int		lwg;			// 最後に戦ったウォーグッド
		public int		ptc1;			// プレミアム継続カウント
		public int		ptc2;			// プレミアム継続カウント
		public int		ptc3;			// プレミアム継続カウント
		public int		szk;			// 雫
		public string	fpst;			// FirstPress開始（nSaveCountが1の時に書き込む）
		public bool		fpls;			// FirstPress限定販売済みかどうか（複数端末から購入されている可能性があるので、こちらではbFirstPressTimeOverがfalseでも判定に使用しない
		public int		vawc;			// 動画広告視聴回数
	}

	/// <summary>
	/// Indexes the per-division arrays, and Max (4) sizes premiumFormationSlot and
	/// additionalFormationSlot. The premium arrays have only three entries, so only Normal, Force
	/// and Event are valid indexes for them.
	/// </summary>
	public enum FormationDivision
	{
		Normal = 0,
		Force = 1,
		Event = 2,
		Expedition = 3,
		Max,
	}

	/// <summary>
	/// Cache key for GetLevelData. A level of -1 never matches a real level, so the first call
	/// always loads from the table.
	/// </summary>
	private int __nLevel_bak = -1;
	/// <summary>
	/// Raw stamina snapshot. The public nEnergy getter adds regenerated stamina on top of it, so
	/// reading nEnergy after setting it can return more than was set.
	/// </summary>
	private int __nEnergy;
	private int __nSelectedFormation;
	private int __nCoopPoint;
	private int __nLastWarGod{ get; set; }
	private ConstSelfLevelData	__selfLevelData_bak;

	//
	// 状態
	//
	public string name { get; set; }								// 名前
	public int nLevel { get; set; }									// レベル
	public int nMaxLevel = 100;										// レベルMAX
	public uint uExp { get; set; }									// 経験値
	public int nFriendPoint { get; set; }							// フレンド
	public int nStone { get; set; }									// ストーン
	public int nEmployTicket { get; set; }							// リーダー愛情ポイントコイン
	public int nCredit { get; set; }								// クレジット
	public int nSearchTicket { get; set; }							// 探索権
	public uint nSearchID { get; set; }								// 究極の巨人探索id
	public int nItemLimit { get; set; }								// 装備所持上限
	public int nPlayerLimit { get; set; }							// キャラ所持上限
	public int nEnergyLimit { get; set; }							// スタミナ上限
	public int nCostLimit { get; set; }								// 編成上限
	public int nFriendLimit { get; set; }							// フレンド上限
	/// <summary>
	/// Asymmetric property: the setter stores the raw snapshot, while the getter returns the
	/// time-adjusted value from GetNowEnergy.
	/// </summary>
	public int nEnergy {											// スタミナ
		get { return GetNowEnergy(); }
		set { __nEnergy = value; }
	}
	public int nEnergyMaxBase { get; set; }							// スタミナ最大値基礎
	public int nEnergyRecoverStarted { get; set; }					// スタミナ回復までの時間開始
	public int nEnergyRecoverSecond { get; set; }					// スタミナ回復時間

	public bool[] premiumActive { get; set; }						// プレミアム有効フラグ
	public DateTime[] premiumExpire { get; set; }					// プレミアム有効期限
	public int[] premiumLoginCount { get; set; }					// プレミアムログインカウント
	public int[] premiumContinuationCount { get; set; }					// プレミアム継続カウント
	public uint nLeader { get; set; }								// リーダー

	public int[] anSponsorActive { get; set; }						// サポート有効
	public int[] anSponsorLimited { get; set; }						// サポート制限
	public DateTime[] aSponsorActiveSetDate { get; set; }			// サポート設定期日
	public DateTime[] aSponsorLimitedSetDate { get; set; }			// サポート制限設定期日
	public int nSelectedEventFormation { get; set; }				// 編成番号
	/// <summary>
	/// Routes to whichever formation store the active mode flag selects, checked in a fixed order:
	/// event, force event, expedition, assault, then normal. Only the normal branch wraps the
	/// stored value by nNormalFormationSlot. With 6 slots, a stored 7 reads as 1, but the setter
	/// keeps the raw 7.
	/// </summary>
	public int nSelectedFormation											// 編成番号
	{
		get
		{
			if (GameWorkData.Instance.isEventFormation)
			{
				return nSelectedEventFormation;
			}
			else if (GameWorkData.Instance.isForceEventFormation)
			{
				return GameData.Instance.forceEventData.nSelectedFormation;
			}
			else if (GameWorkData.Instance.isExpeditionFormation)
			{
				return GameWorkData.Instance.expedition.nSelectedFormation;
			}
			else if (GameWorkData.Instance.isAssaultFormation)
			{
				return GameWorkData.Instance.dataAssaultEvent.selectFormation;
			}
			var sf = __nSelectedFormation;
			// Wraps an index left over from a time when more slots existed, so it stays inside the
			// current slot count.
			if (sf >= nNormalFormationSlot)
			{
				sf = sf % nNormalFormationSlot;
			}
			return sf;
		}
		set
		{
			if (GameWorkData.Instance.isEventFormation)
			{
				nSelectedEventFormation = value;
			}
			else if (GameWorkData.Instance.isForceEventFormation)
			{
				GameData.Instance.forceEventData.nSelectedFormation = value;
			}
			else if (GameWorkData.Instance.isExpeditionFormation)
			{
				GameWorkData.Instance.expedition.nSelectedFormation = value;
			}
			else if (GameWorkData.Instance.isAssaultFormation)
			{
				GameWorkData.Instance.dataAssaultEvent.selectFormation = value;
			}
			else
			{
				__nSelectedFormation = value;
			}
		}
	}

	/// <summary>
	/// Same routing as nSelectedFormation, but the normal branch returns the stored index without
	/// the modulo wrap.
	/// </summary>
	public int nSelectedFormationIgnoreLimit
	{
		get
		{
			if (GameWorkData.Instance.isEventFormation)
			{
				return nSelectedEventFormation;
			}
			else if (GameWorkData.Instance.isForceEventFormation)
			{
				return GameData.Instance.forceEventData.nSelectedFormation;
			}
			else if (GameWorkData.Instance.isExpeditionFormation)
			{
				return GameWorkData.Instance.expedition.nSelectedFormation;
			}
			else if (GameWorkData.Instance.isAssaultFormation)
			{
				return GameWorkData.Instance.dataAssaultEvent.selectFormation;
			}
			return __nSelectedFormation;
		}
		
	}

	public int nBattleCount { get; set; }							// 戦闘回数
	public int nDisplayBattleCount { get; set; }					// ポップアップ表示用戦闘回数
	public int nClearEmergencyReportID { get; set; }				// 緊急時から復帰した時に設定する回収用の緊急伝達ID

	public DateTime[] arCostLimitExpire { get; set; }				// 編成上限
	public DateTime[] arCostLimitExpireActual { get; set; }			// 編成上限の実際の期限（クエスト再挑戦で秒数が回復するように）

	public int nDailyDungeonClear { get; set; }						// デイリーダンジョン挑戦回数

	public DateTime canTweetLeaderTime { get; set; }				// 「つぶやく」が解放されるまでの時間

	public DateTime[] arSponsorLimitExpire { get; set; }			// サポート制限期限
	public int[] anSponsorLimitExpireRemain { get; set; }			// サポート制限残り

	public int nRankMatchRank { get; set; }							// ランクマッチのランク

	/// <summary>
	/// While a coop event object exists, reads come from it. The setter writes both it and the
	/// local field, so the local value is still current once the event object is gone.
	/// </summary>
	public int nCoopPoint															// 共闘報酬ポイント
	{
		get
		{
			if (GameWorkData.Instance.dataCoopEvent != null)
			{
				return GameWorkData.Instance.dataCoopEvent.nCoopPoint;
			}

			return __nCoopPoint;
		}
		set
		{
			if (GameWorkData.Instance.dataCoopEvent != null)
			{
				GameWorkData.Instance.dataCoopEvent.nCoopPoint = value;
			}

			__nCoopPoint = value;
		}
	}

	/// <summary>
	/// Has no local storage at all. Every read and write goes to GameData's force event data, which
	/// must be non-null.
	/// </summary>
	public int nForcePoint															// 重装備報酬ポイント
	{
		get
		{
			return GameData.Instance.forceEventData.nPoint;
		}
		set
		{
			GameData.Instance.forceEventData.nPoint = value;
		}
	}

	
	public int nStonePay { get; set; } // 課金ストーン
	public int nStoneFree { get; set; } // 無料ストーン

	/// <summary>
	/// Replaced wholesale in RecieveData, so its length follows the server array after the first
	/// receive.
	/// </summary>
	public bool[] premiumFormationSlot { get; private set; }	// プレミアムフラグによる追加スロット
	private int[] additionalFormationSlot { get; set; }			// 追加スロット数
	/// <summary>
	/// The setter also seeds GameWorkData.nSelectedWarGod, but only when no positive selection
	/// exists there, so an existing choice is kept.
	/// </summary>
	public int nLastWarGod															// 最後に戦ったウォーグッド
	{
		get
		{
			return __nLastWarGod;
		}
		set
		{
			__nLastWarGod = value;
			if (GameWorkData.Instance.nSelectedWarGod <= 0)
			{
				GameWorkData.Instance.nSelectedWarGod = value;
			}
		}
	}
	public int nShizuku { get; set; } // 雫
	public DateTime firstPressStartTime { get; set; }				// FirstPress開始（nSaveCountが1の時に書き込む）
	public bool bHaveFirstPressLimitedSale { get; set; }			// FirstPress限定販売済みかどうか（複数端末から購入されている可能性があるので、こちらではbFirstPressTimeOverがfalseでも判定に使用しない）
	public int nVideoAdsWatchCount { get; set; }					// 動画広告視聴回数
	/// <summary>
	/// When true, RecieveData takes the formation selections from the server and skips the stone
	/// analytics.
	/// </summary>
	public bool isLoginGetData = false;
	/// <summary>
	/// Suppresses the stone-gain analytics events in RecieveData.
	/// </summary>
	public bool ignoreStoneEvent = false;



	/// <summary>
	/// The array sizes set here fix the counts RWInside loops over and the indexes used elsewhere:
	/// three premium tiers, six active sponsors, four limited sponsors, four cost expansions, and
	/// three sponsor limits. Several assignments, such as nSelectedFormation, nCoopPoint and
	/// nLastWarGod, go through property setters that touch GameWorkData.Instance, so that singleton
	/// must already exist when this object is built.
	/// </summary>
	public SelfData()
	{
		nLevel = 1;
		nMaxLevel = 100;
		uExp = 0;
		name = "Player";
		nFriendPoint = 0;
		nStone = 0;
		nEmployTicket = 0;
		nCredit = 0;
		nSearchTicket = 0;
		nSearchID = 0;
		nItemLimit = 0;
		nPlayerLimit = 0;
		nEnergyLimit = 0;
		nCostLimit = 0;
		nFriendLimit = 0;
		nEnergy = 0;
		nEnergyMaxBase = 0;
		nEnergyRecoverStarted = 0;
		nEnergyRecoverSecond = 0;
		premiumActive = new bool[3];
		premiumExpire = new DateTime[3];
		premiumLoginCount = new int[3];
		premiumContinuationCount = new int[3];
		nLeader = 0;
		anSponsorActive = new int[6];
		anSponsorLimited = new int[4];
		aSponsorActiveSetDate = new DateTime[6];
		aSponsorLimitedSetDate = new DateTime[4];
		nSelectedEventFormation = 0;
		nSelectedFormation = 0;
		nBattleCount = 0;
		nDisplayBattleCount = 0;
		nClearEmergencyReportID = 0;
		arCostLimitExpire = new DateTime[4];
		arCostLimitExpireActual = new DateTime[4];
		nDailyDungeonClear = 0;
		canTweetLeaderTime = new DateTime();
		arSponsorLimitExpire = new DateTime[3];
		anSponsorLimitExpireRemain = new int[3];
		nRankMatchRank = 0;
		nCoopPoint = 0;
		nStonePay = 0;
		nStoneFree = 0;
		premiumFormationSlot = new bool[(int)FormationDivision.Max];
		additionalFormationSlot = new int[(int)FormationDivision.Max];
		nLastWarGod = 0;
		nShizuku = 0;
		firstPressStartTime = new DateTime();
		bHaveFirstPressLimitedSale = false;
		nVideoAdsWatchCount = 0;
	}

	/// <summary>
	/// One routine serves both saving and loading. Each data call is handed the current value and
	/// its return is assigned back. The order of calls is the stream layout, so inserting, removing
	/// or reordering a call shifts every later field.
	/// </summary>
	protected override SavedBaseData RWInside( DataRW data, object param )
	{
		// Signed ints pass through uint casts. Under C#'s default unchecked conversion, a negative
		// value survives the round trip; for example, -1 becomes 4294967295 and back to -1.
		nLevel						= (int)data.RW_MS((uint)nLevel);
		uExp						= data.RW_MS(uExp);
		name						= data.RW(name);
		nFriendPoint				= (int)data.RW_MS((uint)nFriendPoint);
		nStone						= (int)data.RW_MS((uint)nStone);
		nEmployTicket				= data.RW_MSU(nEmployTicket);
		nCredit						= (int)data.RW_MS((uint)nCredit);
		nSearchTicket				= (int)data.RW_MS((uint)nSearchTicket);
		nSearchID					= data.RW_MS(nSearchID);
		nItemLimit					= (int)data.RW_MS((uint)nItemLimit);
		nPlayerLimit				= (int)data.RW_MS((uint)nPlayerLimit);
		nEnergyLimit				= (int)data.RW_MS((uint)nEnergyLimit);
		nCostLimit					= (int)data.RW_MS((uint)nCostLimit);
		nFriendLimit				= (int)data.RW_MS((uint)nFriendLimit);
		// Reads through the nEnergy getter, so a save stores the regenerated stamina, and a load
		// puts it into the raw snapshot.
		nEnergy						= (int)data.RW_MS((uint)nEnergy);
		nEnergyMaxBase				= (int)data.RW_MS((uint)nEnergyMaxBase);
		nEnergyRecoverStarted		= (int)data.RW_MS((uint)nEnergyRecoverStarted);
		nEnergyRecoverSecond		= (int)data.RW_MS((uint)nEnergyRecoverSecond);
		for ( int i = 0;i < premiumActive.Length;i++ )	{ premiumActive[i]			= data.RW(premiumActive[i]); }
		// Dates are stored as their ToString text and parsed back with Convert.ToDateTime. Both
		// use the current culture, so the round trip relies on the same culture at save and load.
		for ( int i = 0;i < premiumExpire.Length;i++ )	{ premiumExpire[i]			= Convert.ToDateTime(data.RW(premiumExpire[i].ToString())); }
		for ( int i = 0;i < premiumLoginCount.Length;i++ )	{ premiumLoginCount[i]			= (int)data.RW((uint)premiumLoginCount[i]); }
		// A fixed zero occupies this position in the stream, and the value read here is discarded.
		// Removing the call would misalign every field after it.
		data.RW_MS(0u);
		nLeader						= data.RW_MS(nLeader);
		int j = 0;
		for ( j = 0;j < anSponsorActive.Length;j++ )		{ anSponsorActive[j]		= (int)data.RW_MS((uint)anSponsorActive[j]); }
		for ( j = 0;j < anSponsorLimited.Length;j++ )	{ anSponsorLimited[j]		= (int)data.RW_MS((uint)anSponsorLimited[j]); }
		for ( j = 0;j < aSponsorActiveSetDate.Length;j++ )	{ aSponsorActiveSetDate[j]	= Convert.ToDateTime(data.RW(aSponsorActiveSetDate[j].ToString())); }
		for ( j = 0;j < aSponsorLimitedSetDate.Length;j++ )	{ aSponsorLimitedSetDate[j]= Convert.ToDateTime(data.RW(aSponsorLimitedSetDate[j].ToString())); }
		nSelectedEventFormation		= (int)data.RW_MS((uint)nSelectedEventFormation);
		// Goes through the routed property, so if a mode flag is set during save or load, that
		// mode's selection is stored or overwritten instead of the normal one.
		nSelectedFormation			= (int)data.RW_MS((uint)nSelectedFormation);
		nBattleCount				= (int)data.RW_MS((uint)nBattleCount);
		nDisplayBattleCount			= (int)data.RW_MS((uint)nDisplayBattleCount);
		nClearEmergencyReportID		= (int)data.RW_MS((uint)nClearEmergencyReportID);
		for ( int i = 0;i < arCostLimitExpire.Length;i++ )	{ arCostLimitExpire[i]		= Convert.ToDateTime(data.RW(arCostLimitExpire[i].ToString())); }
		for ( int i = 0;i < arCostLimitExpireActual.Length;i++ )	{ arCostLimitExpireActual[i]		= Convert.ToDateTime(data.RW(arCostLimitExpireActual[i].ToString())); }
		nDailyDungeonClear			= data.RW_MSU(nDailyDungeonClear);
		canTweetLeaderTime			= Convert.ToDateTime(data.RW(canTweetLeaderTime.ToString()));
		for ( int i = 0;i < arSponsorLimitExpire.Length;i++ )	{ arSponsorLimitExpire[i]	= Convert.ToDateTime(data.RW(arSponsorLimitExpire[i].ToString())); }
		// Uses arSponsorLimitExpire.Length as the bound for the remain array. Both arrays are
		// created with three entries, so the shared bound covers both.
		for ( int i = 0;i < arSponsorLimitExpire.Length;i++ )	{ anSponsorLimitExpireRemain[i]	= data.RW_MS(anSponsorLimitExpireRemain[i]); }
		nRankMatchRank				= (int)data.RW_MS((uint)nRankMatchRank);
		// Goes through the property, so an active coop event's point count is what gets saved.
		nCoopPoint					= (int)data.RW_MS((uint)nCoopPoint);
		nStonePay					= (int)data.RW_MS((uint)nStonePay);
		nStoneFree					= (int)data.RW_MS((uint)nStoneFree);
		// The explicit indexes are the layout: entries 0 to 2, then the continuation counts, then
		// entry 3. The Expedition slot entries therefore sit after the continuation counts rather
		// than next to the other three.
		premiumFormationSlot[0]		= data.RW(premiumFormationSlot[0]);
		premiumFormationSlot[1]		= data.RW(premiumFormationSlot[1]);
		premiumFormationSlot[2]		= data.RW(premiumFormationSlot[2]);
		additionalFormationSlot[0]	= data.RW_MSU(additionalFormationSlot[0]);
		additionalFormationSlot[1]	= data.RW_MSU(additionalFormationSlot[1]);
		additionalFormationSlot[2]	= data.RW_MSU(additionalFormationSlot[2]);
        for (int i = 0; i < premiumContinuationCount.Length; i++) { premiumContinuationCount[i] = (int)data.RW((uint)premiumContinuationCount[i]); }
        premiumFormationSlot[3]		= data.RW(premiumFormationSlot[3]);
		additionalFormationSlot[3]	= data.RW_MSU(additionalFormationSlot[3]);
		nShizuku					= (int)data.RW_MS((uint)nShizuku);
		firstPressStartTime			= Convert.ToDateTime(data.RW(firstPressStartTime.ToString()));
		bHaveFirstPressLimitedSale	= data.RW(bHaveFirstPressLimitedSale);
		nVideoAdsWatchCount			= (int)data.RW_MS((uint)nVideoAdsWatchCount);
		return this;
	}

	//
	// 送受通信データ
	//
	public override SavedBaseData RecieveData( NetworkData_Base _data )
	{
		// If the argument is not a NetworkData, the as-cast yields null and the first member
		// access below throws.
		NetworkData		data = _data as NetworkData;
		// 分析用です
		if (nLevel != 1 && nLevel < data.lv )
		{
			// Sends one rank-up event per multiple of ten crossed. For a local level of 23, k
			// starts at floor(2.3)*10+10 = 30; with a server level of 47, the events are "30" and
			// "40". This is skipped while the local level is still 1, the constructor default.
			for (int k = Mathf.FloorToInt(nLevel * 0.1f) * 10 + 10; k <= data.lv; k += 10)
			{
				GameController.AdPluginDoEvent(GameController.AdPluginActionKey.RankUp, k.ToString());
			}
		}

		// Must run before nStone is overwritten below, since the gain is the server value minus
		// the old local value. Gains are reported in chunks of at most 20: a gain of 45 sends
		// "20", "20", "5", and a gain of exactly 20 sends a single "20".
		if (!isLoginGetData && !ignoreStoneEvent) {
			int addStone = data.st - nStone;
			if (addStone > 0)
            {
				while (addStone > 20)
                {
					addStone -= 20;
					GameController.AdPluginDoEvent(GameController.AdPluginActionKey.GetStone, "20");
				}
				GameController.AdPluginDoEvent(GameController.AdPluginActionKey.GetStone, addStone.ToString());
			}
		}


		// From here on, server values overwrite local state. nEnergy goes through its setter into
		// the raw snapshot.
		nLevel						= data.lv;
		nMaxLevel					= data.mlv;
		uExp						= data.ex;
		name						= data.nm;
		nFriendPoint				= data.fp;
		nStone						= data.st;
		nEmployTicket				= data.et;
		nCredit						= data.crt;
		nSearchTicket				= data.gt;
		nSearchID					= data.si;
		nItemLimit					= data.il;
		nPlayerLimit				= data.pl;
		nEnergyLimit				= data.el;
		nCostLimit					= data.cl;
		nFriendLimit				= data.fl;
		nEnergy						= data.en;
		nEnergyMaxBase				= data.em;
		nEnergyRecoverStarted		= data.est;
		nEnergyRecoverSecond		= data.ese;
		premiumActive[(int)FormationDivision.Normal]	= data.pa1;
		premiumActive[(int)FormationDivision.Force]		= data.pa2;
		premiumActive[(int)FormationDivision.Event]		= data.pa3;
		// Convert.ToDateTime returns DateTime.MinValue for a null string, and throws for text it
		// cannot parse.
		premiumExpire[(int)FormationDivision.Normal]	= Convert.ToDateTime(data.pe1);
		premiumExpire[(int)FormationDivision.Force]		= Convert.ToDateTime(data.pe2);
		premiumExpire[(int)FormationDivision.Event]		= Convert.ToDateTime(data.pe3);

        premiumLoginCount[(int)FormationDivision.Normal] = data.plc1;
        premiumLoginCount[(int)FormationDivision.Force] = data.plc2;
        premiumLoginCount[(int)FormationDivision.Event] = data.plc3;

		nLeader						= data.ld;
		anSponsorActive[(int)ConstSponsor.Type.DOUBLE_GOLD	]  = data.sa1;
		anSponsorActive[(int)ConstSponsor.Type.DOUBLE_EXP	]  = data.sa2;
		anSponsorActive[(int)ConstSponsor.Type.DOUBLE_DROP	]  = data.sa3;
		anSponsorActive[(int)ConstSponsor.Type.SILVER_BOX	]  = data.sa4;
		anSponsorActive[(int)ConstSponsor.Type.GOLD_BOX		]  = data.sa5;
		anSponsorActive[(int)ConstSponsor.Type.BRONZE_BOX	]  = data.sa6;
		anSponsorLimited[(int)ConstSponsor.Limit.DOUBLE_GOLD	]  = data.sl1;
		anSponsorLimited[(int)ConstSponsor.Limit.DOUBLE_EVAL	]  = data.sl2;
		anSponsorLimited[(int)ConstSponsor.Limit.DOUBLE_DROP	]  = data.sl3;
		anSponsorLimited[(int)ConstSponsor.Limit.CALL_FRIEND	]  = data.sl4;
		aSponsorActiveSetDate[(int)ConstSponsor.Type.DOUBLE_GOLD	] = Convert.ToDateTime(data.sad1);
		aSponsorActiveSetDate[(int)ConstSponsor.Type.DOUBLE_EXP	] = Convert.ToDateTime(data.sad2);
		aSponsorActiveSetDate[(int)ConstSponsor.Type.DOUBLE_DROP	] = Convert.ToDateTime(data.sad3);
		aSponsorActiveSetDate[(int)ConstSponsor.Type.SILVER_BOX	] = Convert.ToDateTime(data.sad4);
		aSponsorActiveSetDate[(int)ConstSponsor.Type.GOLD_BOX		] = Convert.ToDateTime(data.sad5);
		aSponsorActiveSetDate[(int)ConstSponsor.Type.BRONZE_BOX	] = Convert.ToDateTime(data.sad6);
		aSponsorLimitedSetDate[(int)ConstSponsor.Limit.DOUBLE_GOLD	] = Convert.ToDateTime(data.sld1);
		aSponsorLimitedSetDate[(int)ConstSponsor.Limit.DOUBLE_EVAL	] = Convert.ToDateTime(data.sld2);
		aSponsorLimitedSetDate[(int)ConstSponsor.Limit.DOUBLE_DROP	] = Convert.ToDateTime(data.sld3);
		aSponsorLimitedSetDate[(int)ConstSponsor.Limit.CALL_FRIEND	] = Convert.ToDateTime(data.sld4);

		// Only on the login fetch are the selections written to the backing fields directly,
		// bypassing mode routing. Later receives keep the client's current choice.
		if ( isLoginGetData )
		{
			__nSelectedFormation		= data.sf;
			nSelectedEventFormation		= data.sef;
		}
		nBattleCount				= data.bc;
		nDisplayBattleCount			= data.dbc;
		nClearEmergencyReportID		= data.cer;
		arCostLimitExpire[(int)ConstCostExpand.Type.QUEST_1			]	= Convert.ToDateTime(data.ce1);
		arCostLimitExpire[(int)ConstCostExpand.Type.QUEST_2			]	= Convert.ToDateTime(data.ce2);
		arCostLimitExpire[(int)ConstCostExpand.Type.SINGLE_BATTLE	]	= Convert.ToDateTime(data.ce3);
		arCostLimitExpire[(int)ConstCostExpand.Type.INFINITY_WALL	]	= Convert.ToDateTime(data.ce4);
		// The server sends remaining seconds, which are turned into absolute local times. For
		// example, newce1 = 3600 makes IsCostExpand(QUEST_1) true for the next hour.
		// CreateSendData converts these times back to seconds.
		arCostLimitExpireActual[(int)ConstCostExpand.Type.QUEST_1		]	= DateTime.Now.AddSeconds((double)data.newce1);
		arCostLimitExpireActual[(int)ConstCostExpand.Type.QUEST_2			]	= DateTime.Now.AddSeconds((double)data.newce2);
		arCostLimitExpireActual[(int)ConstCostExpand.Type.SINGLE_BATTLE	]	= DateTime.Now.AddSeconds((double)data.newce3);
		arCostLimitExpireActual[(int)ConstCostExpand.Type.INFINITY_WALL	]	= DateTime.Now.AddSeconds((double)data.newce4);
		nDailyDungeonClear			= data.ddc;
		canTweetLeaderTime			= DateTime.Now.AddSeconds((double)data.ltt);
		arSponsorLimitExpire[(int)ConstSponsorExpand.Type.NORMAL_DUNGEON]	= Convert.ToDateTime(data.se1);
		arSponsorLimitExpire[(int)ConstSponsorExpand.Type.BOSS_BATTLE	]	= Convert.ToDateTime(data.se2);
		arSponsorLimitExpire[(int)ConstSponsorExpand.Type.RANK_BATTLE	]	= Convert.ToDateTime(data.se3);
		anSponsorLimitExpireRemain[(int)ConstSponsorExpand.Type.NORMAL_DUNGEON] = data.ser1;
		anSponsorLimitExpireRemain[(int)ConstSponsorExpand.Type.BOSS_BATTLE	] = data.ser2;
		anSponsorLimitExpireRemain[(int)ConstSponsorExpand.Type.RANK_BATTLE	] = data.ser3;
		nRankMatchRank						= data.rmr;
		nCoopPoint							= data.cpt;
		nStonePay							= data.stp;
		nStoneFree							= data.stf;
		// Replaces the constructor's arrays with the server's arrays by reference. The length now
		// comes from the server, and the slot getters need at least four entries.
		premiumFormationSlot				= data.pfs;
		additionalFormationSlot				= data.afs;
		// Assigned through the property, so it may also seed GameWorkData.nSelectedWarGod.
		nLastWarGod							= data.lwg;
        premiumContinuationCount[(int)FormationDivision.Normal] = data.ptc1;
        premiumContinuationCount[(int)FormationDivision.Force] = data.ptc2;
        premiumContinuationCount[(int)FormationDivision.Event] = data.ptc3;

        nShizuku							= data.szk;
		firstPressStartTime					= Convert.ToDateTime(data.fpst);
		bHaveFirstPressLimitedSale			= data.fpls;
		nVideoAdsWatchCount					= data.vawc;

		// Baseline for GetNowEnergy. Regeneration is measured from this moment, with
		// nEnergyRecoverStarted as the seconds already elapsed on the server side.
		GameWorkData.Instance.nClientCountStarted = (int)Time.time;
		return this;
	}

	/// <summary>
	/// Builds the outgoing payload. Stamina goes out through the getter, so it includes
	/// regeneration, and sf takes the raw normal selection rather than the routed, wrapped
	/// property. Absolute local times go back out as remaining seconds truncated toward zero, so
	/// 90.7 seconds left sends 90 and an expired time sends a negative number.
	/// </summary>
	public override SavedBaseData.NetworkData_Base CreateSendData()
	{
		var data = new NetworkData () {
			lv							= nLevel,
			mlv							= nMaxLevel,
			ex							= uExp,
			nm							= name,
			fp							= nFriendPoint,
			st							= nStone,
			et							= nEmployTicket,
			crt							= nCredit,
			gt							= nSearchTicket,
			el							= nEnergyLimit,
			cl							= nCostLimit,
			fl							= nFriendLimit,
			en							= nEnergy,
			em							= nEnergyMaxBase,
			est							= nEnergyRecoverStarted,
			ese							= nEnergyRecoverSecond,
			pa1							= premiumActive[(int)FormationDivision.Normal],
			pa2							= premiumActive[(int)FormationDivision.Force],
			pa3							= premiumActive[(int)FormationDivision.Event],
			pe1							= premiumExpire[(int)FormationDivision.Normal].ToString(),
			pe2							= premiumExpire[(int)FormationDivision.Force].ToString(),
			pe3							= premiumExpire[(int)FormationDivision.Event].ToString(),
         plc1                        = premiumLoginCount[(int)FormationDivision.Normal],
         plc2                        = premiumLoginCount[(int)FormationDivision.Force],
         plc3                        = premiumLoginCount[(int)FormationDivision.Event],
			sa1							= anSponsorActive[(int)ConstSponsor.Type.DOUBLE_GOLD	],
			sa2							= anSponsorActive[(int)ConstSponsor.Type.DOUBLE_EXP		],
			sa3							= anSponsorActive[(int)ConstSponsor.Type.DOUBLE_DROP	],
			sa4							= anSponsorActive[(int)ConstSponsor.Type.SILVER_BOX		],
			sa5							= anSponsorActive[(int)ConstSponsor.Type.GOLD_BOX		],
			sa6							= anSponsorActive[(int)ConstSponsor.Type.BRONZE_BOX		],
			sl1							= anSponsorLimited[(int)ConstSponsor.Limit.DOUBLE_GOLD	],
			sl2							= anSponsorLimited[(int)ConstSponsor.Limit.DOUBLE_EVAL	],
			sl3							= anSponsorLimited[(int)ConstSponsor.Limit.DOUBLE_DROP	],
			sl4							= anSponsorLimited[(int)ConstSponsor.Limit.CALL_FRIEND	],
			sad1						= aSponsorActiveSetDate[(int)ConstSponsor.Type.DOUBLE_GOLD	].ToString(),
			sad2						= aSponsorActiveSetDate[(int)ConstSponsor.Type.DOUBLE_EXP	].ToString(),
			sad3						= aSponsorActiveSetDate[(int)ConstSponsor.Type.DOUBLE_DROP	].ToString(),
			sad4						= aSponsorActiveSetDate[(int)ConstSponsor.Type.SILVER_BOX	].ToString(),
			sad5						= aSponsorActiveSetDate[(int)ConstSponsor.Type.GOLD_BOX		].ToString(),
			sad6						= aSponsorActiveSetDate[(int)ConstSponsor.Type.BRONZE_BOX	].ToString(),
			sld1						= aSponsorLimitedSetDate[(int)ConstSponsor.Limit.DOUBLE_GOLD	].ToString(),
			sld2						= aSponsorLimitedSetDate[(int)ConstSponsor.Limit.DOUBLE_EVAL	].ToString(),
			sld3						= aSponsorLimitedSetDate[(int)ConstSponsor.Limit.DOUBLE_DROP	].ToString(),
			sld4						= aSponsorLimitedSetDate[(int)ConstSponsor.Limit.CALL_FRIEND	].ToString(),
			sf							= __nSelectedFormation,
			sef							= nSelectedEventFormation,
			bc							= nBattleCount,
			dbc							= nDisplayBattleCount,
			cer							= nClearEmergencyReportID,
			ce1							= arCostLimitExpire[(int)ConstCostExpand.Type.QUEST_1			].ToString(),
			ce2							= arCostLimitExpire[(int)ConstCostExpand.Type.QUEST_2			].ToString(),
			ce3							= arCostLimitExpire[(int)ConstCostExpand.Type.SINGLE_BATTLE		].ToString(),
			ce4							= arCostLimitExpire[(int)ConstCostExpand.Type.INFINITY_WALL		].ToString(),
			ddc							= nDailyDungeonClear,
			ltt							= (int)(canTweetLeaderTime - DateTime.Now).TotalSeconds,
			newce1						= (int)(arCostLimitExpireActual[(int)ConstCostExpand.Type.QUEST_1			] - DateTime.Now).TotalSeconds,
			newce2						= (int)(arCostLimitExpireActual[(int)ConstCostExpand.Type.QUEST_2			] - DateTime.Now).TotalSeconds,
			newce3						= (int)(arCostLimitExpireActual[(int)ConstCostExpand.Type.SINGLE_BATTLE		] - DateTime.Now).TotalSeconds,
			newce4						= (int)(arCostLimitExpireActual[(int)ConstCostExpand.Type.INFINITY_WALL		] - DateTime.Now).TotalSeconds,
			se1							= arSponsorLimitExpire[(int)ConstSponsorExpand.Type.NORMAL_DUNGEON	].ToString(),
			se2							= arSponsorLimitExpire[(int)ConstSponsorExpand.Type.BOSS_BATTLE		].ToString(),
			se3							= arSponsorLimitExpire[(int)ConstSponsorExpand.Type.RANK_BATTLE		].ToString(),
			ser1						= anSponsorLimitExpireRemain[(int)ConstSponsorExpand.Type.NORMAL_DUNGEON],
			ser2						= anSponsorLimitExpireRemain[(int)ConstSponsorExpand.Type.BOSS_BATTLE	],
			ser3						= anSponsorLimitExpireRemain[(int)ConstSponsorExpand.Type.RANK_BATTLE	],
			rmr							= nRankMatchRank,
			cpt							= nCoopPoint,
			stp							= nStonePay,
			stf							= nStoneFree,
			pfs							= premiumFormationSlot,
			afs							= additionalFormationSlot,
			lwg							= nLastWarGod,
			ptc1							= premiumContinuationCount[(int)FormationDivision.Normal],
			ptc2							= premiumContinuationCount[(int)FormationDivision.Force],
			ptc3							= premiumContinuationCount[(int)FormationDivision.Event],
			szk							= nShizuku,
			fpst							= firstPressStartTime.ToString(),
			fpls							= bHaveFirstPressLimitedSale,
			vawc							= nVideoAdsWatchCount,
		};
		return data;
	}

	//
	// 便利関数 - 経験値とかプレミアムとか
	//
	public ConstSelfLevelData GetLevelData() {
		// Reloads from the level table only when the level has changed since the last call. The
		// table is indexed directly by level number.
		if ( nLevel != __nLevel_bak ) {
			__nLevel_bak = nLevel;
			__selfLevelData_bak = ConstData.Instance.selfLevelData[nLevel];
		}
		return __selfLevelData_bak;
	}
	/// <summary>
	/// Max level is recognised by the level data requiring zero experience to the next level.
	/// </summary>
	public bool isMaxLevel() { return uNextExp == 0; }
	public uint uNextExp { get { return GetLevelData().uExp; } }										// 次のレベルまでに必要
	/// <summary>
	/// Adds 10 to the base cost limit for each of the four cost expansions still active. For
	/// example, a base of 60 with two active expansions gives 80.
	/// </summary>
	public int nMaxCost
	{
		get
		{
			int	nCost = nCostLimit;
			for (int i = 0; i < 4; i++)
			{
				if ( IsCostExpand((int)i) )
				{
					nCost	+= 10;
				}
			}

			return nCost;
		}
	}																			// 編成コスト
	public int nMaxPower { get { return GetLevelData().nMaxPower; } }									// 最大編成power

	/// <summary>
	/// Returns the number of levels gained. With uExp 30 and a next-level requirement of 100,
	/// adding 250 first spends 70 to level up. If the next requirements are 120 and then 150, it
	/// spends 120 more, and the remaining 60 becomes uExp, returning 2.
	/// </summary>
	public int AddExp( uint uExpAdd )
	{
		int previousLevel = nLevel;
		// 経験値を加算し、必要なら昇格処理をする
		while ( isMaxLevel() == false && uExpAdd >= uNextExp - uExp ) {
			// 今のレベルの末尾まで経験値を足し、レベルアップ
			uExpAdd -= uNextExp - uExp;
			nLevel++;
			uExp = 0;
		}

		uExp += uExpAdd;
		// The clamp keeps uExp at or below uNextExp, which keeps the unsigned subtraction in the
		// loop from wrapping. At max level uNextExp is 0, so experience stays at 0.
		if ( uExp > uNextExp ) { uExp = uNextExp; }
		return nLevel - previousLevel;
	}

	/// <summary>
	/// IsPremium checks expiry against server time, but IsPremiumPurchasable and IsCostExpand
	/// compare against the device clock. Sponsor buying is allowed while fewer than 2678400 seconds
	/// remain.
	/// </summary>
	public bool IsPremium(int nType) { return premiumActive[nType] && DateTime.Compare(premiumExpire[nType], NetworkDateTime.ServerTimeNow) >= 0; }
	public bool IsPremiumPurchasable(int nType) { return DateTime.Compare(premiumExpire[nType], DateTime.Today.AddDays(28)) < 0; }
	public bool IsCostExpand(int nIndex) { return DateTime.Compare(arCostLimitExpireActual[nIndex], DateTime.Now) >= 0; }
	public bool IsSponsorExpand(int nIndex) { return anSponsorLimitExpireRemain[nIndex] > 0; }
	public bool IsSponsorExpandBuyOK(int nIndex) { return anSponsorLimitExpireRemain[nIndex] < 2678400; }

	/// <summary>
	/// Each of these is the same test as IsPremium with index 0, 1 or 2.
	/// </summary>
	public bool IsPremium1 { get { return (premiumActive[(int)SelfData.FormationDivision.Normal] && DateTime.Compare(premiumExpire[(int)SelfData.FormationDivision.Normal], NetworkDateTime.ServerTimeNow) >= 0); } }
	public bool IsPremium2 { get { return (premiumActive[(int)SelfData.FormationDivision.Force] && DateTime.Compare(premiumExpire[(int)SelfData.FormationDivision.Force], NetworkDateTime.ServerTimeNow) >= 0); } }
	public bool IsPremium3 { get { return (premiumActive[(int)SelfData.FormationDivision.Event] && DateTime.Compare(premiumExpire[(int)SelfData.FormationDivision.Event], NetworkDateTime.ServerTimeNow) >= 0); } }

	/// <summary>
	/// Base of 5 slots. When the division's premium slot flag is set, each active premium tier adds
	/// one. Additional slots are then added: with the flag on, tiers 1 and 3 active, and 2
	/// additional, the result is 9. nSelectedFormation wraps by this value.
	/// </summary>
	public int nNormalFormationSlot																			// 通常の編成スロット数
	{
		get
		{
			int slot = 5;
			if (premiumFormationSlot[(int)FormationDivision.Normal])
			{
				slot += IsPremium1 ? 1 : 0;
				slot += IsPremium2 ? 1 : 0;
				slot += IsPremium3 ? 1 : 0;
			}
			//通常スロットしか追加しない
			slot += additionalFormationSlot[(int)FormationDivision.Normal];
			return slot;
		}
	}

	public int nForceFormationSlot																			// 重装備の編成スロット数
	{
		get
		{
			int slot = 5;
			if (premiumFormationSlot[(int)FormationDivision.Force])
			{
				slot += IsPremium1 ? 1 : 0;
				slot += IsPremium2 ? 1 : 0;
				slot += IsPremium3 ? 1 : 0;
			}
			slot += additionalFormationSlot[(int)FormationDivision.Force];
			return slot;
		}
	}

	public int nEventFormationSlot																			// 小隊イベントの編成スロット数
	{
		get
		{
			int slot = 5;

			if (premiumFormationSlot[(int)FormationDivision.Event])
			{
				slot += IsPremium1 ? 1 : 0;
				slot += IsPremium2 ? 1 : 0;
				slot += IsPremium3 ? 1 : 0;
			}
			slot += additionalFormationSlot[(int)FormationDivision.Event];

			//最初に緑印が付いている編成の次から、黄色などの印が付いている編成になるように
			int lastGreen = 0;
			// Only in event formation mode, it scans formation indexes 20+slot through 29 and
			// remembers the last locked one. With slot 6 and a lock at index 27, the result is 27
			// - 20 + 1 = 8 instead of 6.
			if (GameWorkData.Instance.isEventFormation && GameData.Instance.eventWorkData != null)
			{
				for (int i = 20 + slot; i < 30; i++)
				{
					if (GameData.Instance.eventWorkData.IsLockedFormation(i))
					{
						lastGreen = i - 20;
					}
				}
			}
			//完全解放の場合は、常にスロット数で更新する
			if (lastGreen > 0)
			{
				//ロック数 + 1
				return lastGreen + 1;
			}
			return slot;
		}
	}

	public int nExpeditionFormationSlot																			// 遠征の編成スロット数
	{
		get
		{
			// Starts from the expedition's own formation count, or 1 when no expedition data
			// exists, then applies the same premium and additional rules as the other divisions.
			int slot = 1;
			if (GameWorkData.Instance.expedition != null)
			{
				slot = GameWorkData.Instance.expedition.nFormationNum;
			}
			if (premiumFormationSlot[(int)FormationDivision.Expedition])
			{
				slot += IsPremium1 ? 1 : 0;
				slot += IsPremium2 ? 1 : 0;
				slot += IsPremium3 ? 1 : 0;
			}
			slot += additionalFormationSlot[(int)FormationDivision.Expedition];
			return slot;
		}
	}

	public int nAssaultFormationSlot																			// アサルトの編成スロット数
	{
		get
		{
			// Defaults to 0 slots. The current assault event's dungeon limit applies first. In
			// assault formation mode, a selected dungeon's limit replaces it. dataAssaultEvent is
			// accessed without a null check.
			int slot = 0;
			if (GameWorkData.Instance.dataAssaultEvent.dbAssaultData.nEventID > 0)
			{
				ConstAssaultDungeon dungeon = ConstData.Instance.assaultDungeon[GameWorkData.Instance.dataAssaultEvent.dbAssaultData.nEventID];
				slot = dungeon.nFormationLimit;
			}
			if (GameWorkData.Instance.isAssaultFormation && GameWorkData.Instance.dataAssaultEvent.selectedData != null && GameWorkData.Instance.dataAssaultEvent.selectedData.nEventID > 0)
			{
				ConstAssaultDungeon dungeon = ConstData.Instance.assaultDungeon[GameWorkData.Instance.dataAssaultEvent.selectedData.nEventID];
				slot = dungeon.nFormationLimit;
			}
			return slot;
		}
	}

	public int nPremiumExpBonus																			// プレミアムの経験値ボーナス 
	{
		get
		{
			// Tier bonuses stack to at most 35: 20 for tier 1, 10 for tier 2, and 5 for tier 3.
			// nPremiumCreditBonus uses the same table.
			int nBonus = 0;
			if(IsPremium1)
			{
				nBonus += 20;
			}
			if (IsPremium2) 
			{
				nBonus += 10;
			}
			if (IsPremium3) 
			{
				nBonus += 5;
			}
			return nBonus;
		}
	}

	public int nPremiumCreditBonus																			// プレミアムのクレジットボーナス 
	{
		get
		{
			int nBonus = 0;
			if(IsPremium1)
			{
				nBonus += 20;
			}
			if (IsPremium2) 
			{
				nBonus += 10;
			}
			if (IsPremium3) 
			{
				nBonus += 5;
			}
			return nBonus;
		}
	}

	// ユーザの必要要素は内部管理
	// リーダー取得
	public PlayerData GetLeader() {
		// Looks up the player whose unique ID equals nLeader.
		PlayerData	playerData = GameData.Instance.playerData.GetPlayerFromUniqueID(nLeader);
		return playerData;
	}
	public bool IsLeader(PlayerData playerData) {
        // An override flag on the player takes precedence over the ID match.
        if(playerData.isLeaderOverride)
        {
            return playerData.leaderOverride;
        }
        return playerData.uniqueID == nLeader;
    }
    

	//
	// 所得取得
	//
	// スタミナ
	public int GetNowEnergy()
	{
		// Regenerates one point per nEnergyRecoverSecond, using integer division, capped at the
		// limit. With a snapshot of 10, a limit of 50, 300 seconds per point, est 120 and 600
		// seconds since the receive, the result is 10 + 720/300 = 12. A snapshot at or above the
		// limit is returned unchanged, and a zero interval skips the division.
		int nEnergy = __nEnergy;
		if (nEnergy < nEnergyLimit && nEnergyRecoverSecond > 0) 
		{
			nEnergy += (nEnergyRecoverStarted + (int)Time.time - GameWorkData.Instance.nClientCountStarted) / nEnergyRecoverSecond;
			
			if (nEnergy > nEnergyLimit) 
			{
				nEnergy = nEnergyLimit;
			}
		}

		return nEnergy;
	}
	// 所持数
	public int GetTotalItemCount() { return GameData.Instance.equipItemData.GetHaveEquipItemNum() + GameData.Instance.consumableData.TotalCount(); }

	/// <summary>
	/// Sums nRewardNum over table entries from index 1 whose rank equals the current rank and whose
	/// type matches. The scan stops at the first null entry.
	/// </summary>
	public int GetRankMatchRankBonus(ConstRankMatchRankReward.RewardType eType)							// ランクマッチの1位から今のランクまでの報酬をすべて加算する
	{
		int nBonusStone = 0;

		for (int i = 1; i < ConstData.Instance.rankMatchRankReward.Length; ++i)
		{
			if (ConstData.Instance.rankMatchRankReward[i] == null)
			{
				break;
			}

			ConstRankMatchRankReward dbRankReward = ConstData.Instance.rankMatchRankReward[i];
			if (dbRankReward.nRank != nRankMatchRank)
			{
				continue;
			}

			if(dbRankReward.eRewardType != eType)
			{
				continue;
			}

			nBonusStone += dbRankReward.nRewardNum;
		}

		return nBonusStone;

	}





    /// <summary>
    /// Reads the global selfData instance, not this object. TimeSpan.Days truncates, so an expiry 7
    /// days and 23 hours away counts as 7 and still qualifies.
    /// </summary>
    public bool isPremiumContinuationPurchasableDay(int type)
    {
		// 購入可能な期間は、プレミアム＆継続カウントフラグが必要
        return GameData.Instance.selfData.IsPremium(type)
			&& GameData.Instance.selfData.premiumContinuationCount[type] == 0
			&& (GameData.Instance.selfData.premiumExpire[type] - NetworkDateTime.ServerTimeNow).Days <= 7;
    }




}
