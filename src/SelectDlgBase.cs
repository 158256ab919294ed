/*
 * Generic base for a list-selection dialog. A subclass supplies raw items through GetItemNum and
 * GetItemData; the base filters them with isItemAdd and isAdd and sorts them through
 * AddItemListItems.CompareTo. It then builds one SelectDlgItem per entry, either at once or later
 * through ListItemDummy placeholders, and wires each to a KTUIListButton that reports presses back
 * to OnPushButton. A press becomes a single, multiple, must-decide or detail-only action, and the
 * outcome is delivered as a Result through OnSelected and a SendMessage to objectReciever.
 * Multi-selection numbers survive list rebuilds and page changes in savedSelectedItems. That
 * dictionary, plus the selected flags of the rows in itemScripts, makes up the selection count,
 * and any change to sort or filter state must be followed by UpdateList and the Update refreshers.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// 選択ダイアログの基底クラス
/// </summary>
/// <typeparam name="SelectDlgItem">リストアイテムのコンポーネント</typeparam>
/// <typeparam name="DlgItemData">idを返すアイテムのデータ型</typeparam>
public abstract class SelectDlgBase<SelectDlgItem, DlgItemData> : KTUIWindowBase
    where SelectDlgItem : SelectDlgItemBase<DlgItemData>
    where DlgItemData : class
{
    /// <summary>
    /// Prefab cloned once per list row. When rows are created lazily, AddFinish also clones it once
    /// off to the side to measure its bounds.
    /// </summary>
    public GameObject objectItem;       //リストに表示するSelectDlgItemオブジェクト
    /// <summary>
    /// Rows are added with AddListItem and removed with DeleteAllItems. Every created button gets
    /// this object as its listUI.
    /// </summary>
    public KTUIListBox listUI;          //SelectDlgItemを格納するリストボックス

    /// <summary>
    /// Destroyed in OnStart unless the dialog is multi-select or mustDecide, because only those
    /// modes read a "Decide" press.
    /// </summary>
    public GameObject objectDecide;     //決定ボタン
    public GameObject objectSort;       //ソートボタン
    /// <summary>
    /// Activated by SetSortButtonText while a non-default narrowing or filter is in effect. The
    /// sort button text turns dark at the same time.
    /// </summary>
    public GameObject objectSortSelected;       //ソートボタン

    /// <summary>
    /// When this button is pressed, OnPushButton either applies the current expedition's
    /// instructions as filters or clears them. Which one happens depends on objComptSelected.
    /// </summary>
    public GameObject objCompat;       //相性絞り込みボタン
    /// <summary>
    /// Its activeSelf is the toggle state that the objCompat press reads. SetSortButtonText
    /// recomputes it from the settings.
    /// </summary>
    public GameObject objComptSelected;         //相性絞り込みボタン

    /// <summary>
    /// Destroyed and set to null in OnStart when narrowTypeInfo is empty. The null then disables
    /// the narrow branch of OnPushButton.
    /// </summary>
    public GameObject objectNarrow;     //絞り込みボタン

    //ソートボタンに使用するテーブル
    public ArrayList sortTypeInfo = new ArrayList();

    //絞り込みボタンに使用するテーブル
    public ArrayList narrowTypeInfo = new ArrayList();

    //強制的に複数選択にする
    protected bool bForceMultiSelect;

    /// <summary>
    /// Receives methodSelected (with a Result) and methodCanceled through SendMessage with
    /// DontRequireReceiver, so a receiver without the method is skipped without error.
    /// </summary>
    public GameObject objectReciever;   //返事を返すオブジェクト名
    //選択完了したメソッド呼び出し名
    public string methodSelected = "OnSelectItem";
    //キャンセルしたときに呼び出すメソッド名
    public string methodCanceled = "OnCancelSelectItem";

    //選択完了したとき自動的にSelectDlgを終了するかどうか
    public bool isAutoFinish = true;
    //決定時にフラッシュしない場合
    public bool isFlashOnPush = true;

    //選択せず詳細表示のみ行う
    public bool isShowOnly = false;
    /// <summary>
    /// When set, every created row or dummy gets an AnimationSlide. OnStart then turns off
    /// listUI.isUseVisibleRect so rows that are still moving in are not culled.
    /// </summary>
    public bool isShowAnime = false;
    /// <summary>
    /// When set, OnStart plays the dialog sound effect after the list has been built.
    /// </summary>
    public bool isOpenSe = false;
    public SE_ID se_Show = SE_ID.None;

    /// <summary>
    /// Added to the slide delay after each created row. With 0.2, the rows on the shown page start
    /// at 0, 0.2, 0.4 and so on. Rows skipped by the pager add nothing.
    /// </summary>
    public float showAnimeDelay = 0.2f;
    public float showAnimeTime = 0.35f;

    //ボタン押下の後、何秒後に終了するか
    public float fTimeDisable = 0.5f;
    //自動終了しない場合に選択状態を表示する
    public bool dispSelectAuto = false;
    /// <summary>
    /// When set, OnChangeScene treats a scene change as a cancel: it sends methodCanceled and
    /// finishes if isAutoFinish is set.
    /// </summary>
    public bool isCallOnChangeScene = false;
    //項目が無い時に項目が無いことを示すアイテムを追加する
    public bool isAutoNoData;

    //項目が無い時に表示するテキスト
    public GameObject objEmptyListText;
    /// <summary>
    /// Localized and written into objEmptyListText each time AddFinish runs.
    /// </summary>
    public string sEmptyText = "NO DATA";

    /// <summary>
    /// Rows built directly in AddFinish start inactive when this is set. The lazy
    /// CreateListItemRequest path does not read it.
    /// </summary>
    public bool isRenderBoundedItemOnly;
    //ダミーを登録して項目を後から作成する
    public bool isActiveCreateItem;

    /// <summary>
    /// While this root reports an animation, OnPushButton ignores every press.
    /// </summary>
    public HomeOverlayUIRoot overlayUIRoot;

    //選択可能な最大数
    public int nMaxSelect = 1;

    /// <summary>
    /// Created on the first GetSettings call, unless a subclass overrides GetSettings to supply its
    /// own instance.
    /// </summary>
    private SelectDlgSettings __defaultSettings;

    /// <summary>
    /// Sets the starting values of the auto-properties. nOnlySelectID of -1 means no selection
    /// lock, and nulls sort first by default.
    /// </summary>
    public SelectDlgBase()
    {
        objectHide = null;
        nItemNum = 0;
        mustDecide = false;
        selectCancelOk = false;
        nOnlySelectID = -1;
        bDoubleSort = false;
        bScrollToEnd = false;
        bNullItemTop = true;
    }

    //このIDの項目しか選択させない
    protected int nOnlySelectID
    {
        // When zero or more, only the item with this ID can be picked, and cancel, sort, narrow
        // and any other buttons are ignored.
        get;
        set;
    }

    //複数選択かどうか
    public bool multiSelect
    {
        // Also true when bForceMultiSelect is set, even with nMaxSelect still at 1.
        get { return nMaxSelect > 1 || bForceMultiSelect; }
        // Setting true removes the limit with int.MaxValue; setting false brings the limit back to
        // a single item.
        set { nMaxSelect = value ? int.MaxValue : 1; }
    }

    public GameObject objectHide
    {
        // Cameras under this object are disabled in OnStart and enabled again in Finish, so it is
        // hidden only while the dialog is open.
        get;
        set;
    }

    //設定を保持するクラス
    public class SelectDlgSettings
    {
        //ソート対象の種類で使用する(一般ソート)
        public int nSortType { get; set; }

        //絞込状態に使用する
        private int __nNarrowType { get; set; }
        /// <summary>
        /// Class narrowing stored as a bit mask. SetSortButtonText and the compat handler test bit
        /// (jobType - 1) of it.
        /// </summary>
        public int nNarrowType
        {
            get { return __nNarrowType; }
            set
            {
                __nNarrowType = value;
                // When NetConf.IsCommonJobOpen is false, 31 is stored as 15. Callers that pass 31
                // read 15 back.
                if (__nNarrowType == 31
                    && !NetConf.IsCommonJobOpen)
                {
                    __nNarrowType = 15;
                }
            }
        }

        //正順、逆順の判定に使用する
        public bool isReverseSort { get; set; }

        //レアリティ絞り込みで使用する
        public int nRarities { get; set; }  //レアリティ絞り込みで使用する

        //パワー絞り込みで使用する
        public BitArray baPowers { get; set; }

        //パワー絞り込みがかかっているかどうか
        public bool bPowerSet { get; set; }

        //アビリティ絞り込みで使用する
        public int nPassiveID { get; set; }

        //レベル絞り込みで使用する
        public int nLevelRange { get; set; }

        //性別絞り込みで使用する
        public int nSex { get; set; }

        //相性絞り込みで使用する
        public int nCompat { get; set; }

        //武器カテゴリ絞り込み用
        public int nWeaponCategory { get; set; }

        //コンストラクタ
        public SelectDlgSettings()
        {
            nSortType     = 0;
            nNarrowType   = 0;
            isReverseSort = false;
            nRarities     = 0;
            // 128 bits. SetFilter and the compat code index it directly by power ID, so IDs must
            // stay below 128.
            baPowers      = new BitArray(128);
            bPowerSet     = false;
            nPassiveID    = 0;
            // -1 here, so the "nLevelRange > 0" tests in IsFilterOn and SetSortButtonText treat a
            // new settings object as having no level filter.
            nLevelRange   = -1;
            nSex          = 0;
            nCompat       = 0;
            nWeaponCategory = 0;
        }
    }

    /// <summary>
    /// Every read and write of sort or filter state goes through this call, so an override can make
    /// several dialogs share one settings object.
    /// </summary>
    public virtual SelectDlgSettings GetSettings()
    {
        if (__defaultSettings == null)
        {
            __defaultSettings = new SelectDlgSettings();
        }
        return __defaultSettings;
    }

    //選択結果を格納するクラス
    public class Result
    {
        public DlgItemData item;
        public DlgItemData[] items;     //複数選択に使用する
        public bool isOK;

        /// <summary>
        /// Single-item result. items is a one-element array holding the same value, so handlers can
        /// read either field. isOK starts true, and a CheckSelected override may clear it.
        /// </summary>
        public Result(DlgItemData p)
        {
            item = p;
            items = new DlgItemData[1];
            items[0] = p;
            isOK = true;
        }

        /// <summary>
        /// A null array, which GetSelectedItem returns when nothing is selected, leaves both fields
        /// null. Otherwise item is the first element.
        /// </summary>
        public Result(DlgItemData[] p)
        {
            if (p != null)
            {
                item = p[0];
                items = p;
            }
            else
            {
                item = null;
                items = null;
            }
            isOK = true;
        }
    };

    //ソートボタンの設定値を保持する
    public class SortTypeInfo
    {
        /// <summary>
        /// ID and display name of one menu entry. It is used for both sortTypeInfo and
        /// narrowTypeInfo, and the ID is handed back through SetSortType or SetNarrowType.
        /// </summary>
        public int m_nID;
        public string m_szName;

        public SortTypeInfo(int nID, string szName)
        {
            m_nID = nID;
            m_szName = szName;
        }
    }

    /// <summary>
    /// リストにアイテム追加をするときに使用する一時領域
    /// </summary>
    private class AddItemListItems : IComparable
    {
        /// <summary>
        /// Back-reference to the dialog, used in CompareTo for GetItemSortResult and for the
        /// current reverse flag.
        /// </summary>
        private SelectDlgBase<SelectDlgItem, DlgItemData> script;
        public int nID;
        public DlgItemData item;
        public string emptyString;
        public bool bNullItemTop;

        /// <summary>
        /// Marks the filter-clear row added by AddFilterClearItem. CompareTo always sorts it after
        /// every other row.
        /// </summary>
        public bool bIsFilterClear;

        /// <summary>
        /// bNullItemTop is copied when the entry is built, so changing the dialog's property later
        /// does not affect entries already queued.
        /// </summary>
        public AddItemListItems(SelectDlgBase<SelectDlgItem, DlgItemData> s, int id, DlgItemData i, string e, bool b)
        {
            script = s;
            nID = id;
            item = i;
            emptyString = e;
            bNullItemTop = b;
        }

        /// <summary>
        /// アイテムのソート用関数
        /// 降順はisReverceSortにより受け取ったIDを-1にして送っているから
        /// </summary>
        public int CompareTo(object obj)
        {
            // Order of precedence: filter-clear rows go last, then null items go first or last by
            // bNullItemTop, then GetItemSortResult decides, and ties fall back to nID.
            DlgItemData p = (obj as AddItemListItems).item;
            if (bIsFilterClear)
            {
                if ((obj as AddItemListItems).bIsFilterClear)
                {
                    return 0;
                }
                return 1;
            }
            else if ((obj as AddItemListItems).bIsFilterClear)
            {
                return -1;
            }

            // When both sides hold null items they compare equal. The flag read is this entry's
            // copy of bNullItemTop.
            if (item == null)
            {
                if (p == null)
                {
                    return 0;
                }
                else if (bNullItemTop)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }
            if (p == null)
            {
                if (bNullItemTop)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }

            // The subclass result is direction-neutral; the reverse flag is applied only below and
            // never to the ID tie-break.
            int result = script.GetItemSortResult(item, p);
            if (result == 0)
            {
                // When the subclass reports a tie, a lower nID comes first whatever the direction.
                // For example, IDs 3 and 5 give -2, so ID 3 goes ahead.
                return nID - (obj as AddItemListItems).nID;
            }

            // A subclass result of -1 with isReverseSort false becomes +1, so the normal direction
            // puts the higher-ranked item first. Reverse mode keeps the subclass order.
            return script.GetSettings().isReverseSort == true ? result : -result;
        }
    };


    /// <summary>
    /// IDに対応するアイテムデータを返す
    /// </summary>
    protected abstract DlgItemData GetItemData(int nID);

    /// <summary>
    /// リストに追加するアイテムの数を返す
    /// </summary>
    virtual protected int GetItemNum()
    {
        // Returns 0 by default, so AddAllItem and the pager counts find nothing unless it is
        // overridden.
        return 0;
    }

    /// <summary>
    /// listUIに追加するアイテムのワークエリア
    /// </summary>
    private ArrayList addItemList = new ArrayList();

    /// <summary>
    /// 項目と一時領域を保持する
    /// </summary>
    private Dictionary<int, object> itemScripts = new Dictionary<int, object>();

    /// <summary>
    /// 選択済みアイテムを保存する
    /// </summary>
    private Dictionary<object, int> savedSelectedItems = new Dictionary<object, int>();

    /// <summary>
    /// listUI表示対象外のアイテムを保存する
    /// </summary>
    private List<DlgItemData> hiddenItemList = new List<DlgItemData>();

    /// <summary>
    /// リストに項目を追加する
    /// </summary>
    protected void AddItem(int nID, DlgItemData item, string emptyString = null)       //id と アイテム
    {
        // Items that isAdd rejects are neither counted nor queued. AddFinish only sees what
        // reaches addItemList.
        if (!isAdd(item))
        {
            return;
        }

        // nItemNum counts queued rows, including the filter-clear and no-data rows. AddFinish
        // shows objEmptyListText only while it is zero.
        ++nItemNum;
        addItemList.Add(new AddItemListItems(this, nID, item, emptyString, bNullItemTop));  //ワークに登録する
    }

    protected void AddFilterClearItem(string szText = null)
    {
        if (szText == null)
        {
            // Default caption used when no text is given.
            szText = "表示されていない\n武将がいます";
        }

        ++nItemNum;
        // The item is null and the row is named "FilterClear" in AddFinish. Pressing it opens the
        // sort window through OnPushButton.
        AddItemListItems aili = new AddItemListItems(this, 99999, null, szText, bNullItemTop);
        aili.bIsFilterClear = true;
        addItemList.Add(aili);
    }

    public void CreateListItemRequest(ListItemDummy scriptDummy)
    {
        // Builds the real row for a dummy placed by AddFinish in isActiveCreateItem mode. The
        // queued AddItemListItems travels in scriptDummy.data.
        AddItemListItems aili = scriptDummy.data as AddItemListItems;
        DlgItemData item = aili.item;
        String emptyString = aili.emptyString;
        int nID = aili.nID;
        // Only the row added by AddFinish when the list is empty carries Int32.MinValue, and only
        // with isAutoNoData set.
        bool isEmptyString = isAutoNoData && nID == Int32.MinValue;

        GameObject obj = Instantiate(objectItem) as GameObject;
        // Copies the dummy's name ("Item_<id>", "NoData" or "FilterClear"). OnPushButton splits
        // the button name to get the item ID back, so the name must match.
        obj.name = scriptDummy.gameObject.name;

        SelectDlgItem script = obj.GetComponent<SelectDlgItem>();
        script.emptyString = emptyString; //テキストの配置用のテキストを置いておく
        script.itemData = item;

        //リスト項目ボタンへの置き換え処理
        KTUIListButton btn = null;

        // The no-data row keeps no button of either kind, so it cannot be pressed. btn stays null
        // and no listUI link is made.
        if (isEmptyString)
        {
            //NOテキスト表示と、リストボタンのはずす処理をする
            btn = obj.GetComponent<KTUIListButton>();
            if (btn == null)
            {
                KTUIButton b = obj.GetComponent<KTUIButton>();
                if (b != null)
                {
                    UnityEngine.Object.Destroy(b);
                }
            }
            else
            {
                UnityEngine.Object.Destroy(btn);
            }
            btn = null;
        }
        else
        {
            btn = obj.GetComponent<KTUIListButton>();
            if (btn == null)
            {
                KTUIButton b = obj.GetComponent<KTUIButton>();
                if (b != null)
                {
                    UnityEngine.Object.Destroy(b);
                }
                // A plain KTUIButton is swapped for a KTUIListButton, so every pressable row
                // reports through the list-button path.
                btn = obj.AddComponent<KTUIListButton>();
            }
            btn.objFlashOnPush = script.objFlashOnPush;
            btn.ignoreDisable = script.objIgnoreDisable;
            // Long touch sends the press to OnPushButtonLong, which opens OnDetail for item rows.
            btn.mouseProcessType = MouseProcessType.LongTouch;
            // Presses from this button reach this dialog's OnPushButton and OnPushButtonLong.
            btn.messageReciever = gameObject;

            if (!isFlashOnPush)
            {
                btn.isFlashOnPush = false;
            }

            //決定ボタンしかない時か、複数選択の時は選択時に1時間置く必要が無い
            if (multiSelect || mustDecide)
            {
                // In multi-select or must-decide mode a tap only toggles a highlight, so there is
                // no push delay.
                btn.pushDelayMin = 0f;
            }

            script.buttonScript = btn;  // ここで初めて参照渡しする

            string reason;
            // A disabled row keeps a white disable colour, so its greyed look comes from
            // script.Disable rather than from button tinting.
            if (!isEnabled(item, out reason))
            {
                script.Disable(reason);
                btn.color_disable = Color.white;
            }
            else if (isShowNormalText(item, out reason))
            {
                script.ShowNormalText(true, reason);
            }

            // Checked after isEnabled, so an already-selected item gets the DisableSp look even
            // when it was also disabled.
            if (isAlreadySelected(item, out reason))
            {
                script.DisableSp(reason);
                btn.color_disable = Color.white;
            }

            if (isItemNameChange(item, out reason))
            {
                script.ItemNameChange(reason);
            }


            //複数選択かつ選択可能の場合は"選択中"にする
            if (multiSelect && isSelected(item))
            {
                // Unlike the direct path in AddFinish, savedSelectedItems is not read here, so the
                // row gets the next free number.
                script.Selected(true, GetSelectedCount() + 1);
            }
        }
        //リストボタンコンポーネントが存在する場合は表示リストUIを登録をする
        if (btn != null)
        {
            // Set after the row is configured and only for rows that have a button.
            btn.listUI = listUI.gameObject;
        }

        //表示位置を整えて登録
        obj.ToChildObject(scriptDummy.gameObject);

        OnAddItem_Add(obj, script);

        // Dictionary.Add throws on a duplicate key, so IDs passed to AddItem must be unique within
        // one build.
        itemScripts.Add(nID, script);      //いろいろなアクセスのために登録しておく

        // Links the dummy to its real child so the dummy can track the created row.
        scriptDummy.objChild = obj;
    }

    //リストに拾ったリストを登録する処理
    protected void AddFinish()
    {
        // After filtering shrinks the list, a page index past the end would show nothing, so
        // paging restarts at page 0.
        if (IsUsePager && nCurrentPage >= nPages)
        {
            nCurrentPage = 0;
        }

        OnAddItemBegin();

        // Entries from the previous build are dropped before new rows register. Selection counting
        // over itemScripts therefore sees only this build.
        itemScripts.Clear();

        //ソっトしてからIDでソートする
        addItemList.Sort();
        // Runs a second ArrayList.Sort on the already sorted list when bDoubleSort is set.
        if (bDoubleSort)
        {
            addItemList.Sort();
        }

        //順番が決まったアイテムの登録をする
        hiddenItemList.Clear();

        // Count taken before the no-data row is appended. It is bumped by one when that row is
        // added.
        int nAddNum = addItemList.Count;

        // With isAutoNoData, an empty list gets one null row with ID Int32.MinValue. It is
        // appended after sorting, so CompareTo never sees it.
        if (isAutoNoData && nAddNum <= 0)
        {
            //項目が無いことを示すテキストを表示する
            ++nItemNum;
            ++nAddNum;
            addItemList.Add(new AddItemListItems(this, Int32.MinValue, null, null, bNullItemTop));
        }

        float fItemDelay = 0.0f;                            //順番の移動演出用
        List<DlgItemData> dataList = new List<DlgItemData>();

        Rect rect = new Rect();
        // One row prefab is cloned off to the side only to read its bound; that size is applied to
        // every dummy and the clone is then destroyed.
        if (isActiveCreateItem)
        {
            //のちのちのためのアイテム作成
            GameObject objDummy = Instantiate(objectItem, new Vector3(-10000f, 0f, 1.0f), Quaternion.identity) as GameObject;
            rect = objDummy.GetBound(true, false);
            // Moves the rect's origin from the corner to the centre, keeping width and height.
            rect = new Rect(rect.xMin + rect.width * 0.5f, rect.yMin + rect.height * 0.5f, rect.width, rect.height);
            Destroy(objDummy);
        }

        bool isFilterClear = false;
        // Walks the sorted queue. Every entry goes into dataList, but only entries inside the
        // current page get a row.
        for (int i = 0; i < nAddNum; ++i)
        {
            AddItemListItems aili = addItemList[i] as AddItemListItems;
            DlgItemData item = aili.item;
            // dataList keeps the full sorted order, including other pages and null rows, for
            // sortedItemList.
            dataList.Add(item);

            if (IsUsePager)
            {
                // Rows with index outside [nPageStartIndex, nPageEndIndex) are kept only in
                // hiddenItemList. With 10 per page and page 1, indices 10 to 19 are shown.
                if (i < nPageStartIndex || i >= nPageEndIndex)
                {
                    hiddenItemList.Add(item);
                    continue;
                }
            }

            int nID = aili.nID;
            bool isEmptyString = isAutoNoData && nID == Int32.MinValue;
            String emptyString = aili.emptyString;

            bool bIsFilterClear = aili.bIsFilterClear;
            // Remembered so the empty-list text stays hidden when the only row is the filter-clear
            // prompt.
            isFilterClear |= bIsFilterClear;

            // Lazy path: a placeholder of the measured size is added instead of the real row, and
            // CreateListItemRequest builds the row later.
            if (isActiveCreateItem)
            {
                //アイテムダミー
                GameObject objDummy = Instantiate(SpriteCorrecter.GetPrefab(SpriteCorrecter.Prefab.ListItemDummy), new Vector3(-10000f, 0f, 1.0f), Quaternion.identity) as GameObject;
                if (isEmptyString)
                {
                    objDummy.name = "NoData";
                }
                else if (bIsFilterClear)
                {
                    objDummy.name = "FilterClear";
                }
                else
                {
                    objDummy.name = "Item_" + nID.ToString();
                }
                // The dummy is scaled to the measured row size, and its bound below covers the
                // unit square, so the list can lay it out like a real row.
                objDummy.transform.localScale = new Vector3(rect.width, rect.height, 1f);

                KTUIBoundObject bobj = objDummy.AddComponent<KTUIBoundObject>();
                bobj.bound = new Rect(0f, 0f, 1f, 1f);

                objDummy.GetComponent<ListItemDummy>().objRoot = this.gameObject;
                // CreateListItemRequest reads this back to learn the ID, item and caption.
                objDummy.GetComponent<ListItemDummy>().data = aili;

                //一括登録きてーい
                if (isShowAnime)
                {
                    // Each row slides in from an offset of -6.4 on x. The delay grows per row, so
                    // rows arrive one after another.
                    AnimationSlide slide = objDummy.AddComponent<AnimationSlide>();
                    slide.posAnime = new Vector2(-6.4f, 0);
                    slide.animeDelay = fItemDelay;
                    slide.animeLength = showAnimeTime;
                    slide.se_Slide = se_Show;
                    slide.objVisibleCheck = objDummy;
                    slide.UpdateProcess();

                    // Only rows that get created advance the delay. Rows on other pages do not.
                    fItemDelay += showAnimeDelay;
                }

                listUI.AddListItem(objDummy);
            }
            else
            {
                // Created far from the visible area; listUI.AddListItem places it in the list
                // below.
                GameObject obj = Instantiate(objectItem, new Vector3(-10000f, 0f, 1.0f), Quaternion.identity) as GameObject;


                if (isEmptyString)
                {
                    obj.name = "NoData";
                }
                else if (bIsFilterClear)
                {
                    obj.name = "FilterClear";
                }
                else
                {
                    obj.name = "Item_" + nID.ToString();
                }

                // The row starts inactive.
                if (isRenderBoundedItemOnly)
                {
                    obj.SetActive(false);
                }

                SelectDlgItem script = obj.GetComponent<SelectDlgItem>();
                script.emptyString = emptyString; //テキストの配置用のテキストを置いておく
                script.itemData = item;

                if (isShowAnime)
                {
                    AnimationSlide slide = obj.AddComponent<AnimationSlide>();
                    slide.posAnime = new Vector2(-6.4f, 0);
                    slide.animeDelay = fItemDelay;
                    slide.animeLength = showAnimeTime;
                    slide.se_Slide = se_Show;
                    // An item can name its own object to test for visibility; otherwise the whole
                    // row is used.
                    if (script.objShowCheck == null)
                    {
                        slide.objVisibleCheck = obj;
                    }
                    else
                    {
                        slide.objVisibleCheck = script.objShowCheck;
                    }
                    slide.UpdateProcess();

                    fItemDelay += showAnimeDelay;
                }

                //リストボタンへの置き換え処理
                KTUIListButton btn = null;
                // No-data row: any button component is removed so the row is inert.
                if (isEmptyString)
                {
                    //NOテキスト表示と、リストボタンのはずす処理をする
                    //割り込みイベント対応の処理をする
                    btn = obj.GetComponent<KTUIListButton>();
                    if (btn == null)
                    {
                        KTUIButton b = obj.GetComponent<KTUIButton>();
                        if (b != null)
                        {
                            UnityEngine.Object.Destroy(b);
                        }
                    }
                    else
                    {
                        UnityEngine.Object.Destroy(btn);
                    }
                }
                else
                {
                    btn = obj.GetComponent<KTUIListButton>();
                    if (btn == null)
                    {
                        KTUIButton b = obj.GetComponent<KTUIButton>();
                        if (b != null)
                        {
                            UnityEngine.Object.Destroy(b);
                        }
                        // Same swap as in CreateListItemRequest, so every pressable row has a
                        // KTUIListButton.
                        btn = obj.AddComponent<KTUIListButton>();
                    }
                    btn.objFlashOnPush = script.objFlashOnPush;
                    btn.ignoreDisable = script.objIgnoreDisable;
                    btn.mouseProcessType = MouseProcessType.LongTouch;
                    btn.messageReciever = gameObject;

                    if (!isFlashOnPush)
                    {
                        btn.isFlashOnPush = false;
                    }

                    //決定ボタンしかない時か、複数選択の時は選択時に1時間置く必要が無い
                    if (multiSelect || mustDecide)
                    {
                        btn.pushDelayMin = 0f;
                    }

                    script.buttonScript = btn;  //ここで初めて参照渡しする

                    string reason;
                    if (!isEnabled(item, out reason))
                    {
                        script.Disable(reason);
                        btn.color_disable = Color.white;
                    }
                    else if (isShowNormalText(item, out reason))
                    {
                        script.ShowNormalText(true, reason);
                    }

                    if (isAlreadySelected(item, out reason))
                    {
                        script.DisableSp(reason);
                        btn.color_disable = Color.white;
                    }

                    if (isItemNameChange(item, out reason))
                    {
                        script.ItemNameChange(reason);
                    }

                    //複数選択かつ選択可能の場合は"選択中"にする
                    if (multiSelect && script.itemData != null && savedSelectedItems.ContainsKey(script.itemData))
                    {
                        // A selection saved earlier (another page or before a rebuild) gets its
                        // number back. It is then removed from the saved set so GetSelectedCount
                        // does not count it twice.
                        script.Selected(true, savedSelectedItems[script.itemData]);
                        savedSelectedItems.Remove(script.itemData);
                    }
                    else if (multiSelect && isSelected(item))
                    {
                        // Items that the subclass reports as selected, but that were never saved,
                        // take the next number after the current count.
                        script.Selected(true, GetSelectedCount() + 1);
                    }

                    // Runs after this row's own selection is settled. Once the cap is reached,
                    // every row not selected is disabled.
                    if (!script.isSelected() && multiSelect && GetSelectedCount() >= nMaxSelect)
                    {
                        script.Disable();
                    }
                }

                // The subclass hook runs before the row joins listUI and itemScripts.
                OnAddItem_Add(obj, script);

                listUI.AddListItem(obj);


                // Registered by ID so OnPushButton, SetSelectItem and the Update methods can reach
                // the row.
                itemScripts.Add(nID, script);      //いろいろなアクセスのために登録しておく
            }
        }

        // Items on other pages that the subclass reports as selected are numbered into
        // savedSelectedItems, so counts and Decide still include them.
        foreach (DlgItemData data in hiddenItemList)
        {
            if (isSelected(data) && !savedSelectedItems.ContainsKey(data))
            {
                savedSelectedItems.Add(data, GetSelectedCount() + 1);
            }
        }

        if (objEmptyListText != null)
        {
            // Visible only when nothing was queued and there is no filter-clear row. Because the
            // auto no-data row adds to nItemNum, the text stays hidden when isAutoNoData is set.
            objEmptyListText.SetActive(nItemNum == 0 && !isFilterClear);
            objEmptyListText.ChangeText(sEmptyText.Localize());
        }

        OnAddItemFinish();

        // Full sorted data for this build, including items on other pages and the nulls of the
        // no-data and filter-clear rows.
        sortedItemList = dataList.ToArray();

        addItemList.Clear();

        // Run after rows exist, so the page indicators match the nPages computed from the current
        // filters.
        RefreshPageSwitches();

        //リストは一番上から表示する
        if (!bScrollToEnd)
        {
            listUI.ScrollToTop();
        }
        else
        {
            listUI.ScrollToEnd();
        }
    }

    /// <summary>
    /// リストUIに出さない場合はfalseにする
    /// </summary>
    virtual protected bool isAdd(DlgItemData item)
    {
        // Items rejected here are left out by AddItem. They are also left out of
        // nTotalValidItemCount, which is used for paging and IsFilterOn.
        return true;
    }

    /// <summary>
    /// 項目に選択可能を設定する
    /// </summary>
    virtual protected bool isEnabled(DlgItemData item, out string text)
    {
        // Returns true by default. A false result greys the row out with the text returned in
        // text, and OnPushButton then refuses to select it.
        text = null;
        return true;
    }

    /// <summary>
    /// 選択済み表示を設定する
    /// </summary>
    virtual protected bool isAlreadySelected(DlgItemData item, out string text)
    {
        text = null;
        return false;
    }

    /// <summary>
    /// 項目に選択中を設定する
    /// </summary>
    virtual protected bool isSelected(DlgItemData item)
    {
        // In multi-select mode, AddFinish, CreateListItemRequest and UpdateSelectedStatus ask this
        // whether an item counts as selected.
        return false;
    }

    /// <summary>
    /// 項目に選択されたシークエンスを返してください。
    /// </summary>
    virtual protected int getSelectSequence(DlgItemData item)
    {
        // UpdateSelectedStatus uses this value as the shown number of a selected item and as the
        // number stored for saved items.
        return 0;
    }

    virtual protected bool isItemNameChange(DlgItemData item, out string text)
    {
        text = null;
        return false;
    }

    virtual protected bool isShowNormalText(DlgItemData item, out string text)
    {
        text = null;
        return false;
    }


    /// <summary>
    /// 独自の表示順にしたい場合はオーバーライドしてください。
    /// </summary>
    virtual protected void OnAddItem()
    {
        // Called from OnStart and UpdateList. An override must still end with AddFinish (directly
        // or through AddItemDefault) for rows to appear.
        AddItemDefault();
    }

    protected void AddItemDefault()
    {
        // The counter is reset before AddAllItem queues new entries through AddItem.
        nItemNum = 0;

        AddAllItem();
        AddFinish();

        // AddFinish has already emptied the queue. This clear only matters when an override of
        // AddAllItem queues more after it.
        addItemList.Clear();
    }

    //ループ回して、全項目をaddItemする
    virtual protected void AddAllItem()
    {
        // Builds a fresh saved-selection map holding only items that are still listed, so
        // selections of items that are now filtered out are dropped.
        Dictionary<object, int> newSelectedItems = new Dictionary<object, int>();
        for (int i = 0; i < GetItemNum(); ++i)
        {
            DlgItemData d = GetItemData(i);
            if (d != null && isItemAdd(d))
            {
                AddItem(i, d);
                if (savedSelectedItems.ContainsKey(d))
                {
                    newSelectedItems.Add(d, savedSelectedItems[d]);
                }
            }
        }
        // Replaces the saved map before AddFinish, which reads it to restore numbers on the rows
        // it creates.
        savedSelectedItems = newSelectedItems;
    }

    /// <summary>
    /// ソート絞り込みで表示するかどうか
    /// </summary>
    virtual protected bool isItemAdd(DlgItemData item)
    {
        return true;
    }

    /// <summary>
    /// 比較で利用するスコアを返す
    /// </summary>
    virtual protected int GetItemSortScore(DlgItemData item)
    {
        return 0;
    }

    /// <summary>
    /// 並び順の判定
    /// 反転制御を混ぜてはいけません
    /// </summary>
    virtual protected int GetItemSortResult(DlgItemData item, DlgItemData itemComp)
    {
        // Used both by CompareTo, which applies the reverse flag, and by GetSelectedItem, which
        // does not. A negative value puts item first.
        return 0;
    }

    protected override void OnStart()
    {
        // Cameras of the covered screen are turned off before the base start runs.
        if (objectHide != null)
        {
            objectHide.EnableCameraAll(false);
        }

        base.OnStart();

        //今回必要ないオブジェクトは削除する
        if (!multiSelect && !mustDecide && objectDecide != null)
        {
            // The Decide button stays only in the modes where OnPushButton handles "Decide".
            Destroy(objectDecide);
        }

        if (sortTypeInfo.Count == 0 && objectSort != null)
        {
            Destroy(objectSort);
            // Set to null so the objectSort != null checks in SetSortButtonText, OnPushButton and
            // IsFilterOn are false from now on.
            objectSort = null;
        }

        if (narrowTypeInfo.Count == 0 && objectNarrow != null)
        {
            Destroy(objectNarrow);
            objectNarrow = null;
        }

        if (listUI != null)
        {
            // Visible-rect handling is turned off while rows animate in.
            listUI.isUseVisibleRect = !isShowAnime;       //アニメーションしながら追加を行う
        }

        SetSortButtonText();

        // The button text is set first, then the list is built. The open sound plays last.
        OnAddItem();
        if (isOpenSe)
            SoundManager.Instance.PlaySE(SE_ID.Global_Dialog);
    }

    //ソートリストを使うとき
    //ソートリストを操作した
    public void SetSortType(int nType, bool isReverseSort)
    {
        // The settings are written first, so the save hook and OnSetSortType see the new values.
        GetSettings().isReverseSort = isReverseSort;
        GetSettings().nSortType = nType;
        SortSettingSave(nType, GetSettings().nNarrowType, isReverseSort);
        OnSetSortType();

        // Selections on shown rows are copied into savedSelectedItems before UpdateList throws
        // those rows away. Otherwise they would be lost.
        SaveSelectedItems();

        UpdateList();
        UpdateListItemEnableStatusAll();
        SetSortButtonText();
    }

    public void SetNarrowType(int nType)
    {
        // Stores the value only; the list is not rebuilt here. The nNarrowType setter may still
        // store 15 in place of 31.
        if (GetSettings().nNarrowType != nType)
        {
            GetSettings().nNarrowType = nType;
        }
    }

    public void SetWeaponCategory(int nCategory)
    {
        // Stores the category only, with no rebuild or save.
        if (GetSettings().nWeaponCategory != nCategory)
        {
            GetSettings().nWeaponCategory = nCategory;
        }
    }

    public void SetFilter(int nRarities, BitArray baPowers, int nPassiveID, int nLevelRange, int nSex, int nCompat)
    {
        // The bit array passed in is stored as is. Later compat presses may replace it in the
        // settings with a new array.
        GetSettings().nRarities = nRarities;
        GetSettings().baPowers  = baPowers;
        GetSettings().bPowerSet = false;
        // bPowerSet becomes true only if at least one released power has its bit set. Bits for
        // unreleased powers do not count as a filter.
        foreach (ConstPowerListData cpld in ConstPowerListData.GetReleasedList())
        {
            if (baPowers[cpld.id])
            {
                GetSettings().bPowerSet = true;
                break;
            }
        }
        GetSettings().nPassiveID = nPassiveID;
        GetSettings().nLevelRange = nLevelRange;
        GetSettings().nSex = nSex;
        GetSettings().nCompat = nCompat;

        // Hands the new values to the subclass save hook. Nothing here rebuilds the list.
        FilterSettingSave(nRarities, baPowers, nPassiveID, nLevelRange, nSex, nCompat);
    }

    virtual protected void SortSettingSave(int nSortType, int nNarrowType, bool isReverseSort) { }
    virtual protected void FilterSettingSave(int nRarities, BitArray baPowers, int nPassiveID, int nLevelRange, int nSex, int nCompat) { }

    /// <summary>
    /// ソートボタンでソートかかってるかどうか
    /// </summary>
    public bool IsFilterOn(bool bIgnoreObj = false)
    {
        // Applies only when the sort button exists, unless bIgnoreObj is set. It is always false
        // in IsSortFilter mode.
        bool retval = false;

        if (objectSort != null || bIgnoreObj)//部屋のソートボタンだけにかける
        {
            //漂流武将とかは、全選択するので関係外
            if (!IsSortFilter)
            {
                // The mask that counts as "no class narrowing" depends on whether the common class
                // exists for this dialog.
                int targetJob = NetConf.IsCommonJobOpen && HaveCommonJobFilter
                                    ? 31               //プレイヤーの場合は共通が存在するので Common| DEFAULT値
                                    : 15;              //デフォルト値 全クラス選択

                if (GetSettings().nNarrowType > 0 && GetSettings().nNarrowType != targetJob)
                {
                    retval = true;
                }
                else if (GetSettings().nRarities > 0
                     || GetSettings().nPassiveID > 0
                     || GetSettings().bPowerSet
                     || GetSettings().nLevelRange > 0
                     || GetSettings().nSex > 0
                     || GetSettings().nCompat > 0
                     || GetSettings().nWeaponCategory > 0)
                {
                    retval = true;
                }
            }
        }

        // Even with filters set, the result is true only when isAdd actually hides items that
        // isItemAdd would allow.
        return retval && nTotalValidItemCount < nTotalItemCount;
    }

    /// <summary>
    /// ソートボタンの表示を変更する
    /// </summary>
    protected void SetSortButtonText()
    {
        // Finds the sortTypeInfo entry that matches the current sort type and writes its name plus
        // a direction arrow to the button. If no entry matches, nothing changes.
        if (objectSort != null)
        {
            if (!IsSortFilter)
            {
                //ソートボタンの数だけ調査
                int nMax = sortTypeInfo.Count;
                for (int i = 0; i < nMax; ++i)
                {
                    SortTypeInfo sti = sortTypeInfo[i] as SortTypeInfo;
                    if (sti != null && sti.m_nID == GetSettings().nSortType)
                    {
                        KTUIButton btn = objectSort.GetComponent<KTUIButton>();
                        if (btn != null)
                        {
                            string str = sti.m_szName;
                            if (GetSettings().isReverseSort == true)
                            {
                                // ▲ marks reverse order and ▼ normal order. OnSelectSortListUp
                                // sets reverse and OnSelectSortListDown clears it.
                                str += "▲";
                            }
                            else
                            {
                                str += "▼";
                            }

                            btn.SetButtonText(str);

                            if (objectSortSelected != null)
                            {
                                int targetJob = NetConf.IsCommonJobOpen && HaveCommonJobFilter
                                                    ? 31    //プレイヤーの場合は共通が存在するので Common| DEFAULT値
                                                    : 15;   //デフォルト値 全クラス選択

                                // && binds tighter than ||, so this reads: narrowing away from the
                                // default, or any of rarity, passive, power, level, sex or compat,
                                // or a weapon category other than 0 and 6.
                                if (GetSettings().nNarrowType > 0 && GetSettings().nNarrowType != targetJob
                                    || GetSettings().nRarities > 0
                                    || GetSettings().nPassiveID > 0
                                    || GetSettings().bPowerSet
                                    || GetSettings().nLevelRange > 0
                                    || GetSettings().nSex > 0
                                    || GetSettings().nCompat > 0
                                    || GetSettings().nWeaponCategory > 0 && GetSettings().nWeaponCategory != 6) //オールは除く！
                                {
                                    objectSortSelected.SetActive(true);
                                    if (btn.textObject != null)
                                    {
                                        btn.textObject.SetObjectColor(GameColor.Dark);
                                    }
                                }
                                else
                                {
                                    objectSortSelected.SetActive(false);
                                    if (btn.textObject != null)
                                    {
                                        btn.textObject.SetObjectColor(GameColor.FixText);
                                    }
                                }
                            }

                            //相性ボタンも同時に更新 絞り込みボタンタップによる変更も、レイド出陣武将選択時の絞り込みフィルターによる変更時でも呼ぶので相性ボタンもここで
                            if (objCompat != null && objComptSelected != null)
                            {
                                // Starts true, so outside expedition formation, or when no
                                // expedition matches the selected dungeon, the compat marker is
                                // shown.
                                bool isBtnOff = true;
                                var compatButton = objCompat.GetComponent<KTUIButton>();
                                if (GameWorkData.Instance.isExpeditionFormation)
                                {
                                    ExpeditionDataOne expedition = null;
                                    foreach(var dungeon in GameWorkData.Instance.expedition.expeditions)
                                    {
                                        if (dungeon.nDungeonID == GameWorkData.Instance.nHome_SelectExpeditionDungeonID)
                                        {
                                            expedition = dungeon;
                                            break;
                                        }
                                    }

                                    if(expedition != null)
                                    {
                                        ConstExpeditionInstruction[] instraucktionTable = { 
                                            ConstData.Instance.expeditionInstruction[expedition.nInstructionID1], 
                                            ConstData.Instance.expeditionInstruction[expedition.nInstructionID2] };

                                        

                                        //Loop
                                        for(int loop = 0; loop < 2; loop++)
                                        {
                                            // Each of the two instruction entries must be matched
                                            // by the current settings; a null entry is skipped.
                                            // Any mismatch clears isBtnOff.
                                            if(instraucktionTable[loop] == null)
                                                continue;

                                            //パワー
                                            if(instraucktionTable[loop].nPower > 0 && GetSettings().baPowers[instraucktionTable[loop].nPower] == false)
                                            {
                                                isBtnOff = false;
                                                break;
                                            }

                                            //レア
                                            if(instraucktionTable[loop].nRareGE > 0)
                                            {
                                                // Every rarity from nRareGE to nRareLE must be
                                                // selected. With 3 to 4, bits 2 and 3 (values 4 and
                                                // 8) of nRarities must both be set.
                                                for(int loopRare = instraucktionTable[loop].nRareGE; loopRare <= instraucktionTable[loop].nRareLE; loopRare++)
                                                {
                                                    //指定レア外にチェックが入ってたらボタンをOff
                                                    if((0x01 << (loopRare - 1) & GetSettings().nRarities) == 0)
                                                    {
                                                        // This break leaves only the rarity loop. isBtnOff
                                                        // is already false and no later check sets it back.
                                                        isBtnOff = false;
                                                        break;
                                                    }
                                                }
                                            }

                                            //性別
                                            if(instraucktionTable[loop].nSex > 0 && GetSettings().nSex != instraucktionTable[loop].nSex)
                                            {
                                                isBtnOff = false;
                                                break;
                                            }

                                            //クラス
                                            if(instraucktionTable[loop].nJobType > 0)
                                            {
                                                //指定クラス以外にチェックが入ってる
                                                if(GetSettings().nNarrowType == 31 || GetSettings().nNarrowType == 15
                                                   || (0x01 << (instraucktionTable[loop].nJobType - 1) & GetSettings().nNarrowType) == 0)
                                                {
                                                    // The all-classes masks 31 and 15 count as a
                                                    // mismatch, as does a mask without bit (nJobType -
                                                    // 1).
                                                    isBtnOff = false;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                               

                                // The marker and text colour follow the computed flag. The
                                // objCompat press reads this activeSelf as its toggle state.
                                if (isBtnOff)
                                {
                                    objComptSelected.SetActive(true);
                                    if (compatButton.textObject)
                                    {
                                        compatButton.textObject.SetObjectColor(GameColor.Dark);
                                    }
                                }
                                else
                                {
                                    objComptSelected.SetActive(false);
                                    if (compatButton.textObject)
                                    {
                                        compatButton.textObject.SetObjectColor(GameColor.FixText);
                                    }
                                }
                            }
                        }
                        // Stops at the first matching entry, so a duplicated ID in sortTypeInfo
                        // never updates the button twice.
                        return;
                    }
                }
            }
            else
            {
                // Filter mode shows a fixed localized caption instead of a sort name. The marker
                // here tracks only narrowing and a nonzero sort type.
                KTUIButton btn = objectSort.GetComponent<KTUIButton>();
                if (btn != null)
                {
                    btn.SetButtonText("フィルター".Localize());
                    if (objectSortSelected != null)
                    {
                        int targetJob = NetConf.IsCommonJobOpen && HaveCommonJobFilter
                                            ? 31    //プレイヤーの場合は共通が存在するので Common| DEFAULT値
                                            : 15;   //デフォルト値 全クラス選択

                        if (GetSettings().nNarrowType > 0 && GetSettings().nNarrowType != targetJob
                            || GetSettings().nSortType > 0)
                        {
                            objectSortSelected.SetActive(true);
                            if (btn.textObject != null)
                            {
                                btn.textObject.SetObjectColor(GameColor.Dark);
                            }
                        }
                        else
                        {
                            objectSortSelected.SetActive(false);
                            if (btn.textObject != null)
                            {
                                btn.textObject.SetObjectColor(GameColor.FixText);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 選択中の番号表示を更新する
    /// </summary>
    /// <param name="nNumber"></param>
    protected void RefleshSelectedNumber(int nNumber)
    {
        //nNumberより大きいものはnNumberにする
        List<DlgItemData> items = new List<DlgItemData>();
        // Closes the gap left by a removed number. With items numbered 1, 2, 3 and number 2
        // removed, 3 becomes 2 in both the saved map and the shown rows.
        foreach (var pair in savedSelectedItems)
        {
            if (pair.Value > nNumber)
            {
                items.Add(pair.Key as DlgItemData);
            }
        }
        foreach (DlgItemData item in items)
        {
            savedSelectedItems[item]--;
        }
        // Shown rows are renumbered through Selected, which redraws the number shown on them.
        foreach (var pair in itemScripts)
        {
            SelectDlgItem script = (pair.Value as SelectDlgItem);
            if (script.isSelected())
            {
                if (script.nSelectNumber > nNumber)
                {
                    script.Selected(true, script.nSelectNumber - 1);
                }
            }
        }
    }

    protected int GetSelectedCount()
    {
        // Saved selections plus selected shown rows. Rows restored from the saved map were removed
        // from it, so no item is counted twice.
        int count = savedSelectedItems.Count;
        foreach (var pair in itemScripts)
        {
            SelectDlgItem script = (pair.Value as SelectDlgItem);
            if (script.isSelected())
            {
                ++count;
            }
        }
        return count;
    }

    /// <summary>
    /// リストの中で選択中のアイテムを返す
    /// </summary>
    /// <returns></returns>
    protected DlgItemData[] GetSelectedItem()
    {
        // An array of this size is filled from both sources below, so the two must not overlap.
        int count = GetSelectedCount();
        if (count > 0)
        {
            DlgItemData[] items = new DlgItemData[count];
            int i = 0;
            // Saved entries go in first, then shown rows. The array is then re-sorted, so
            // selection numbers do not set the order.
            foreach (var pair in savedSelectedItems)
            {
                items[i++] = pair.Key as DlgItemData;
            }
            foreach (var pair in itemScripts)
            {
                SelectDlgItem script = (pair.Value as SelectDlgItem);
                if (script.isSelected())
                {
                    items[i++] = script.itemData;
                }
            }
            //順番が保存してたのと、足された見た目が違っていたらしかたないので、順番決め直す
            Array.Sort(items, delegate(DlgItemData item1, DlgItemData item2)
            {
                // Uses GetItemSortResult directly, without the reverse flag or the ID tie-break.
                return GetItemSortResult(item1, item2); 
            });
            return items;
        }
        else
        {
            // null rather than an empty array. Result(null) then carries null item and items.
            return null;
        }
    }

    //決定がなかったりすると
    virtual protected void OnCanceled() { }
    /// <summary>
    /// Returns true by default. OnPushButton ignores the return value.
    /// </summary>
    virtual protected bool OnSelected(Result result) { return true; }

    //リスト自体を取り直して貼り付けをさせる
    public void UpdateList()
    {
        // Every row is dropped and rebuilt through OnAddItem. Callers that keep multi-selections
        // call SaveSelectedItems first.
        listUI.DeleteAllItems();
        OnAddItem();
    }

    //リスト内容を取り直して、表示を更新する
    public void UpdateListItem(object data = null)
    {
        // Only rows whose isNeedUpdate accepts data are redrawn.
        foreach (var pair in itemScripts)
        {
            SelectDlgItem script = (pair.Value as SelectDlgItem);
            if (script.isNeedUpdate(data))
            {
                script.UpdateItem();
            }
        }
    }

    //選択可能かどうかの項目を取得して、表示を更新する
    public void UpdateEnableStatus()
    {
        string reason;

        // PC版でバグ修正
        if (IsUsePager)
        {
            // Saved selections that have become already-selected, disabled or filtered out are
            // collected first. The dictionary is changed only after the loop ends.
            List<DlgItemData> removeItem = new List<DlgItemData>();

            foreach (var s in savedSelectedItems)
            { 
                DlgItemData key = s.Key as DlgItemData;

                if (isAlreadySelected(key, out reason))
                {
                    removeItem.Add(key);
                    continue;
                }
                else if (!isEnabled(key, out reason))
                {
                    removeItem.Add(key);
                    continue;
                }
                else if (!isAdd(key) || !isItemAdd(key))
                {
                    removeItem.Add(key);
                    continue;
                }
            }

            // Dictionary操作は全ての走査の後まとめて行う.
            foreach (var key in removeItem)
            {
                // The numbers above this one are closed up before the entry is removed, so the
                // numbering stays consecutive.
                this.RefleshSelectedNumber(savedSelectedItems[key]);
                savedSelectedItems.Remove(key);
            }
        }
        // PC版バグ修正完了

        foreach (var pair in itemScripts)
        {
            // Shown rows: already-selected takes priority over disabled. A selected row in either
            // state is deselected and the numbers after it move down.
            SelectDlgItem script = (pair.Value as SelectDlgItem);
            if (isAlreadySelected(script.itemData, out reason))
            {
                script.DisableSp(reason);
                if (script.isSelected())
                {
                    int nTmpSelectNumber = script.nSelectNumber;
                    script.Selected(false, -1);
                    RefleshSelectedNumber(nTmpSelectNumber);
                }
            }
            else if (!isEnabled(script.itemData, out reason))
            {
                script.Disable(reason);
                if (script.isSelected())
                {
                    int nTmpSelectNumber = script.nSelectNumber;
                    script.Selected(false, -1);
                    RefleshSelectedNumber(nTmpSelectNumber);
                }
            }
            else if (!script.isSelected() && multiSelect && GetSelectedCount() >= nMaxSelect)
            {
                // At the cap, every row not selected is disabled. The else branch re-enables rows
                // once the count drops.
                script.Disable();
            }
            else
            {
                script.Enable();
            }
        }
    }

    public void UpdateSelectedStatus()
    {
        // Only multi-select dialogs show numbers, so single-select rows are left alone.
        if (multiSelect)
        {
            if (IsUsePager)
            {
                // In paged mode, saved numbers are brought back in line with getSelectSequence.
                // Changes are applied after the loop.
                List<DlgItemData> removeItems = new List<DlgItemData>();
                foreach (KeyValuePair<object, int> pair in savedSelectedItems)
                {
                    DlgItemData item = pair.Key as DlgItemData;
                    if (pair.Value != getSelectSequence(item))
                    {
                        removeItems.Add(item);
                    }
                }
                foreach (DlgItemData item in removeItems)
                {
                    savedSelectedItems[item] = getSelectSequence(item);
                }
                // Selections made on other pages and reported by the subclass are added to the
                // saved map.
                foreach (DlgItemData item in hiddenItemList)
                {
                    if (isSelected(item) && !savedSelectedItems.ContainsKey(item))
                    {
                        savedSelectedItems.Add(item, getSelectSequence(item));
                    }
                }
            }
            // Every shown row takes its selected state and number from the subclass, not from
            // earlier taps.
            foreach (KeyValuePair<int, object> pair in itemScripts)
            {
                SelectDlgItem script = (pair.Value as SelectDlgItem);
                if (isSelected(script.itemData))
                {
                    int sequence = getSelectSequence(script.itemData);
                    script.Selected(true, sequence);
                }
                else
                {
                    script.Selected(false, -1);
                }
            }
        }
    }

    //全部更新して
    public void UpdateListItemEnableStatusAll()
    {
        // The order matters: content first, then selection numbers, then enable state, which
        // depends on the selection count. The subclass hook runs last.
        this.UpdateListItem();
        this.UpdateSelectedStatus();
        this.UpdateEnableStatus();
        this.UpdateListItemEnableStatusAllFinish();
    }

    protected virtual void UpdateListItemEnableStatusAllFinish() { }

    //UIボタンを押した時
    public IEnumerator OnPushButton(string name)
    {
        //正常な実行ができなかったら扱えない
        if (overlayUIRoot != null && overlayUIRoot.isAnime())
        {
            // Coroutine; a press that arrives during an overlay animation is dropped.
            yield break;
        }

        // The filter-clear row opens the sort window with the same guards as OpenSort.
        if (name == "FilterClear")
        {
            OpenSort();
            yield break;
        }
        //共通の処理
        //エスケープボタンを押した場合は、もとの画面にかく無視して飛ばす
        else if (name == "Cancel" || name == "Back")
        {
            //スクリプトバトル関係は無視
            if (ScriptController.Instance.IsRunScript() && !ScriptController.Instance.IsWaitEnd())
            {
                yield break;
            }
            else if (nOnlySelectID >= 0)
            {
                yield break;
            }

            // Cancel is ignored while a script is running (unless it is waiting to end) or while a
            // selection lock is active. The receiver is told first, then OnCanceled runs.
            if (objectReciever != null)
            {
                if (methodCanceled != string.Empty)
                {
                    objectReciever.SendMessage(methodCanceled, SendMessageOptions.DontRequireReceiver);
                }
            }
            OnCanceled();

            //選択終了にしていれば、終了処理を開始する
            if (isAutoFinish)
            {
                Finish();
            }

            yield break;
        }
        //決定ボタンが押された時
        else if (name == "Decide")  //決定ボタンが押されたとき
        {
            // In other modes a "Decide" press does nothing.
            if (multiSelect || mustDecide)  //この条件である必要あるかな
            {
                DlgItemData[] items = GetSelectedItem();
                // With nothing selected, the receiver gets a Result whose item and items are null.
                Result result = new Result(items);
                OnSelected(result);

                if (objectReciever != null)
                {
                    if (methodSelected != string.Empty)
                    {
                        objectReciever.SendMessage(methodSelected, result, SendMessageOptions.DontRequireReceiver);
                    }
                }

                //選択終了にしていれば、終了処理を開始する
                if (isAutoFinish)
                {
                    Finish();
                }
            }

            yield break;
        }
        else if ((name.SplitName(0) == "Item"))
        {
            //スクリプトバトル関係の動作中の処理は無視
            if (ScriptController.Instance.IsRunScript() && !ScriptController.Instance.IsWaitEnd())
            {
                yield break;
            }

            //ボタン名から取得したIDでアイテムを検索
            int nID = name.SplitNameInt(1);
            // The ID comes from the row name "Item_<id>". The lookup below needs the row to have
            // been created in this build.
            if (multiSelect)    //リストを複数選択モードの場合
            {
                // Multi-select taps toggle a row. Deselecting moves the later numbers down;
                // selecting is allowed only below nMaxSelect and takes the next number.
                SelectDlgItem script = (itemScripts[nID] as SelectDlgItem);

                string reason;
                if (isEnabled(GetItemData(nID), out reason) && !isAlreadySelected(GetItemData(nID), out reason))
                {
                    if (script.isSelected())
                    {
                        //選択中を解除
                        int nTmpSelectNumber = script.nSelectNumber;
                        script.Selected(false, -1);
                        RefleshSelectedNumber(nTmpSelectNumber);
                    }
                    else if (GetSelectedCount() < nMaxSelect)
                    {
                        script.Selected(true, GetSelectedCount() + 1);
                    }
                    // Refreshes enable state so rows disable at the cap and re-enable below it.
                    // The subclass is then told which item was tapped.
                    UpdateEnableStatus();
                    OnSelectedItem(GetItemData(nID));
                }
            }
            else if (mustDecide)
            {
                // Must-decide mode highlights one row and waits for "Decide". With selectCancelOk,
                // tapping the highlighted row clears it.
                if (!selectCancelOk)
                {
                    SetSelectItem(nID);
                }
                else
                {
                    SelectDlgItem script = (itemScripts[nID] as SelectDlgItem);
                    if (script.isSelected())
                    {
                        script.Selected(false, -1);
                        OnSelectedItem(GetItemData(nID));
                    }
                    else
                    {
                        SetSelectItem(nID);
                    }
                }
            }
            else if (isShowOnly)
            {
                OnDetail(GetItemData(nID));
            }
            else
            {
                // While a selection lock is active, only the locked ID can be chosen.
                if (nOnlySelectID >= 0 && nID != nOnlySelectID)
                {
                    yield break;
                }
                
                //自動処理による選択
                if (nID >= 0)
                {
                    string reason;
                    if (isEnabled(GetItemData(nID), out reason) && !isAlreadySelected(GetItemData(nID), out reason))
                    {
                        Result result = new Result(GetItemData(nID));

                        // A subclass may return a coroutine, for example a confirmation, and clear
                        // result.isOK before the result is delivered.
                        var coroutine = CheckSelected(result);
                        if (coroutine != null)
                            yield return coroutine;
                            
                        if (result.isOK)
                        {
                            OnSelected(result);
                            if (objectReciever != null)
                            {
                                objectReciever.SendMessage(methodSelected, result, SendMessageOptions.DontRequireReceiver);
                            }
                            if (isAutoFinish)
                            {
                                Finish();
                            }
                            else if (dispSelectAuto)
                            {
                                // Without auto-finish, dispSelectAuto keeps the chosen row
                                // highlighted and refreshes the other rows.
                                SetSelectItem(nID);
                                UpdateEnableStatus();
                            }
                        }
                    }
                }
                //空白選択された場合の処理
                else
                {
                    // A negative ID delivers a Result holding null after the same CheckSelected
                    // step.
                    Result result = new Result((DlgItemData)null);
                    var coroutine = CheckSelected(result);
                    if (coroutine != null)
                        yield return coroutine;
                        
                    if (result.isOK)
                    {
                        OnSelected(result);
                        if (objectReciever != null)
                        {
                            objectReciever.SendMessage(methodSelected, result, SendMessageOptions.DontRequireReceiver);
                        }
                        if (isAutoFinish)
                        {
                            Finish();
                        }
                    }
                }
            }
        }
        else if (objectSort != null && name == objectSort.name)
        {
            //スクリプトバトル関係は無視
            if (ScriptController.Instance.IsRunScript())
            {
                // The sort button is blocked while any script runs, which is stricter than the
                // cancel check.
                yield break;
            }
            else if (nOnlySelectID >= 0)
            {
                yield break;
            }

            // The receiver is notified before the sort window opens.
            CoutionWindowNumOver();

            SortSettingMenu();
        }
        else if (objectNarrow != null && name == objectNarrow.name)
        {
            if (nOnlySelectID >= 0)
            {
                yield break;
            }

            int nMax = narrowTypeInfo.Count;
            if (nMax > 0)
            {
                // One menu entry per narrowTypeInfo element. A null element leaves its slot empty.
                SimpleSelect.Item[] items = new SimpleSelect.Item[nMax];
                for (int i = 0; i < nMax; ++i)
                {
                    SortTypeInfo sti = narrowTypeInfo[i] as SortTypeInfo;
                    if (sti != null)
                    {
                        items[i] = new SimpleSelect.Item(sti.m_nID, sti.m_szName);
                    }
                }

                SimpleSelect select = KTUIRoot.SimpleSelect(gameObject, items);
                select.objectHide = null;
            }
        }
        else if (objCompat != null && name == objCompat.name)
        {
            //ボタンが押された場合は、全解除+各インストラクションの項目の適用
            //すでにインストラクションが適用されている場合は、解除のみを行う
            if (objComptSelected.activeSelf)
            {
                // Marker active: class narrowing goes back to the all-classes mask and rarity, sex
                // and power filters are cleared.
                GetSettings().nNarrowType = 15;
                GetSettings().nRarities = 0;
                GetSettings().nSex = 0;
                GetSettings().baPowers = new BitArray(128);
            }
            //インストラクションが適用されていない状態で、ボタンを押した場合
            else if (GameWorkData.Instance.isExpeditionFormation)
            {
                ExpeditionDataOne expedition = null;
                foreach(var dungeon in GameWorkData.Instance.expedition.expeditions)
                {
                    if (dungeon.nDungeonID == GameWorkData.Instance.nHome_SelectExpeditionDungeonID)
                    {
                        expedition = dungeon;
                        break;
                    }
                }

                // Everything is cleared first, so only the two instructions' conditions apply
                // afterwards.
                GetSettings().nNarrowType = 15;
                GetSettings().nRarities = 0;
                GetSettings().nSex = 0;
                GetSettings().baPowers = new BitArray(128);
                GetSettings().baPowers.SetAll(false);

                if(expedition != null)
                {
                    ConstExpeditionInstruction[] instraucktionTable = { 
                                            ConstData.Instance.expeditionInstruction[expedition.nInstructionID1], 
                                            ConstData.Instance.expeditionInstruction[expedition.nInstructionID2] };

                    for(int loop = 0; loop < 2; loop++)
                    {
                        if(instraucktionTable[loop] == null)
                            continue;

                        //パワー
                        if(instraucktionTable[loop].nPower > 0)
                        {
                            // The power ID is used directly as the bit index in the 128-bit array.
                            GetSettings().baPowers[instraucktionTable[loop].nPower] = true;
                        }

                        //レア
                        if(instraucktionTable[loop].nRareGE > 0)
                        {
                            for(int loopRare = instraucktionTable[loop].nRareGE; loopRare <= instraucktionTable[loop].nRareLE; loopRare++)
                            {
                                // Sets one bit per rarity in the range. nRareGE 2 and nRareLE 3
                                // give 2 | 4 = 6.
                                GetSettings().nRarities |= 0x01 << (loopRare - 1);
                            }
                        }

                        //性別
                        if(instraucktionTable[loop].nSex > 0)
                        {
                            GetSettings().nSex = instraucktionTable[loop].nSex;
                        }

                        //クラス
                        if(instraucktionTable[loop].nJobType > 0)
                        {
                            // The first class replaces the all-classes mask, and later ones are
                            // ORed in. Job types 2 then 3 give 2, then 2 | 4 = 6.
                            if(GetSettings().nNarrowType == 31 || GetSettings().nNarrowType == 15)
                            {
                                GetSettings().nNarrowType = 0x01 << (instraucktionTable[loop].nJobType - 1);
                            }
                            else
                            {
                                GetSettings().nNarrowType |= 0x01 << (instraucktionTable[loop].nJobType - 1);
                            }
                        }
                    }
                }
            }

            // Saves the result, then SetFilter recomputes bPowerSet. UpdateList rebuilds the list
            // and SetSortButtonText recomputes the compat marker.
            SortSettingSave(GetSettings().nSortType, GetSettings().nNarrowType, GetSettings().isReverseSort);
            SetFilter(GetSettings().nRarities, GetSettings().baPowers, GetSettings().nPassiveID, GetSettings().nLevelRange, GetSettings().nSex, GetSettings().nCompat);
            UpdateList();
            SetSortButtonText();
        }
        else if (IsUsePager && name == objLeftButton.name)
        {
            // Page buttons wrap around at either end.
            PrevPage();
            yield break;
        }
        else if (IsUsePager && name == objRightButton.name)
        {
            NextPage();
            yield break;
        }
        else
        {
            if (nOnlySelectID >= 0)
            {
                yield break;
            }

            //戻る、選択終了以外のオプションを処理(継承先
            OnPushButtonOthers(name);
            // The synchronous hook runs first, then the coroutine hook, which is awaited.
            yield return StartCoroutine(OnPushButtonOthersCoroutine(name));
        }
    }

    //ソート設定ウィンドウを開く
    private void SortSettingMenu()
    {
        // Builds the entries from sortTypeInfo and opens one kind of window. The flags are checked
        // in order: IsSortFilter, IsPlayerSortFilter, IsEquipSort, IsShowNarrowSort, with the shop
        // window as the fallback.
        int nMax = sortTypeInfo.Count;
        if (nMax > 0)
        {
            SortSetting.Item[] items = new SortSetting.Item[nMax];
            for (int i = 0; i < nMax; ++i)
            {
                SortTypeInfo sti = sortTypeInfo[i] as SortTypeInfo;
                if (sti != null)
                {
                    items[i] = new SortSetting.Item(sti.m_nID, sti.m_szName);
                }
            }

            SortSetting setting;
            // Each window gets this dialog as its owner, which receives OnSelectSortListUp,
            // OnSelectSortListDown, OnSelectNarrowList and the other callbacks.
            if (IsSortFilter)
            {
                setting = KTUIRoot.FilterSetting(gameObject, GetSettings().nSortType, GetSettings().nNarrowType, GetSettings().isReverseSort, items);
            }
            else if (IsPlayerSortFilter)
            {
                setting = KTUIRoot.PlayerSortSetting(gameObject, HaveCommonJobFilter, GetSettings().nSortType, GetSettings().nNarrowType, GetSettings().isReverseSort,
                                                     GetSettings().nRarities, GetSettings().baPowers, GetSettings().nPassiveID, GetSettings().nLevelRange,
                                                     GetSettings().nSex, GetSettings().nCompat, items);
            }
            else if (IsEquipSort)
            {
                setting = KTUIRoot.EquipSortSetting(gameObject, GetSettings().nSortType, GetSettings().nNarrowType, GetSettings().nWeaponCategory, GetSettings().isReverseSort, items);
            }
            else if (IsShowNarrowSort)
            {
                setting = KTUIRoot.SortSetting(gameObject, GetSettings().nSortType, GetSettings().nNarrowType, GetSettings().isReverseSort, items);
            }
            else
            {
                setting = KTUIRoot.ShopSortSetting(gameObject, GetSettings().nSortType, GetSettings().isReverseSort, items);
            }
            setting.objectHide = null;
        }
    }

    virtual protected void OnPushButtonOthers(string name) { }
    virtual protected IEnumerator OnPushButtonOthersCoroutine(string name)
    {
        yield return null;
    }

    // SimpleListからのButton
    protected void OnPushButtonOthersFinish()
    {
        Finish();
    }

    virtual protected void OnSetSortType() { }
    virtual protected void OnAddItemBegin() { }
    virtual protected void OnAddItem_Add(GameObject objItem, SelectDlgItem script) { }
    virtual protected void OnAddItemFinish() { }


    /// <summary>
    /// ソートリストで選択した場合
    /// </summary>
    public void OnSelectSortList(SelectDlgBase<SimpleSelectItem, SimpleSelect.Item>.Result param)
    {
        // A pick from a SimpleSelect sort list always uses normal order.
        SetSortType(param.item.m_nID, false);
    }
    public void OnSelectSortListUp(int nID)
    {
        // The "up" choice matches the ▲ arrow, meaning reverse order.
        SetSortType(nID, true);
    }
    public void OnSelectSortListDown(int nID)
    {
        SetSortType(nID, false);
    }
    public void OnSelectNarrowList(int nNarrowType)
    {
        // These callbacks only store settings. The list is rebuilt by a later SetSortType or
        // UpdateList.
        SetNarrowType(nNarrowType);
    }
    public void OnSelectNarrowCategory(int nCategory)
    {
        SetWeaponCategory(nCategory);
    }
    public void OnSelectFilter(ClientSettingData.FilterSetting filter)
    {
        SetFilter(
            filter.nRarities,
            filter.baPowers,
            filter.nPassiveID,
            filter.nLevelRange,
            filter.nSex,
            filter.nCompat);
    }
    virtual protected void OnDetail(DlgItemData item) { }

    //リストオブジェクトをタップ長押しした場合
    public void OnPushButtonLong(string name)
    {
        //リストボタンなら
        if (name.SplitName(0) == "Item")
        {
            //得ようとしたアイテムを取得する
            int i = name.SplitNameInt(1);
            // A long press on an item row opens its details. A negative ID, such as the empty row,
            // does nothing.
            if (i >= 0)
            {
                OnDetail(GetItemData(i));
            }
        }
        else
        {
            OnPushButtonLongOthers(name);
        }
    }

    //その他のボタンを長押しした場合
    virtual protected void OnPushButtonLongOthers(string name)
    {

    }


    /// <summary>
    /// 終了時のメソッド
    /// </summary>
    virtual protected void OnFinish()
    {
        // Destroys the whole dialog object.
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 終了時に呼んでください
    /// </summary>
    public void Finish()
    {
        // Cameras are restored before Exit, so the covered screen is visible again.
        if (objectHide != null)
        {
            objectHide.EnableCameraAll(true);
        }

        Exit();
    }

    public override ChangeSceneResult OnChangeScene()
    {
        // Without isCallOnChangeScene the scene change goes ahead and nothing is sent. With it, a
        // cancel is sent, but OnCanceled is not called.
        if (isCallOnChangeScene)
        {
            //上った時には戻った扱い
            if (objectReciever != null)
            {
                objectReciever.SendMessage(methodCanceled, SendMessageOptions.DontRequireReceiver);
            }

            //選択終了にしていれば、終了処理を開始する
            if (isAutoFinish)
            {
                Finish();
            }
        }

        return ChangeSceneResult.OK;
    }

    /// <summary>
    /// 選択状態のDlgItemを選択済みアイテムとして保存する
    /// </summary>
    protected void SaveSelectedItems()
    {
        // Copies highlighted shown rows with their numbers into the saved map, so a rebuild or
        // page change keeps them. Items already saved keep their earlier number.
        if (multiSelect)
        {
            foreach (var pair in itemScripts)
            {
                SelectDlgItem script = (pair.Value as SelectDlgItem);
                if (script.isSelected() && !savedSelectedItems.ContainsKey(script.itemData))
                {
                    savedSelectedItems.Add(script.itemData, script.nSelectNumber);
                }
            }
        }
    }

    public void ClearSavedItems()
    {
        savedSelectedItems.Clear();
    }

    public void AddSavedItems(DlgItemData[] itemList)
    {
        // New entries take numbers after the current count. With 2 selected, adding X and Y gives
        // 3 and 4; duplicates are skipped.
        foreach (DlgItemData item in itemList)
        {
            if (!savedSelectedItems.ContainsKey(item))
            {
                savedSelectedItems.Add(item, GetSelectedCount() + 1);
            }
        }
    }


    #region ページャー関連

    /// <summary>
    /// Zero-based index of the page shown; AddFinish resets it to 0 when it falls past the last
    /// page.
    /// </summary>
    protected int nCurrentPage = 0;

    public int ItemsPerPage;

    public GameObject objPagerGroup;

    public GameObject objSwitchOnSample;
    public GameObject objSwitchOffSample;
    /// <summary>
    /// One pair per page: [0] is the "off" indicator and [1] the "on" indicator.
    /// </summary>
    private GameObject[][] objSwitches;

    public GameObject objLeftButton;
    public GameObject objRightButton;

    public GameObject objBaseWindow;
    public GameObject objPagerWindow;
    public GameObject objPagerRange;

    /// <summary>
    /// Page count at the last layout. The indicators are rebuilt only when nPages differs from it.
    /// </summary>
    private int nOldPages;
    protected int nPages
    {
        get
        {
            // Counts only items that pass both filters. With 25 items and 10 per page this is 3;
            // it is 0 when ItemsPerPage is not positive.
            return (ItemsPerPage > 0) ? Mathf.CeilToInt((float)nTotalValidItemCount / ItemsPerPage) : 0;
        }
    }
    public bool bNullItemTop
    {
        get;
        set;
    }

    private int nTotalValidItemCount
    {
        get
        {
            // Each read calls GetItemData for every item, and IsUsePager reads it once per row in
            // AddFinish.
            int nCounter = 0;
            for (int i = 0; i < GetItemNum(); ++i)
            {
                DlgItemData item = GetItemData(i);
                if (item != null && isItemAdd(item) && isAdd(item))
                {
                    ++nCounter;
                }
            }
            return nCounter;
        }
    }
    private int nTotalItemCount
    {
        get
        {
            // Like nTotalValidItemCount but without isAdd, so the difference between the two is
            // what isAdd hides.
            int nCounter = 0;
            for (int i = 0; i < GetItemNum(); ++i)
            {
                DlgItemData item = GetItemData(i);
                if (item != null && isItemAdd(item))
                {
                    ++nCounter;
                }
            }
            return nCounter;
        }
    }

    protected int nPageStartIndex
    {
        get
        {
            // Index in the sorted list of the first row on this page.
            return nCurrentPage * ItemsPerPage;
        }
    }
    protected int nPageEndIndex
    {
        get
        {
            int nItems = GetItemNum();
            // Clamped to GetItemNum, the raw count, rather than to the number queued.
            return Math.Min(((nCurrentPage + 1) * ItemsPerPage), nItems);
        }
    }

    protected bool IsUsePager
    {
        get
        {
            // Paging needs more than one page. It also needs the indicator widgets in default
            // mode, or IsUsePagerWithSelect in page-select mode.
            return (
                nPages > 1 && (
                    // DEFAULT
                    !isUsePagerSelect && objPagerGroup != null && objSwitchOnSample != null && objSwitchOffSample != null && objLeftButton != null && objRightButton != null
                    // WITH SELECT
                    || isUsePagerSelect && IsUsePagerWithSelect()
                )
            );
        }
    }

    protected void PrevPage()
    {
        // Going back from page 0 lands on the last page. The hook and the selection save run
        // before the rebuild.
        this.nCurrentPage = (this.nCurrentPage - 1 >= 0) ? (this.nCurrentPage - 1) : (this.nPages - 1);
        this.OnPageChange();
        this.SaveSelectedItems();
        this.UpdateList();
    }

    protected void NextPage()
    {
        // Going forward from the last page lands on page 0.
        this.nCurrentPage = (this.nCurrentPage + 1 < this.nPages) ? (this.nCurrentPage + 1) : 0;
        this.OnPageChange();
        this.SaveSelectedItems();
        this.UpdateList();
    }

    protected void GoToPage(int page)
    {
        // Out-of-range page numbers and the current page are ignored.
        if (page != this.nCurrentPage && page >= 0 && page < this.nPages)
        {
            this.nCurrentPage = page;
            this.OnPageChange();
            this.SaveSelectedItems();
            this.UpdateList();
        }
    }

    virtual protected void OnPageChange() { }

    override protected void OnAwake()
    {
        // The layout is switched only when the raw count exceeds one page and every pager widget
        // is present. This runs before base.OnAwake.
        if (ItemsPerPage > 0 && GetItemNum() > ItemsPerPage
            && objPagerGroup != null && objSwitchOnSample != null && objSwitchOffSample != null && objLeftButton != null && objRightButton != null)
        {
            AdjustLayoutForPager();
        }

        base.OnAwake();

        Hook_ChangeScene();
    }

    virtual protected void AdjustLayoutForPager()
    {
        if (listUI != null && listUI.objectRange != null && objPagerRange != null)
        {
            // The list's visible range is moved to objPagerRange, and the window art is swapped
            // for the pager variant.
            listUI.objectRange.SetActive(false);
            objPagerRange.SetActive(true);
            listUI.objectRange = objPagerRange;
        }
        if (objBaseWindow && objPagerWindow)
        {
            objBaseWindow.SetActive(false);
            objPagerWindow.SetActive(true);
        }
    }

    protected void RefreshPageSwitches()
    {
        if (IsUsePager && !isUsePagerSelect)
        {
            objPagerGroup.SetActive(true);
            objLeftButton.SetActive(true);
            objRightButton.SetActive(true);

            int count = nPages;
            // The indicators are rebuilt only when the page count changes. Switching pages only
            // toggles them below.
            if (nOldPages != count)
            {
                if (objSwitches != null)
                {
                    foreach (var list in objSwitches)
                    {
                        foreach (var obj in list)
                        {
                            Destroy(obj);
                        }
                    }
                }

                this.objSwitches = new GameObject[count][];

                // Indicator spacing is the sprite width, with 0.24 as the minimum.
                Bounds bounds = objSwitchOnSample.GetComponent<SpriteRenderer>().bounds;
                Vector3 size = bounds.size;
                float fSpace = size.x;
                if (fSpace < 0.24f) //わいどがみにマジックじゃん　
                {
                    fSpace = 0.24f;
                }
                // Centres the row of indicators. With 3 pages and a spacing of 0.3, x runs -0.3,
                // 0, 0.3, and the left button goes to min(-0.6, -0.6) = -0.6.
                float x = -fSpace / 2 * (count - 1);
                float rightPosXEnd = Math.Min(x - fSpace, fSpace * 2 * -1);

                // The samples are switched on so their clones start active. They are switched off
                // again after the loop.
                objSwitchOnSample.SetActive(true);
                objSwitchOffSample.SetActive(true);
                for (int i = 0; i < count; ++i)
                {
                    objSwitches[i] = new GameObject[2];
                    objSwitches[i][0] = Instantiate(objSwitchOffSample,
                                         new Vector3(x, objSwitchOffSample.transform.localPosition.y,
                                                        objSwitchOffSample.transform.localPosition.z),
                                                        objSwitchOffSample.transform.localRotation) as GameObject;
                    objSwitches[i][1] = Instantiate(objSwitchOnSample,
                                         new Vector3(x, objSwitchOnSample.transform.localPosition.y,
                                                        objSwitchOnSample.transform.localPosition.z),
                                                     objSwitchOnSample.transform.localRotation) as GameObject;

                    // With worldPositionStays false, the position given at Instantiate becomes the
                    // local position inside objPagerGroup.
                    objSwitches[i][0].transform.SetParent(objPagerGroup.transform, false);
                    objSwitches[i][1].transform.SetParent(objPagerGroup.transform, false);

                    x += fSpace;
                }
                objSwitchOnSample.SetActive(false);
                objSwitchOffSample.SetActive(false);

                objLeftButton.transform.localPosition = new Vector3(rightPosXEnd, objLeftButton.transform.localPosition.y, objLeftButton.transform.localPosition.z);

                KTUIButton ktb = objLeftButton.GetComponent<KTUIButton>();
                if (ktb) ktb.ResetPositionOrg();

                // After the loop x is one step past the last indicator. In the 3-page example this
                // gives max(0.6, 0.6) = 0.6.
                rightPosXEnd = Math.Max(x, fSpace * 2);

                objRightButton.transform.localPosition = new Vector3(rightPosXEnd, objRightButton.transform.localPosition.y, objRightButton.transform.localPosition.z);

                ktb = objRightButton.GetComponent<KTUIButton>();
                if (ktb) ktb.ResetPositionOrg();

                nOldPages = count;
            }
            for (int i = 0; i < count; ++i)
            {
                // On the current page only the "on" indicator shows; on the other pages only the
                // "off" one.
                if (i == nCurrentPage)
                {
                    objSwitches[i][0].SetActive(false);
                    objSwitches[i][1].SetActive(true);
                }
                else
                {
                    objSwitches[i][0].SetActive(true);
                    objSwitches[i][1].SetActive(false);
                }
            }
        }
        else if (IsUsePager && isUsePagerSelect)
        {
            RefreshPageSelect();
        }
        else
        {
            // Paging off: the whole group is hidden, or each widget one by one when there is no
            // group, and the page selector is removed.
            if (objPagerGroup)
            {
                objPagerGroup.SetActive(false);
            }
            else //for comapatible
            {
                if (objSwitchOnSample) objSwitchOnSample.SetActive(false);
                if (objSwitchOffSample) objSwitchOffSample.SetActive(false);
                if (objLeftButton) objLeftButton.SetActive(false);
                if (objRightButton) objRightButton.SetActive(false);
            }
            RemovePageSelect();
        }

    }
    #endregion

    //整列絞っこみのダイアログにも送る
    virtual protected void CoutionWindowNumOver()
    {
        if (objectReciever != null)
        {
            // Sent with DontRequireReceiver, so a receiver without the method ignores it.
            objectReciever.SendMessage("CoutionWindowNumOver", SendMessageOptions.DontRequireReceiver);
        }
    }
    #region ページャーを改修したやつ


    //ページ選択へのポインタ
    protected PageSelect scriptPage = null;
    /// <summary>
    /// Selects the page-select variant. RefreshPageSwitches then calls RefreshPageSelect instead of
    /// building indicators.
    /// </summary>
    protected bool isUsePagerSelect = false;

    virtual protected void RefreshPageSelect()
    {

    }

    virtual protected void RemovePageSelect()
    {

    }

    virtual protected bool IsUsePagerWithSelect()
    {
        return false;
    }


    protected void ChangePage()
    {
        if (scriptPage != null)
        {
            // PageSelect counts pages from 1, so page 1 maps to index 0.
            nCurrentPage = scriptPage.nPage - 1;

            OnPageChange();
            SaveSelectedItems();
            UpdateList();
        }
    }
    #endregion



    // ソート済みのデータ一覧。
    protected DlgItemData[] sortedItemList;


    /// <summary>
    /// ソート設定ウィンドウを開く時用のラッパー。
    /// </summary>
    public void OpenSort()
    {
        // とはいっても、そもそも遷移できない場合を加味して。
        if (ScriptController.Instance.IsRunScript())
        {
            return;
        }
        else if (this.nOnlySelectID >= 0)
        {
            return;
        }

        // Same guards as the sort button press, so the filter-clear row and external callers open
        // the window only when a press would.
        this.CoutionWindowNumOver();

        this.SortSettingMenu();
    }



    /// <summary>
    /// Chosen by subclasses. They pick the window type in SortSettingMenu and change what
    /// IsFilterOn and SetSortButtonText count as an active filter.
    /// </summary>
    protected bool IsSortFilter;
    protected bool IsPlayerSortFilter;
    protected bool HaveCommonJobFilter;
    protected bool IsEquipSort;
    protected bool IsShowNarrowSort = true;

    protected void SetSelectItem(int nID)
    {
        // Single highlight: if the item can be selected, every shown row is cleared and then this
        // one is selected.
        SelectDlgItem script = (itemScripts[nID] as SelectDlgItem);

        string reason;
        if (isEnabled(GetItemData(nID), out reason) && !isAlreadySelected(GetItemData(nID), out reason))
        { 
            //他に選択中の項目の選択中を解除
            foreach (var pair in itemScripts)
            {
                SelectDlgItem otherScript = (pair.Value as SelectDlgItem);
                otherScript.Selected(false, -1);
            }

            //選択された項目を表示
            script.Selected(true);
            // Called only when the selection actually changed.
            OnSelectedItem(GetItemData(nID));
        }
    }

    virtual protected Coroutine CheckSelected(Result r)
    {
        // null means no check is needed, and the result is delivered straight away.
        return null;
    }
    virtual protected void OnSelectedItem(DlgItemData item) { }

    // リストに追加された数(なぜかプロテクトになっている)。
    protected int nItemNum
    {
        // Only this class can change it: it is reset by AddItemDefault and incremented as rows are
        // queued.
        get;
        private set;
    }

    // 何かを選択する必要があるかどうか.
    public bool mustDecide
    {
        // In must-decide mode, item taps only highlight a row, and the choice is delivered by
        // "Decide".
        get;
        set;
    }

    // 選択済みを変更可能かどうか
    public bool selectCancelOk
    {
        // Lets a second tap on the highlighted row clear it in must-decide mode.
        get;
        set;
    }

    // セットしたリストをもう一度ソートし直すかどうか(インスタンス共有してるときにつかう)
    public bool bDoubleSort
    {
        // Read only in AddFinish, where it triggers the second sort.
        get;
        set;
    }

    // せっとしたリストの最後に移動するかどうか(ログ用)
    public bool bScrollToEnd
    {
        // AddFinish scrolls to the end instead of the top when this is set.
        get;
        set;
    }
}
