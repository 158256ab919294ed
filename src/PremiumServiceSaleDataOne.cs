/*
 * One premium-service sale record: ID, type, three dates and a reward array. RecieveData copies
 * these values from the network shape into the existing date objects and the reward array. isValid
 * treats an ID of 0 as an empty record.
 */
using UnityEngine;

public class PremiumServiceSaleDataOne : SavedBaseData
{
	public const int MAX_PREMIUM_SERVICE_REWARD = 100;

	// ネットワークから受け取るデータ.
	public class NetworkData : SavedBaseData.NetworkData_Base
	{
		public int ID;
		public int PremiumType;
		public NetworkDateTime.NetworkData NoteDate;	// SYSTEMTIME
		public NetworkDateTime.NetworkData StartDate;	// SYSTEMTIME
		public NetworkDateTime.NetworkData EndDate;	    // SYSTEMTIME
		
		// 持っている全てのデータ.
		public PremiumServiceRewardDataOne.NetworkData[] psr;
	}

	public int nID;
	public int nPremiumType;

	public NetworkDateTime dtNoteDate;	// SYSTEMTIME
	public NetworkDateTime dtStartDate;	// SYSTEMTIME
	public NetworkDateTime dtEndDate;	// SYSTEMTIME

	public PremiumServiceRewardDataOne[] premiumServiceReward { get; set; }

	public PremiumServiceSaleDataOne()
	{
		nID		   = 0;
		nPremiumType = 0;
		dtNoteDate = new NetworkDateTime();
		dtStartDate = new NetworkDateTime();
		dtEndDate = new NetworkDateTime();
		
		// Allocated up front with MAX_PREMIUM_SERVICE_REWARD empty slots.
		premiumServiceReward = new PremiumServiceRewardDataOne[PremiumServiceSaleDataOne.MAX_PREMIUM_SERVICE_REWARD];
	}
	
	public override bool isValid()
	{
		// Validity rests on nID, so a record still at 0 counts as empty.
		return (this != null && nID != 0);
	}
	
	public override SavedBaseData RecieveData(SavedBaseData.NetworkData_Base _data)
	{
		// _data must be this NetworkData type.
		NetworkData nd = _data as NetworkData;
		nID		   = nd.ID;
		nPremiumType = nd.PremiumType;
		dtNoteDate.RecieveData(nd.NoteDate);
		dtStartDate.RecieveData(nd.StartDate);
		dtEndDate.RecieveData(nd.EndDate);
		
		// A missing psr leaves the current reward array unchanged.
		if (nd.psr != null)
		{
			// The reward array is replaced by whatever the extension returns.
			premiumServiceReward = premiumServiceReward.RecieveData(nd.psr);
		}
		
		return this;
	}
}
