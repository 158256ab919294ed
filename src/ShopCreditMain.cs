/*
 * Runs the shop purchase screen. It slides between an item list page and an item detail page, and
 * it checks inventory space before a buy, offering a limit break or a paid expansion when the
 * inventory is full. It then sends the purchase to the server. OnStart restores the saved tab,
 * filter and sort settings for the current scene kind and builds the list through ShopSelectMain.
 * Tab, sort and filter changes rebuild that list and save the choice to ClientSettingData. Most
 * input handlers return early while bSwitching is set, so a buy or a tab press cannot start in the
 * middle of the page slide that OnUpdate drives.
 */
using UnityEngine;
using System.Collections;

public class ShopCreditMain : SceneMainBase
{
	/// <summary>
	/// Tab index i selects arListType[i], so the number of tabs must not exceed that array's three
	/// entries.
	/// </summary>
	public KTUIButton[]			tabs;
	public GameObject			shopList;
	public GameObject			objParent;
	public GameObject			objShopDetail;
	// 20131028 ソート欄
	public GameObject objSortButton;

	public GameObject objCountParam;
	public GameObject objCountMax;

	protected ShopDetail	shopDetailScript;
	protected E_MODE		eMode		= E_MODE.MAIN;
	/// <summary>
	/// Set from arListType by ChangeTab: tab 0 is WEAPON, 1 is SENGOKU, 2 is CONSUMABLE. It picks
	/// which sort list and sort setting the sort button uses.
	/// </summary>
	protected ShopSelectMain.E_LIST_TYPE eListType = ShopSelectMain.E_LIST_TYPE.CONSUMABLE;
	// 20131028 ソート欄
	protected ShopSelectMain.E_LIST_TYPE[] arListType =	{	ShopSelectMain.E_LIST_TYPE.WEAPON,
															ShopSelectMain.E_LIST_TYPE.SENGOKU,
															ShopSelectMain.E_LIST_TYPE.CONSUMABLE };
	
	/// <summary>
	/// True from SwitchMode until OnUpdate moves objParent onto fMoveTo.
	/// </summary>
	protected bool			bSwitching	= false;
	/// <summary>
	/// Holds the saved tab index, restored in OnStart and written again by ChangePage.
	/// </summary>
	protected int			nCurrentPage	= 0;

	/// <summary>
	/// Keeps the ConfirmItemNum coroutine waiting after a paid expansion is confirmed, until
	/// PurchaseSuccess clears it.
	/// </summary>
	protected bool m_isShopBillingWait = false;

	public enum E_MODE
	{
		MAIN = 0,
		DETAIL = 1,
	}

	// ソートタイプ情報格納クラス
	public class SortTypeInfo
	{
		public int m_nID;
		public string m_szName;

		public SortTypeInfo( int nID, string szName )
		{
			m_nID = nID;
			m_szName = szName;
		}
	}

	/// <summary>
	/// Filled by InitSortSettings with the sort entries (ID and label) offered for each list type.
	/// </summary>
	protected ArrayList weaponSortList = new ArrayList();
	protected ArrayList equipSortList = new ArrayList();
	protected ArrayList consumableSortList = new ArrayList();

	/// <summary>
	/// One screen width in local units, set in OnStart. Detail mode moves objParent left by this
	/// amount.
	/// </summary>
	protected float	fPageWidth;
	protected float	fMoveTo;
	protected float	fSpeed;

	int nSpecialFilter = 0;

	/// <summary>
	/// Reading gives the last filter value. Setting applies it to the list and saves it under the
	/// slot for the current scene, the same slot OnStart reads.
	/// </summary>
	public int nFilter {
		get { return nSpecialFilter; }
		set { 
			nSpecialFilter = value;
			shopList.GetComponent<ShopSelectMain>().SpecialFilter(value);
			
			if(GameController.Instance.sceneWithNext == GameController.GameScene.ItemList){ ClientSettingData.Instance.nItemFilter = nSpecialFilter;}
			else if(GameController.Instance.sceneWithNext == GameController.GameScene.ShopSell){ ClientSettingData.Instance.nSellFilter = nSpecialFilter;}
			else { ClientSettingData.Instance.nBuyFilter = nSpecialFilter;}
			ClientSettingData.Instance.Save();
		}
	}

	protected override void OnDestroyCalled()
	{
		base.OnDestroyCalled();
	}

