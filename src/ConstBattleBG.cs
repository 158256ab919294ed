/*
 * Holds one battle background record whose bit flags, read or written through DataRW, expose two
 * effect switches as properties.
 */
using UnityEngine;


public class ConstBattleBG : ConstBaseData
{
	private enum Flag : uint
	{
		None         = 0,
		NoEffect     = 0x0001,		// ワイプ効果、背景揺れなし
		NoClearBG    = 0x0002,		// 背景クリアしない(背景をキャラの後ろに入れる場合)
	}

	private Flag   eFlag;

	public ConstBattleBG()
	{
	}

	public bool isNoEffect
	{
		// Each property tests one bit, so the flags combine freely.
		get{ return (eFlag & Flag.NoEffect   ) != 0; }
	}
	public bool isNoClearBG
	{
		get{ return (eFlag & Flag.NoClearBG  ) != 0; }
	}

	protected override bool RW( DataRW data )
	{
		id           = (int)data.RW_MS((uint)id);
		eFlag        = (Flag)data.RW_MS((uint)eFlag);
		return true;
	}
	
}
