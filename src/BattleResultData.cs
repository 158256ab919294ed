/*
 * Carries one battle's results: per-round drops for eight rounds, a treasure enemy, dungeon and
 * friend IDs, consumption, event reward and war god IDs, and assault data. RWInside serializes
 * them in a fixed order, RecieveData applies the full network form, and the Mini pair carries only
 * the treasure enemy, consumption, passive and war god fields that the battle-log check uses.
 * AssaultEventData holds the received assault dungeons, the persistent assault user data and the
 * current selection, and turns them into a single event dungeon entry.
 */
using UnityEngine;

// 戦闘結果
public class BattleResultData : SavedBaseData
{
    /// <summary>
    /// 消費MP(送信用。実際のMPは敵を倒した時点で減らしているため、0固定になる)
    /// </summary>
    private int _nConsumable;

    public BattleResultData()
    {
        // Eight rounds, matching the eight round indices that BattleData.StartBattle walks when it
        // counts drops.
        acRound = new BattleRoundResultData[8];
        treasureEnemy = new BattleTreasureEnemyData();

        nDungeonID = 0;
        nFriendUserID = 0;
        nFriendUserStatus = 0;

        nConsumable = 0;
        nDungeonPassiveConsumable = 0;
        nEmergencyReportID = 0;

        nDungeonEventRewardID = 0;
        nWarGodID = 0;

        dbAssault = new AssaultUserData();
    }

    public BattleRoundResultData[] acRound { get; set; }		// ラウンド
    public BattleTreasureEnemyData treasureEnemy { get; set; }
    public int nDungeonID { get; set; }							// ダンジョンＩＤ
    /// <summary>
    /// The getter reads nSelectedFormationIgnoreLimit while the setter writes nSelectedFormation,
    /// so a read after a write need not return the value just written.
    /// </summary>
    public int nGroupIndex { get { return GameData.Instance.selfData.nSelectedFormationIgnoreLimit; } set { GameData.Instance.selfData.nSelectedFormation = value; } }							// 隊列
    public int nFriendUserID { get; set; }						// フレンド
    public int nFriendUserStatus { get; set; }					// フレンドステータス
    /// <summary>
    /// Reads as 0 while a battle report is active, so RWInside and CreateSendData_Mini send 0 in
    /// that case; the stored value itself is kept.
    /// </summary>
    public int nConsumable { get { return GameWorkData.Instance.isBattleReport ? 0 : _nConsumable; } set { _nConsumable = value; } }					// 消費MP(送信用。実際のMPは敵を倒した時点で減らしているため、0固定になる)
    public int nDungeonPassiveConsumable { get; set; }           // 制限ダンジョンを進める場合に使用する配下
    public int nEmergencyReportID { get; set; }                 // 緊急通報で選択したレポートID
    public int nDungeonEventRewardID { get; set; }
    public int nWarGodID { get; set; }                          // ロードするいくさ神ID
    public AssaultUserData dbAssault { get; set; }              // 突撃戦データ

    //----------------------------------------------------------------------
    // 通信  RW(送受信兼用) & RecieveData 受信  
    //----------------------------------------------------------------------
    protected override SavedBaseData RWInside(DataRW data, object param)
    {
        // 「プレイヤーステータス＋行動」をラウンド分
        acRound = acRound.RW(data, param);
        // ダンジョンＩＤ
        nDungeonID = (int)data.RW_MS((uint)nDungeonID);
        // グループＩＤ
        nGroupIndex = (int)data.RW_MS((uint)nGroupIndex);
        // フレンド
        nFriendUserID = (int)data.RW_MS((uint)nFriendUserID);
        // フレンドステータス
        nFriendUserStatus = (int)data.RW_MS((uint)nFriendUserStatus);
        // 消費MP(送信用。実際のMPは敵を倒した時点で減らしているため、0固定になる)
        nConsumable = (int)data.RW_MS((uint)nConsumable);
        // 緊急通報で選択したレポートID
        nEmergencyReportID = (int)data.RW_MS((uint)nEmergencyReportID);
        // 宝箱敵
        treasureEnemy.RW(data, param);
        // 制限ダンジョンを進める場合に確定で出す報酬
        nDungeonEventRewardID = (int)data.RW_MS((uint)nDungeonEventRewardID);
        // 制限ダンジョンを進める場合に使用する配下
        nDungeonPassiveConsumable = data.RW_MSU(nDungeonPassiveConsumable);
        // ロードするいくさ神ID
        nWarGodID = (int)data.RW_MS((uint)nWarGodID);
        // 突撃戦データ
        dbAssault.RW(data, param);

        // The fields above are in the stream order that reading and writing share. The group index
        // goes through nGroupIndex and therefore through selfData.
        return this;
    }

