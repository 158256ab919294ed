/*
 * Holds the fields read from a received battle-result response. Both constructors start them at
 * null, zero or false; the second constructor also passes the received base to NetworkRecieveData.
 */
using UnityEngine;

/// <summary>
/// クエスト戦闘結果取得受信データクラス
/// </summary>
public class NetworkRecieveData_GetBattleResultData : NetworkRecieveData
{
	/// <summary>
	/// 各JSONで受信したデータクラス
	/// </summary>
	public GameData.NetworkData gd;
	public uint bid;
	public bool sbl;
	public CoopEventBattleData.NetworkData cebd;
	public bool bre;
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public NetworkRecieveData_GetBattleResultData()
	{
		gd = null;
		bid = 0;
		sbl = false;
		cebd = null;
		bre = false;
	}
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="recieveBase">プロトコルで受信したデータの元データ</param>
	public NetworkRecieveData_GetBattleResultData(NetworkRecieveData recieveBase) : base(recieveBase)
	{
		gd = null;
		bid = 0;
		sbl = false;
		cebd = null;
		bre = false;
	}
}
