/*
 * Holds one limited-time campaign: which effect kind it raises, by what percent, in which world,
 * and which dungeons it covers by ID range and kind flags. Entries come from the server through
 * RecieveData, since RWInside stores nothing. The static helpers walk
 * GameData.Instance.GetLimitEventData slots in order and return the first matching percent or a
 * default. GetLimitCampaign_Percent is the dungeon-aware path, filtering by world and kind, then
 * IsIncludeDungeonKind and the ID range, and the energy helpers scale a cost by its result.
 */
using System;

// 期間限定データクラスのみ切り出し
public class LimitEventData : SavedBaseData
{	
	//
	// メンバ変数
	//
	public int	nID;					// 【ID】									※期間限定キャンペーン中であるか判定する値として有効
	public string strEventName;			// イベント名
	public System.DateTime dateStart;	// 【開始日時】
	public System.DateTime dateEnd;		// 【終了日時】
	public int	nStartID;				// 対象のダンジョンID（From）
	public int	nEndID;					// 対象のダンジョンID（To）
	/// <summary>
	/// Holds an E_KIND_TYPE value as a plain int; the helpers compare it against the enum cast to
	/// int.
	/// </summary>
	public int	nKind;					// 【増加効果種別】
	public int	nPercent;				// 【増加率(%)】							※期間限定キャンペーン中であるか判定する値として有効
	public int	nWorld;					// 設置世界
	/// <summary>
	/// A set of E_DUNGEON_KIND_BITFLAG bits; 0 means the campaign covers every dungeon.
	/// </summary>
	public int	nDungeonKindFlag;		// ダンジョン種別フラグ


	//
	// メソッド
	//
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public LimitEventData() : base() 
	{}

	/// <summary>
	/// ReadWrite
	/// </summary>
	/// <param name="data"></param>
	/// <param name="param"></param>
	/// <returns>自身のクラスを返却</returns>
	protected override SavedBaseData RWInside(DataRW data, System.Object param)
	{
		// Nothing is saved or loaded; every field comes from RecieveData.
		return this;
	}

		/// <summary>
	/// 受け取ったデータをメンバにコピー
	/// </summary>
	/// <param name="data">受け取ったデータ</param>
	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		// _data must be a LimitEventData.NetworkData, or the cast yields null and the next line
		// throws.
		NetworkData data = _data as NetworkData;
		nID						= data.ID;
		strEventName			= data.EventName;
		dateStart				= data.StartDate;
		dateEnd					= data.EndDate;
		nStartID				= data.DungeonID1;
		nEndID					= data.DungeonID2;
		nKind					= data.UpKind;
		nPercent				= data.Percent;
		nWorld					= data.World;
		nDungeonKindFlag		= data.DungeonKindFlag;

