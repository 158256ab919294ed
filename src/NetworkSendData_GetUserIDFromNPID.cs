//----------------------------------------------------------------------------------
//! @file       NetworkSendData_GetUserIDFromNPID.cs
//! @brief      ネットワーク受信時に生成されるデータを定義します
//! @date       2014/04/01
//----------------------------------------------------------------------------------

public class NetworkSendData_GetUserIDFromNPID : NetworkSendData
{
	/// <summary>
	/// Empty until OnPSNSignin runs; the constructor leaves it unset.
	/// </summary>
	public string						npid		= string.Empty;

	public NetworkSendData_GetUserIDFromNPID() : base()
	{
	}
	
	/// <summary>
	/// This override is the only place npid is filled. It replaces the empty string with the value
	/// returned by NetworkSendData.GetPSNAccountHash.
	/// </summary>
	public override void OnPSNSignin()
	{
		//ハッシュ化されたアカウント
		npid					= NetworkSendData.GetPSNAccountHash();
	}
	
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_GET_USER_ID_FROM_NPID;
	}
};


public class NetworkRecieveData_GetUserIDFromNPID : NetworkRecieveData
{
				/// <summary>
				/// Both constructors reset this to the empty string, so a missing ID reads as ""
				/// rather than null.
				/// </summary>
				public string					inquiry_user_id		= string.Empty;

				public NetworkRecieveData_GetUserIDFromNPID() : base()
				{
								inquiry_user_id = string.Empty;
				}

				public NetworkRecieveData_GetUserIDFromNPID(NetworkRecieveData recieveBase) : base(recieveBase)
				{
								inquiry_user_id = string.Empty;
				}
};
