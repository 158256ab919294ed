/*
 * Drives a shop detail panel that shows one weapon, one sengoku equipment item or one consumable,
 * labelled for buying or selling, and reports the player's choice to objParent through
 * SendMessage. The caller sets mode, isBuy and either modeParam_Item or the matching data field
 * before OnStart runs Refresh once; a later change only shows after another Refresh call. For
 * consumables the panel also keeps a quantity, which RefreshNum clamps against stack room, credit
 * or stock and uses to rebuild the total price. OnUpdate counts down a swipe lock, steps the
 * quantity while a hold flag is set, and slides the PartsRoot child toward a target x, destroying
 * the panel when that target is not zero.
 */
using UnityEngine;

public class ShopDetail : ExMonoBehaviour
{
    /// <summary>
    /// Refresh has no case for None, so in that mode only the Decide label is updated and every
    /// section keeps its current visibility.
    /// </summary>
    public enum Mode
    {
        None,
        Weapon,
        SengokuEquip,
        Consumables
    }

    // 選択位置はこのScript上では持たない、インスタンス化時に一緒に渡してもらう
    [SerializeField, ReadOnly] public EquipItemData modeParam_Item = null;
    /// <summary>
    /// Refresh overwrites weaponData and sengokuEquipData from modeParam_Item when that item is
    /// set, so these fields only need to be filled by hand when no owned instance is given.
    /// </summary>
    [SerializeField, ReadOnly] public ConstWeaponData weaponData;
    [SerializeField, ReadOnly] public ConstSengokuEquipData sengokuEquipData;
    [SerializeField, ReadOnly] public ConstConsumablesData consumablesData;

    /// <summary>
    /// Chooses the buy or sell label, which price getter is used and which quantity limits
    /// RefreshNum applies.
    /// </summary>
    public bool isBuy
    {
        get;
        set;
    }
    public Mode mode
    {
        get;
        set;
    }

    /// <summary>
    /// Receives the ConfirmBuy, ConfirmSell and OnDetailSideSwipe messages; OnSideSwipe does
    /// nothing while it is null.
    /// </summary>
    public GameObject objParent;
    public GameObject objInfoWindow;
    public GameObject objWeapon;
    public GameObject objSWeapon;
    public GameObject objItemExp;
    public GameObject objNumberInput;

    public GameObject objDecide;

    //武器
    // 全項目格納親オブジェクト
    public GameObject objPartsRoot;
    // アニメ無用、スプライトレンダラで直接部分
    public GameObject objWeaponIcon;
    /// <summary>
    /// Per-slot lookup caches for the four job icons and their "_ng" twins, indexed 0 to 3 by the
    /// loops in Refresh.
    /// </summary>
    public GameObject[] objJobIcons = null;
    public GameObject[] objJobIconNG = null;
    public GameObject objExplain;
    public GameObject objPriceRef;
    public GameObject objPosPriceWeapon;

    //戦国装備
    public GameObject[] objSJobIcons = null;
    public GameObject[] objSJobIconNG = null;
    public GameObject objSWeaponIcon;
    public GameObject objSParamLv;
    public GameObject objSExplain;

    //消耗品
    public ItemIcon objItemIcon;
    public GameObject objIExplain;
    public GameObject objParamPrice;

    // いろいろ
    public GameObject objName;
    public GameObject objWParamAtkSpd;
    public GameObject objWParamAtk;
    public GameObject objWParamSpd;
    public GameObject objWParamCri;
    public GameObject objWParamMaxLv;
    public GameObject objWParamLv;
    public GameObject objSParamHP;
    public GameObject objSParamAtk;
    public GameObject objSParamSpd;
    public GameObject objSParamMaxLv;
    public GameObject objCountParam;
    public GameObject objNumParam;
    public GameObject objPosPriceConsumables;

