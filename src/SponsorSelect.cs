/*
 * A list dialog built on SelectDlgBase that serves three roles, decided by isLevelup and
 * isSceneList. In the contract scene, the scene's own list shows contract slots. The child list
 * opened from a slot shows every sponsor to pick. In the investment scene, the list shows every
 * sponsor with its level. The constructor names the methods that receive the result. CheckSelected
 * runs confirmation dialogs that set Result.isOK before a choice is accepted. Sort settings live
 * in static fields shared by all instances. mode records which ClientSettingData kind
 * InitSortSettings loaded and SortSettingSave writes.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// スポンサー選択画面
/// </summary>
public class SponsorSelect : SelectDlgBase<SponsorSelectItem, SponsorSelectItem.ListData>
{
    /// <summary>
    /// Set on the list placed in the scene. Dialogs instantiated by SetupSponsorMain leave it
    /// false, which makes them child lists.
    /// </summary>
    public bool isSceneList = false;    //!< シーンの一番最初のリストであるか

	/// <summary>
	/// Static, so the latest InitSortSettings call from any instance decides where every instance
	/// saves. 0 is Invest and 1 is Select.
	/// </summary>
	static int mode;

	//保存用設定------------------------------------------------------------
	private static SelectDlgSettings __Settings = null;
	/// <summary>
	/// Creates the default settings on first read.
	/// </summary>
	public override SelectDlgSettings GetSettings()
	{
		if (__Settings == null)
		{
			ResetSettings ();
		}
		return __Settings;
	}
	/// <summary>
	/// Reuses an existing settings object instead of replacing it, so callers holding it see the
	/// reset values.
	/// </summary>
	public static void ResetSettings()
	{
		if (__Settings == null) { __Settings = new SelectDlgSettings (); }
		__Settings.nSortType = (int)SortType.Default;
		__Settings.nNarrowType = 31;
		__Settings.isReverseSort = false;
	}
	private void SetSettingsInside(int sortType, int narrowType, bool bReverseSort)
	{
		__Settings.nSortType = sortType;
		__Settings.nNarrowType = narrowType;
		__Settings.isReverseSort = bReverseSort;
		// Refreshes the sort button label after the values change.
		SetSortButtonText();
	}
	public void SetSettings(ClientSettingData.E_SORT_KIND eSort)
	{
		ClientSettingData.SortSetting settings = ClientSettingData.Instance.GetSortSetting(eSort);
		if (settings != null)
		{
			// A saved nSortType of -1 is treated as never set. The same defaults as ResetSettings
			// are written into the object returned by GetSortSetting.
			if (settings.nSortType == -1)
			{
				//初期値はDefault
				settings.nSortType = (int)SortType.Default;
				settings.nNarrowType = 31;
				settings.isReverseSort = false;
			}
			SetSettingsInside(settings.nSortType, settings.nNarrowType, settings.isReverseSort);
		}
	}
	/// <summary>
	/// Saves under the kind that matches the static mode. Any other mode value stores nothing, but
	/// Save is still called.
	/// </summary>
	protected override void SortSettingSave(int nSortType, int nNarrowType, bool isReverseSort)
	{
		ClientSettingData.SortSetting settings = new ClientSettingData.SortSetting();
		settings.nSortType = nSortType;
		settings.nNarrowType = nNarrowType;
		settings.isReverseSort = isReverseSort;

		//出力先
		if (mode == (int)Mode.Invest) {
			ClientSettingData.Instance.SetSortSetting(ClientSettingData.E_SORT_KIND.eSponsorInvest, settings);
		} else if (mode == (int)Mode.Select) {
			ClientSettingData.Instance.SetSortSetting(ClientSettingData.E_SORT_KIND.eSponsorSelection, settings);
		}

		ClientSettingData.Instance.Save();
	}
	//----------------------------------------------------------------------

    public SponsorSelect()
    {
        // These are the method names invoked on the receiver, matching
        // SetupSponsorMain.OnSelectSponsor.
        methodSelected = "OnSelectSponsor";
        methodCanceled = "OnCancelSelectSponsor";
        isRemoveItem = false;
    }

    /// <summary>空の項目を含んでいるかどうか.</summary>
    public bool isRemoveItem { get; set; }
    /// <summary>現在のスポンサーデータ(あれば).</summary>
    public SponsorDataOne prevSponsorData { get; set; }

	/// <summary>
	/// レベルアップシーンかどうか.
	/// </summary>
	public bool isLevelup
	{
		get
		{
			return (GameController.Instance.sceneWithNext == GameController.GameScene.SetupSponsorLevelup);
		}
	}
	public bool isSetupList
	{
		get
		{
			return !isLevelup && isSceneList;
		}
	}
	public bool isChildList
	{
		get
		{
			return !isSceneList;
		}
	}
	protected override void OnAwake()
	{
		base.OnAwake ();
	}
    protected override void OnStart()
    {
        base.OnStart();
    }
    
    /// <summary>
    /// The remove entry uses ID -1 and null data, and is added before the base class adds the
    /// regular items.
    /// </summary>
    protected override void OnAddItem()
    {
        if (isRemoveItem)
        {
            AddItem(-1, null, "（はずす）".Localize());
        }

        base.OnAddItem();
    }

    /// <summary>
    /// The slot list has the normal contact count plus the maximum number of limited contacts. The
    /// other lists have one row per sponsor, or 0 when there is no sponsor list.
    /// </summary>
    protected override int GetItemNum()
    {
        if (isSetupList)
        {
            return GameData.Instance.sponsorData.nMaxNormalContacts + GameData.Instance.sponsorData.GetLimitedContactsMax();
        }
        
        if (GameData.Instance.sponsorData.sponsorList != null)
        {
            return GameData.Instance.sponsorData.sponsorList.Length;
        }

        return 0;
    }

    /// <summary>
    /// In the slot list, IDs below nMaxNormalContacts are normal slots and higher IDs are shifted
    /// down to limited-slot indices. A limited slot that is not enabled, or an invalid sponsor
    /// index, yields null.
    /// </summary>
    protected override SponsorSelectItem.ListData GetItemData(int nID)
    {
        SponsorSelectItem.ListData data = null;

        if (isSetupList)
        {
            //!< 拡張されている分
            int nCurrentExpand = 0;
            if(GameData.Instance.selfData.IsSponsorExpand(0))
            {
                nCurrentExpand += 1;
            }
            if(GameData.Instance.selfData.IsSponsorExpand(1))
            {
                nCurrentExpand += 1;
            }
            if(GameData.Instance.selfData.IsSponsorExpand(2))
            {
                nCurrentExpand += 1;
            }

            if (nID < GameData.Instance.sponsorData.nMaxNormalContacts)
            {
                data = new SponsorSelectItem.ListData(true, nID);
                data.isSetupList = isSetupList;
                
                //!< 残り時間の取得
                if( nID >= (GameData.Instance.sponsorData.nMaxNormalContacts - nCurrentExpand ) )
                {
                    int n = GameData.Instance.sponsorData.nMaxNormalContacts - nID - 1;
                    DateTime date = NetworkDateTime.ServerTimeNow;
                    // The expiry shown is the current server time plus the remaining seconds for
                    // that expansion.
                    date = date.AddSeconds((double)GameData.Instance.selfData.anSponsorLimitExpireRemain[n]);
                    data.purchaseDate = string.Format("{0:yyyy-MM-dd hh:mm:ss}",date);
                }

                return data;
            }
            else
            {
                nID -= GameData.Instance.sponsorData.nMaxNormalContacts;
                if (GameData.Instance.sponsorData.IsEnableLimitedContacts(nID))
                {
                    data = new SponsorSelectItem.ListData(false, nID);
                    data.isSetupList = isSetupList;
                    return data;
                }
            }
        }
        else
        {
            if (GameData.Instance.sponsorData.sponsorList != null)
            {
                // Guards against IDs outside the sponsor list.
                if (0 <= nID && nID < GameData.Instance.sponsorData.sponsorList.Length)
                {
                    if (GameData.Instance.sponsorData.sponsorList[nID] != null)
                    {
                        data = new SponsorSelectItem.ListData(GameData.Instance.sponsorData.sponsorList[nID]);
                        data.isSetupList = isSetupList;
                        return data;
                    }
                }
            }
        }

        return data;
    }

    /// <summary>
    /// A confirmation runs only outside the level-up scene, and only when a current sponsor exists
    /// or a sponsor is being chosen. Otherwise null is returned and no dialog is shown.
    /// </summary>
    protected override Coroutine CheckSelected(SelectDlgBase<SponsorSelectItem, SponsorSelectItem.ListData>.Result r)
    {
        if (!isLevelup && (prevSponsorData != null || (r.item != null && r.item.sponsorData != null)))
        {
            return StartCoroutine(CheckContract(r));
        }

        return null;
    }

    private IEnumerator CheckContract(SelectDlgBase<SponsorSelectItem, SponsorSelectItem.ListData>.Result r)
    {
        string msg = string.Empty;
        // When the slot already has a sponsor, the message names it and says either that the
        // contract ends (remove entry picked) or that it changes to the new sponsor. A slot
        // without a sponsor gets a plain new-contract message.
        if (isRemoveItem && prevSponsorData != null)
        {
            msg = string.Format("【{0}】\nと契約中です。\n\n".Localize(), prevSponsorData.sponsor.name);

            if (r.item == null || r.item.sponsorData == null || r.item.sponsorData.sponsor == null)
            {
                msg += "契約を解除します。\n\nよろしいですか？".Localize();
            }
            else
            {
                msg += string.Format("【{0}】\nに変更します。\n\nよろしいですか？".Localize(), r.item.sponsorData.sponsor.name);
            }
        }
        else if (r.item != null && r.item.sponsorData != null && r.item.sponsorData.sponsor != null)
        {
            msg = string.Format("【{0}】\nと契約します。\nよろしいですか？".Localize(), r.item.sponsorData.sponsor.name);
        }

        KTUIYesNo.Blocked confirm = new KTUIYesNo.Blocked();
        yield return StartCoroutine(confirm.YesNo(msg));
        while (!confirm.isSelect)
        {
            yield return null;
        }

        // On yes, a sponsor with a positive minimum contract length goes to a second dialog, and
        // that dialog's answer becomes isOK. A remove choice takes yes as isOK directly. No always
        // yields isOK false.
        if (confirm.isYes)
        {
            if (r.item != null && r.item.sponsorData != null && r.item.sponsorData.sponsor != null)
            {
                if (r.item.sponsorData.sponsor.nMinContractDays > 0)
                {
                    yield return StartCoroutine(CheckSelectedInside(r));
                }
            }
            else
            {
                r.isOK = confirm.isYes;
            }
        }
        else
        {
            r.isOK = confirm.isYes;
        }
    }
    
    /// <summary>
    /// Warns that the contract cannot be cancelled for the sponsor's minimum number of days, and
    /// takes the answer as the final isOK.
    /// </summary>
    private IEnumerator CheckSelectedInside(SelectDlgBase<SponsorSelectItem, SponsorSelectItem.ListData>.Result r)
    {
        KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
        yield return StartCoroutine(yesNo.YesNo(string.Format("【{0}】\n最低契約期間{1}日間、\n契約の解除ができません。\n\nよろしいですか？".Localize(), r.item.sponsorData.sponsor.name, r.item.sponsorData.sponsor.nMinContractDays)));
        r.isOK = yesNo.isYes;
    }

    /// <summary>
    /// Child lists disable sponsors already held in an active slot and label them. The level-up
    /// list disables sponsors at nMaxLevel. Every other item is enabled with no text.
    /// </summary>
    protected override bool isEnabled(SponsorSelectItem.ListData item, out string text)
    {
        text = null;

        if (isChildList)
        {
            if (item != null && item.sponsorData != null && item.sponsorData.sponsor != null)
            {
                bool isContract = false;
                // Matches by sponsor id against each active slot that has a sponsor. It stops at
                // the first hit.
                foreach (SponsorSettingOne sponsorData in GameData.Instance.sponsorData.GetActiveSponsorList())
                {
                    if (sponsorData.sponsorData != null && sponsorData.sponsorData.sponsor != null)
                    {
                        if (item.sponsorData.sponsor.id == sponsorData.sponsorData.sponsor.id)
                        {
                            isContract = true;
                            break;
                        }
                    }
                }

                if (isContract)
                {
                    text = "契約中".Localize();
                    return false;
                }
            }
        }
        else if (isLevelup)
        {
            if (item != null && item.sponsorData != null && item.sponsorData.sponsor != null)
            {
                if (item.sponsorData.nLevel >= item.sponsorData.sponsor.nMaxLevel)
                {
                    text = "Max Level".Localize();
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Uses the item's own sponsor, or failing that the sponsor in its slot. Nothing opens when
    /// neither exists or when the detail prefab is not found.
    /// </summary>
    protected override void OnDetail(SponsorSelectItem.ListData item)
    {
        if (item != null)
        {
            SponsorDataOne sponsor = null;
            if (item.sponsorData != null)
            {
                sponsor = item.sponsorData;
            }
            else if (item.setupData != null)
            {
                sponsor = item.setupData.sponsorData;
            }

            if (sponsor != null)
            {
                GameObject objPrefab = SpriteCorrecter.GetPrefab(SpriteCorrecter.Prefab.SponsorDetail);
                if (objPrefab != null)
                {
                    GameObject obj = Instantiate(objPrefab) as GameObject;
                    SponsorDetail sd = obj.GetComponent<SponsorDetail>();

                    if (sd != null)
                    {
                        sd.sponsor = sponsor;
                    }

                    obj.Open();
                }
            }
        }
    }

    /// <summary>
    /// The slot list returns 0 for every pair. In the other lists, an item whose sponsor is null
    /// compares as -1 against any other item.
    /// </summary>
    protected override int GetItemSortResult(SponsorSelectItem.ListData item, SponsorSelectItem.ListData itemComp)
    {
        if (isSetupList)
        {
            return 0;
        }
        else if (item.sponsor == null)
        {
            return -1;
        }
        else if (itemComp.sponsor == null)
        {
            return 1;
        }
        else
        {
            int result = 0;

            // When either nSortID is below 10, the chosen sort type is ignored. Items compare by
            // nSortID and then id, as itemComp minus item unless isReverseSort is set. Example:
            // nSortID 3 against 12 gives 12 - 3 = 9.
            if (item.sponsor.sponsor.nSortID  < 10 
            ||  itemComp.sponsor.sponsor.nSortID < 10)
            {
                if (GetSettings().isReverseSort)
                {
                    result = (item.sponsor.sponsor.nSortID - itemComp.sponsor.sponsor.nSortID);
                }
                else
                {
                    result = (itemComp.sponsor.sponsor.nSortID - item.sponsor.sponsor.nSortID);
                }
                if (result == 0)
                {
                    if (GetSettings().isReverseSort)
                    {
                        result = (item.sponsor.sponsor.id - itemComp.sponsor.sponsor.id);
                    }
                    else
                    {
                        result = (itemComp.sponsor.sponsor.id - item.sponsor.sponsor.id);
                    }
                }
            }
            else
            {
                // Results here are item minus itemComp, except for the consumable comparisons.
                // isReverseSort is not read in this branch.
                switch ((SortType)GetSettings().nSortType)
                {
                    case SortType.Default:
                        result = (item.sponsor.sponsor.nSortID - itemComp.sponsor.sponsor.nSortID);
                        break;
                    case SortType.SponsorLevel:
                        result = (item.sponsor.nLevel - itemComp.sponsor.nLevel);
                        break;
                    case SortType.SponsorGold:
                        result = (item.sponsor.nSalary - itemComp.sponsor.nSalary);
                        break;
                    case SortType.SponsorType:
                        result = (item.sponsor.nRewardType - itemComp.sponsor.nRewardType);
                        // Ties on reward type are broken by bonus value for credit rewards, by the
                        // reward consumable's nSortID (itemComp minus item) for item rewards, and
                        // by bonus value otherwise.
                        if (result == 0 && itemComp.sponsor.nRewardType == (int)ConstSponsorData.RewardType.Credit)
                        {
                            result = (item.sponsor.nBonusValue - itemComp.sponsor.nBonusValue);
                        }
                        else if (result == 0 && itemComp.sponsor.nRewardType == (int)ConstSponsorData.RewardType.Item)
                        {
                            result = (ConstData.Instance.consumablesData[itemComp.sponsor.sponsor.partnerRewardParam2].nSortID - ConstData.Instance.consumablesData[item.sponsor.sponsor.partnerRewardParam2].nSortID);
                        }
                        else if (result == 0)
                        {
                            result = (item.sponsor.nBonusValue - itemComp.sponsor.nBonusValue);
                        }
                        break;
                    case SortType.SponsorItemID:
                        // If exactly one side has an item reward, the non-item side compares as -1
                        // against it. When neither has an item reward, the order falls back to
                        // nSortID.
                        if (item.sponsor.nRewardType == (int)ConstSponsorData.RewardType.Item || itemComp.sponsor.nRewardType == (int)ConstSponsorData.RewardType.Item)
                        {
                            if (item.sponsor.nRewardType != (int)ConstSponsorData.RewardType.Item)
                            {
                                result = -1;
                            }
                            else if (itemComp.sponsor.nRewardType != (int)ConstSponsorData.RewardType.Item)
                            {
                                result = 1;
                            }
                            else
                            {
                                result = (ConstData.Instance.consumablesData[itemComp.sponsor.sponsor.partnerRewardParam2].nSortID - ConstData.Instance.consumablesData[item.sponsor.sponsor.partnerRewardParam2].nSortID);
                            }
                        }
                        else
                        {
                            result = (item.sponsor.sponsor.nSortID - itemComp.sponsor.sponsor.nSortID);
                        }
                        break;
                    case SortType.SponsorNextLevelGold:
                        // Compares the cost of raising each sponsor by one level from its current
                        // level.
                        result = (item.sponsor.sponsor.GetLevelupCost(item.sponsor.nLevel, item.sponsor.nLevel + 1) - itemComp.sponsor.sponsor.GetLevelupCost(itemComp.sponsor.nLevel, itemComp.sponsor.nLevel + 1));
                        break;
                    case SortType.KikanLimit:
                        result = (item.sponsor.sponsor.nMinContractDays - itemComp.sponsor.sponsor.nMinContractDays);
                        break;
                    case SortType.SponsorContract:
                        // Each side counts 1 when its sponsor is held in an active slot, so a
                        // contracted sponsor compares greater than an uncontracted one.
                        int result1 = 0;
                        int result2 = 0;
                        foreach (SponsorSettingOne elem in GameData.Instance.sponsorData.GetActiveSponsorList())
                        {
                            if (elem.sponsorData != null && elem.sponsorData.sponsor != null)
                            {
                                if (item.sponsor.sponsor.id == elem.sponsorData.sponsor.id)
                                {
                                    result1 = 1;
                                }
                                if (itemComp.sponsor.sponsor.id == elem.sponsorData.sponsor.id)
                                {
                                    result2 = 1;
                                }
                            }
                        }
                        result = result1 - result2;
                        break;
                }
                // A final tie is broken by id as itemComp minus item.
                if (result == 0)
                {
                    result = (itemComp.sponsor.sponsor.id - item.sponsor.sponsor.id);
                }
            }
            return result;
        }
    }

	/// <summary>
	/// Values match the page argument of InitSortSettings. SetupSponsorMain passes 0 for the
	/// scene's level-up list and 1 for child dialogs.
	/// </summary>
	protected enum Mode
	{
		Invest = 0,
		Select,
	}

	/// <summary>
	/// Stored as an int in nSortType. Default is the value restored by ResetSettings.
	/// </summary>
	protected enum SortType
	{
		None = 0,
		Default,
		SponsorLevel,
		SponsorGold,
		SponsorType,
		SponsorItemID,
		SponsorNextLevelGold,
		KikanLimit,
		SponsorContract
	}
	/// <summary>
	/// Records the mode, registers the sort labels, resets to defaults, and then loads the saved
	/// setting for that mode. Narrowing options are hidden for this list.
	/// </summary>
	public void InitSortSettings (int page)
	{
		IsShowNarrowSort = false;	//絞込み要素なし
		mode = page;   		//保存
		sortTypeInfo.Add(new SortTypeInfo((int)SortType.Default, "地域".Localize()));
		sortTypeInfo.Add(new SortTypeInfo((int)SortType.SponsorLevel, "Lv".Localize()));
		sortTypeInfo.Add(new SortTypeInfo((int)SortType.SponsorGold, "支援金".Localize()));
		sortTypeInfo.Add(new SortTypeInfo((int)SortType.SponsorType, "特典種類".Localize()));
		sortTypeInfo.Add(new SortTypeInfo((int)SortType.SponsorItemID, "アイテム種類".Localize()));
		sortTypeInfo.Add(new SortTypeInfo((int)SortType.SponsorNextLevelGold, "投資金額順".Localize()));
		sortTypeInfo.Add(new SortTypeInfo((int)SortType.KikanLimit, "最低期間".Localize()));
		sortTypeInfo.Add(new SortTypeInfo((int)SortType.SponsorContract, "契約中".Localize()));
		// Resetting first means that if GetSortSetting returns null, the defaults remain in
		// effect.
		ResetSettings();
		if (mode == (int)Mode.Invest) {
			SetSettings(ClientSettingData.E_SORT_KIND.eSponsorInvest);
		} else if (mode == (int)Mode.Select) {
			SetSettings(ClientSettingData.E_SORT_KIND.eSponsorSelection);
		}
	}

}
