/// <summary>
/// Builds GetData requests whose constructors pass an array of short command strings to the
/// inherited SetGetList. Each single-topic class exposes its command as a public static string, so
/// the combined requests further down can reuse it instead of repeating the literal.
/// NetworkSendData_GetData_All collects most of these commands, together with commands declared on
/// other GetData classes, into one request. It appends the user-settings command only when
/// ClientSettingData.isSaveToDB is true. A few classes send two commands at once: sponsor with self
/// data, friend with gift, and emergency report with limited summon.
/// </summary>
public class NetworkSendData_GetData_CollectionConsumablesFlags : NetworkSendData_GetData
{
	/// <summary>
	/// This field is static but not readonly. The combined requests read it when they are
	/// constructed, so reassigning it affects only requests built afterwards.
	/// </summary>
	public static string getCommand = "ccf";	//!< 収集アイテムフラグ情報を取得するためのコマンド

	public NetworkSendData_GetData_CollectionConsumablesFlags()
	{
		SetGetList(new string[] {
					getCommand});
	}
};

public class NetworkSendData_GetData_GuideFlags : NetworkSendData_GetData
{
	public static string getCommand = "gdf";	//!< ガイド情報を取得するためのコマンド

	public NetworkSendData_GetData_GuideFlags()
	{
		SetGetList(new string[] {
					getCommand});
	}
};

public class NetworkSendData_GetData_ConsumableData : NetworkSendData_GetData
{
	public static string getCommand = "ci";	//!< 消費アイテム情報を取得するためのコマンド

	public NetworkSendData_GetData_ConsumableData()
	{
		SetGetList(new string[] {
					getCommand});
	}
};

public class NetworkSendData_GetData_SponsorData : NetworkSendData_GetData
{
	public static string getCommand = "sp";

	public NetworkSendData_GetData_SponsorData()
	{
		// Besides its own command, this request also asks for the SelfData command, so one request
		// returns both. The All request lists SelfData as a separate entry, so the command appears
		// there only once.
		this.SetGetList(new string[] {
					NetworkSendData_GetData_SponsorData.getCommand, 
					NetworkSendData_GetData_SelfData.getCommand});
	}
};

public class NetworkSendData_GetData_ShopData : NetworkSendData_GetData
{
	public static string getCommand = "sh";	//!< 宝石屋情報を取得するためのコマンド

	public NetworkSendData_GetData_ShopData()
	{
		SetGetList(new string[] {
					getCommand});
	}
};

public class NetworkSendData_GetData_CeremonyExclusiveMsgFlags : NetworkSendData_GetData
{
	public static string getCommand = "cmf";	//!< 式典専用メッセージ情報を取得するためのコマンド

	public NetworkSendData_GetData_CeremonyExclusiveMsgFlags()
	{
		SetGetList(new string[] {
					getCommand});
	}
};

// 緊急報告情報
public class NetworkSendData_GetData_EmergencyReportData : NetworkSendData_GetData
{
	public static string getCommand = "er";

	// ----------------------------------------------------------------
	//! @brief      緊急報告情報をリストに追加し、送信情報を構築します
	//! @param      なし
	//! @return     なし
	// ----------------------------------------------------------------
	public NetworkSendData_GetData_EmergencyReportData()
	{
		this.SetGetList(new string[] {getCommand});
	}
}

// ミッション情報
public class NetworkSendData_GetData_MissionData : NetworkSendData_GetData
{
	public static  string getCommand = "md";

	// ----------------------------------------------------------------
	//! @brief      ミッション情報をリストに追加し、送信情報を構築します
	//! @param      なし
	//! @return     なし
	// ----------------------------------------------------------------
	public NetworkSendData_GetData_MissionData()
	{
		this.SetGetList(new string[] {getCommand});
	}
}

// ランキング情報
public class NetworkSendData_GetData_RankingInfo : NetworkSendData_GetData
{
	public static string getCommand = "rki";

	// ----------------------------------------------------------------
	//! @brief      ランキング情報をリストに追加し、送信情報を構築します
	//! @param      なし
	//! @return     なし
	// ----------------------------------------------------------------
	public NetworkSendData_GetData_RankingInfo()
	{
		this.SetGetList(new string[] {getCommand});
	}
}

