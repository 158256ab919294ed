/*
 * Selection dialog for consumables, built on SelectDlgBase. One of the SetMode_ methods chooses
 * the data source, the filters and the sort options, and the overrides in this class supply that
 * data to the base class. Sort settings sit in one static object that is shared by every instance.
 * It is loaded from ClientSettingData on first use and written back whenever the sort changes.
 * Changes to the sort or to favorites raise flags on the parent root object.
 */
using UnityEngine;

public class ConsumableSelectMain : SelectDlgBase<ConsumableSelectItem, ConsumableData>
{
	/// <summary>
	/// These values are stored as ints in the settings' nSortType and passed to
	/// ConstConsumablesDataExtension.Compare.
	/// </summary>
	public enum SortType
	{
		None              = 0,
		Default           = 1,
		Price             = 2,
		Num               = 3,
		Effect            = 4,
	}

	public enum Mode
	{
		None,

		SelectConsumable,
		SelectFavorites,
		SelectHistory,
	}

	/// <summary>
	/// Stays None until a SetMode_ method is called, and while it is None the item count is 0 and
	/// no data is returned.
	/// </summary>
	public Mode mode
	{
		get;
		private set;
	}

	ConsumableData selectedConsumableData;

	public ConsumableSelectRoot objParent { get; set; }

	/// <summary>
	/// Static, so every dialog instance reads and writes the same settings; it is created lazily by
	/// GetSettings, ResetSettings or SetSettingsInside.
	/// </summary>
	private static SelectDlgBase<ConsumableSelectItem, ConsumableData>.SelectDlgSettings __Settings;
	public ConsumableSelectMain()
	{
		mode                = Mode.None;

		methodSelected      = "OnSelectItem";
		methodCanceled      = "OnCancelSelectItem";

		IsShowNarrowSort = false;
	}

	/// <summary>
	/// The first call loads the stored settings; later calls return the cached object until
	/// SetSettings or ResetSettings changes it.
	/// </summary>
	public override SelectDlgBase<ConsumableSelectItem, ConsumableData>.SelectDlgSettings GetSettings()
	{
		if (__Settings == null)
		{
			SetSettings();
		}

		return __Settings;
	}

	/// <summary>
	/// Leaves nNarrowType as it is on an existing object and sets an ascending Effect sort.
	/// </summary>
	public static void ResetSettings()
	{
		if (__Settings == null)
		{
			__Settings = new SelectDlgBase<ConsumableSelectItem, ConsumableData>.SelectDlgSettings();
		}

		__Settings.nSortType = (int)SortType.Effect;
		__Settings.isReverseSort = false;
	}

	/// <summary>
	/// Also refreshes the sort button text, so it must run after the sort entries have been added.
	/// </summary>
	private void SetSettingsInside(int sortType, int narrowType, bool bReverseSort)
	{
		if (__Settings == null)
		{
			__Settings = new SelectDlgBase<ConsumableSelectItem, ConsumableData>.SelectDlgSettings();
		}

		__Settings.nSortType    = sortType;
		__Settings.nNarrowType  = narrowType;
		__Settings.isReverseSort = bReverseSort;

		SetSortButtonText();
	}
	public void SetSettings()
	{
		ClientSettingData.SortSetting settings = ClientSettingData.Instance.GetSortSetting(ClientSettingData.E_SORT_KIND.eSelectConsumable);
		var sortSetting                        = settings;
		if (settings != null)
		{
			// A negative stored sort type is replaced with Effect before the values are applied.
			if (sortSetting.nSortType < 0)
			{
				sortSetting.nSortType = (int)SortType.Effect;
			}
			SetSettingsInside(sortSetting.nSortType, sortSetting.nNarrowType, sortSetting.isReverseSort);
		}
		else
		{
			// If nothing is stored, the defaults from ResetSettings are used.
			ResetSettings();
		}
	}

	/// <summary>
	/// Persists the new sort at once and flags the parent so it can pick up the change.
	/// </summary>
	protected override void SortSettingSave(int nSortType, int nNarrowType, bool isReverseSort)
	{
		ClientSettingData.SortSetting sortSetting = new ClientSettingData.SortSetting();
		sortSetting.nSortType = nSortType;
		sortSetting.nNarrowType = nNarrowType;
		sortSetting.isReverseSort = isReverseSort;
		ClientSettingData.Instance.SetSortSetting(ClientSettingData.E_SORT_KIND.eSelectConsumable, sortSetting);
		ClientSettingData.Instance.Save();
		if (objParent != null)
		{
			objParent.bUpdateSettings = true;
		}
	}


	protected override void OnAwake()
	{
		base.OnAwake();

		Hook_HelpMessage();
	}
	
	/// <summary>
	/// Offers three sort entries without Price, then loads the stored sort so the button text
	/// matches one of those entries.
	/// </summary>
	public void SetMode_SelectConsumable(ConsumableData consumableData)
	{
		mode = Mode.SelectConsumable;
		
		selectedConsumableData = consumableData;
		
		isAutoFinish = false;

		sortTypeInfo.Add(new SortTypeInfo((int)SortType.Default, StringExtension.Localize("種類")));
		sortTypeInfo.Add(new SortTypeInfo((int)SortType.Effect,  StringExtension.Localize("効果")));
		sortTypeInfo.Add(new SortTypeInfo((int)SortType.Num,     StringExtension.Localize("所持数")));

		SetSettings();
	}

