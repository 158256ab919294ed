/*
 * Runs a selectable list of owned equipment for one purpose at a time: equipping a weapon or a
 * sengoku-equip slot, selling, strengthening, choosing strengthening materials, customizing, or
 * just browsing. A SetMode_ call fixes the mode, stores the context (player, current or target
 * item, preselected materials), registers the sort-menu entries and loads the saved sort and
 * filter for that purpose. The overridden SelectDlgBase hooks for counting, fetching, filtering,
 * enabling, labelling and comparing rows all branch on that mode. Sort type, job mask, reverse
 * flag and weapon category sit in one static settings object that every instance shares, and they
 * are written back to ClientSettingData per mode. Selection changes redraw the
 * current-versus-candidate comparison panels, the sell price and the Decide button. In the equip
 * modes the dialog closes the calling PlayerStatusList for a while and hands the choice, or the
 * cancel, back to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The generic arguments make each list cell a WeaponFrame bound to an EquipItemData. Weapons and
/// sengoku equipment both arrive as EquipItemData, so most hooks down-cast with "as" and reject a
/// row whose subclass does not fit the mode.
/// </summary>
public class WeaponSelectMain : SelectDlgBase<WeaponFrame, EquipItemData>
{
	/// <summary>
	/// Purpose the dialog was opened for. It stays None until a SetMode_ method runs. The
	/// EquipWeapon, SellWeapon, CustomizeWeapon and ListWeapon modes accept only Weapon items.
	/// StrengthenWeapon, SellEquip, ListEquip and EquipSWeapon accept only SengokuEquip items.
	/// StrengthenMaterial applies no type test at all.
	/// </summary>
	public enum Mode
	{
		None,
		SelectEquipWeapon,
		SelectSellWeapon,
		SelectStrengthenWeapon,
		SelectStrengthenMaterial,
		SelectEquipSWeapon,
		SelectCustomizeWeapon,
		SelectSellEquip,
		SelectListWeapon,
		SelectListEquip
	}

	/// <summary>
	/// The numeric values are what SelectDlgSettings.nSortType stores and what the SortTypeInfo
	/// entries pass in. For example, 2 is GetTime (the default), 4 is Weapon_Power, 10 is
	/// Weapon_Wait and 11 is Weapon_Max. The comparers cast nSortType back to this enum to pick a
	/// key.
	/// </summary>
	public enum SortType
	{
		None,
		Favorite,
		GetTime,
		Kind,
		Weapon_Power,
		AddParam,
		HP,
		Attack,
		Speed,
		Price,
		Weapon_Wait,
		Weapon_Max
	}

	/// <summary>
	/// Written only by the constructor and the SetMode_ methods. While it is None, GetItemNum
	/// returns 0, so the list stays empty until a SetMode_ call is made.
	/// </summary>
	public WeaponSelectMain.Mode mode
	{
		get;
		private set;
	}

	/// <summary>
	/// Player being equipped in the two equip modes. When it is null, the job, sex and power
	/// checks, the sort bonus and both comparison panels are skipped.
	/// </summary>
	private PlayerData modeParam_Player = null;

	/// <summary>
	/// Item now in the slot (equip modes) or the item being strengthened (material mode). In the
	/// equip modes a non-null value adds the unequip row, and picking this same item leaves Decide
	/// disabled. In material mode the item is hidden from the list.
	/// </summary>
	private EquipItemData modeParam_Item = null;

	/// <summary>
	/// Materials already chosen before the dialog opened. isSelected matches them by uniqueID, so
	/// they show as selected.
	/// </summary>
	private EquipItemData[] modeParam_SelectedItems = null;

	/// <summary>
	/// 1 when SetMode_SelectEquipSWeapon was called with bWeapon true, otherwise 0. It chooses
	/// weaponCategory[2] or [3] as the allowed category, equipedSWeapon1 or equipedSWeapon2 as the
	/// current item, and eSengokuEquip or eSengokuEquipDifenceItem as the settings key.
	/// </summary>
	private int nModeParam;

	public GameObject objTargetPlayer;

	public GameObject objEquipPlayer;

	public GameObject objPlayerFrame;

	public GameObject objEquipPlayerFrame;

	public GameObject objWeapon;

	public GameObject objWeaponRare;

	public GameObject objSEquip;

	/// <summary>
	/// Frame that shows the item now equipped. OnPushWeaponButton reads its WeaponFrame.itemData to
	/// open the detail window when the frame is pressed.
	/// </summary>
	public GameObject objWeaponFrameNow;

	/// <summary>
	/// Frame that shows the candidate item. It is activated only while a matching candidate is
	/// selected; otherwise objBackFrameAf and a "not selected" or "not equipped" text are shown
	/// instead.
	/// </summary>
	public GameObject objWeaponFrameAf;

	public GameObject objBackFrameAf;

	public GameObject objNormalTextNonSelect;

	public GameObject objNormalTextNonSelectAf;

	public GameObject objTargetPlayerExp;

	public GameObject objEquipPlayerExp;

	public GameObject objDecide;

	/// <summary>
	/// Each label field from here down is passed by ref to FindFromNameInChildWithCache together
	/// with its child name ("Name", "Wait", "AfAttack" and so on). The weapon labels are searched
	/// under objWeapon and the sengoku labels under objSEquip.
	/// </summary>
	public GameObject objWeaponName;

	public GameObject objWeaponWait;

	public GameObject objWeaponAttack;

	public GameObject objWeaponSpeed;

	public GameObject objWeaponExp;

	public GameObject objWeaponCri;

	public GameObject objWeaponAfName;

	public GameObject objWeaponAfWait;

	public GameObject objWeaponAfAttack;

	public GameObject objWeaponAfSpeed;

	public GameObject objWeaponAfExp;

	public GameObject objWeaponAfCri;

	public GameObject objEquipName;

	public GameObject objEquipHP;

	public GameObject objEquipAttack;

	public GameObject objEquipSpeed;

	public GameObject objEquipAfName;

	public GameObject objEquipAfHP;

	public GameObject objEquipAfAttack;

	public GameObject objEquipAfSpeed;

	/// <summary>
	/// Sell price label, looked up under this object by the child name "Param_Price".
	/// </summary>
	public GameObject objPrice;

	/// <summary>
	/// Detail window opened by OnDetail. While it is non-null, further detail requests are ignored;
	/// OnItemStatusExit clears it.
	/// </summary>
	private ItemStatusList itemStatus = null;

	/// <summary>
	/// Status list taken from the receiver's PlayerStatus in CoutionWindowNumOver in the equip
	/// modes. It is closed temporarily there, reopened by OnCanceled and given the result by
	/// OnSelected. It stays null in the other modes, so those calls are skipped.
	/// </summary>
	private PlayerStatusList receiverList = null;

	/// <summary>
	/// Static, so the sort type, narrow mask, reverse flag and weapon category are shared by every
	/// instance and outlive one opening. ResetSettings, SetSettingsInside or the base class can
	/// change them.
	/// </summary>
	private static SelectDlgBase<WeaponFrame, EquipItemData>.SelectDlgSettings __Settings;

	/// <summary>
	/// methodSelected and methodCanceled hold method names as strings. OnSelected passes
	/// methodSelected to receiverList.OnSelectWeapon.
	/// </summary>
	public WeaponSelectMain()
	{
		this.mode = WeaponSelectMain.Mode.None;
		this.methodSelected = "OnSelectItem";
		this.methodCanceled = "OnCancelSelectItem";
	}

	/// <summary>
	/// Creates the shared settings on first use, so callers never get null even before OnAwake has
	/// run.
	/// </summary>
	public override SelectDlgBase<WeaponFrame, EquipItemData>.SelectDlgSettings GetSettings()
	{
		if (WeaponSelectMain.__Settings == null)
		{
			WeaponSelectMain.ResetSettings();
		}
		return WeaponSelectMain.__Settings;
	}

	/// <summary>
	/// Sets sort type 2 (GetTime) and narrow mask 15 but leaves isReverseSort and nWeaponCategory
	/// as they were. Mask 15 has the low four bits set; isAdd ANDs it with uEnableJob, so any item
	/// with at least one of those four bits passes the job filter.
	/// </summary>
	public static void ResetSettings()
	{
		if (WeaponSelectMain.__Settings == null)
		{
			WeaponSelectMain.__Settings = new SelectDlgBase<WeaponFrame, EquipItemData>.SelectDlgSettings();
		}
		WeaponSelectMain.__Settings.nSortType = 2;
		WeaponSelectMain.__Settings.nNarrowType = 15;
	}

	/// <summary>
	/// Overwrites all four shared fields and then redraws the sort button label, so the button
	/// always matches the settings just loaded.
	/// </summary>
	private void SetSettingsInside(int sortType, int narrowType, bool bReverseSort, int weaponCategory)
	{
		if (WeaponSelectMain.__Settings == null)
		{
			WeaponSelectMain.__Settings = new SelectDlgBase<WeaponFrame, EquipItemData>.SelectDlgSettings();
		}
		WeaponSelectMain.__Settings.nSortType = sortType;
		WeaponSelectMain.__Settings.nNarrowType = narrowType;
		WeaponSelectMain.__Settings.isReverseSort = bReverseSort;
		WeaponSelectMain.__Settings.nWeaponCategory = weaponCategory;
		this.SetSortButtonText();
	}

	/// <summary>
	/// Loads the saved setting stored for eSort. An nSortType of -1 marks a setting never chosen;
	/// it is replaced by the defaults 2 and 15 on the returned object before use. If GetSortSetting
	/// returns null, the shared settings stay as they were.
	/// </summary>
	public void SetSettings(ClientSettingData.E_SORT_KIND eSort)
	{
		ClientSettingData.SortSetting sortSetting = ClientSettingData.Instance.GetSortSetting(eSort);
		if (sortSetting != null)
		{
			if (sortSetting.nSortType == -1)
			{
				sortSetting.nSortType = 2;
				sortSetting.nNarrowType = 15;
			}
			this.SetSettingsInside(sortSetting.nSortType, sortSetting.nNarrowType, sortSetting.isReverseSort, sortSetting.nWeaponCategory);
		}
	}

	/// <summary>
	/// Builds a SortSetting from the arguments plus the current weapon category and stores it under
	/// the key the matching SetMode_ method loads from, so a choice comes back on the next opening.
	/// The sell, list and None modes match no case and store nothing, but Save still runs.
	/// </summary>
	protected override void SortSettingSave(int nSortType, int nNarrowType, bool isReverseSort)
	{
		ClientSettingData.SortSetting sortSetting = new ClientSettingData.SortSetting();
		sortSetting.nSortType = nSortType;
		sortSetting.nNarrowType = nNarrowType;
		sortSetting.isReverseSort = isReverseSort;
		sortSetting.nWeaponCategory = this.GetSettings().nWeaponCategory;
		switch (this.mode)
		{
		case WeaponSelectMain.Mode.SelectStrengthenWeapon:
		case WeaponSelectMain.Mode.SelectStrengthenMaterial:
			ClientSettingData.Instance.SetSortSetting(ClientSettingData.E_SORT_KIND.eSelectStrengthenSengokuEquip, sortSetting);
			break;
		case WeaponSelectMain.Mode.SelectEquipWeapon:
			ClientSettingData.Instance.SetSortSetting(ClientSettingData.E_SORT_KIND.eSelectWeapon, sortSetting);
			break;
		case WeaponSelectMain.Mode.SelectEquipSWeapon:
			// Same slot split as SetMode_SelectEquipSWeapon: 1 means eSengokuEquip, 0 means
			// eSengokuEquipDifenceItem.
			if (this.nModeParam > 0)
			{
				ClientSettingData.Instance.SetSortSetting(ClientSettingData.E_SORT_KIND.eSengokuEquip, sortSetting);
			}
			else
			{
				ClientSettingData.Instance.SetSortSetting(ClientSettingData.E_SORT_KIND.eSengokuEquipDifenceItem, sortSetting);
			}
			break;
		case WeaponSelectMain.Mode.SelectCustomizeWeapon:
			ClientSettingData.Instance.SetSortSetting(ClientSettingData.E_SORT_KIND.eSelectCustomizeWeapon, sortSetting);
			break;
		}
		ClientSettingData.Instance.Save();
	}

	/// <summary>
	/// Resets the shared sort type and mask on every awake. Settings from a previous dialog
	/// therefore give way to the defaults until a SetMode_ call loads the saved ones. The reverse
	/// flag and category are not reset here.
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();
		WeaponSelectMain.ResetSettings();
	}

	/// <summary>
	/// Equip mode for a normal weapon. The player may be required to decide or may cancel. The
	/// Decide child is found by name, cached and shown, and the weapon comparison panel is enabled.
	/// Sort keys: 1 Favorite, 2 GetTime, 3 Kind, 4 Weapon_Power, 10 Weapon_Wait, 5 AddParam
	/// (customize count), 11 Weapon_Max (customize limit).
	/// </summary>
	public void SetMode_SelectEquipWeapon(PlayerData player, EquipItemData item)
	{
		this.mode = WeaponSelectMain.Mode.SelectEquipWeapon;
		this.modeParam_Player = player;
		this.modeParam_Item = item;
		this.mustDecide = true;
		this.selectCancelOk = true;
		base.gameObject.FindFromNameInChildWithCache("Decide", ref this.objDecide, int.MaxValue).SetActive(true);
		this.objWeapon.SetActive(true);
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(1, "保護".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(2, "入手順".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(3, "種類".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(4, "威力".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(10, "装填速度".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(5, "改造".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(11, "改造上限".Localize()));
		this.SetSettings(ClientSettingData.E_SORT_KIND.eSelectWeapon);
	}

	/// <summary>
	/// The sell and list modes register no sort entries here, leave mustDecide and selectCancelOk
	/// unset, and only load their own settings key.
	/// </summary>
	public void SetMode_SelectSellWeapon()
	{
		this.mode = WeaponSelectMain.Mode.SelectSellWeapon;
		this.SetSettings(ClientSettingData.E_SORT_KIND.eSellWeapon);
	}

	public void SetMode_SelectSellEquip()
	{
		this.mode = WeaponSelectMain.Mode.SelectSellEquip;
		this.SetSettings(ClientSettingData.E_SORT_KIND.eSellEquip);
	}

	public void SetMode_SelectListWeapon()
	{
		this.mode = WeaponSelectMain.Mode.SelectListWeapon;
		this.SetSettings(ClientSettingData.E_SORT_KIND.eListWeapon);
	}

	public void SetMode_SelectListEquip()
	{
		this.mode = WeaponSelectMain.Mode.SelectListEquip;
		this.SetSettings(ClientSettingData.E_SORT_KIND.eListEquip);
	}

	/// <summary>
	/// Strengthen mode for sengoku equipment. Key 5 (AddParam) compares nLevel, and keys 6, 7 and 8
	/// compare HP, Attack and Speed in GetItemSortScoreSengokuEquipSortResult. IsEquipSort is set
	/// only in this mode.
	/// </summary>
	public void SetMode_SelectStrengthenWeapon()
	{
		this.mode = WeaponSelectMain.Mode.SelectStrengthenWeapon;
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(1, "保護".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(2, "入手順".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(3, "種類".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(5, "強化".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(6, "生命力".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(7, "攻撃力".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(8, "敏捷性".Localize()));
		this.SetSettings(ClientSettingData.E_SORT_KIND.eSelectStrengthenSengokuEquip);
		this.IsEquipSort = true;
	}

	/// <summary>
	/// Picks materials for strengthening target. The target itself is filtered out, and selected is
	/// kept for isSelected. There is no Favorite entry, and the settings key is the same one the
	/// strengthen mode uses.
	/// </summary>
	public void SetMode_SelectStrengthenMaterial(EquipItemData target, EquipItemData[] selected)
	{
		this.mode = WeaponSelectMain.Mode.SelectStrengthenMaterial;
		this.modeParam_Item = target;
		this.modeParam_SelectedItems = selected;
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(2, "入手順".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(3, "種類".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(5, "強化".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(6, "生命力".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(7, "攻撃力".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(8, "敏捷性".Localize()));
		this.SetSettings(ClientSettingData.E_SORT_KIND.eSelectStrengthenSengokuEquip);
	}

	/// <summary>
	/// Equip mode for one of the two sengoku slots. bWeapon becomes nModeParam (1 or 0), which
	/// limits the list to one weapon category and picks the settings key. The sengoku panel
	/// objSEquip is shown instead of objWeapon.
	/// </summary>
	public void SetMode_SelectEquipSWeapon(PlayerData player, EquipItemData item, bool bWeapon)
	{
		this.mode = WeaponSelectMain.Mode.SelectEquipSWeapon;
		this.modeParam_Player = player;
		this.modeParam_Item = item;
		this.nModeParam = ((!bWeapon) ? 0 : 1);
		this.mustDecide = true;
		this.selectCancelOk = true;
		base.gameObject.FindFromNameInChildWithCache("Decide", ref this.objDecide, int.MaxValue).SetActive(true);
		this.objSEquip.SetActive(true);
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(1, "保護".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(2, "入手順".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(3, "種類".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(5, "強化".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(6, "生命力".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(7, "攻撃力".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(8, "敏捷性".Localize()));
		if (bWeapon)
		{
			this.SetSettings(ClientSettingData.E_SORT_KIND.eSengokuEquip);
		}
		else
		{
			this.SetSettings(ClientSettingData.E_SORT_KIND.eSengokuEquipDifenceItem);
		}
	}

	/// <summary>
	/// Customize mode. Key 9 (Price) is offered, but GetItemSortScoreWeaponSortResult, which sorts
	/// this mode, has no Price case, so that choice orders items only by nWeaponID.
	/// </summary>
	public void SetMode_SelectCustomizeWeapon()
	{
		this.mode = WeaponSelectMain.Mode.SelectCustomizeWeapon;
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(1, "保護".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(2, "入手順".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(0, "種類".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(9, "価格".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(4, "威力".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(10, "装填速度".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(5, "改造".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<WeaponFrame, EquipItemData>.SortTypeInfo(11, "改造上限".Localize()));
		this.SetSettings(ClientSettingData.E_SORT_KIND.eSelectCustomizeWeapon);
	}

	/// <summary>
	/// Every mode other than None counts the whole equipment array. Narrowing to weapons or sengoku
	/// items happens per row in isAdd and isItemAdd, not here.
	/// </summary>
	protected override int GetItemNum()
	{
		WeaponSelectMain.Mode mode = this.mode;
		if (mode != WeaponSelectMain.Mode.SelectEquipWeapon)
		{
			switch (mode)
			{
			case WeaponSelectMain.Mode.SelectSellWeapon:
			case WeaponSelectMain.Mode.SelectStrengthenWeapon:
			case WeaponSelectMain.Mode.SelectStrengthenMaterial:
			case WeaponSelectMain.Mode.SelectEquipSWeapon:
			case WeaponSelectMain.Mode.SelectCustomizeWeapon:
			case WeaponSelectMain.Mode.SelectSellEquip:
			case WeaponSelectMain.Mode.SelectListWeapon:
			case WeaponSelectMain.Mode.SelectListEquip:
				return GameData.Instance.equipItemData.Length;
			}
			return 0;
		}
		return GameData.Instance.equipItemData.Length;
	}

	/// <summary>
	/// Bounds are checked against GetItemNum. Under None that count is 0, so every index returns
	/// null, as does any index at or past the array length.
	/// </summary>
	protected override EquipItemData GetItemData(int nID)
	{
		if (nID < 0 || nID >= this.GetItemNum())
		{
			return null;
		}
		WeaponSelectMain.Mode mode = this.mode;
		if (mode != WeaponSelectMain.Mode.SelectEquipWeapon)
		{
			switch (mode)
			{
			case WeaponSelectMain.Mode.SelectSellWeapon:
			case WeaponSelectMain.Mode.SelectStrengthenWeapon:
			case WeaponSelectMain.Mode.SelectStrengthenMaterial:
			case WeaponSelectMain.Mode.SelectEquipSWeapon:
			case WeaponSelectMain.Mode.SelectCustomizeWeapon:
			case WeaponSelectMain.Mode.SelectSellEquip:
			case WeaponSelectMain.Mode.SelectListWeapon:
			case WeaponSelectMain.Mode.SelectListEquip:
				return GameData.Instance.equipItemData[nID];
			}
			return null;
		}
		return GameData.Instance.equipItemData[nID];
	}

	/// <summary>
	/// Row filter that includes the user's narrow settings. In the weapon and sengoku branches
	/// uEnableJob is widened to long and ANDed with nNarrowType. For example, uEnableJob 4 with
	/// mask 15 gives 4 and the row stays; with mask 3 it gives 0 and the row is dropped. A null
	/// item passes every branch except StrengthenMaterial.
	/// </summary>
	protected override bool isAdd(EquipItemData item)
	{
		switch (this.mode)
		{
		case WeaponSelectMain.Mode.SelectEquipWeapon:
		case WeaponSelectMain.Mode.SelectSellWeapon:
		case WeaponSelectMain.Mode.SelectListWeapon:
		case WeaponSelectMain.Mode.SelectCustomizeWeapon:
			if (item != null)
			{
				EquipItemData.Weapon weapon = item as EquipItemData.Weapon;
				if (weapon == null)
				{
					return false;
				}
				if (((long)weapon.weapon.uEnableJob & this.GetSettings().nNarrowType) == 0L)
				{
					return false;
				}
			}
			return true;
		case WeaponSelectMain.Mode.SelectSellEquip:
		case WeaponSelectMain.Mode.SelectListEquip:
		case WeaponSelectMain.Mode.SelectStrengthenWeapon:
			if (item != null)
			{
				EquipItemData.SengokuEquip sengokuEquip = item as EquipItemData.SengokuEquip;
				if (sengokuEquip == null)
				{
					return false;
				}
				if (((long)sengokuEquip.sengokuEquip.uEnableJob & this.GetSettings().nNarrowType) == 0L)
				{
					return false;
				}
				// nCategory is 1-based: category 3 becomes bit 1<<2 = 4. With nWeaponCategory 5
				// (bits 0 and 2), 4 & 5 = 4 and the row stays; with 2, the result is 0 and the row
				// is dropped. A category setting of 0 disables this test.
				if (this.GetSettings().nWeaponCategory > 0 && (1 << ConstData.Instance.weaponKind[sengokuEquip.sengokuEquip.nKind].nCategory - 1 & this.GetSettings().nWeaponCategory) <= 0)
				{
					return false;
				}
			}
			return true;
		case WeaponSelectMain.Mode.SelectStrengthenMaterial:
			// Material mode does no type, job or category filtering; only the strengthening target
			// itself is removed, matched by uniqueID.
			if (this.modeParam_Item != null && this.modeParam_Item.uniqueID == item.uniqueID)
			{
				return false;
			}
			return true;
		case WeaponSelectMain.Mode.SelectEquipSWeapon:
			if (item != null)
			{
				EquipItemData.SengokuEquip sengokuEquip = item as EquipItemData.SengokuEquip;
				if (sengokuEquip == null)
				{
					return false;
				}
				if (((long)sengokuEquip.sengokuEquip.uEnableJob & this.GetSettings().nNarrowType) == 0L)
				{
					return false;
				}
				// The slot decides the allowed category. The weapon slot needs the kind's category
				// to equal weaponCategory[2].id and the other slot weaponCategory[3].id, so items
				// for the wrong slot never appear.
				if (this.nModeParam > 0)
				{
					if (ConstData.Instance.weaponKind[sengokuEquip.sengokuEquip.nKind].nCategory != ConstData.Instance.weaponCategory[2].id)
					{
						return false;
					}
				}
				else if (ConstData.Instance.weaponKind[sengokuEquip.sengokuEquip.nKind].nCategory != ConstData.Instance.weaponCategory[3].id)
				{
					return false;
				}
			}
			return true;
		default:
			return true;
		}
	}

	/// <summary>
	/// Same mode and type rules as isAdd, without the job-mask and category tests. An item passes
	/// here but fails isAdd only because of the user's narrow or category setting.
	/// </summary>
	protected override bool isItemAdd(EquipItemData item)
	{
		switch (this.mode)
		{
		case WeaponSelectMain.Mode.SelectEquipWeapon:
		case WeaponSelectMain.Mode.SelectSellWeapon:
		case WeaponSelectMain.Mode.SelectCustomizeWeapon:
		case WeaponSelectMain.Mode.SelectListWeapon:
			if (item != null)
			{
				EquipItemData.Weapon weapon = item as EquipItemData.Weapon;
				if (weapon == null)
				{
					return false;
				}
			}
			return true;
		case WeaponSelectMain.Mode.SelectStrengthenWeapon:
		case WeaponSelectMain.Mode.SelectSellEquip:
		case WeaponSelectMain.Mode.SelectListEquip:
			if (item != null)
			{
				EquipItemData.SengokuEquip sengokuEquip = item as EquipItemData.SengokuEquip;
				if (sengokuEquip == null)
				{
					return false;
				}
			}
			return true;
		case WeaponSelectMain.Mode.SelectEquipSWeapon:
			if (item != null)
			{
				EquipItemData.SengokuEquip sengokuEquip = item as EquipItemData.SengokuEquip;
				if (sengokuEquip == null)
				{
					return false;
				}
				if (this.nModeParam > 0)
				{
					if (ConstData.Instance.weaponKind[sengokuEquip.sengokuEquip.nKind].nCategory != ConstData.Instance.weaponCategory[2].id)
					{
						return false;
					}
				}
				else if (ConstData.Instance.weaponKind[sengokuEquip.sengokuEquip.nKind].nCategory != ConstData.Instance.weaponCategory[3].id)
				{
					return false;
				}
			}
			return true;
		case WeaponSelectMain.Mode.SelectStrengthenMaterial:
			if (this.modeParam_Item != null && this.modeParam_Item.uniqueID == item.uniqueID)
			{
				return false;
			}
			return true;
		default:
			return true;
		}
	}

	/// <summary>
	/// Linear scan of the preselected materials by uniqueID. It returns true on the first match,
	/// otherwise the base class decides.
	/// </summary>
	protected override bool isSelected(EquipItemData item)
	{
		if (this.modeParam_SelectedItems != null)
		{
			for (int i = 0; i < this.modeParam_SelectedItems.Length; i++)
			{
				if (item.uniqueID == this.modeParam_SelectedItems[i].uniqueID)
				{
					return true;
				}
			}
		}
		return base.isSelected(item);
	}

	/// <summary>
	/// Decides whether a visible row can be picked. text receives a localized reason for a disabled
	/// row, or 装備中 for a row that stays enabled but is worn. A null item is enabled in every mode.
	/// </summary>
	protected override bool isEnabled(EquipItemData item, out string text)
	{
		text = null;
		switch (this.mode)
		{
		case WeaponSelectMain.Mode.SelectEquipWeapon:
			if (item != null)
			{
				EquipItemData.Weapon weapon = item as EquipItemData.Weapon;
				if (weapon == null)
				{
					return false;
				}
				if (this.modeParam_Player != null)
				{
					// A non-zero WeaponSpecialist total skips the job test entirely. Otherwise
					// (uEnableJob << 1) & (1 << nType) tests bit nType-1 of uEnableJob. For
					// example, nType 3 gives mask 8, which matches when uEnableJob has bit 2
					// (value 4). An nType of 0 never matches, because the shifted value's lowest
					// bit is always clear.
					int totalEffect = ConstPassiveSkill.GetTotalEffect(this.modeParam_Player.GetPassiveEffectList(PassiveSkillEffectID.WeaponSpecialist));
					if (totalEffect == 0 && ((long)(weapon.weapon.uEnableJob << 1) & 1 << ConstData.Instance.jobData[this.modeParam_Player.nJob].nType) == 0L)
					{
						text = "装備不可".Localize();
						return false;
					}
				}
				// Only an item worn by this same player is disabled as already equipped. Items
				// worn by someone else stay selectable, and isItemNameChange labels them.
				if (this.modeParam_Player != null)
				{
					PlayerData equipedData = GameData.Instance.playerData.GetEquipedData(item);
					if (equipedData != null && equipedData.uniqueID == this.modeParam_Player.uniqueID)
					{
						text = "装備中".Localize();
						return false;
					}
				}
			}
			return true;
		// Selling refuses anything worn by any player, with the label 装備中. Protected items are
		// refused too but get no text.
		case WeaponSelectMain.Mode.SelectSellWeapon:
		case WeaponSelectMain.Mode.SelectSellEquip:
			if (item != null)
			{
				PlayerData equipedData = GameData.Instance.playerData.GetEquipedData(item);
				if (equipedData != null)
				{
					text = "装備中".Localize();
					return false;
				}
				return !item.isProtect;
			}
			return true;
		// List modes never disable a row; worn items only receive the 装備中 text.
		case WeaponSelectMain.Mode.SelectListWeapon:
		case WeaponSelectMain.Mode.SelectListEquip:
			if (item != null)
			{
				PlayerData equipedData = GameData.Instance.playerData.GetEquipedData(item);
				if (equipedData != null)
				{
					text = "装備中".Localize();
				}
			}
			return true;
		case WeaponSelectMain.Mode.SelectStrengthenWeapon:
			if (item != null)
			{
				EquipItemData.SengokuEquip sengokuEquip = item as EquipItemData.SengokuEquip;
				if (sengokuEquip == null)
				{
					return false;
				}
				// An nMaxLevel of 0 marks an item that cannot be strengthened. Otherwise a level
				// at or above the max is capped; for example, level 10 with max 10 is refused with
				// 強化上限.
				if (sengokuEquip.sengokuEquip.nMaxLevel == 0)
				{
					text = "強化不可".Localize();
					return false;
				}
				if (sengokuEquip.nLevel >= sengokuEquip.sengokuEquip.nMaxLevel)
				{
					text = "強化上限".Localize();
					return false;
				}
			}
			return true;
		// A material must not be worn by anyone, so worn rows are disabled.
		case WeaponSelectMain.Mode.SelectStrengthenMaterial:
			if (item != null)
			{
				PlayerData equipedData = GameData.Instance.playerData.GetEquipedData(item);
				if (equipedData != null)
				{
					text = "装備中".Localize();
					return false;
				}
			}
			return true;
		case WeaponSelectMain.Mode.SelectEquipSWeapon:
			if (item != null)
			{
				EquipItemData.SengokuEquip sengokuEquip = item as EquipItemData.SengokuEquip;
				if (sengokuEquip == null)
				{
					return false;
				}
				if (this.modeParam_Player != null)
				{
					// Same bit test as the weapon job check, but sengoku equipment has no
					// WeaponSpecialist bypass.
					if (((long)(sengokuEquip.sengokuEquip.uEnableJob << 1) & 1 << ConstData.Instance.jobData[this.modeParam_Player.nJob].nType) == 0L)
					{
						text = "装備不可".Localize();
						return false;
					}
					// nLimitSex 1 refuses players whose ConstData entry has isFemale set, 2
					// refuses those with isMale, and 0 imposes no limit. nLimitPower, when
					// positive, must equal the player's nPowerID. All three lookups index
					// ConstData.playerData by the player's id.
					if (sengokuEquip.sengokuEquip.nLimitSex > 0)
					{
						if (sengokuEquip.sengokuEquip.nLimitSex == 1 && ConstData.Instance.playerData[this.modeParam_Player.id].isFemale)
						{
							text = "装備不可".Localize();
							return false;
						}
						if (sengokuEquip.sengokuEquip.nLimitSex == 2 && ConstData.Instance.playerData[this.modeParam_Player.id].isMale)
						{
							text = "装備不可".Localize();
							return false;
						}
					}
					if (sengokuEquip.sengokuEquip.nLimitPower > 0 && sengokuEquip.sengokuEquip.nLimitPower != ConstData.Instance.playerData[this.modeParam_Player.id].nPowerID)
					{
						text = "装備不可".Localize();
						return false;
					}
				}
				if (this.modeParam_Player != null)
				{
					PlayerData equipedData = GameData.Instance.playerData.GetEquipedData(item);
					if (equipedData != null && equipedData.uniqueID == this.modeParam_Player.uniqueID)
					{
						text = "装備中".Localize();
						return false;
					}
				}
			}
			return true;
		// A weapon with an nCustomizeLimit of 0 cannot be customized at all and is shown with
		// 改造不可.
		case WeaponSelectMain.Mode.SelectCustomizeWeapon:
			if (item != null)
			{
				EquipItemData.Weapon weapon = item as EquipItemData.Weapon;
				if (weapon == null)
				{
					return false;
				}
				if (weapon.nCustomizeLimit == 0)
				{
					text = "改造不可".Localize();
					return false;
				}
			}
			return true;
		default:
			return true;
		}
	}

	/// <summary>
	/// Returns true, with text set to 装備中, for enabled items worn by someone who matters in the
	/// mode. A disabled item returns false with text emptied, so the reason set by isEnabled is
	/// dropped in this path. Any other case returns false.
	/// </summary>
	protected override bool isItemNameChange(EquipItemData item, out string text)
	{
		text = null;
		switch (this.mode)
		{
		case WeaponSelectMain.Mode.SelectEquipWeapon:
		case WeaponSelectMain.Mode.SelectCustomizeWeapon:
			if (item != null)
			{
				EquipItemData.Weapon weapon = item as EquipItemData.Weapon;
				if (weapon == null)
				{
					return false;
				}
				if (!this.isEnabled(item, out text))
				{
					text = string.Empty;
					return false;
				}
				// With a player set, only an item worn by a different player is flagged, since one
				// worn by this player is already disabled. With no player, only customize mode
				// flags worn items; equip mode without a player never does.
				if (this.modeParam_Player != null)
				{
					PlayerData equipedData = GameData.Instance.playerData.GetEquipedData(item);
					if (equipedData != null && equipedData.uniqueID != this.modeParam_Player.uniqueID)
					{
						text = "装備中".Localize();
						return true;
					}
				}
				else if (this.mode == WeaponSelectMain.Mode.SelectCustomizeWeapon)
				{
					PlayerData equipedData = GameData.Instance.playerData.GetEquipedData(item);
					if (equipedData != null)
					{
						text = "装備中".Localize();
						return true;
					}
				}
			}
			return false;
		// Sell and list modes flag any item worn by anyone. In the sell modes such items are
		// already disabled by isEnabled, so in practice only the list modes reach the true return.
		case WeaponSelectMain.Mode.SelectSellWeapon:
		case WeaponSelectMain.Mode.SelectSellEquip:
		case WeaponSelectMain.Mode.SelectListWeapon:
		case WeaponSelectMain.Mode.SelectListEquip:
			if (item != null)
			{
				if (!this.isEnabled(item, out text))
				{
					text = string.Empty;
					return false;
				}
				PlayerData equipedData = GameData.Instance.playerData.GetEquipedData(item);
				if (equipedData != null)
				{
					text = "装備中".Localize();
					return true;
				}
			}
			return false;
		case WeaponSelectMain.Mode.SelectStrengthenWeapon:
			if (item != null)
			{
				EquipItemData.SengokuEquip sengokuEquip = item as EquipItemData.SengokuEquip;
				if (sengokuEquip == null)
				{
					return false;
				}
				if (!this.isEnabled(item, out text))
				{
					text = string.Empty;
					return false;
				}
				PlayerData equipedData = GameData.Instance.playerData.GetEquipedData(item);
				if (equipedData != null)
				{
					text = "装備中".Localize();
					return true;
				}
			}
			return false;
		// Material mode sets no player, so unless an earlier SetMode_ call on this instance left
		// one behind, this branch only checks type and enabled state and returns false.
		case WeaponSelectMain.Mode.SelectStrengthenMaterial:
		case WeaponSelectMain.Mode.SelectEquipSWeapon:
			if (item != null)
			{
				EquipItemData.SengokuEquip sengokuEquip = item as EquipItemData.SengokuEquip;
				if (sengokuEquip == null)
				{
					return false;
				}
				if (!this.isEnabled(item, out text))
				{
					text = string.Empty;
					return false;
				}
				if (this.modeParam_Player != null)
				{
					PlayerData equipedData = GameData.Instance.playerData.GetEquipedData(item);
					if (equipedData != null && equipedData.uniqueID != this.modeParam_Player.uniqueID)
					{
						text = "装備中".Localize();
						return true;
					}
				}
			}
			return false;
		default:
			return false;
		}
	}

	/// <summary>
	/// Runs before the base class adds its rows. In the equip modes with an item in the slot, an
	/// entry with id -1, null data and the label (はずす) is added first. When the filter is hiding
	/// items, a filter-clear entry is added next.
	/// </summary>
	protected override void OnAddItem()
	{
		switch (this.mode)
		{
		case WeaponSelectMain.Mode.SelectEquipWeapon:
		case WeaponSelectMain.Mode.SelectEquipSWeapon:
			if (this.modeParam_Item != null)
			{
				this.AddItem(-1, null, "(はずす)".Localize());
			}
			break;
		}
		if (this.IsFilterOn(true))
		{
			this.AddFilterClearItem("表示されて\nいない\nアイテム\nがあります");
		}
		base.OnAddItem();
	}

	/// <summary>
	/// After the rows are built, the equip modes draw both panels with a null candidate, so the
	/// after side starts empty ("not selected" when nothing is selected). Decide is then enabled or
	/// disabled for the initial selection.
	/// </summary>
	protected override void OnAddItemFinish()
	{
		switch (this.mode)
		{
		case WeaponSelectMain.Mode.SelectEquipWeapon:
			this.RefreshPlayerParam();
			this.RefreshWeaponParam(null);
			break;
		case WeaponSelectMain.Mode.SelectEquipSWeapon:
			this.RefreshPlayerParam();
			this.RefreshSengokuEquipParam(null);
			break;
		}
		this.RefreshDecideButtonEnable();
	}

	/// <summary>
	/// Runs whenever the selection changes. The sell modes recompute the total price, and the equip
	/// modes redraw the after side with the chosen item. Decide and the row enable states are
	/// refreshed in every mode.
	/// </summary>
	protected override void OnSelectedItem(EquipItemData item)
	{
		switch (this.mode)
		{
		case WeaponSelectMain.Mode.SelectSellWeapon:
		case WeaponSelectMain.Mode.SelectSellEquip:
			this.RefreshSellPriceParam();
			break;
		case WeaponSelectMain.Mode.SelectEquipWeapon:
			this.RefreshWeaponParam(item);
			break;
		case WeaponSelectMain.Mode.SelectEquipSWeapon:
			this.RefreshSengokuEquipParam(item);
			break;
		}
		this.RefreshDecideButtonEnable();
		this.UpdateEnableStatus();
	}

	/// <summary>
	/// The equip modes hand the Result to receiverList under the methodSelected name, if a list was
	/// captured. The list modes open the detail window for the chosen item instead. Every mode
	/// returns true.
	/// </summary>
	protected override bool OnSelected(SelectDlgBase<WeaponFrame, EquipItemData>.Result item)
	{
		switch (this.mode)
		{
		case WeaponSelectMain.Mode.SelectEquipWeapon:
		case WeaponSelectMain.Mode.SelectEquipSWeapon:
			if (this.receiverList != null)
			{
				this.receiverList.OnSelectWeapon(this.methodSelected, item);
			}
			break;
		case WeaponSelectMain.Mode.SelectListWeapon:
		case WeaponSelectMain.Mode.SelectListEquip:
			this.OnDetail(item.item);
			break;
		}
		return true;
	}

	/// <summary>
	/// Both equip modes reopen the status list that CoutionWindowNumOver closed temporarily, if one
	/// was captured; the other modes do nothing on cancel.
	/// </summary>
	protected override void OnCanceled()
	{
		WeaponSelectMain.Mode mode = this.mode;
		if (mode != WeaponSelectMain.Mode.SelectEquipWeapon)
		{
			if (mode == WeaponSelectMain.Mode.SelectEquipSWeapon)
			{
				if (this.receiverList != null)
				{
					this.receiverList.ReOpenTemp();
				}
			}
		}
		else if (this.receiverList != null)
		{
			this.receiverList.ReOpenTemp();
		}
	}

	/// <summary>
	/// Sell modes disable Decide only when nothing is selected. The strengthen, material and list
	/// modes leave the button untouched. Other modes check that the button exists, then disable it
	/// when nothing is selected or when the first selection is modeParam_Item. Re-picking the item
	/// already in the slot therefore cannot be confirmed.
	/// </summary>
	private void RefreshDecideButtonEnable()
	{
		switch (this.mode)
		{
		case WeaponSelectMain.Mode.SelectSellWeapon:
		case WeaponSelectMain.Mode.SelectSellEquip:
			base.gameObject.FindFromNameInChildWithCache("Decide", ref this.objDecide, int.MaxValue).GetComponent<KTUIButton>().disable = (this.GetSelectedCount() == 0);
			break;
		case WeaponSelectMain.Mode.SelectStrengthenWeapon:
		case WeaponSelectMain.Mode.SelectStrengthenMaterial:
		case WeaponSelectMain.Mode.SelectListWeapon:
		case WeaponSelectMain.Mode.SelectListEquip:
			break;
		default:
			if (base.gameObject.FindFromNameInChildWithCache("Decide", ref this.objDecide, int.MaxValue) != null)
			{
				EquipItemData[] selectedItem = this.GetSelectedItem();
				EquipItemData item = null;
				if (this.GetSelectedCount() > 0)
				{
					item = selectedItem[0];
				}
				if (this.GetSelectedCount() <= 0 || (this.modeParam_Item != null && item != null && this.modeParam_Item.uniqueID == item.uniqueID))
				{
					base.gameObject.FindFromNameInChildWithCache("Decide", ref this.objDecide, int.MaxValue).GetComponent<KTUIButton>().disable = true;
				}
				else
				{
					base.gameObject.FindFromNameInChildWithCache("Decide", ref this.objDecide, int.MaxValue).GetComponent<KTUIButton>().disable = false;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Pairwise comparer for the list sort. result stays 0 when either item is null or of the wrong
	/// subclass. In equip and customize modes, with a player who has no WeaponSpecialist effect,
	/// each weapon usable by the player's job (same bit test as isEnabled) gets a bonus of
	/// 1073741823.
	/// </summary>
	protected override int GetItemSortResult(EquipItemData item, EquipItemData itemComp)
	{
		int result = 0;
		int nAddScore = 0;
		int nAddScoreComp = 0;
		// Read only by the sell and list branches below, to skip grouping by equipped state in the
		// list modes.
		bool isListMode = this.mode == WeaponSelectMain.Mode.SelectListWeapon || this.mode == WeaponSelectMain.Mode.SelectListEquip;
		switch (this.mode)
		{
		case WeaponSelectMain.Mode.SelectEquipWeapon:
		case WeaponSelectMain.Mode.SelectCustomizeWeapon:
			if (item != null && itemComp != null)
			{
				EquipItemData.Weapon weapon = item as EquipItemData.Weapon;
				EquipItemData.Weapon weaponComp = itemComp as EquipItemData.Weapon;
				if (weapon != null && weaponComp != null)
				{
					if (this.modeParam_Player != null)
					{
						int totalEffect = ConstPassiveSkill.GetTotalEffect(this.modeParam_Player.GetPassiveEffectList(PassiveSkillEffectID.WeaponSpecialist));
						if (totalEffect == 0)
						{
							// The bonus only changes the Weapon_Power and Weapon_Wait keys. For
							// example, a usable weapon with attack 120 against an unusable one
							// with 300 gives (120 + 1073741823) - 300 > 0. Among usable weapons
							// the bonus cancels out, and power decides.
							if (((long)(weapon.weapon.uEnableJob << 1) & 1 << ConstData.Instance.jobData[this.modeParam_Player.nJob].nType) != 0L)
							{
								nAddScore = 1073741823;
							}
							if (((long)(weaponComp.weapon.uEnableJob << 1) & 1 << ConstData.Instance.jobData[this.modeParam_Player.nJob].nType) != 0L)
							{
								nAddScoreComp = 1073741823;
							}
						}
					}
					result = this.GetItemSortScoreWeaponSortResult(nAddScore, nAddScoreComp, item, itemComp);
				}
			}
			break;
		case WeaponSelectMain.Mode.SelectSellWeapon:
		case WeaponSelectMain.Mode.SelectListWeapon:
			if (item != null && itemComp != null)
			{
				// isListMode is true in the list modes, so the "equipped first" grouping applies only
				// when selling. Reverse sort flips that grouping too, putting equipped items last.
				if (!isListMode)
				{
					int equipedIndex = GameData.Instance.playerData.GetEquipedIndex(item);
					int equipedIndexComp = GameData.Instance.playerData.GetEquipedIndex(itemComp);
					if (equipedIndex < 0 && equipedIndexComp >= 0)
					{
						result = 1;
					}
					if (equipedIndex >= 0 && equipedIndexComp < 0)
					{
						result = -1;
					}
					if (this.GetSettings().isReverseSort)
					{
						result = -result;
					}
				}
				// With equipped state tied, or skipped, the chosen key decides, then nSortID,
				// nPrice and id in that order. Here GetTime compares uniqueID, while the equip and
				// customize comparer compares date.
				if (result == 0)
				{
					EquipItemData.Weapon weapon = item as EquipItemData.Weapon;
					EquipItemData.Weapon weaponComp = itemComp as EquipItemData.Weapon;
					if (weapon != null && weaponComp != null)
					{
						// Keys this switch does not handle, such as HP or Attack, leave result 0
						// and go straight to the tie-breakers.
						WeaponSelectMain.SortType nSortType = (WeaponSelectMain.SortType)this.GetSettings().nSortType;
						switch (nSortType)
						{
						case WeaponSelectMain.SortType.Favorite:
							if (weapon.isProtect && !weaponComp.isProtect)
							{
								result = 1;
							}
							else if (!weapon.isProtect && weaponComp.isProtect)
							{
								result = -1;
							}
							break;
						case WeaponSelectMain.SortType.GetTime:
							result = weapon.uniqueID.CompareTo(weaponComp.uniqueID);
							break;
						case WeaponSelectMain.SortType.Weapon_Power:
						{
							result = weapon.GetAttack().CompareTo(weaponComp.GetAttack());
							break;
						}
						case WeaponSelectMain.SortType.Weapon_Wait:
						{
							result = weapon.GetWaitDisplay().CompareTo(weaponComp.GetWaitDisplay());
							break;
						}
						case WeaponSelectMain.SortType.Kind:
						{
							result = weapon.weapon.nKind.CompareTo(weaponComp.weapon.nKind);
							break;
						}
						case WeaponSelectMain.SortType.Price:
						{
							result = weapon.weapon.nPrice.CompareTo(weaponComp.weapon.nPrice);
							break;
						}
						case WeaponSelectMain.SortType.AddParam:
						{
							result = weapon.nCustomizeCount.CompareTo(weaponComp.nCustomizeCount);
							break;
						}
						case WeaponSelectMain.SortType.Weapon_Max:
						{
							result = weapon.nCustomizeLimit.CompareTo(weaponComp.nCustomizeLimit);
							break;
						}
						}
						if (result == 0)
						{
							result = weapon.weapon.nSortID.CompareTo(weaponComp.weapon.nSortID);
						}
						if (result == 0)
						{
							result = weapon.weapon.nPrice.CompareTo(weaponComp.weapon.nPrice);
						}
						if (result == 0)
						{
							result = weapon.weapon.id.CompareTo(weaponComp.weapon.id);
						}
					}
				}
			}
			break;
		case WeaponSelectMain.Mode.SelectSellEquip:
		case WeaponSelectMain.Mode.SelectListEquip:
			if (item != null && itemComp != null)
			{
				// Same equipped-first grouping as the weapon branch: it applies only when selling,
				// and the reverse setting flips it.
				if (!isListMode)
				{
					int equipedIndex = GameData.Instance.playerData.GetEquipedIndex(item);
					int equipedIndexComp = GameData.Instance.playerData.GetEquipedIndex(itemComp);
					if (equipedIndex < 0 && equipedIndexComp >= 0)
					{
						result = 1;
					}
					if (equipedIndex >= 0 && equipedIndexComp < 0)
					{
						result = -1;
					}
					if (this.GetSettings().isReverseSort)
					{
						result = -result;
					}
				}
				if (result == 0)
				{
					EquipItemData.SengokuEquip sengokuEquip = item as EquipItemData.SengokuEquip;
					EquipItemData.SengokuEquip sengokuEquipComp = itemComp as EquipItemData.SengokuEquip;
					if (sengokuEquip != null && sengokuEquipComp != null)
					{
						// For sengoku items AddParam compares nLevel. Kind compares nKind here but
						// nSortID in the strengthen and slot comparer; Price is handled here but
						// not there.
						WeaponSelectMain.SortType nSortType = (WeaponSelectMain.SortType)this.GetSettings().nSortType;
						switch (nSortType)
						{
						case WeaponSelectMain.SortType.Favorite:
							if (sengokuEquip.isProtect && !sengokuEquipComp.isProtect)
							{
								result = 1;
							}
							else if (!sengokuEquip.isProtect && sengokuEquipComp.isProtect)
							{
								result = -1;
							}
							break;
						case WeaponSelectMain.SortType.GetTime:
							result = sengokuEquip.uniqueID.CompareTo(sengokuEquipComp.uniqueID);
							break;
						case WeaponSelectMain.SortType.AddParam:
							result = sengokuEquip.nLevel.CompareTo(sengokuEquipComp.nLevel);
							break;
						case WeaponSelectMain.SortType.Attack:
						{
							result = sengokuEquip.GetAttack().CompareTo(sengokuEquipComp.GetAttack());
							break;
						}
						case WeaponSelectMain.SortType.HP:
						{
							result = sengokuEquip.GetHP().CompareTo(sengokuEquipComp.GetHP());
							break;
						}
						case WeaponSelectMain.SortType.Speed:
						{
							result = sengokuEquip.GetSpeed().CompareTo(sengokuEquipComp.GetSpeed());
							break;
						}
						case WeaponSelectMain.SortType.Kind:
						{
							result = sengokuEquip.sengokuEquip.nKind.CompareTo(sengokuEquipComp.sengokuEquip.nKind);
							break;
						}
						case WeaponSelectMain.SortType.Price:
						{
							result = sengokuEquip.sengokuEquip.nPrice.CompareTo(sengokuEquipComp.sengokuEquip.nPrice);
							break;
						}
						}
						if (result == 0)
						{
							result = sengokuEquip.sengokuEquip.nSortID.CompareTo(sengokuEquipComp.sengokuEquip.nSortID);
						}
						if (result == 0)
						{
							result = sengokuEquip.sengokuEquip.nPrice.CompareTo(sengokuEquipComp.sengokuEquip.nPrice);
						}
						if (result == 0)
						{
							result = sengokuEquip.sengokuEquip.id.CompareTo(sengokuEquipComp.sengokuEquip.id);
						}
					}
				}
			}
			break;
		case WeaponSelectMain.Mode.SelectStrengthenWeapon:
		case WeaponSelectMain.Mode.SelectStrengthenMaterial:
		case WeaponSelectMain.Mode.SelectEquipSWeapon:
			// nAddScore and nAddScoreComp are still 0 here, so sengoku equipment never gets the job bonus. Only
			// the chosen sort key and then nSengokuEquipID decide the order.
			if (item != null)
			{
				result = this.GetItemSortScoreSengokuEquipSortResult(nAddScore, nAddScoreComp, item, itemComp);
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// Weapon comparer for the equip and customize modes. Results are raw differences, not -1, 0 or
	/// 1, so only their sign is meaningful. Kind compares nSortID, and any unmatched key, such as
	/// Price or None, leaves 0. Ties break only on nWeaponID.
	/// </summary>
	protected int GetItemSortScoreWeaponSortResult(int nAddScore, int nAddScoreComp, EquipItemData item, EquipItemData itemComp)
	{
		int result = 0;
		if (item == null || itemComp == null)
		{
			return result;
		}
		EquipItemData.Weapon weapon = item as EquipItemData.Weapon;
		EquipItemData.Weapon weaponComp = itemComp as EquipItemData.Weapon;
		if (weapon == null || weaponComp == null)
		{
			return result;
		}
		WeaponSelectMain.SortType nSortType = (WeaponSelectMain.SortType)this.GetSettings().nSortType;
		switch (nSortType)
		{
		case WeaponSelectMain.SortType.Favorite:
			if (item.isProtect && !itemComp.isProtect)
			{
				result = 1;
			}
			else if (!item.isProtect && itemComp.isProtect)
			{
				result = -1;
			}
			break;
		case WeaponSelectMain.SortType.GetTime:
			if (item.date > itemComp.date)
			{
				result = 1;
			}
			else if (item.date < itemComp.date)
			{
				result = -1;
			}
			break;
		case WeaponSelectMain.SortType.Weapon_Power:
			// The bonus is added to each side before subtracting. For example, usable 200 against
			// unusable 250 gives 1073742023 - 250, which is positive. With both near the bonus the
			// sum stays well below int.MaxValue (2147483647) for realistic stat values.
			result = weapon.GetAttack() + nAddScore - (weaponComp.GetAttack() + nAddScoreComp);
			break;
		case WeaponSelectMain.SortType.Weapon_Wait:
			result = weapon.GetWaitDisplay() + nAddScore - (weaponComp.GetWaitDisplay() + nAddScoreComp);
			break;
		case WeaponSelectMain.SortType.Kind:
			result = weapon.weapon.nSortID - weaponComp.weapon.nSortID;
			break;
		default:
			if (nSortType != WeaponSelectMain.SortType.AddParam)
			{
				if (nSortType == WeaponSelectMain.SortType.Weapon_Max)
				{
					result = weapon.nCustomizeLimit - weaponComp.nCustomizeLimit;
				}
			}
			else
			{
				result = weapon.nCustomizeCount - weaponComp.nCustomizeCount;
			}
			break;
		}
		if (result == 0)
		{
			result = weapon.nWeaponID - weaponComp.nWeaponID;
		}
		return result;
	}

	/// <summary>
	/// Comparer for strengthen, material and slot equip. The case order in the switch does not
	/// matter: HP and Speed have their own cases, and the default handles AddParam (nLevel) and
	/// Attack. Price and other keys leave 0, and ties break on nSengokuEquipID.
	/// </summary>
	protected int GetItemSortScoreSengokuEquipSortResult(int nAddScore, int nAddScoreComp, EquipItemData item, EquipItemData itemComp)
	{
		int result = 0;
		if (item == null || itemComp == null)
		{
			return result;
		}
		EquipItemData.SengokuEquip sengokuEquip = item as EquipItemData.SengokuEquip;
		EquipItemData.SengokuEquip sengokuEquipComp = itemComp as EquipItemData.SengokuEquip;
		if (sengokuEquip == null || sengokuEquipComp == null)
		{
			return result;
		}
		WeaponSelectMain.SortType nSortType = (WeaponSelectMain.SortType)this.GetSettings().nSortType;
		switch (nSortType)
		{
		case WeaponSelectMain.SortType.Favorite:
			if (item.isProtect && !itemComp.isProtect)
			{
				result = 1;
			}
			else if (!item.isProtect && itemComp.isProtect)
			{
				result = -1;
			}
			break;
		case WeaponSelectMain.SortType.GetTime:
			if (item.date > itemComp.date)
			{
				result = 1;
			}
			else if (item.date < itemComp.date)
			{
				result = -1;
			}
			break;
		case WeaponSelectMain.SortType.Kind:
			result = sengokuEquip.sengokuEquip.nSortID - sengokuEquipComp.sengokuEquip.nSortID;
			break;
		default:
			if (nSortType != WeaponSelectMain.SortType.AddParam)
			{
				if (nSortType == WeaponSelectMain.SortType.Attack)
				{
					result = sengokuEquip.GetAttack() - sengokuEquipComp.GetAttack();
				}
			}
			else
			{
				result = sengokuEquip.nLevel - sengokuEquipComp.nLevel;
			}
			break;
		case WeaponSelectMain.SortType.HP:
			result = sengokuEquip.GetHP() - sengokuEquipComp.GetHP();
			break;
		case WeaponSelectMain.SortType.Speed:
			result = sengokuEquip.GetSpeed() - sengokuEquipComp.GetSpeed();
			break;
		}
		if (result == 0)
		{
			result = sengokuEquip.nSengokuEquipID - sengokuEquipComp.nSengokuEquipID;
		}
		return result;
	}

	/// <summary>
	/// Short and long presses on the extra buttons take the same path, so both open the detail view
	/// of the pressed frame.
	/// </summary>
	protected override void OnPushButtonOthers(string name)
	{
		this.OnPushWeaponButton(name);
	}

	protected override void OnPushButtonLongOthers(string name)
	{
		this.OnPushWeaponButton(name);
	}

	/// <summary>
	/// Only the two comparison frames are handled, and only when their WeaponFrame holds an item.
	/// The detail view then opens for that frame's itemData; other button names are ignored.
	/// </summary>
	protected void OnPushWeaponButton(string name)
	{
		if (name == "WeaponFrameNow")
		{
			WeaponFrame frameNow = this.objWeaponFrameNow.GetComponent<WeaponFrame>();
			if (frameNow != null && frameNow.itemData != null)
			{
				this.OnDetail(frameNow.itemData);
			}
		}
		else if (name == "WeaponFrameAf")
		{
			WeaponFrame frameAf = this.objWeaponFrameAf.GetComponent<WeaponFrame>();
			if (frameAf != null && frameAf.itemData != null)
			{
				this.OnDetail(frameAf.itemData);
			}
		}
	}

	/// <summary>
	/// At most one detail window exists at a time. CoutionWindowNumOver runs first, in the equip
	/// modes closing the status list temporarily. The window then gets the current sorted list, the
	/// starting item and this object, so it can call OnItemStatusExit and OnItemProtectSet back.
	/// </summary>
	protected override void OnDetail(EquipItemData item)
	{
		if (this.itemStatus == null)
		{
			this.CoutionWindowNumOver();
			this.itemStatus = KTUIRoot.ItemStatusList(this.sortedItemList, item, base.gameObject);
		}
	}

	/// <summary>
	/// Sends CoutionWindowNumOver to the receiver; DontRequireReceiver means no error if nothing
	/// handles it. Outside the two equip modes it stops there. In those modes the receiver's
	/// PlayerStatus parent list is remembered and closed temporarily, for OnCanceled and OnSelected
	/// to use later.
	/// </summary>
	protected override void CoutionWindowNumOver()
	{
		if (this.objectReciever != null)
		{
			this.objectReciever.SendMessage("CoutionWindowNumOver", SendMessageOptions.DontRequireReceiver);
			WeaponSelectMain.Mode mode = this.mode;
			if (mode != WeaponSelectMain.Mode.SelectEquipWeapon)
			{
				if (mode != WeaponSelectMain.Mode.SelectEquipSWeapon)
				{
					return;
				}
			}
			PlayerStatus playerStatus = this.objectReciever.GetComponent<PlayerStatus>();
			if (playerStatus != null && playerStatus.parentList != null)
			{
				this.receiverList = playerStatus.parentList;
				this.receiverList.CloseTemp();
			}
		}
	}

	/// <summary>
	/// Frees the detail slot so OnDetail can open a new window. The sell modes then recompute the
	/// total and Decide state; the other modes return early.
	/// </summary>
	public void OnItemStatusExit()
	{
		this.itemStatus = null;
		WeaponSelectMain.Mode mode = this.mode;
		if (mode != WeaponSelectMain.Mode.SelectSellEquip)
		{
			if (mode != WeaponSelectMain.Mode.SelectSellWeapon)
			{
				return;
			}
		}
		this.RefreshSellPriceParam();
		this.RefreshDecideButtonEnable();
	}

	/// <summary>
	/// Fills the player frame from modeParam_Player, with every selected and disabled overlay
	/// turned off. The call does nothing when the player or either frame object is missing.
	/// </summary>
	public void RefreshPlayerParam()
	{
		if (this.modeParam_Player != null && this.objTargetPlayer != null && this.objPlayerFrame != null)
		{
			PlayerFrameSN frame = this.objPlayerFrame.GetComponent<PlayerFrameSN>();
			frame.SetBaseParts(true);
			frame.playerData = this.modeParam_Player;
			frame.objSelected.SetActive(false);
			frame.objSelectedText.SetActive(false);
			frame.objDisabler.SetActive(false);
			frame.objDisableText.SetActive(false);
			frame.UpdateItem();
		}
	}

	/// <summary>
	/// Shows who currently wears the candidate. The block is hidden when nothing is selected, when
	/// the candidate is null, or when nobody wears it.
	/// </summary>
	public void RefreshEquipPlayerParam(EquipItemData item)
	{
		if (this.objEquipPlayer != null)
		{
			if (item != null && this.GetSelectedCount() > 0)
			{
				PlayerData playerData = GameData.Instance.playerData.GetEquipedData(item);
				if (playerData == null)
				{
					this.objEquipPlayer.SetActive(false);
					this.objEquipPlayerExp.SetActive(false);
				}
				else
				{
					this.objEquipPlayer.SetActive(true);
					if (this.objEquipPlayerFrame != null)
					{
						PlayerFrameSN frame = this.objEquipPlayerFrame.GetComponent<PlayerFrameSN>();
						frame.SetBaseParts(true);
						frame.playerData = playerData;
						frame.objSelected.SetActive(false);
						frame.objSelectedText.SetActive(false);
						frame.objDisabler.SetActive(false);
						frame.objDisableText.SetActive(false);
						frame.UpdateItem();
					}
					this.objEquipPlayerExp.SetActive(true);
				}
			}
			else
			{
				this.objEquipPlayer.SetActive(false);
				this.objEquipPlayerExp.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Left side is the player's equipped weapon and right side the candidate. Missing values show
	/// "-". When a weapon is selected the after-side values are its own stats; if the selection is
	/// not a weapon the right side shows "-" with 未装備.
	/// </summary>
	public void RefreshWeaponParam(EquipItemData item)
	{
		if (this.modeParam_Player != null && this.objWeapon != null)
		{
			int nWait = 0;
			string label = "-";
			int nWaitDisp = 0;
			string text = "-";
			int mparam = 0;
			int sparam = 0;
			int nCritical = 0;
			if (this.modeParam_Player.equipedWeapon != null)
			{
				nWait = this.modeParam_Player.equipedWeapon.GetWait();
				mparam = this.modeParam_Player.equipedWeapon.GetAttack();
				sparam = this.modeParam_Player.equipedWeapon.GetSpeed();
				nWaitDisp = this.modeParam_Player.equipedWeapon.GetWaitDisplay();
				text = this.modeParam_Player.equipedWeapon.explain;
				label = this.modeParam_Player.equipedWeapon.weapon.name;
				nCritical = this.modeParam_Player.equipedWeapon.GetCritical();
			}
			// The after-side numbers start as the current values. They only take the candidate's
			// stats when something is selected, which keeps them equal to the current stats when
			// nothing is.
			int nAfWait = nWait;
			int nAfAttack = mparam;
			int nAfSpeed = sparam;
			int nAfCritical = nCritical;
			this.objWeapon.FindFromNameInChildWithCache("AfExp", ref this.objWeaponAfExp, int.MaxValue).ChangeText("-".Localize());
			this.objWeapon.FindFromNameInChildWithCache("AfCri", ref this.objWeaponAfCri, int.MaxValue).ChangeText(string.Format("+{0}%".Localize(), nAfCritical));
			if (this.modeParam_Player.equipedWeapon != null)
			{
				this.objWeapon.FindFromNameInChildWithCache("Name", ref this.objWeaponName, int.MaxValue).ChangeText(label);
				this.objWeapon.FindFromNameInChildWithCache("Wait", ref this.objWeaponWait, int.MaxValue).ChangeText(nWaitDisp.ToString());
				this.objWeapon.FindFromNameInChildWithCache("Attack", ref this.objWeaponAttack, int.MaxValue).ChangeText(mparam.ToString());
				this.objWeapon.FindFromNameInChildWithCache("Speed", ref this.objWeaponSpeed, int.MaxValue).ChangeText(sparam.ToString());
				this.objWeapon.FindFromNameInChildWithCache("AfWait", ref this.objWeaponAfWait, int.MaxValue).ChangeText(nAfWait.ToString());
				this.objWeapon.FindFromNameInChildWithCache("AfAttack", ref this.objWeaponAfAttack, int.MaxValue).ChangeText(nAfAttack.ToString());
				this.objWeapon.FindFromNameInChildWithCache("AfSpeed", ref this.objWeaponAfSpeed, int.MaxValue).ChangeText(nAfSpeed.ToString());
				this.objWeapon.FindFromNameInChildWithCache("Exp", ref this.objWeaponExp, int.MaxValue).ChangeText(text);
				this.objWeapon.FindFromNameInChildWithCache("Cri", ref this.objWeaponCri, int.MaxValue).ChangeText(string.Format("+{0}%".Localize(), nCritical));
				EquipItemData itemFromUniqueID = GameData.Instance.equipItemData.GetItemFromUniqueID(this.modeParam_Player.equipedWeapon.uniqueID);
				if (itemFromUniqueID != null)
				{
					WeaponFrame frameNow = this.objWeaponFrameNow.GetComponent<WeaponFrame>();
					if (frameNow != null)
					{
						frameNow.itemData = itemFromUniqueID;
						frameNow.UpdateItem();
					}
				}
			}
			else
			{
				this.objWeapon.FindFromNameInChildWithCache("Name", ref this.objWeaponName, int.MaxValue).ChangeText("-".Localize());
				this.objWeapon.FindFromNameInChildWithCache("Wait", ref this.objWeaponWait, int.MaxValue).ChangeText("-".Localize());
				this.objWeapon.FindFromNameInChildWithCache("Attack", ref this.objWeaponAttack, int.MaxValue).ChangeText("-".Localize());
				this.objWeapon.FindFromNameInChildWithCache("Speed", ref this.objWeaponSpeed, int.MaxValue).ChangeText("-".Localize());
				this.objWeapon.FindFromNameInChildWithCache("AfWait", ref this.objWeaponAfWait, int.MaxValue).ChangeText("-".Localize());
				this.objWeapon.FindFromNameInChildWithCache("AfAttack", ref this.objWeaponAfAttack, int.MaxValue).ChangeText("-".Localize());
				this.objWeapon.FindFromNameInChildWithCache("AfSpeed", ref this.objWeaponAfSpeed, int.MaxValue).ChangeText("-".Localize());
				this.objWeapon.FindFromNameInChildWithCache("Exp", ref this.objWeaponExp, int.MaxValue).ChangeText("-".Localize());
				this.objWeapon.FindFromNameInChildWithCache("Cri", ref this.objWeaponCri, int.MaxValue).ChangeText("-".Localize());
				this.objNormalTextNonSelect.SetActive(true);
			}
			// Tracks whether a weapon candidate was actually drawn. If not, the after side is
			// reset to "-" and the back frame and status text are shown.
			bool isShowAf = false;
			if (this.GetSelectedCount() > 0)
			{
				nAfWait = 0;
				nAfAttack = 0;
				nAfSpeed = 0;
				label = "-".Localize();
				nWaitDisp = 0;
				text = string.Empty;
				nAfCritical = 0;
				if (item != null)
				{
					EquipItemData.Weapon weapon = item as EquipItemData.Weapon;
					if (weapon != null)
					{
						nAfWait += weapon.GetWait();
						nAfAttack += weapon.GetAttack();
						nAfSpeed += weapon.GetSpeed();
						nWaitDisp = weapon.GetWaitDisplay();
						text = weapon.explain;
						label = weapon.weapon.name;
						nAfCritical = weapon.GetCritical();
						this.objWeapon.FindFromNameInChildWithCache("AfExp", ref this.objWeaponAfExp, int.MaxValue).ChangeText(text);
						nAfSpeed = weapon.GetSpeed();
						this.objWeapon.FindFromNameInChildWithCache("AfName", ref this.objWeaponAfName, int.MaxValue).ChangeText(label);
						this.objWeapon.FindFromNameInChildWithCache("AfWait", ref this.objWeaponAfWait, int.MaxValue).ChangeText(nWaitDisp.ToString());
						this.objWeapon.FindFromNameInChildWithCache("AfAttack", ref this.objWeaponAfAttack, int.MaxValue).ChangeText(nAfAttack.ToString());
						this.objWeapon.FindFromNameInChildWithCache("AfSpeed", ref this.objWeaponAfSpeed, int.MaxValue).ChangeText(nAfSpeed.ToString());
						this.objWeapon.FindFromNameInChildWithCache("AfCri", ref this.objWeaponAfCri, int.MaxValue).ChangeText(string.Format("+{0}%".Localize(), nAfCritical));
						isShowAf = true;
						this.objWeaponFrameAf.SetActive(true);
						WeaponFrame frameAf = this.objWeaponFrameAf.GetComponent<WeaponFrame>();
						if (frameAf != null)
						{
							frameAf.itemData = item;
							frameAf.UpdateItem();
						}
						this.objNormalTextNonSelectAf.SetActive(false);
						this.objBackFrameAf.SetActive(false);
					}
				}
			}
			if (!isShowAf)
			{
				this.objWeapon.FindFromNameInChildWithCache("AfExp", ref this.objWeaponAfExp, int.MaxValue).ChangeText("-".Localize());
				this.objWeapon.FindFromNameInChildWithCache("AfName", ref this.objWeaponAfName, int.MaxValue).ChangeText("-".Localize());
				this.objWeapon.FindFromNameInChildWithCache("AfWait", ref this.objWeaponAfWait, int.MaxValue).ChangeText("-".Localize());
				this.objWeapon.FindFromNameInChildWithCache("AfAttack", ref this.objWeaponAfAttack, int.MaxValue).ChangeText("-".Localize());
				this.objWeapon.FindFromNameInChildWithCache("AfSpeed", ref this.objWeaponAfSpeed, int.MaxValue).ChangeText("-".Localize());
				this.objWeapon.FindFromNameInChildWithCache("AfCri", ref this.objWeaponAfCri, int.MaxValue).ChangeText("-".Localize());
				this.objNormalTextNonSelectAf.SetActive(true);
				if (this.GetSelectedCount() > 0)
				{
					this.objNormalTextNonSelectAf.ChangeText("未装備".Localize());
				}
				else
				{
					this.objNormalTextNonSelectAf.ChangeText("未選択".Localize());
				}
				this.objWeaponFrameAf.SetActive(false);
				this.objBackFrameAf.SetActive(true);
			}
			// Colours apply only when both a current weapon and a candidate exist; otherwise every
			// after-side value uses NormalText. Wait is inverted: a lower value counts as better.
			// For example, current wait 30 and candidate 20 gives PlusValue, and a zero on either
			// side gives NormalText.
			if (this.modeParam_Player.equipedWeapon != null && item != null)
			{
				if (nWait > nAfWait && nWait != 0 && nAfWait != 0)
				{
					this.objWeapon.FindFromNameInChildWithCache("AfWait", ref this.objWeaponAfWait, int.MaxValue).SetObjectColor(GameColor.PlusValue);
				}
				else if (nWait < nAfWait && nWait != 0 && nAfWait != 0)
				{
					this.objWeapon.FindFromNameInChildWithCache("AfWait", ref this.objWeaponAfWait, int.MaxValue).SetObjectColor(GameColor.MinusValue);
				}
				else
				{
					this.objWeapon.FindFromNameInChildWithCache("AfWait", ref this.objWeaponAfWait, int.MaxValue).SetObjectColor(GameColor.NormalText);
				}
				// Attack, speed and critical use the normal direction. For example, attack 100
				// against a candidate with 140 shows PlusValue, and against one with 80 shows
				// MinusValue.
				if (mparam < nAfAttack)
				{
					this.objWeapon.FindFromNameInChildWithCache("AfAttack", ref this.objWeaponAfAttack, int.MaxValue).SetObjectColor(GameColor.PlusValue);
				}
				else if (mparam > nAfAttack)
				{
					this.objWeapon.FindFromNameInChildWithCache("AfAttack", ref this.objWeaponAfAttack, int.MaxValue).SetObjectColor(GameColor.MinusValue);
				}
				else
				{
					this.objWeapon.FindFromNameInChildWithCache("AfAttack", ref this.objWeaponAfAttack, int.MaxValue).SetObjectColor(GameColor.NormalText);
				}
				if (sparam < nAfSpeed)
				{
					this.objWeapon.FindFromNameInChildWithCache("AfSpeed", ref this.objWeaponAfSpeed, int.MaxValue).SetObjectColor(GameColor.PlusValue);
				}
				else if (sparam > nAfSpeed)
				{
					this.objWeapon.FindFromNameInChildWithCache("AfSpeed", ref this.objWeaponAfSpeed, int.MaxValue).SetObjectColor(GameColor.MinusValue);
				}
				else
				{
					this.objWeapon.FindFromNameInChildWithCache("AfSpeed", ref this.objWeaponAfSpeed, int.MaxValue).SetObjectColor(GameColor.NormalText);
				}
				if (nCritical < nAfCritical)
				{
					this.objWeapon.FindFromNameInChildWithCache("AfCri", ref this.objWeaponAfCri, int.MaxValue).SetObjectColor(GameColor.PlusValue);
				}
				else if (nCritical > nAfCritical)
				{
					this.objWeapon.FindFromNameInChildWithCache("AfCri", ref this.objWeaponAfCri, int.MaxValue).SetObjectColor(GameColor.MinusValue);
				}
				else
				{
					this.objWeapon.FindFromNameInChildWithCache("AfCri", ref this.objWeaponAfCri, int.MaxValue).SetObjectColor(GameColor.NormalText);
				}
			}
			else
			{
				this.objWeapon.FindFromNameInChildWithCache("AfWait", ref this.objWeaponAfWait, int.MaxValue).SetObjectColor(GameColor.NormalText);
				this.objWeapon.FindFromNameInChildWithCache("AfAttack", ref this.objWeaponAfAttack, int.MaxValue).SetObjectColor(GameColor.NormalText);
				this.objWeapon.FindFromNameInChildWithCache("AfSpeed", ref this.objWeaponAfSpeed, int.MaxValue).SetObjectColor(GameColor.NormalText);
				this.objWeapon.FindFromNameInChildWithCache("AfCri", ref this.objWeaponAfCri, int.MaxValue).SetObjectColor(GameColor.NormalText);
			}
			this.RefreshEquipPlayerParam(item);
		}
	}

	/// <summary>
	/// Sengoku counterpart of RefreshWeaponParam. The slot flag picks equipedSWeapon1 (nModeParam
	/// 1) or equipedSWeapon2 (0) as the current item. HP, attack and speed go into the left column
	/// and are copied to the right until a candidate replaces them.
	/// </summary>
	public void RefreshSengokuEquipParam(EquipItemData item)
	{
		if (this.modeParam_Player != null && this.objSEquip != null)
		{
			int nHP = 0;
			int nAttack = 0;
			int nSpeed = 0;
			string text = "-".Localize();
			if (this.modeParam_Player.equipedSWeapon1 != null && this.nModeParam > 0)
			{
				text = this.modeParam_Player.equipedSWeapon1.name;
				nHP = this.modeParam_Player.equipedSWeapon1.GetHP();
				nAttack = this.modeParam_Player.equipedSWeapon1.GetAttack();
				nSpeed = this.modeParam_Player.equipedSWeapon1.GetSpeed();
			}
			if (this.modeParam_Player.equipedSWeapon2 != null && this.nModeParam <= 0)
			{
				text = this.modeParam_Player.equipedSWeapon2.name;
				nHP = this.modeParam_Player.equipedSWeapon2.GetHP();
				nAttack = this.modeParam_Player.equipedSWeapon2.GetAttack();
				nSpeed = this.modeParam_Player.equipedSWeapon2.GetSpeed();
			}
			int nAfHP = nHP;
			int nAfAttack = nAttack;
			int nAfSpeed = nSpeed;
			if ((this.modeParam_Player.equipedSWeapon1 != null && this.nModeParam > 0) || (this.modeParam_Player.equipedSWeapon2 != null && this.nModeParam <= 0))
			{
				this.objSEquip.FindFromNameInChildWithCache("Name", ref this.objEquipName, int.MaxValue).ChangeText(text);
				this.objSEquip.FindFromNameInChildWithCache("HP", ref this.objEquipHP, int.MaxValue).ChangeText(nHP.ToString());
				this.objSEquip.FindFromNameInChildWithCache("Attack", ref this.objEquipAttack, int.MaxValue).ChangeText(nAttack.ToString());
				this.objSEquip.FindFromNameInChildWithCache("Speed", ref this.objEquipSpeed, int.MaxValue).ChangeText(nSpeed.ToString());
				this.objSEquip.FindFromNameInChildWithCache("AfHP", ref this.objEquipAfHP, int.MaxValue).ChangeText(nAfHP.ToString());
				this.objSEquip.FindFromNameInChildWithCache("AfAttack", ref this.objEquipAfAttack, int.MaxValue).ChangeText(nAfAttack.ToString());
				this.objSEquip.FindFromNameInChildWithCache("AfSpeed", ref this.objEquipAfSpeed, int.MaxValue).ChangeText(nAfSpeed.ToString());
				ulong uUniqueID = 0UL;
				if (this.modeParam_Player.equipedSWeapon1 != null && this.nModeParam > 0)
				{
					uUniqueID = this.modeParam_Player.equipedSWeapon1.uniqueID;
				}
				else if (this.modeParam_Player.equipedSWeapon2 != null && this.nModeParam <= 0)
				{
					uUniqueID = this.modeParam_Player.equipedSWeapon2.uniqueID;
				}
				EquipItemData itemFromUniqueID = GameData.Instance.equipItemData.GetItemFromUniqueID(uUniqueID);
				if (itemFromUniqueID != null)
				{
					WeaponFrame frameNow = this.objWeaponFrameNow.GetComponent<WeaponFrame>();
					if (frameNow != null)
					{
						frameNow.itemData = itemFromUniqueID;
						frameNow.UpdateItem();
					}
				}
			}
			else
			{
				this.objSEquip.FindFromNameInChildWithCache("Name", ref this.objEquipName, int.MaxValue).ChangeText(text);
				this.objSEquip.FindFromNameInChildWithCache("HP", ref this.objEquipHP, int.MaxValue).ChangeText("-".Localize());
				this.objSEquip.FindFromNameInChildWithCache("Attack", ref this.objEquipAttack, int.MaxValue).ChangeText("-".Localize());
				this.objSEquip.FindFromNameInChildWithCache("Speed", ref this.objEquipSpeed, int.MaxValue).ChangeText("-".Localize());
				this.objSEquip.FindFromNameInChildWithCache("AfHP", ref this.objEquipAfHP, int.MaxValue).ChangeText("-".Localize());
				this.objSEquip.FindFromNameInChildWithCache("AfAttack", ref this.objEquipAfAttack, int.MaxValue).ChangeText("-".Localize());
				this.objSEquip.FindFromNameInChildWithCache("AfSpeed", ref this.objEquipAfSpeed, int.MaxValue).ChangeText("-".Localize());
				this.objNormalTextNonSelect.SetActive(true);
			}
			// Resets the name so that, when no sengoku candidate is drawn, the after-side name
			// shows "-" rather than the current item's name.
			text = "-".Localize();
			bool isShowAf = false;
			if (this.GetSelectedCount() > 0)
			{
				nAfHP = 0;
				nAfAttack = 0;
				nAfSpeed = 0;
				if (item != null)
				{
					EquipItemData.SengokuEquip sengokuEquip = item as EquipItemData.SengokuEquip;
					if (sengokuEquip != null)
					{
						nAfHP += sengokuEquip.GetHP();
						nAfAttack += sengokuEquip.GetAttack();
						nAfSpeed += sengokuEquip.GetSpeed();
						text = sengokuEquip.name;
						this.objSEquip.FindFromNameInChildWithCache("AfName", ref this.objEquipAfName, int.MaxValue).ChangeText(text);
						this.objSEquip.FindFromNameInChildWithCache("AfHP", ref this.objEquipAfHP, int.MaxValue).ChangeText(nAfHP.ToString());
						this.objSEquip.FindFromNameInChildWithCache("AfAttack", ref this.objEquipAfAttack, int.MaxValue).ChangeText(nAfAttack.ToString());
						this.objSEquip.FindFromNameInChildWithCache("AfSpeed", ref this.objEquipAfSpeed, int.MaxValue).ChangeText(nAfSpeed.ToString());
						isShowAf = true;
						this.objWeaponFrameAf.SetActive(true);
						WeaponFrame frameAf = this.objWeaponFrameAf.GetComponent<WeaponFrame>();
						if (frameAf != null)
						{
							frameAf.itemData = item;
							frameAf.UpdateItem();
						}
						this.objNormalTextNonSelectAf.SetActive(false);
						this.objBackFrameAf.SetActive(false);
					}
				}
			}
			if (!isShowAf)
			{
				this.objSEquip.FindFromNameInChildWithCache("AfName", ref this.objEquipAfName, int.MaxValue).ChangeText(text);
				this.objSEquip.FindFromNameInChildWithCache("AfHP", ref this.objEquipAfHP, int.MaxValue).ChangeText("-".Localize());
				this.objSEquip.FindFromNameInChildWithCache("AfAttack", ref this.objEquipAfAttack, int.MaxValue).ChangeText("-".Localize());
				this.objSEquip.FindFromNameInChildWithCache("AfSpeed", ref this.objEquipAfSpeed, int.MaxValue).ChangeText("-".Localize());
				this.objNormalTextNonSelectAf.SetActive(true);
				if (this.GetSelectedCount() > 0)
				{
					this.objNormalTextNonSelectAf.ChangeText("未装備".Localize());
				}
				else
				{
					this.objNormalTextNonSelectAf.ChangeText("未選択".Localize());
				}
				this.objWeaponFrameAf.SetActive(false);
				this.objBackFrameAf.SetActive(true);
			}
			// Unlike the weapon panel, colours are always applied here. With a selection that is
			// not a sengoku item the after values are 0, so any positive current stat shows
			// MinusValue even though its text reads "-".
			if (nHP < nAfHP)
			{
				this.objSEquip.FindFromNameInChildWithCache("AfHP", ref this.objEquipAfHP, int.MaxValue).SetObjectColor(GameColor.PlusValue);
			}
			else if (nHP > nAfHP)
			{
				this.objSEquip.FindFromNameInChildWithCache("AfHP", ref this.objEquipAfHP, int.MaxValue).SetObjectColor(GameColor.MinusValue);
			}
			else
			{
				this.objSEquip.FindFromNameInChildWithCache("AfHP", ref this.objEquipAfHP, int.MaxValue).SetObjectColor(GameColor.NormalText);
			}
			if (nAttack < nAfAttack)
			{
				this.objSEquip.FindFromNameInChildWithCache("AfAttack", ref this.objEquipAfAttack, int.MaxValue).SetObjectColor(GameColor.PlusValue);
			}
			else if (nAttack > nAfAttack)
			{
				this.objSEquip.FindFromNameInChildWithCache("AfAttack", ref this.objEquipAfAttack, int.MaxValue).SetObjectColor(GameColor.MinusValue);
			}
			else
			{
				this.objSEquip.FindFromNameInChildWithCache("AfAttack", ref this.objEquipAfAttack, int.MaxValue).SetObjectColor(GameColor.NormalText);
			}
			if (nSpeed < nAfSpeed)
			{
				this.objSEquip.FindFromNameInChildWithCache("AfSpeed", ref this.objEquipAfSpeed, int.MaxValue).SetObjectColor(GameColor.PlusValue);
			}
			else if (nSpeed > nAfSpeed)
			{
				this.objSEquip.FindFromNameInChildWithCache("AfSpeed", ref this.objEquipAfSpeed, int.MaxValue).SetObjectColor(GameColor.MinusValue);
			}
			else
			{
				this.objSEquip.FindFromNameInChildWithCache("AfSpeed", ref this.objEquipAfSpeed, int.MaxValue).SetObjectColor(GameColor.NormalText);
			}
			this.RefreshEquipPlayerParam(item);
		}
	}

	/// <summary>
	/// Adds the base nPrice of every selected weapon or sengoku item, then shows 10% of the total
	/// truncated toward zero. For example, 1500 + 800 = 2300 shows 230, and a total of 15 shows 1.
	/// Items of any other class type add nothing.
	/// </summary>
	public void RefreshSellPriceParam()
	{
		if (this.GetSelectedCount() == 0)
		{
			base.gameObject.FindFromNameInChildWithCache("Param_Price", ref this.objPrice, int.MaxValue).ChangeText("".Localize());
		}
		else
		{
			int nPrice = 0;
			EquipItemData[] selectedItem = this.GetSelectedItem();
			foreach (EquipItemData equipItemData in selectedItem)
			{
				switch (equipItemData.GetClassType())
				{
				case EquipItemData.ClassType.Weapon:
				{
					EquipItemData.Weapon weapon = equipItemData as EquipItemData.Weapon;
					if (weapon != null)
					{
						nPrice += weapon.weapon.nPrice;
					}
					break;
				}
				case EquipItemData.ClassType.SengokuEquip:
				{
					EquipItemData.SengokuEquip sengokuEquip = equipItemData as EquipItemData.SengokuEquip;
					if (sengokuEquip != null)
					{
						nPrice += sengokuEquip.sengokuEquip.nPrice;
					}
					break;
				}
				}
			}
			nPrice = (int)((float)nPrice * 0.1f);
			base.gameObject.FindFromNameInChildWithCache("Param_Price", ref this.objPrice, int.MaxValue).ChangeText(nPrice.ToString());
		}
	}

	/// <summary>
	/// After a protect flag changes, the rows and their enable states are redrawn; in the sell
	/// modes protected items become unselectable.
	/// </summary>
	public void OnItemProtectSet()
	{
		this.UpdateListItem(null);
		this.UpdateEnableStatus();
	}

	/// <summary>
	/// Coroutine handler for button presses. In the sell and list modes, FilterClear is passed to
	/// the receiver by SendMessage instead of the base handler. Every other case yields the base
	/// coroutine, so it runs nested and finishes before this one ends.
	/// </summary>
	public IEnumerator OnPushButton(string name)
	{
		if (name == "FilterClear")
		{
			WeaponSelectMain.Mode mode = this.mode;
			if (mode != WeaponSelectMain.Mode.SelectSellWeapon && mode != WeaponSelectMain.Mode.SelectSellEquip && mode != WeaponSelectMain.Mode.SelectListWeapon && mode != WeaponSelectMain.Mode.SelectListEquip)
			{
				yield return base.OnPushButton(name);
			}
			else
			{
				this.objectReciever.SendMessage("OnPushButton", name, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			yield return base.OnPushButton(name);
		}
		yield break;
	}
}
