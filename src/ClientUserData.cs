/*
 * Keeps per-device client settings: one-shot notification flags for the objective button and the
 * selected world type with a temporary override. These are stored as a binary blob under a
 * local-data key built from the user ID. CreateInstance builds the shared instance and loads any
 * saved blob through SetSaveData. GetSaveData and SetSaveData both pass through RWInside, which
 * handles the fields in a fixed order. Setting a new flag saves at once and starts a background
 * mission-data refresh on GameController.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// クライアントに端末ごとに保存するユーザーデータ
/// </summary>
public class ClientUserData : SavedBaseData {
    /// <summary>
    /// 目的ボタン通知用のフラグ
    /// </summary>
    public enum ExecFlag {
        None,
        SaveReplay,       ///< リプレイの保存
        OpenGenearlList,  ///< 一般人リストを開いたら解除
        OpenHistory,      ///< 図書館の記録を開いたら解除
        OpenScrapBook,    ///< スクラップブックを開いたら解除
        OpenStoryFlashback, ///<最終章のストーリー振り返りが開かれたら解除
    }

    /// <summary>
    /// 目的ボタン通知用のフラグ
    /// </summary>
    public GameFlags execFlag;

    /// <summary>
    /// ワールドタイプ
    /// </summary>
    WorldType __eWorldType = WorldType.Normal;


	/// <summary>
	/// Live override read by eWorldType, where Auto means no override. Only the shadow copy below
	/// is serialised, so after loading this stays Auto until RecoverTempOverrideWorldType copies
	/// the saved value in.
	/// </summary>
	WorldType tempOverrideWorldType = WorldType.Auto;
	WorldType __tempOverrideWorldType = WorldType.Auto;

    public ClientUserData() {
        Init();
    }



    static public ClientUserData Instance { get; private set; }

    public int nMapIndex {
        get { return 1; }
        set { }
    }
    public WorldType eWorldType {
        // With __eWorldType Normal and an override of Hell this returns Hell; after
        // ResetTempOverrideWorldType it returns Normal again.
        get { return (tempOverrideWorldType != WorldType.Auto) ? tempOverrideWorldType : __eWorldType; }
        set { __eWorldType = value; }
    }
    public WorldType eWorldType_NoOverride {
        get { return __eWorldType; }
    }

    /// <summary>
    /// 初回作成時
    /// </summary>
    static public void CreateInstance () {
        // Does nothing on repeat calls or before GameController exists, since the saved blob is
        // read through it; a missing blob keeps the defaults from Init.
        if (Instance == null) {
            if (GameController.Instance != null) {
                Instance = new ClientUserData ();
                Instance.Init ();

				var bin = GameController.Instance.ReadLocalData ("ClientUser" + NetConf.UserID);
                if (bin != null) {
                    Instance.SetSaveData (bin);
                }
            }
        }
    }

    public void Init() {
        // 32 flag slots, enough for every ExecFlag value; replacing the object clears any flags
        // already set.
        execFlag = new GameFlags (32);
    }


    public void SetExecFlag(ExecFlag flag) {
        // Only the first set of a flag saves and refreshes missions; repeat calls do nothing.
        if( execFlag.isSet((int)flag) == false ) {
            execFlag.Set((int)flag, true);
            Save();
			GameController.Instance.StartCoroutine (UpdateMissionData ());
		}
	}

	IEnumerator UpdateMissionData() {
		AsyncProcess ap = new AsyncProcess (
			new AsyncProcess_Network<NetworkSendData_GetMissionData, NetworkReceiveData_GetMissionData> (
				new NetworkSendData_GetMissionData ()
			)
		);
		// Runs with no fade or progress display and an auto-retry count of 3; on failure the
		// cached mission data is left as it was.
		ap.m_isFade = false;
		ap.m_isShowProgress = false;
		ap.m_nAutoRetry = 3;
		yield return ap.WaitEnd ();
		if( ap.isSuccess ) {
			var resultNet = ap.GetResult (0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetMissionData>;
			if (resultNet.recieveData != null) {
				GameWorkData.Instance.missionData.RecieveData (resultNet.recieveData.md);
				// Weekly and limited mission sets are optional in the response and are replaced
				// only when present.
				if (resultNet.recieveData.wmd != null) {
					GameWorkData.Instance.weeklyMissionData.RecieveData (resultNet.recieveData.wmd);
				}
				if (resultNet.recieveData.emd != null) {
					GameWorkData.Instance.limitedMissionData.RecieveData (resultNet.recieveData.emd);
				}
			}
		}
	}

    protected override SavedBaseData RWInside(DataRW data, object param){
        // The same sequence runs for reading and writing, so reordering or inserting fields here
        // changes the saved layout and misreads blobs already stored.
        this.execFlag.RW (data, param);
        this.__eWorldType = (WorldType)data.RW_MS ((uint)this.__eWorldType);
		this.__tempOverrideWorldType = (WorldType)data.RW_MS ((uint)this.__tempOverrideWorldType);
        return this;
    }


    public bool Save () {
        var bin = Instance.GetSaveData ();
        if (bin != null) {
            if (GameController.Instance.WriteLocalData ("ClientUser" + NetConf.UserID, bin)) {
                return true;
            }
        }
        return false;
    }

    public byte[] GetSaveData () {
        var writer = DataRW.CreateWriter ();
        this.RW (writer, new SaveDataRWStatus (SaveDataRWStatus.Mode.SaveData, 0));
        return writer.GetBinary ();
    }

    public bool SetSaveData (byte[] buffer) {
        var reader = DataRW.CreateReader (buffer);
        this.RW (reader, new SaveDataRWStatus (SaveDataRWStatus.Mode.SaveData, 0));
        return true;
    }

	public void SetTempOverrideWorldType(WorldType eWorldType) {
		this.tempOverrideWorldType = eWorldType;
		this.__tempOverrideWorldType = this.tempOverrideWorldType;
        Save ();
    }

	public WorldType GetTempOverrideWorldType () {
		return this.tempOverrideWorldType;
	}

	/// <summary>
	/// Clears only the live override and does not save, so the persisted value survives and
	/// RecoverTempOverrideWorldType can bring it back.
	/// </summary>
	public void ResetTempOverrideWorldType() {
		this.tempOverrideWorldType = WorldType.Auto;
	}

	public void RecoverTempOverrideWorldType() {
		this.tempOverrideWorldType = this.__tempOverrideWorldType;
	}
}