    //数量計算
    public KTUIButton buttonPlus;
    public KTUIButton buttonMinus;
    public KTUIButton buttonMax;
    public KTUIButton buttonMin;
    /// <summary>
    /// Quantity for consumables; Refresh resets it to 1 and RefreshNum may lower it to 0 when
    /// nothing can be bought or sold.
    /// </summary>
    int nSelectedNum = 1;
    /// <summary>
    /// Owned count of the shown consumable, read in the Consumables branch of Refresh; RefreshNum
    /// relies on it being current.
    /// </summary>
    int nStock;
    /// <summary>
    /// Hold-repeat flags; OnUpdate steps the quantity while one is true, and RefreshCounter clears
    /// both.
    /// </summary>
    bool bIncrease = false;
    bool bDecrease = false;
    /// <summary>
    /// fTimeCount is shared by both directions and fRatio is the current repeat interval, starting
    /// at 0.5 and shrinking toward SPEED_LIMIT.
    /// </summary>
    float fTimeCount = 0.0f;
    float fRatio = 0.5f;
    const float SPEED_LIMIT = 0.1f;
    public enum MoveState
    {
        None,
        Right,
        Left
    }
    /// <summary>
    /// Slide state set by SetMoveDestination; SlideUpdate moves PartsRoot only while this is not
    /// None.
    /// </summary>
    MoveState swipeDir = MoveState.None;
    /// <summary>
    /// Target local x of PartsRoot; reaching a nonzero target destroys the whole panel.
    /// </summary>
    float destX;

    /// <summary>
    /// Time left during which OnSideSwipe ignores swipes; OnPushButtonImmediate sets it to 0.7 and
    /// OnUpdate counts it down.
    /// </summary>
    float slideLock = 0.0f;

    protected override void OnStart()
    {
        base.OnStart();

        // The loops in Refresh pass objJobIcons[i] and the other arrays by ref for i 0 to 3, so an
        // empty array gets four null slots to avoid an index error.
        if(objJobIcons.Length == 0)
        {objJobIcons = new GameObject[4];}
        if(objJobIconNG.Length == 0)
        {objJobIconNG = new GameObject[4];}
        if(objSJobIcons.Length == 0)
        {objSJobIcons = new GameObject[4];}
        if(objSJobIconNG.Length == 0)
        {objSJobIconNG = new GameObject[4];}

        // The InfoWindow object gets a SideSwiperAttachment pointing back at this script.
        GameObject obj = gameObject.FindFromNameInChildWithCache( "InfoWindow", ref objInfoWindow );
        SideSwiperAttachment windowChecker = obj.AddComponent<SideSwiperAttachment>();
        windowChecker.parentScript = this;//親を登録
        buttonPlus.gameObject.RemovePushAnime();
        buttonMinus.gameObject.RemovePushAnime();
        if (buttonMin != null)
            buttonMin.gameObject.RemovePushAnime();
        if (buttonMax != null)
            buttonMax.gameObject.RemovePushAnime();

        // First and only automatic draw; mode, isBuy and the item data must already be set before
        // OnStart.
        Refresh();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // Counts down on GameMath.DeltaTime, while the hold repeat below counts on Time.deltaTime.
        if (slideLock > 0.0f)
        {
            slideLock -= GameMath.DeltaTime();
        }

        // Each step shortens the interval by 0.05 down to SPEED_LIMIT: steps come after 0.5, 0.45,
        // 0.4 and so on, reaching 0.1 after eight steps and staying there.
        if (bIncrease)
        {
            fTimeCount += Time.deltaTime;

            if (fTimeCount >= fRatio)
            {
                nSelectedNum++;
                fTimeCount = 0.0f;
                // RefreshNum after each step clamps the quantity, so holding past a limit keeps it
                // at that limit.
                fRatio -= 0.05f;
                if (fRatio <= SPEED_LIMIT)
                {
                    fRatio = SPEED_LIMIT;
                }
                RefreshNum();
            }
        }

        if (bDecrease)
        {
            fTimeCount += Time.deltaTime;

            if (fTimeCount >= fRatio)
            {
                nSelectedNum--;
                fTimeCount = 0.0f;
                fRatio -= 0.05f;
                if (fRatio <= SPEED_LIMIT)
                {
                    fRatio = SPEED_LIMIT;
                }
                RefreshNum();
            }
        }

        // Runs last because SlideUpdate may destroy this object.
        SlideUpdate();
    }

