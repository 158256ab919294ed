/*
 * Sort-and-filter panel for the player list. It extends SortSetting with filters for rarity,
 * power, one passive, level range and sex. SetItems loads the current state and refreshes each
 * filter button. A filter button opens a selector prefab, and the chosen values come back through
 * the matching OnSelect* message, which rebuilds the field and its button. DecideSort sends the
 * narrow type, a FilterSetting and the sort direction to objectReciever. Bit-flag filters use 0
 * for no filter, and a selection of every option is stored as 0 too.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// プレイヤーソート設定
/// </summary>
public class PlayerSortSetting : SortSetting
{
    /// <summary>
    /// Bit i set means rarity i+1 is selected, for rarities 1 to 4.
    /// </summary>
    protected int			nRarities;	// (ビットフラグ)レアリティ
	/// <summary>
	/// Indexed directly by power id; a set bit means that power is selected.
	/// </summary>
	protected BitArray      baPowers;   // 参展作品
	protected int			nPassiveID;	// 特性ID
    /// <summary>
    /// Bit i covers levels i*10+1 to i*10+10, giving ten bands.
    /// </summary>
    protected int			nLevelRange;// (ビットフラグ)レベル範囲
    /// <summary>
    /// 0 means no filter; 1 and 2 are the two choices offered by CreateSexList.
    /// </summary>
    protected int           nSex;       // 性別
    protected int           nCompat;    // 相性
    public KTUIButton   btnRarity;
	public KTUIButton   btnPower;
    public KTUIButton   btnPassive;
    public KTUIButton btnLevelRange;
    public KTUIButton btnSex;

    public GameObject objRaritySelected;
    public GameObject objPowerSelected;
    public GameObject objPassiveSelected;
    public GameObject objLevelRangeSelected;
    public GameObject objSexSelected;
    /// <summary>
    /// nCompat is stored, cleared and forwarded, but no button here changes it.
    /// </summary>
    public GameObject objCompatSelected;    // 相性ソートは非対応

    public GameObject prefabGeneralSelector;
    public GameObject prefabAutoComplete;

    public GameObject objLessJobIcon;
    public GameObject[] objLessJobIconList;
    /// <summary>
    /// Chooses the all-jobs mask: 31 with the common icon set and 15 after RemoveCommonJob.
    /// </summary>
    bool bCommonJobFilter = true;

    /// <summary>
    /// ポジションのアイコンをLargeデータのやつに差し替え（PlayerInfoで使うよう）
    /// </summary>
    public void RemoveCommonJob()
    {
        // Swaps the icon list used by the base class; call it before SetItems so the narrow-type
        // limit uses 15.
        objJobIconList = objLessJobIconList;
        objJobIcon.SetActive(false);
        objLessJobIcon.SetActive(true);
        bCommonJobFilter = false;
    }

    /// <summary>
    /// 設定されている並び替え情報をセットします
    /// </summary>
    public void SetItems(Item[] items, int sortType, int narrowType, bool reverse, int rarities, BitArray powers, int passiveID, int levelRange, int sex, int compat)
    {
        //	アイテムデータ取得
        listItems = items;

        nSortType = sortType;
        // A value at or above the all-jobs mask is stored as 0 (no narrowing); DecideSort expands
        // 0 back to the full mask.
        if (narrowType >= (bCommonJobFilter ? 31 : 15 ))
            narrowType = 0;
        nNarrowType = narrowType;
        isReverse = reverse;

        //ボタンのテキストを変更する
        btnSortOrder.textObject.ChangeText((isReverse) ? "昇順▲".Localize() : "降順▼".Localize());

        nRarities = rarities;
		// Cloned so later edits here do not change the caller's BitArray.
		baPowers = (BitArray)powers.Clone();
		nPassiveID = passiveID;	
        nLevelRange = levelRange;
        nSex = sex;
        nCompat = compat;

        // ボタンの見た目の更新
        UpdateRarityButton();
        UpdatePowerButton();
        UpdatePassiveButton();
        UpdateLevelRangeButton();
        UpdateSexButton();
    }

    /// <summary>
    /// ボタンプッシュイベント
    /// </summary>
    protected override void OnPushButtonOthers(string name)
    {
        if (name == "DecideSort")
        {
            // For example, with the common job filter, an nNarrowType of 0 is sent as 31.
            int val = nNarrowType;
            if (val == 0)
                val = bCommonJobFilter ? 31 : 15;

            // ポジション絞込み決定
            objectReciever.SendMessage("OnSelectNarrowList", val, SendMessageOptions.DontRequireReceiver);
            var param = new ClientSettingData.FilterSetting();
            param.nRarities = nRarities;
            param.baPowers = baPowers;
            param.nPassiveID = nPassiveID;
            param.nLevelRange = nLevelRange;
            param.nSex = nSex;
            param.nCompat = nCompat;
            objectReciever.SendMessage("OnSelectFilter", param, SendMessageOptions.DontRequireReceiver);


            // プレイヤーソート決定
            objectReciever.SendMessage(isReverse ? "OnSelectSortListUp" : "OnSelectSortListDown", nSortType, SendMessageOptions.DontRequireReceiver);

            // この画面を終了する
            OnPushButtonOthersFinish();
        }
        else if (name == "ClearAll")
        {
            nNarrowType = 0;

            // The icon lookups are cached back into objJobIconList, and each found icon is set to
            // the disabled color.
            for (int i = 0; i < 5; ++i)
            {
                //ポジションアイコンのボタン
                GameObject icon = objPartsRoot.FindFromNameInChildWithCache("Icon" + (i + 1), ref objJobIconList[i]);
                if (icon != null)
                    icon.SetObjectColor(DisableColor);
            }
            nRarities = 0;
            // Cleared in place, so anything holding this same BitArray instance sees the change.
            baPowers.SetAll(false);
            nPassiveID = 0;
            nLevelRange = 0;
            nSex = 0;
            nCompat = 0;

            // ボタンの見た目の更新
            UpdateRarityButton();
            UpdatePowerButton();
            UpdatePassiveButton();
            UpdateLevelRangeButton();
            UpdateSexButton();
        }
        else if (name == "Rarity")
        {
            // レアリティ選択ダイアログ表示
            var baseRarityList = new List<int>();
            // Turns the current bits into item ids 1 to 4 so the dialog opens with them
            // preselected.
            for (int i = 0; i < 4; ++i)
            {
                if((nRarities & (1<<i)) != 0)
                    baseRarityList.Add(i+1);
            }
            var objSelector = Instantiate(prefabGeneralSelector) as GameObject;
            var script = objSelector.GetComponent<GeneralPlayerList>();
            script.SetItems(CreateRarityList(), baseRarityList.ToArray());
            script.objectReciever = gameObject;
            script.methodSelected = "OnSelectRarity";
            script.useLarge = true;
            script.Title = "レアリティ選択".Localize();
            // The dialog stays open for multiple choices; only the sex selector closes on select.
            script.closeOnSelect = false;
            objSelector.Open();
        }
        else if (name == "Power")
        {
            // 所属作品選択ダイアログ
            var baseIDList = new List<int>();
            foreach(var power in ConstPowerListData.GetReleasedList())
            {
                // power.id must be below the BitArray length, or the indexer throws.
                if(baPowers[power.id])
                    baseIDList.Add(power.id);
            }
            var objSelector = Instantiate(prefabGeneralSelector) as GameObject;
            var script = objSelector.GetComponent<GeneralPlayerList>();
            script.SetItems(CreatePowerList(), baseIDList.ToArray()); //作品名
            script.objectReciever = gameObject;
            script.methodSelected = "OnSelectPower";
            script.Title = "所属選択".Localize();
            script.closeOnSelect = false;
            objSelector.Open();
        }
        else if(name == "Passive")
        {
            // 特性検索ダイアログ
            var objSelector = Instantiate(prefabAutoComplete) as GameObject;
            var script = objSelector.GetComponent<AutoCompleteList>();
            script.itemList = CreatePassiveList();
            script.objMessageReciever = gameObject;
            script.messageMethod ="OnSelectPassive";
            script.Title = "特性検索".Localize();
            
        }
        else if (name == "LevelRange")
        {
            var baseLevelRange = new List<int>();
            // i runs from 0 to 9, one entry per ten-level band.
            for (int i = 0; i * 10 < 100; ++i)
            {
                if ((nLevelRange & (1 << i)) != 0)
                    baseLevelRange.Add(i + 1);
            }
            var objSelector = Instantiate(prefabGeneralSelector) as GameObject;
            var script = objSelector.GetComponent<GeneralPlayerList>();
            script.SetItems(CreateLevelRangeList(), baseLevelRange.ToArray());
            script.objectReciever = gameObject;
            script.methodSelected = "OnSelectLevelRange";
            script.useLarge = true;
            script.Title = "レベル選択".Localize();
            script.closeOnSelect = false;
            objSelector.Open();
        }
        else if (name == "Sex")
        {
            List<int> listSex = new List<int>();
            // Preselects the current sex only when one is set.
            if (nSex > 0)
                listSex.Add(nSex);
            var objSelector = Instantiate(prefabGeneralSelector) as GameObject;
            var script = objSelector.GetComponent<GeneralPlayerList>();
            script.SetItems(CreateSexList(), listSex.ToArray());
            script.objectReciever = gameObject;
            script.methodSelected = "OnSelectSex";
            script.useLarge = true;
            script.Title = "性別選択".Localize();
            script.closeOnSelect = true;
            objSelector.Open();
        }
        else
        {
            base.OnPushButtonOthers(name);
        }
    }

    public void OnSelectRarity(SelectDlgBase<SortSettingItem, Item>.Result result)
    {
        // まず、リストをクリアする
        nRarities = 0;
        // Choosing all four is stored as 0, the same as no filter; for example, items 1 and 3 give
        // 0b0101 = 5.
        if (result.items != null && result.items.Length > 0 && result.items.Length < 4) // 全て選択はなし
        {
            foreach (var item in result.items)
                nRarities |= 1 << (item.m_nID - 1);
        }

        UpdateRarityButton();
    }

    private void UpdateRarityButton()
    {
        if (nRarities == 0)
        {
            btnRarity.textObject.ChangeText("レアリティ".Localize());
            btnRarity.textObject.SetObjectColor(GameColor.FixText);
            objRaritySelected.SetActive(false);
        }
        else
        {
            
            // chk and min/max are read back from the bits to build the label.
            var chk = new BitArray(4);
            var min = 4;
            var max = 0;
            for (int i = 1; i <= 4; ++i)
            {
                if ((nRarities & (1 << (i - 1))) != 0)
                {
                    chk[(i - 1)] = true;
                    min = Mathf.Min(min, i);
                    max = Mathf.Max(max, i);
                }
            }
            string txt = string.Empty;
            // A gap in the range switches to a list; for example, bits 1, 2 and 4 give "1,2,4",
            // while 2, 3 and 4 give min～max as "2～4".
            if (min == max) // 1種のみの選択
            {
                txt = min.ToString();            
            }
            else
            {
                bool bDashLogic = false;
                for (int i = min; i < max; ++i)
                {
                    if (chk[i - 1] == false)
                    {
                        bDashLogic = true;
                    }
                    else
                    {
                        txt = txt + i.ToString() + ",";
                    }
                }
                if (bDashLogic == false)
                {
                    txt = min.ToString() + "～" + max.ToString();
                }
                else
                {
                    txt = txt + max.ToString();
                }
            }
            btnRarity.textObject.ChangeText(string.Format("☆{0}".Localize(), txt));
            btnRarity.textObject.SetObjectColor(GameColor.Dark);
            objRaritySelected.SetActive(true);
        }
    }

    public void OnSelectPower(SelectDlgBase<SortSettingItem, Item>.Result result)
    {
        baPowers.SetAll(false);
        // As with rarity, a selection of every released power is stored as no filter.
        if (result.items != null &&
            result.items.Length > 0 &&
            result.items.Length < ConstPowerListData.GetReleasedList().Length)
        {
            foreach (var item in result.items)
                baPowers[item.m_nID] = true;
        }
        UpdatePowerButton();
    }

    private void UpdatePowerButton()
    {
        // Scans the released powers and returns early at the second match, showing the
        // multiple-selection label.
        int onlyId = 0;
        foreach (var power in ConstPowerListData.GetReleasedList())
        {
            if (baPowers[power.id])
            {
                if (onlyId == 0)
                    onlyId = power.id;
                else
                {
                    // 複数
                    btnPower.textObject.ChangeText("複数選択".Localize());
                    btnPower.textObject.SetObjectColor(GameColor.Dark);
                    objPowerSelected.SetActive(true);
                    return;
                }
            }
        }
        if (onlyId == 0) // なし
        {
            btnPower.textObject.ChangeText("所属".Localize());
            btnPower.textObject.SetObjectColor(GameColor.FixText);
            objPowerSelected.SetActive(false);
        }
        else
        {
            //1つ
            btnPower.textObject.ChangeText(ConstData.Instance.powerList[onlyId].name);
            btnPower.textObject.SetObjectColor(GameColor.Dark);
            objPowerSelected.SetActive(true);
        }
    }

    // 特性のボタン反映
    public void OnSelectPassive(int id)
    {
        // An id of 0 clears the passive filter.
        nPassiveID = id;
        UpdatePassiveButton();
    }

    private void UpdatePassiveButton()
    {
        if (nPassiveID == 0)
        {
            // 未選択
            btnPassive.textObject.ChangeText("特性".Localize());
            btnPassive.textObject.SetObjectColor(GameColor.FixText);
            objPassiveSelected.SetActive(false);
        }
        else
        { 
            //1つ
            btnPassive.textObject.ChangeText(ConstData.Instance.passiveSkill[nPassiveID].name);
            btnPassive.textObject.SetObjectColor(GameColor.Dark);
            objPassiveSelected.SetActive(true);
        }
    }

    public void OnSelectLevelRange(SelectDlgBase<SortSettingItem, Item>.Result result)
    {
        nLevelRange = 0;
        // result.items.Length*10 < 100 allows at most nine bands, so selecting all ten is stored
        // as 0.
        if (result.items != null && result.items.Length > 0 && result.items.Length * 10 < 100) // 全て選択はなし
        {
            foreach (var item in result.items)
                nLevelRange |= 1 << (item.m_nID - 1);
        }

        UpdateLevelRangeButton();
    }

    // レベル選択ボタンの反映
    private void UpdateLevelRangeButton()
    {
        if (nLevelRange == 0)
        {
            btnLevelRange.textObject.ChangeText("レベル".Localize());
            btnLevelRange.textObject.SetObjectColor(GameColor.FixText);
            objLevelRangeSelected.SetActive(false);
        }
        else
        {
            // The text is the same in both states; only the color and the selected marker change.
            btnLevelRange.textObject.ChangeText("レベル".Localize());
            btnLevelRange.textObject.SetObjectColor(GameColor.Dark);
            objLevelRangeSelected.SetActive(true);
        }
    }

    // 性別選択
    public void OnSelectSex(SelectDlgBase<SortSettingItem, Item>.Result result)
    {
        nSex = 0;
        // Only a single chosen item is kept; any other count leaves nSex at 0.
        if (result.items != null && result.items.Length > 0 && result.items.Length < 2)
        {
            nSex = result.items[0].m_nID;
        }
        UpdateSexButton();
    }

    private void UpdateSexButton()
    {
        if (nSex == 0)
        {
            btnSex.textObject.ChangeText("性別".Localize());
            btnSex.textObject.SetObjectColor(GameColor.FixText);
            objSexSelected.SetActive(false);
        }
        else
        {
            // Values other than 1 and 2 fall back to the third label.
            string sex = nSex == 1 ? "男性".Localize() : (nSex == 2 ? "女性".Localize() : "不詳".Localize());
            btnSex.textObject.ChangeText(sex);
            btnSex.textObject.SetObjectColor(GameColor.Dark);
            objSexSelected.SetActive(true);
        }
    }

    /// <summary>
    /// レアリチョイスロール一覧作成
    /// </summary>
    private Item[] CreateRarityList()
    {
        var rarityList = new List<Item>();
        for (int i = 1; i <= 4; ++i)
            rarityList.Add(new Item(i, string.Format("☆{0}".Localize(), i)));
        return rarityList.ToArray();
    }

    /// <summary>
    /// 流派ロール一覧作成
    /// </summary>
    private Item[] CreatePowerList()
    {
        List<Item> powerList = new List<Item>();
        foreach (var power in ConstPowerListData.GetReleasedList())
            powerList.Add(new Item(power.id, power.name));

        return powerList.ToArray();
    }

    private AutoCompleteButton.Item[] CreatePassiveList()
    {
        List<AutoCompleteButton.Item> passiveList = new List<AutoCompleteButton.Item>();
        foreach (var passive in ConstPassiveSkill.GetReleasedList(false))
        {
            // The third value is passed along with the name for the autocomplete entry.
            passiveList.Add(new AutoCompleteButton.Item(passive.id, passive.name, passive.rubi));
        }

        return passiveList.ToArray();
    }

    /// <summary>
    /// レベルロール一覧作成
    /// </summary>
    private Item[] CreateLevelRangeList()
    {
        List<Item> rangeList = new List<Item>();
        for (int i = 0; i * 10 < 100; ++i)
            rangeList.Add(new Item(i + 1, string.Format("{0}～{1}".Localize(), i * 10 + 1, i * 10 + 10)));

        return rangeList.ToArray();
    }

    private Item[] CreateSexList()
    {
        List<Item> rangeList = new List<Item>();
        rangeList.Add(new Item(1, "男性".Localize()));
        rangeList.Add(new Item(2, "女性".Localize()));
        return rangeList.ToArray();
    }




}