		return this;
	}

	// 増加効果種別
	public enum E_KIND_TYPE
	{
		/// <summary>
		/// Values count up from 0 in declaration order, EXP 1 through ASSAULT_ENERGY 13, and are
		/// compared with the UpKind ints received, so new kinds belong at the end.
		/// </summary>
		INVALID = 0,
		EXP,				// 経験値増加
		CREDIT,				// クレジット増加
		DROP,				// ドロップ率増加
		TRAINING,			// 育成増加
		EMERGENCY_INTERVAL,	// 緊急指令発生頻度
		EMERGENCY_TIME,		// 緊急指令継続時間
		EMERGENCY_CLEAR_COUNT,// 緊急指令クリア可能回数
		ENERGY,				// 通常戦闘時の軍資金消費量減
		SUCCESSION,			// 成長率UP
		TREASURE_ENEMY,		// 宝箱の敵配置ダンジョン
		FRIENDPOINT,		// フレンドポイント増加
		ENLIGHTEN,			// 悟り増加
		ASSAULT_ENERGY,		// 襲撃戦闘時の軍資金消費量減
	};

	// ダンジョン種別フラグ
	public enum E_DUNGEON_KIND_BITFLAG
	{
		/// <summary>
		/// Flags combine by OR; for example WEEK_MON plus DAILY is 16 + 4096 = 4112.
		/// </summary>
		SCENARIO_NORMAL			= (1 << 0),
		SCENARIO_EXTRA			= (1 << 1),
		FORCE_EVENT				= (1 << 2),
		EMERGENCY_REPORT		= (1 << 3),
		WEEK_MON				= (1 << 4),
		WEEK_TUE				= (1 << 5),
		WEEK_WED				= (1 << 6),
		WEEK_THU				= (1 << 7),
		WEEK_FRI				= (1 << 8),
		WEEK_SAT				= (1 << 9),
		WEEK_SUN				= (1 << 10),
		WEEK_END				= (1 << 11),
		DAILY					= (1 << 12),
	};



	/// <summary>
	/// 増加値をプロバビリティーチェックして何か手を加える必要があるか？
	/// </summary>
	public static bool IsPercentCheck(LimitEventData.E_KIND_TYPE type, int percent_value)
	{
		// TRAINING counts only above 100, SUCCESSION and ENLIGHTEN only strictly between 0 and
		// 100, and any other kind always passes; so SUCCESSION at 100 returns false while CREDIT
		// at 0 returns true.
		if (type == LimitEventData.E_KIND_TYPE.TRAINING)
		{
			if (percent_value > 100)
			{ return true; }
		}
		else if (type == LimitEventData.E_KIND_TYPE.SUCCESSION)
		{
			if ((0 < percent_value) && (percent_value < 100))
			{ return true; }
		}
		else if (type == LimitEventData.E_KIND_TYPE.ENLIGHTEN)
		{
			if ((0 < percent_value) && (percent_value < 100))
			{ return true; }
		}
		else
		{ return true; }

		return false;
	}

	/// <summary>
	/// 経験値増加率の確率を取得
	/// </summary>
	/// <returns>percent value</returns>
	public static int GetLimitCampaign_Levelup()
	{
		// Stops at the first empty slot and returns the first TRAINING percent found, with no
		// world, dungeon or date filter; defaults to 100.
		for(int i = 0; i < GameDefine.MAX_LIMIT_EVENT; ++i)
		{
			if(GameData.Instance.GetLimitEventData(i) == null)
				break;
			if(E_KIND_TYPE.TRAINING == (E_KIND_TYPE)GameData.Instance.GetLimitEventData(i).nKind)
				return GameData.Instance.GetLimitEventData(i).nPercent;
		}
		return 100;
	}

	/// <summary>
	/// 成長率増加確率を取得
	/// </summary>
	/// <returns>percent value</returns>
	public static int GetLimitCampaign_Successionup()
	{
		for(int i = 0; i < GameDefine.MAX_LIMIT_EVENT; ++i)
		{
			if(GameData.Instance.GetLimitEventData(i) == null)
				break;
			if(E_KIND_TYPE.SUCCESSION == (E_KIND_TYPE)GameData.Instance.GetLimitEventData(i).nKind)
				return GameData.Instance.GetLimitEventData(i).nPercent;
		}
		// Unlike the TRAINING lookup, the default here is 0, not 100.
		return 0;
	}

	/// <summary>
	/// 悟り割引確率を取得
	/// </summary>
	/// <returns>percent value</returns>
	public static int GetLimitCampaign_EnlightenDiscount()
	{
		for(int i = 0; i < GameDefine.MAX_LIMIT_EVENT; ++i)
		{
			if(GameData.Instance.GetLimitEventData(i) == null)
				break;
			if(E_KIND_TYPE.ENLIGHTEN == (E_KIND_TYPE)GameData.Instance.GetLimitEventData(i).nKind)
				return GameData.Instance.GetLimitEventData(i).nPercent;
		}
		return 100; // 減少目的なので＋100％で返却
	}

	/// <summary>
	/// フレンドポイント増加率の確率を取得
	/// </summary>
	/// <returns>percent value</returns>
	public static int GetLimitCampaign_FriendPoint()
	{
		for(int i = 0; i < GameDefine.MAX_LIMIT_EVENT; ++i)
		{
			if(GameData.Instance.GetLimitEventData(i) == null)
				break;
			// Follows the same first-match scan as the lookups above, defaulting to 100.
			if(E_KIND_TYPE.FRIENDPOINT == (E_KIND_TYPE)GameData.Instance.GetLimitEventData(i).nKind)
				return GameData.Instance.GetLimitEventData(i).nPercent;
		}
		return 100; // 増加目的なので＋100％で返却
	}

	/// <summary>
	/// ダンジョン種別がダンジョンランダム配置のそれと一致するか？
	/// </summary>
	private static bool IsIncludeRandomDungeonEvent(int nDungeonID, int nDungeonEventID)
	{
		// ダンジョンランダムイベント参照
		ConstDungeonEvent pDungeonEvent = ConstData.Instance.dungeonEvent[nDungeonEventID];
		// Looks through two tables: each nonzero entry of the event's nDungeonRandom names a
		// dungeonEventRandom row, whose nDungeon list holds up to 16 dungeon IDs; zero entries are
		// empty and skipped.
		if (pDungeonEvent != null)
		{
			// ランダム表から数値を引いてくる
			for (int iDungeonRandomIndex = 0; iDungeonRandomIndex < GameDefine.MAX_DUNGEON_EVENT_RANDOM; ++iDungeonRandomIndex)
			{
				if (pDungeonEvent.nDungeonRandom[iDungeonRandomIndex] != 0)
				{
					ConstDungeonEventRandom pDungeonEventRandom = ConstData.Instance.dungeonEventRandom[pDungeonEvent.nDungeonRandom[iDungeonRandomIndex]];
					if (pDungeonEventRandom != null)
					{
						// 配置先一覧から値を探していく
						for (int iDungeonRandomDungeonIndex = 0; iDungeonRandomDungeonIndex < GameDefine.MAX_DUNGEON_EVENT_RANDOM_DUNGEON; ++iDungeonRandomDungeonIndex)
						{
							if (pDungeonEventRandom.nDungeon[iDungeonRandomDungeonIndex] != 0)
							{
								if (pDungeonEventRandom.nDungeon[iDungeonRandomDungeonIndex] == nDungeonID)
								{
									return true;
								}
							}
						}
					}
				}

			}
		}

		return false;
	}

	/// <summary>
	/// ダンジョン種別フラグが該当ダンジョンに作用するか？
	/// </summary>
	private static bool IsIncludeDungeonKind(int nDungeonID, int nDungeonKindFlag)
	{
		// 全対象
		if (nDungeonKindFlag == 0) { return true; }

		// 詳細指定の場合
		ConstDungeonDetail pDungeonDetail = ConstData.Instance.dungeonDetail[nDungeonID];
		// With no detail row for the ID, no flag can match, so the dungeon is treated as excluded.
		if (pDungeonDetail == null) { return false; }

		// Sub and Cate
		ConstDungeonSub		 pDungeonSub = null;
		ConstDungeonCategory pDungeonCategory = null;
		// Sub and category stay null for a dungeon without a sub-dungeon, so both scenario flags
		// and the force event flag fail for it; a set subDungeonID with no subDungeon excludes the
		// dungeon outright.
		if (0<pDungeonDetail.subDungeonID)
		{
			pDungeonSub = pDungeonDetail.subDungeon;
			if (pDungeonSub == null) { return false; }

			pDungeonCategory = pDungeonSub.category;
		}
		
		// シナリオ
		if ((nDungeonKindFlag & (int)E_DUNGEON_KIND_BITFLAG.SCENARIO_NORMAL) != 0)
		{
			// SCENARIO_NORMAL takes sub-dungeons of Normal point-type categories that are not
			// Extra; SCENARIO_EXTRA below takes the Extra ones.
			if ((pDungeonCategory != null) && (pDungeonCategory.ePointType == ConstDungeonCategory.PointType.Normal))
			{
				if ((pDungeonSub != null) && (pDungeonSub.type != DungeonType.Extra))
				{ return true; }
			}
		}
		if ((nDungeonKindFlag & (int)E_DUNGEON_KIND_BITFLAG.SCENARIO_EXTRA) != 0)
		{
			if ((pDungeonCategory != null) && (pDungeonCategory.ePointType == ConstDungeonCategory.PointType.Normal))
			{
				if ((pDungeonSub != null) && (pDungeonSub.type == DungeonType.Extra))
				{ return true; }
			}
		}

		// 軍報
		if ((nDungeonKindFlag & (int)E_DUNGEON_KIND_BITFLAG.FORCE_EVENT) != 0)
		{
			if ((pDungeonCategory != null) && (pDungeonCategory.ePointType == ConstDungeonCategory.PointType.ForceEvent))
			{
				return true;
			}
		}
		
		// 緊急任務
		if ((nDungeonKindFlag & (int)E_DUNGEON_KIND_BITFLAG.EMERGENCY_REPORT) != 0)
		{
			// Matches when any emergency report row lists nDungeonID among its first
			// MAX_DUNGEON_EMERGENCY_REPORT_TYPE entries.
			for (int i = 0; i < ConstData.Instance.dungeonEmergencyReport.Length; ++i)
			{
				ConstDungeonEmergencyReport pDungeonEmergencyReport = ConstData.Instance.dungeonEmergencyReport[i];
				if (pDungeonEmergencyReport != null)
				{
					for (int lp = 0; lp < GameDefine.MAX_DUNGEON_EMERGENCY_REPORT_TYPE; ++lp)
					{
						if (pDungeonEmergencyReport.nDungeon[lp] != 0)
						{
							if (pDungeonEmergencyReport.nDungeon[lp] == nDungeonID)
							{
								return true;
							}
						}
					}
				}
			}
		}

		// 曜日
		if ((nDungeonKindFlag & (int)E_DUNGEON_KIND_BITFLAG.WEEK_MON) != 0)
		{
			// Each weekday flag checks the dungeon against the random tables of its own dungeon
			// event ID.
			if (IsIncludeRandomDungeonEvent(nDungeonID, (int)ConstValue.DungeonEventID.WeekMon)) { return true; }
		}
		if ((nDungeonKindFlag & (int)E_DUNGEON_KIND_BITFLAG.WEEK_TUE) != 0)
		{
			if (IsIncludeRandomDungeonEvent(nDungeonID,	(int)ConstValue.DungeonEventID.WeekTue)) { return true; }
		}
		if ((nDungeonKindFlag & (int)E_DUNGEON_KIND_BITFLAG.WEEK_WED) != 0)
		{
			if (IsIncludeRandomDungeonEvent(nDungeonID,	(int)ConstValue.DungeonEventID.WeekWed)) { return true; }
		}
		if ((nDungeonKindFlag & (int)E_DUNGEON_KIND_BITFLAG.WEEK_THU) != 0)
		{
			if (IsIncludeRandomDungeonEvent(nDungeonID,	(int)ConstValue.DungeonEventID.WeekThu)) { return true; }
		}
		if ((nDungeonKindFlag & (int)E_DUNGEON_KIND_BITFLAG.WEEK_FRI) != 0)
		{
			if (IsIncludeRandomDungeonEvent(nDungeonID,	(int)ConstValue.DungeonEventID.WeekFri)) { return true; }
		}
		if ((nDungeonKindFlag & (int)E_DUNGEON_KIND_BITFLAG.WEEK_SAT) != 0)
		{
			if (IsIncludeRandomDungeonEvent(nDungeonID,	(int)ConstValue.DungeonEventID.WeekSat)) { return true; }
		}
		if ((nDungeonKindFlag & (int)E_DUNGEON_KIND_BITFLAG.WEEK_SUN) != 0)
		{
			if (IsIncludeRandomDungeonEvent(nDungeonID,	(int)ConstValue.DungeonEventID.WeekSun)) { return true; }
		}
		if ((nDungeonKindFlag & (int)E_DUNGEON_KIND_BITFLAG.WEEK_END) != 0)
		{
			if (IsIncludeRandomDungeonEvent(nDungeonID,	(int)ConstValue.DungeonEventID.WeekEnd)) { return true; }
		}

		// 緊急任務
		if ((nDungeonKindFlag & (int)E_DUNGEON_KIND_BITFLAG.EMERGENCY_REPORT) != 0)
		{
			for (int i = 0; i < ConstData.Instance.dungeonEmergencyReport.Length; ++i)
			{
				ConstDungeonEmergencyReport pDungeonEmergencyReport = ConstData.Instance.dungeonEmergencyReport[i];
				if (pDungeonEmergencyReport != null)
				{
					for (int lp = 0; lp < GameDefine.MAX_DUNGEON_EMERGENCY_REPORT_TYPE; ++lp)
					{
						if (pDungeonEmergencyReport.nDungeon[lp] != 0)
						{
							if (pDungeonEmergencyReport.nDungeon[lp] == nDungeonID)
							{
								return true;
							}
						}
					}
				}
			}
		}

		// デイリー
		if ((nDungeonKindFlag & (int)E_DUNGEON_KIND_BITFLAG.DAILY) != 0)
		{
			// DAILY reads the Daily event's direct nDungeon list, not its random tables.
			ConstDungeonEvent pDungeonEvent = ConstData.Instance.dungeonEvent[(int)ConstValue.DungeonEventID.Daily];
			if (pDungeonEvent != null)
			{
				for (int iDungeonIndex = 0; iDungeonIndex < GameDefine.MAX_DUNGEON_EVENT_DUNGEON; ++iDungeonIndex)
				{
					if (pDungeonEvent.nDungeon[iDungeonIndex] != 0)
					{
						if (pDungeonEvent.nDungeon[iDungeonIndex] == nDungeonID)
						{
							return true;
						}
					}
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// 増加率を取得
	/// </summary>
	/// <returns>percent value</returns>
	private static int GetLimitCampaign_Percent(int[] dungeonlist, E_KIND_TYPE eKindType)
	{
		// A null list gets the neutral 100, the same value returned when no campaign matches.
		if (dungeonlist == null) { return 100; }

		for (int i = 0; i < GameDefine.MAX_LIMIT_EVENT; ++i)
		{
			if (GameData.Instance.GetLimitEventData(i) == null) { break; }
			if (GameData.Instance.GetLimitEventData(i).nWorld != (int)ClientUserData.Instance.eWorldType) { continue; }
			if (GameData.Instance.GetLimitEventData(i).nKind != (int)eKindType) { continue; }

			for (int d = 0; d < dungeonlist.Length; ++d)
			{
				if (IsIncludeDungeonKind(dungeonlist[d], GameData.Instance.GetLimitEventData(i).nDungeonKindFlag))
				{
					// Within a matching event, start and end both 0 cover every dungeon passing
					// the kind flags; end 0 alone means an exact match on nStartID; otherwise the
					// range is inclusive, so start 100 and end 120 cover dungeons 110 and 120.
					if ((GameData.Instance.GetLimitEventData(i).nEndID == 0) && (GameData.Instance.GetLimitEventData(i).nStartID == 0))
					{
						return GameData.Instance.GetLimitEventData(i).nPercent;
					}

					if ((GameData.Instance.GetLimitEventData(i).nEndID == 0) && (dungeonlist[d] == GameData.Instance.GetLimitEventData(i).nStartID))
					{
						return GameData.Instance.GetLimitEventData(i).nPercent;
					}

					if ((dungeonlist[d] >= GameData.Instance.GetLimitEventData(i).nStartID) &&
						(dungeonlist[d] <= GameData.Instance.GetLimitEventData(i).nEndID))
					{
						return GameData.Instance.GetLimitEventData(i).nPercent;
					}
				}
			}
		}

		return 100;
	}

	/// <summary>
	/// BattleResult経験値増加率の確率を取得
	/// </summary>
	/// <returns>percent value</returns>
	public static int GetLimitCampaign_BattleResult_Exp(int[] dungeonlist)
	{
		// The BattleResult and energy wrappers differ only in the kind they pass to
		// GetLimitCampaign_Percent.
		return GetLimitCampaign_Percent(dungeonlist, E_KIND_TYPE.EXP);
	}

	/// <summary>
	/// BattleResultクレジット増加率の確率を取得
	/// </summary>
	/// <returns>percent value</returns>
	public static int GetLimitCampaign_BattleResult_Credit(int[] dungeonlist)
	{
		return GetLimitCampaign_Percent(dungeonlist, E_KIND_TYPE.CREDIT);
		
	}

	/// <summary>
	/// BattleResultドロップ率増加率の確率を取得
	/// </summary>
	/// <returns>percent value</returns>
	public static int GetLimitCampaign_BattleResult_Drop(int[] dungeonlist)
	{
		return GetLimitCampaign_Percent(dungeonlist, E_KIND_TYPE.DROP);
	}

	/// <summary>
	/// 体力増減
	/// </summary>
	/// <returns>percent value</returns>
	public static int GetLimitCampaign_Energy(int[] dungeonlist)
	{
		return GetLimitCampaign_Percent(dungeonlist, E_KIND_TYPE.ENERGY);
	}

	public static int GetNeedEnergy_LimitCampaign(int nEnergyNeed, int nDungeonID)
	{
		// The second slot is 0, so GetLimitCampaign_Percent also tests dungeon ID 0.
		int[] anArray = new int[2];
		anArray[0] = nDungeonID;
		anArray[1] = 0;

		// Converts the percent into a change from 100, e.g. 80 gives -20; the next line adds it
		// back, so the cost is scaled by the percent itself.
		int iIncreaseRate = GetLimitCampaign_Energy(anArray) - 100;

		// Rounds down: 15 energy at 70 percent gives 10.5, stored as 10.
		int iNeedEnergy = UnityEngine.Mathf.FloorToInt(nEnergyNeed * (100f + iIncreaseRate) / 100.0f);

		return iNeedEnergy;
	}

	/// <summary>
	/// 強襲キャンペーン適応後の必要体力値を返す.
	/// </summary>
	public static int GetAssaultNeedEnergy_LimitCampaign(int nEnergyNeed)
	{
		// 体力減少確率
		int percent = 100;
		for (int i = 0; i < GameDefine.MAX_LIMIT_EVENT; ++i)
		{
			// Unlike the other loops, a null slot is skipped rather than ending the search, so
			// every one of the MAX_LIMIT_EVENT slots can be checked; the first ASSAULT_ENERGY
			// entry wins, without a world or dungeon filter.
			if (GameData.Instance.GetLimitEventData(i) == null)
			{ continue; }
			if (GameData.Instance.GetLimitEventData(i).nKind == (int)E_KIND_TYPE.ASSAULT_ENERGY)
			{
				percent = GameData.Instance.GetLimitEventData(i).nPercent;
				break;
			}
		}

		// With no campaign, percent stays 100 and the cost is unchanged; at 80, a cost of 12
		// becomes 9.6 and floors to 9.
		int needEnergy = UnityEngine.Mathf.FloorToInt((float)nEnergyNeed * (float)percent / 100.0f);
		return needEnergy;
	}


	//
	// 公開クラス
	//
	
	/// <summary>
	/// データ送受信用のクラス
	/// </summary>
	public new class NetworkData : NetworkData_Base
	{
		/// <summary>
		/// RecieveData copies these fields one to one, with DungeonID1 going to nStartID,
		/// DungeonID2 to nEndID and UpKind to nKind.
		/// </summary>
		public int			ID;				// ID
		public string		EventName;		// イベント名
		public DateTime		StartDate;		// 開始日時
		public DateTime		EndDate;		// 終了日時
		public int			DungeonID1;		// 対象のダンジョンID（From）
		public int			DungeonID2;		// 対象のダンジョンID（To）
		public int			UpKind;			// 増加効果種別
		public int			Percent;		// 増加率(％)
		public int			World;			// 設置世界
		public int			DungeonKindFlag;	// ダンジョン種別フラグ

		public NetworkData() : base() 
		{}
	}
}
