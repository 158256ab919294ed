/*
 * SetData requests: the base builds an empty GameData.NetworkData, and the formation subclass
 * fills its fm from GameData.Instance.formationData and records the chosen deck index. The war god
 * request derives straight from NetworkSendData, reads nSelectedWarGod and uses
 * E_PROTOCOL_SET_WARGOD.
 */
using UnityEngine;

/*
 * SetData送信データ
 */
public class NetworkSendData_SetData : NetworkSendData
{
	public GameData.NetworkData	gd;						// SetData用ゲームデータ
	public int nSelectedFormation;
	
	//--------------------//
	public					NetworkSendData_SetData()
	{
		gd = new GameData.NetworkData();
	}

	//--------------------//
	public override E_PROTOCOL		GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_SETDATA;
	}
}
public class NetworkSendData_SetData_FormationData : NetworkSendData_SetData
{
	public NetworkSendData_SetData_FormationData(int nDeckIndex)
	{
		// データクラスよりコピー
		gd.fm = GameData.Instance.formationData.CreateSendData<FormationData, FormationData.NetworkData>();
		nSelectedFormation = nDeckIndex;
	}
}
public class NetworkSendData_SetData_WarGod : NetworkSendData
{
	public int wg;
	public			NetworkSendData_SetData_WarGod()
	{
		wg = GameWorkData.Instance.nSelectedWarGod;
	}

	public override E_PROTOCOL		GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_SET_WARGOD;
	}
}
