/*
 * Agreement version request whose constructor reads the account ID, user ID and current agreed
 * version from NetConf and the platform from GetPlatform, so those values are fixed when the
 * request is built.
 */
using UnityEngine;
/**
 * 同意バージョン登録送信データ
 */
public class NetworkSendData_SetAgreeVersion : NetworkSendData
{
	public string account_id;
	public string user_id;
	public int now_agree_version;
	public int platform;

	public NetworkSendData_SetAgreeVersion() : base()
	{
		account_id = NetConf.AccountID;
		user_id = NetConf.UserID;
		now_agree_version = NetConf.AgreeVer;
		platform = GetPlatform();
	}

	//--------------------//
	public override E_PROTOCOL		GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_SET_AGREE_VERSION;
	}
}
