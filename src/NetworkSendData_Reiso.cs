/*
 * Reiso request with two constructors: one sets only exc and zeroes the rest, the other sets exc
 * to 0 and copies a character's unique ID plus job and overall values for HP, strength and speed.
 */
using UnityEngine;

//----------
// 凍結のネットワーク送信
//----------
public class NetworkSendData_Reiso : NetworkSendData
{
	public int exc;		// 実行結果

	public ulong uid;		// 素材にしたキャラクターのユニークID
	public int hpj;
	public int hpa;
	public int strj;
	public int stra;
	public int spdj;
	public int spda;

	//-- 交換する

	public NetworkSendData_Reiso(int exchange)
	{
		exc = exchange;

		uid = 0;
		hpj = 0;
		hpa = 0;
		strj = 0;
		stra = 0;
		spdj = 0;
		spda = 0;
	}

	//-- 再調整の準備

	public NetworkSendData_Reiso(PlayerData basePlayer, int HPJob, int HPAll, int StrJob, int StrAll, int SpdJob, int SpdAll)
	{
		exc = 0;
		// basePlayer must not be null, since its uniqueID is read directly.
		uid = basePlayer.uniqueID;
		hpj = HPJob;
		hpa = HPAll;
		strj = StrJob;
		stra = StrAll;
		spdj = SpdJob;
		spda = SpdAll;
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_REISO;
	}
}
