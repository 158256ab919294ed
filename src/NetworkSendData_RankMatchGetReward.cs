/*
 * Rank match reward request with no fields, set apart only by its E_PROTOCOL_RANKMATCH_GET_REWARD
 * value.
 */
using UnityEngine;

public class NetworkSendData_RankMatchGetReward : NetworkSendData
{
	//--------------------//
	public					NetworkSendData_RankMatchGetReward() : base()
	{
	}
	
	//--------------------//
	public override E_PROTOCOL		GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_RANKMATCH_GET_REWARD;
	}
}