	protected override void OnStart()
	{
		base.OnStart();

		// The buy filter and eItemBuy are the default. The item list and sell scenes replace both
		// with their own stored values.
		nSpecialFilter = ClientSettingData.Instance.nBuyFilter;
		ClientSettingData.E_TAB_KIND kind = ClientSettingData.E_TAB_KIND.eItemBuy;
		if(GameController.Instance.sceneWithNext == GameController.GameScene.ItemList){ kind = ClientSettingData.E_TAB_KIND.eItemList; nSpecialFilter = ClientSettingData.Instance.nItemFilter;}
		else if(GameController.Instance.sceneWithNext == GameController.GameScene.ShopSell){ kind = ClientSettingData.E_TAB_KIND.eItemSell; nSpecialFilter = ClientSettingData.Instance.nSellFilter;}
		
		// A negative stored tab means nothing is saved, so page 0 is kept.
		if(ClientSettingData.Instance.GetTabSetting(kind) >= 0){ nCurrentPage = ClientSettingData.Instance.GetTabSetting(kind); }

		// Sort lists and settings are only built when a sort button exists, so without one
		// currentSortList returns empty lists.
		if ( objSortButton != null )
		{
			InitSortSettings();
		}

		//素材IDを探す
		System.Collections.Generic.List<int> materialIds = new System.Collections.Generic.List<int>();
		// Collects each positive base material ID and the three rare material IDs of every equip
		// material entry, skipping duplicates.
		for(int i=0;i<ConstData.Instance.equipMaterialTable.Length;i++){
			ConstEquipMaterialTable data = ConstData.Instance.equipMaterialTable[i];
			if(data != null){
				if(data.baseMaterial > 0 && !materialIds.Contains(data.baseMaterial))
					materialIds.Add(data.baseMaterial);
				for(int k=0;k<3;k++){
					if(data.rareMaterial[k] > 0 && !materialIds.Contains(data.rareMaterial[k]))
						materialIds.Add(data.rareMaterial[k]);
				}
			}
		}
		// Adds the five item IDs of each weapon customize entry to the same deduplicated list.
		for(int i=0;i<ConstData.Instance.weaponCustomizeData.Length;i++){
			ConstWeaponCustomizeData data = ConstData.Instance.weaponCustomizeData[i];
			if(data != null){
				for(int k=0;k<5;k++){
					if(data.anItemID[k] > 0 && !materialIds.Contains(data.anItemID[k]))
						materialIds.Add(data.anItemID[k]);
				}
			}
		}
		GameWorkData.Instance.aMaterials = materialIds;

		MouseManager_InputPlane.Instance.EnableKey( MouseManager_InputPlane.KeyDisableReason.SwitchScene );

		// Must run before ShopSelectMain receives arListType below, because it sets eListType and
		// the sort button from nCurrentPage.
		ChangeTab(nCurrentPage);

		// The page width is 1% of the screen width. The speed covers one page in 0.2 seconds, e.g.
		// a screen width of 1280 gives 12.8 units at 64 units per second.
		fPageWidth = CameraMain.Instance.wxScreen * 0.01f;
		fSpeed = fPageWidth / 0.2f;

		// The detail page waits one page to the right, so moving the parent to -fPageWidth brings
		// it into view.
		objShopDetail.transform.localPosition = new Vector3(fPageWidth, 0, 0);
		shopDetailScript = objShopDetail.GetComponent<ShopDetail>();

		shopList.GetComponent<ShopSelectMain>().parent = gameObject;
		shopList.GetComponent<ShopSelectMain>().arListType = arListType;
		shopList.GetComponent<ShopSelectMain>().SpecialFilter(nSpecialFilter);
		shopList.GetComponent<ShopSelectMain>().ClearList();
		shopList.GetComponent<ShopSelectMain>().MakeShopList();
		shopList.GetComponent<ShopSelectMain>().ChangePage(nCurrentPage);

		RefreshCount();
	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate();

		// MoveTowards never overshoots and returns the target exactly on the final step, so the
		// equality check below can end the slide.
		if(bSwitching)
		{
			objParent.transform.localPosition = Vector3.MoveTowards(objParent.transform.localPosition, new Vector3(fMoveTo, objParent.transform.localPosition.y, objParent.transform.localPosition.z), fSpeed * Time.deltaTime);
		}
		if(objParent.transform.localPosition.x == fMoveTo)
		{
			bSwitching = false;
		}
	}

	/// <summary>
	/// Returns at once when already in that mode, so a repeated call does not restart the slide.
	/// </summary>
	public void SwitchMode(E_MODE mode)
	{
		if(eMode == mode)				return;
		eMode = mode;
		bSwitching = true;
		
		switch(eMode)
		{
		case E_MODE.MAIN:
			fMoveTo = 0;
			break;
		case E_MODE.DETAIL:
			fMoveTo = -fPageWidth;
			break;
		}
	}

