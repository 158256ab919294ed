// 戦国のシーン汎用部品

using System;
using System.Collections; using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>守る看板装備</summary>
public class ShopSelectSengokuItem : KTUIListButton
{
    /// <summary>ジョブアイコンの中心座標</summary>
    private const float fXJobIconCenter = 0.34f;

    /// <summary>装備のユーザーデータ</summary>
    public EquipItemData.SengokuEquip itemData;

    /// <summary>装備の定義データ</summary>
    public ConstSengokuEquipData equipData;

    /// <summary>共通フレーム</summary>
    public CommonFrame commonFrame;

    /// <summary>ジョブアイコンの親オブジェクト</summary>
    public GameObject jobIconParent;

    /// <summary>購入かどうか</summary>
    public bool isBuy;

    /// <summary>表示のみかどうか</summary>
    public bool isShow;

    /// <summary>親</summary>
    public ShopSelectMain parent;
    /// <summary>
    /// Cached child references that Refresh fills by passing each field by ref to
    /// FindFromNameInChildWithCache. A field assigned in the Inspector is handed to the helper as
    /// it is.
    /// </summary>
    public GameObject objIconCredit;
    public GameObject objPrice;
    public GameObject objName;
    public GameObject objIcon;
    public GameObject objParamLv;
    public GameObject objStatus;
    /// <summary>
    /// One slot per job index 0 to 3, holding the usable-job icons named "job_0" to "job_3".
    /// Refresh only touches the slots of jobs that are not enabled.
    /// </summary>
    public GameObject[] objJobIcon;
    //abreviation: NG
    public GameObject[] objJobIconNG;
    /// <summary>
    /// Lock marker child named "Rock". If this stays null, Refresh skips the whole lock branch, so
    /// the lock icon and the white colour reset are never applied.
    /// </summary>
    public GameObject objRock;
    /// <summary>
    /// Lets a list turn off the lock branch even when objRock is assigned.
    /// </summary>
    public bool bRockIconVisible = true;

    /// <summary>
    /// 開始処理
    /// </summary>
    protected override void OnStart()
    {
        // 基底Start
        base.OnStart();

        // An empty array is replaced with four empty slots, so Refresh's loop over indices 0 to 3
        // has a place to store each lookup it writes back by ref.
        if( this.objJobIcon.Length == 0 ) this.objJobIcon = new GameObject[4];

        if( this.objJobIconNG.Length == 0 ) this.objJobIconNG = new GameObject[4];

        // 装備データがあれば定義データ取得、なければ作成
        if (this.itemData != null) this.equipData = this.itemData.sengokuEquip;
        else {
            // With no user data, a level-0 wrapper is built around the definition. Refresh can
            // then read itemData.nLevel, check the lock flag, and pass itemData to the icon the
            // same way in both cases. equipData must already be assigned on this path.
            this.itemData = new EquipItemData.SengokuEquip();
            this.itemData.sengokuEquip = this.equipData;
            this.itemData.nLevel = 0;
        }

        // 見た目をリフレッシュ
        this.Refresh();
    }

    /// <summary>
    /// 毎フレーム処理
    /// </summary>
    protected override void OnUpdate()
    {
        // 基底Update
        base.OnUpdate();
    }

