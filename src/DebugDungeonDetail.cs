/// <summary>
/// Drives a debug screen for picking a dungeon ID and a stage number, then handing that choice to
/// objectReciever as if it had been chosen from the normal list. Start restores the last choice
/// from LocalSave, and OnPushButton runs a number-input coroutine for each field. UpdateInfo
/// refreshes the labels and nMaxStage, and the stage getter clamps against nMaxStage, so UpdateInfo
/// must run after every ID change. On Decide the choice is saved back under the same keys and sent
/// on with the energy cost forced to zero.
/// </summary>
public class DebugDungeonDetail : UnityEngine.MonoBehaviour {
    public UnityEngine.GameObject objectReciever;

    //クエスト ID
    public UnityEngine.GameObject objDungeonID;
    //クエスト名
    public UnityEngine.GameObject objDungeonName;
    //ステージ番号
    public UnityEngine.GameObject objStage;
    //途中から開始ボタン
    public KTUISwitchButton buttonContinue;
    
    int nDungeonID = 1;

    int __nStageID = 1;
    int nMaxStage = 1;

    private ConstDungeonDetail dungeonDetail {
        get {
            // Slot 0 is never returned, and any ID outside 1..Length-1 gives null, so every caller
            // has to check for null.
            return 0 < this.nDungeonID && this.nDungeonID < ConstData.Instance.dungeonDetail.Length ? ConstData.Instance.dungeonDetail[ this.nDungeonID] : null;
        }
    }

    public int nStageID
    {
        // Reads are clamped down to nMaxStage while the raw value is kept. For example, a stored 7
        // with nMaxStage 5 reads as 5, and it reads as 7 again if a later dungeon has 7 or more
        // battles. There is no lower clamp.
        get { return this.__nStageID <= this.nMaxStage ? this.__nStageID : this.nMaxStage; }
        set { this.__nStageID = value; }
    }

    private void Start() {
        this.nDungeonID = LocalSave.GetInt( "DebugDungeonDetail_DungeonID", 1);
        // nMaxStage is still 1 here, so the saved stage only becomes visible once UpdateInfo below
        // sets the real battle count.
        this.nStageID = LocalSave.GetInt( "DebugDungeonDetail_StageID", 1);
        this.buttonContinue.isOn = ( LocalSave.GetInt( "DebugDungeonDetail_IsContinue", 1) != 0 ? true : false);
        this.UpdateInfo();
    }

    protected System.Collections.IEnumerator OnPushButton( string name) {
        if( name == "Back" ) {
            objectReciever.SendMessage( "OnCancelDungeonDetail", UnityEngine.SendMessageOptions.DontRequireReceiver);
        }
        else if( name == "DungeonID" || name == "DungeonName" ) {
            KTUIInputNumDetail.Blocked inputNum = new KTUIInputNumDetail.Blocked();
            // The upper bound Length-1 matches the range that the dungeonDetail getter accepts.
            yield return StartCoroutine( inputNum.InputNum( 1, ConstData.Instance.dungeonDetail.Length - 1, nDungeonID));

            if( inputNum.isDecide ) {
                this.nDungeonID = inputNum.nNum;
                UpdateInfo();
            }
        }
        else if( name == "BattleID" ) {
            if (this.dungeonDetail != null) {
                KTUIInputNumDetail.Blocked inputNum = new KTUIInputNumDetail.Blocked();
                // nMaxStage is the battle count set by the last UpdateInfo, so the dialog cannot
                // go past the current dungeon's battles.
                yield return StartCoroutine(inputNum.InputNum(1, nMaxStage, nStageID));

                if (inputNum.isDecide) {
                    this.nStageID = inputNum.nNum;
                    UpdateInfo();
                }
            }
        }
        else if( name == "ContinueBattle" ) {
            // The continue toggle is read only when Decide is pressed, so this press needs no work
            // here.
            yield break;
        }
        else if( name == "Decide" ) {
            LocalSave.SetInt( "DebugDungeonDetail_DungeonID", this.nDungeonID);
            // The clamped stage is what gets saved, not the raw __nStageID.
            LocalSave.SetInt( "DebugDungeonDetail_StageID", this.nStageID);
            LocalSave.SetInt( "DebugDungeonDetail_IsContinue", ( ( !this.buttonContinue.isOn ) ? 0 : 1));
            HomeDungeonDetailSelectItem.ItemData itemData = new HomeDungeonDetailSelectItem.ItemData(ConstData.Instance.dungeonDetail[this.nDungeonID], false);
            // Set after construction, so it overrides the campaign-adjusted cost that the ItemData
            // constructor computed.
            itemData.nEnergyNeed = 0;
            SelectDlgBase<HomeDungeonDetailSelectItem,HomeDungeonDetailSelectItem.ItemData>.Result result = new SelectDlgBase<HomeDungeonDetailSelectItem,HomeDungeonDetailSelectItem.ItemData>.Result(itemData);
            this.objectReciever.SendMessage( "OnSelectDungeonDetail", result, UnityEngine.SendMessageOptions.DontRequireReceiver);
        }
    }

    //表示情報更新
    void UpdateInfo()
    {
        //ID
        objDungeonID.ChangeText(string.Format("ID:{0}", nDungeonID));
        if (this.dungeonDetail != null) {

            this.objDungeonName.ChangeText(this.dungeonDetail.fullName);
            // nMaxStage must be updated before the next line, because nStageID clamps against it;
            // e.g. stage 4 in a 3-battle dungeon shows "3/3".
            this.nMaxStage = this.dungeonDetail.battleNum;
            this.objStage.ChangeText(string.Format("{0}/{1}", nStageID, nMaxStage));
        }
        else {
            objDungeonName.ChangeText("---");
            objStage.ChangeText("-/-");
            // Reset to 1 so an invalid dungeon makes the stage getter read at most 1.
            nMaxStage = 1;
        }
    }
}