	/// <summary>
	/// Rebuilds the list while keeping the current page, then updates the item counter.
	/// </summary>
	public virtual void RefreshList(){
		shopList.GetComponent<ShopSelectMain>().ClearList();
		shopList.GetComponent<ShopSelectMain>().MakeShopList();
		shopList.GetComponent<ShopSelectMain>().RefreshPage(nCurrentPage);

		RefreshCount();
	}

	/// <summary>
	/// Shows the total item count against the item limit. The count turns to the minus color only
	/// when it is above the limit; equal to the limit stays normal.
	/// </summary>
	public virtual void RefreshCount(){
		int nNowCount = 0;
		int nMaxCount = 0;

		nNowCount = GameData.Instance.selfData.GetTotalItemCount();
		nMaxCount = GameData.Instance.selfData.nItemLimit;


		// The lookup stores the found object into the field passed by ref, so later calls reuse
		// it.
		GameObject objCountParam = GameObjectExtension.FindFromNameInChildWithCache(gameObject, "Count_Param", ref this.objCountParam, int.MaxValue);
		objCountParam.ChangeText(nNowCount.ToString());
		if(nNowCount > nMaxCount)
		{
			objCountParam.SetObjectColor( GameColor.MinusValue );
		}
		else
		{
			objCountParam.SetObjectColor( GameColor.NormalText );
		}
		GameObject objCountMax = GameObjectExtension.FindFromNameInChildWithCache(gameObject, "Count_Max", ref this.objCountMax, int.MaxValue);
		objCountMax.ChangeText(nMaxCount.ToString());
	}


	/// <summary>
	/// ボタン入力を受け取る
	/// </summary>
	/// <param name="name">Name.</param>
	public void OnPushButton(string name)
	{
		// All button input is ignored while a page slide is running.
		if(bSwitching)			return;

		// Back leaves the scene from the list page but only slides back to the list from the
		// detail page.
		if(name == "Back")
		{
			if(eMode == E_MODE.MAIN){
				GameController.Instance.SceneReply_GoShop();
			}else if(eMode == E_MODE.DETAIL){
				SwitchMode(E_MODE.MAIN);
			}
		}
		// Tab buttons are matched by object name against the tabs array, and the matching index
		// becomes the page.
		if(name.Contains("Tab_"))
		{
			for(int i=0;i<tabs.Length;i++)
			{
				if(tabs[i].name == name)
				{
					ChangePage(i);
				}
			}
		}
		if ( objSortButton != null && name == objSortButton.name || name == "FilterClear" )
		{
			OpenSortWindow();
		}

	}


	// ページ切り替え
	public virtual void ChangePage(int nPage)
	{
		// Rebuilds the list for the new page and stores the tab under the current scene kind, so
		// OnStart reopens it.
		nCurrentPage = nPage;

		ChangeTab(nPage);

		shopList.GetComponent<ShopSelectMain>().ClearList();
		shopList.GetComponent<ShopSelectMain>().MakeShopList();
		shopList.GetComponent<ShopSelectMain>().ChangePage(nPage);

		ClientSettingData.E_TAB_KIND kind = ClientSettingData.E_TAB_KIND.eItemBuy;
		if(GameController.Instance.sceneWithNext == GameController.GameScene.ItemList){ kind = ClientSettingData.E_TAB_KIND.eItemList;}
		else if(GameController.Instance.sceneWithNext == GameController.GameScene.ShopSell){ kind = ClientSettingData.E_TAB_KIND.eItemSell;}

		ClientSettingData.Instance.SetTabSetting(kind, nPage);
		ClientSettingData.Instance.Save();
	}

	/// <summary>
	/// Highlights the chosen tab and disables its button so it cannot be pressed again. It does
	/// nothing while the detail page is showing.
	/// </summary>
	public void ChangeTab(int nPage)
	{
		if(eMode != E_MODE.MAIN){return;}

		nCurrentPage = nPage;

		for(int i=0;i<tabs.Length;i++)
		{
			if(i == nPage)
			{
				tabs[i].on = true;
				tabs[i].enable = false;
				tabs[i].textObject.SetObjectColor( GameColor.Dark );
			}
			else
			{
				tabs[i].on = false;
				tabs[i].enable = true;
				tabs[i].textObject.SetObjectColor( GameColor.FixText );
			}
		}
		// nPage must index arListType (0 to 2).
		eListType = arListType[nPage];

		RefreshCount();
		// 20131029 ソートを出現・消失させる
		RefreshSortButton();
	}

