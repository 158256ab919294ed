/*
 * Holds one weapon kind row, linking it to a category ID and a critical rate. RW transfers id,
 * category and rate in that order.
 */
using UnityEngine;

// WeaponKind table

public class ConstWeaponKind : ConstBaseData
{
	// ﾒﾝﾊﾞｰｵﾌﾞｼﾞｪｸﾄ
	public int		nCategory		{ get; set; }		// ｶﾃｺﾘｰID
	public int		nCriticalRate	{ get; set; }		// ｸﾘﾃｨｶﾙ発生率


	// 初期化
	public ConstWeaponKind()
	{
		nCategory = 0;
		nCriticalRate = 0;
	}


	// データの読み書きを行う
	protected override bool RW(DataRW data)
	{
		id = (int)data.RW_MS((uint)id);
		nCategory = data.RW_MSU(nCategory);
		nCriticalRate = data.RW_MSU(nCriticalRate);

		// 正常に終了
		return true;
	}
}
