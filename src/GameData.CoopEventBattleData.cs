/// <summary>
/// Carries the state of one battle in a cooperative event: the event-battle flag, added level,
/// super-boss flag, boss HP, boss-kill flag, damage and rescue flag. RecieveData fills it from the
/// short-named wire fields. Clear resets it, and the constructor also runs Clear.
/// </summary>
public class CoopEventBattleData : SavedBaseData
{
	//======================================================================
	// 関数
	//======================================================================
	// コンストラクタ
	public	CoopEventBattleData()
	{
		this.Clear();
	}

	///// イベント中戦闘フラグ /////
	public bool bCoopEventBattle { get; set; }
	///////////////////////////

	///// 強化レベルアップ量 /////
	public int nAddLV { get; set; }
	///////////////////////////

	///// ボス強化の有無 /////
	public bool bSuperBoss { get; set; }
	///////////////////////////

	///// ボスのHP /////
	public int nBossHp { get; set; }
	///////////////////////////

	///// ボスとの戦闘のボス討伐フラグ /////
	public bool bBossKill { get; set; }
	///////////////////////////

	///// ダメージ量 /////
	public int nDamage { get; set; }
	///////////////////////////

	///// レスキューフラグ /////
	public bool bRescue { get; set; }
	///////////////////////////

	public override SavedBaseData RecieveData( SavedBaseData.NetworkData_Base _data )
	{
		NetworkData data = (_data as NetworkData);

		this.bCoopEventBattle		= data.iceb;
		this.nAddLV					= data.alv;
		this.bSuperBoss				= data.sbf;
		this.nBossHp				= data.bhp;
		this.bBossKill				= data.bf;
		this.nDamage				= data.dmg;
		this.bRescue				= data.rqf;

		return this;
	}

	public void Clear()
	{
		this.bCoopEventBattle		= false;
		this.nAddLV					= 0;
		this.bSuperBoss				= false;
		// Boss HP and damage reset to -1 rather than 0, so a received 0 can be told apart from the
		// cleared state.
		this.nBossHp				= -1;
		this.bBossKill				= false;
		this.nDamage				= -1;
		this.bRescue				= false;
	}

	public override bool isValid()
	{
		// Validity rests only on the event-battle flag; the other values are not checked.
		return this.bCoopEventBattle;
	}

	public new class	NetworkData	: SavedBaseData.NetworkData_Base
	{
		public	bool		iceb;
		public	int			alv;
		public	bool		sbf;
		public	int			bhp;
		public	int			dmg;
		public	bool		bf;
		public	bool		rqf;
	}
}