	/// <summary>
	/// Ends the billing wait loop in ConfirmItemNum, whose next pass checks the inventory space
	/// again.
	/// </summary>
	public void PurchaseSuccess()
	{
		m_isShopBillingWait = false;
	}

	/// <summary>
	/// 購入数の確認
	/// </summary>
	/// <returns></returns>
	/// <param name="result">Result.</param>
	/// <param name="nStack">所持数</param>
	public IEnumerator ConfirmItemNum(ConfirmResult result, int nStack = 0)
	{
		// Each pass checks space again, so after a limit break or a paid expansion the purchase
		// goes on only if space really opened up.
		while( true )
		{
			// A nonzero nStack means the consumable is already owned and stacks, so no free slot
			// is needed. A total below the limit passes too.
			if(nStack != 0 || GameData.Instance.selfData.GetTotalItemCount() < GameData.Instance.selfData.nItemLimit)
			{
				result.isOK = true;
				break;
			}

			KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();;

			// The limit break window returns eNo to cancel or eOther to go to the shop. Any other
			// choice goes on to the paid expansion offer.
			LimitBreakWindow.Blocked playerLimitBreak = new LimitBreakWindow.Blocked();
			yield return StartCoroutine(playerLimitBreak.LimitBreakWindow(LimitBreakWindow.E_KIND.eItem));

			if(playerLimitBreak.eSelect == LimitBreakWindow.Blocked.E_SELECT.eNo)
			{
				result.isOK = false;
				break;
			}else if(playerLimitBreak.eSelect == LimitBreakWindow.Blocked.E_SELECT.eOther)
			{
				// ショップへ
				GameController.Instance.SceneReply_GoShop();
				result.isOK = false;
				yield break;
			}

			// 課金できないアイテムなら終わり
			ConstShopItemData ShopItem = null;
			// Takes the first shop item with nKind 2 as the paid expansion. If there is none, the
			// purchase is refused.
			foreach(ConstShopItemData shopItemData in GameData.Instance.shopData.GetShopItemList())
			{
				if(shopItemData!=null && shopItemData.nKind == 2)
				{
					ShopItem = shopItemData;
					break;
				}
			}

			if(ShopItem == null){
				result.isOK = false;
				break;
			}
			ShopBillingYesNo yesNoWindow= KTUIRoot.PaymentYesNo( ShopData.E_PAYMENT_TYPE.SHOP_ITEM, ShopItem, gameObject, null );
			yesNoWindow.resultReciever = yesNo;
			while (!yesNo.isSelect) {
				// 決定を押されていない間は処理しない
				yield return null;
			}
			
			// Reset first so a declined payment leaves isOK false.
			result.isOK = false;

			if(!yesNo.isYes){break;}

			// A confirmed payment sets isOK, but the loop still runs again, so the final answer
			// comes from the space check after billing.
			result.isOK = yesNo.isYes;
			m_isShopBillingWait = yesNo.isYes; // 購入ボタンが押された時に課金処理中にする
			while (m_isShopBillingWait) {
				// 購入に成功したら自動でPurchaseSuccess()が呼ばれて終了           失敗したら自動で終了
				yield return null;
			}
		}

	}


	/// <summary>
	/// Ignored while the page is sliding, otherwise runs the full space check and detail open.
	/// </summary>
	public IEnumerator Buy(ConstBaseData itemData)
	{
		if(bSwitching)
		{
			yield break;
		}
		
		yield return StartCoroutine( OnBuy(itemData) );
	}
	

	/// <summary>
	/// Only consumables pass their owned count to the space check. Weapons and equipment pass 0, so
	/// they always need a free slot.
	/// </summary>
	public IEnumerator OnBuy(ConstBaseData itemData)
	{
		int nStack = 0;
		ConfirmResult result = new ConfirmResult();

		if( itemData is ConstConsumablesData)
		{
			nStack = ConsumableDataArrayExtension.GetConsumableCount(GameData.Instance.consumableData, itemData.id);

			yield return StartCoroutine(ConfirmItemNum(result, nStack));

			if(result.isOK){
				// ゲーム内通貨で購入
				OpenItemDetail(itemData);
			}
		}
		else
		{
			yield return StartCoroutine(ConfirmItemNum(result, nStack));

			if(result.isOK)
			{
				OpenItemDetail(itemData);
			}
		}
		
	}