    /// <summary>
    /// 左右にずらす処理
    /// </summary>
    void SlideUpdate()
    {
        if(swipeDir != MoveState.None)
        {
            // PartsRoot moves 50 units per GameMath.DeltaTime tick unit and is clamped onto destX,
            // which ends the slide in the same frame it is reached.
            var part = GameObjectExtension.FindFromNameInChildWithCache(gameObject, "PartsRoot", ref objPartsRoot);
            float nextPos = 0;
            switch (swipeDir)
            {
                case MoveState.Right:
                    // Example: at x 0 with destX 20 and a delta of 0.1, x becomes 5; once x would
                    // pass 20 it is set to 20 and swipeDir becomes None.
                    nextPos = part.transform.localPosition.x + (GameMath.DeltaTime() * 50);
                    if (nextPos >= destX)
                    {
                        nextPos = destX;
                        swipeDir = MoveState.None;
                    }

                    part.transform.localPosition = new Vector3(nextPos, part.transform.localPosition.y, part.transform.localPosition.z);

                    break;
                case MoveState.Left:
                    nextPos = part.transform.localPosition.x - (GameMath.DeltaTime() * 50);
                    if (nextPos <= destX)
                    {
                        nextPos = destX;
                        swipeDir = MoveState.None;
                    }

                    part.transform.localPosition = new Vector3(nextPos, part.transform.localPosition.y, part.transform.localPosition.z);

                    break;
            }
            // Sliding to 0 settles the panel in view, while sliding to any other x takes it off
            // screen and removes it at once.
            if((swipeDir == MoveState.None) && (destX != 0))
            {
                DestroyImmediate(gameObject);
            }
        }
    }

