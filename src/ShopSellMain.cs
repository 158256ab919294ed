/*
 * Runs the sell screen, which also serves as the read-only item list when the next scene is
 * ItemList, for weapons, sengoku equipment and consumables. Tapping an item opens a detail panel
 * in DETAIL mode. Confirming there runs a coroutine that may ask about credit overflow, sends one
 * sell request, applies the returned game data and rebuilds the list. A persisted multi-select
 * flag swaps the single list for per-tab grid selectors, and ModeCheck keeps their visibility,
 * sort settings and sell-button target in line with that flag and the current tab. Multi-sold
 * weapons or equipment go through a confirmation dialog into SendSellMultipleEquip.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopSellMain :  ShopCreditMain
{
    /// <summary>
    /// Prefab for the confirmation dialog opened by OnSellMultiWeapon; each call instantiates a new
    /// copy of it.
    /// </summary>
    public GameObject prefabItemSelectSObject;
    /// <summary>
    /// Holds whichever dialog instance OnSellMultiWeapon created most recently and is overwritten
    /// on every call.
    /// </summary>
    public GameObject objItemSelectSYesNo;

    // マルチ選択
    public GameObject objModeChangeBtn;
    /// <summary>
    /// Visual state shown while multi-select is off; ModeCheck keeps exactly one of this and the
    /// selected variant active.
    /// </summary>
    public GameObject objModeChangeBtnNormal;
    public GameObject objModeChangeBtnSelected;

    /// <summary>
    /// The weapon and equipment grids share the WeaponSelectMain type and are told apart only by
    /// the tab they serve ("Tab_Weapon" versus "Tab_Sengoku") and the mode ModeCheck puts them in.
    /// </summary>
    public WeaponSelectMain objWeaponSelectMain;
    public WeaponSelectMain objEquipSelectMain;
    public ConsumableSelectGridMain objConsumableSelectMain;

    /// <summary>
    /// Group shown only in the sell scene while multi-select is on and the current weapon or
    /// equipment tab has at least one item; it is always hidden on the consumable tab.
    /// </summary>
    public GameObject objMultiGroup;

    /// <summary>
    /// ModeCheck retargets this button's receiver to whichever equipment grid is active, so
    /// pressing it reaches that grid rather than this object.
    /// </summary>
    public KTUIButton btnSellDecide;

    /// <summary>
    /// Reads and writes a shared client setting, so the multi-select choice survives scene changes;
    /// every assignment also saves the settings immediately.
    /// </summary>
    private bool bMultiMode {
        get {
            return ClientSettingData.Instance.bMultiWeaponList;
        }
        set {
            ClientSettingData.Instance.bMultiWeaponList = value;
            ClientSettingData.Instance.Save();
        }
    }
    
    //*************************************************
    // virtual
    
    protected override void OnAwake()
    {
        // Base initialisation runs first so the title set below replaces the base class's title
        // rather than being overwritten by it.
        base.OnAwake();
        
        // The same screen doubles as the item list; only in that case is the title swapped to the
        // list caption.
        if (GameController.Instance.sceneWithNext == GameController.GameScene.ItemList) {
            sceneMenuRoot.szTitleText = "アイテム一覧".Localize();
        }
    }
    
    //刷新
    public override void RefreshList()
    {
        // Clearing before MakeShopList keeps entries from the previous contents from being
        // appended to again; RefreshPage then restores the page the user was on.
        shopList.GetComponent<SellSelectMain>().ClearList();
        
        shopList.GetComponent<SellSelectMain>().MakeShopList();

        //リストの更新
        shopList.GetComponent<SellSelectMain>().RefreshPage(nCurrentPage);
        
        // Count display is refreshed last, after the list reflects the new inventory.
        RefreshCount();
    }
    
    //追加が終わったら呼ばれるコールバック
    public void OnFinishAdd() {
        // Re-applies the multi-select layout once items have been added, since the grids and
        // fallback list depend on the current item counts.
        ModeCheck();
    }
    
    //装備売却
    public void SellEquip(EquipItemData equipData)
    {
        // Taps are ignored unless the list is the active view, so a second tap cannot reopen the
        // detail while one is already showing.
        if (eMode != E_MODE.MAIN) {
            return;
        }
        
        // The detail panel's mode decides how it renders and later which sell coroutine
        // ConfirmSellPrompt picks.
        if (equipData is EquipItemData.Weapon) {
            shopDetailScript.mode = ShopDetail.Mode.Weapon;
            
        } else if (equipData is EquipItemData.SengokuEquip) {
            shopDetailScript.mode = ShopDetail.Mode.SengokuEquip;
        }
        
        shopDetailScript.modeParam_Item = equipData;
        // isBuy false puts the shared detail panel into selling rather than buying.
        shopDetailScript.isBuy = false;
        shopDetailScript.Refresh();
        SwitchMode(E_MODE.DETAIL);
    }
    
    //消費アイテム売却
    public void SellConsumable(ConsumableData consumableData)
    {
        if (eMode != E_MODE.MAIN) {
            return;
        }
        
        // Consumables carry their constant definition into the detail panel; the quantity is only
        // chosen later and arrives through ConfirmSell.
        shopDetailScript.mode = ShopDetail.Mode.Consumables;
        shopDetailScript.consumablesData = consumableData.consumable;
        shopDetailScript.isBuy = false;
        shopDetailScript.Refresh();
        SwitchMode(E_MODE.DETAIL);
    }
    
    //売却確認
    public void ConfirmSell( int nNum) {
        // Starts the prompt as a coroutine because the caller cannot wait on the blocking dialog
        // itself.
        StartCoroutine(ConfirmSellPrompt(nNum));
    }
    
    //売却確認
    public IEnumerator ConfirmSellPrompt( int nNum) {

        // The blocking Yes/No dialog waits until the user answers; Yes is passed as the button id,
        // and isYes is only read after the dialog coroutine has finished.
        KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
        yield return StartCoroutine(yesNo.YesNo(
        string.Format("選択したものを売却します。\n本当によろしいですか？".Localize())
        , null, KTUIYesNo.ButtonID.Yes
        ));
        
        if (yesNo.isYes)
        {
            // The branch follows the detail panel's current mode, so the item sold is the one
            // displayed; nNum only matters for consumables and is ignored for equipment.
            switch(shopDetailScript.mode) {
            case ShopDetail.Mode.Weapon:
            case ShopDetail.Mode.SengokuEquip:
                yield return StartCoroutine(SendSellEquip(shopDetailScript.modeParam_Item));
                break;
                
            case ShopDetail.Mode.Consumables:
                yield return StartCoroutine(SendSellConsumable(shopDetailScript.consumablesData, nNum));
                break;
                
            }
        }
    }
    
    //通信で装備売却
    public IEnumerator SendSellEquip(EquipItemData equipData)
    {

        // isOK stays true unless the overflow prompt is shown and declined.
        bool isOK = true;


        bool bOverCaution = false;

        //確認
        KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();

        // Starts at zero so an item whose cast fails contributes no credit.
        int nRewardCredit = 0;
        switch (equipData.GetClassType())
        {
        case EquipItemData.ClassType.Weapon:
            EquipItemData.Weapon weapon = equipData as EquipItemData.Weapon;
            if (weapon != null) {
                nRewardCredit = weapon.weapon.nPrice;  
            }
            break;
            
        case EquipItemData.ClassType.SengokuEquip:
            EquipItemData.SengokuEquip sengokuEquip = equipData as EquipItemData.SengokuEquip;
            if (sengokuEquip != null) {
                nRewardCredit = sengokuEquip.sengokuEquip.nPrice;  
            }
            break;
        }
        
        // The payout is a tenth of the list price, truncated toward zero: a price of 1234 gives
        // 123.4, stored as 123.
        nRewardCredit = (int)((nRewardCredit*0.1f));
        
        // The prompt appears only when the new total would exceed 99999999; landing exactly on
        // 99999999 sells without asking. Example: holding 99999950 and earning 123 gives
        // 100000073, so the warning appears.
        if (nRewardCredit+GameData.Instance.selfData.nCredit > 99999999)
        {
            bOverCaution = true;
        }

        if (bOverCaution)
        {
            if (isOK)
            {
                isOK = false;

                KTUIYesNo.Blocked yesNoOver = new KTUIYesNo.Blocked();
                yield return StartCoroutine(yesNoOver.YesNo(
                string.Format("所持クレジットが\n上限をオーバーします。\n\n上限を超えた分は\n消失します。\n本当によろしいですか？".Localize())
                , null, KTUIYesNo.ButtonID.Yes
                ));
                isOK = yesNoOver.isYes;
            }
        }

        if (!isOK)
        {
            yield break;
        }
                
        // A short pause after the dialog closes, before the network request starts.
        yield return StartCoroutine(GameFuncs.WaitForSeconds(0.1f));
                
        // The sell request takes an array of unique IDs even for a single item, and the same
        // weapon-sell message is used for sengoku equipment.
        ulong[] arItemUIDs = new ulong[]{equipData.uniqueID};
        
        AsyncProcess proc = new AsyncProcess(
            new AsyncProcess_Network<NetworkSendData_SellWeapon, NetworkRecieveData_SellWeapon>(new NetworkSendData_SellWeapon(
            arItemUIDs
        )));
        // Blocks this coroutine until the request has either succeeded or failed.
        yield return proc.WaitEnd();
        
        if(proc.isSuccess)
        {
            AsyncProcess_ResultData_Network<NetworkRecieveData_SellWeapon> result = proc.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_SellWeapon>;
            // The server's returned game data replaces local state, so credit and inventory are
            // updated from the response and not computed here.
            GameData.Instance.RecieveData(result.recieveData.gd);
                
            // The localized suffix is appended to the raw item name; only the suffix goes through
            // Localize.
            string getMsg = equipData.name + "を売却しました。".Localize();
            yield return StartCoroutine(yesNo.Message(
                getMsg
                , null, false,0f
            ));

            // The list is rebuilt before leaving DETAIL so the sold item is gone when the main
            // view reappears.
            RefreshList();
            SwitchMode(E_MODE.MAIN);
        }
        else
        {
            // Any failed request sends the player back to the title with the server's error code;
            // nothing in this class is rolled back.
            GameController.Instance.SceneReply_Error_GotoTitle(proc.m_nErrorCode, true);
        }
    }
    
    public IEnumerator SendSellMultipleEquip(EquipItemData[] equipDataList)
    {
        // An empty selection returns before any dialog or request.
        if (equipDataList.Length == 0) {
            yield break;
        }
        
        bool isOK = true;
        bool bOverCaution = false;

        //確認
        KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();

        // Prices are summed first and the tenth is taken once at the end, so truncation happens on
        // the total rather than per item.
        int nRewardCredit = 0;

        bool hasCustomize = false;
        bool hasStrengthen = false;
        
        // One pass gathers the total price and whether any weapon is customized or any equipment
        // has a level above zero; each flag triggers its own confirmation below.
        foreach (EquipItemData curEquipData in equipDataList) {
            switch (curEquipData.GetClassType())
            {
            case EquipItemData.ClassType.Weapon:
                EquipItemData.Weapon weapon = curEquipData as EquipItemData.Weapon;
                if (weapon != null) {
                    nRewardCredit += weapon.weapon.nPrice;  
                    if (weapon.nCustomizeCount > 0) {
                        hasCustomize = true;
                    }
                }
                break;
                
            case EquipItemData.ClassType.SengokuEquip:
                EquipItemData.SengokuEquip sengokuEquip = curEquipData as EquipItemData.SengokuEquip;
                if (sengokuEquip != null) {
                    nRewardCredit += sengokuEquip.sengokuEquip.nPrice;
                    if (sengokuEquip.nLevel > 0) {
                        hasStrengthen = true;
                    }
                }
                break;
            }
        }

        //カスタマイズされた武器がある場合は脳死で確認する
        if (hasCustomize) {
            isOK = false;

            KTUIYesNo.Blocked yesNoOver = new KTUIYesNo.Blocked();
            yield return StartCoroutine(yesNoOver.YesNo(
                string.Format("カスタマイズされた\n現代兵器が含まれています。\n\n本当によろしいですか？".Localize())
                , null, KTUIYesNo.ButtonID.Yes
            ));
            isOK = yesNoOver.isYes;
        }
        
        if (!isOK) {
            yield break;
        }
        
        //強化された装飾品がある場合は脳死で確認する
        if (hasStrengthen) {
            isOK = false;

            KTUIYesNo.Blocked yesNoOver = new KTUIYesNo.Blocked();
            yield return StartCoroutine(yesNoOver.YesNo(
                string.Format("強化された\n装備品が含まれています。\n\n本当によろしいですか？".Localize())
                , null, KTUIYesNo.ButtonID.Yes
            ));
            isOK = yesNoOver.isYes;
        }
        
        if (!isOK) {
            yield break;
        }
        

        // Example: prices 1234 and 567 sum to 1801, giving 180; truncating each item separately
        // would give 123 + 56 = 179.
        nRewardCredit = (int)((nRewardCredit*0.1f));
        
        if (nRewardCredit+GameData.Instance.selfData.nCredit > 99999999)
        {
            bOverCaution = true;
        }

        if (bOverCaution)
        {
            if (isOK)
            {
                isOK = false;

                KTUIYesNo.Blocked yesNoOver = new KTUIYesNo.Blocked();
                yield return StartCoroutine(yesNoOver.YesNo(
                    string.Format("所持クレジットが\n上限をオーバーします。\n\n上限を超えた分は\n消失します。\n本当によろしいですか？".Localize())
                    , null, KTUIYesNo.ButtonID.Yes
                ));
                isOK = yesNoOver.isYes;
            }
        }

        if (!isOK)
        {
            yield break;
        }
                
        yield return StartCoroutine(GameFuncs.WaitForSeconds(0.1f));
                
        // Every selected item's unique ID goes into one request, so the whole batch succeeds or
        // fails together.
        ulong[] arItemUIDs = new ulong[equipDataList.Length];
        for (int i = 0; i < equipDataList.Length; i++) {
            arItemUIDs[i] = equipDataList[i].uniqueID;
        }
        
        AsyncProcess proc = new AsyncProcess(
            new AsyncProcess_Network<NetworkSendData_SellWeapon, NetworkRecieveData_SellWeapon>(new NetworkSendData_SellWeapon(
            arItemUIDs
        )));
        yield return proc.WaitEnd();
        
        if(proc.isSuccess)
        {
            AsyncProcess_ResultData_Network<NetworkRecieveData_SellWeapon> result = proc.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_SellWeapon>;
            GameData.Instance.RecieveData(result.recieveData.gd);
            
            // The remaining count and label are read after RecieveData, so they reflect the
            // inventory left after this sale.
            int nRemainingCount = 0;
            string typeName = string.Empty;
            // Label and remaining count come from the first item's class only; a mixed selection
            // is reported under that one type, and a class matching neither case leaves the label
            // empty and the count zero.
            switch (equipDataList[0].GetClassType())
            {
            case EquipItemData.ClassType.Weapon:
                typeName = "現代兵器".Localize();
                nRemainingCount = GameData.Instance.equipItemData.GetWeaponCount();
                break;
                
            case EquipItemData.ClassType.SengokuEquip:
                typeName = "装備品".Localize();
                nRemainingCount = GameData.Instance.equipItemData.GetSengokuEquipCount();
                break;
            }
            
            // Example: three weapons sold fills {0} with the localized weapon label and {1} with
            // "3".
            string getMsg = string.Format("{0}を{1}個売却しました。".Localize(), typeName, equipDataList.Length.ToString());
            yield return StartCoroutine(yesNo.Message(
                getMsg
                , null, false,0f
            ));

            // ModeCheck runs first so that an emptied tab switches from the grid to the fallback
            // list; a full rebuild follows only when nothing of that type is left, otherwise
            // updating the counts is enough.
            ModeCheck();
            if (nRemainingCount == 0) {
                RefreshList();
            } else {
                RefreshCount();
            }
            SwitchMode(E_MODE.MAIN);
        }
        else
        {
            GameController.Instance.SceneReply_Error_GotoTitle(proc.m_nErrorCode, true);
        }
    }
    
    public IEnumerator ConsumableUse(ConstConsumablesData consumables)
    {
        // The consumable id is captured once and reused on every round of the loop.
        int nID = consumables.id;        
        while(true)
        {
            // Each round runs an "ItemUseC" script command carrying the consumable id and waits
            // for it to finish.
            string useParam=string.Format("ItemUseC,{0}",nID);
            KTUIRoot.ExecScriptParam execParam = new KTUIRoot.ExecScriptParam(useParam);
            yield return KTUIRoot.ExecScript(execParam);
            // When the script did not finish, the loop stops without refreshing.
            if (execParam.isFinish)
            {
                // An open status panel is closed before the list is rebuilt, so it does not keep
                // showing the old quantity.
                ItemStatus objItemStatus = shopList.GetComponent<SellSelectMain>().ITEM_STATUS;
                if (objItemStatus!=null) {
                    objItemStatus.Exit();
                }
                RefreshList();
                // The count is re-read from GameData after each use; reaching zero ends the loop
                // even if the script asked to go again.
                int nCurrentNum = GameData.Instance.consumableData.GetConsumableCount(nID);
                if (nCurrentNum <= 0) {
                    break;
                }
                // Another round runs only when the script sets isAgain, which lets the same item
                // be used several times in a row.
                if( !execParam.isAgain )
                {
                    break;
                }
            }
            else 
            {
                break;
            }
        }   
    }   
    
    //アイテム売却
    public IEnumerator SendSellConsumable(ConstConsumablesData consumableData, int nNum)
    {
        bool isOK = true;
        
        bool bOverCaution = false;
                
        // The tenth is taken per unit before multiplying and only the final product is truncated:
        // a price of 155 gives 15.5 per unit, and 3 units give 46.5, stored as 46.
        int nRewardCredit = (int)((consumableData.nPrice*0.1f)*nNum);
        
        if (nRewardCredit+GameData.Instance.selfData.nCredit > 99999999)
        {
            bOverCaution = true;
        }

        if (bOverCaution)
        {
            isOK = false;

            KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
            yield return StartCoroutine(yesNo.YesNo(
            string.Format("所持クレジットが\n上限をオーバーします。\n\n上限を超えた分は\n消失します。\n本当によろしいですか？".Localize())
            , null, KTUIYesNo.ButtonID.Yes
            ));
            isOK = yesNo.isYes;
        }
        
        if (!isOK)
        {
            yield break;
        }

        yield return StartCoroutine(GameFuncs.WaitForSeconds(0.1f));
                
        //売却開始
        int[] arIDs = new int[1];
        int[] arNums = new int[1];
        arIDs[0] = consumableData.id;
        arNums[0] = nNum;
        
        AsyncProcess proc = new AsyncProcess(
            new AsyncProcess_Network<NetworkSendData_SellConsumable, NetworkRecieveData_SellConsumable>(new NetworkSendData_SellConsumable(
            arIDs, arNums
        )));
        yield return proc.WaitEnd();
        
        if(proc.isSuccess)
        {
            AsyncProcess_ResultData_Network<NetworkRecieveData_SellConsumable> result = proc.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_SellConsumable>;
            GameData.Instance.RecieveData(result.recieveData.gd);
            
            // Only the trailing phrase is localized; the item name and quantity are joined in
            // front of it as plain text with a line break.
            string getMsg = consumableData.name+"\n"+nNum+"個を売却しました。".Localize();

            // A fresh dialog instance is created here because the one used for the overflow prompt
            // exists only inside that branch.
            KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
            yield return StartCoroutine(yesNo.Message(
                getMsg
                , null, false,0f
            ));
            
            RefreshList();
            SwitchMode(E_MODE.MAIN);
        }
        else
        {
            GameController.Instance.SceneReply_Error_GotoTitle(proc.m_nErrorCode, true);
        }
    }

    //詳細のスワイプ時
    protected void OnDetailSideSwipe(bool isRight)
    {   

        SellSelectMain sellShopList = null;
        // The multi-select consumable grid is used to find the neighbouring item only in multi
        // mode on the consumable tab with a grid assigned; every other case steps through the
        // single list.
        bool bMultiConsumable = bMultiMode
                                && objConsumableSelectMain 
                                && (tabs[nCurrentPage].name == "Tab_Consumable");
        
        if (bMultiConsumable) {
            // Swiping past the last item does nothing, and the current detail stays in place.
            if (!objConsumableSelectMain.HasNext()) {
                return;
            }
        }
        else {
            sellShopList = shopList.GetComponent<SellSelectMain>();
            if (!sellShopList.HasNext()) {
                return;
            }
        }

        
        // The slide distance is one hundredth of the screen width in world units, e.g. 12.8 for a
        // 1280-pixel-wide screen. The current panel is sent off in the swipe direction.
        float destX = CameraMain.Instance.wxScreen*0.01f;
        shopDetailScript.SetMoveDestination(isRight ? destX : -destX);
        
        // Keeps a handle on the outgoing panel so its buy flag and mode can be copied once the
        // field points at the new one.
        ShopDetail detailBk = shopDetailScript;
        
        //次の詳細を出す
        objShopDetail = Instantiate(objShopDetail, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        objShopDetail.name = detailBk.gameObject.name;
        objShopDetail.transform.parent = objParent.transform;
        // After this line shopDetailScript refers to the clone, which is why the outgoing values
        // are read from detailBk.
        shopDetailScript = objShopDetail.GetComponent<ShopDetail>();
        shopDetailScript.isBuy = detailBk.isBuy;
        shopDetailScript.mode = detailBk.mode;
        
        // The next item is fetched in the swipe direction from the same source that HasNext
        // checked above.
        switch (shopDetailScript.mode)
        {
        case ShopDetail.Mode.Consumables:
            if (bMultiConsumable) {
                shopDetailScript.consumablesData = objConsumableSelectMain.GetNext(isRight);
            } else {
                shopDetailScript.consumablesData = sellShopList.GetNextItem(isRight);
            }
            break;
            
        case ShopDetail.Mode.Weapon:
        case ShopDetail.Mode.SengokuEquip:
            shopDetailScript.modeParam_Item = sellShopList.GetNextEquip(isRight);
            break;
        }
        
        // The new panel starts off screen on the side opposite the outgoing one's exit, then
        // slides to the centre, so the two appear to move together.
        shopDetailScript.Reposition(isRight ? -destX : destX);

        shopDetailScript.SetMoveDestination(0f);
        
        // Refresh runs after the item is assigned, so the panel renders the neighbouring item and
        // not the cloned contents.
        shopDetailScript.Refresh();
    }
    
    //*************************************************
    // override

    private ClientSettingData.E_SORT_KIND eWeaponSettingKind
    {
        get
        {
            // Any scene other than ItemList counts as selling here, so the sell and list screens
            // keep separate persisted weapon sort settings.
            return (GameController.Instance.sceneWithNext != GameController.GameScene.ItemList)
                ? ClientSettingData.E_SORT_KIND.eSellWeapon : ClientSettingData.E_SORT_KIND.eListWeapon;
        }
    }
    private ClientSettingData.E_SORT_KIND eEquipSettingKind
    {
        get
        {
            return (GameController.Instance.sceneWithNext != GameController.GameScene.ItemList)
                ? ClientSettingData.E_SORT_KIND.eSellEquip : ClientSettingData.E_SORT_KIND.eListEquip;
        }
    }
    private ClientSettingData.E_SORT_KIND eConsumableSettingKind
    {
        get
        {
            return (GameController.Instance.sceneWithNext != GameController.GameScene.ItemList)
                ? ClientSettingData.E_SORT_KIND.eSellConsumable : ClientSettingData.E_SORT_KIND.eListConsumable;
        }
    }

    /// <summary>
    /// Fills the sort menus with (numeric key, localized label) pairs and then loads each
    /// category's persisted sort setting into the list component. The weapon and equipment lists
    /// share the WeaponSelectMain sort keys but offer different options.
    /// </summary>
    protected override void InitSortSettings()
    {
        weaponSortList.Add(new ShopCreditMain.SortTypeInfo((int)WeaponSelectMain.SortType.Favorite, "保護".Localize()));
        weaponSortList.Add(new ShopCreditMain.SortTypeInfo((int)WeaponSelectMain.SortType.GetTime, "入手順".Localize()));
        weaponSortList.Add(new ShopCreditMain.SortTypeInfo((int)WeaponSelectMain.SortType.Kind, "種類".Localize()));
        weaponSortList.Add(new ShopCreditMain.SortTypeInfo((int)WeaponSelectMain.SortType.Price, "価格".Localize()));
        weaponSortList.Add(new ShopCreditMain.SortTypeInfo((int)WeaponSelectMain.SortType.Weapon_Power, "威力".Localize()));
        weaponSortList.Add(new ShopCreditMain.SortTypeInfo((int)WeaponSelectMain.SortType.Weapon_Wait, "装填速度".Localize()));
        weaponSortList.Add(new ShopCreditMain.SortTypeInfo((int)WeaponSelectMain.SortType.AddParam, "改造".Localize()));
        weaponSortList.Add(new ShopCreditMain.SortTypeInfo((int)WeaponSelectMain.SortType.Weapon_Max, "改造上限".Localize()));
        
        equipSortList.Add(new ShopCreditMain.SortTypeInfo((int)WeaponSelectMain.SortType.Favorite, "保護".Localize()));
        equipSortList.Add(new ShopCreditMain.SortTypeInfo((int)WeaponSelectMain.SortType.GetTime, "入手順".Localize()));
        equipSortList.Add(new ShopCreditMain.SortTypeInfo((int)WeaponSelectMain.SortType.Kind, "種類".Localize()));
        equipSortList.Add(new ShopCreditMain.SortTypeInfo((int)WeaponSelectMain.SortType.Price, "価格".Localize()));
        equipSortList.Add(new ShopCreditMain.SortTypeInfo((int)WeaponSelectMain.SortType.AddParam, "強化".Localize()));
        equipSortList.Add(new ShopCreditMain.SortTypeInfo((int)WeaponSelectMain.SortType.HP, "生命力".Localize()));
        equipSortList.Add(new ShopCreditMain.SortTypeInfo((int)WeaponSelectMain.SortType.Attack, "攻撃力".Localize()));
        equipSortList.Add(new ShopCreditMain.SortTypeInfo((int)WeaponSelectMain.SortType.Speed, "敏捷性".Localize()));
        
        consumableSortList.Add(new ShopCreditMain.SortTypeInfo((int)ConsumableSelectMain.SortType.None, "種類".Localize()));
        // This entry uses the literal 2 (ConsumableSelectMain.SortType.Price) as its sort key.
        consumableSortList.Add(new ShopCreditMain.SortTypeInfo(2, "価格".Localize()));
        consumableSortList.Add(new ShopCreditMain.SortTypeInfo((int)ConsumableSelectMain.SortType.Effect, "効果".Localize()));
        consumableSortList.Add(new ShopCreditMain.SortTypeInfo((int)ConsumableSelectMain.SortType.Num, "所持数".Localize()));
        
        // Settings are loaded only after the menus are built, using the sell or list kind that
        // matches the current scene.
        shopList.GetComponent<SellSelectMain>().weaponSetting = ClientSettingData.Instance.GetSortSetting(eWeaponSettingKind);
        shopList.GetComponent<SellSelectMain>().equipSetting = ClientSettingData.Instance.GetSortSetting(eEquipSettingKind);
        shopList.GetComponent<SellSelectMain>().consumableSetting = ClientSettingData.Instance.GetSortSetting(eConsumableSettingKind);
    }
    
    /// <summary>
    /// Persists the sort setting of the category being shown under the current scene's kind, then
    /// applies it to whichever view is visible.
    /// </summary>
    protected override void RefreshSort()
    {
        switch (eListType)
        {
        case ShopSelectMain.E_LIST_TYPE.WEAPON:
            ClientSettingData.Instance.SetSortSetting(eWeaponSettingKind, shopList.GetComponent<SellSelectMain>().weaponSetting);
            break;
        case ShopSelectMain.E_LIST_TYPE.SENGOKU:
            ClientSettingData.Instance.SetSortSetting(eEquipSettingKind, shopList.GetComponent<SellSelectMain>().equipSetting);
            break;
        case ShopSelectMain.E_LIST_TYPE.CONSUMABLE:
            ClientSettingData.Instance.SetSortSetting(eConsumableSettingKind, shopList.GetComponent<SellSelectMain>().consumableSetting);
            break;
        }
        ClientSettingData.Instance.Save();
        
        // In multi mode the grid for the current tab re-reads the just-saved setting and reloads;
        // otherwise the single list is rebuilt and returned to the current page.
        if (bMultiMode) {
            switch (tabs[nCurrentPage].name)
            {
            case "Tab_Weapon":
                if (objWeaponSelectMain != null) {
                    objWeaponSelectMain.SetSettings(eWeaponSettingKind);
                    objWeaponSelectMain.UpdateList();
                }
                break;
                
            case "Tab_Sengoku":
                if (objEquipSelectMain != null) {
                    objEquipSelectMain.SetSettings(eEquipSettingKind);
                    objEquipSelectMain.UpdateList();
                }
                break;
                
            case "Tab_Consumable":
                if (objConsumableSelectMain != null) {
                    objConsumableSelectMain.SetSettings(eConsumableSettingKind);
                    objConsumableSelectMain.UpdateList();
                }
                break;
            }
        }
        else {
            shopList.GetComponent<ShopSelectMain>().ClearList();
            shopList.GetComponent<ShopSelectMain>().MakeShopList();
            shopList.GetComponent<ShopSelectMain>().RefreshPage(nCurrentPage);
        }
    }
    
    /// <summary>
    /// Records the page, switches the tab visuals, and in single mode rebuilds the list for that
    /// page.
    /// </summary>
    public override void ChangePage(int nPage)
    {
        nCurrentPage = nPage;
        ChangeTab(nPage);
        
        // The list is cleared in both modes but rebuilt only in single mode, because in multi mode
        // ModeCheck shows a grid instead.
        shopList.GetComponent<ShopSelectMain>().ClearList();
        
        if (!bMultiMode) {
            shopList.GetComponent<ShopSelectMain>().MakeShopList();
            //リストの更新
            shopList.GetComponent<ShopSelectMain>().ChangePage(nPage);
        }
        
        // Persists the chosen tab per screen: ItemList and ShopSell each get their own slot, and
        // any other scene falls back to the buy slot.
        ClientSettingData.E_TAB_KIND settingKind = ClientSettingData.E_TAB_KIND.eItemBuy;
        if (GameController.Instance.sceneWithNext == GameController.GameScene.ItemList){
            settingKind = ClientSettingData.E_TAB_KIND.eItemList;
        } else if (GameController.Instance.sceneWithNext == GameController.GameScene.ShopSell) {
            settingKind = ClientSettingData.E_TAB_KIND.eItemSell;
        }
        ClientSettingData.Instance.SetTabSetting(settingKind, nPage);
        ClientSettingData.Instance.Save();
        // Runs after the page change so the grid for the new tab is the one shown.
        ModeCheck();
    }
    
    //*************************************************
    // UIButtonでイベント飛ばす場合
    //*************************************************
    public void OnPushButton(string name)
    {
        // The base class handles its own buttons first; the mode toggle is checked only by name
        // afterwards.
        base.OnPushButton(name);
        if ((objModeChangeBtn != null) && (name == objModeChangeBtn.name)) {
            ChangeMode();
        }
    }
    
    public void OnSellMultiWeapon(SelectDlgBase<WeaponFrame, EquipItemData>.Result result)
    {
        // Opens the confirmation dialog only when at least one item is selected; an empty or null
        // selection does nothing.
        if (result.items != null && result.items.Length > 0) {
            objItemSelectSYesNo = UnityEngine.Object.Instantiate(prefabItemSelectSObject) as GameObject;
            ShopSelectSYesNo yesNo = objItemSelectSYesNo.GetComponent<ShopSelectSYesNo>();
            // objReciever points the dialog back at this object so it can report the user's answer
            // here.
            yesNo.objReciever = this.gameObject;        
            yesNo.InitializeList(result.items);
        
            objItemSelectSYesNo.Open(SE_ID.Default);
        }
    }
    
    /// <summary>
    /// Starts the batch sell as a coroutine so a non-coroutine caller can trigger it.
    /// </summary>
    public void ConfirmSellMultipleEquip(EquipItemData[] items)
    {
        StartCoroutine(SendSellMultipleEquip(items));
    }
    
    private void ChangeMode()
    {
        // Flipping the property also saves the setting through its setter.
        bMultiMode = !bMultiMode;
        // リストをリセット
        ModeCheck();
        // Leaving multi mode rebuilds the single list, since ChangePage leaves it empty while
        // multi mode is on.
        if (!bMultiMode) {
            RefreshList();
        }
    }
    
    /// <summary>
    /// Brings every multi-select widget into line with the persisted flag, the current tab and the
    /// scene. For the active tab it syncs the sort setting, puts the grid into sell or list mode,
    /// and shows either the grid or the single list depending on whether that category has items.
    /// </summary>
    private void ModeCheck()
    {
        // Any scene other than ItemList is treated as the sell screen, which decides both the grid
        // mode and whether the multi group may show.
        bool isSell = (GameController.Instance.sceneWithNext != GameController.GameScene.ItemList);
        SellSelectMain sellShopList = shopList.GetComponent<SellSelectMain>(); 
    
        // マルチモード全体
        if (objMultiGroup != null) {
            // First pass only; the tab-specific blocks below override this from the actual item
            // counts.
            objMultiGroup.SetActive(isSell && bMultiMode);
        }
        
        //マルチON/OFFボタン
        if (objModeChangeBtnNormal != null) {
            objModeChangeBtnNormal.SetActive(!bMultiMode);
        }
        if (objModeChangeBtnSelected != null) {
            objModeChangeBtnSelected.SetActive(bMultiMode);
        }
        if (objModeChangeBtn != null) {
            // The toggle button is shown in every mode and scene.
            objModeChangeBtn.SetActive(true);
        }
        if (!bMultiMode && sellShopList != null) {
            sellShopList.UI_List.gameObject.SetActive(true);
        }
        
        //武器
        if (objWeaponSelectMain != null) {
            objWeaponSelectMain.gameObject.SetActive(bMultiMode && tabs[nCurrentPage].name == "Tab_Weapon");
            // The sort setting chosen in the single list is copied into the shared setting before
            // the grid reads it, so both views sort alike.
            if (bMultiMode && tabs[nCurrentPage].name == "Tab_Weapon") {
                //設定を同期
                ClientSettingData.Instance.SetSortSetting(eWeaponSettingKind, shopList.GetComponent<SellSelectMain>().weaponSetting);
                ClientSettingData.Instance.Save();
                
                if (isSell) {
                    // A grid already in sell mode only needs the settings reapplied and a reload;
                    // otherwise it is switched into sell mode with multi-select turned on.
                    if (objWeaponSelectMain.mode == WeaponSelectMain.Mode.SelectSellWeapon) {
                        objWeaponSelectMain.SetSettings(ClientSettingData.E_SORT_KIND.eSellWeapon);
                        if (bMultiMode) {
                            objWeaponSelectMain.UpdateList();
                        }
                    }
                    else {
                        objWeaponSelectMain.multiSelect = true;
                        objWeaponSelectMain.SetMode_SelectSellWeapon();
                    }
                    objWeaponSelectMain.RefreshSellPriceParam();
                    
                    if (btnSellDecide != null) {
                        btnSellDecide.messageReciever = objWeaponSelectMain.gameObject;
                    }
                }
                else {
                    // In the item list scene the grid is switched to single selection with no
                    // selection callback, so it only displays items.
                    if (objWeaponSelectMain.mode == WeaponSelectMain.Mode.SelectListWeapon) {
                        objWeaponSelectMain.SetSettings(ClientSettingData.E_SORT_KIND.eListWeapon);
                        if (bMultiMode) {
                            objWeaponSelectMain.UpdateList();
                        }
                    }
                    else {
                        objWeaponSelectMain.multiSelect = false;
                        objWeaponSelectMain.methodSelected = string.Empty;
                        objWeaponSelectMain.SetMode_SelectListWeapon();
                    }
                }
                
                int nWeaponCount = GameData.Instance.equipItemData.GetWeaponCount();
                // With no weapons the grid is hidden and the single list is shown in its place,
                // along with the multi group.
                objWeaponSelectMain.gameObject.SetActive(nWeaponCount != 0);
                
                if (objMultiGroup != null) {
                    objMultiGroup.SetActive(isSell && nWeaponCount != 0);
                }
                if (sellShopList != null) {
                    sellShopList.UI_List.gameObject.SetActive(nWeaponCount == 0);
                }
            }
        }
        
        //装備品
        if (objEquipSelectMain != null) {
            objEquipSelectMain.gameObject.SetActive(bMultiMode && tabs[nCurrentPage].name == "Tab_Sengoku");
            if (bMultiMode && tabs[nCurrentPage].name == "Tab_Sengoku") {
                //設定を同期
                ClientSettingData.Instance.SetSortSetting(eEquipSettingKind, shopList.GetComponent<SellSelectMain>().equipSetting);
                ClientSettingData.Instance.Save();
                if (isSell) {
                    if (objEquipSelectMain.mode == WeaponSelectMain.Mode.SelectSellEquip) {
                        objEquipSelectMain.SetSettings(ClientSettingData.E_SORT_KIND.eSellEquip);
                        if (bMultiMode) {
                            objEquipSelectMain.UpdateList();
                        }
                    }
                    else {
                        // Entering sell mode turns on multi-select so several pieces of equipment
                        // can be chosen for one batch sale.
                        objEquipSelectMain.multiSelect = true;
                        objEquipSelectMain.SetMode_SelectSellEquip();
                    }
                    objEquipSelectMain.RefreshSellPriceParam();
                    
                    if (btnSellDecide != null) {
                        btnSellDecide.messageReciever = objEquipSelectMain.gameObject;
                    }
                }
                else {
                    if (objEquipSelectMain.mode == WeaponSelectMain.Mode.SelectListEquip) {
                        objEquipSelectMain.SetSettings(ClientSettingData.E_SORT_KIND.eListEquip);
                        if (bMultiMode) {
                            objEquipSelectMain.UpdateList();
                        }
                    }
                    else {
                        objEquipSelectMain.multiSelect = false;
                        objEquipSelectMain.methodSelected = string.Empty;
                        objEquipSelectMain.SetMode_SelectListEquip();
                    }
                }
                
                //切り替え
                int nEquipCount = GameData.Instance.equipItemData.GetSengokuEquipCount();
                // An empty equipment inventory hides the grid and shows the fallback single list
                // instead.
                objEquipSelectMain.gameObject.SetActive(nEquipCount != 0);
                
                if (objMultiGroup != null) {
                    objMultiGroup.SetActive(isSell && nEquipCount != 0);
                }
                if (sellShopList != null) {
                    sellShopList.UI_List.gameObject.SetActive(nEquipCount == 0);
                }
            }
        }
        
        //消費アイテム
        if (objConsumableSelectMain != null) {
            objConsumableSelectMain.gameObject.SetActive(bMultiMode && tabs[nCurrentPage].name == "Tab_Consumable");
            if (bMultiMode && tabs[nCurrentPage].name == "Tab_Consumable") {
                //設定を同期
                ClientSettingData.Instance.SetSortSetting(eConsumableSettingKind, shopList.GetComponent<SellSelectMain>().consumableSetting);
                ClientSettingData.Instance.Save();
                
                if (isSell) {
                    if (objConsumableSelectMain.mode == ConsumableSelectGridMain.Mode.SellConsumable) {
                        objConsumableSelectMain.SetSettings(ClientSettingData.E_SORT_KIND.eSellConsumable);
                        if (bMultiMode) {
                            objConsumableSelectMain.UpdateList();
                        }
                    }
                    else {
                        objConsumableSelectMain.multiSelect = false;
                        objConsumableSelectMain.methodSelected = string.Empty;
                        objConsumableSelectMain.SetMode_SellConsumable();
                    }
                }
                else {
                    if (objConsumableSelectMain.mode == ConsumableSelectGridMain.Mode.SelectConsumable) {
                        objConsumableSelectMain.SetSettings(ClientSettingData.E_SORT_KIND.eListConsumable);
                        if (bMultiMode) {
                            objConsumableSelectMain.UpdateList();
                        }
                    }
                    else {
                        objConsumableSelectMain.multiSelect = false;
                        objConsumableSelectMain.methodSelected = string.Empty;
                        objConsumableSelectMain.SetMode_SelectConsumable();
                    }
                }
                
                // Visibility uses the total consumable count across all items.
                int nConsumableCount = GameData.Instance.consumableData.TotalCount();
                objConsumableSelectMain.gameObject.SetActive(nConsumableCount != 0);
                
                if (objMultiGroup != null) {
                    // The multi group stays hidden on the consumable tab whether or not there are
                    // items.
                    objMultiGroup.SetActive(false);
                }
                if (sellShopList != null) {
                    sellShopList.UI_List.gameObject.SetActive(nConsumableCount == 0);
                }
            }
        }
    }

    /// <summary>
    /// Called when the player status screen closes: an open detail is closed, the layout is
    /// re-synced, and in single mode the list is rebuilt so it reflects any change made there.
    /// </summary>
    public void OnPlayerStatusExit() {
        if (eMode == E_MODE.DETAIL) {
            SwitchMode(E_MODE.MAIN);
        }
        ModeCheck();
        if (!bMultiMode) {
            RefreshList();
        }
    }
}
