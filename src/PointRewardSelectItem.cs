/*
 * Fills one row of a reward list: a heading for either a point reward or a ranking reward, the
 * reward count, and the reward's name and icon. The heading is skipped entirely when objPoint is
 * unset. Point rewards show a single threshold or a repeating range, mark completion against the
 * player's current score, and drop the heading when the previous entry in the same table has the
 * same thresholds. Ranking rewards show a rank plate, a rank or a rank range on the first row of a
 * group only. The icon part replaces the PlayerIcon child with a copy of playerFace and turns on
 * one of three icon holders by gift type.
 */
using UnityEngine;


public class PointRewardSelectItem : SelectDlgItemBase<PointRewardListData>
{
    #region UIObject
    public GameObject   objPlateParent  = null;
    public GameObject   objPoint        = null;
    public GameObject   objRewardName   = null;
    public GameObject   objNum          = null;
    public GameObject   objComplete     = null;

    public GameObject   playerFace      = null;

    public GameObject[] objRankPlates   = null;
    #endregion
    
    #region private function
    /// <summary>
    /// Collapses a row that has no heading: the point text is hidden, the plate moves to y 0.22,
    /// and the row's bound shrinks to 6 by 0.9.
    /// </summary>
    private void ErasePointPlate ()
    {
        objPoint.SetActive ( false );
        objPlateParent.transform.localPosition  = new Vector3 ( 0.0f, 0.22f, 1.0f );
        GetComponent<KTUIBoundObject> ().bound  = new Rect ( 0.0f, 0.0f, 6.0f, 0.9f );
    }
    #endregion
    
