/*
 * Combined sale request carrying character unique IDs, equipment unique IDs, and consumable IDs
 * with counts, each array kept by reference from the caller.
 */
using UnityEngine;

public class NetworkSendData_SellMulti : NetworkSendData
{
	public ulong[] aunPUID;
	public ulong[] aunEUID;
	public int[] id;
	public int[] nm;
	public NetworkSendData_SellMulti(ulong[] aunPlayerUniqueID, ulong[] aunEquipUniqueID,
		int[] arConsumableIDs, int[] arConsumableNums) : base()
	{
		aunPUID = aunPlayerUniqueID;
		aunEUID = aunEquipUniqueID;
		id = arConsumableIDs;
		nm = arConsumableNums;
	}
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_SELL_MULTI;
	}
}