    /// <summary>
    /// 見た目リフレッシュ
    /// </summary>
    public void Refresh()
    {
        // 操作可能にしておく
        this.enable = true;

        // Show-only mode hides the credit icon and price, hides the frame base, and moves the job
        // icons to local x = 0.34 while keeping their y and z. Later steps still write the price
        // text into the hidden object.
        if( isShow == true )
        {
            // クレジットアイコン非表示
            this.gameObject.FindFromNameInChildWithCache( "IconCredit", ref this.objIconCredit ).SetActive( false );
            // 値段非表示
            this.gameObject.FindFromNameInChildWithCache( "Price", ref this.objPrice ).SetActive( false );
            // ジョブアイコンの位置を調整
            this.jobIconParent.transform.localPosition = new Vector3(
                fXJobIconCenter, this.jobIconParent.transform.localPosition.y, this.jobIconParent.transform.localPosition.z
            );
            // 共通フレーム
            this.commonFrame.ShowBase( false );
        }

        // 名前更新
        ( gameObject.FindFromNameInChildWithCache( "Name", ref this.objName ) ).ChangeText( this.equipData.name );

        // 看板アイコン更新
        this.gameObject.FindFromNameInChildWithCache( "Icon", ref this.objIcon ).GetComponent<EquipItemFrame_SS>().itemData = this.itemData;

        // In sell mode the shown price comes from GetSellPrice, otherwise from GetBuyPrice. The
        // same value is later compared against the player's credit in buy mode.
        int price = this.equipData.nPrice;
        if( isBuy == false ) price = this.equipData.GetSellPrice();
        else price = this.equipData.GetBuyPrice();

        // 価格更新
        ( gameObject.FindFromNameInChildWithCache( "Price", ref this.objPrice ) ).ChangeText( price.ToString( "N0" ) );

        // 使用可能なジョブアイコンを残して削除
        for( int i = 0; i < 4; i++ )
        {
            // Bit i of uEnableJob marks job i as usable. For example, uEnableJob = 5 (binary 0101)
            // leaves jobs 0 and 2 alone and, for jobs 1 and 3, hides the normal icon and shows the
            // NG icon.
            if( ( this.equipData.uEnableJob & ( 1 << i ) ) == 0 ) {
                gameObject.FindFromNameInChildWithCache( "job_" + i, ref this.objJobIcon[i] ).SetActive( false );
                gameObject.FindFromNameInChildWithCache( "job_" + i + "_ng", ref this.objJobIconNG[i] ).SetActive( true );

            }
        }

        // 装備中状態表示を更新
        if (this.isBuy == false && PlayerDataArrayExtension.GetEquipedData(GameData.Instance.playerData, this.itemData) != null)
        {
            // When selling an item the player has equipped, the status marker is shown. Outside
            // show-only mode the price, name and level text turn gray and the button is disabled
            // through SetButtonDisableOnly, while the row stays visible.
            gameObject.FindFromNameInChildWithCache( "Status", ref this.objStatus ).SetActive( true );
            if (this.isShow == false) {
                GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache("Price", ref this.objPrice), Color.gray);
                GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache( "Name", ref this.objName ), Color.gray);
                GameObjectExtension.SetObjectColor( ( gameObject.FindFromNameInChildWithCache( "Param_Lv", ref this.objParamLv ) ), Color.gray );
                SetButtonDisableOnly();
            }
        }
        else
        {
            // Not equipped or in buy mode: the marker is hidden so a reused row does not keep an
            // earlier state.
            gameObject.FindFromNameInChildWithCache( "Status", ref this.objStatus ).SetActive( false );
        }

        // The lock branch runs only when user data exists, the lock marker is assigned and
        // bRockIconVisible is on. Otherwise the colours set above are left as they are.
        if( this.itemData != null && this.objRock != null && this.bRockIconVisible == true )
        {

            // A protected item shows the lock marker and, outside show-only mode, is grayed and
            // disabled the same way as an equipped item.
            if (this.itemData.isProtect == true)
            {
                gameObject.FindFromNameInChildWithCache( "Rock", ref this.objRock ).SetActive( true );
                if (this.isShow == false) {
                    GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache( "Price", ref this.objPrice ), Color.gray);
                    GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache( "Name", ref this.objName ), Color.gray);
                    GameObjectExtension.SetObjectColor((gameObject.FindFromNameInChildWithCache("Param_Lv", ref this.objParamLv)), Color.gray);
                    SetButtonDisableOnly();
                }
            }
            else
            {
                // An unprotected item hides the lock marker and resets price, name and level text
                // to white. That reset would undo the gray applied for an equipped item above, so
                // the equipped check is repeated below to gray the row again.
                gameObject.FindFromNameInChildWithCache( "Rock", ref this.objRock ).SetActive( false );
                GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache( "Price", ref this.objPrice ), Color.white);
                GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache( "Name", ref this.objName ), Color.white);
                GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache( "Param_Lv" , ref this.objParamLv ), Color.white);
                if (this.isBuy == false && PlayerDataArrayExtension.GetEquipedData(GameData.Instance.playerData, this.itemData) != null)
                {
                    if (this.isShow == false) {
                        GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache("Price", ref this.objPrice), Color.gray);
                        GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache("Name", ref this.objName), Color.gray);
                        GameObjectExtension.SetObjectColor((gameObject.FindFromNameInChildWithCache("Param_Lv", ref this.objParamLv)), Color.gray);
                        SetButtonDisableOnly();
                    }
                }
            }
        }

        //33404 HUD if player credit (money) is too low, indicate item cost text negative 
        if (this.isBuy == true && GameData.Instance.selfData.nCredit < price)
        {
            // Buy mode with too little credit: the price turns GameColor.MinusValue, name and
            // level turn gray, and the button is disabled. For example, credit 500 against a price
            // of 800 takes this branch, while credit 800 does not.
            GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache( "Price", ref this.objPrice ), GameColor.MinusValue);
            GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache("Name", ref this.objName), Color.gray);
            GameObjectExtension.SetObjectColor((gameObject.FindFromNameInChildWithCache("Param_Lv", ref this.objParamLv)), Color.gray);
            SetButtonDisableOnly();
        }

        // 強化レベルが最大の場合、文字色を赤色に
        if (this.itemData.nLevel == this.equipData.nMaxLevel)
        {
            // Runs last, so a level already at nMaxLevel shows its level text in MinusValue even
            // after the gray or white set above. For example, nLevel 10 with nMaxLevel 10
            // qualifies.
            GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache( "Param_Lv", ref this.objParamLv ), GameColor.MinusValue);
        }
    }

    /// <summary>
    /// 長押し処理
    /// </summary>
    /// <param name="p"></param>
    protected override void OnMouseEvent_LongTouch( MouseManager_EventParam p )
    {
        // In buy mode the status list gets the parent's sengokuList and the definition data.
        if( this.isBuy == true ) KTUIRoot.ItemStatusList( this.parent.sengokuList.ToArray(), this.equipData );
        else
        {
            // In sell mode the parent is cast to SellSelectMain, and its list, the user data and
            // its GameObject are passed, so this path needs a SellSelectMain parent.
            KTUIRoot.ItemStatusList( ( this.parent as SellSelectMain ).sengokuList.ToArray(), this.itemData, ( this.parent as SellSelectMain ).gameObject );
        }
    }
}

