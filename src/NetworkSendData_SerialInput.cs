/*
 * Serial code entry request holding the code string exactly as passed, sent under
 * E_PROTOCOL_SERIAL_INPUT.
 */
using UnityEngine;
/**
 * シリアル入力送信データ
 */
public class NetworkSendData_SerialInput : NetworkSendData
{
	public string strSerialCode;	// シリアル値

	//--------------------//
	public override E_PROTOCOL		GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_SERIAL_INPUT;
	}

	// 入力
	public			NetworkSendData_SerialInput(string serial_code) : base()
	{
		strSerialCode = serial_code;
	}
}