// 累積報酬
public class NetworkSendData_GetData_PointReward : NetworkSendData_GetData
{
	/// <summary>
	/// This class is the only one in this file that sends these two commands, and neither appears
	/// in the All list.
	/// </summary>
	public static string getCommandP = "prd";
	public static string getCommandR = "rrd";

	// ----------------------------------------------------------------
	//! @brief      累積報酬をリストに追加し、送信情報を構築します
	//! @param      なし
	//! @return     なし
	// ----------------------------------------------------------------
	public NetworkSendData_GetData_PointReward()
	{
		// The P command is sent first, then the R command.
		this.SetGetList(new string[] {getCommandP, getCommandR});
	}
}

// パワーバフ情報
public class NetworkSendData_GetData_PowerBuffData : NetworkSendData_GetData
{
	public static string getCommand = "pbd";

	// ----------------------------------------------------------------
	//! @brief      パワーバフ情報をリストに追加し、送信情報を構築します
	//! @param      なし
	//! @return     なし
	// ----------------------------------------------------------------
	public NetworkSendData_GetData_PowerBuffData()
	{
		this.SetGetList(new string[] {getCommand});
	}
}

// イベント情報
public class NetworkSendData_GetData_EventWork : NetworkSendData_GetData
{
	public static string getCommand = "evw";

	// ----------------------------------------------------------------
	//! @brief      イベント情報をリストに追加し、送信情報を構築します
	//! @param      なし
	//! @return     なし
	// ----------------------------------------------------------------
	public NetworkSendData_GetData_EventWork()
	{
		this.SetGetList(new string[] {getCommand});
	}
}

// 限定召喚情報
public class NetworkSendData_GetData_LimitEventData : NetworkSendData_GetData
{
	public static string getCommand = "led";

	// ----------------------------------------------------------------
	//! @brief      限定召喚情報をリストに追加し、送信情報を構築します
	//! @param      なし
	//! @return     なし
	// ----------------------------------------------------------------
	public NetworkSendData_GetData_LimitEventData()
	{
		this.SetGetList(new string[] {getCommand});
	}
}

// 出兵表情報
public class NetworkSendData_GetData_ActiveLeaderList : NetworkSendData_GetData
{
	/// <summary>
	/// This command is not included in NetworkSendData_GetData_All, so the All request does not
	/// fetch active leader data.
	/// </summary>
	public static string getCommand = "all";

	// ----------------------------------------------------------------
	//! @brief      出兵表情報をリストに追加し、送信情報を構築します
	//! @param      なし
	//! @return     なし
	// ----------------------------------------------------------------
	public NetworkSendData_GetData_ActiveLeaderList()
	{
		this.SetGetList(new string[] {getCommand});
	}
}

// ユーザー単位設定情報
public class NetworkSendData_GetData_UserClientSettings : NetworkSendData_GetData
{
	/// <summary>
	/// This command is added to the All request only when ClientSettingData.isSaveToDB is true at
	/// the moment that request is constructed.
	/// </summary>
	public static string getCommand = "ucs";

	// ----------------------------------------------------------------
	//! @brief      ユーザー単位設定情報をリストに追加し、送信情報を構築します
	//! @param      なし
	//! @return     なし
	// ----------------------------------------------------------------
	public NetworkSendData_GetData_UserClientSettings()
	{
		this.SetGetList(new string[] {getCommand});
	}
}

// 軍神情報
public class NetworkSendData_GetData_WarGod : NetworkSendData_GetData
{
	public static string getCommand = "wg";

	// ----------------------------------------------------------------
	//! @brief      軍神情報をリストに追加し、送信情報を構築します
	//! @param      なし
	//! @return     なし
	// ----------------------------------------------------------------
	public NetworkSendData_GetData_WarGod()
	{
		this.SetGetList(new string[] {getCommand});
	}
}

// プレミアムサービス情報
public class NetworkSendData_GetData_PremiumService : NetworkSendData_GetData
{
	public static string getCommand = "psd";

