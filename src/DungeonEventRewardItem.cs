/*
 * Fills one row of the dungeon event reward list whenever itemData changes. The row shows the
 * reward name, progress text and bar, a received marker, and the reward icon and amount through
 * DungeonEventRewardDetail's static helpers.
 */
using UnityEngine;

public class DungeonEventRewardItem : SelectDlgItemBase<DungeonEventRewardItemData>
{
    public GameObject   objName;            ///< 名前
    public GameObject   objProgressText;    ///< バーの上に表示される進捗ステータス文字列
    public GameObject   objComplete;        ///< クリア

    public KTUIBar      objBar;             ///< 全進捗の中でどのくらい達成しているかを示す

    public ItemIcon     itemIcon;           ///< アイコン
    public GameObject   objRewardNum;       ///< 報酬数
    public GameObject   objFaceParent;           ///< 武将顔付ける位置 objBase1/Offset
    public GameObject   prefabPlayerFace;   ///< 武将顔のプレハブ
	public GameObject	wargodIcon;		    ///< 武将神アイコン

    protected override void OnChangeItemData( )
    {
        string szRewardExplain = string.Empty;

        DungeonEventRewardDataOne oneReward = GameWorkData.Instance.dungeonEventReward.GetOne ( itemData.ID );
        if ( oneReward != null ) {
            szRewardExplain = oneReward.Name;
        }
        objName.ChangeText ( szRewardExplain );

        // Rows with a target of zero or less show only the name.
        if ( itemData.nDstNum > 0 ) {
            objProgressText.ChangeText ( string.Format ( "{0}/{1}", itemData.nCurNum, itemData.nDstNum ) );
    
            objBar.rate = ( float )itemData.nCurNum / ( float )itemData.nDstNum;

            if (itemData.nCurNum >= itemData.nDstNum)
            {
                objComplete.ChangeText ( "受取済".Localize () );
                objComplete.SetActive ( true );
            }

            string rewardName;
            string rewardUnit;
            int rewardNum;

            // War god rewards use the wargodIcon frame. Neither helper is given a receiver, so a
            // General face in a row is not wired for clicks here.
            if(itemData.nType == RewardOneShotType.WarGod)
            {
                DungeonEventRewardDetail.SetWarGodInfo(itemData, itemIcon, objFaceParent, wargodIcon, out rewardName, out rewardNum, out rewardUnit);
            }else
            {
                //付與報酬有关の表示セットアップ
                DungeonEventRewardDetail.SetRewardInfo(itemData, itemIcon, objFaceParent, prefabPlayerFace, out rewardName, out rewardNum, out rewardUnit);
            }
            
            //数表示は2以上のみ
            if ( rewardNum > 1 ) {
                // Counts of one are not shown; the object is turned off for them.
                objRewardNum.SetActive(true);
                // Uses plain ToString, without the digit grouping the detail popup applies.
                objRewardNum.ChangeText ( rewardNum.ToString() );
            } else {
                objRewardNum.SetActive(false);
            }
        }
    }
}
