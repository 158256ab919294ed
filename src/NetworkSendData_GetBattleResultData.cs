/*
 * Holds the parameters of a battle-result request and reports its protocol id. The parameterless
 * constructor zeroes the fields. The other constructor copies its arguments, except the war-god
 * value, which it reads from GameWorkData.
 */
using UnityEngine;

public class NetworkSendData_GetBattleResultData : NetworkSendData
{
	public int nWorld;
	public int nDungeon;
	public int nEvent;
	public int nEmergencyReport;
	public int nGroup;
	public ulong nFriendUser;
	public int nFriendStatus;
	public int nConsumable;
	public int nCeremonyExclusiveMsg;
	public int nDungeonPassiveConsumable;
	public int nDungeonPassiveConsumableNum;
	/// <summary>
	/// The parameterless constructor does not assign this field, so it keeps the int default of
	/// zero.
	/// </summary>
	public int nFormationPlayerNum;
	public int nWarGod;
	public int nExpeditionSDID;
	public int nAssaultOrder1;
	public int nAssaultOrder2;
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public NetworkSendData_GetBattleResultData()
	{
		nWorld = 0;
		
		nDungeon = 0;
		nEvent = 0;
		nEmergencyReport = 0;
		nConsumable = 0;
		
		nGroup = 0;
		
		nFriendUser = 0;
		nFriendStatus = 0;

		nCeremonyExclusiveMsg = 0;
		nDungeonPassiveConsumable = 0;
		nDungeonPassiveConsumableNum = 0;
		
		nWarGod = 0;
		
		nExpeditionSDID = 0;

		nAssaultOrder1 = 0;
		nAssaultOrder2 = 0;
	}
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public NetworkSendData_GetBattleResultData(int nWorldType, int nDungeonID, int nEventID, int nEmergencyReportID, int nGroupIndex, ulong nFriendUserID, int nFriendUserStatus, int nConsumableID, int nCeremonyExclusiveMsgID, int nDungeonPassiveConsumableID, int nDungeonPassiveConsumableUseNum, int nFormationPlayers, int nExpeditionSpecialDungeonID, int nOrder1, int nOrder2)
	{
		nWorld = nWorldType;
		nDungeon = nDungeonID;
		nEvent = nEventID;
		nEmergencyReport = nEmergencyReportID;
		nConsumable = nConsumableID;
		nGroup = nGroupIndex;
		nFriendUser = nFriendUserID;
		nFriendStatus = nFriendUserStatus;
		nCeremonyExclusiveMsg = nCeremonyExclusiveMsgID;
		nDungeonPassiveConsumable = nDungeonPassiveConsumableID;
		nDungeonPassiveConsumableNum = nDungeonPassiveConsumableUseNum;
		nFormationPlayerNum = nFormationPlayers;
		// This value is read from the selected war god at construction time rather than taken from
		// a parameter.
		nWarGod = GameWorkData.Instance.nSelectedWarGod;
		nExpeditionSDID = nExpeditionSpecialDungeonID;
		nAssaultOrder1 = nOrder1;
		nAssaultOrder2 = nOrder2;
	}
	
	/// <summary>
	/// プロトコルのIDを取得
	/// </summary>
	/// <returns>IDを返す。</returns>
	public override E_PROTOCOL GetProtocol()
	{
		// The base class uses this id to say which protocol the request belongs to.
		return E_PROTOCOL.E_PROTOCOL_GETBATTLERESULTDATA;
	}
}