/// <summary>消費アイテム</summary>
public class ShopSelectConsumableItem : KTUIListButton
{
    /// <summary>定義データ</summary>
    public ConstConsumablesData itemData;

    /// <summary>購入かどうか</summary>
    public bool isBuy;

    /// <summary>親</summary>
    public ShopSelectMain parent;

    /// <summary>共通フレーム</summary>
    public CommonFrame commonFrame;

    /// <summary>所持済なら確定</summary>
    [HideInInspector]
    public bool isHave = false;
    /// <summary>
    /// Cached child references, filled by Refresh through FindFromNameInChildWithCache by ref.
    /// </summary>
    public GameObject objIconCredit;
    public GameObject objName;
    public GameObject objIcon;
    public GameObject objPrice;
    public GameObject objPossessionParam;
    public GameObject objPossessionMax;
    public GameObject objSlash;
    /// <summary>
    /// Favourite marker. It is updated only when assigned and the player holds a ConsumableData
    /// record for this item.
    /// </summary>
    public GameObject objFav;

    /// <summary>
    /// 開始処理
    /// </summary>
    protected override void OnStart()
    {
        // 基底Start
        base.OnStart();
        // 見た目をリフレッシュ
        this.Refresh();
    }

    /// <summary>
    /// 毎フレーム処理
    /// </summary>
    protected override void OnUpdate()
    {
        // 基底Update
        base.OnUpdate();
    }

