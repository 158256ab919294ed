/*
 * Constant-table record for one weapon customization: which weapon it applies to, its required
 * dungeon, up to five material items with counts, and two upgrade slots. Each upgrade slot pairs
 * an UpgradeType value with a bonus, and the per-type value properties sum the bonuses for their
 * type.
 */
using UnityEngine;
using System;

public class ConstWeaponCustomizeData : ConstBaseData
{
	public enum UpgradeType
	{
		None = 0,
		AttackFlat,
		AttackPercent,
		WaitFlat,
		WaitPercent,
		Critical,
		Speed,
		SpecialEffect,
		LimitBreak,
	}

    public const int ITEM_NUM = 5;
    public const int UPGRADE_NUM = 2;

    public ConstWeaponCustomizeData()
    {
        // RW fills these arrays by index, so they must exist with their fixed lengths before any
        // read.
        anItemID = new int[ITEM_NUM];
        anItemCount = new int[ITEM_NUM];
        anUpgradeID = new int[UPGRADE_NUM];
        anUpgradeValue = new int[UPGRADE_NUM];
    }

	public string name { get; set; }
	public int nKind { get; set; }                       // ConstWeaponData.KIND_XXX (武器種別.今のところは同じ種別の肉体のみ改造可能)
	public int nRequireID { get; set; }                  // 必要な肉体id
	public int nRequireDungeon { get; set; }             // このダンジョンをクリアしていないと使用不可
	public int[] anItemID { get; set; }                  // 改造に必要なアイテムのID
	public int[] anItemCount { get; set; }               // 〃　　の個数
	public int[] anUpgradeID { get; set; }               // 効果のある能力のID（武器特殊効果は特殊扱いで武器特殊効果のIDを記録）
	public int[] anUpgradeValue { get; set; }            // 〃　　のボーナス(対象が武器特殊効果の場合は武器特殊効果IDを増加値として記録)
	public string description { get; set; }              // 改造によって得られる効果の説明

    protected override bool RW(DataRW data)
    {
		id = (int)data.RW_MS((uint)id);
		name = data.RW(name);
        nKind = (int)data.RW_MS((uint)nKind);
        nRequireID = (int)data.RW_MS((uint)nRequireID);
        nRequireDungeon = (int)data.RW_MS((uint)nRequireDungeon);
        // Items are stored as interleaved pairs per slot, ID then count, followed by the upgrade
        // pairs: 10 values, then 4.
        for (int i = 0; i < ITEM_NUM; ++i)
        {
            anItemID[i] = (int)data.RW_MS((uint)anItemID[i]);
            anItemCount[i] = (int)data.RW_MS((uint)anItemCount[i]);
        }
        for (int i = 0; i < UPGRADE_NUM; ++i)
        {
            anUpgradeID[i] = (int)data.RW_MS((uint)anUpgradeID[i]);
            // The upgrade value goes to RW_MS without the uint cast used for the other integers,
            // so a different overload handles it.
            anUpgradeValue[i] = data.RW_MS(anUpgradeValue[i]);
        }
        description = data.RW(description);
        return true;
    }

    /// <summary>
    /// 改造に使用するアイテムの種類の個数
    /// </summary>
    /// <returns>ConstWeaponCustomizeData_MaterialItemのtype数</returns>
    public int nItemTypeCount{get{return Array.FindAll(anItemID, x => x > 0).Length;}}
	/// <summary>
	/// Adds the value of every slot whose ID equals the type. Slots {1, 1} with values {10, 5} give
	/// AttackFlat 15, and a type in neither slot gives 0.
	/// </summary>
	public int GetUpgradeValue(UpgradeType type)
	{
		int v = 0;
		for(int i = 0; i < UPGRADE_NUM; ++i)
		{
			if(anUpgradeID[i] == (int)type)
				v += anUpgradeValue[i];
		}
		return v;
	}

    //改造効果取得
    public int nAttackFlatValue { get { return GetUpgradeValue(UpgradeType.AttackFlat); } }
    public int nAttackPercentValue { get { return GetUpgradeValue(UpgradeType.AttackPercent); } }
    public int nWaitFlatValue { get { return GetUpgradeValue(UpgradeType.WaitFlat); } }
    public int nWaitPercentValue { get { return GetUpgradeValue(UpgradeType.WaitPercent); } }
    public int nCriticalValue { get { return GetUpgradeValue(UpgradeType.Critical); } }
    public int nSpeedValue { get { return GetUpgradeValue(UpgradeType.Speed); } }
    public int nWeaponSpecialEffectID
    {
        get
        {
            // The literal 7 equals UpgradeType.SpecialEffect. Here the first matching slot's value
            // is returned as an effect ID instead of a sum.
            for(int i = 0;i < UPGRADE_NUM; ++i)
            {
                if(anUpgradeID[i] == 7)
                    return anUpgradeValue[i];
            }
            return 0;
        }
    }
    public int nLimitBreak { get { return GetUpgradeValue(UpgradeType.LimitBreak); } }
}
