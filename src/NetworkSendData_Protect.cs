/*
 * Protect request with a type code, a target ID and an on/off flag; the base leaves all three at
 * defaults and subclasses fill them. Players use type 1, items type 2 and favorites type 3.
 */
using UnityEngine;

/*
 * キャラクター、アイテム等 プロテクト送信データ
 */
public class NetworkSendData_Protect : NetworkSendData
{
	public int 		type;				// プロテクト種別
	public ulong 	uid;				// プロテクト対象ユニークID
	public bool 	protect;			// プロテクト有無
	
	//--------------------//
	public NetworkSendData_Protect()
	{
	}
	 
	//--------------------//
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_PROTECT;
	}
}
public class NetworkSendData_ProtectPlayer : NetworkSendData_Protect
{
	public NetworkSendData_ProtectPlayer(ulong uniqueID, bool bProtect)
	{
		type = 1;
		uid = uniqueID;
		protect = bProtect;
	}
}
public class NetworkSendData_ProtectItem : NetworkSendData_Protect
{
	public NetworkSendData_ProtectItem(ulong uniqueID, bool bProtect)
	{
		type = 2;
		uid = uniqueID;
		protect = bProtect;
	}
}
public class NetworkSendData_FavoriteItem : NetworkSendData_Protect
{
	public NetworkSendData_FavoriteItem(int itemID, bool bFavorite)
	{
		type = 3;
		// The int item ID is cast to ulong, so a negative value wraps, for example -1 becomes
		// 18446744073709551615; the favorite flag travels in protect.
		uid = (ulong)itemID;
		protect = bFavorite;
	}
}