    /// <summary>
    /// 見た目リフレッシュ
    /// </summary>
    public void Refresh()
    {
        // 操作可能にしておく
        this.enable = true;

        // For an item already owned, the credit icon and the frame base are hidden, since the row
        // shows usability instead of a cost.
        if( isHave == true )
        {
            // クレジットアイコン非表示
            this.gameObject.FindFromNameInChildWithCache( "IconCredit", ref this.objIconCredit ).SetActive( false );
            // 共通フレーム
            this.commonFrame.ShowBase( false );
        }

        // 名前更新
        ( gameObject.FindFromNameInChildWithCache( "Name", ref this.objName ) ).ChangeText( this.itemData.name );

        // アイコン更新
        this.gameObject.FindFromNameInChildWithCache( "Icon", ref this.objIcon ).GetComponent<ItemIcon>().iconID = this.itemData.nKind;
        

        // In sell mode the price is a tenth of nPrice, truncated by the int cast. For example,
        // nPrice 1234 gives 123.4, shown as 123. In buy mode GetBuyPrice is used instead.
        int price = this.itemData.nPrice;
        if( this.isBuy == false ) price = (int) ( price * 0.1f );
        else price = this.itemData.GetBuyPrice();

        // Owned rows replace the price with a localized usability label when isUsable is set, and
        // hide the price otherwise. Only rows that are not owned show the number.
        if( this.isHave == true )
        {
            if (itemData.isUsable) {
                gameObject.FindFromNameInChildWithCache( "Price", ref this.objPrice ).ChangeText( "使用可能".Localize() );
            }
            else gameObject.FindFromNameInChildWithCache( "Price", ref this.objPrice ).SetActive( false );
        }
        else
        {
            // 価格更新
            gameObject.FindFromNameInChildWithCache( "Price", ref this.objPrice ).ChangeText( price.ToString( "N0" ) );
        }

        // The held count is looked up by item id in the player's consumable data and shown against
        // nEnableStackNum as the maximum.
        int cnt = ConsumableDataArrayExtension.GetConsumableCount(GameData.Instance.consumableData,this.itemData.id);
        gameObject.FindFromNameInChildWithCache( "Possession_Param", ref this.objPossessionParam ).ChangeText( cnt.ToString() );
        int limit = this.itemData.nEnableStackNum;
        gameObject.FindFromNameInChildWithCache( "Possession_Max", ref this.objPossessionMax ).ChangeText( limit.ToString() );

        ConsumableData consumable = ConsumableDataArrayExtension.GetConsumableItem(GameData.Instance.consumableData,itemData.id);
        // Unity's bool conversion skips a missing favourite marker, and the null check skips items
        // the player has no record for.
        if( objFav && consumable != null )
            objFav.SetActive( consumable.bFavorite );

        // 上限に達しているなら無効化
        if( this.isBuy == true && cnt >= this.itemData.nEnableStackNum )
        {
            // Buying is blocked once the held count reaches the stack limit. For example, 99 held
            // with a limit of 99 shows the count in MinusValue, grays the rest and disables the
            // button.
            GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache( "Possession_Param", ref this.objPossessionParam ), GameColor.MinusValue);
            GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache("Name", ref this.objName), Color.gray);
            GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache("Price", ref this.objPrice), Color.gray);
            GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache( "Slash", ref this.objSlash ), Color.gray);
            GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache("Possession_Max", ref this.objPossessionMax), Color.gray);
            SetButtonDisableOnly();
        }

        //33404 HUD if player credit (money) is too low, indicate item cost text negative 
        if (this.isBuy == true && GameData.Instance.selfData.nCredit < price)
        {
            // A credit shortage is checked separately and can apply together with the stack limit.
            // The price turns MinusValue, and the count, name, slash and maximum turn gray.
            GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache( "Price", ref this.objPrice ), GameColor.MinusValue);
            GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache( "Possession_Param", ref this.objPossessionParam ), Color.gray);
            GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache("Name", ref this.objName), Color.gray);
            GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache( "Slash", ref this.objSlash ), Color.gray);
            GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache("Possession_Max", ref this.objPossessionMax), Color.gray);
            SetButtonDisableOnly();
        }

    }

    /// <summary>
    /// 長押し処理
    /// </summary>
    /// <param name="p"></param>
    protected override void OnMouseEvent_LongTouch( MouseManager_EventParam p )
    {
        // パッケージの中身を表示
        KTUIRoot.ItemStatusList( this.parent.consumablesList.ToArray(), this.itemData, this.isHave, this.parent != null ? this.parent.gameObject : null );
    }
}

/// <summary>
/// 課金アイテム
/// </summary>
public class ShopSelectBillingItem : KTUIListButton
{
    /// <summary>定義データ</summary>
    public ConstShopItemData itemData;

    /// <summary>親</summary>
    public ShopSelectMain parent;
    /// <summary>
    /// Cached children filled by ref. objIcon is a component, resolved from the "Icon" child below
    /// when it is not assigned.
    /// </summary>
    public GameObject objName;
    public GameObject objExplain;
    public ItemIcon objIcon;
    public GameObject objPrice;

    /// <summary>
    /// 開始処理
    /// </summary>
    protected override void OnStart()
    {
        // 基底Start
        base.OnStart();
        // 見た目をリフレッシュ
        this.Refresh();
    }

    /// <summary>
    /// 毎フレーム処理
    /// </summary>
    protected override void OnUpdate()
    {
        // 基底Update
        base.OnUpdate();
    }

