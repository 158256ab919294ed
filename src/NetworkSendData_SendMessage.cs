/*
 * Message request to a target unique ID; the constructor passes the text through
 * StringExtension.EncodeTo64, so msg holds the encoded form rather than the raw text.
 */
using UnityEngine;

/*
 * メッセージ送信送信データ
 */
public class NetworkSendData_SendMessage : NetworkSendData
{
	public ulong uid;			// ターゲットのユニークID
	public string msg;			// メッセージ
	
	//--------------------//
	public				NetworkSendData_SendMessage(ulong uid, string msg)
	{
		this.uid = uid;
		this.msg = StringExtension.EncodeTo64(msg);
	}

	//--------------------//
	public override E_PROTOCOL		GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_SEND_MESSAGE;
	}
}
