/*
 * Lists dungeon event rewards for the reward select dialog, one row per reward component, and
 * shows either cleared or in-progress rewards depending on isClearList. GetItemNum builds the
 * items array on first use. InitItemData walks the reward work data, applies the root's filter and
 * expands each reward into rows through AddItem. GetItemData then hands the base class only rows
 * of the current list type, and OnDetail opens a status view for a chosen row.
 */
using UnityEngine;

//--------------------------------------------------------------
//! @brief ダンジョンイベント報酬選択
//--------------------------------------------------------------
public class DungeonEventRewardSelect : SelectDlgBase<DungeonEventRewardItem,DungeonEventRewardItemData>
{
    public HomeDungeonEventRewardRoot   rootScript;
    public bool     isClearList;

    private const int KIND_MAX = 21;
    private const int ITEM_MAX = 100;

    private DungeonEventRewardItemData[] items;

    protected override int GetItemNum()
    {
        // Rows are built lazily. The count returned is the array length, ITEM_MAX, including empty
        // slots, which GetItemData reports as null.
        if ( items == null ) {
            InitItemData();
        }
        if ( items == null ) {
            return 0;
        }
        return items.Length;
    }

    protected override DungeonEventRewardItemData GetItemData( int nID )
    {
        // Out-of-range IDs and empty slots give null, as do rows of the other list. The clear list
        // takes current >= target and the other list current < target.
        if ( nID >= items.Length ) {
            return null;
        }

        DungeonEventRewardItemData item = items[nID];
        if ( item != null )
        {
            if(isClearList)
            {
                if(item.nCurNum >= item.nDstNum)
                    return item;
            }else
            {
                if(item.nCurNum < item.nDstNum)
                    return item;
            }
        }

        return null;
    }

    protected override int GetItemSortResult( DungeonEventRewardItemData data1, DungeonEventRewardItemData data2 )
    {
        // For data1.ID 5 and data2.ID 3 this gives -2, so under the usual comparison convention
        // higher IDs come first. Rows of one reward share an ID and tie.
        return data2.ID - data1.ID;
    }

    //報酬ごとに表示用のアイテムデータを作成する
    private void InitItemData()
    {
        // Fixed capacity of ITEM_MAX rows; unused slots stay null.
        items = new DungeonEventRewardItemData[ITEM_MAX];

        int nRewardNum = GameWorkData.Instance.dungeonEventReward.rewards.Length;
        int nCount = 0;
        for ( int i = 0; i < nRewardNum; ++i )
        {
            // Null entries are skipped. When the root's filter type and param are both positive,
            // only rewards with that connect type and param pass.
            DungeonEventRewardDataOne data = GameWorkData.Instance.dungeonEventReward.rewards[i];
            if ( data == null )
                continue;

            //フィルタ
            if ( rootScript.nFilterType > 0 && rootScript.nFilterParam > 0 &&
                 ( data.nConnectType != rootScript.nFilterType || data.nConnectParam != rootScript.nFilterParam ) )
                continue;

            ConstRewardOneShotDungeon oneReward = null;
            DungeonEventRewardDataOne dataOne = GameWorkData.Instance.dungeonEventReward.GetOne ( data.ID );
            if ( dataOne != null ) {
                oneReward = ConstData.Instance.rewardOneShotDungeon[dataOne.nRewardID];
            }

            // Each nonzero currency adds one row. Then come up to four rows each for generals,
            // equipment, weapons and consumables (consumables also need a positive count), and one
            // for a war god; nIndex records the slot. A false result from AddItem means the array
            // is full and stops the whole build.
            if ( oneReward.nStone > 0 && !AddItem( ref nCount, data, RewardOneShotType.Stone, 0 ) )
                return;
            if ( oneReward.nEmployTicket > 0 && !AddItem( ref nCount, data, RewardOneShotType.EmployTicket, 0 ) )
                return;
            if ( oneReward.nSearchTicket > 0 && !AddItem( ref nCount, data, RewardOneShotType.SearchTicket, 0 ) )
                return;
            if ( oneReward.nCredit > 0 && !AddItem( ref nCount, data, RewardOneShotType.Credit, 0 ) )
                return;
            if ( oneReward.nFriendPoint > 0 && !AddItem( ref nCount, data, RewardOneShotType.FriendPoint, 0 ) )
                return;

            for ( int j = 0; j < 4; ++j ) {
                if ( oneReward.nPlayerID[j] > 0 && !AddItem( ref nCount, data, RewardOneShotType.General, j ) )
                    return;
            }
            for ( int j = 0; j < 4; ++j ) {
                if ( oneReward.nSengokuEquipID[j] > 0 && !AddItem( ref nCount, data, RewardOneShotType.SengokuEquip, j ) )
                    return;
            }
            for ( int j = 0; j < 4; ++j ) {
                if ( oneReward.nWeaponID[j] > 0 && !AddItem( ref nCount, data, RewardOneShotType.Weapon, j ) )
                    return;
            }
            for ( int j = 0; j < 4; ++j ) {
                if ( oneReward.nConsumablesID[j] > 0 && oneReward.nConsumablesNum[j] > 0 && !AddItem( ref nCount, data, RewardOneShotType.Item, j ) )
                    return;
            }

            if ( oneReward.nWarGodID > 0 && !AddItem( ref nCount, data, RewardOneShotType.WarGod, 0 ) )
                return;
        }
    }

    //アイテムを追加し、まだ追加できるかを返す
    private bool AddItem( ref int nCount, DungeonEventRewardDataOne data, RewardOneShotType nType, int nIndex )
    {
        items[nCount] = new DungeonEventRewardItemData( data.ID, data.nCurNum, data.nDstNum, nType, nIndex );
        nCount++;
        // Reports whether another row still fits: the 100th row fills the last slot and returns
        // false.
        return nCount < ITEM_MAX;
    }

    protected override void OnDetail ( DungeonEventRewardItemData item )
    {
        ConstRewardOneShotDungeon oneReward = null;
        DungeonEventRewardDataOne dataOne = GameWorkData.Instance.dungeonEventReward.GetOne ( item.ID );
        if ( dataOne != null ) {
            oneReward = ConstData.Instance.rewardOneShotDungeon[dataOne.nRewardID];
        }
        // Nothing opens when the definition is not found, and currency rows have no case.
        if( oneReward != null) {
            int idx = item.nIndex;
            switch(item.nType){
                case RewardOneShotType.General :
                    KTUIRoot.PlayerStatus ( ConstData.Instance.playerData [oneReward.nPlayerID [idx]], false, true,0,null,true); 
                break;
                case RewardOneShotType.SengokuEquip : 
                    KTUIRoot.ItemStatusConstData( ConstData.Instance.sengokuEquipData [oneReward.nSengokuEquipID [idx]], null );
                break;
                case RewardOneShotType.Weapon :
                    KTUIRoot.ItemStatusConstData( ConstData.Instance.weaponData [oneReward.nWeaponID [idx]], null );
                break;
                case RewardOneShotType.Item :
                    KTUIRoot.ItemStatusConstData ( ConstData.Instance.consumablesData [oneReward.nConsumablesID [idx]], null, false );
                break;
                case RewardOneShotType.WarGod :
                    // The war god status view is opened explicitly; the other views are passed a
                    // null receiver.
                    KTUIRoot.WarGodStatus(ConstData.Instance.warGodData[oneReward.nWarGodID]
                    ).gameObject.Open();
                break;
            }
        }
    }
}
