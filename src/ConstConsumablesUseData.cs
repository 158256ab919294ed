/*
 * Stores a raw use-effect code and value, and exposes the code as a UseEffect after a bound check.
 */
using System;

public class ConstConsumablesUseData : ConstBaseData
{
	public enum UseEffect
	{
		None		= -1,
		Program		= 0,	// 何かしらのハードコーディングされた効果を使用する
		RecoverFix,			// 数値分回復
		RecoverPercent,		// 数値%回復
		ItemExchange,		// 素材アイテムに交換
		TicketExchange,		// チケットに交換
		MAX,
	};

	private int		nUseEffect;

	public ConstConsumablesUseData()
	{
	}

	public ConstConsumablesUseData.UseEffect eUseEffect
	{
		get
		{
			// Only the upper bound is checked: a code of 5 (MAX) or more gives None. A negative
			// code is cast unchanged, so -1 becomes None and -2 becomes a value with no name.
			if (this.nUseEffect < (int)UseEffect.MAX)
			{
				return (ConstConsumablesUseData.UseEffect)this.nUseEffect;
			}
			else
			{
				return UseEffect.None;
			}
		}
	}

	public int nEffectValue
	{
		get;
		private set;
	}

	protected override bool RW( DataRW data )
	{
		this.id = (int)data.RW_MS((UInt32)this.id);	
		this.nUseEffect = data.RW_MSU(this.nUseEffect);	
		this.nEffectValue = data.RW_MSU(this.nEffectValue);	

		return true;
	}
}
