using UnityEngine;

/// <summary>
/// Holds one gacha result: an ID that is -1 after Clear, the array of per-result records, and a
/// flag. Clear leaves custom untouched. CReceiveData_LotteryGachaData is one result record, with
/// fields named as they arrive.
/// </summary>
public class LotteryGachaResultData
{
	public int						nID;	//!< カードID

	public CReceiveData_LotteryGachaData[]	ReceiveLotteryGachaData { get; set; }	//!< ガチャ結果情報

	public bool						custom;
	
	public LotteryGachaResultData()
	{
		this.Clear();
	}

	public void Clear()
	{
		this.nID = -1;
		this.ReceiveLotteryGachaData = null;
	}
}

public class CReceiveData_LotteryGachaData
{
	public ulong[]	arid;	//!< ユニット[配列のインデックスがユニットの枠番号0～4]
	public int 		type;	//!< ガチャ結果のタイプ
	public int 		dtl;	//!< ガチャ結果の詳細
	public int 		num;	//!< ガチャ結果の数
	public bool 	ne;		//!< ひとりでに抜けたフラグ 0抜けていない 1抜けてる
	public bool 	gi;		//!< 永斬りを持参しているかどうか
}
