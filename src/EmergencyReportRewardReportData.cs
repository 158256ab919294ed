using System;

#if BUILD_TYPE_DEBUG
using UnityPrintLog;
#endif

public class EmergencyReportRewardReportData : SavedBaseData
{
	public class NetworkData : NetworkData_Base
	{
		public uint[] pu;
		public bool[] pn;
		public uint[] iu;
		public int[] inum;
		public bool[] inew;
		public int cr;
		public int et;
		public int ps;
		public int st;
    }

    public EmergencyReportRewardReportData(): base()
	{
        int index = 0;
        this.aunPlayerUniqueID = new uint[9];
        this.aisPlayerNew = new bool[9];
        for (index = 0; index < 9; index++) {
            this.aunPlayerUniqueID[index] = 0;
            this.aisPlayerNew[index] = false;
        }
        this.aunItemUniqueID = new uint[9];
        this.anItemNum = new int[9];
        this.aisItemNew = new bool[9];
        for (index = 0; index < 9; index++) {
            this.aunItemUniqueID[index] = 0;
            this.anItemNum[index] = 0;
            this.aisItemNew[index] = false;
        }
        this.nCredit = 0;
        this.nEmployTicket = 0;
        this.nPreciosStones = 0;
        this.nSearchTicket = 0;
    }
    public uint[] aunPlayerUniqueID { get; set; }							// プレイヤーユニークID配列

    public bool[] aisPlayerNew { get; set; }										// NEWフラグ

    public uint[] aunItemUniqueID { get; set; }								// アイテムユニークID配列

    public int[] anItemNum { get; set; }											// アイテム数

    public bool[] aisItemNew { get; set; }											// NEWフラグ

    public int nCredit { get; set; }												// クレジット

    public int nEmployTicket { get; set; }											// エントリーチケット

    public int nPreciosStones { get; set; }											// プレミアムチケット

    public int nSearchTicket { get; set; }											// 仲間を探せるチケット

    /// <summary>
    /// プレイヤーの所持数
    /// </summary>
    public int nPlayerCount {
        get {
            return System.Array.FindAll(this.aunPlayerUniqueID, x => x != 0).Length;
        }
    }

    /// <summary>
    /// アイテムの所持数
    /// </summary>
    public int nItemCount {
        get {
            return System.Array.FindAll(this.aunItemUniqueID, x => x != 0).Length;
        }
    }

    /// <summary>
    /// 報酬アイテムの合計数
    /// </summary>
    public int nTotalCount {
        get {
            return this.nPlayerCount + this.nItemCount;
        }
    }

	protected override SavedBaseData RWInside(DataRW data, object param){
        int index = 0;
        for (index = 0; index < 9; index++) {
            this.aunPlayerUniqueID[index] = data.RW_MS(this.aunPlayerUniqueID[index]);
            this.aisPlayerNew[index] = data.RW_MS(this.aisPlayerNew[index]);
        }
        for (index = 0; index < 9; index++) {
            this.aunItemUniqueID[index] = data.RW_MS(this.aunItemUniqueID[index]);
            this.anItemNum[index] = (int)data.RW_MS((uint)this.anItemNum[index]);
            this.aisItemNew[index] = data.RW_MS(this.aisItemNew[index]);
        }
        this.nCredit = (int)data.RW_MS((uint)this.nCredit);
        this.nEmployTicket = (int)data.RW_MS((uint)this.nEmployTicket);
        this.nPreciosStones = (int)data.RW_MS((uint)this.nPreciosStones);
        this.nSearchTicket = (int)data.RW_MS((uint)this.nSearchTicket);
		return this;
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data){
		var data = _data as NetworkData;

        this.aunPlayerUniqueID = new uint[data.pu.Length];
        this.aisPlayerNew = new bool[data.pn.Length];
        this.aunItemUniqueID = new uint[data.iu.Length];
        this.anItemNum = new int[data.inum.Length];
        this.aisItemNew = new bool[data.inew.Length];
        int index = 0;
        for (index = 0; index < data.pu.Length; index++) {
            this.aunPlayerUniqueID[index] = data.pu[index];
            this.aisPlayerNew[index] = data.pn[index];
        }
        for (index = 0; index < data.iu.Length; index++) {
            this.aunItemUniqueID[index] = data.iu[index];
            this.anItemNum[index] = data.inum[index];
            this.aisItemNew[index] = data.inew[index];
        }
        this.nCredit = data.cr;
        this.nEmployTicket = data.et;
        this.nPreciosStones = data.ps;
        this.nSearchTicket = data.st;

		return this;
	}

	public override NetworkData_Base CreateSendData(){
		var data = new NetworkData();
        int index = 0;
        data.pu = new uint[9];
        data.pn = new bool[9];
        for (index = 0; index < 9; index++) {
            data.pu[index] = this.aunPlayerUniqueID[index];
            data.pn[index] = this.aisPlayerNew[index];
        }
        data.iu = new uint[9];
        data.inum = new int[9];
        data.inew = new bool[9];
        for (index = 0; index < 9; index++) {
            data.iu[index] = this.aunItemUniqueID[index];
            data.inum[index] = this.anItemNum[index];
            data.inew[index] = this.aisItemNew[index];
        }
        data.cr = this.nCredit;
        data.et = this.nEmployTicket;
        data.ps = this.nPreciosStones;
        data.st = this.nSearchTicket;
		return data;
	}

    public void Clear() {
        int index = 0;
        for (index = 0; index < 9; index++) {
            this.aunPlayerUniqueID[index] = 0;
            this.aisPlayerNew[index] = false;
        }
        for (index = 0; index < 9; index++) {
            this.aunItemUniqueID[index] = 0;
            this.anItemNum[index] = 0;
            this.aisItemNew[index] = false;
        }
        this.nCredit = 0;
        this.nEmployTicket = 0;
        this.nPreciosStones = 0;
        this.nSearchTicket = 0;
    }
}
