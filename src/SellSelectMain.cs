/*
 * Builds the list of the player's own weapons, equips and consumables, and acts on taps in that
 * list, both for selling and for simply viewing owned items (isHave, true when the next scene is
 * ItemList). MakeShopList filters game data into one ArrayList of wrapper objects per tab in
 * addItemList. RefreshPage sorts one tab and creates a button per entry, named
 * "<type>_<position>", while refilling weaponList, sengokuList or consumablesList in the same
 * order. OnPushButton parses that name back into a tab and position, then either opens a status
 * list or broadcasts a sell message to parent. The tab and position it stores (nLastIndex,
 * nLastID) drive the wrap-around stepping in GetNextItem and GetNextEquip.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class SellSelectMain : ShopSelectMain
{
	private ItemStatus itemStatus;
	/// <summary>
	/// Wraps one equip entry for addItemList. Its CompareTo puts unequipped items before equipped
	/// ones (a negative equipped index counts as unequipped), then higher uniqueID first. For
	/// example, this uniqueID 5 against another's 9 returns 1, so this entry sorts after. Any
	/// object that is not an AddItemEquip compares as 1.
	/// </summary>
	protected class AddItemEquip : System.IComparable
	{
		public EquipItemData itemData;

		public AddItemEquip(EquipItemData itemData)
		{
			this.itemData = itemData;
		}

		public int CompareTo(object obj)
		{
			AddItemEquip equip = obj as AddItemEquip;
			if (equip != null) {
				if (itemData != null) {
					int equipedIndex = GameData.Instance.playerData.GetEquipedIndex(itemData);
					int equipID2 = GameData.Instance.playerData.GetEquipedIndex(equip.itemData);
					if (equipedIndex < 0 && equipID2 >= 0) {
						return -1;
					}
					if (equipedIndex >= 0 && equipID2 < 0) {
						return 1;
					}
				}
				if (equip.itemData.uniqueID > itemData.uniqueID) {
					return 1;
				}
				if (equip.itemData.uniqueID < itemData.uniqueID) {
					return -1;
				}
				return 0;
			}
			return 1;
		}
	}

	/// <summary>
	/// Wraps one consumable entry. Its CompareTo orders by nPrice ascending and returns 1 for any
	/// other object type.
	/// </summary>
	protected class AddItemConsumable : System.IComparable
	{
		public ConsumableData itemData;

		public AddItemConsumable(ConsumableData itemData)
		{
			this.itemData = itemData;
		}

		public int CompareTo(object obj)
		{
			AddItemConsumable addConsumable = obj as AddItemConsumable;
			if (addConsumable != null) {
				return itemData.consumable.nPrice.CompareTo(addConsumable.itemData.consumable.nPrice);
			}
			return 1;
		}
	}

	/// <summary>
	/// Sorts a tab from the player's saved sort setting. The setting's nSortType picks the primary
	/// key, and isReverseSort picks the direction.
	/// </summary>
	protected class SellListComparer : IComparer {
	
		private int nSortType;
		private bool isReverse;
		private bool isHave;

		public SellListComparer( ClientSettingData.SortSetting setting, bool _isHave ) {
			nSortType = setting.nSortType;
			isReverse = setting.isReverseSort;
			isHave = _isHave;
		}

		public int CompareWeapon( EquipItemData.Weapon a, EquipItemData.Weapon b ) {
			int ret = 0;
			switch( (WeaponSelectMain.SortType)nSortType ) {
			case WeaponSelectMain.SortType.Favorite:
				// Protected items rank above unprotected ones before the final sign flip.
				if( a.isProtect == true && b.isProtect == false ) ret = 1;
				else if( a.isProtect == false && b.isProtect == true ) ret = -1;
				break;
			case WeaponSelectMain.SortType.GetTime:
				ret = a.uniqueID.CompareTo( b.uniqueID );
				break;
			case WeaponSelectMain.SortType.Weapon_Power:
				{
					int weaponPower1 = a.GetAttack();
					ret = weaponPower1.CompareTo( b.GetAttack() );
				}
				break;
			case WeaponSelectMain.SortType.Weapon_Wait:
				{
					int weaponWait1 = a.GetWaitDisplay();
					ret = weaponWait1.CompareTo( b.GetWaitDisplay() );
				}
				break;
			case WeaponSelectMain.SortType.Kind:
				{
					int kind = a.weapon.nKind;
					ret = kind.CompareTo( b.weapon.nKind );
				}
				break;
			case WeaponSelectMain.SortType.Price:
				{
					int price = a.weapon.nPrice;
					ret = price.CompareTo( b.weapon.nPrice );
				}
				break;
			case WeaponSelectMain.SortType.AddParam:
				{
					int addParam = a.nCustomizeCount;
					ret = addParam.CompareTo( b.nCustomizeCount );
				}
				break;
			case WeaponSelectMain.SortType.Weapon_Max:
				{
					int lv = a.nCustomizeLimit;
					ret = lv.CompareTo( b.nCustomizeLimit );
				}
				break;
			}

			// Ties fall through to nSortID, then price, then id, so only entries with the same
			// weapon id stay equal.
			if( ret == 0 ) ret = a.weapon.nSortID.CompareTo( b.weapon.nSortID );
			if( ret == 0 ) {
				int price2 = a.weapon.nPrice;
				ret = price2.CompareTo( b.weapon.nPrice );
			}
			if( ret == 0 ) ret = a.weapon.id.CompareTo( b.weapon.id );

			// Keeps ret when isReverse is true (ascending) and negates it otherwise, which also
			// flips the tie-breakers. Example: a Price sort with prices 100 and 200 gives -1,
			// which becomes 1 when not reversed, so the dearer item comes first.
			return ret == 0 || isReverse == true ? ret : -ret;
		}

		public int CompareEquip( EquipItemData.SengokuEquip a, EquipItemData.SengokuEquip b ) {
			int ret = 0;
			switch( (WeaponSelectMain.SortType)nSortType ) {
			case WeaponSelectMain.SortType.Favorite:
				if( a.isProtect == true && b.isProtect == false ) ret = 1;
				else if( a.isProtect == false && b.isProtect == true ) ret = -1;
				break;
			case WeaponSelectMain.SortType.GetTime:
				ret = a.uniqueID.CompareTo( b.uniqueID );
				break;
			// For equips, the AddParam sort type compares nLevel rather than a customize count.
			case WeaponSelectMain.SortType.AddParam:
				ret = a.nLevel.CompareTo( b.nLevel );
				break;
			case WeaponSelectMain.SortType.Attack:
				{
					int attack = a.GetAttack();
					ret = attack.CompareTo( b.GetAttack() );
				}
				break;
			case WeaponSelectMain.SortType.HP:
				{
					int hp = a.GetHP();
					ret = hp.CompareTo( b.GetHP() );
				}
				break;
			case WeaponSelectMain.SortType.Speed:
				{
					int speed = a.GetSpeed();
					ret = speed.CompareTo( b.GetSpeed() );
				}
				break;
			case WeaponSelectMain.SortType.Kind:
				{
					int kind = a.sengokuEquip.nKind;
					ret = kind.CompareTo( b.sengokuEquip.nKind );
				}
				break;
			case WeaponSelectMain.SortType.Price:
				{
					int price1 = a.sengokuEquip.nPrice;
					ret = price1.CompareTo( b.sengokuEquip.nPrice );
				}
				break;
			}

			if( ret == 0 ) ret = a.sengokuEquip.nSortID.CompareTo( b.sengokuEquip.nSortID );
			if( ret == 0 ) {
				int price = a.sengokuEquip.nPrice;
				ret = price.CompareTo( b.sengokuEquip.nPrice );
			}
			if( ret == 0 ) ret = a.sengokuEquip.id.CompareTo( b.sengokuEquip.id );

			return ret == 0 || isReverse == true ? ret : -ret;
		}

		/// <summary>
		/// Ordering for consumables is delegated entirely to ConstConsumablesDataExtension.Compare,
		/// with the raw sort type and direction.
		/// </summary>
		public int CompareConsumable( ConsumableData a, ConsumableData b ) {

			return ConstConsumablesDataExtension.Compare( a.consumable, b.consumable, nSortType, isReverse );
		}
		
		int IComparer.Compare( object x, object y ) {
			if( x is AddItemEquip && y is AddItemEquip ) {
				AddItemEquip ap = x as AddItemEquip;
				AddItemEquip bp = y as AddItemEquip;
			
				if( ap != null && bp != null ) {
					// On the sell screen, unequipped items always come before equipped ones,
					// whatever the chosen direction, because this check runs before the reversible
					// comparison.
					if( isHave == false ) {
						int equipA = GameData.Instance.playerData.GetEquipedIndex( ap.itemData );
						int equipB = GameData.Instance.playerData.GetEquipedIndex( bp.itemData );

						if( equipA < 0 && equipB >= 0 ) {
							return -1;
						}
						if( equipA >= 0 && equipB < 0 ) {
							return 1;
						}
					}

					if( ap.itemData is EquipItemData.Weapon && bp.itemData is EquipItemData.Weapon ) {
						return CompareWeapon( ap.itemData as EquipItemData.Weapon, bp.itemData as EquipItemData.Weapon );
					} else if( ap.itemData is EquipItemData.SengokuEquip && bp.itemData is EquipItemData.SengokuEquip ) {
						return CompareEquip( ap.itemData as EquipItemData.SengokuEquip, bp.itemData as EquipItemData.SengokuEquip );
					}
				}
			}
			if( x is AddItemConsumable && y is AddItemConsumable ) {
				AddItemConsumable ap = x as AddItemConsumable;
				AddItemConsumable bp = y as AddItemConsumable;
				return CompareConsumable( ap.itemData, bp.itemData );
			}
			// Pairs of mixed or unmatched types, and equip pairs whose data are not both weapons
			// or both equips, compare as 1.
			return 1;
		}
	}

	/// <summary>
	/// Chooses the owned-list behaviour over the sell behaviour; GetHelpMessage tests the same
	/// condition.
	/// </summary>
	public bool isHave { get { return GameController.Instance.sceneWithNext == GameController.GameScene.ItemList; } }

	/// <summary>
	/// Refilled by RefreshPage in display order and passed to ItemStatusList so the status view can
	/// browse in the same order.
	/// </summary>
	public List<EquipItemData> weaponList = new List<EquipItemData>();
	public List<EquipItemData> sengokuList = new List<EquipItemData>();

	/// <summary>
	/// Status opened by the last OnPushButton; null after a sell tap or when no list was opened.
	/// </summary>
	public ItemStatus ITEM_STATUS { get { return itemStatus; } }

	protected override void OnAwake()
	{
		base.OnAwake();

		Hook_HelpMessage();
	}

	protected override ClientSettingData.SortSetting GetDefaultWeaponSort() {
		ClientSettingData.SortSetting sort = new ClientSettingData.SortSetting();
		// Weapon and equip pages default to sort type 2 in ascending order, since isReverseSort
		// true keeps the comparer's sign.
		sort.nSortType = 2;
		sort.isReverseSort = true;
		return sort;
	}

	protected override ClientSettingData.SortSetting GetDefaultEquipSort() {
		ClientSettingData.SortSetting sort = new ClientSettingData.SortSetting();
		sort.nSortType = 2;
		sort.isReverseSort = true;
		return sort;
	}

	protected override ClientSettingData.SortSetting GetDefaultConsumableSort() {
		ClientSettingData.SortSetting sort = new ClientSettingData.SortSetting();
		sort.nSortType = 0;
		sort.isReverseSort = false;
		return sort;
	}

	public override void RefreshPage(int index)
	{
		// Sorting happens before the buttons are built, so a button's position j is also its index
		// in addItemList[index].
		E_LIST_TYPE id = arListType[index];
		switch( id ) {
		case E_LIST_TYPE.WEAPON:
			// Clears the matching list so that it is rebuilt in exactly this page's sorted order.
			weaponList.Clear();
			addItemList[index].Sort( new SellListComparer( weaponSetting, isHave ) );
			break;
		case E_LIST_TYPE.SENGOKU:
			sengokuList.Clear();
			addItemList[index].Sort( new SellListComparer( equipSetting, isHave ) );
			break;
		case E_LIST_TYPE.CONSUMABLE:
			consumablesList.Clear();
			addItemList[index].Sort( new SellListComparer( consumableSetting, isHave ) );
			break;
		default:
			// Other tabs fall back to ArrayList.Sort(), which uses the wrappers' own CompareTo.
			addItemList[index].Sort();
			break;
		}

		for (int j = 0; j < addItemList[index].Count; j++) {
			UnityEngine.GameObject objectButton = null;
			switch( arListType[index] ) {
			case E_LIST_TYPE.WEAPON:
			{
				AddItemEquip newSellSelectWeaponItem = addItemList[index][j] as AddItemEquip;
				objectButton = UnityEngine.Object.Instantiate( objWeaponButton, new UnityEngine.Vector3(0f, 0f, 0f), UnityEngine.Quaternion.identity) as UnityEngine.GameObject;
				ShopSelectWeaponItem weaponItem = objectButton.GetComponentInChildren<ShopSelectWeaponItem>();
				EquipItemData.Weapon weapon = newSellSelectWeaponItem.itemData as EquipItemData.Weapon;
				weaponItem.itemData = weapon;
				weaponList.Add( weaponItem.itemData );
				weaponItem.isBuy = false;
				weaponItem.isShow = isHave;
				weaponItem.parent = this;
			}
				break;
			case E_LIST_TYPE.SENGOKU:
			{
				AddItemEquip newSellSelectSengokuItem = addItemList[index][j] as AddItemEquip;
				objectButton = UnityEngine.Object.Instantiate( objSengokuButton, new UnityEngine.Vector3(0f, 0f, 0f), UnityEngine.Quaternion.identity) as UnityEngine.GameObject;
				ShopSelectSengokuItem sengokuItem = objectButton.GetComponentInChildren<ShopSelectSengokuItem>();
				EquipItemData.SengokuEquip sengokuEquip = newSellSelectSengokuItem.itemData as EquipItemData.SengokuEquip;
				sengokuItem.itemData = sengokuEquip;
				sengokuList.Add( sengokuItem.itemData );
				sengokuItem.isBuy = false;
				sengokuItem.isShow = isHave;
				sengokuItem.parent = this;
			}
				break;
			case E_LIST_TYPE.CONSUMABLE:
			{
				AddItemConsumable newSellSelectConsumableItem = addItemList[index][j] as AddItemConsumable;
				objectButton = UnityEngine.Object.Instantiate( objConsumaleButton, new UnityEngine.Vector3(0f, 0f, 0f), UnityEngine.Quaternion.identity) as UnityEngine.GameObject;
				ShopSelectConsumableItem consumableitem = objectButton.GetComponentInChildren<ShopSelectConsumableItem>();
				ConsumableData consumableData = newSellSelectConsumableItem.itemData as ConsumableData;
				consumableitem.itemData = consumableData.consumable;
				consumablesList.Add( consumableitem.itemData );
				consumableitem.isBuy = false;
				consumableitem.isHave = isHave;
				consumableitem.parent = this;
			}
				break;
			}

			// OnPushButton depends on this "<type>_<position>" name, for example "WEAPON_3", to
			// find the entry again.
			objectButton.name = arListType[index] + "_" + j;
			// Points the button's receiver at this object, whose OnPushButton handles the names
			// built above.
			objectButton.GetComponent<KTUIListButton>().messageReciever = gameObject;
			UI_List.AddListItem(objectButton);
		}

		// Adds a "FilterClear" button only when a filter is on and it actually hides items;
		// OnPushButton forwards that name to parent.
		if( IsFilterOn( index ) && IsFiltered( index ) ) {
			if( objFilterButton != null ) {
				UnityEngine.GameObject objectButton = UnityEngine.Object.Instantiate( objFilterButton, new UnityEngine.Vector3(0f, 0f, 0f), UnityEngine.Quaternion.identity) as UnityEngine.GameObject;
				objectButton.name = "FilterClear";
				objectButton.GetComponent<KTUIListButton>().messageReciever = gameObject;
				UI_List.AddListItem(objectButton);
			}
		}
	}

	/// <summary>
	/// Returns false, with a localized label in text, when the item is currently equipped.
	/// Otherwise it returns true with text left null, which includes a null item.
	/// </summary>
	protected bool isEnabled( EquipItemData item, out string text ) {
		text = null;
		if( item != null ) {
			PlayerData equiped = GameData.Instance.playerData.GetEquipedData( item );
			if( equiped != null ) {
				text = "装備中".Localize();
				return false;
			}
		}
		return true;
	}

	public override void MakeShopList()
	{
		// Rebuilds every tab from scratch, one ArrayList per entry of arListType.
		addItemList = new ArrayList[arListType.Length];
		for (int i = 0; i < arListType.Length; i++) {
			addItemList[i] = new ArrayList();
			switch( arListType[i] ) {
			case E_LIST_TYPE.WEAPON:
			{
				EquipItemData.Weapon[] weaponArray = GameData.Instance.equipItemData.GetWeaponArray();
				for (int j = 0; j < weaponArray.Length; j++)
				{
					// Keeps a weapon only if its job bits overlap the narrow mask. Example:
					// uEnableJob 0b0101 with mask 0b0100 gives 4, so the weapon is kept.
					if (((long)weaponArray[j].weapon.uEnableJob & weaponSetting.nNarrowType) > 0)
					{
						addItemList[i].Add(new AddItemEquip(weaponArray[j]));
					}
				}
			}
				break;
			case E_LIST_TYPE.SENGOKU:
			{
				EquipItemData.SengokuEquip[] sengokuArray = GameData.Instance.equipItemData.GetSengokuArray();
				for (int j = 0; j < sengokuArray.Length; j++)
				{
					bool isAdd = true;
					if (((long)sengokuArray[j].sengokuEquip.uEnableJob & equipSetting.nNarrowType) <= 0)
					{
						isAdd = false;
					}
					if (equipSetting.nWeaponCategory > 0 &&
					    (1 << ConstData.Instance.weaponKind[sengokuArray[j].sengokuEquip.nKind].nCategory - 1 & equipSetting.nWeaponCategory) <= 0) {
						isAdd = false;
					}
					if( isAdd == true ) {
						addItemList[i].Add(new AddItemEquip(sengokuArray[j]));
					}
				}
			}
				break;
			case E_LIST_TYPE.CONSUMABLE:
			{
				ConsumableData[] consumableArray = GameData.Instance.consumableData;
				for (int j = 0; j < consumableArray.Length; j++)
				{
					// Only held consumables (non-null, nNum > 0) are listed. Special filter 1
					// keeps usable items, 2 keeps favourites, and 3 keeps ids in aMaterials. Any
					// other positive value adds nothing, and 0 or less adds all of them.
					if (consumableArray[j] != null && consumableArray[j].nNum > 0)
					{
						if( nSpecialFilter > 0 ) {
							if( nSpecialFilter == 1 && consumableArray[j].consumable.isUsable == true ) {
								addItemList[i].Add(new AddItemConsumable(consumableArray[j]));
							}
							else if( nSpecialFilter == 2 ) {
								ConsumableData consumableData = GameData.Instance.consumableData.GetConsumableItem( consumableArray[j].consumable.id );
								if( consumableData != null && consumableData.bFavorite == true ) {
									addItemList[i].Add(new AddItemConsumable(consumableArray[j]));
								}
							}
							else if( nSpecialFilter == 3 && GameWorkData.Instance.aMaterials.Contains( consumableArray[j].consumable.id ) == true ) {
								addItemList[i].Add(new AddItemConsumable(consumableArray[j]));
							}
						}
						else {
							addItemList[i].Add(new AddItemConsumable(consumableArray[j]));
						}
					}
				}
			}
				break;
			}
		}

		FinishAdd();
	}

	/// <summary>
	/// Counts the entries the tab could show with no filter, using the same held-count rule as
	/// MakeShopList for consumables. Example: 10 weapons with 7 listed returns true; an empty
	/// source returns false.
	/// </summary>
	public override bool IsFiltered( int index ) {
		int cnt = 0;

		switch( arListType[index] ) {
		case E_LIST_TYPE.WEAPON: {
			EquipItemData.Weapon[] weaponArray = GameData.Instance.equipItemData.GetWeaponArray();
			if( weaponArray != null ) cnt = weaponArray.Length;
			break;
		}
		case E_LIST_TYPE.SENGOKU: {
			EquipItemData.SengokuEquip[] sengokuArray = GameData.Instance.equipItemData.GetSengokuArray();
			if( sengokuArray != null ) cnt = sengokuArray.Length;
			break;
		}
		case E_LIST_TYPE.CONSUMABLE: {
			ConsumableData[] consumableArray = GameData.Instance.consumableData;
			if( consumableArray != null ) cnt = Array.FindAll( consumableArray, ( ConsumableData x ) => {
				return x != null && x.nNum > 0;
			} ).Length;
			break;
		}
		}

		return cnt > 0 && cnt > addItemList[index].Count;
	}

	#region 売却処理

	public void OnPushButton(string name)
	{
		if( name == "FilterClear" ) {
			parent.SendMessage( "OnPushButton", (object)name, UnityEngine.SendMessageOptions.DontRequireReceiver );
			return;
		}

		// Recovers the tab type (parsed case-insensitively) and the sorted position from a name
		// such as "SENGOKU_2".
		string typeName = name.SplitName( 0, '_' );
		int id = name.SplitNameInt( 1, '_' );

		E_LIST_TYPE listType = (E_LIST_TYPE)Enum.Parse( typeof( E_LIST_TYPE ), typeName, true );

		int index = Array.IndexOf( arListType, listType );

		// Remembered for GetNextItem, HasNext and GetNextEquip, which step from this entry.
		nLastIndex = index;
		nLastID = id;
		
		ItemStatusList list = null;
		if( listType == E_LIST_TYPE.WEAPON || listType == E_LIST_TYPE.SENGOKU )
		{
			AddItemEquip addItem = addItemList[index][id] as AddItemEquip;
			// The owned-list view opens a status list over the page's items. On the sell screen
			// the item is instead broadcast to parent to be sold.
			if( isHave == true ) {
				if( listType == E_LIST_TYPE.WEAPON ) {
					list = KTUIRoot.ItemStatusList( weaponList.ToArray(), addItem.itemData, gameObject );
				}
				else {
					list = KTUIRoot.ItemStatusList( sengokuList.ToArray(), addItem.itemData, gameObject );
				}
			}
			else {
				parent.BroadcastMessage("SellEquip", addItem.itemData);
			}
		}
		else
		{
			AddItemConsumable addItem = addItemList[index][id] as AddItemConsumable;
			if( isHave == true ) {
				ConsumableData consumableData = addItem.itemData as ConsumableData;
				list = KTUIRoot.ItemStatusList( consumablesList.ToArray(), consumableData.consumable, true, gameObject );
			}
			else {
				parent.BroadcastMessage("SellConsumable", addItem.itemData);
			}
		}
		itemStatus = (list != null ? list.itemStatus : null);
	}

	/// <summary>
	/// Moves to the neighbouring entry in the last tapped tab and returns its consumable. This
	/// assumes that tab holds AddItemConsumable entries, and it returns null before any tap.
	/// </summary>
	public ConstConsumablesData GetNextItem( bool isRight ) {
		if( nLastIndex < 0 || nLastID < 0 ) return null;

		int id = GetNextID( isRight );
		nLastID = id;

		AddItemConsumable addConsumable = addItemList[nLastIndex][id] as AddItemConsumable;
		return addConsumable.itemData.consumable;
	}

	/// <summary>
	/// A tab of 0 or 1 entries has no next item. For consumables any other entry counts, while
	/// equipment needs another entry that is neither equipped nor protected.
	/// </summary>
	public bool HasNext() {
		if( nLastIndex < 0 ) return false;
		if( addItemList[nLastIndex] == null ) return false;
		if( addItemList[nLastIndex].Count <= 1 ) return false;
		if( addItemList[nLastIndex][0] is AddItemConsumable ) return true;

		for( int i = 0; i < addItemList[nLastIndex].Count; ++i ) {
			if( i != nLastID ) {
				AddItemEquip equip = addItemList[nLastIndex][i] as AddItemEquip;
				if( GameData.Instance.playerData.GetEquipedData( equip.itemData ) != null ) continue;
				if( equip.itemData.isProtect == true ) continue;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Keeps stepping, and wrapping, past entries that are null, equipped or protected. The HasNext
	/// check first confirms that some other entry qualifies, and that is what lets the loop end.
	/// </summary>
	public EquipItemData GetNextEquip( bool isRight ) {
		if( nLastIndex < 0 || nLastID < 0 ) return null;
		if( HasNext() == false ) return null;

		int id;
		AddItemEquip addEquip;
		do {
			id = GetNextID( isRight );
			nLastID = id;
			addEquip = addItemList[nLastIndex][id] as AddItemEquip;
		} while( addEquip.itemData == null || GameData.Instance.playerData.GetEquipedData( addEquip.itemData ) != null || addEquip.itemData.isProtect == true );

		return addEquip.itemData;
	}

	/// <summary>
	/// Right moves to the lower index and left to the higher, each wrapping. Example with 5
	/// entries: from 0, right gives 4; from 4, left gives 0.
	/// </summary>
	private int GetNextID( bool isRight ) {
		int id = 0;
		if( isRight == true ) {
			id = nLastID - 1;
			if( id < 0 ) id = addItemList[nLastIndex].Count - 1;
		}
		else {
			id = nLastID + 1;
			if( id >= addItemList[nLastIndex].Count ) id = 0;
		}
		return id;
	}
	#endregion

	/// <summary>
	/// Only consumable data is forwarded to parent as "ConsumableUse"; other parameter types are
	/// ignored.
	/// </summary>
	public void OnItemUse( object param ) {
		if( param is ConstConsumablesData ) {
			ConstConsumablesData consumableData = param as ConstConsumablesData;
			parent.BroadcastMessage( "ConsumableUse", consumableData );
		}
	}

	public override string GetHelpMessage()
	{
		if( GameController.Instance.sceneWithNext == GameController.GameScene.ItemList ) {
			return "所持しているアイテムの一覧です。".Localize();
		}
		return "アイテムなどを売却し、クレジットを入手します。".Localize();
	}

	/// <summary>
	/// Rebuilds the list so a changed protect flag shows in the Favorite sort and in the equipment
	/// skipped by HasNext and GetNextEquip.
	/// </summary>
	public void OnItemProtectSet() {
		RefreshList();
	}
}
