/*
 * Equipment selection dialog that lists every entry of GameData.Instance.equipItemData and changes
 * filtering, enablement, extra rows and sort scoring according to the current Mode. A caller picks
 * one SetMode_ method before the list is built, which stores the mode parameters and appends the
 * two sort choices. The base dialog then gets counts and entries through GetItemNum and
 * GetItemData. It asks isAdd whether to list an entry, isEnabled whether it can be picked and
 * GetItemSortScore for its order. The chosen sort lives in a static settings object shared by
 * every instance.
 */
using UnityEngine;

public class ItemSelectMain : SelectDlgBase<EquipSelectItem, EquipItemData>
{
	////////////////////////////////////////
	// メンバー変数宣言

	public enum Mode
	{
		None,

		// 装備させる武器を選ぶ
		SelectEquipWeapon,

		// 売却する武器を選ぶ
		SelectSellWeapon,

		// 強化する武器を選ぶ
		SelectStrengthenWeapon,

		// 強化素材にする武器or防具を選ぶ
		SelectStrengthenMaterial,
	}

	/// <summary>
	/// Values are cast to int and stored as the settings' nSortType and as the IDs of the sort menu
	/// entries.
	/// </summary>
	protected enum SortType
	{
		None,
		GetTime,
		Weapon_Power,
	}

	/// <summary>
	/// Stays None until a SetMode_ method runs; with None, GetItemNum returns 0, so the list is
	/// empty.
	/// </summary>
	public Mode mode {
		get;
		private set;
	}

	// 設定
	PlayerData modeParam_Player;
	/// <summary>
	/// Item the mode acts on. In SelectEquipWeapon a non-null value adds a deselect row. In
	/// SelectStrengthenMaterial it is the strengthening base, which is left out of the list.
	/// </summary>
	EquipItemData modeParam_Item;
	/// <summary>
	/// Items already chosen as materials; isSelected marks any entry whose uniqueID matches one of
	/// them.
	/// </summary>
	EquipItemData [] modeParam_SelectedItems;

	// Selection
	private new static SelectDlgBase<EquipSelectItem, EquipItemData>.SelectDlgSettings __Settings = null;

	////////////////////////////////////////
	// overrideメソッド

	public ItemSelectMain()
	{
		mode = Mode.None;
		// Callback names for a pick and for a cancel are handed over as strings.
		methodSelected = "OnSelectItem";
		methodCanceled = "OnCancelSelectItem";
	}

	// 設定の取得
	public override SelectDlgBase<EquipSelectItem, EquipItemData>.SelectDlgSettings GetSettings()
	{
		// Created lazily, so the first call from any instance sets up the shared defaults.
		if (__Settings == null)
		{
			ResetSettings();
		}
		return __Settings;
	}

	// 設定のリセット
	public new static void ResetSettings()
	{
		if (__Settings == null)
		{
			__Settings = new SelectDlgBase<EquipSelectItem, EquipItemData>.SelectDlgSettings();
		}

		// Only the sort type is reset; other fields of an existing settings object keep their
		// values.
		__Settings.nSortType = (int)SortType.GetTime;
	}

	// 装備させる武器を選ぶ
	public void SetMode_SelectEquipWeapon(PlayerData player, EquipItemData item)
	{
		mode = Mode.SelectEquipWeapon;
		modeParam_Player = player;
		modeParam_Item = item;

		// Entries are appended to sortTypeInfo, not replaced; each SetMode_ method adds the same
		// two choices.
		sortTypeInfo.Add(new SortTypeInfo((int)SortType.GetTime, StringExtension.Localize("入手順")));
		sortTypeInfo.Add(new SortTypeInfo((int)SortType.Weapon_Power, StringExtension.Localize("威力")));
	}

    // 売却する武器を選ぶ
    public void SetMode_SelectSellWeapon()
    {
        mode = Mode.SelectSellWeapon;

        sortTypeInfo.Add(new SortTypeInfo((int)SortType.GetTime, StringExtension.Localize("入手順")));
        sortTypeInfo.Add(new SortTypeInfo((int)SortType.Weapon_Power, StringExtension.Localize("威力")));
    }

	// 強化する武器を選ぶ
	public void SetMode_SelectStrengthenWeapon()
	{
		mode = Mode.SelectStrengthenWeapon;

		sortTypeInfo.Add(new SortTypeInfo((int)SortType.GetTime, StringExtension.Localize("入手順")));
		sortTypeInfo.Add(new SortTypeInfo((int)SortType.Weapon_Power, StringExtension.Localize("威力")));
	}

	// 強化素材にする武器or防具を選ぶ
	public void SetMode_SelectStrengthenMaterial(EquipItemData target, EquipItemData [] selected)
	{
		mode = Mode.SelectStrengthenMaterial;
		modeParam_Item = target;
		modeParam_SelectedItems = selected;

		sortTypeInfo.Add(new SortTypeInfo((int)SortType.GetTime, StringExtension.Localize("入手順")));
		sortTypeInfo.Add(new SortTypeInfo((int)SortType.Weapon_Power, StringExtension.Localize("威力")));
	}

	////////////////////////////////////////
	// overrideメソッド

	protected override int GetItemNum()
	{
		// Every mode lists the whole equipment array; only None yields an empty list.
		switch(mode)
		{
		case Mode.SelectEquipWeapon:
			return GameData.Instance.equipItemData.Length;
		case Mode.SelectSellWeapon:
			return GameData.Instance.equipItemData.Length;
		case Mode.SelectStrengthenWeapon:
			return GameData.Instance.equipItemData.Length;
		case Mode.SelectStrengthenMaterial:
			return GameData.Instance.equipItemData.Length;
		}

		return 0;
	}

