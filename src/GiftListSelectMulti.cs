/*
 * Runs the multi-select gift list dialog on top of SelectDlgBase, drawing its rows from
 * GameData.Instance.giftData. Each gift is admitted through FilterCheck, using a single settings
 * object that is created once and reused. Rows are ordered by send date, and a gift that cannot be
 * collected is shown disabled with a label. The decide button is shown only while at least one row
 * is selected. Across a re-sort, OnSetSortType snapshots the selection, isSelected reports gifts
 * in that snapshot as selected, and UpdateListItemEnableStatusAllFinish clears it again.
 */
using UnityEngine;
using System;

/*==========================================================================*/
/*! 
 * プレゼントリスト画面一体型リスト画面コンポーネント
 */
public class GiftListSelectMulti : SelectDlgBase<GiftButtonMulti, GiftData>
{
	/// <summary>
	/// Apart from All, each value n is used in FilterCheck as bit n-1 of nSortType. Player is 1,
	/// Weapon is 1&lt;&lt;5 = 32 and WarGod is 1&lt;&lt;9 = 512. An nSortType of 0 means no
	/// category filter.
	/// </summary>
	protected enum FilterType
	{
		All = 0,
		Player,
		Shihan,
		Toppa,
		Hosa,
		Shounin,
		Weapon,
		Equip,
		Consumable,
		Others,
		WarGod
	}

	public GameObject objGiftInfo;

	/// <summary>
	/// Snapshot of the selected gifts, taken when the sort type is set and emptied once enable
	/// states are settled.
	/// </summary>
	private GiftData[] selectedGifts;

	/// <summary>
	/// パフォーマンス向上 : 使いまわすようにする
	/// </summary>
	private SelectDlgSettings __Settings = null;

	/// <summary>
	/// The single detail popup instance; it stays null until OnDetail first creates it.
	/// </summary>
	private GameObject giftDetail;

	public GiftListSelectMulti()
		: base()
	{
		// These method names, and the flags that follow, are handed to the base dialog before it
		// wakes.
		base.methodSelected = "OnSelectGift";
		base.methodCanceled = "OnCancelSelectGift";
		base.multiSelect = true;
		base.IsSortFilter = true;
		base.HaveCommonJobFilter = NetConf.IsCommonJobOpen; // 共通職フィルター表示設定
	}

	/// <summary>
	/// ゲームスタート時に呼び出される
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();

		// The sort entries are added before ResetSettings, which also sets the sort button text.
		this.InitSort();

