/*
 * Gacha info request built through subclasses; NetworkSendData_SearchInfo_Player sets type 2 and
 * the gacha ID, while a bare base instance sends both as 0.
 */
using UnityEngine;

/*
 * ガチャ情報送信データ
 */
public class NetworkSendData_SearchInfo : NetworkSendData
{
	public int		type;		// ガチャ種別
	public int		id;			// ガチャID
	
	//--------------------//
	public			NetworkSendData_SearchInfo()
	{
	}
	 
	//--------------------//
	public override E_PROTOCOL		GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_SEARCH_INFO;
	}
}
public class NetworkSendData_SearchInfo_Player : NetworkSendData_SearchInfo
{
	public	NetworkSendData_SearchInfo_Player(int nSearchID)
	{
		type = 2;
		id = nSearchID;
	}
}
