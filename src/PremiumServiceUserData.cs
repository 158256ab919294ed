/*
 * Holds the user's three sale IDs and three reserved sale IDs. All six start at 0 and are copied
 * field by field from the network data.
 */
using UnityEngine;
public class PremiumServiceUserData : SavedBaseData
{
	// ネットワークから受け取るデータ.
	public class NetworkData : SavedBaseData.NetworkData_Base
	{
		public int SaleID1;
		public int SaleID2;
		public int SaleID3;
		public int ReservedSaleID1;
		public int ReservedSaleID2;
		public int ReservedSaleID3;
	}
	
	public int nSaleID1;
	public int nSaleID2;
	public int nSaleID3;
	public int nReservedSaleID1;
	public int nReservedSaleID2;
	public int nReservedSaleID3;

	public PremiumServiceUserData()
	{
		nSaleID1		   = 0;
		nSaleID2		   = 0;
		nSaleID3 		   = 0;
		nReservedSaleID1   = 0;
		nReservedSaleID2   = 0;
		nReservedSaleID3   = 0;
	}

	public override bool isValid()
	{
		// Any live instance counts as valid, unlike the sale record, which needs a nonzero ID.
		return (this != null);
	}
	
	public override SavedBaseData RecieveData(SavedBaseData.NetworkData_Base _data)
	{
		// _data must be this NetworkData type.
		NetworkData nd = _data as NetworkData;
		nSaleID1		   = nd.SaleID1;
		nSaleID2		   = nd.SaleID2;
		nSaleID3 		   = nd.SaleID3;
		nReservedSaleID1   = nd.ReservedSaleID1;
		nReservedSaleID2   = nd.ReservedSaleID2;
		nReservedSaleID3   = nd.ReservedSaleID3;
		
		return this;
	}
}