		// 初期化
		this.ResetSettings();
	}

	public void InitSort()
	{
		// Each entry is keyed by its FilterType value. All has no entry of its own and is the
		// reset state.
		this.sortTypeInfo.Add(new SortTypeInfo((int)FilterType.Player, StringExtension.Localize("武将")));
		this.sortTypeInfo.Add(new SortTypeInfo((int)FilterType.Shihan, StringExtension.Localize("各職師範")));
		this.sortTypeInfo.Add(new SortTypeInfo((int)FilterType.Toppa, StringExtension.Localize("突破師範")));
		this.sortTypeInfo.Add(new SortTypeInfo((int)FilterType.Hosa, StringExtension.Localize("補佐師範")));
		this.sortTypeInfo.Add(new SortTypeInfo((int)FilterType.Shounin, StringExtension.Localize("商人")));
		this.sortTypeInfo.Add(new SortTypeInfo((int)FilterType.Weapon, StringExtension.Localize("現代兵器")));
		this.sortTypeInfo.Add(new SortTypeInfo((int)FilterType.Equip, StringExtension.Localize("装備品")));
		this.sortTypeInfo.Add(new SortTypeInfo((int)FilterType.Consumable, StringExtension.Localize("アイテム")));
		this.sortTypeInfo.Add(new SortTypeInfo((int)FilterType.Others, StringExtension.Localize("その他")));
		this.sortTypeInfo.Add(new SortTypeInfo((int)FilterType.WarGod, StringExtension.Localize("神珠")));
	}

	/// <summary>
	/// Updateより前に呼ばれる
	/// </summary>
	protected override void OnStart()
	{
		base.OnStart();

		this.RefreshDecideButtonEnable();
	}

	/// <summary>
	/// ソート項目初期化時に呼ばれる
	/// </summary>
	protected override void OnSetSortType()
	{
		this.selectedGifts = this.GetSelectedItem();

		if (objectReciever != null) {
			// With DontRequireReceiver, a receiver that has no RefreshClaimAllButton method causes
			// no error.
			objectReciever.SendMessage("RefreshClaimAllButton", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// アイテム追加後に呼ばれる
	/// </summary>
	protected override void OnAddItemFinish()
	{
		this.RefreshDecideButtonEnable();
	}


	/// <summary>
	/// アイテムの整列が終わって、選択できるか調べた後に呼ばれる
	/// </summary>
	protected override void UpdateListItemEnableStatusAllFinish()
	{
		this.RefreshDecideButtonEnable();

		this.selectedGifts.Clear();
	}

	/// <summary>
	/// アイテムが選択されたら呼ばれる
	/// </summary>
	protected override void OnSelectedItem(GiftData item)
	{
		this.RefreshDecideButtonEnable();
	}

	public override SelectDlgSettings GetSettings()
	{
		// The settings are built on first use, so GetSettings never returns null.
		if (this.__Settings == null) {
			this.ResetSettings();
		}

		return this.__Settings;
	}

	public void ResetSettings()
	{
		if (this.__Settings == null) {
			this.__Settings = new SelectDlgSettings();
		}

		// Zero in both fields means no category filter and no job filter, so a reset shows every
		// gift that FilterCheck accepts.
		this.__Settings.nSortType = 0;
		this.__Settings.nNarrowType = 0;
		this.__Settings.isReverseSort = false;
		SetSortButtonText();
	}

	/// <summary>
	/// 決定ボタンの状態を更新する
	/// </summary>
	private void RefreshDecideButtonEnable()
	{
		if (this.GetSelectedCount() <= 0) {
			this.objectDecide.SetActive(false);
		} else {
			this.objectDecide.SetActive(true);
		}
	}

	/// <summary>
	/// アイテムが使用可能かどうかを指定
	/// </summary>
	protected override bool isEnabled(GiftData gift, out string text)
	{
		text = string.Empty;

		if (gift == null) {
			return false;
		}

		// A gift that cannot be collected is shown disabled with a localized holding-limit label.
		if (!gift.isCollectable()) {
			text = StringExtension.Localize("所持\n上限");
			return false;
		}

		return true;
	}

	/// <summary>
	/// アイテムが選択済みかどうかを指定
	/// </summary>
	protected override bool isSelected(GiftData gift)
	{
		// Membership in the snapshot taken in OnSetSortType decides whether a row starts out
		// selected.
		return this.selectedGifts.Find(gift) >= 0;
	}


	/// <summary>
	/// アイテムの数を返す
	/// </summary>
	protected override int GetItemNum()
	{
        return GameData.Instance.giftData.Length;
	}

	/// <summary>
	/// ID番目のアイテムを返す
	/// </summary>
	protected override GiftData GetItemData(int nID)
	{
		return GameData.Instance.giftData[nID];
	}

	/// <summary>
	/// 0個だったら【なし】を表示する
	/// </summary>
	protected override void OnAddItem() 
	{
		// The count uses the current filter settings. When no gift passes, one null row is added,
		// which GiftButtonMulti draws as its no-data placeholder.
		if (GameData.Instance.giftData.GetGiftNum(GetSettings()) == 0) {
			AddItem(-1,null,null);
		}
		
		base.OnAddItem();
	}

	protected override void OnDetail(GiftData gift)
	{
		// Only the first call creates a popup. Later calls do nothing while giftDetail still
		// refers to it.
		if (giftDetail == null) {
			giftDetail = (GameObject)Instantiate(objGiftInfo);
			giftDetail.GetComponent<GiftInfo>().giftData = gift;
		}
	}

	/// <summary>
	/// Rows sort by send date, earlier first; equal dates return 0.
	/// </summary>
	protected override int GetItemSortResult(GiftData gift, GiftData giftComp)
	{
		DateTime dateA = gift.dSendDate;
		DateTime dateB = giftComp.dSendDate;

		int nResult = 0;
		if (dateA > dateB) {
			nResult = 1;
		} else if (dateA < dateB) {
			nResult = -1;	// aのほうが小さい
		}

		return nResult;
	}

	/// <summary>
	/// プレゼントがフィルタを通過しているか、未通過かを判定する
	/// </summary>
	public static bool FilterCheck(GiftData item, SelectDlgSettings settings)
	{
		// 絞り込み
		switch(item.eGiftType)
		{
		case GiftData.E_GIFT_TYPE.PLAYER:
			ConstPlayerData itemData = ConstData.Instance.playerData[item.nGiftDetail];
			// nNarrowType is a job bit mask. A player passes only if its job bits share at least
			// one bit with that mask.
			if (settings.nNarrowType > 0) {
				if ((itemData.GetJobAsNarrowByte() & settings.nNarrowType) == 0) {
					return false;
				}

			}

			// 並び替えチェック
			if(settings.nSortType == (int)FilterType.All)
			{
				return true;	// 全件表示
			}

			// The Player bit accepts any player gift. The other player bits each require the named
			// passive effect to total more than zero, so nSortType 2 keeps only players with a
			// positive IncreaseGivenExp total.
			if((settings.nSortType & (1 << ((int)FilterType.Player - 1))) > 0)
			{	// 武将フィルタ
				return true;
			}
			if((settings.nSortType & (1 << ((int)FilterType.Shihan - 1))) > 0 && ConstPassiveSkill.GetTotalEffect(itemData.GetPassiveEffectList(PassiveSkillEffectID.IncreaseGivenExp)) > 0)
			{	// 師範フィルタ
				return true;
			}
			if((settings.nSortType & (1 << ((int)FilterType.Toppa - 1))) > 0)
			{	// 突破師範フィルタ
				if(ConstPassiveSkill.GetTotalEffect(itemData.GetPassiveEffectList(PassiveSkillEffectID.IncreaseMaxLevel)) > 0
					|| ConstPassiveSkill.GetTotalEffect(itemData.GetPassiveEffectList(PassiveSkillEffectID.IncreaseMaxLevelSp)) > 0)
				{
					return true;
				}
			}
			if((settings.nSortType & (1 << ((int)FilterType.Hosa - 1))) > 0 && ConstPassiveSkill.GetTotalEffect(itemData.GetPassiveEffectList(PassiveSkillEffectID.IncreaseSucceedPassiveRate)) > 0)
			{	// 補佐師範フィルタ
				return true;
			}
			if((settings.nSortType & (1 << ((int)FilterType.Shounin - 1))) > 0 && ConstPassiveSkill.GetTotalEffect(itemData.GetPassiveEffectList(PassiveSkillEffectID.IncreaseGivenCredit)) > 0)
			{	// 商人フィルタ
				return true;
			}
			// A player that no selected bit accepts is rejected here. Other types fall through to
			// the final false instead.
			return false;
		case GiftData.E_GIFT_TYPE.WEAPON:
			if (settings.nNarrowType > 0) {
				// Weapons and equipment are narrowed by their uEnableJob bits. Consumables,
				// resources and war gods ignore nNarrowType.
				uint nEnableJob = ConstData.Instance.weaponData[item.nGiftDetail].uEnableJob;
				if ((nEnableJob & settings.nNarrowType) == 0) {
					return false;
				}
			}

			// 並び替えチェック
			if(settings.nSortType == (int)FilterType.All)
			{
				return true;	// 全件表示
			}
			if((settings.nSortType & (1 << ((int)FilterType.Weapon - 1))) > 0)
			{	// 武器フィルタ
				return true;
			}
			break;
		case GiftData.E_GIFT_TYPE.SENGOKU:
			if (settings.nNarrowType > 0) {
				uint nEnableJob = ConstData.Instance.sengokuEquipData[item.nGiftDetail].uEnableJob;
				if ((nEnableJob & settings.nNarrowType) == 0) {
					return false;
				}
			}

			// 並び替えチェック
			if (settings.nSortType == (int)FilterType.All) {
				return true;	// 全件表示
			}
			if ((settings.nSortType & (1 << ((int)FilterType.Equip - 1))) > 0) {	// 装備フィルタ
				return true;
			}
			break;
		case GiftData.E_GIFT_TYPE.CONSUMABLE:
			// 並び替えチェック
			if(settings.nSortType == (int)FilterType.All)
			{
				return true;	// 全件表示
			}
			if((settings.nSortType & (1 << ((int)FilterType.Consumable - 1))) > 0)
			{	// アイテムフィルタ
				return true;
			}
			break;
		case GiftData.E_GIFT_TYPE.RESOURCE:
			// 並び替えチェック
			if(settings.nSortType == (int)FilterType.All)
			{
				return true;	// 全件表示
			}
			// Resource detail 4 is listed under the Consumable filter; every other resource falls
			// under Others.
			if(item.nGiftDetail == 4)	// 名将紹介状
			{
				if((settings.nSortType & (1 << ((int)FilterType.Consumable - 1))) > 0)
				{	// アイテムフィルタ
					return true;
				}
			}
			else
			{
				if((settings.nSortType & (1 << ((int)FilterType.Others - 1))) > 0)
				{	// その他フィルタ
					return true;
				}
			}
			break;

		case GiftData.E_GIFT_TYPE.WARGOD:
			if (settings.nSortType == (int)FilterType.All) // 表示の全種類
			{
				return true;	// 全件表示
			}
			if ((settings.nSortType & (1 << ((int)FilterType.WarGod - 1))) > 0) {
				return true;
			}
			break;
		}

		// Any gift type not handled above is rejected even when nSortType is All.
		return false;
	}

	protected override bool isItemAdd(GiftData item)
	{
		return FilterCheck(item, this.GetSettings());
	}

}
