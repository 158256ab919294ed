/*
 * Holds the promotion switch and required level, off and 200 by default, and moves them with id
 * through one RW pass whose call order fixes the field layout for both binary and CSV.
 */
using System;

public class ConstJobGrade : ConstBaseData
{
	////////////////////////////////////////
	// 設定データ
	////////////////////////////////////////

	public ConstJobGrade()
	{
		isEnable = false;
		nEnableLevel = 200;
	}

	// 昇格有効
	public bool isEnable {
		get;
		set;
	}

	// 昇格可能レベル
	public int nEnableLevel {
		get;
		set;
	}

	// Convert to binary/csv.
	protected override bool RW( DataRW data )
	{
		id						= (int)data.RW_MS( (uint)id );
		isEnable			= data.RW_MS( isEnable );
		nEnableLevel		= (int)data.RW_MS( (uint)nEnableLevel );
		return true;
	}
}