    // 送受信用クラス
    public class NetworkData : NetworkData_Base
    {
        /// <summary>
        /// The short field names are the network keys. RecieveData maps each one back to its
        /// property, except gr.
        /// </summary>
        public BattleRoundResultData.NetworkData[] br;     // ラウンド
        public BattleTreasureEnemyData.NetworkData te;
        public int du;     // ダンジョンＩＤ
        public int gr;     // グループＩＤ
        public int fu;     // フレンド
        public int fus;     // フレンドステータス
        public int co;     // 消費MP(送信用。実際のMPは敵を倒した時点で減らしているため、0固定になる)
        public int er;     // 緊急通報で選択したレポートID
        public int der_id;  // 制限ダンジョンを進める場合に確定で出す報酬
        public int dpc;     // 制限ダンジョンを進める場合に使用する配下
        public int wgd;     // ロードするいくさ神ID
        public AssaultUserData.NetworkData ase; // 突撃戦データ
    }

    // 受信データを格納
    public override SavedBaseData RecieveData(SavedBaseData.NetworkData_Base _data)
    {
        NetworkData data = _data as NetworkData;

        // The round array is rebuilt from the received list, one entry per received round.
        acRound = acRound.RecieveData<BattleRoundResultData, BattleRoundResultData.NetworkData>(data.br);
        treasureEnemy.RecieveData(data.te);
        nDungeonID = data.du;
        nFriendUserID = data.fu;
        nFriendUserStatus = data.fus;
        nConsumable = data.co;
        nEmergencyReportID = data.er;
        nDungeonEventRewardID = data.der_id;
        nDungeonPassiveConsumable = data.dpc;
        nWarGodID = data.wgd;

        // Assault data is applied only when the message includes it; otherwise the current values
        // stay.
        if( data.ase != null )
        {
            dbAssault.RecieveData( data.ase );
        }

        return this;
    }

    #region MiniBattle
    /// <summary>
    /// ミニ戦闘用のデータ
    /// </summary>
    public class NetworkData_Mini : NetworkData_Base
    {
        /// <summary> 宝箱敵 </summary>
        public BattleTreasureEnemyData.NetworkData_Mini te;
        /// <summary> 消費MP(送信用。実際のMPは敵を倒した時点で減らしているため、0固定になる) </summary>
        public int co;
        /// <summary> 使用配下ID </summary>
        public int dpc;                                   // 制限ダンジョンを進める場合に使用する配下
        /// <summary> ロードするいくさ神ID </summary>
        public int wgd;
    }
    /// <summary>
    /// ミニ戦闘用データを反映
    /// </summary>
    public void RecieveData_Mini(BattleResultData.NetworkData_Mini data)
    {
        // Rounds become eight empty slots, and the fields the mini form lacks reset to 0, so
        // values from an earlier battle do not carry over.
        acRound = new BattleRoundResultData[8];
        treasureEnemy.RecieveData_Mini(data.te);
        nDungeonID = 0;
        nFriendUserID = 0;
        nFriendUserStatus = 0;
        nConsumable = data.co;
        nEmergencyReportID = 0;
        nDungeonEventRewardID = 0;
        nDungeonPassiveConsumable = data.dpc;
        nWarGodID = data.wgd;

        dbAssault = new AssaultUserData();      //!< ミニバトルは非対応
    }
    /// <summary>
    /// ミニ戦闘用データの送信データを作成
    /// </summary>
    public BattleResultData.NetworkData_Mini CreateSendData_Mini()
    {
        NetworkData_Mini sendData = new NetworkData_Mini();
        sendData.te = this.treasureEnemy.CreateSendData_Mini();
        // co is read through the nConsumable getter, so it is 0 during a battle report.
        sendData.co = this.nConsumable;
        sendData.dpc = this.nDungeonPassiveConsumable;
        sendData.wgd = this.nWarGodID;

        return sendData;
    }
    #endregion //MiniBattle

