/*
 * Holds one BGM record's file name, loop-correction value and intro-only flag, serialized through
 * DataRW.
 */
using UnityEngine;

public class ConstBGMResource : ConstBaseData
{
	public string filename = string.Empty;
	public int  loopCorrect = 0;			// 擬似ループ補正値
	public bool introOnly   = false;		// イントロのみ
	
	public ConstBGMResource()
	{
	}

	protected override bool RW( DataRW data )
	{
		// Fields go through DataRW in this fixed order.
		id          = (int)data.RW_MS((uint)id);
		filename    = data.RW(filename);
		loopCorrect = data.RW_MS(loopCorrect);
		introOnly   = data.RW(introOnly);
		return true;
	}


}
