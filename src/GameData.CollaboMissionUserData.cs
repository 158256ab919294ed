/*
 * Holds one player's collaboration mission progress. It keeps the mission ID, the player and
 * partner player IDs, and two comma-separated lists of cleared subject pairs and sent rewards.
 * isComplete and isRewardSend search these lists for a given trigger ID.
 */
using System;

public class CollaboMissionUserData : SavedBaseData
{
	//======================================================================
	//======================================================================
	// 変数
	public int nCollaboMissionID;									// コラボミッションID
	public string szPlayerID;										// ユーザさんのプレイヤーID
	public string szPairPlayerID;									// ペアユーザさんのプレイヤーID
	public string szSubjectPairClearInfo;							// 課題ペアのクリア済みリスト
	public string szRewardSendInfo;									// 報酬送付済みリスト

	//======================================================================
	//======================================================================
	// 関数
	// コンストラクタ
	public CollaboMissionUserData()
	{
		nCollaboMissionID = 0;
		szPlayerID = string.Empty;
		szPairPlayerID = string.Empty;
		szSubjectPairClearInfo = string.Empty;
		szRewardSendInfo = string.Empty;
	}

	public override bool isValid()
	{
		return this != null && nCollaboMissionID != 0;
	}
	
	public override SavedBaseData RecieveData( SavedBaseData.NetworkData_Base _data )
	{
		NetworkData data = (_data as NetworkData);

		this.nCollaboMissionID			= data.CollaboMissionID;
		this.szPlayerID					= data.PlayerID;
		this.szPairPlayerID				= data.PairPlayerID;
		this.szSubjectPairClearInfo		= data.SubjectPairClearInfo;
		this.szRewardSendInfo			= data.RewardSendInfo;

		return this;
	}

	public bool isComplete( string szTriggerID )
	{
		// Splits the list on commas and compares each entry exactly. With "a,b", the ID "b" gives
		// true, while "B" or "a,b" give false. An empty list splits into one empty entry, so an
		// empty szTriggerID returns true. The list must not be null.
		for ( int i = 0; i < szSubjectPairClearInfo.Split(',').Length; ++i )
		{
			if ( szSubjectPairClearInfo.Split(',')[i] == szTriggerID )
			{
				return true;
			}
		}

		return false;
	}

	public bool isRewardSend( string szTriggerID )
	{
		// Same exact-entry search as isComplete, run over the sent-reward list.
		for ( int i = 0; i < szRewardSendInfo.Split(',').Length; ++i )
		{
			if ( szRewardSendInfo.Split(',')[i] == szTriggerID )
			{
				return true;
			}
		}

		return false;
	}

	public new class	NetworkData	: SavedBaseData.NetworkData_Base
	{
		public	int			CollaboMissionID;
		public	string		PlayerID;
		public	string		PairPlayerID;
		public	string		SubjectPairClearInfo;
		public	string		RewardSendInfo;
	}
}