    // クリア
    public void Clear()
    {
        // Resets every field while keeping the existing round array, treasure enemy and assault
        // objects.
        acRound.Clear();
        treasureEnemy.Clear();
        nDungeonID = 0;
        nFriendUserID = 0;          // フレンド
        nFriendUserStatus = 0;
        nConsumable = 0;
        nEmergencyReportID = 0;
        nDungeonEventRewardID = 0;
        nDungeonPassiveConsumable = 0;
        nWarGodID = 0;
        dbAssault.Clear();
    }
}


// 突撃戦イベントデータ
public class AssaultEventData : SavedBaseData
{
    public bool bFromHome;

    /// <summary> 突撃戦データ(選択/継承時に使用) </summary>
    public AssaultDungeonData[] arAssaultData { get; private set; }

    /// <summary> 突撃戦永続データ </summary>
    public AssaultUserData dbAssaultData { get; set; }

    /// <summary> 選択中データ </summary>
    public AssaultDungeonData selectedData { get; set; }

    /// <summary> 選択中フロア </summary>
    public int selectedFloor { get; set; }

    /// <summary> 選択中の攻略ダンジョン中の並び順 </summary>
    public int[] selectedOrder = new int[2];

    /// <summary> 選択中の攻略ダンジョンの難易度 </summary>
    public int selectedDiff { get; set; }

    /// <summary> 選択中フォーメーション </summary>
    public int selectFormation { get {
        // Falls back to 40 when there is no user data or its stored formation is not positive.
        if( this.dbAssaultData != null && this.dbAssaultData.nSelectedFormation > 0 )
        {
            return this.dbAssaultData.nSelectedFormation;
        }
        return 40;
    }
        // The setter writes through to dbAssaultData, which the constructor always creates.
        set { this.dbAssaultData.nSelectedFormation = value; } }


    /// <summary> 中身が有効か </summary>
    public override bool isValid()
    {
        // Valid once at least one assault dungeon has been received; the constructor starts with
        // none.
        return this != null && arAssaultData.Length > 0;
    }

    /// <summary> WEBから取得するダンジョンID </summary>
    public int nWebID
    {
        get
        {
            // The selected dungeon comes first, then the first received dungeon, then 0.
            if( this.selectedData != null )
            {
                return this.selectedData.nWebID;
            }
            else if( this.arAssaultData.Length > 0 )
            {
                return this.arAssaultData[0].nWebID;
            }
            return 0;
        }
    }

    /// <summary>戦闘後のマップか</summary>
    public bool bAfterBattle { get; set; }

    /// <summary> コンストラクタ </summary>
    public AssaultEventData()
    {
        this.arAssaultData = new AssaultDungeonData[0];
        this.dbAssaultData = new AssaultUserData();
        this.selectedData = null;
        this.bAfterBattle = false;
    }

    /// <summary> データ更新 </summary>
    public override SavedBaseData RecieveData( SavedBaseData.NetworkData_Base _data )
    {
        // Each part is replaced only when the message includes it, and the formation is then
        // written back through selectFormation.
        NetworkData data = _data as NetworkData;

        if( data.ae != null )
        {
            this.arAssaultData = this.arAssaultData.RecieveData<AssaultDungeonData, AssaultDungeonData.NetworkData>( data.ae );
        }
        if( data.dae != null )
        {
            this.dbAssaultData.RecieveData( data.dae );
        }
        this.selectFormation = this.dbAssaultData.nSelectedFormation;

        return this;
    }

    // 送受信用クラス
    public class NetworkData : NetworkData_Base
    {
        public AssaultDungeonData.NetworkData[] ae;  // 突撃戦データ
        public AssaultUserData.NetworkData dae; //!< 突撃戦 永続データ
    }

    /// <summary>
    /// 簡易ダンジョンデータを作成
    /// </summary>
    public EventDungeonDataOne CreateEventDungeonDataOne()
    {
        // Returns null until assault dungeons have been received. Every other field of the entry
        // is fixed apart from the localized name, and the entry is marked permanent.
        if( this.isValid() == false ) return null;    //!< 有効なデータが存在しない

        EventDungeonDataOne dungeonData = new EventDungeonDataOne();
        dungeonData.name = "突撃戦".Localize();
        dungeonData.nEventID = 202;
        dungeonData.dungeonType = EventDungeonDataOne.DungeonType.AssaultEvent;
        dungeonData.bannerID = 497;             //!< @ref ServerDataDefine.webbanner
        dungeonData.nSortID = 1;

        dungeonData.SetPermament();
        return dungeonData;
    }
}
