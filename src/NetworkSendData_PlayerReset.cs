/*
 * Reset request carrying a character unique ID and a reset type; the ID comes either from a
 * PlayerData's uniqueID or from a uint that widens to ulong.
 */
using UnityEngine;

public class NetworkSendData_PlayerReset : NetworkSendData
{
	public ulong	ba;		// 素材にしたキャラクターのユニークID
	public int		rt;		// リセットの種類
	
	//--------------------//
	public			NetworkSendData_PlayerReset(PlayerData basePlayer, int nResetType) : base()
	{
		// basePlayer must not be null, since its uniqueID is read directly.
		ba = basePlayer.uniqueID;
		rt = nResetType;
	}
	public			NetworkSendData_PlayerReset(uint nBaseID, int nResetType) : base()
	{
		ba = nBaseID;
		rt = nResetType;
	}
	
	//--------------------//
	public override E_PROTOCOL		GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_PLAYER_RESET;
	}
}
