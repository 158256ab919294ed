/*
 * Shows one dungeon event reward in a popup: its name, a progress count and bar, a received
 * marker, and the reward's icon, name and amount. The static SetRewardInfo and SetWarGodInfo
 * resolve a DungeonEventRewardItemData through the reward work data to its constant definition.
 * They then set up the icon or face and return name, amount and unit through out parameters;
 * DungeonEventRewardItem uses them too. reward must be set before Start, which reads reward.ID,
 * and objReciever is handed to any status view opened from here.
 */
using UnityEngine;

public class DungeonEventRewardDetail : MonoBehaviour {
    public GameObject objExplain;           ///< 説明
    public GameObject objProgressText;      ///< バーの上に表示される進捗ステータス文字列
    public KTUIBar barProgress;             ///< 下に表示されるバー
    public GameObject objRewardName;        ///< 名前表示場所
    public GameObject objRewardNum;         ///< 数表示場所
    public GameObject objComplete;          ///< クリア表示場所
    public GameObject objGetButton;         ///< 受取ボタン
    public ItemIcon itemIcon;               ///< アイテムアイコンオブジェクト
    public GameObject objPlayerFacePos;     ///< 武将顔座標
    public GameObject prefabPlayerFace;     ///< 武将顔テンプレート

    public GameObject objReciever { get; set; }
    public DungeonEventRewardItemData reward { get; set; }
    public string playerFaceName { get; set; }       //クリックイベントを判定するために武将顔のゲームオブジェクト名をセットしておく

    //--------------------------------------------------------------
    //! @brief スタート
    //! @param[in]	なし
    //! @return		戻り値なし
    //--------------------------------------------------------------
    void Start()
    {
        string szRewardExplain = string.Empty;
        // Reset before SetRewardInfo, which stores the spawned face button's name here for General
        // rewards so that OnPushButton recognizes a click on the face.
        playerFaceName = string.Empty;

        DungeonEventRewardDataOne oneReward = GameWorkData.Instance.dungeonEventReward.GetOne( reward.ID );
        if ( oneReward != null ) {
            szRewardExplain = oneReward.Name;
        }
        objExplain.ChangeText ( szRewardExplain );

        // Progress, completion and reward display are skipped when the target is zero or less,
        // which also keeps the division below from dividing by zero.
        if ( reward.nDstNum > 0 ) {
            objProgressText.ChangeText ( string.Format ( "{0}/{1}", reward.nCurNum, reward.nDstNum ) );
    
            // The float casts avoid integer division: 3 of 10 gives 0.3 instead of 0.
            barProgress.rate = ( float )reward.nCurNum / ( float )reward.nDstNum;
    
            // Reaching the target shows the received marker; nothing here turns it off again.
            if (reward.nCurNum >= reward.nDstNum)
            {
                objComplete.ChangeText ( "受取済".Localize () );
                objComplete.SetActive ( true );
            }

            string rewardName;
            string rewardUnit;
            int rewardNum;
                    
            //付與報酬有关の表示セットアップ
            SetRewardInfo(reward, itemIcon, objPlayerFacePos, prefabPlayerFace, out rewardName, out rewardNum, out rewardUnit, this);
            
            //数表示は2以上のみ
            if ( rewardNum > 1 ) {
                // N0 groups digits and drops decimals, so 1500 prints as 1,500 under a
                // comma-grouping culture. A count of 1 shows the name alone.
                objRewardName.ChangeText ( rewardName + " " + rewardNum.ToString("N0") + rewardUnit );
            }
            else {
                objRewardName.ChangeText ( rewardName );
            }
        }
    }
    
    //ボタン押下時の処理
    public void OnPushButton ( string name )
    {
        // Back only closes the popup. Frame or the face button closes it and then opens the status
        // view chosen by reward.nType.
        if ( name == "Back" ) {
            gameObject.Close();
        }
        else if ( name == "Frame" || name == playerFaceName ) {
            ConstRewardOneShotDungeon oneReward = null;
            DungeonEventRewardDataOne dataOne = GameWorkData.Instance.dungeonEventReward.GetOne ( reward.ID );
            if ( dataOne != null ) {
                oneReward = ConstData.Instance.rewardOneShotDungeon[dataOne.nRewardID];
            }

            gameObject.Close();
            // nIndex picks which ID slot of the definition this entry stands for. Currency types
            // have no case, so nothing opens for them.
            switch(reward.nType){
                case RewardOneShotType.General :
                    KTUIRoot.PlayerStatus ( ConstData.Instance.playerData [oneReward.nPlayerID [reward.nIndex]], false, true,0,objReciever,true); 
                break;
                case RewardOneShotType.SengokuEquip : 
                    KTUIRoot.ItemStatusConstData( ConstData.Instance.sengokuEquipData [oneReward.nSengokuEquipID [reward.nIndex]], objReciever );
                break;
                case RewardOneShotType.Weapon :
                    KTUIRoot.ItemStatusConstData( ConstData.Instance.weaponData [oneReward.nWeaponID [reward.nIndex]], objReciever );
                break;
                case RewardOneShotType.Item :
                    KTUIRoot.ItemStatusConstData ( ConstData.Instance.consumablesData [oneReward.nConsumablesID [reward.nIndex]], objReciever, false );
                break;
            }
        }
    }

