/// <summary>
/// Drives a selection dialog over ConstData's war god table in one of two modes. The mode decides
/// the saved sort slot, which entries are listed or enabled, and whether a "remove" row is added.
/// Sort settings live in one static object shared by every instance; they are loaded from
/// ClientSettingData and saved back there. The detail view gets owned war gods in the current
/// sorted order, rebuilt lazily after each item refresh. Results go out under the message names set
/// in the constructor.
/// </summary>
public class WarGodSelectMain : SelectDlgBase<WarGodFrame, ConstWarGodData> {
    public enum Mode {
        None = 0,			//指定無し
        ShowAll = 1,
        WarGodSelect = 2,		//守護神選択
    }

    /// <summary>
    /// The mode must be set before OnAwake, which configures the dialog from it.
    /// </summary>
    public WarGodSelectMain.Mode mode;

    private WarGodStatusList warGodStatus;
    public UnityEngine.GameObject objWarGodHave;
    public UnityEngine.GameObject objWarGodMax;
    /// <summary>
    /// Static, so whichever instance last loaded or reset settings decides the sort order for all
    /// instances.
    /// </summary>
    private static SelectDlgBase<WarGodFrame, ConstWarGodData>.SelectDlgSettings __Settings;

    private WarGodData[] __sortedCache;

    public WarGodSelectMain() {
        this.methodSelected = "OnSelectWarGod";
        this.methodCanceled = "OnCancelSelectWarGod";
    }

    /// <summary>
    /// Mode None maps to eINVALID, which turns off both loading and saving of sort settings.
    /// </summary>
    private ClientSettingData.E_SORT_KIND settingsKind {
        get {
            switch (this.mode) {
            case Mode.ShowAll:
                return ClientSettingData.E_SORT_KIND.eWarGodShow;
            case Mode.WarGodSelect:
                return ClientSettingData.E_SORT_KIND.eWarGodSelect;
            default:
                return ClientSettingData.E_SORT_KIND.eINVALID;
            }
        }
    }

    public override SelectDlgBase<WarGodFrame, ConstWarGodData>.SelectDlgSettings GetSettings()
    {
        // In None mode SetSettings returns early and creates nothing, so this can still return
        // null.
        if (WarGodSelectMain.__Settings == null) {
            this.SetSettings();
        }
        return WarGodSelectMain.__Settings;
    }

	/// <summary>
	/// Sets sort type 1, reversed; the narrow type keeps whatever value it had.
	/// </summary>
	public static void ResetSettings()
	{
		if( (WarGodSelectMain.__Settings == null) ) {
			WarGodSelectMain.__Settings = new SelectDlgBase< WarGodFrame, ConstWarGodData >.SelectDlgSettings();
		}
		WarGodSelectMain.__Settings.nSortType = 1;
		WarGodSelectMain.__Settings.isReverseSort = true;
	}

	private void SetSettingsInside(int sortType, int narrowType, bool bReverseSort)
	{
		if( (WarGodSelectMain.__Settings == null) ) {
			WarGodSelectMain.__Settings = new SelectDlgBase< WarGodFrame, ConstWarGodData >.SelectDlgSettings();
		}
		WarGodSelectMain.__Settings.nSortType = sortType;
		WarGodSelectMain.__Settings.nNarrowType = narrowType;
		WarGodSelectMain.__Settings.isReverseSort = bReverseSort;
		this.SetSortButtonText();
	}
	public void SetSettings()
	{
		if( (this.settingsKind == ClientSettingData.E_SORT_KIND.eINVALID) ) {
			return;
		}

		ClientSettingData.SortSetting sortInfo = ClientSettingData.Instance.GetSortSetting(this.settingsKind);
		if( (sortInfo != null) ) {
			// A negative stored sort type becomes 2, the name sort added in OnAwake. The change is
			// written into the fetched setting object.
			if (sortInfo.nSortType < 0) {
				sortInfo.nSortType = 2;
			}

			this.SetSettingsInside(sortInfo.nSortType, sortInfo.nNarrowType, sortInfo.isReverseSort);
		}
		else {
			// With no stored setting the defaults apply, and the sort button text is not refreshed
			// on this path.
			ResetSettings();
		}
	}

	protected override void SortSettingSave( int nSortType, int nNarrowType, bool isReverseSort)
	{
		if( this.settingsKind == ClientSettingData.E_SORT_KIND.eINVALID ) {
			return;
		}

		ClientSettingData.SortSetting sortInfo = new ClientSettingData.SortSetting();
		sortInfo.nSortType = nSortType;
		sortInfo.nNarrowType = nNarrowType;
		sortInfo.isReverseSort = isReverseSort;

		// The new setting is stored and then written out at once.
		ClientSettingData.Instance.SetSortSetting(this.settingsKind, sortInfo);
		ClientSettingData.Instance.Save();
	}

    protected override void OnAwake() {
        base.OnAwake();

        switch (this.mode) {
        case Mode.ShowAll:
		    // ShowAll always starts from the default sort and ignores saved settings.
		    this.IsShowNarrowSort = false;
            this.isAutoFinish = false;
            this.multiSelect = false;
			ResetSettings();
            break;
        case Mode.WarGodSelect:
		    this.IsShowNarrowSort = false;
            this.isAutoFinish = true;
            this.multiSelect = false;
		    // Sort choices 2 to 4 exist only in select mode, and the saved setting is loaded after
		    // they are added.
		    this.sortTypeInfo.Add( new WarGodSelectMain.SortTypeInfo(2, StringExtension.Localize("名前")));
		    this.sortTypeInfo.Add( new WarGodSelectMain.SortTypeInfo(3, StringExtension.Localize("レベル")));
		    this.sortTypeInfo.Add( new WarGodSelectMain.SortTypeInfo(4, StringExtension.Localize("種別")));
			SetSettings();
	        break;
        }
    }

