/*
 * Gacha draw request sent under E_PROTOCOL_SEARCH; the base leaves type, search_id, num and
 * day_count at zero, and each subclass sets a type code from 1 to 5 with its own values. Only the
 * premium free variant sets day_count, and the area free variant fixes search_id at 0.
 */
using UnityEngine;

/*
 * エリアガチャ／プレミアムガチャ送信データ
 */
public class NetworkSendData_Search : NetworkSendData
{
	public int type;			// ガチャ種別
	public int search_id;		// ガチャID
	public int num;				// ガチャ回数
	public int day_count;		// ガチャ対象日数
	
	/// <summary>
	/// Built bare, it sends type 0 with search_id, num and day_count all 0, since this constructor
	/// sets nothing.
	/// </summary>
	public				NetworkSendData_Search() : base()
	{
	}

	public override E_PROTOCOL		GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_SEARCH;
	}
}
public class NetworkSendData_Search_Area_Free : NetworkSendData_Search
{
	public NetworkSendData_Search_Area_Free(int nNum)
	{
		type = 1;
		search_id = 0;
		num = nNum;
	}
}
public class NetworkSendData_Search_Area_Stone : NetworkSendData_Search
{
	public NetworkSendData_Search_Area_Stone(int nSearchID, int nNum)
	{
		type = 2;
		search_id = nSearchID;
		num = nNum;
	}
}
public class NetworkSendData_Search_Area_Ticket : NetworkSendData_Search
{
	public NetworkSendData_Search_Area_Ticket(int nSearchID, int nNum)
	{
		type = 3;
		search_id = nSearchID;
		num = nNum;
	}
}
public class NetworkSendData_Search_Area_Item : NetworkSendData_Search
{
	public NetworkSendData_Search_Area_Item(int nSearchID, int nNum)
	{
		type = 4;
		search_id = nSearchID;
		num = nNum;
	}
}
public class NetworkSendData_Search_Premium_Free : NetworkSendData_Search
{
	public NetworkSendData_Search_Premium_Free(int nSearchID, int nNum, int nDayCount)
	{
		type = 5;
		search_id = nSearchID;
		num = nNum;
		day_count = nDayCount;
	}
}
