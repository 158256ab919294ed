/*
 * Holds one level row keyed by id: the experience required, plus the cost, holding and friend
 * limits.
 */
using UnityEngine;

// Self Level table

public class ConstSelfLevelData : ConstBaseData
{
	public uint			uExp		{ get; set; }	// 必要経験値。
	public int			nMaxCost	{ get; set; }	// 隊編成コストの最大値。
	public int			nMaxPower	{ get; set; }	// 所持上限。
	public int			nMaxFriend	{ get; set; }	// フレンドの上限数。


	public ConstSelfLevelData()
	{
		uExp		= 0u;
		nMaxCost	= 0;
		nMaxPower	= 0;
		nMaxFriend	= 0;
	}

	protected override bool RW(DataRW data)
	{
		// Signed fields go through the uint RW_MS overload and are cast back, the same way uExp is
		// transferred.
		id			= (int)data.RW_MS((uint)id);
		uExp		= data.RW_MS(uExp);
		nMaxCost	= (int)data.RW_MS((uint)nMaxCost);
		nMaxPower	= (int)data.RW_MS((uint)nMaxPower);
		nMaxFriend	= (int)data.RW_MS((uint)nMaxFriend);
		return true;
	}
}