	/// <summary>
	/// Fills the detail page for one of three data types and slides to it. Other types slide to a
	/// detail page that was not refreshed. Nothing happens outside the list page.
	/// </summary>
	public void OpenItemDetail(ConstBaseData itemData)
	{
		if(eMode!=E_MODE.MAIN){return;}

		shopDetailScript.isBuy = true;
		if( itemData is ConstConsumablesData )
		{
			shopDetailScript.mode = ShopDetail.Mode.Consumables;
			shopDetailScript.consumablesData = itemData as ConstConsumablesData;
			shopDetailScript.Refresh();
		}
		else if(itemData is ConstWeaponData)
		{
			shopDetailScript.mode = ShopDetail.Mode.Weapon;
			shopDetailScript.weaponData = itemData as ConstWeaponData;
			shopDetailScript.Refresh();
		}
		else if(itemData is ConstSengokuEquipData)
		{
			shopDetailScript.mode = ShopDetail.Mode.SengokuEquip;
			shopDetailScript.sengokuEquipData = itemData as ConstSengokuEquipData;
			shopDetailScript.Refresh();
		}
		SwitchMode(E_MODE.DETAIL);
	}

	/// <summary>
	/// Sends the quantity only for consumables. Weapons and equipment are bought one at a time.
	/// </summary>
	public void ConfirmBuy(int nNum)
	{
		if(bSwitching)	return;

		switch(shopDetailScript.mode)
		{
		case ShopDetail.Mode.Consumables:
			StartCoroutine( SendBuyConsumable(shopDetailScript.consumablesData, nNum) );
			break;
		case ShopDetail.Mode.SengokuEquip:
			StartCoroutine( SendBuyEquip(shopDetailScript.sengokuEquipData));
			break;
		case ShopDetail.Mode.Weapon:
			StartCoroutine( SendBuyEquip(shopDetailScript.weaponData));
			break;
		}

	}

	/// <summary>
	/// 購入の送信（消費アイテム)
	/// </summary>
	/// <returns>The buy consumable.</returns>
	public IEnumerator SendBuyConsumable(ConstConsumablesData itemData, int nNum)
	{
		// The network call is wrapped in an AsyncProcess. Its first result holds the server reply.
		AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_BuyConsumable, NetworkRecieveData_BuyConsumable>(new NetworkSendData_BuyConsumable(itemData.id, nNum)));

		yield return asyncProcess.WaitEnd();

