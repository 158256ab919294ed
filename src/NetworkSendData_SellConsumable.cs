/*
 * Consumable sale request holding two arrays of consumable IDs and counts, both kept by reference
 * as passed.
 */
using UnityEngine;

public class NetworkSendData_SellConsumable : NetworkSendData
{
	public int[] id;
	public int[] nm;
	public NetworkSendData_SellConsumable(int[] arIDs, int[] arNums) : base()
	{
		id = arIDs;
		nm = arNums;
	}
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_SELL_CONSUMABLE;
	}
}
