// ログインパケット送信用
public class NetworkSendData_Login : NetworkSendData
{
	public int			platform;
	public string		account_id;			// ハードウェア固有のID
	public string		user_id;			// ゲーム内でのUserのID.PWなどのキーとして必要
	public bool			cnu;
	public bool			is_cr;				// チャット制限
	/// <summary>
	/// Empty defaults keep the PSN fields non-null when OnPSNSignin has not run.
	/// </summary>
	public string 		psn_id = string.Empty;
	public string 		npid = string.Empty;
	/// <summary>
	/// Takes the IDs from NetConf. is_cr stays false until OnPSNSignin fills it in.
	/// </summary>
	public NetworkSendData_Login(bool isCreateNewUser)
	{
		account_id = NetConf.AccountID;
		user_id = NetConf.UserID;
		platform = NetworkSendData.GetPlatform();
		cnu = isCreateNewUser;
		is_cr = false;
	}
	/// <summary>
	/// Adds the PSN ID, the account hash and the chat restriction flag from GameController.
	/// </summary>
	public override void OnPSNSignin()
	{
		psn_id = NetworkSendData.GetPSNID();
		npid = NetworkSendData.GetPSNAccountHash();
		is_cr = GameController.Instance.m_isChatRestriction;
	}
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_LOGIN;
	}
}