	// ----------------------------------------------------------------
	//! @brief      プレミアムサービス情報をリストに追加し、送信情報を構築します
	//! @param      なし
	//! @return     なし
	// ----------------------------------------------------------------
	public NetworkSendData_GetData_PremiumService()
	{
		this.SetGetList(new string[] {getCommand});
	}
}

public class NetworkSendData_GetData_GroupRankingData : NetworkSendData_GetData
{
	/// <summary>
	/// This command is included in the All list, where it is placed after the premium service
	/// command.
	/// </summary>
	public static string getCommand = "grd";

	// ----------------------------------------------------------------
	//! @brief      宝の地図ランキング情報をリストに追加し、送信情報を構築します
	//! @param      なし
	//! @return     なし
	// ----------------------------------------------------------------
	public NetworkSendData_GetData_GroupRankingData()
	{
		this.SetGetList(new string[] { getCommand });
	}
}

/// 強襲情報
public class NetworkSendData_GetData_AssaultData : NetworkSendData_GetData
{
	public static string getCommand = "ase";

	// ----------------------------------------------------------------
	//! @brief      AssaultDataをリストに追加し、送信情報を構築します
	//! @param      なし
	//! @return     なし
	// ----------------------------------------------------------------
	public NetworkSendData_GetData_AssaultData()
	{
		this.SetGetList(new string[] { getCommand });
	}
}

// ランクマッチイベント報酬付与者一覧
public class NetworkSendData_GetData_RankingEventBonusPlayer : NetworkSendData_GetData
{
	public static string getCommand = "rbp";

	// ----------------------------------------------------------------
	//! @brief      報酬付与者リストをリストに追加し、送信情報を構築します
	//! @param      なし
	//! @return     なし
	// ----------------------------------------------------------------
	public NetworkSendData_GetData_RankingEventBonusPlayer()
	{
		this.SetGetList(new string[] { getCommand });
	}
}

public class NetworkSendData_GetData_FreeSearchInfo : NetworkSendData_GetData
{
	public static string getCommand = "fsi";

	// ----------------------------------------------------------------
	//! @brief      何でも出兵情報をリストに追加し、送信情報を構築します
	//! @param      なし
	//! @return     なし
	// ----------------------------------------------------------------
	public NetworkSendData_GetData_FreeSearchInfo()
	{
		this.SetGetList(new string[] { getCommand });
	}
}

public class NetworkSendData_GetData_DungeonEventData : NetworkSendData_GetData
{
	public static string getCommand = "ded";

	// ----------------------------------------------------------------
	//! @brief      DungeonEventData全てをリストに追加し、送信情報を構築します
	//! @param      なし
	//! @return     なし
	// ----------------------------------------------------------------
	public NetworkSendData_GetData_DungeonEventData()
	{
		this.SetGetList(new string[] { getCommand });
	}
}