    public void Refresh()
    {
        GameObject objWeapon = gameObject.FindFromNameInChildWithCache( "Weapon", ref this.objWeapon );
        GameObject objSWeapon = gameObject.FindFromNameInChildWithCache( "SWeapon", ref this.objSWeapon );
        GameObject objItemExp = gameObject.FindFromNameInChildWithCache( "ItemExp", ref this.objItemExp );
        GameObject objNumInput = gameObject.FindFromNameInChildWithCache( "NumberInput", ref this.objNumberInput );

        // Every redraw starts the quantity again at 1, before RefreshNum clamps it in the
        // Consumables case.
        nSelectedNum = 1;

        if( isBuy )
        {
            gameObject.FindFromNameInChildWithCache( "Decide", ref this.objDecide )
                        .FindTextObject().ChangeText( "購入".Localize() );
        }
        else
        {
            gameObject.FindFromNameInChildWithCache( "Decide", ref this.objDecide )
                        .FindTextObject().ChangeText( "売却".Localize() );
        }

        // Each case shows one of the Weapon, SWeapon or ItemExp sections and hides the others;
        // NumberInput is shown only for consumables.
        switch( mode )
        {
            case Mode.Weapon:
            {
                EquipItemData.Weapon instWeapon = null;
                // With an owned instance, weaponData becomes that instance's base data, so the
                // stats below are shown as the instance's values compared with that base.
                if(modeParam_Item != null)
                {
                    instWeapon = modeParam_Item as EquipItemData.Weapon;
                    weaponData = instWeapon.weapon;
                }
                objNumInput.SetActive( false );
                objSWeapon.SetActive( false );
                objItemExp.SetActive( false );
                objWeapon.SetActive( true );

                GameObject objWeaponIcon = objWeapon.FindFromNameInChildWithCache( "WeaponIcon", ref this.objWeaponIcon );
                ItemIcon itemIcon = objWeaponIcon.GetComponent< ItemIcon >();
                itemIcon.iconID = weaponData.nIcon;
                itemIcon.isLarge = true;

                SetParam( "Name", weaponData.name, ref this.objName );

                GameObject objJobIcon;
                // Bit i of uEnableJob decides whether JobIcon(i+1) or its "_ng" version is shown;
                // for example uEnableJob 5 (binary 0101) shows JobIcon1 and JobIcon3 and the "_ng"
                // icons for slots 2 and 4.
                for( int i = 0; i < 4; i++ )
                {
                    objJobIcon = objWeapon.FindFromNameInChildWithCache( string.Concat( "JobIcon", i + 1 ), ref this.objJobIcons[ i ] );
                    objJobIcon.GetComponent< Renderer >().enabled = true;
                    if( ( weaponData.uEnableJob & ( 1 << i ) ) == 0 )
                    {
                        objJobIcon.SetActive( false );
                        objWeapon.FindFromNameInChildWithCache( string.Concat( "JobIcon", i + 1, "_ng" ), ref this.objJobIconNG[ i ] )
                            .SetActive( true );
                    }
                    else
                    {
                        objJobIcon.SetActive( true );
                        objWeapon.FindFromNameInChildWithCache( string.Concat( "JobIcon", i + 1, "_ng" ), ref this.objJobIconNG[ i ] )
                            .SetActive( false );
                    }
                }
                if(instWeapon != null)
                {
                    SetParam( "WParam_AtkSpd", instWeapon.GetWaitDisplay(), ref objWParamAtkSpd );
                    // A lower wait is shown as an improvement: wait below nWait gives PlusValue,
                    // above gives MinusValue, equal gives NormalText.
                    SetColor( "WParam_AtkSpd", instWeapon.GetWait() >= weaponData.nWait ? 
                                                instWeapon.GetWait() <= weaponData.nWait ? GameColor.NormalText : GameColor.MinusValue
                                            : GameColor.PlusValue, ref objWParamAtkSpd );

                    SetParam( "WParam_Atk", instWeapon.GetAttack(), ref objWParamAtk );
                    // Attack and speed are compared the other way round: base attack 100 with
                    // instance 120 gives PlusValue, 80 gives MinusValue, 100 gives NormalText.
                    SetColor( "WParam_Atk", instWeapon.GetAttack() <= weaponData.nAttack ? 
                                                instWeapon.GetAttack() >= weaponData.nAttack ? GameColor.NormalText : GameColor.MinusValue
                                            : GameColor.PlusValue, ref objWParamAtk );

                    SetParam( "WParam_Spd", instWeapon.GetSpeed(), ref objWParamSpd );
                    SetColor( "WParam_Spd", instWeapon.GetSpeed() <= weaponData.nChangeSpeed ?
                                                instWeapon.GetSpeed() >= weaponData.nChangeSpeed ? GameColor.NormalText : GameColor.MinusValue
                                            : GameColor.PlusValue, ref objWParamSpd );

                    SetParam( "WParam_Cri", string.Format("+{0}%".Localize(), instWeapon.GetCritical()), ref objWParamCri );
                    SetColor( "WParam_Cri", instWeapon.GetCritical() <= 0 ? GameColor.NormalText : GameColor.PlusValue, ref objWParamCri );

                    SetParam( "WParam_CustomMax", string.Format("改造上限 {0}".Localize(), instWeapon.nCustomizeLimit), ref objWParamMaxLv );
                    SetColor( "WParam_CustomMax", instWeapon.nCustomizeLimit <= instWeapon.weapon.nCustomizeLimit ? GameColor.NormalText : GameColor.PlusValue, ref objWParamMaxLv );

                    // The +N label appears only when the instance has been customised at least
                    // once; otherwise it is cleared.
                    if(instWeapon.nCustomizeCount > 0)
                    { SetParam( "WParam_Lv", string.Format( "+{0}", instWeapon.nCustomizeCount), ref objWParamLv ); }
                    else
                    {SetParam( "WParam_Lv", string.Empty, ref objWParamLv );}
                }
                else
                {
                    // Without an instance, base data is shown in normal colour with no level
                    // label.
                    SetParam( "WParam_AtkSpd", weaponData.GetWaitDisplay(), ref objWParamAtkSpd );
                    SetColor( "WParam_AtkSpd", GameColor.NormalText, ref objWParamAtkSpd );

                    SetParam( "WParam_Atk", weaponData.nAttack, ref objWParamAtk );
                    SetColor( "WParam_Atk", GameColor.NormalText, ref objWParamAtk );

                    SetParam( "WParam_Spd", weaponData.nChangeSpeed, ref objWParamSpd );
                    SetColor( "WParam_Spd", GameColor.NormalText, ref objWParamSpd );

                    SetParam( "WParam_Cri", "+0%", ref objWParamCri );
                    SetColor( "WParam_Cri", GameColor.NormalText, ref objWParamCri );

                    SetParam( "WParam_CustomMax", string.Format("改造上限 {0}".Localize(), weaponData.nCustomizeLimit), ref objWParamMaxLv );
                    SetColor( "WParam_CustomMax", GameColor.NormalText, ref objWParamMaxLv );

                    SetParam( "WParam_Lv", string.Empty, ref objWParamLv );
                }
                objWeapon.FindFromNameInChildWithCache( "Explain", ref this.objExplain ).ChangeText( weaponData.explain );

                string value;
                if( isBuy )
                {
                    var price = weaponData.GetBuyPrice();
                    value = price.ToString( "N0" );
                }
                else
                {
                    var price = weaponData.GetSellPrice();
                    value = price.ToString( "N0" );
                }
                SetParam( "Param_Price", value, ref this.objParamPrice );

                var objPriceRef = gameObject.FindFromNameInChildWithCache( "Price", ref this.objPriceRef );
                // The shared Price object is moved onto the layout marker for equipment, when that
                // marker exists.
                var objPriceWeapon = gameObject.FindFromNameInChildWithCache( "posPriceWeapon", ref this.objPosPriceWeapon);
                if(objPriceWeapon != null)
                {
                    objPriceRef.transform.localPosition = objPriceWeapon.transform.localPosition;
                }
                break;
            }
            case Mode.SengokuEquip:
            {
                EquipItemData.SengokuEquip instSeng = null;
                if (modeParam_Item != null)
                {
                    instSeng = modeParam_Item as EquipItemData.SengokuEquip;
                    // A modeParam_Item of another type leaves the panel as it was, with no section
                    // switched.
                    if(instSeng == null) { return; }
                    sengokuEquipData = instSeng.sengokuEquip;
                }
                objNumInput.SetActive( false );
                objItemExp.SetActive( false );
                objWeapon.SetActive( false );
                objSWeapon.SetActive( true );

                GameObject objWeaponIcon = objSWeapon.FindFromNameInChildWithCache( "WeaponIcon", ref this.objSWeaponIcon );
                ItemIcon itemIcon = objWeaponIcon.GetComponent< ItemIcon >();
                itemIcon.iconID = sengokuEquipData.nIcon;
                itemIcon.isLarge = true;

                SetParam( "Name", sengokuEquipData.name, ref this.objName );

                GameObject objJobIcon;
                for( int i = 0; i < 4; i++ )
                {
                    objJobIcon = objSWeapon.FindFromNameInChildWithCache( string.Concat( "JobIcon", i + 1 ), ref this.objSJobIcons[ i ] );
                    objJobIcon.GetComponent< Renderer >().enabled = true;
                    if( ( sengokuEquipData.uEnableJob & ( 1 << i ) ) == 0 )
                    {
                        objJobIcon.SetActive( false );
                        objSWeapon.FindFromNameInChildWithCache( string.Concat( "JobIcon", i + 1, "_ng" ), ref this.objSJobIconNG[ i ] )
                            .SetActive( true );
                    }
                    else
                    {
                        objJobIcon.SetActive( true );
                        objSWeapon.FindFromNameInChildWithCache( string.Concat( "JobIcon", i + 1, "_ng" ), ref this.objSJobIconNG[ i ] )
                            .SetActive( false );
                    }
                }

                // Without an instance the base change values are shown; with one, the instance's
                // getters and its level supply the numbers.
                if( instSeng == null )
                {
                    string strParam;

                    strParam = string.Format( "{0}", sengokuEquipData.nChangeHP );
                    SetParam( "SParam_HP", strParam, ref this.objSParamHP );

                    strParam = string.Format( "{0}", sengokuEquipData.nChangeAttack );
                    SetParam( "SParam_Atk", strParam, ref this.objSParamAtk );

                    strParam = string.Format( "{0}", sengokuEquipData.nChangeSpeed );
                    SetParam( "SParam_Spd", strParam, ref this.objSParamSpd );

                    if(sengokuEquipData.nMaxLevel == 0)
                    {
                        SetParam( "SParam_MaxLv", "強化不可".Localize(), ref this.objSParamMaxLv);
                    }
                    else
                    {
                        strParam = string.Format( "強化上限 {0}".Localize(), sengokuEquipData.nMaxLevel );
                        SetParam( "SParam_MaxLv", strParam, ref this.objSParamMaxLv );
                    }

                    SetParam( "SParam_Lv", string.Empty, ref this.objSParamLv );
                }
                else
                {
                    string strParam;
                    strParam = string.Format( "{0}", instSeng.GetHP() );
                    SetParam( "SParam_HP", strParam, ref this.objSParamHP );

                    strParam = string.Format( "{0}", instSeng.GetAttack() );
                    SetParam( "SParam_Atk", strParam, ref this.objSParamAtk );

                    strParam = string.Format( "{0}", instSeng.GetSpeed() );
                    SetParam( "SParam_Spd", strParam, ref this.objSParamSpd );

                    if(sengokuEquipData.nMaxLevel == 0)
                    {
                        SetParam( "SParam_MaxLv", "強化不可".Localize(), ref this.objSParamMaxLv );
                    }
                    else
                    {
                        strParam = string.Format( "強化上限 {0}".Localize(), sengokuEquipData.nMaxLevel );
                        SetParam( "SParam_MaxLv", strParam, ref this.objSParamMaxLv );
                    }

                    if(instSeng.nLevel > 0)
                    {
                        SetParam( "SParam_Lv", string.Format( "+{0}", instSeng.nLevel ), ref this.objSParamLv );
                    }
                    else
                    {
                        SetParam( "SParam_Lv", string.Empty, ref this.objSParamLv );
                    }
                }
                // Items whose nMaxLevel is 0 cannot be upgraded, so the level label is hidden
                // whatever branch filled it.
                if (sengokuEquipData.nMaxLevel == 0)
                {
                    objSWeapon.FindFromNameInChildWithCache( "SParam_Lv", ref this.objSParamLv ).SetActive(false);
                }

                objSWeapon.FindFromNameInChildWithCache( "Explain", ref this.objSExplain ).ChangeText( sengokuEquipData.strExplain );

                string value;
                if( isBuy )
                {
                    var price = sengokuEquipData.GetBuyPrice();
                    value = price.ToString( "N0" );
                }
                else
                {
                    var price = sengokuEquipData.GetSellPrice();
                    value = price.ToString( "N0" );
                }
                SetParam( "Param_Price", value, ref this.objParamPrice );

                var objPriceRef = gameObject.FindFromNameInChildWithCache( "Price", ref this.objPriceRef );
                var objPriceWeapon = gameObject.FindFromNameInChildWithCache( "posPriceWeapon", ref this.objPosPriceWeapon);
                if(objPriceWeapon != null)
                {
                    objPriceRef.transform.localPosition = objPriceWeapon.transform.localPosition;
                }
                break;
            }

            case Mode.Consumables:
            {
                objNumInput.SetActive( true );
                objItemExp.SetActive( true );
                objWeapon.SetActive( false );
                objSWeapon.SetActive( false );

                // The assigned icon is used when present; otherwise the ItemIcon is searched for
                // each time, as nothing stores the result.
                if(objItemIcon != null)
                {
                    objItemIcon.iconID = consumablesData.nKind;
                    objItemIcon.isLarge = true;
                }
                else
                {
                    ItemIcon itemicon = gameObject.FindFromNameInChild( "ItemIcon", int.MaxValue ).GetComponent< ItemIcon >();
                    itemicon.iconID = consumablesData.nKind;
                    itemicon.isLarge = true;
                }

                // Stock must be read before RefreshNum, which caps the quantity with it.
                nStock = GameData.Instance.consumableData.GetConsumableCount( consumablesData.id );

                SetParam( "Name", consumablesData.name, ref this.objName );
                objItemExp.FindFromNameInChildWithCache( "Explain", ref this.objIExplain ).ChangeText( consumablesData.strExplain2 );
                gameObject.FindFromNameInChildWithCache( "Param_Price", ref this.objParamPrice ).ChangeText( 
                    isBuy ? (consumablesData.GetBuyPrice()).ToString("N0") : (consumablesData.GetSellPrice()).ToString("N0"));
                // Shows owned count over stack limit, for example "3/99".
                SetParam( "Count_Param", (nStock.ToString() + "/" + consumablesData.nEnableStackNum), ref objCountParam);

                // Replaces the single-unit price written just above with the total for the clamped
                // quantity.
                RefreshNum();
                var objPriceRefC = gameObject.FindFromNameInChildWithCache( "Price", ref this.objPriceRef );
                var objPriceConsumables = gameObject.FindFromNameInChildWithCache( "posPriceConsumables", ref this.objPosPriceConsumables);
                if(objPriceConsumables != null)
                {
                    objPriceRefC.transform.localPosition = objPriceConsumables.transform.localPosition;
                }
                break;
            }
        }
    }