    /// <summary>
    /// 見た目リフレッシュ
    /// </summary>
    public void Refresh()
    {
        // 操作可能にしておく
        this.enable = true;

        // 名前更新
        ( gameObject.FindFromNameInChildWithCache( "Name", ref this.objName ) ).ChangeText( this.itemData.name );

        // 説明テキスト
        if( this.itemData.nKind == 4 )
        {
            (gameObject.FindFromNameInChildWithCache("Explain", ref this.objExplain)).ChangeText(this.itemData.strExplain);
        }
        else if( this.itemData.nKind == 5 )
        {
            // Kinds 5, 6, 10 and 11 map to cost-expansion slots 0, 1, 2 and 3. While the matching
            // slot is active, the explanation shows its expiry time followed by a localized
            // suffix. Otherwise the explanation is hidden.
            if (GameData.Instance.selfData.IsCostExpand(0))
            {
                // The text is the expiry of slot 0 passed through ToJPTimeString, then the
                // localized suffix.
                string strYukoLimit = OtherExtension.ToJPTimeString(GameData.Instance.selfData.arCostLimitExpire[0]) + "まで有効".Localize();
                gameObject.FindFromNameInChildWithCache("Explain", ref this.objExplain).SetActive(true);
                (gameObject.FindFromNameInChildWithCache("Explain", ref this.objExplain)).ChangeText(strYukoLimit);
            }else gameObject.FindFromNameInChildWithCache("Explain", ref this.objExplain).SetActive(false);

        }
        else if( this.itemData.nKind == 6 )
        {
            // Same pattern for kind 6 using slot 1.
            if (GameData.Instance.selfData.IsCostExpand(1))
            {
                string strYukoLimit = OtherExtension.ToJPTimeString(GameData.Instance.selfData.arCostLimitExpire[1]) + "まで有効".Localize();
                gameObject.FindFromNameInChildWithCache("Explain", ref this.objExplain).SetActive(true);
                (gameObject.FindFromNameInChildWithCache("Explain", ref this.objExplain)).ChangeText(strYukoLimit);
            }else gameObject.FindFromNameInChildWithCache("Explain", ref this.objExplain).SetActive(false);

        }
        else if( this.itemData.nKind == 10 ) {
            // Same pattern for kind 10 using slot 2.
            if( GameData.Instance.selfData.IsCostExpand(2) ) {
                string strYukoLimit = GameData.Instance.selfData.arCostLimitExpire[2].ToJPTimeString() + "まで有効".Localize();
                gameObject.FindFromNameInChildWithCache("Explain", ref this.objExplain).SetActive(true);
                (gameObject.FindFromNameInChildWithCache("Explain", ref this.objExplain)).ChangeText(strYukoLimit);
            }else gameObject.FindFromNameInChildWithCache("Explain", ref this.objExplain).SetActive(false);

        }
        else if( this.itemData.nKind == 11 ) {
            // Same pattern for kind 11 using slot 3.
            if( GameData.Instance.selfData.IsCostExpand(3) ) {
                string strYukoLimit = GameData.Instance.selfData.arCostLimitExpire[3].ToJPTimeString() + "まで有効".Localize();
                gameObject.FindFromNameInChildWithCache("Explain", ref this.objExplain).SetActive(true);
                (gameObject.FindFromNameInChildWithCache("Explain", ref this.objExplain)).ChangeText(strYukoLimit);
            }else gameObject.FindFromNameInChildWithCache("Explain", ref this.objExplain).SetActive(false);

        }
        else if(this.itemData.nKind == 7 || this.itemData.nKind == 8 || this.itemData.nKind == 9){
            // Kinds 7, 8 and 9 map to sponsor slots 0, 1 and 2. For example, kind 8 gives slot 1,
            // and its expiry is shown only while IsSponsorExpand(1) holds.
            int nsIdx = this.itemData.nKind - 7;
            if( GameData.Instance.selfData.IsSponsorExpand(nsIdx) )
            {
                string strYukoLimit = GameData.Instance.selfData.arSponsorLimitExpire[nsIdx].ToJPTimeString() + "まで有効".Localize();
                gameObject.FindFromNameInChildWithCache("Explain", ref this.objExplain).SetActive(true);
                (gameObject.FindFromNameInChildWithCache("Explain", ref this.objExplain)).ChangeText(strYukoLimit);
            }
            else gameObject.FindFromNameInChildWithCache("Explain", ref this.objExplain).SetActive(false);
        }
        //常に隠しとく . 課金GUI全て
        else
        {
            // Every other kind except 4 hides the explanation. Kind 4 shows strExplain as it is.
            gameObject.FindFromNameInChildWithCache("Explain", ref this.objExplain).SetActive(false);
        }

        // 価格更新
        int price = this.itemData.nPrice;
        (gameObject.FindFromNameInChildWithCache( "Price", ref this.objPrice )).ChangeText( price.ToString( "N0" ) );

        // Unity's bool conversion finds a missing reference, and the icon component is then taken
        // from the "Icon" child.
        if (!this.objIcon)
            this.objIcon = (gameObject.FindFromNameInChild( "Icon" )).GetComponent<ItemIcon>();

        // The kind selects a fixed icon id. The cost-expansion kinds share one id, and the sponsor
        // kinds share another.
        int i = this.itemData.nKind;
        // アイコンを表示
        switch( i )
        {
            case 1: this.objIcon.iconID = 100; break;
            case 2: this.objIcon.iconID = 101; break;
            // gacha icon
            case 5:
            case 6:
            case 10:
            case 11:
                this.objIcon.iconID = 126;
                break;
            // sponsor
            case 7:
            case 8:
            case 9:
                this.objIcon.iconID = 180;
                break;
            // generic non capsule items
            default:
                // Other kinds use 99 unless the data is a ShopItemPackData with a positive
                // nIconID, in which case that id is used.
                int pkg_icon = 99;
                if (this.itemData is ShopItemPackData && (this.itemData as ShopItemPackData).nIconID > 0)
                    pkg_icon = (this.itemData as ShopItemPackData).nIconID;
                this.objIcon.iconID = pkg_icon;
                break;
        }

        // 購入上限系は有効化
        SetEnable();
        // プレイヤーの最大所持数に到達しているなら無効化
        if( this.itemData.nKind == 1 && GameData.Instance.selfData.nPlayerLimit >= GameDefine.MAX_PLAYER )
        {
            // SetEnable above has just reset the colours to normal. A player-slot item at the cap
            // is grayed and its button disabled.
            SetDisable( 1, true );
        }
        // アイテム所持数の最大に到達しているなら無効化
        if( this.itemData.nKind == 2 && GameData.Instance.selfData.nItemLimit >= GameDefine.MAX_EQUIP_ITEM )
        {
            // An item-slot item at the equip cap is grayed and disabled in the same way.
            SetDisable( 1, true );
        }
        // 課金消費アイテム有効のなら無効化
        if( this.itemData.nKind == 5 && GameData.Instance.selfData.IsCostExpand(0) ) SetDisable( 1, false );
        // An active expansion only grays the price. SetDisable is passed false, so the button
        // stays usable.
        if( this.itemData.nKind == 6 && GameData.Instance.selfData.IsCostExpand(1) ) SetDisable( 1, false );
        if( this.itemData.nKind == 10 && GameData.Instance.selfData.IsCostExpand(2) ) SetDisable( 1, false );
        if( this.itemData.nKind == 11 && GameData.Instance.selfData.IsCostExpand(3) ) SetDisable( 1, false );
        // 応援回数増加課金アイテム有効のなら無効化
        if(this.itemData.nKind == 7 || this.itemData.nKind == 8 || this.itemData.nKind == 9)
        {
            // Each sponsor kind is checked against its own slot through IsSponsorExpandBuyOK. A
            // failed check grays the price and leaves the button enabled.
            int nsIdx = this.itemData.nKind - 7;
            // 応援倍数増加中は、ガチャ（応援回数増加）の可否は有効のまま。..間違いじゃない
            if (!GameData.Instance.selfData.IsSponsorExpandBuyOK(nsIdx))
                SetDisable(1, false);
        }

        // 石の所持数足りなければ価格テキストを赤に
        if( GameData.Instance.selfData.nStone < itemData.nPrice )
        {
            // This runs after all the disabling steps, so a stone shortage turns the price
            // MinusValue even where SetDisable had grayed it. For example, 50 stones against a
            // price of 80 gives a red price.
            GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache( "Price", ref this.objPrice ), GameColor.MinusValue);
        }
    }

    /// <summary>
    /// 購入不可視化
    /// </summary>
    /// <param name="nType">0なら価格を赤、それ以外は灰色</param>
    /// <param name="isDisableButton">ボタンも無効化するかどうか</param>
    public void SetDisable( int nType, bool isDisableButton )
    {
        // With isDisableButton, the name and explanation turn gray and the button is disabled.
        // Without it, only the price colour changes below.
        if(isDisableButton == true)
        {
            GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache( "Name", ref this.objName ), Color.gray);
            GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache("Explain", ref this.objExplain), Color.gray);
            SetButtonDisableOnly();
        }

        // nType 0 marks the price in MinusValue. Any other value grays it. Refresh always passes
        // 1.
        if( nType == 0 )
        {
            GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache( "Price", ref this.objPrice ), GameColor.MinusValue);
        }
        else
        {
            GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache( "Price", ref this.objPrice ), Color.gray);
        }
    }

    /// <summary>
    /// 購入可能化
    /// </summary>
    public void SetEnable()
    {
        // Resets the three texts to GameColor.NormalText and sets enable to true. Refresh calls
        // this before applying any disabling, so a reused row starts from the normal state.
        GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache( "Name", ref this.objName ), GameColor.NormalText );
        GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache( "Price", ref this.objPrice ), GameColor.NormalText );
        GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChildWithCache( "Explain", ref this.objExplain ), GameColor.NormalText);
        enable = true;
    }
}