		if(asyncProcess.isSuccess){

			AsyncProcess_ResultData_Network<NetworkRecieveData_BuyConsumable> resultData
			= asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_BuyConsumable>;

			// Merges the server's updated game data before the list is rebuilt, so counts and the
			// list show the purchase.
			GameData.Instance.RecieveData( resultData.recieveData.gd );


			// Localize applies only to the closing literal. The name and the count are joined
			// around it.
			string getMsg = itemData.name + "\n" + nNum + "個を購入しました。".Localize();

			KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
			yield return StartCoroutine(yesNo.Message(getMsg));

			RefreshList();
			SwitchMode(E_MODE.MAIN);
		}
		else{
			// A failed request sends the player to the title with the error code.
			GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode, true);
		}

	}

	/// <summary>
	/// 購入の送信（武具）
	/// </summary>
	/// <returns>The buy equip.</returns>
	public IEnumerator SendBuyEquip(ConstBaseData itemData)
	{
		// The class type stays None if the data is neither a weapon nor a sengoku equip. That
		// value is still sent.
		EquipItemData.ClassType eType = EquipItemData.ClassType.None;
		string itemName = string.Empty;
		if( itemData is ConstWeaponData )
		{
			ConstWeaponData weaponData = itemData as ConstWeaponData;
			itemName = weaponData.name;
			eType = EquipItemData.ClassType.Weapon;
		}
		if( itemData is ConstSengokuEquipData )
		{
			ConstSengokuEquipData equipData = itemData as ConstSengokuEquipData;
			itemName = equipData.name;
			eType = EquipItemData.ClassType.SengokuEquip;
		}
		
		// Both weapons and sengoku equips use the weapon buy request, told apart by eType.
		AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_BuyWeapon, NetworkRecieveData_BuyWeapon>(new NetworkSendData_BuyWeapon(itemData.id, eType)));
		
		yield return asyncProcess.WaitEnd();
		
		if(asyncProcess.isSuccess){
			
			AsyncProcess_ResultData_Network<NetworkRecieveData_BuyWeapon> resultData
				= asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_BuyWeapon>;
			
			GameData.Instance.RecieveData( resultData.recieveData.gd );

			string getMsg = itemName + "\n1個を購入しました。".Localize();

			KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
			yield return StartCoroutine(yesNo.Message(getMsg));

			RefreshList();
			SwitchMode(E_MODE.MAIN);
		}
		else{
			GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode, true);
		}
		
	}

	/// <summary>
	/// Swiping on the detail page moves the current page off to one side and slides in a clone that
	/// shows the neighbouring item from the list.
	/// </summary>
	protected void OnDetailSideSwipe(bool isRight)
	{
		ShopSelectMain shopSelectScript = shopList.GetComponent<ShopSelectMain>();

		// Does nothing when the list reports no next item.
		if(!shopSelectScript.HasNext()){return;}

		float wx = CameraMain.Instance.wxScreen * 0.01f;

		// Swiping right moves the old page to +wx and starts the new one at -wx, and both move
		// toward their targets.
		shopDetailScript.SetMoveDestination(isRight ? wx:-wx);


		ShopDetail prevScript = shopDetailScript;



		// Clones the current detail object and makes the clone the current one, so the next swipe
		// clones the newest page.
		objShopDetail = (GameObject)Instantiate(objShopDetail, new Vector3(0, 0, 0), Quaternion.identity);
		objShopDetail.name = prevScript.gameObject.name;
		objShopDetail.transform.parent = objParent.transform;

		shopDetailScript = objShopDetail.GetComponent<ShopDetail>();
		// The clone keeps the buy flag and mode, and only the data field for that mode is replaced
		// with the next item.
		shopDetailScript.isBuy = prevScript.isBuy;
		shopDetailScript.mode = prevScript.mode;

		switch(shopDetailScript.mode)
		{
		case ShopDetail.Mode.Consumables:
			shopDetailScript.consumablesData = shopSelectScript.GetNextItem(isRight) as ConstConsumablesData;
			break;
		case ShopDetail.Mode.Weapon:
			shopDetailScript.weaponData = shopSelectScript.GetNextItem(isRight) as ConstWeaponData;
			break;
		case ShopDetail.Mode.SengokuEquip:
			shopDetailScript.sengokuEquipData = shopSelectScript.GetNextItem(isRight) as ConstSengokuEquipData;
			break;
		}

		shopDetailScript.Reposition(isRight ? -wx:wx);
		shopDetailScript.SetMoveDestination(0);
		shopDetailScript.Refresh();
	}



	#region ソート機能

	/// <summary>
	/// The IDs are sort types that ShopSelectMain understands. The same label can have different
	/// IDs per list, e.g. price is 9 for weapons and equipment but 2 for consumables.
	/// </summary>
	protected virtual void InitSortSettings()
	{
		// ※ソートの並び順を変更するときはこちらのリストも自動で変更しないとダメ…
		weaponSortList.Add( new SortTypeInfo( 0, "種類".Localize() ) );
		weaponSortList.Add( new SortTypeInfo( 9, "価格".Localize() ) );
		weaponSortList.Add( new SortTypeInfo( 4, "威力".Localize() ) );
		weaponSortList.Add( new SortTypeInfo( 10, "装填速度".Localize() ) );
		weaponSortList.Add( new SortTypeInfo( 11, "改造上限".Localize() ) );

		equipSortList.Add( new SortTypeInfo( 0, "種類".Localize() ) );
		equipSortList.Add( new SortTypeInfo( 9, "価格".Localize() ) );
		equipSortList.Add( new SortTypeInfo( 6, "生命力".Localize() ) );
		equipSortList.Add( new SortTypeInfo( 7, "攻撃力".Localize() ) );
		equipSortList.Add( new SortTypeInfo( 8, "敏捷性".Localize() ) );

		consumableSortList.Add( new SortTypeInfo( 0, "種類".Localize() ) );
		consumableSortList.Add( new SortTypeInfo( 2, "価格".Localize() ) );
		consumableSortList.Add( new SortTypeInfo( 4, "効果".Localize() ) );
		consumableSortList.Add( new SortTypeInfo( 3, "所持数".Localize() ) );


		// Saved sort settings go straight onto ShopSelectMain. The current-setting property below
		// returns those same objects.
		shopList.GetComponent<ShopSelectMain>().weaponSetting = ClientSettingData.Instance.GetSortSetting(ClientSettingData.E_SORT_KIND.eBuyWeapon);
		shopList.GetComponent<ShopSelectMain>().equipSetting = ClientSettingData.Instance.GetSortSetting(ClientSettingData.E_SORT_KIND.eBuyEquip);
		shopList.GetComponent<ShopSelectMain>().consumableSetting = ClientSettingData.Instance.GetSortSetting(ClientSettingData.E_SORT_KIND.eBuyConsumable);
	}

	// カレントで選択されているリスト（武器? or 装備?）を取得
	protected ArrayList currentSortList
	{
		// Returns null for any list type other than the three tabs.
		get
		{
			switch ( eListType )
			{
			case ShopSelectMain.E_LIST_TYPE.WEAPON:
				{
					return weaponSortList;
				}
			case ShopSelectMain.E_LIST_TYPE.SENGOKU:
				{
					return equipSortList;
				}
			case ShopSelectMain.E_LIST_TYPE.CONSUMABLE:
				{
					return consumableSortList;
				}
			}

			return null;
		}
	}

	/// <summary>
	/// Returns the setting object held by ShopSelectMain, so changes made through it change the
	/// list's own sorting.
	/// </summary>
	protected ClientSettingData.SortSetting currentSortSetting
	{
		get
		{
			switch ( eListType )
			{
			case ShopSelectMain.E_LIST_TYPE.WEAPON:
				{
					return shopList.GetComponent<ShopSelectMain>().weaponSetting;
				}
			case ShopSelectMain.E_LIST_TYPE.SENGOKU:
				{
					return shopList.GetComponent<ShopSelectMain>().equipSetting;
				}
			case ShopSelectMain.E_LIST_TYPE.CONSUMABLE:
				{
					return shopList.GetComponent<ShopSelectMain>().consumableSetting;
				}
			}

			return null;
		}
	}

	/// <summary>
	/// ソート実行後
	/// </summary>
	protected virtual void RefreshSort()
	{
		// Rebuilds with the new sort, then saves the setting for the active list type.
		shopList.GetComponent<ShopSelectMain>().ClearList();
		shopList.GetComponent<ShopSelectMain>().MakeShopList();
		shopList.GetComponent<ShopSelectMain>().RefreshPage(nCurrentPage);

		switch(eListType)
		{
		case ShopSelectMain.E_LIST_TYPE.WEAPON:
			ClientSettingData.Instance.SetSortSetting(ClientSettingData.E_SORT_KIND.eBuyWeapon, shopList.GetComponent<ShopSelectMain>().weaponSetting);
			break;
		case ShopSelectMain.E_LIST_TYPE.SENGOKU:
			ClientSettingData.Instance.SetSortSetting(ClientSettingData.E_SORT_KIND.eBuyEquip, shopList.GetComponent<ShopSelectMain>().equipSetting);
			break;
		case ShopSelectMain.E_LIST_TYPE.CONSUMABLE:
			ClientSettingData.Instance.SetSortSetting(ClientSettingData.E_SORT_KIND.eBuyConsumable, shopList.GetComponent<ShopSelectMain>().consumableSetting);
			break;
		}
		
		ClientSettingData.Instance.Save();
	}
	
	/// <summary>
	/// ソートボタンの表示を更新
	/// </summary>
	protected void RefreshSortButton()
	{
		// Finds the sort entry matching the current sort type and labels the button with its name
		// plus ▼ when not reversed or ▲ when reversed. If no entry matches, the button stays
		// unchanged.
		bool bFilter = true;

		if ( objSortButton != null && currentSortList != null && currentSortSetting != null )
		{
			foreach ( SortTypeInfo tempInfo in currentSortList )
			{
				if ( tempInfo.m_nID == currentSortSetting.nSortType )
				{
					string szDirect = tempInfo.m_szName;

					if ( currentSortSetting.isReverseSort == false )
						szDirect += "▼";
					else
						szDirect += "▲";

					objSortButton.GetComponent<KTUIButton>().SetButtonText( szDirect );

					// On the consumable tab only the special filter marks the button as selected.
					// On the other tabs it is the narrow type or the weapon category, where a
					// value above 0 and other than All counts as filtering.
					if(eListType == ShopSelectMain.E_LIST_TYPE.CONSUMABLE){
						if(nFilter > 0){
							objSortButton.FindFromNameInChild("Selected").SetActive(true);
							objSortButton.GetComponent<KTUIButton>().textObject.SetObjectColor( GameColor.Dark );
						}else{
							objSortButton.FindFromNameInChild("Selected").SetActive(false);
							objSortButton.GetComponent<KTUIButton>().textObject.SetObjectColor( GameColor.FixText );
						}
					}else{
						bool bSelect = false; //選択しているかどうか
						int nNarrow = currentSortSetting.nNarrowType; //絞り込み条件
						if(nNarrow > (int)SortSetting.NarrowType.INVALID && nNarrow != (int)SortSetting.NarrowType.All){
							bSelect |= bFilter;
						}
						if(currentSortSetting.nWeaponCategory > (int)SortSetting.EquipCategoryType.Start &&
						   currentSortSetting.nWeaponCategory != (int)SortSetting.EquipCategoryType.All){
							bSelect |= bFilter;
						}
						if(bSelect){
							objSortButton.FindFromNameInChild("Selected").SetActive(true);
							objSortButton.GetComponent<KTUIButton>().textObject.SetObjectColor( GameColor.Dark );
						}else{
							objSortButton.FindFromNameInChild("Selected").SetActive(false);
							objSortButton.GetComponent<KTUIButton>().textObject.SetObjectColor( GameColor.FixText );
						}

					}
					break;
				}
			}
		}
	}
	
	
	/// <summary>
	/// ソート設定枠を開く
	/// </summary>
	protected void OpenSortWindow()
	{
		// リストサイズ取得
		int nListCount = currentSortList.Count;

		// リストが空じゃなければ設定枠を開く
		if ( nListCount > 0 )
		{
			// idと名称をリスト格納用配列生成
			SortSetting.Item[] aList = new SortSetting.Item[nListCount];

			// リスト格納
			int nIndex;
			for ( nIndex = 0; nIndex < nListCount; nIndex++ )
			{
				SortTypeInfo tempInfo = currentSortList[nIndex] as SortTypeInfo;

				if ( tempInfo != null )
				{
					aList[nIndex] = new SortSetting.Item(tempInfo.m_nID, tempInfo.m_szName);
				}
			}
			
			SortSetting sortSetting;
			// Consumables get the shop sort window, weapons get the window that also has a
			// category, and the remaining type gets narrowing only.
			if(eListType == ShopSelectMain.E_LIST_TYPE.CONSUMABLE){

				bool bSell = true;
				// The sell flag is false only when the next scene is ShopCredit.
				if(GameController.Instance.sceneWithNext == GameController.GameScene.ShopCredit){bSell = false;}

				sortSetting = KTUIRoot.ShopSortSetting( gameObject, currentSortSetting.nSortType, currentSortSetting.isReverseSort, bSell, aList );				
			}else if(eListType == ShopSelectMain.E_LIST_TYPE.WEAPON){
				sortSetting = KTUIRoot.EquipSortSetting (gameObject, currentSortSetting.nSortType, currentSortSetting.nNarrowType, currentSortSetting.nWeaponCategory, 
				                                   currentSortSetting.isReverseSort, aList);

			}else{ //防具のみ
				sortSetting = KTUIRoot.SortSetting( gameObject, currentSortSetting.nSortType, currentSortSetting.nNarrowType,
				                              currentSortSetting.isReverseSort, aList );
			}
			// The opened window's objectHide is cleared.
			sortSetting.objectHide = null;
		}
	}

	/// <summary>
	/// ソート設定:ソート切り替え時( ↑ )
	/// </summary>
	/// <param name="nSortType"></param>
	public void OnSelectSortListUp( int nSortType )
	{
		// The upward choice stores the sort as reversed, then saves it and relabels the button.
		currentSortSetting.nSortType = nSortType;
		currentSortSetting.isReverseSort = true;

		RefreshSort();
		RefreshSortButton();
	}

	/// <summary>
	/// ソート設定:ソート切り替え時( ↓ )
	/// </summary>
	/// <param name="nSortType"></param>
	public void OnSelectSortListDown( int nSortType )
	{
		// The downward choice stores the sort as not reversed, then saves and relabels.
		currentSortSetting.nSortType = nSortType;
		currentSortSetting.isReverseSort = false;

		RefreshSort();
		RefreshSortButton();
	}

	/// <summary>
	/// ソート設定:絞込切り替え時
	/// </summary>
	/// <param name="nNarrowType"></param>
	public void OnSelectNarrowList( int nNarrowType )
	{
		// Changes narrowing on the shared setting object and rebuilds the list on the current
		// page.
		currentSortSetting.nNarrowType = nNarrowType;

		RefreshList();
	}
	public void OnSelectNarrowCategory( int nWeaponCategory )
	{
		// Changes the weapon category on the shared setting object and rebuilds the list the same
		// way.
		currentSortSetting.nWeaponCategory = nWeaponCategory;

		RefreshList();
	}

	#endregion ソート機能


	/// <summary>
	/// Coroutines cannot return values, so ConfirmItemNum writes its answer into this object for
	/// the caller to read after it finishes.
	/// </summary>
	public class ConfirmResult
	{
		public bool isOK;	// 決定ならtrue キャンセルならfalse
	}


}