	public void SetMode_SelectFavorites(ConsumableData consumableData)
	{
		mode = Mode.SelectFavorites;
		
		selectedConsumableData = consumableData;
	
		isAutoFinish = false;
	
		sortTypeInfo.Add(new SortTypeInfo((int)SortType.Default, StringExtension.Localize("種類")));
		sortTypeInfo.Add(new SortTypeInfo((int)SortType.Effect,  StringExtension.Localize("効果")));
		sortTypeInfo.Add(new SortTypeInfo((int)SortType.Num,     StringExtension.Localize("所持数")));

		SetSettings();
	}

	/// <summary>
	/// Adds no sort entries and does not load settings; GetItemSortResult returns 0 in this mode,
	/// so the history order is left as it is.
	/// </summary>
	public void SetMode_SelectHistory(ConsumableData consumableData)
	{
		mode = Mode.SelectHistory;
		
		selectedConsumableData = consumableData;

		isAutoFinish = false;
	}

	protected override int GetItemNum()
	{
		switch (mode)
		{
		case Mode.SelectConsumable:
			return GameData.Instance.consumableData.Length;
		case Mode.SelectFavorites:
			return GameData.Instance.consumableData.Length;
		case Mode.SelectHistory:
			// Must match the ten slots that GetHistory allocates.
			return 10;
		}
		
		return 0;
	}
	
	/// <summary>
	/// nID is used as an array index here, and history mode rebuilds the history array on every
	/// call.
	/// </summary>
	protected override ConsumableData GetItemData(int nID)
	{
		switch (mode)
		{
		case Mode.SelectConsumable:
			return GameData.Instance.consumableData[nID];
		case Mode.SelectFavorites:
			return GameData.Instance.consumableData[nID];
		case Mode.SelectHistory:
			return GameData.Instance.consumableData.GetHistory()[nID];
		}
		
		return null;
	}

	protected override bool isAdd (ConsumableData consumableData)
	{
		if (consumableData == null)
		{
			// Null passes in every mode, which covers empty history slots and the remove entry
			// added in OnAddItem.
			return true;
		}

		switch (mode)
		{
		case Mode.SelectConsumable:
			if (consumableData.nNum <= 0)
			{
				return false;
			}
			break;

		case Mode.SelectFavorites:
			if (! consumableData.bFavorite)
			{
				return false;
			}
			break;

		case Mode.SelectHistory:
			break;
		}

		// After the mode filter, non-battle items are excluded in all modes; consumablesData is
		// indexed by the item's nID.
		ConstConsumablesData constItemData = ConstData.Instance.consumablesData[consumableData.nID];
		if (constItemData.IsNotBattleItem)
		{
			return false;
		}

		return true;
	}

	protected override bool isEnabled (ConsumableData consumableData, out string text)
	{
		text = null;

		// An assault ban disables the item in any mode and sets the label text before the mode is
		// checked.
		if (consumableData != null)
		{
			ConstConsumablesData constItemData = ConstData.Instance.consumablesData[consumableData.nID];
			if (GameWorkData.Instance.isAssaultFormation && constItemData.IsAssaultBannedItem)
			{
				text = StringExtension.Localize("使用不可");	// 強襲戦アイテムは非アクティブ
				return false;
			}
		}

		switch (mode)
		{
		case Mode.SelectConsumable:
			return true;

		case Mode.SelectFavorites:
			// A favorite with nNum 0 is still listed by isAdd, but it shows as disabled here.
			return ((consumableData == null) || (consumableData.nNum > 0));	// 数はゼロは数えない

		case Mode.SelectHistory:
			return ((consumableData == null) || (consumableData.nNum > 0));	// 数はゼロは数えない
		}

		return true;
	}

	protected override void OnAddItem()
	{
		switch (mode)
		{
		case Mode.SelectConsumable:
		case Mode.SelectFavorites:
		case Mode.SelectHistory:
			// When something is already chosen, an entry with ID -1 and null data is added before
			// the base items so the current choice can be cleared.
			if (selectedConsumableData != null)
			{
				AddItem(-1, null, StringExtension.Localize("（はずす）"));
			}
			break;
		}

		base.OnAddItem();
	}

	/// <summary>
	/// Both list modes use the same comparator with the current sort type; the trailing true is
	/// passed through to Compare as given.
	/// </summary>
	protected override int GetItemSortResult (ConsumableData consumableData, ConsumableData consumableDataComp)
	{
		switch (mode)
		{
		case Mode.SelectConsumable:
			return ConstConsumablesDataExtension.Compare(consumableData.consumable, consumableDataComp.consumable, GetSettings().nSortType, true);

		case Mode.SelectFavorites:
			return ConstConsumablesDataExtension.Compare(consumableData.consumable, consumableDataComp.consumable, GetSettings().nSortType, true);
		}
		
		return 0;
	}
		
	protected override void OnDetail(ConsumableData consumableData)
	{
		// Passes the whole sorted list so the detail view can step to neighbouring items.
		KTUIRoot.ItemStatusList(sortedItemList, consumableData, gameObject);
	}

	// お気に入り変更
	public void OnItemFavoriteSet()
	{
		// Rebuilding the list runs isAdd again, so in favorites mode an item that is no longer a
		// favorite drops out.
		UpdateList();

		if (objParent != null)
		{
			objParent.bUpdateFavorites = true;
		}
	}
}
