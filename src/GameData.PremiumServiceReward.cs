/*
 * Holds one premium login reward entry filled from network data. RecieveData copies the id, login
 * day and reward type, id and count, while nPremiumType keeps its existing value. A record counts
 * as valid only once nID is nonzero.
 */
using UnityEngine;

public class PremiumServiceRewardDataOne : SavedBaseData
{
	public int	nID;
	public int	nLoginDay;
	public int	nRewardType;
	public int	nRewardID;
	public int	nRewardNum;
	public int	nPremiumType;

	public PremiumServiceRewardDataOne()
	{
		this.nID = 0;
		this.nLoginDay = 0;
		this.nRewardType = 0;
		this.nRewardID = 0;
		this.nRewardNum =0;
		this.nPremiumType = 0;
	}

	public override bool isValid()			{ return ( this != null && this.nID != 0 ) ? true : false; }


	public override SavedBaseData RecieveData( NetworkData_Base _data )
	{
		NetworkData data = _data as NetworkData;

		nID = data.ID;
		nLoginDay = data.LoginDay;
		nRewardType = data.RewardType;
		nRewardID = data.RewardID;
		nRewardNum = data.RewardNum;

		return this;
	}

	public class NetworkData : NetworkData_Base
	{
		public int	ID;
		public int	LoginDay;
		public int	RewardType;
		public int	RewardID;
		public int	RewardNum;
	}

}