    #region SelectDlgItemBase public function
    protected override void OnChangeItemData ()
    {
        if ( objPoint != null ) {
            if ( itemData.isPointReward ) {
                // A step of zero means one fixed threshold. For example, nNeedPoint 12000 prints
                // with group separators and a pt suffix for every kind except coop events, which
                // get no suffix. The row is complete once nNowScore reaches nNeedPoint.
                if ( itemData.pointRewardData.nBetweenPoint == 0 ) {
                    if ( itemData.eKind == PointRewardListData.ePointRewardKind.ePointRewardKind_CoopEvent )
                        objPoint.ChangeText ( itemData.pointRewardData.nNeedPoint.ToString ( "N0" ) );
                    else
                        objPoint.ChangeText ( itemData.pointRewardData.nNeedPoint.ToString ( "N0" ) + "pt" );

                    if ( itemData.pointRewardData.nNeedPoint <= itemData.nNowScore ) {
                        objComplete.SetActive ( true );
                    }
                }
                else {
                    // A non-zero step describes a repeating reward. An nEndPoint of zero means it
                    // has no upper end and never gets the complete mark. Otherwise the text shows
                    // start, end and step, such as 1000, 5000 and 1000, and the row is complete
                    // once nNowScore reaches nEndPoint. Coop events again leave out pt.
                    if ( itemData.eKind == PointRewardListData.ePointRewardKind.ePointRewardKind_CoopEvent ) {
                        if ( itemData.pointRewardData.nEndPoint == 0 )
                            objPoint.ChangeText ( itemData.pointRewardData.nNeedPoint.ToString ( "N0" ) + ""
                                     +  "以上".Localize()
                                     +  "(" + itemData.pointRewardData.nBetweenPoint.ToString ( "N0" ) + ""
                                     +  "ごと".Localize() + ")" );
                        else {
                                    objPoint.ChangeText( itemData.pointRewardData.nNeedPoint.ToString( "N0" ) + ""
                                     + "～".Localize()
                                     + itemData.pointRewardData.nEndPoint.ToString( "N0" )
                                     + "(" + itemData.pointRewardData.nBetweenPoint.ToString( "N0" ) + ""
                                     + "ごと".Localize() + ")" );

                            if ( itemData.pointRewardData.nEndPoint <= itemData.nNowScore )
                            {
                                objComplete.SetActive( true );
                             }
                            }
                    }
                    else      {
                                if ( itemData.pointRewardData.nEndPoint == 0 )
                                  objPoint.ChangeText( itemData.pointRewardData.nNeedPoint.ToString( "N0" ) + "pt"
                                       + "以上".Localize()
                                       + "(" + itemData.pointRewardData.nBetweenPoint.ToString( "N0" ) + "pt"
                                       + "ごと".Localize() + ")" );
                                else {
                                            objPoint.ChangeText( itemData.pointRewardData.nNeedPoint.ToString( "N0" ) + "pt"
                                             + "～".Localize()
                                             + itemData.pointRewardData.nEndPoint.ToString( "N0" ) + "pt"
                                             + "(" + itemData.pointRewardData.nBetweenPoint.ToString( "N0" ) + "pt"
                                             + "ごと".Localize() + ")" );

                                            if ( itemData.pointRewardData.nEndPoint <= itemData.nNowScore )
                                            {
                                                objComplete.SetActive( true );
                                            }
                                        }
                            }
                }

                // From the second entry on, the row compares itself with the entry at index
                // nSortID minus one. That entry is read from the rank match table, the coop event
                // table or the default point reward table, matching this row's kind.
                if ( itemData.pointRewardData.nSortID >= 1 ) {
                    int nPrevId                                 = itemData.pointRewardData.nSortID - 1;
                    PointRewardData prevPointData   = GameData.Instance.pointRewardData [ nPrevId ];

                    if ( itemData.eKind == PointRewardListData.ePointRewardKind.ePointRewardKind_RankMatch )
                        prevPointData   = GameData.Instance.rankMatchPointRewardData [ nPrevId ];
                    else if ( itemData.eKind == PointRewardListData.ePointRewardKind.ePointRewardKind_CoopEvent )
                        prevPointData   = GameData.Instance.coopEventPointRewardData[ nPrevId ];

                    // When both entries belong to the same ranking ID and share need, end and step
                    // values, the heading is dropped, so consecutive rewards for one threshold
                    // appear under a single heading.
                    if ( prevPointData.nRankingID == itemData.pointRewardData.nRankingID ) {
                        int nNextNeedPoint  = prevPointData.nNeedPoint;
                        int nNextEndPoint   = prevPointData.nEndPoint;
                        int nNextBetween    = prevPointData.nBetweenPoint;

                        if (  itemData.pointRewardData.nNeedPoint         == nNextNeedPoint
                           && itemData.pointRewardData.nEndPoint          == nNextEndPoint
                           && itemData.pointRewardData.nBetweenPoint      == nNextBetween ) {
                            ErasePointPlate();
                       }
                    }
                }
            }
            else {
                // Ranking rewards carry a heading only on the first row of a merged rank group;
                // later rows of the group are collapsed.
                if ( itemData.rankingRewardData.isFirst ) {
                    RankingRewardMarge marge    = itemData.rankingRewardData;
                    string             str      = null;
                    // A single rank that has a plate shows the image and raises the bound height
                    // to 1.5; with three plates, rank 2 turns on objRankPlates[1]. A single rank
                    // outside the plates, or one whose plate is null, becomes rank text, and a
                    // range such as 4 to 10 becomes range text.
                    if ( marge.nStartRank == marge.nEndRank ) {
                        if ( marge.nStartRank > 0
                         &&  marge.nStartRank <= objRankPlates.Length
                         &&  objRankPlates [ marge.nStartRank - 1 ] != null ) {
                            objRankPlates [ marge.nStartRank - 1 ].SetActive ( true );
                            GetComponent<KTUIBoundObject> ().bound    = new Rect ( 0.0f, 0.0f, 6.0f, 1.5f );
                        }
                        else {
                            str = string.Format ( "{0}位".Localize (), marge.nStartRank );
                        }
                    }
                    else
                        str = string.Format ( "{0}～{1}位".Localize (), marge.nStartRank, marge.nEndRank );

                    // str stays null when a plate was shown, so the text is left alone in that
                    // case.
                    if ( str != null )
                        objPoint.ChangeText ( str );
                }
                else {
                    ErasePointPlate ();
                }
            }
        }
        
        // The count uses group separators, so 1500 prints as 1,500 under a culture that groups
        // with commas.
        objNum.ChangeText       ( itemData.baseData.nNum.ToString ( "N0" ) );
        
        string iconName         = "NA";
        // A fresh copy of playerFace takes the PlayerIcon child's transform, the child is
        // destroyed, and the copy stays hidden unless the reward is a player.
        GameObject frameObject  = Object.Instantiate <GameObject> ( playerFace );
        
        GameObject icon         = this.gameObject.FindFromNameInChild ( "PlayerIcon" );
        frameObject.CloneTransform ( icon );
        Object.Destroy ( icon );
        frameObject.SetActive ( false );
        
        GameObject itemIconObject     = this.gameObject.FindFromNameInChild ( "ItemIcon" );
        GameObject resourceIconObject = this.gameObject.FindFromNameInChild ( "ResourceIcon" );
        GameObject warGodIconObject   = this.gameObject.FindFromNameInChild ( "WarGodFrame" );
        
        // Each branch turns on one icon holder and sets the name. A constant table lookup that
        // gives null leaves the name as NA with no icon shown.
        switch ( itemData.baseData.nTypeID ) {
        case    (int) GiftData.E_GIFT_TYPE.RESOURCE:
                resourceIconObject.SetActive ( true );
            
                // Resource rewards pick their name and sprite by item ID 1 through 7. Any other ID
                // keeps the resource holder visible with its current icon and the name NA.
                switch ( itemData.baseData.nItemID ) {
                
                case    1:
                    iconName    = "クレジット".Localize ();
                    resourceIconObject.GetComponentInChildren<ItemIcon> ().iconID    = (int) SpriteCorrecter.SpriteID.Icon_Credit;
                    break;
                    
                case    3:
                    iconName    = "支援ポイント".Localize ();
                    resourceIconObject.GetComponentInChildren<ItemIcon> ().iconID    = (int) SpriteCorrecter.SpriteID.Icon_Gauge;
                    break;
                    
                case    2:
                    iconName    = "貴石".Localize ();
                    resourceIconObject.GetComponentInChildren<ItemIcon> ().iconID    = (int) SpriteCorrecter.SpriteID.Icon_Stone;
                    break;
                    
                case    4:
                    iconName    = "名将紹介状".Localize ();
                    resourceIconObject.GetComponentInChildren<ItemIcon> ().iconID    = (int) SpriteCorrecter.SpriteID.Icon_Recommendation;
                    break;
                    
                case    5:
                    iconName    = "勾玉".Localize ();
                    resourceIconObject.GetComponentInChildren<ItemIcon> ().iconID    = (int) SpriteCorrecter.SpriteID.Icon_Magatama;
                    break;
                    
                case    6:
                    iconName    = "永楽銭".Localize ();
                    resourceIconObject.GetComponentInChildren<ItemIcon> ().iconID    = (int) SpriteCorrecter.SpriteID.Icon_Eiraku;
                    break;
                case    7:
                    iconName    = "強行チケット".Localize ();
                    resourceIconObject.GetComponentInChildren<ItemIcon> ().iconID    = (int) SpriteCorrecter.SpriteID.Icon_Exc;
                    break;
                }
                
                break;
        case    (int) GiftData.E_GIFT_TYPE.WEAPON:
                ConstWeaponData weaponData    = ConstData.Instance.weaponData [ itemData.baseData.nItemID ];
                if ( weaponData != null ) {
                    iconName    = weaponData.name;
                    itemIconObject.SetActive ( true );
                    itemIconObject.GetComponentInChildren<ItemIcon> ().iconID   = weaponData.nIcon;
                }
                
                break;
        case    (int) GiftData.E_GIFT_TYPE.SENGOKU:
                ConstSengokuEquipData sengokuData    = ConstData.Instance.sengokuEquipData [ itemData.baseData.nItemID ];
                if ( sengokuData != null ) {
                    iconName    = sengokuData.name;
                    itemIconObject.SetActive ( true );
                    itemIconObject.GetComponentInChildren<ItemIcon> ().iconID   = sengokuData.nIcon;
                }
                
                break;
        case    (int) GiftData.E_GIFT_TYPE.PLAYER:
                ConstPlayerData playerData  = ConstData.Instance.playerData [ itemData.baseData.nItemID ];
                if ( playerData != null ) {
                    iconName    = playerData.name;
                    frameObject.SetActive ( true );
                    frameObject.GetComponent<PlayerFrameSN>().SetBaseParts ( true );
                    PlayerData pData        = new PlayerData ();
                    pData.playerData        = playerData;
                    frameObject.GetComponent<PlayerFrameSN>().playerData = pData;
                }
                
                break;
        case    (int) GiftData.E_GIFT_TYPE.CONSUMABLE:
                ConstConsumablesData itemConsumablesData    = ConstData.Instance.consumablesData [ itemData.baseData.nItemID ];
                if ( itemConsumablesData != null ) {
                    iconName    = itemConsumablesData.name;
                    itemIconObject.SetActive ( true );
                    // Consumables use their nKind value as the icon ID.
                    itemIconObject.GetComponentInChildren<ItemIcon> ().iconID   = itemConsumablesData.nKind;
                }
                break;
        case    (int) GiftData.E_GIFT_TYPE.WARGOD:
                ConstWarGodData warGodData    = ConstData.Instance.warGodData [ itemData.baseData.nItemID ];
                if ( warGodData != null ) {
                    iconName    = warGodData.name;
                    warGodIconObject.SetActive ( true );
                    WarGodFrame script  = warGodIconObject.GetComponentInChildren<WarGodFrame>();
                    // The war god frame is marked as showing constant data and is given the table
                    // entry directly.
                    script.isConst      = true;
                    script.itemData     = warGodData;
                }
                break;
        }
        
        objRewardName.ChangeText ( iconName );
    }
    #endregion
}
