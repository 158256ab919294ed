/*
 * Request and reply message classes for several server protocols, plus a sprite reader for sponsor
 * logos. Each send class names its protocol through GetProtocol and carries the request fields.
 * Each receive class declares the fields filled from the reply and passes its constructor argument
 * to the base class. SponsorLogoReader serves small and large logos from one integer ID space by
 * adding an offset to large-image IDs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetworkReceiveData_CostLimitCheck : NetworkRecieveData
{
	public CostLimitData.NetworkData	ce;
	
	public NetworkReceiveData_CostLimitCheck() : base() {
	}
	
	public NetworkReceiveData_CostLimitCheck(NetworkRecieveData recieveBase) : base(recieveBase) {
	}
}

public class NetworkSendData_CostLimitCheck : NetworkSendData
{
	public NetworkSendData_CostLimitCheck() : base() {
	}
	
	public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_COST_LIMIT_CHECK; }
}


public class NetworkReceiveData_GetLoginBonus : NetworkRecieveData
{
	public LoginBonus.NetworkData	lb;
	public GameData.NetworkData		gd;
	
	public NetworkReceiveData_GetLoginBonus() : base() {
	}
	
	public NetworkReceiveData_GetLoginBonus(NetworkRecieveData recieveBase) : base(recieveBase) {
	}
}

public class NetworkSendData_GetLoginBonus : NetworkSendData
{
	public NetworkSendData_GetLoginBonus() : base() {
	}
	
	public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_GET_LOGIN_BONUS; }
}


public class SponsorLogoReader : SpriteImageReader
{
	private const int nWxTexLarge = 208;
	private const int nWyTexLarge = 128;
	private const int nWxTexSmall = 104;
	private const int nWyTexSmall = 64;

	/// <summary>
	/// IDs at or above this value mean large logos, so small logo numbers must stay below it.
	/// </summary>
	private const int nOffsetLargeImage = 1000000;

	public static SponsorLogoReader Instance { get; private set; }

	public SponsorLogoReader()
	{
		assetBandleType = AssetBandleType.Single;
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		Instance = this;
	}

	/// <summary>
	/// Example: Get(7, true) requests 1000007, which GetResourceName turns back into 7 with the
	/// large name.
	/// </summary>
	public ResourceReadAsync Get(int nID, bool isLarge)
	{
		if ( isLarge ) {
			return Get(nID + nOffsetLargeImage);
		}
		return Get(nID);
	}

	protected override string GetResourceName(int nID)
	{
		// The ref overload strips the offset before formatting. So 1000007 becomes
		// stl_sponsor_m_007 and 7 becomes stl_sponsor_s_007, and numbers of 1000 or more print
		// more than three digits.
		if ( IsLarge(ref nID) ) {
			return string.Format("sponsor/logo/stl_sponsor_m_{0:D3}", nID);
		} else {
			return string.Format("sponsor/logo/stl_sponsor_s_{0:D3}", nID);
		}
	}

	protected override IEnumerator CreateResource(Texture2D tex, int nID, CreateResourceResult result, bool isAssetBundle)
	{
		// The rectangle starts at the texture's lower-left corner: 208x128 for large, 104x64 for
		// small. The texture must be at least that size.
		if ( IsLarge(nID) ) {
			result.resource = Sprite.Create(tex, new Rect(0, 0, nWxTexLarge, nWyTexLarge), GetPivot(nID));
		} else {
			result.resource = Sprite.Create(tex, new Rect(0, 0, nWxTexSmall, nWyTexSmall), GetPivot(nID));
		}
		result.isAssetBundle = isAssetBundle;
		yield break;
	}

	private bool IsLarge(int nID)
	{
		if ( nID >= nOffsetLargeImage ) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Unlike the overload above, this one rewrites nID to the base logo number.
	/// </summary>
	private bool IsLarge(ref int nID)
	{
		if ( nID >= nOffsetLargeImage ) {
			nID = nID - nOffsetLargeImage;
			return true;
		} else {
			return false;
		}
	}
}

public class NetworkReceiveData_NewUserLoginBonus : NetworkRecieveData
{
	public int										cday;
	public int										lday;
	public NewUserLoginBonusData.NetworkData[]		rlist;
	public GameData.NetworkData						gd;
	
	public NetworkReceiveData_NewUserLoginBonus() : base() {
	}
	
	public NetworkReceiveData_NewUserLoginBonus(NetworkRecieveData recieveBase) : base(recieveBase) {
	}
}

public class NetworkSendData_NewUserLoginBonus : NetworkSendData
{
	public bool		first;

	public NetworkSendData_NewUserLoginBonus(bool firstShow) : base() {
		first = firstShow;
	}
	
	public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_NEW_USER_LOGIN_BONUS; }
}

public class NetworkReceiveData_BlackListCheck : NetworkRecieveData
{
	public string[]		messages;
	public int			block;
	
	public NetworkReceiveData_BlackListCheck() : base() {
	}
	
	public NetworkReceiveData_BlackListCheck(NetworkRecieveData recieveBase) : base(recieveBase) {
	}
}

public class NetworkSendData_BlackListCheck : NetworkSendData
{
	public string	psn_id	= string.Empty;
	public string	npid	= string.Empty;
	public int		type;

	public string	account_id;
	public string	user_id;
	public int		platform;

	/// <summary>
	/// Account, user ID and platform are captured at construction. psn_id and npid stay empty
	/// unless OnPSNSignin fills them.
	/// </summary>
	public NetworkSendData_BlackListCheck(int t) : base() {
		type		= t;
		account_id	= NetConf.AccountID;
		user_id		= NetConf.UserID;
		platform	= NetworkSendData.GetPlatform();
	}

	public override void OnPSNSignin()
	{
		psn_id	= NetworkSendData.GetPSNID();
		npid= NetworkSendData.GetPSNAccountHash();
	}
	
	public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_BLACKLIST_CHECK; }
}