    public void RefreshNum()
    {
        // All buttons are enabled first and then disabled by whichever limits apply, so a button
        // disabled by an old limit comes back once that limit no longer holds.
        buttonPlus.enable = true;
        buttonMinus.enable = true;
        if (buttonMax != null)
            buttonMax.enable = true;
        if (buttonMin != null)
            buttonMin.enable = true;

        // The lower clamp runs before the upper caps, so those caps can still bring the quantity
        // down to 0 or below.
        if ( nSelectedNum <= 1 )
        {
            nSelectedNum = 1;
            buttonMinus.enable = false;
            if (buttonMin != null)
                buttonMin.enable = false;
        }

        if( isBuy )
        {
            // Reaching the stack limit exactly also disables plus. Example: limit 99, stock 95 and
            // quantity 10 give 10+95 >= 99, so the quantity becomes 4.
            if( nSelectedNum + nStock >= consumablesData.nEnableStackNum )
            {
                buttonPlus.enable = false;
                if (buttonMax != null)
                    buttonMax.enable = false;
                nSelectedNum = consumablesData.nEnableStackNum - nStock;
            }

            // Checks whether one more unit would be unaffordable. Example: price 300 and credit
            // 1000 with quantity 4 give 5*300 = 1500 > 1000, so plus is disabled and the quantity
            // becomes the quotient of 1000 by 300, which is 3.
            if( ( nSelectedNum + 1 ) * consumablesData.GetBuyPrice() > GameData.Instance.selfData.nCredit )
            {
                buttonPlus.enable = false;
                if (buttonMax != null)
                    buttonMax.enable = false;
                nSelectedNum = Mathf.FloorToInt( GameData.Instance.selfData.nCredit / consumablesData.GetBuyPrice() );
            }
        }
        else
        {
            // When selling, the quantity is capped at the owned stock; with stock 0 it becomes 0.
            if( nSelectedNum >= nStock )
            {
                nSelectedNum = nStock;
                buttonPlus.enable = false;
                if (buttonMax != null)
                    buttonMax.enable = false;
            }
        }

        // The price label always shows unit price times quantity, overwriting the unit price
        // written by Refresh.
        SetParam( "Num_Param", nSelectedNum, ref this.objNumParam );
        gameObject.FindFromNameInChildWithCache( "Param_Price", ref this.objParamPrice )
            .ChangeText( isBuy ? (consumablesData.GetBuyPrice() * nSelectedNum).ToString( "N0" ) : (consumablesData.GetSellPrice() * nSelectedNum).ToString( "N0" ) );
    }

