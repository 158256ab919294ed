/*
 * Gacha info reply in which NetworkReceiveData_SearchInfo_Player carries an array of
 * CSearchInfoPlayerData rows, each giving a character ID, name, starting level (1 unless set),
 * rarity and probability.
 */
using UnityEngine;

/*
 * ガチャ情報受信データ
 */
public class CSearchInfoPlayerData
{
	public int		nID;				// プレイヤー（キャラクター）ID
	public string	strName = string.Empty;	// 名前
	public int		nStartLevel = 1;	// 開始レベル
	public int		nRare;				// 外部レアリティ
	/// <summary>
	/// Scaled so 10000 is 100 percent; for example 250 means 2.50 percent.
	/// </summary>
	public int		nProb;				// 出現確率（百分率。取り得る値は 0 - 10000）
}
public class NetworkReceiveData_SearchInfo_Player : NetworkRecieveData
{
	public CSearchInfoPlayerData[]	result;
	
	//--------------------//
	public						NetworkReceiveData_SearchInfo_Player()
	{
		result = null;
	}
	public						NetworkReceiveData_SearchInfo_Player(NetworkRecieveData recieveBase)
			: base(recieveBase)
	{
		result = null;
	}
}
