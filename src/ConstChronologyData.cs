/*
 * Describes one chronology entry: a timing, a condition code with a numeric parameter, a repeat
 * flag, an explanation text and nStillID. The nested enum lists condition kinds, but the record
 * stores the condition as a plain int and this class never converts between the two. RW exchanges
 * the fields through DataRW in a fixed order after the record id.
 */
using System;

public class ConstChronologyData : ConstBaseData
{

	public ConstChronologyData()
	{
		this.nTiming			= 0;
		this.nCondition			= 0;
		this.nParam				= 0;
		this.bRepeat			= false;
		this.strExplain			= "";
		this.nStillID			= 0;
	}

	/// <summary>
	/// Values count up from INVALID at 0, so AREA_START is 1, GAME_START is 14 and Reserved_00 to
	/// Reserved_99 cover 15 to 114. Inserting a member before the end shifts the numeric value of
	/// every later member.
	/// </summary>
	public enum	E_CHRONO_CONDITION
	{
		INVALID		= 0,

		AREA_START,					// エリアが開始したとき
		SUB_AREA_CLEAR,				// サブエリアが開放状態でクリアしたとき
		AREA_CLEAR,					// エリアのクリアを開始したとき
		DUNGEON_CLEAR,				// ダンジョンのクリアを開始したとき
		EVENT_DUNGEON_CLEAR,		// イベントダンジョンのクリアを開始したとき
		RARE_PLAYER_GET,			// レア武将が手に入ったとき
		RANK_UP,					// ランクアップしたとき
		TOROPHY_GET,				// トロフィーを取ったとき
		PLAYER_COLLECTION_COUNT,	// 武将を収集した時（どれかの回数）
		BATTLE_COUNT,				// バトル回数
		FREE_SEARCH_COUNT,			// 無料探索回数
		PREMIUM_SEARCH_COUNT,		// 課金探索回数
		EVENT_SEARCH_COUNT,			// イベント探索回数
		GAME_START,					// ゲームが開始したとき
		Reserved_00,
		Reserved_01,
		Reserved_02,
		Reserved_03,
		Reserved_04,
		Reserved_05,
		Reserved_06,
		Reserved_07,
		Reserved_08,
		Reserved_09,
		Reserved_10,
		Reserved_11,
		Reserved_12,
		Reserved_13,
		Reserved_14,
		Reserved_15,
		Reserved_16,
		Reserved_17,
		Reserved_18,
		Reserved_19,
		Reserved_20,
		Reserved_21,
		Reserved_22,
		Reserved_23,
		Reserved_24,
		Reserved_25,
		Reserved_26,
		Reserved_27,
		Reserved_28,
		Reserved_29,
		Reserved_30,
		Reserved_31,
		Reserved_32,
		Reserved_33,
		Reserved_34,
		Reserved_35,
		Reserved_36,
		Reserved_37,
		Reserved_38,
		Reserved_39,
		Reserved_40,
		Reserved_41,
		Reserved_42,
		Reserved_43,
		Reserved_44,
		Reserved_45,
		Reserved_46,
		Reserved_47,
		Reserved_48,
		Reserved_49,
		Reserved_50,
		Reserved_51,
		Reserved_52,
		Reserved_53,
		Reserved_54,
		Reserved_55,
		Reserved_56,
		Reserved_57,
		Reserved_58,
		Reserved_59,
		Reserved_60,
		Reserved_61,
		Reserved_62,
		Reserved_63,
		Reserved_64,
		Reserved_65,
		Reserved_66,
		Reserved_67,
		Reserved_68,
		Reserved_69,
		Reserved_70,
		Reserved_71,
		Reserved_72,
		Reserved_73,
		Reserved_74,
		Reserved_75,
		Reserved_76,
		Reserved_77,
		Reserved_78,
		Reserved_79,
		Reserved_80,
		Reserved_81,
		Reserved_82,
		Reserved_83,
		Reserved_84,
		Reserved_85,
		Reserved_86,
		Reserved_87,
		Reserved_88,
		Reserved_89,
		Reserved_90,
		Reserved_91,
		Reserved_92,
		Reserved_93,
		Reserved_94,
		Reserved_95,
		Reserved_96,
		Reserved_97,
		Reserved_98,
		Reserved_99,
	}


	public int nTiming
	{
		get;
		set;
	}

	public int nCondition
	{
		get;
		set;
	}

	public int nParam
	{
		get;
		set;
	}

	public bool bRepeat
	{
		get;
		set;
	}

	public string strExplain
	{
		get;
		set;
	}

	public int nStillID
	{
		get;
		set;
	}



	/// <summary>
	/// Fields are exchanged in the order id, timing, condition, param, repeat flag, text, nStillID.
	/// Each call hands DataRW the current value and keeps what it returns, so this order is the
	/// record layout.
	/// </summary>
	protected override bool RW( DataRW data )
	{		
		this.id = (int)data.RW_MS((UInt32)this.id);	
		this.nTiming = (int)data.RW_MS((UInt32)this.nTiming);	
		this.nCondition = (int)data.RW_MS((UInt32)this.nCondition);	
		this.nParam = (int)data.RW_MS((UInt32)this.nParam);	
		this.bRepeat = data.RW_MS( this.bRepeat );	
		this.strExplain = data.RW( this.strExplain );	
		this.nStillID = (int)data.RW_MS((UInt32)this.nStillID);	

		return true;
	}
}