    private void SetParam( string name, int nValue, ref GameObject objCache )
    {
        // The cached lookup is used only when the cache field is already set; the other branch
        // searches without passing the ref, so the field stays null.
        if( objCache != null )
        {
            gameObject.FindFromNameInChildWithCache( name, ref objCache )
                        .ChangeText( nValue.ToString() );
        }
        else
        {
            // Searches the whole child hierarchy without a depth limit.
            gameObject.FindFromNameInChild( name, int.MaxValue )
                        .ChangeText( nValue.ToString() );
        }
    }

    private void SetParam( string name, string value, ref GameObject objCache )
    {
        if( objCache != null )
        {
            gameObject.FindFromNameInChildWithCache( name, ref objCache )
                        .ChangeText( value );
        }
        else
        {
            gameObject.FindFromNameInChild( name, int.MaxValue )
                        .ChangeText( value );
        }
    }

    private void SetColor( string name, Color color, ref GameObject objCache )
    {
        if( objCache != null )
        {
            gameObject.FindFromNameInChildWithCache( name, ref objCache )
                        .SetObjectColor( color );
        }
        else
        {
            gameObject.FindFromNameInChild( name, int.MaxValue )
                        .SetObjectColor( color );
        }
    }

    /// <summary>
    /// These setters only change mode; Refresh must be called afterwards for the panel to show it.
    /// </summary>
    public void SetMode_Weapon()
    {
        mode = Mode.Weapon;
    }

