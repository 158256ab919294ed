///////////////////////////////////////////////////////////////////////////////////////////////////
// 戦闘結果データ
///////////////////////////////////////////////////////////////////////////////////////////////////
using UnityEngine;


public class BattleRoundResultData : SavedBaseData
{
	/// <summary>
	/// A plain field rather than a property, yet it is saved, sent and received alongside the
	/// properties below.
	/// </summary>
	public int nPopularity;

	public BattleRoundResultData()
	{
		// Each array has eight slots, and RWInside, RecieveData and CreateSendData all index 0 to
		// 7, so replacing one with a shorter array makes those loops throw.
		this.anPlayerID			= new int[]{0,0,0,0, 0,0,0,0};	// 出撃したPlayerID
		this.anWeaponID			= new int[]{0,0,0,0, 0,0,0,0};	// 使用したWeaponID
		this.anSengokuEquipID	= new int[]{0,0,0,0, 0,0,0,0};	// 使用した戦極ID
		this.anConsumablesID	= new int[]{0,0,0,0, 0,0,0,0};	// 使用した消費アイテムID
		this.nWarGodID			= 0;							// 使用した専用ロボ
		this.nCredit			= 0;							// 入手クレジット
		this.nSelfExp			= 0;							// 入手経験値(自機へ加算)
		this.nPlayerExp			= 0;							// 入手経験値(プレイヤーへ加算)
		this.nPopularity		= 0;
		this.isClear			= false;						// クリアしたか
		this.nShizukuDrop		= 0;
	}

	public int[]	anPlayerID		{ get; set; }
	public int[]	anWeaponID		{ get; set; }
	public int[]	anSengokuEquipID{ get; set; }
	public int[]	anConsumablesID { get; set; }
	public int		nWarGodID		{ get; set; }
	public int		nCredit 		{ get; set; }
	public int		nSelfExp		{ get; set; }
	public int		nPlayerExp		{ get; set; }
	public bool		isClear			{ get; set; }
	public int		nShizukuDrop	{ get; set; }
	
	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		// Each call passes in the current value and stores what comes back, so this one sequence
		// serves the data stream in either direction. The order of the calls is the layout of the
		// stored data, so inserting, removing or reordering a line changes what earlier saved data
		// is read as.
		for(int ctPl=0; ctPl<8; ctPl++)
		{
			// The (uint) then (int) casts keep all 32 bits, so a value such as -1 is handled as
			// 4294967295 and comes back as -1.
			this.anPlayerID[ctPl]		= (int)(data.RW_MS( (uint)this.anPlayerID[ctPl]		));
			this.anWeaponID[ctPl]		= (int)(data.RW_MS( (uint)this.anWeaponID[ctPl]		));
			this.anSengokuEquipID[ctPl]	= (int)(data.RW_MS( (uint)this.anSengokuEquipID[ctPl]));
			this.anConsumablesID[ctPl]	= (int)(data.RW_MS( (uint)this.anConsumablesID[ctPl]));
		}
		this.nWarGodID 	= (int)(data.RW_MS( (uint)this.nWarGodID	));
		this.nCredit 	= (int)(data.RW((uint)this.nCredit	));
		this.nSelfExp 	= (int)(data.RW((uint)this.nSelfExp	));
		this.nPlayerExp	= (int)(data.RW((uint)this.nPlayerExp	));
		this.nPopularity= (int)(data.RW((uint)this.nPopularity	));
		// isClear goes through the bool overload, so no cast is needed.
		this.isClear 	= data.RW_MS( this.isClear );
		this.nShizukuDrop = (int)(data.RW((uint)this.nShizukuDrop	));
		
		return this;
	}

    public override SavedBaseData RecieveData(SavedBaseData.NetworkData_Base _data)
    {
        // The as cast yields null for any other NetworkData_Base subtype, so this expects the kind
        // of object that CreateSendData builds.
        NetworkData data = _data as NetworkData;

        // Values are written into this instance's existing arrays rather than new ones, so the
        // method fills and returns the receiver itself.
        BattleRoundResultData ret = this;

		// Exactly eight entries are read from each incoming array, so each of pid, wid, eid and
		// cid needs at least eight.
		for(int ctPl=0; ctPl<8; ctPl++)
		{
			ret.anPlayerID[ctPl]		= data.pid[ctPl];
			ret.anWeaponID[ctPl]		= data.wid[ctPl];
			ret.anSengokuEquipID[ctPl]	= data.eid[ctPl];
			ret.anConsumablesID[ctPl]	= data.cid[ctPl];
		}
		ret.nWarGodID 	= data.gid;
		ret.nCredit 	= data.credit;
		ret.nSelfExp 	= data.s_exp;
		ret.nPlayerExp	= data.p_exp;
		ret.nPopularity	= data.popularity;
		ret.isClear 	= data.cl;
		ret.nShizukuDrop = data.sid;

		return ret;
    }

	public override SavedBaseData.NetworkData_Base CreateSendData()
	{ 
        // Fresh arrays are allocated and the ints copied in, so later edits to this instance do
        // not change a send object already handed out.
        BattleRoundResultData.NetworkData ret = new BattleRoundResultData.NetworkData();
		ret.pid = new int[8];
		ret.wid = new int[8];
		ret.eid = new int[8];
		ret.cid = new int[8];

		for(int ctPl=0; ctPl<8; ctPl++)
		{
			ret.pid[ctPl]	= this.anPlayerID[ctPl];
            ret.wid[ctPl]	= this.anWeaponID[ctPl];
            ret.eid[ctPl]	= this.anSengokuEquipID[ctPl];
            ret.cid[ctPl]	= this.anConsumablesID[ctPl];
		}
		ret.gid = this.nWarGodID;
		ret.credit = this.nCredit;
		ret.s_exp = this.nSelfExp;
		ret.p_exp = this.nPlayerExp;
		ret.popularity = this.nPopularity;
		ret.cl = this.isClear;
		ret.sid = this.nShizukuDrop;

		return ret;
	}

	/// <summary>
	/// Transfer form with short field names, each mapping one to one onto the members above: pid to
	/// anPlayerID, wid to anWeaponID, eid to anSengokuEquipID, cid to anConsumablesID, gid to
	/// nWarGodID, cl to isClear and sid to nShizukuDrop.
	/// </summary>
	public class NetworkData : SavedBaseData.NetworkData_Base
	{
        public int[] pid;
        public int[] wid;
        public int[] eid;
        public int[] cid;
		public int gid;
		public int credit;
		public int s_exp;
		public int p_exp;
		public int popularity;
		public bool cl;
		public int sid;
	}
}
