/*
 * Character sale request holding the caller's array of unique IDs by reference.
 */
using UnityEngine;

public class NetworkSendData_SellPlayer : NetworkSendData
{
	public ulong[] aunUID;
	public NetworkSendData_SellPlayer(ulong[] aunUniqueID) : base()
	{
		aunUID = aunUniqueID;
	}
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_SELL_PLAYER;
	}
}