    public void SetMode_SengokuEquip()
    {
        mode = Mode.SengokuEquip;
    }

    public void SetMode_Consumables()
    {
        mode = Mode.Consumables;
    }

    /// <summary>
    /// Stops any hold repeat and puts the repeat interval and timer back to their starting values.
    /// </summary>
    protected void RefreshCounter()
    {
        bIncrease = false;
        bDecrease = false;
        fRatio = 0.5f;
        fTimeCount = 0.0f;
    }

    public void OnPushButton( string name )
    {
        if( name == "Decide" )
        {
            if( isBuy )
            {
                // Buying 0 is not sent, which happens when RefreshNum has capped the quantity to 0
                // through credit or stack room.
                if( nSelectedNum > 0 )
                {
                    objParent.SendMessage( "ConfirmBuy", nSelectedNum );
                }
            }
            else
            {
                objParent.SendMessage( "ConfirmSell", nSelectedNum );
            }
        }
        else if( name == "Button_Plus" )
        {
            // A press while hold repeat is running stops the repeat instead of adding one more.
            if( bIncrease )
            {
                RefreshCounter();
            }
            else
            {
                nSelectedNum++;
                RefreshNum();
            }
        }
        else if( name == "Button_Minus" )
        {
            if( bDecrease )
            {
                RefreshCounter();
            }
            else
            {
                nSelectedNum--;
                RefreshNum();
            }
        }
        else if( name == "Button_Max" )
        {
            // Adds a large amount and lets RefreshNum bring it down to the stack room, credit or
            // stock cap.
            nSelectedNum += 999;
            RefreshNum();
        }
        else if( name == "Button_Min" )
        {
            nSelectedNum = 1;
            RefreshNum();
        }
    }