/// <summary>
/// One item-pack row. Unlike the other rows, it looks up its children by name on every call instead
/// of keeping cached references.
/// </summary>
public class ShopSelectItemPackItem : KTUIListButton
{
    public GameObject objNew;


    /// <summary>定義データ</summary>
    public ShopItemPackData itemData;

    /// <summary>親</summary>
    public ShopSelectMain parent;

    /// <summary>
    /// 開始処理
    /// </summary>
    protected override void OnStart()
    {
        // 基底Start
        base.OnStart();
        // 見た目をリフレッシュ
        this.Refresh();
    }

    /// <summary>
    /// 毎フレーム処理
    /// </summary>
    protected override void OnUpdate()
    {
        // 基底Update
        base.OnUpdate();
    }

    /// <summary>
    /// 見た目リフレッシュ
    /// </summary>
    public void Refresh()
    {
        // 操作可能にしておく
        this.enable = true;

        // 名前更新
        GameObjectExtension.ChangeText(gameObject.FindFromNameInChild("Name"), itemData.name);

        // 説明更新
        GameObjectExtension.ChangeText(gameObject.FindFromNameInChild("Explain"), itemData.strExplain);

        // 日付更新
        string strDate = itemData.dateSellEnd.ToDateString();
        // Date and time come from dateSellEnd. The check below measures the time left until
        // dEndDate.Actual, taken from the local clock.
        string strTime = itemData.dateSellEnd.ToTimeString();

        TimeSpan ts = itemData.dEndDate.Actual - DateTime.Now;
        // The end date is written only when the remaining days, rounded up, are 365 or fewer. For
        // example, 0.2 days left rounds to 1 and is shown, while 400 days leaves the Date text
        // unchanged.
        if ( Math.Ceiling( ts.TotalDays ) <= 365 )
        {
            string strText = "販売終了".Localize() + ":" + strDate + " " + strTime;
            GameObjectExtension.ChangeText(gameObject.FindFromNameInChild("Date"), strText);
        }

        // 購入可能数更新
        bool bBuyLimitReach = false;

        // 購入可能数
        int nBuyCount = itemData.nBuyCount;

        // 購入可能数制限あり
        if( itemData.nBuyLimit != 0 )
        {
            // A nonzero limit is treated as reached once the purchase count equals or passes it.
            // For example, 3 bought with a limit of 3 is reached and shows "3/3". A limit of 0
            // clears the text.
            int nBuyLimit = itemData.nBuyLimit;
            if( nBuyCount >= nBuyLimit ) bBuyLimitReach = true;

            string strText2 = "購入回数".Localize() + ":" + nBuyCount.ToString() + "/" + nBuyLimit.ToString();
            GameObjectExtension.ChangeText(gameObject.FindFromNameInChild("BuyLimit2"), strText2);
        }
        else GameObjectExtension.ChangeText(gameObject.FindFromNameInChild("BuyLimit2"), string.Empty);

        // ランク制限
        if( itemData.nRankLimit > 0 )
        {
            // A positive rank limit writes and activates the RankLimit text. Zero leaves that
            // object as it is.
            string strText3 = "Rank".Localize() + itemData.nRankLimit.ToString() + "まで購入可能！".Localize();
            GameObjectExtension.ChangeText(gameObject.FindFromNameInChild("RankLimit"), strText3);
            gameObject.FindFromNameInChild("RankLimit").SetActive(true);
        }

        // 価格更新
        int nPrice = 1000;

        // The initial price applies only before the first purchase and only when it differs from
        // nPrice. For example, 0 bought with nPrice 300 and nInitalPrice 100 shows 100. After one
        // purchase it shows 300.
        bool bInitialPrice = false;
        if( nBuyCount == 0 ) bInitialPrice = true;

        int nPrice1 = itemData.nPrice;
        int nPrice2 = itemData.nInitalPrice;
        if( bInitialPrice == true && nPrice1 != nPrice2 ) nPrice = nPrice2;
        else nPrice = itemData.nPrice;

        // 價格更新
        GameObjectExtension.ChangeText(gameObject.FindFromNameInChild("Price"), nPrice.ToString("N0"));

        // アイコンID を調べる
        int nIconID = 99;
        // Icon id 99 is used unless the pack defines a positive nIconID.
        if( itemData.nIconID > 0 ) nIconID = itemData.nIconID;

        gameObject.FindFromNameInChild("Icon").GetComponent<ItemIcon>().iconID = nIconID;

        // 購入可能数に到達していたらグレーアウト
        if( bBuyLimitReach == true )
        {
            // A pack at its purchase limit is grayed and disabled. The first argument tells
            // SetDisable whether the stone count is below the shown price, so it can also mark the
            // price red.
            SetDisable( ( GameData.Instance.selfData.nStone < nPrice ), bBuyLimitReach );
        }
        else
        {
            // A pack under its limit is reset to normal colours, and only a stone shortage marks
            // the price in MinusValue.
            SetEnable();
            // 石の所持数足りなければ価格テキストを赤に
            if( GameData.Instance.selfData.nStone < nPrice )
            {
                GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChild("Price"), GameColor.MinusValue);
            }
        }
    }

    /// <summary>
    /// 購入不可視化
    /// </summary>
    /// <param name="bStone">石が足りないかどうか</param>
    /// <param name="bBuyLimit">購入可能数に到達しているかどうか</param>
    public void SetDisable( bool bStone, bool bBuyLimit )
    {
        // Every text is grayed first, so the MinusValue marks below stay visible.
        GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChild("Name"), Color.gray);
        GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChild("Explain"), Color.gray);
        GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChild("Date"), Color.gray);
        GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChild("BuyLimit1"), Color.gray);
        GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChild("BuyLimit2"), Color.gray);
        GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChild("NormalPrice1"), Color.gray);
        GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChild("NormalPrice2"), Color.gray);
        GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChild("InitialPrice"), Color.gray);
        GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChild("Price"), Color.gray);

        // A stone shortage overrides the gray price with MinusValue.
        if( bStone == true )
        {
            GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChild("Price"), GameColor.MinusValue);
        }

        // A reached purchase limit marks the purchase-count text in MinusValue.
        if( bBuyLimit == true )
        {
            GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChild("BuyLimit2"), GameColor.MinusValue);
        }

        GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChild("RankLimit"), Color.gray);
        // The button is disabled after the colours are set. The row itself stays visible.
        SetButtonDisableOnly();
    }

    /// <summary>
    /// 購入可能化
    /// </summary>
    public void SetEnable()
    {
        // Resets every text of the row, RankLimit included, to GameColor.NormalText and sets
        // enable to true, undoing what SetDisable changed for a reused row.
        GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChild("Name"), GameColor.NormalText );
        GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChild("Explain"), GameColor.NormalText);
        GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChild("Date"), GameColor.NormalText);
        GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChild("BuyLimit1"), GameColor.NormalText);
        GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChild("BuyLimit2"), GameColor.NormalText);
        GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChild("NormalPrice1"), GameColor.NormalText);
        GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChild("NormalPrice2"), GameColor.NormalText);
        GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChild("InitialPrice"), GameColor.NormalText);
        GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChild("Price"), GameColor.NormalText);
        GameObjectExtension.SetObjectColor(gameObject.FindFromNameInChild("RankLimit"), GameColor.NormalText);
        enable = true;
    }
}
