/*
 * Client settings request with no fields; only its E_PROTOCOL_SET_CLIENT_SETTINGS value sets it
 * apart.
 */
using UnityEngine;

public class NetworkSendData_SetClientSettings : NetworkSendData
{
	//--------------------//
	public					NetworkSendData_SetClientSettings() : base()
	{
	}

	//--------------------//
	public override E_PROTOCOL		GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_SET_CLIENT_SETTINGS;
	}
}