    public void OnPushButtonImmediate( string name )
    {
        // Any button press blocks side swipes for the next 0.7 of GameMath.DeltaTime time.
        slideLock = 0.7f;
    }

    public void OnExitButton( string name )
    {
        // Leaving a button ends any hold repeat.
        RefreshCounter();
    }

    public void Reposition(float x)
    {
        // Sets x at once with no slide and no destroy, keeping y and z.
        gameObject.FindFromNameInChildWithCache( "PartsRoot", ref this.objPartsRoot ).transform.localPosition
            = new Vector3(x,gameObject.FindFromNameInChildWithCache( "PartsRoot", ref this.objPartsRoot ).transform.localPosition.y,
                            gameObject.FindFromNameInChildWithCache( "PartsRoot", ref this.objPartsRoot ).transform.localPosition.z);
    }

    public void SetMoveDestination(float x)
    {
        destX = x;
        var posLocalX = gameObject.FindFromNameInChildWithCache( "PartsRoot", ref this.objPartsRoot ).transform.localPosition.x;
        // Picks the direction from the current x; setting the x where PartsRoot already is sets
        // None, so SlideUpdate neither moves nor destroys the panel.
        if(posLocalX > destX)
        {
            swipeDir = MoveState.Left;
        }
        else if(posLocalX < destX)
        {
            swipeDir = MoveState.Right;
        }
        else
        {
            swipeDir = MoveState.None;
        }
    }

    public void OnSideSwipe(bool isRight)
    {
        // Swipes are forwarded only when the press lock has run out, no slide is running and a
        // parent exists; the flick sound plays only when the message is sent.
        if(slideLock <= 0.0f && swipeDir == MoveState.None && objParent != null)
        {
            objParent.SendMessage("OnDetailSideSwipe", isRight, SendMessageOptions.DontRequireReceiver);
            SoundManager.Instance.PlaySE( SE_ID.Global_Flick );
        }
    }
}
