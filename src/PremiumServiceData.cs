/*
 * Holds up to ten premium-service sale records plus the user's premium state, and loads, saves and
 * sends both parts together. Lookups search the sale array by sale ID or by premium type. A
 * premium type is the 0-based premium index plus 1. Expiry dates, reservation counts and ownership
 * checks come from GameData.Instance.selfData, and time checks use NetworkDateTime.ServerTimeNow.
 */
using UnityEngine;

public class PremiumServiceData : SavedBaseData {
	public PremiumServiceData()
	{
		// The array has a fixed length of MAX_PREMIUM_SERVICE_SALE; slots can stay null and
		// lookups skip them.
		premiumServiceSale = new PremiumServiceSaleDataOne[MAX_PREMIUM_SERVICE_SALE];
		premiumServiceUser = new PremiumServiceUserData();
	}

	public const int		MAX_PREMIUM_SERVICE_SALE = 10;

	public PremiumServiceSaleDataOne[]	premiumServiceSale		{ get; set; }
	public PremiumServiceUserData	premiumServiceUser		{ get; set; }

	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		// Sales are handled before the user data, so reading and writing must keep this order.
		premiumServiceSale = premiumServiceSale.RW(data, param);
		premiumServiceUser = (premiumServiceUser.RW(data, param) as PremiumServiceUserData);
		return this;
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		NetworkData		data = (_data as NetworkData);
		// A missing part in the received data leaves the current value as it is.
		if (data.pss != null) {
			premiumServiceSale = premiumServiceSale.RecieveData(data.pss);
		}
		if (data.psu != null) {
			premiumServiceUser = premiumServiceUser.RecieveData(data.psu) as PremiumServiceUserData;
		}
		return this;
	}
	public override NetworkData_Base CreateSendData()
	{
		NetworkData		data = new NetworkData();

		data.pss = premiumServiceSale.CreateSendData<PremiumServiceSaleDataOne, PremiumServiceSaleDataOne.NetworkData>();
		data.psu = premiumServiceUser.CreateSendData() as PremiumServiceUserData.NetworkData;

		return data;
	}

	public class NetworkData : NetworkData_Base
	{
		public PremiumServiceSaleDataOne.NetworkData[] pss;
		public PremiumServiceUserData.NetworkData       psu;
	}

	public PremiumServiceSaleDataOne GetData(int nSaleID)
	{
		// Sale ID 0 never matches. Otherwise the first slot with that ID is returned.
		if (nSaleID == 0) return null;
		if (premiumServiceSale == null) return null;
		for (int i = 0; i < premiumServiceSale.Length; i++) {
			if (premiumServiceSale[i] == null) continue;
			if (premiumServiceSale[i].nID != nSaleID) continue;
			return premiumServiceSale[i];
		}
		return null;
	}

	public bool		IsPremiumService(int nPremiumIndex)
	{
		return GameData.Instance.selfData.IsPremium(nPremiumIndex);
	}
	public int		GetPremiumServiceSaleID(int nPremiumIndex)
	{
		// Indexes 0 to 2 map to the user's sale slots 1 to 3; any other index yields 0.
		switch (nPremiumIndex) {
		case 0:
			return premiumServiceUser.nSaleID1;
		case 1:
			return premiumServiceUser.nSaleID2;
		case 2:
			return premiumServiceUser.nSaleID3;
		}
		return 0;
	}

	public bool		IsPremiumServiceReservable(int nPremiumIndex)
	{
		return GameData.Instance.selfData.isPremiumContinuationPurchasableDay(nPremiumIndex);
	}
	public int		GetPremiumServiceBuyableSaleID(int nPremiumIndex)
	{
		if (premiumServiceSale == null) return 0;
		// The reference time is one hour after the current expiry, or the server's current time if
		// that is later. For example, a plan that expired yesterday uses now, and one that expires
		// in five days uses that expiry plus an hour.
		System.DateTime	dtNow = GameData.Instance.selfData.premiumExpire[nPremiumIndex].AddHours(1);
		if (dtNow < NetworkDateTime.ServerTimeNow) dtNow = NetworkDateTime.ServerTimeNow;
		for (int i = 0; i < premiumServiceSale.Length; i++) {
			if (premiumServiceSale[i] == null) continue;
			// Sale types are 1-based while nPremiumIndex is 0-based, so index 0 matches type 1.
			if (premiumServiceSale[i].nPremiumType != nPremiumIndex + 1) continue;
			System.DateTime		dtStartDate = premiumServiceSale[i].dtStartDate.Display;
			System.DateTime		dtEndDate = premiumServiceSale[i].dtEndDate.Display;
			if (dtStartDate <= dtNow && dtNow < dtEndDate) {
				return premiumServiceSale[i].nID;
			}
		}
		return 0;
	}
	public bool		IsPremiumServiceReserved(int nPremiumIndex)
	{
		// Counts as reserved as soon as the continuation count is positive.
		return GameData.Instance.selfData.premiumContinuationCount[nPremiumIndex] > 0;
	}
	public int		GetPremiumServiceReservedSaleID(int nPremiumIndex)
	{
		switch (nPremiumIndex) {
		case 0:
			return premiumServiceUser.nReservedSaleID1;
		case 1:
			return premiumServiceUser.nReservedSaleID2;
		case 2:
			return premiumServiceUser.nReservedSaleID3;
		}
		return 0;
	}

	/// <summary>
	/// Takes a 1-based premium type, not an index. It returns the first sale whose announcement has
	/// started but whose sale period has not yet begun.
	/// </summary>
	public PremiumServiceSaleDataOne GetDataInNoteDate(int nPremiumType)
	{
		if (nPremiumType == 0) return null;
		if (premiumServiceSale == null) return null;

		for (int i = 0; i < premiumServiceSale.Length; i++)
		{
			if (premiumServiceSale[i] == null) continue;
			if (premiumServiceSale[i].nPremiumType != nPremiumType) continue;
			System.DateTime noteDate = premiumServiceSale[i].dtNoteDate.Display;
			System.DateTime start_date = premiumServiceSale[i].dtStartDate.Display;
			if (noteDate <= NetworkDateTime.ServerTimeNow && NetworkDateTime.ServerTimeNow  < start_date)
				return premiumServiceSale[i];
		}
		return null;
	}
}
