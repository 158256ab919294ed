/*
 * Drives a selection grid over the player's consumables in two modes, picking from the list or
 * selling. The mode is set with SetMode_SelectConsumable or SetMode_SellConsumable, which also
 * loads the saved sort settings for that mode's key. Items come from GameData, pass through
 * isAdd's per-mode filter, are ordered by GetItemSortResult, and a pick either opens a detail list
 * or sends "SellConsumable" to objectReciever. The static __Settings is shared by every instance.
 * nLastIndex records the last sold item's slot in sortedItemList, so HasNext, GetNext and
 * GetNextIndex can step left and right from it with wrap-around.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConsumableSelectGridMain : SelectDlgBase<ConsumableFrame_SS, ConsumableData> {

    /// <summary>
    /// One settings object shared by all instances, created on demand by GetSettings, ResetSettings
    /// or SetSettingsInside.
    /// </summary>
    private static SelectDlgSettings __Settings = null;
    /// <summary>
    /// -1 means no item has been recorded yet, and HasNext returns false until UpdateLastIndex
    /// finds a match.
    /// </summary>
    private int nLastIndex = -1;

    public enum Mode {
        None,

        SelectConsumable,
        SellConsumable,
    };
    public Mode mode { get; private set; }

    public enum SortType {
        None,

        Default,
        Price,
        Num,
        Effect,
    }

    public ConsumableSelectGridMain () {
        mode = Mode.None;
        methodSelected = "";
        methodCanceled = "";
        IsShowNarrowSort = false;
    }

    protected override void OnAwake () {
        base.OnAwake();
        ResetSettings();
    }

    public override SelectDlgSettings GetSettings () {
        if (__Settings == null) {
            ResetSettings ();
        }
        return __Settings;
    }

    /// <summary>
    /// Restores the default sort (by effect, not reversed) and leaves nNarrowType at whatever it
    /// was before.
    /// </summary>
    public static void ResetSettings () {
        if (__Settings == null) {
            __Settings = new SelectDlgSettings();
        }

        __Settings.nSortType = (int)SortType.Effect;
        __Settings.isReverseSort = false;
    }

    void SetSettingsInside (int sortType, int narrowType, bool bReverseSort) {
        if (__Settings == null) {
            __Settings = new SelectDlgSettings ();
        }

        __Settings.nSortType = sortType;
        __Settings.nNarrowType = narrowType;
        __Settings.isReverseSort = bReverseSort;

        SetSortButtonText ();
    }

    /// <summary>
    /// A null saved entry falls back to the defaults. A saved entry whose nSortType is below 0 is
    /// rewritten to Effect before it is applied.
    /// </summary>
    public void SetSettings (ClientSettingData.E_SORT_KIND eSort) {
        ClientSettingData.SortSetting sortSetting = ClientSettingData.Instance.GetSortSetting (eSort);
        if (sortSetting != null) {
            // ソートの挙動が変わったので、以前の保存を利用しない
            if (sortSetting.nSortType < 0) {
                sortSetting.nSortType = (int)SortType.Effect;
            }

            SetSettingsInside (
                sortSetting.nSortType,
                sortSetting.nNarrowType,
                sortSetting.isReverseSort
            );
        } else {
            ResetSettings ();
        }
    }

    // ソート条件を保存
    protected override void SortSettingSave (int nSortType, int nNarrowType, bool isReverseSort) {
        ClientSettingData.SortSetting sortSetting = new ClientSettingData.SortSetting ();
        sortSetting.nSortType = nSortType;
        sortSetting.nNarrowType = nNarrowType;
        sortSetting.isReverseSort = isReverseSort;

        // Saved under the key of the current mode.
        ClientSettingData.E_SORT_KIND eSort = (mode == Mode.SelectConsumable) ? ClientSettingData.E_SORT_KIND.eListConsumable : ClientSettingData.E_SORT_KIND.eSellConsumable;
        ClientSettingData.Instance.SetSortSetting (eSort, sortSetting);
        ClientSettingData.Instance.Save ();
    }

    public void SetMode_SelectConsumable () {
        mode = Mode.SelectConsumable;
        SetSettings (ClientSettingData.E_SORT_KIND.eListConsumable);
    }
    public void SetMode_SellConsumable () {
        mode = Mode.SellConsumable;
        SetSettings (ClientSettingData.E_SORT_KIND.eSellConsumable);
    }

    /// <summary>
    /// Both modes read the same GameData array, so the modes differ only in filtering, saving and
    /// what a pick does.
    /// </summary>
    protected override int GetItemNum () {
        switch (mode) {
        case Mode.SelectConsumable:
        case Mode.SellConsumable:
            return GameData.Instance.consumableData.Length;
        }

        return 0;
    }

    protected override ConsumableData GetItemData (int nID) {
        switch (mode) {
        case Mode.SelectConsumable:
        case Mode.SellConsumable:
            return GameData.Instance.consumableData[nID];
        }

        return null;
    }

    /// <summary>
    /// Null entries are always kept. Filter 1 keeps usable items, 2 keeps favorites and 3 keeps
    /// items whose nID is in GameWorkData's aMaterials. Any other filter value keeps everything,
    /// and every item with a count of 0 or less is dropped.
    /// </summary>
    protected override bool isAdd (ConsumableData consumableData) {
        if (consumableData == null) {
            return true;
        }

        int nFilter = 0;
        switch (mode) {
        case Mode.SelectConsumable:
            nFilter = ClientSettingData.Instance.nItemFilter;
            break;
        case Mode.SellConsumable:
            nFilter = ClientSettingData.Instance.nSellFilter;
            break;
        default:
            break;
        }

        if (nFilter == 1 && !consumableData.consumable.isUsable) {
            return false;
        }
        if (nFilter == 2 && !consumableData.bFavorite) {
            return false;
        }
        if (nFilter == 3 && !GameWorkData.Instance.aMaterials.Contains(consumableData.nID)) {
            return false;
        }

        if (consumableData.nNum <= 0) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// No item is ever disabled in either mode, and no reason text is given.
    /// </summary>
    protected override bool isEnabled (ConsumableData consumableData, out string text) {
        text = null;
        switch (mode) {
        case Mode.SelectConsumable:
            return true;
        case Mode.SellConsumable:
            return true;
        }

        return true;
    }

    /// <summary>
    /// The ordering comes entirely from the consumable's own Compare, using the shared nSortType.
    /// isReverseSort is not read here.
    /// </summary>
    protected override int GetItemSortResult (ConsumableData consumableData, ConsumableData consumableDataComp) {
        switch (mode) {
        case Mode.SelectConsumable:
        case Mode.SellConsumable: {
                SelectDlgSettings setting = GetSettings ();
                return consumableData.consumable.Compare (consumableDataComp.consumable, setting.nSortType, true);
            }
        }

        return 0;
    }

    /// <summary>
    /// Always reports the selection as handled. In Sell mode nothing is sent when objectReciever is
    /// null, and then nLastIndex is also left unchanged.
    /// </summary>
    protected override bool OnSelected (Result item) {
        switch (mode) {
        case Mode.SelectConsumable: {
                OnDetail (item.item);
            }
            break;
        case Mode.SellConsumable:
            if (objectReciever != null) {
                UpdateLastIndex (item.item);
                objectReciever.SendMessage ("SellConsumable", item.item, SendMessageOptions.DontRequireReceiver);
            }
            break;
        }

        return true;
    }

    /// <summary>
    /// Builds the browsable list from the current sortedItemList, skipping null slots, so the
    /// detail view pages through the same order and filtering as the grid. The last flag tells the
    /// view whether the list is in Select mode.
    /// </summary>
    protected override void OnDetail (ConsumableData consumableData) {
        List<ConstConsumablesData> constData = new List<ConstConsumablesData>();
        foreach (ConsumableData data in sortedItemList) {
            if (data == null) continue;
            constData.Add(data.consumable);
        }
        KTUIRoot.ItemStatusList(constData.ToArray(), consumableData.consumable, mode == Mode.SelectConsumable, gameObject);
    }

    /// <summary>
    /// BroadcastMessage also reaches components on objectReciever's children. Parameters that are
    /// not ConstConsumablesData are ignored.
    /// </summary>
    public void OnItemUse (object param) {
        if (param is ConstConsumablesData) {
            ConstConsumablesData consumable = param as ConstConsumablesData;
            objectReciever.BroadcastMessage("ConsumableUse", consumable);
        }
    }

    //=============================================

    public void UpdateLastIndex (ConsumableData consumableData) {
        for (int i=0; i < sortedItemList.Length; i++) {
            if (sortedItemList[i] != null && sortedItemList[i].nID == consumableData.nID) {
                nLastIndex = i;
                break;
            }
        }
    }

    /// <summary>
    /// Checks that nLastIndex still points at a non-null slot inside the current list, since the
    /// list can be rebuilt after the index was recorded.
    /// </summary>
    public bool HasNext () {
        if (nLastIndex < 0) {
            return false;
        }
        if (sortedItemList == null) {
            return false;
        }
        if (sortedItemList.Length < 1) {
            return false;
        }
        if (nLastIndex >= sortedItemList.Length) {
            return false;
        }
        if (sortedItemList[nLastIndex] == null) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// nLastIndex is written on every step because GetNextIndex reads it. Null slots are skipped by
    /// stepping further in the same direction.
    /// </summary>
    public ConstConsumablesData GetNext (bool isRight) {
        if (!HasNext ()) {
            return null;
        }

        int nIndex = GetNextIndex (isRight);
        nLastIndex = nIndex;
        while (sortedItemList[nIndex] == null) {
            nIndex = GetNextIndex (isRight);
            nLastIndex = nIndex;
        }

        return sortedItemList[nIndex].consumable;
    }

    /// <summary>
    /// "Right" moves toward lower indices and "left" toward higher ones, with wrap-around at both
    /// ends. For example, with 5 slots and nLastIndex 0, right gives 4, and with nLastIndex 4, left
    /// gives 0.
    /// </summary>
    public int GetNextIndex (bool isRight) {
        int nIndex;
        if (isRight) {
            // 右に移動
            nIndex = nLastIndex - 1;
            if (nIndex < 0) {
                nIndex = sortedItemList.Length-1;
            }
        } else {
            // 左に移動
            nIndex = nLastIndex + 1;
            if (nIndex >= sortedItemList.Length) {
                nIndex = 0;
            }
        }

        return nIndex;
    }

    /// <summary>
    /// Rebuilds the list so that favorite changes are reflected, which matters most when the
    /// favorites filter is active.
    /// </summary>
    public void OnItemFavoriteSet () {
        UpdateList ();
    }

    // アイテムフィルターがONかどうか
    private bool IsConsumableFilterOn () {
        int nFilter = 0;
        switch (mode) {
        case Mode.SelectConsumable:
            nFilter = ClientSettingData.Instance.nItemFilter;
            break;
        case Mode.SellConsumable:
            nFilter = ClientSettingData.Instance.nSellFilter;
            break;
        default:
            break;
        }

        return nFilter > 0;
    }

    /// <summary>
    /// The notice entry is added before the base adds the real items, and only while a filter is
    /// active for the current mode.
    /// </summary>
    protected override void OnAddItem () {
        if (IsConsumableFilterOn ()) {
            AddFilterClearItem ("表示されて\nいない\nアイテム\nがあります");
        }
        base.OnAddItem ();
    }

    /// <summary>
    /// In either mode, FilterClear is forwarded to objectReciever and stops there. Every other
    /// button, and FilterClear in mode None, goes to the base handler.
    /// </summary>
    public IEnumerator OnPushButton (string name) {
        if (name == "FilterClear") {
            switch (mode) {
            case Mode.SelectConsumable:
            case Mode.SellConsumable:
                objectReciever.SendMessage ("OnPushButton", name, SendMessageOptions.DontRequireReceiver);
                yield break;
            }
        }

        yield return base.OnPushButton (name);
    }
}
