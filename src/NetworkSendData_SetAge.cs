/*
 * Age registration request carrying a single confirmation ID, sent under E_PROTOCOL_SET_AGE.
 */
using UnityEngine;
/**
 * 年齢登録送信データ
 */
public class NetworkSendData_SetAge : NetworkSendData
{
	public int id;		// 確認ＩＤ

	//--------------------//
	public override E_PROTOCOL		GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_SET_AGE;
	}

	// 年齢確認

	public			NetworkSendData_SetAge( int id ) : base()
	{
		this.id = id;
	}
}
