/*
 * Energy recovery request by item or video ad; every constructor argument has a default, so a bare
 * call asks for item 0, one use, no ad and FromTopBar as the source.
 */
using UnityEngine;

public class NetworkSendData_RecoverEnergy : NetworkSendData
{
	public int nItemID;
	public int nUseNum = 1;
	public bool bIsVideoAds;
	public int nVideoAdsFrom;
	
	//--------------------//
	public NetworkSendData_RecoverEnergy(int itemID = 0, int useNum = 1, bool IsVideoAds = false, VideoAdsFrom eVideoAdsFrom = VideoAdsFrom.FromTopBar) : base()
	{
		nItemID = itemID;
		nUseNum = useNum;
		bIsVideoAds = IsVideoAds;
		// The enum is stored as its int value.
		nVideoAdsFrom = (int)eVideoAdsFrom;
	}

	//--------------------//
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_RECOVER_ENERGY;
	}
}
