/// <summary>
/// Holds one group's state in the cooperative event: ID, elapsed time, member count, points, boss
/// kill count, boss HP and maximum HP, and battle and boss flags. RecieveData overwrites everything
/// except bBossEffect, which is left to outside code through its public setter. It also marks the
/// group received. Clear resets the values, and the constructor also runs Clear.
/// </summary>
public class CoopEventGroupData : SavedBaseData
{
	//======================================================================
	// 変数

	///// 受信済みフラグ /////
	bool bReceived = false;
	///////////////////////////

	//======================================================================
	//======================================================================
	// 関数
	//======================================================================
	// コンストラクタ
	public	CoopEventGroupData()
	{
		this.Clear();
	}

	///// 所属DungeonID /////
	public int nID { get; set; }
	///////////////////////////

	///// 経過時間[s] /////
	public int nPastTime { get; private set; }
	///////////////////////////

	///// 討伐隊参加人数 /////
	public int nMemberNum { get; private set; }
	///////////////////////////

	///// 討伐隊ポイント /////
	public int nCoopPoint { get; private set; }
	///////////////////////////

	///// ボスの討伐回数 /////
	public int nBosskillCount { get; private set; }
	///////////////////////////

	///// Boss残りHP /////
	public int nBossHp { get; private set; }
	///////////////////////////

	///// 討伐隊ボス最大HP /////
	public int nBossMaxHp { get; private set; }
	///////////////////////////

	///// 戦闘中か /////
	public bool bBattle { get; private set; }
	///////////////////////////

	///// ボスか /////
	public bool bBoss { get; private set; }
	///////////////////////////

	///// ボスエフェクト演出用 /////
	public bool bBossEffect { get; set; }
	///////////////////////////

	public override SavedBaseData RecieveData( SavedBaseData.NetworkData_Base _data )
	{
		NetworkData data = (_data as NetworkData);

		this.nID					= data.id;
		this.nPastTime				= data.pst;
		this.nMemberNum				= data.mn;
		this.nCoopPoint				= data.cp;
		this.nBosskillCount			= data.bc;
		this.nBossHp				= data.bh;
		this.bBattle				= data.btl;
		this.bBoss					= data.isb;
		this.nBossMaxHp				= data.bmhp;

		this.bReceived = true;

		return this;
	}

	public void Clear()
	{
		this.nID					= 0;
		this.nPastTime				= 0;
		this.nMemberNum				= 0;
		this.nCoopPoint				= 0;
		this.nBosskillCount			= 0;
		this.nBossHp				= 0;
		this.nBossMaxHp				= 0;
		this.bBattle				= false;
		this.bBoss					= false;
		// bBossEffect is reset only here; RecieveData leaves it alone, so a flag set after one
		// receive survives later ones.
		this.bBossEffect			= false;
	}

	public override bool isValid()
	{
		// Valid once any data has been received, whatever the values.
		return this.bReceived;
	}

	public new class	NetworkData	: SavedBaseData.NetworkData_Base
	{
		public	int			id;
		public	int			pst;
		public	int			mn;
		public	int			cp;
		public	int			bc;
		public	int			bh;
		public	bool		btl;
		public	bool		isb;
		public	int			bmhp;
	}
}
