/*
 * Debug commands sent under E_PROTOCOL_DEBUG: the base constructor fills account and user IDs from
 * NetConf and the platform from GetPlatform, then each subclass sets a command name and puts its
 * arguments in paramInt, paramText or gd. SetScriptFlags, SetPlayerData and SetUserData carry data
 * in a fresh gd; the rest leave gd null. Two reply types hold the player record array and the
 * debug time string.
 */
using UnityEngine;

/*
 * デバッグ送信データ
 */
public class NetworkSendData_SetDebugData : NetworkSendData
{
	public string				command;						// 実行コマンド名
	public GameData.NetworkData	gd;								// SetData用ゲームデータ
	public string[]				paramText;						// テキストパラメータ
	public int[]				paramInt;						// 数値パラメータ
	public string account_id;
	public string user_id;
	public int platform;
	public string psn_id = string.Empty;
	public string npid = string.Empty;
	//--------------------//
	public					NetworkSendData_SetDebugData()
	{
		command = string.Empty;
		gd = null;
		paramText = null;
		paramInt = null;
		account_id = NetConf.AccountID;
		user_id = NetConf.UserID;
		platform = NetworkSendData.GetPlatform();
	}

	/// <summary>
	/// Fills psn_id and npid from GetPSNID and GetPSNAccountHash; until this runs both stay empty
	/// strings.
	/// </summary>
	public override void	OnPSNSignin()
	{
		psn_id = GetPSNID();
		npid = GetPSNAccountHash();
	}

	//--------------------//
	public override E_PROTOCOL		GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_DEBUG;
	}
}
public class NetworkSendData_SetDebugData_ResetGameData : NetworkSendData_SetDebugData
{
	public	NetworkSendData_SetDebugData_ResetGameData(int nType)
	{
		command = "ResetGameData";
		paramInt = new int[1] { nType };
	}
}
public class NetworkSendData_SetDebugData_ResetDungeonFlag : NetworkSendData_SetDebugData
{
	public	NetworkSendData_SetDebugData_ResetDungeonFlag(bool isSet, bool isS=false)
	{
		command = "ResetDungeonFlag";
		// Flags travel as ints, 1 for true and 0 for false; for example (true, false) sends {1,
		// 0}.
		paramInt = new int[2]{ isSet ? 1 : 0, isS ? 1 : 0 };
	}
}
public class NetworkSendData_SetDebugData_SetScriptFlags : NetworkSendData_SetDebugData
{
	public	NetworkSendData_SetDebugData_SetScriptFlags(GameFlags scriptFlags)
	{
		command = "SetScriptFlags";
		gd = new GameData.NetworkData();
		gd.scf = scriptFlags.CreateSendData() as GameFlags.NetworkData;
	}
}
public class NetworkSendData_SetDebugData_SetPlayerData : NetworkSendData_SetDebugData
{
	public	NetworkSendData_SetDebugData_SetPlayerData(PlayerData[] playerData)
	{
		command = "SetPlayerData";
		gd = new GameData.NetworkData();
		// Each PlayerData is converted to its network form through CreateSendData.
		gd.pl = playerData.CreateSendData<PlayerData, PlayerData.NetworkData>();
	}
}
public class NetworkSendData_SetDebugData_AddPlayer : NetworkSendData_SetDebugData
{
	public	NetworkSendData_SetDebugData_AddPlayer(int nPlayerID, int nPlayerNum)
	{
		command = "AddPlayer";
		paramInt = new int[2] { nPlayerID, nPlayerNum };
	}
}
public class NetworkSendData_SetDebugData_AddWeapon : NetworkSendData_SetDebugData
{
	public	NetworkSendData_SetDebugData_AddWeapon(int nWeaponID)
	{
		command = "AddWeapon";
		paramInt = new int[1] { nWeaponID };
	}
}
public class NetworkSendData_SetDebugData_AddEquip : NetworkSendData_SetDebugData
{
	public	NetworkSendData_SetDebugData_AddEquip(int nWeaponID)
	{
		command = "AddEquip";
		paramInt = new int[1] { nWeaponID };
	}
}
public class NetworkSendData_SetDebugData_SetUserData : NetworkSendData_SetDebugData
{
	public	NetworkSendData_SetDebugData_SetUserData(SelfData selfData)
	{
		command = "SetUserData";
		gd = new GameData.NetworkData();
		gd.slf = selfData.CreateSendData() as SelfData.NetworkData;
	}
}
public class NetworkSendData_SetDebugData_SetDebugTime : NetworkSendData_SetDebugData
{
	public	NetworkSendData_SetDebugData_SetDebugTime(string time)
	{
		command = "SetDebugTimeOffset";
		// The only command in this set that uses paramText.
		paramText = new string[1]{ time };
	}
}
public class NetworkSendData_SetDebugData_SetDebugRanking : NetworkSendData_SetDebugData
{
	public	NetworkSendData_SetDebugData_SetDebugRanking(ulong point)
	{
		command = "SetDebugRanking";
		// The ulong is narrowed to int, so values above int.MaxValue wrap, for example 2147483648
		// becomes -2147483648.
		paramInt = new int[1]{ (int)point };
	}
}
public class NetworkSendData_SetDebugData_GetPlayerRecord : NetworkSendData_SetDebugData
{
	public	NetworkSendData_SetDebugData_GetPlayerRecord()
	{
		// Sends only the command name, with every parameter array left null.
		command = "GetPlayerRecord";
	}
}
public class NetworkRecieveData_SetDebugData_GetPlayerRecord : NetworkRecieveData
{
	public	int[]	pr;			// プレイヤー収集情報

	public			NetworkRecieveData_SetDebugData_GetPlayerRecord()
	{
		// Both constructors leave pr null until the reply fills it.
		pr = null;
	}
	public			NetworkRecieveData_SetDebugData_GetPlayerRecord( NetworkRecieveData recieveBase ) : base(recieveBase)
	{
		pr = null;
	}
}
public class NetworkSendData_SetDebugData_GetDebugTime : NetworkSendData_SetDebugData
{
	public NetworkSendData_SetDebugData_GetDebugTime()
	{
		// Sends only the command name, with every parameter array left null.
		command = "GetDebugTime";
	}
}
public class NetworkRecieveData_SetDebugData_GetDebugTime : NetworkRecieveData
{
	public string tm;
	
	public NetworkRecieveData_SetDebugData_GetDebugTime()
	{
		// Both constructors leave tm null until the reply fills it.
		tm = null;
	}
	public NetworkRecieveData_SetDebugData_GetDebugTime( NetworkRecieveData recieveBase ) : base(recieveBase)
	{
		tm = null;
	}
}
public class NetworkSendData_SetDebugData_SetPlayerRecord : NetworkSendData_SetDebugData
{
	public	NetworkSendData_SetDebugData_SetPlayerRecord(int[] playerRecord)
	{
		command = "SetPlayerRecord";
		// The array is kept by reference, not copied.
		paramInt = playerRecord;
	}
}