    protected override void OnStart()
    {
        base.OnStart();
        GameObjectExtension.ChangeText( this.objWarGodHave, WarGodDataExtension.Count( GameData.Instance.warGodData ).ToString());
        GameObjectExtension.ChangeText( this.objWarGodMax, ConstWarGodData.ReleaseCount.ToString());
    }

    //表示するアイテム数を返す
    protected override int GetItemNum()
    {
        return ConstData.Instance.warGodData.Length;
    }
    //対象IDのアイテムデータを取得する
    protected override ConstWarGodData GetItemData(int nID)
    {
        // ID 0 and out-of-range IDs give null, so table slot 0 is never shown as a war god.
        return nID > 0 && nID < ConstData.Instance.warGodData.Length ? ConstData.Instance.warGodData[nID] : null;
    }

    //表示対象かどうか
    protected override bool isAdd(ConstWarGodData item){
        switch (this.mode) {
        case Mode.WarGodSelect:
            if (DebugData.Instance.isDebugBattleMenu) {
                // A null item is the "remove" row. In debug mode the nSortID check is dropped, but
                // ownership is still required.
                return item == null || WarGodDataExtension.Get(GameData.Instance.warGodData, item.id) != null;
            }
            return item == null || (item.nSortID > 0 && WarGodDataExtension.Get(GameData.Instance.warGodData, item.id) != null);
        case Mode.ShowAll:
            // ShowAll lists every entry with a positive nSortID, owned or not; the debug menu
            // lists all.
            return DebugData.Instance.isDebugBattleMenu || item == null || item.nSortID > 0;
        default:
            return (item != null && item.nSortID > 0);
        }
    }

    //アイテムを追加するかどうか

    protected override bool isItemAdd(ConstWarGodData item)
    {
        return this.isAdd(item);
    }

    //無効にするか
    protected override bool isEnabled(ConstWarGodData warGod, out string text){
        text = string.Empty;
        // The selected war god is disabled with a label; unowned ones are disabled with empty
        // text.
        if( GameWorkData.Instance.nSelectedWarGod > 0 && warGod != null && warGod.id == GameWorkData.Instance.nSelectedWarGod ) {
            text = "選択中";
            return false;
        }
        if( warGod != null && WarGodDataExtension.Get(GameData.Instance.warGodData, warGod.id) == null ) {
            return false;
        }
        return true;
    }

    //ソート結果
    protected override int GetItemSortResult(ConstWarGodData a, ConstWarGodData b)
    {
        return ConstWarGodData.Compare(a, b, this.GetSettings().nSortType);
    }

    //守護神の詳細
    protected override void OnDetail( ConstWarGodData data) {
        // The null check stops a second status view from opening; OnWarGodStatusExit clears it
        // again.
        if( this.warGodStatus == null && data != null ) {
            WarGodData d = WarGodDataExtension.Get( GameData.Instance.warGodData, data.id);
            if( d != null ) {
                this.warGodStatus = KTUIRoot.WarGodStatusList( this.SortedData, d, true, this.gameObject, this.mode == Mode.ShowAll);
                this.warGodStatus.warGodStatus.gameObject.Open();
            }
        }
    }

    //守護神詳細を閉じた時
    public void OnWarGodStatusExit() {
        this.warGodStatus = null;
    }

    protected override void OnAddItem()
    {
        switch (this.mode) {
        case Mode.WarGodSelect:
            // Select mode adds the remove row with ID -1 only while a war god is selected; ShowAll
            // always adds it, with ID 0.
            if( (GameWorkData.Instance.nSelectedWarGod > 0) ) {
                this.AddItem( -1, null, StringExtension.Localize("（はずす）"));
            }
            break;
        case Mode.ShowAll:
            this.AddItem( 0, null, StringExtension.Localize("（はずす）"));
            break;
        default:
            break;
        }
        base.OnAddItem();

		// The cache is dropped after the list is rebuilt, so SortedData follows the new order.
		__sortedCache = null;
    }

    private WarGodData[] SortedData {
        get {
            if (this.__sortedCache == null) {
                System.Collections.Generic.List< WarGodData > list = new System.Collections.Generic.List< WarGodData >();
                ConstWarGodData[] sortedItems = this.sortedItemList;
                for (int i = 0; i < sortedItems.Length; i++) {
                    ConstWarGodData c = sortedItems[i];
                    // Null entries, invalid entries and unowned war gods are skipped, so the array
                    // holds only owned data, in list order.
                    if (c != null && c.isValid()) {
                        WarGodData d = WarGodDataExtension.Get(GameData.Instance.warGodData, c.id);
                        if (d != null) {
                            list.Add(d);
                        }
                    }
                }
		        this.__sortedCache = list.ToArray();
            }
            return this.__sortedCache;
        }
    }


    protected override void OnPushButtonOthers(string name){
        switch(this.mode){
        case Mode.ShowAll:
        {
            // Only ShowAll reacts to the confirm button.
            if (name == "Button_Confirm") {
                objectReciever.SendMessage( "ConfirmSelection", UnityEngine.SendMessageOptions.DontRequireReceiver);
            }
            break;
        }
        }
    }
}