// 一度に全てを取得させるやつ
public class NetworkSendData_GetData_All : NetworkSendData_GetData
{
	public NetworkSendData_GetData_All()
	{
		// The array literal seeds a List so the conditional command below can be appended. Order
		// in the list is the order handed to SetGetList. The literal has 33 entries. With
		// isSaveToDB false the request carries 33 commands; with it true it carries 34, and the
		// settings command is last.
		var getDataList = new System.Collections.Generic.List<string>(
				new string[] {
					NetworkSendData_GetData_PlayerData.getCommand,		//!< プレイヤーデータを取得
					NetworkSendData_GetData_EquipData.getCommand,		//!< プレイヤーの装備アイテムリストを取得
					NetworkSendData_GetData_FormationData.getCommand,	//!< 配置編成リストを取得
					NetworkSendData_GetData_SelfData.getCommand,		//!< プレイヤー属性情報を取得
					NetworkSendData_GetData_ScriptFlags.getCommand,		//!< スクリプトフラグを取得
					NetworkSendData_GetData_DungeonClearFlags.getCommand,	//!< ダンジョンクリアフラグを取得
					NetworkSendData_GetData_FriendData.getCommand,			//!< フレンドデータを取得
					NetworkSendData_GetData_GiftData.getCommand,			//!< ギフトデータを取得
					NetworkSendData_GetData_InviteData.getCommand,			//!< 招待データを取得
					NetworkSendData_GetData_BattleResultData.getCommand,	//!< バトルリザルトデータを取得
					NetworkSendData_GetData_CollectionPlayerFlags.getCommand,	//!< 収集武将フラグ情報を取得するためのコマンド
					NetworkSendData_GetData_CollectionWeaponFlags.getCommand,	//!< 収集武器フラグ情報を取得するためのコマンド
					NetworkSendData_GetData_CollectionSengokuEquipFlags.getCommand,	//!< 収集戦国装備フラグ情報を取得するためのコマンド
					NetworkSendData_GetData_CollectionConsumablesFlags.getCommand,	//!< 収集アイテムフラグ情報を取得するためのコマンド
					NetworkSendData_GetData_GuideFlags.getCommand,					//!< ガイド情報を取得するためのコマンド
					NetworkSendData_GetData_ConsumableData.getCommand,				//!< 消費アイテム情報を取得するためのコマンド
					NetworkSendData_GetData_SponsorData.getCommand,
					NetworkSendData_GetData_ShopData.getCommand,					//!< 宝石屋情報を取得するためのコマンド
					NetworkSendData_GetData_CeremonyExclusiveMsgFlags.getCommand,	//!< 式典専用メッセージ情報を取得するためのコマンド
					NetworkSendData_GetData_EmergencyReportData.getCommand,			//!< 緊急報告情報を取得するためのコマンド
					NetworkSendData_GetData_MissionData.getCommand,					//!< ミッション情報を取得するためのコマンド
					NetworkSendData_GetData_RankingInfo.getCommand,					//!< ランキング情報を取得するためのコマンド
					NetworkSendData_GetData_HellDungeonClearFlags.getCommand,		//!< 地獄界層クリアフラグ情報を取得するためのコマンド
					NetworkSendData_GetData_PowerBuffData.getCommand,				//!< パワーバフ情報を取得するためのコマンド
					NetworkSendData_GetData_EventWork.getCommand,					//!< イベント情報を取得するためのコマンド
					NetworkSendData_GetData_LimitEventData.getCommand,				//!< 限定召喚情報を取得するためのコマンド
					NetworkSendData_GetData_WarGod.getCommand,						//!< 軍神情報を取得するためのコマンド
					NetworkSendData_GetData_PremiumService.getCommand,				//!< プレミアムサービス情報を取得するためのコマンド
					NetworkSendData_GetData_GroupRankingData.getCommand,			//!< 宝の地図ランキング情報を取得するためのコマンド
					NetworkSendData_GetData_AssaultData.getCommand,					//!< 強襲情報を取得するためのコマンド
					NetworkSendData_GetData_RankingEventBonusPlayer.getCommand,		//!< ランクマッチイベント報酬付与者一覧を取得するためのコマンド
					NetworkSendData_GetData_FreeSearchInfo.getCommand,				//!< 何でも出兵情報を取得するためのコマンド
					NetworkSendData_GetData_DungeonEventData.getCommand,			//!< DungeonEventData全てを取得するためのコマンド
				});
		// The flag is read only here, in the constructor. Changing isSaveToDB later does not alter
		// a request that has already been built.
		if (ClientSettingData.isSaveToDB == true)
		{
			getDataList.Add(NetworkSendData_GetData_UserClientSettings.getCommand);
		}
		// ToArray gives SetGetList a fixed array snapshot of the list.
		SetGetList(getDataList.ToArray());
	}
};

public class NetworkSendData_GetData_FriendCommand : NetworkSendData_GetData
{
	public NetworkSendData_GetData_FriendCommand()
	{
		// Requests only the friend and gift commands, which the All list carries as its seventh
		// and eighth entries.
		this.SetGetList(new string[] {
					NetworkSendData_GetData_FriendData.getCommand,
					NetworkSendData_GetData_GiftData.getCommand});
	}
};

public class NetworkSendData_GetData_EmergencyReportCommand : NetworkSendData_GetData
{
	public NetworkSendData_GetData_EmergencyReportCommand()
	{
		// Pairs the emergency report command with the limited summon command; the All list
		// contains both of them as well.
		this.SetGetList(new string[] {
					NetworkSendData_GetData_EmergencyReportData.getCommand,
					NetworkSendData_GetData_LimitEventData.getCommand});
	}
}