    //武将神付與報酬有关の設定
    public static void SetWarGodInfo(DungeonEventRewardItemData r,  ItemIcon item, GameObject objFacePos, GameObject warGodFrame , out string rewardName, out int rewardNum, out string rewardUnit, DungeonEventRewardDetail msgReceiver = null)
    {
        ConstRewardOneShotDungeon oneReward = null;
        DungeonEventRewardDataOne dataOne = GameWorkData.Instance.dungeonEventReward.GetOne ( r.ID );
        if ( dataOne != null ) {
            oneReward = ConstData.Instance.rewardOneShotDungeon[dataOne.nRewardID];
        }

        // The war god frame replaces both the item icon and the face slot. The amount is fixed at
        // 1 with a per-piece unit.
        warGodFrame.SetActive( true );
        item.gameObject.SetActive(false);
        objFacePos.SetActive(false);
        rewardName = string.Empty;
        rewardUnit = "個".Localize();
        rewardNum = 1;

        ConstWarGodData warGodData = ConstData.Instance.warGodData [oneReward.nWarGodID];

        if ( warGodData != null ) {
            rewardName = warGodData.name;

            //Godイベさアイテムのみアイコン作りがちがうので処理を分ける
            WarGodFrame warGodFrameComp = warGodFrame.GetComponentInChildren< WarGodFrame > ();
            // The frame is given the constant war god data directly, with isConst set, rather than
            // an ItemIcon ID.
            warGodFrameComp.isConst = true;
            warGodFrameComp.itemData = warGodData;
        }
    }
    
    //ダンジョンイベ付與報酬有关の設定
    public static void SetRewardInfo(DungeonEventRewardItemData r,  ItemIcon item, GameObject objFacePos,GameObject prefabFace , out string rewardName, out int rewardNum, out string rewardUnit, DungeonEventRewardDetail msgReceiver = null)
    {
        ConstRewardOneShotDungeon oneReward = null;
        DungeonEventRewardDataOne dataOne = GameWorkData.Instance.dungeonEventReward.GetOne ( r.ID );
        if ( dataOne != null ) {
            oneReward = ConstData.Instance.rewardOneShotDungeon[dataOne.nRewardID];
        }

        // Defaults are an empty name and unit, an amount of 1 and a visible icon. Each case
        // overrides only what it needs, so equipment and weapons keep amount 1, and Credit and
        // FriendPoint keep an empty unit.
        rewardName = string.Empty;
        rewardUnit = string.Empty;
        item.gameObject.SetActive(true);
        rewardNum = 1;
        switch(r.nType){
            case RewardOneShotType.Stone :  
                // Currency rewards use a fixed icon ID and take their amount from the matching
                // field of the definition.
                item.iconID = 92;
                rewardName = "貴石".Localize ();
                rewardUnit = "個".Localize();
                rewardNum = oneReward.nStone;
            break;
            case RewardOneShotType.EmployTicket :
                item.iconID = 93;
                rewardName = "勾玉".Localize();
                rewardUnit = "個".Localize();
                rewardNum = oneReward.nEmployTicket;
            break;
            case RewardOneShotType.SearchTicket :
                item.iconID = 95;
                rewardName = "名将紹介状".Localize();
                rewardUnit = "個".Localize();
                rewardNum = oneReward.nSearchTicket;
            break;
            case RewardOneShotType.Credit :
                item.iconID = 91;
                rewardName = "クレジット".Localize ();
                rewardNum = oneReward.nCredit;
            break;
            case RewardOneShotType.FriendPoint :
                item.iconID = 96;
                rewardName = "支援ポイント".Localize();
                rewardNum = oneReward.nFriendPoint;
            break;
            case RewardOneShotType.General :
                // Each call instantiates a new face under objFacePos, moved to the parent's origin
                // at unit scale, with a PlayerData that carries only the player ID.
                GameObject objPlayerFace = ( GameObject )Instantiate(prefabFace);
                objPlayerFace.ToChildObject(objFacePos);
                objPlayerFace.transform.localPosition = Vector3.zero;
                objPlayerFace.transform.localScale = Vector3.one;
                PlayerData playerData = new PlayerData();
                playerData.id = oneReward.nPlayerID[r.nIndex];
                objPlayerFace.GetComponent<PlayerFace>().playerData = playerData;

                KTUIButton playerButton = objPlayerFace.GetComponent<PlayerFace>().GetComponent < KTUIButton > ();

                // The face button is wired to the receiver and its name recorded only when a
                // receiver is given. That is how the detail popup knows which button name counts
                // as a face click.
                if (playerButton != null && msgReceiver != null)
                {
                    playerButton.messageReciever = msgReceiver.gameObject;
                    msgReceiver.playerFaceName = playerButton.name;
                }

                rewardName = ConstData.Instance.playerData [oneReward.nPlayerID [r.nIndex]].name;
                item.gameObject.SetActive(false);
            break;
            case RewardOneShotType.SengokuEquip :
                item.iconID = ConstData.Instance.sengokuEquipData [oneReward.nSengokuEquipID [r.nIndex]].nIcon;
                rewardName = ConstData.Instance.sengokuEquipData [oneReward.nSengokuEquipID [r.nIndex]].name;
                rewardUnit = "個".Localize();
            break;
            case RewardOneShotType.Weapon :
                item.iconID = ConstData.Instance.weaponData [oneReward.nWeaponID [r.nIndex]].nIcon;
                rewardName = ConstData.Instance.weaponData [oneReward.nWeaponID [r.nIndex]].name;
                rewardUnit = "個".Localize();
            break;
            case RewardOneShotType.Item :
                // Consumables take the icon from nKind and the amount from the matching
                // nConsumablesNum slot.
                item.iconID = ConstData.Instance.consumablesData [oneReward.nConsumablesID [r.nIndex]].nKind;
                rewardName = ConstData.Instance.consumablesData [oneReward.nConsumablesID [r.nIndex]].name;
                rewardNum = oneReward.nConsumablesNum [r.nIndex];
                rewardUnit = "個".Localize();
            break;
        }
    }

}