	protected override EquipItemData GetItemData(int nID)
	{
		switch(mode)
		{
		case Mode.SelectEquipWeapon:
			// nID indexes equipItemData directly, so it must lie within 0 to GetItemNum()-1.
			return GameData.Instance.equipItemData[nID];
		case Mode.SelectSellWeapon:
			return GameData.Instance.equipItemData[nID];
		case Mode.SelectStrengthenWeapon:
			return GameData.Instance.equipItemData[nID];
		case Mode.SelectStrengthenMaterial:
			return GameData.Instance.equipItemData[nID];
		}

		return null;
	}

	// フィルタリング処理
	protected override bool isAdd(EquipItemData item)
	{
		switch(mode)
		{
		case Mode.SelectEquipWeapon:
			// A null entry is let through; in equip mode any non-weapon is hidden rather than
			// shown as disabled.
			if(item != null)
			{
				EquipItemData.Weapon weaponData = item as EquipItemData.Weapon;
				// 武器
				if(weaponData == null)
				{
					return false;
				}
			}
			break;
        case Mode.SelectSellWeapon:
            break;
		case Mode.SelectStrengthenWeapon:
			break;
		case Mode.SelectStrengthenMaterial:
			if(item != null)
			{
				// ベースに選択中の武器は選択不可
				if(modeParam_Item != null && modeParam_Item.uniqueID == item.uniqueID)
				{
					return false;
				}
			}
			break;
		}

		return true;
	}

	// 選択中判定
	protected override bool isSelected(EquipItemData item)
	{
		if(modeParam_SelectedItems != null)
		{
			for(int i = 0; i < modeParam_SelectedItems.Length; ++i)
			{
				// Linear scan over the chosen materials; an item not found falls back to the base
				// class's own selection state.
				if(item.uniqueID == modeParam_SelectedItems[i].uniqueID)
				{
					return true;
				}
			}
		}

		return base.isSelected(item);
	}

	protected override bool isEnabled(EquipItemData item, out string text)
	{
		// text stays null unless a reason for disabling is set below.
		text = null;

		switch(mode)
		{
		case Mode.SelectEquipWeapon:
			if(item != null)
			{
				EquipItemData.Weapon weaponData = item as EquipItemData.Weapon;
				// 武器
				if(weaponData == null)
				{
					return false;
				}

				if(modeParam_Player != null)
				{
					// ジョブで装備不可な場合
					if((weaponData.weapon.uEnableJob << 1 & (0x01 << ConstData.Instance.jobData[modeParam_Player.nJob].nType)) == 0)
					{
						text = StringExtension.Localize("装備不可");
						return false;
					}
				}
			}
			break;
        case Mode.SelectSellWeapon:
            if(item != null)
            {
                // An item worn by any player cannot be sold; GetEquipedData returns that player,
                // or null when nobody wears it.
                var playerData = GameData.Instance.playerData.GetEquipedData(item);
                if(playerData != null)
                {
                    text = StringExtension.Localize("装備中");
                    return false;
                }
            }
            break;
        case Mode.SelectStrengthenWeapon:
			break;
		case Mode.SelectStrengthenMaterial:
			if(item != null)
			{
				// Same rule for materials: an equipped item cannot be consumed.
				var playerData = GameData.Instance.playerData.GetEquipedData(item);
				if(playerData != null)
				{
					text = StringExtension.Localize("装備中");
					return false;
				}
			}
			break;
		}

		return true;
	}

	protected override void OnAddItem()
	{
		switch(mode)
		{
		case Mode.SelectEquipWeapon:
			if(modeParam_Item != null)
			{
				// The deselect row has ID -1 and no data, and it is added before base.OnAddItem
				// adds the regular entries.
				AddItem(-1, null, StringExtension.Localize("(はずす)"));
			}
			break;
        case Mode.SelectSellWeapon:
            break;
		}

		base.OnAddItem();
	}

	protected override int GetItemSortScore(EquipItemData item)
	{
		int ret = 0;

		switch(mode)
		{
		case Mode.SelectEquipWeapon:
			if(item != null)
			{
				EquipItemData.Weapon weaponData = item as EquipItemData.Weapon;
				if(weaponData != null && modeParam_Player != null)
				{
					// 装備可能なジョブなら
					if((weaponData.weapon.uEnableJob << 1 & (0x01 << ConstData.Instance.jobData[modeParam_Player.nJob].nType)) != 0)
					{
						// Equippable weapons get a bonus of 1073741823, far larger than the
						// sort-key term added below, so the job check outweighs the chosen sort
						// key.
						ret += int.MaxValue >> 1;
					}
				}
			}
			break;
        case Mode.SelectSellWeapon:
            break;
		case Mode.SelectStrengthenWeapon:
			break;
		}

		switch((SortType)GetSettings().nSortType)
		{
		case SortType.GetTime:
			// Score is 10000 minus iconID, so lower icon IDs score higher; for example, iconID 120
			// gives 9880 plus any bonus.
			return ret + (10000 - item.iconID);
		case SortType.Weapon_Power:
			if(item is EquipItemData.Weapon)
			{
				// Under power sort only weapons add their attack; other items keep just the bonus.
				return ret + (item as EquipItemData.Weapon).GetAttack();
			}
			break;
		}

		return ret;
	}

	// 詳細
	protected override void OnDetail(EquipItemData item)
	{
	}
}
