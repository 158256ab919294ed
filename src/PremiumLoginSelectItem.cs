/*
 * Fills one premium login bonus row from a PremiumLoginSelectData: a login day heading on the
 * first row of each day, a complete mark, the reward count, and the reward's name and icon chosen
 * by reward type. Rows that are not first for their day hide the heading and shrink their bound.
 * The icon part swaps the PlayerIcon child for a hidden copy of playerFace and shows it only for
 * player rewards.
 */
using UnityEngine;


public class PremiumLoginSelectItem : SelectDlgItemBase<PremiumLoginSelectData>
{
    #region UIObject
    public  GameObject      objPlateParent  = null;
    public  GameObject      objPoint        = null;
    public  GameObject      objRewardName   = null;
    public  GameObject      objNum          = null;
    public  GameObject      objComplete     = null;
    public	GameObject		playerFace		= null;
    #endregion
    
    #region SelectDlgItemBase public function
    protected override void OnChangeItemData()
    {
        if ( itemData.bShowDay )
        {
            // A positive day is put into the localized login-count format; day 0 uses the purchase
            // bonus text instead.
            if ( itemData.GetLoginDay () > 0 )
            {
                objPoint.ChangeText ( string.Format ( "ログイン{0}回目".Localize (), itemData.GetLoginDay () ) );
            }
            else
            {
                objPoint.ChangeText ( "購入特典".Localize () );
            }
        }
        else
        {
            objPoint.SetActive ( false );

            // The bound is moved and shortened so the row sits without the heading's space.
            KTUIBoundObject bound = base.gameObject.GetComponent<KTUIBoundObject> ();
            bound.bound.y         = -0.2f;
            bound.bound.height    = 0.83f;
        }
        
        // In reserve-detail mode, only a reserved row for day 0 is marked complete. Otherwise the
        // mark needs an active premium at index type minus one and a login count at or above the
        // row's day; type 2, day 3 with count 5 is complete.
        if ( itemData.bReserveDetail )
		{
			if ( itemData.bReserved && itemData.GetLoginDay () == 0 )
			{
				objComplete.SetActive ( true );
			}
		}
        else if ( GameData.Instance.selfData.IsPremium ( itemData.GetPremiumType() - 1 )  && GameData.Instance.selfData.premiumLoginCount [ itemData.GetPremiumType() - 1 ] >= itemData.GetLoginDay () )
        {
            objComplete.SetActive ( true );
        }
        
        // The count is printed without group separators, unlike the point reward rows.
        objNum.ChangeText ( itemData.GetNum ().ToString () );
        
        string iconName         = "NA";
        // A fresh copy of playerFace takes over the PlayerIcon child's transform before that child
        // is destroyed, and it stays hidden unless the reward is a player.
        GameObject frameObject  = Object.Instantiate <GameObject> ( playerFace );
        
        GameObject icon         = this.gameObject.FindFromNameInChild ( "PlayerIcon" );
        frameObject.CloneTransform ( icon );
        Object.Destroy ( icon );
        frameObject.SetActive ( false );

        GameObject itemIconObject     = this.gameObject.FindFromNameInChild ( "ItemIcon" );
        GameObject resourceIconObject = this.gameObject.FindFromNameInChild ( "ResourceIcon" );

        // A reward type that matches no case leaves the name as NA with no icon. Resource types
        // turn on the resource holder with a fixed sprite.
        switch ( itemData.GetRewardType () ) {
        case    (int) PointItemType.CREDIT:
                resourceIconObject.SetActive ( true );
                iconName    = "クレジット".Localize ();
                resourceIconObject.GetComponentInChildren<ItemIcon> ().iconID    = (int) SpriteCorrecter.SpriteID.Icon_Credit;
                break;
        case    (int) PointItemType.EX_TICKET:
				resourceIconObject.SetActive ( true );
				iconName    = "支援ポイント".Localize ();
				resourceIconObject.GetComponentInChildren<ItemIcon> ().iconID    = (int) SpriteCorrecter.SpriteID.Icon_Gauge;
				break;
        case    (int) PointItemType.GEM:
                resourceIconObject.SetActive ( true );
                iconName    = "貴石".Localize ();
                resourceIconObject.GetComponentInChildren<ItemIcon> ().iconID    = (int) SpriteCorrecter.SpriteID.Icon_Stone;
                break;
        case    (int) PointItemType.PARTY_SEAT:
                resourceIconObject.SetActive ( true );
                iconName    = "名将紹介状".Localize ();
                resourceIconObject.GetComponentInChildren<ItemIcon> ().iconID    = (int) SpriteCorrecter.SpriteID.Icon_Recommendation;
                break;
        case    (int) PointItemType.MAGATAMA:
                resourceIconObject.SetActive ( true );
                iconName    = "勾玉".Localize ();
                resourceIconObject.GetComponentInChildren<ItemIcon> ().iconID    = (int) SpriteCorrecter.SpriteID.Icon_Magatama;
                break;
        case    (int) PointItemType.PLAYER_CHR:
                // Player rewards are looked up by GetPlayerID and special items by GetItemID; a
                // null table entry leaves the name NA and the icon hidden.
                ConstPlayerData playerData  = ConstData.Instance.playerData [ itemData.GetPlayerID () ];
                if ( playerData != null ) {
                    iconName    = playerData.name;
                    frameObject.SetActive ( true );
                    frameObject.GetComponent<PlayerFrameSN>().SetBaseParts ( true );
                    PlayerData pData        = new PlayerData ();
                    pData.playerData        = playerData;
                    frameObject.GetComponent<PlayerFrameSN>().playerData = pData;
                }
                break;
        case    (int) PointItemType.SPECIAL_ITEM:
            ConstConsumablesData itemConsumablesData    = ConstData.Instance.consumablesData [ itemData.GetItemID() ];
                if ( itemConsumablesData != null ) {
                    iconName    = itemConsumablesData.name;
                    itemIconObject.SetActive ( true );
                    itemIconObject.GetComponentInChildren<ItemIcon> ().iconID   = itemConsumablesData.nKind;
                }
                
                break;
        }
        
        objRewardName.ChangeText ( iconName );
    }
    #endregion
}
