/*
 * Prepares special effects for fast lookup during battle. ConstSpecialEffectSub is a trimmed copy
 * of a special effect that holds its parameters and an optional battle condition.
 * ConstSpecialEffectWork groups effects by type after a first condition check in Set. Get then
 * re-checks conditions against a target and a fresh random roll, and the GetParam methods pull one
 * parameter out of each match. The extension method finds the first effect of a given type in a
 * plain array.
 */
using UnityEngine;
using System.Collections.Generic;

// サブデータだけ用意
// 必要最低限のデータだけ抜き出したデータ。
public class ConstSpecialEffectSub : ConstSubClass
{
    public SpecialEffectType effect;
    public int param1;
    public int param2;
    public int param3;
    public int param4;
    public int conditionID = 0;

    /********************************************
     * コンストラクタ
     */
    public ConstSpecialEffectSub(){}
    public ConstSpecialEffectSub(ConstSpecialEffect src)
    {
        effect = src.effect;
        param1 = src.param1;
        param2 = src.param2;
        param3 = src.param3;
        param4 = src.param4;
        conditionID = src.conditionID;
    }
    /********************************************/

    private int __conditionID_bak = 0;
    private ConstBattleCondition __condition_bak = null;
    public ConstBattleCondition condition
    {
        get
        {
            // The condition is looked up only when conditionID differs from the cached ID, and an
            // ID of zero or less yields null. Because the cache starts at 0, an unset ID never
            // triggers a lookup.
            if (conditionID != __conditionID_bak)
            {
                __conditionID_bak = conditionID;
                __condition_bak = (conditionID<=0)?null:ConstData.Instance.battleCondition[conditionID];
            }
            return __condition_bak;
        }
    }
    public override bool isValid()
    {
        return effect!=SpecialEffectType.None;
    }
    public override bool RW(DataRW data)
    {
        effect      = (SpecialEffectType)data.RW_MS((uint)effect);
        param1      = data.RW_MSU(param1);
        param2      = data.RW_MSU(param2);
        param3      = data.RW_MSU(param3);
        param4      = data.RW_MSU(param4);
        conditionID = data.RW_MSU(conditionID);
        return true;
    }
}
// バトルで使う特殊効果ワーク
public class ConstSpecialEffectWork
{
    public ConstSpecialEffectWork()
    {
        // Slots are indexed by (int)SpecialEffectType, so every effect type passed to Add or Get
        // must be below 58.
        effects = new List<ConstSpecialEffect>[58];
        effects.Clear();
        playerData = null;
        enemyData = null;
        selfData = null;
        parentData = null;
    }

    /// <summary>
    /// Set must run before Add or Get, because the stored actor data feeds every condition check.
    /// </summary>
    public void Set(ConstSpecialEffect[] array, BattlePlayerData[] _playerData, BattleEnemyData[] _enemyData, BattleActorData _selfData, BattleActorData _parentData)
    {
        playerData = _playerData;
        enemyData = _enemyData;
        selfData = _selfData;
        parentData = _parentData;

        effects.Clear();
        if (array != null)
        {
            // Conditions filtered here see a fixed random value of 99 and no target actor. Effects
            // that fail are dropped until the next Set.
            int randVal = 99;
            foreach (ConstSpecialEffect e in array) Add(e, randVal);
        }
    }

    public void Add(ConstSpecialEffect e, int randVal)
    {
        if (e != null)
        {
            if (e.condition!=null && !e.condition.isConditionTrue(playerData, enemyData, selfData, parentData, null, randVal)) return;
            // Lists are created lazily per type, so a slot stays null until its first effect is
            // added.
            if (effects[(int)e.effect] == null) effects[(int)e.effect] = new List<ConstSpecialEffect>();
            effects[(int)e.effect].Add(e);
        }
    }

    public ConstSpecialEffect[] Get(SpecialEffectType e, BattleActorData targetActor)
    {
        List<ConstSpecialEffect> ret = new List<ConstSpecialEffect>();
        if (effects[(int)e] != null)
        {
            // One roll serves every effect of this type in this call, so conditions that depend on
            // it pass or fail together.
            int randVal = GameMath.btlRandNoLog(100);
            foreach (ConstSpecialEffect effect in effects[(int)e])
            {
                if (effect != null && effect.condition != null && !effect.condition.isConditionTrue(playerData, enemyData, selfData, parentData, targetActor, randVal)) continue; // 条件に合わなかったスキルは対象外
                ret.Add(effect);
            }
            // Returns null, not an empty array, when the slot is empty or no condition passes.
            if (ret.Count > 0)
            {
                return ret.ToArray();
            }
        }
        return null;
    }

    /// <summary>
    /// Like GetParam2 to GetParam4, this returns the chosen parameter of each effect Get matched,
    /// in insertion order. With no match it returns {0}, so callers always receive at least one
    /// element and can sum or index it without a null check.
    /// </summary>
    public int[] GetParam1(SpecialEffectType effect, BattleActorData targetActor)
    {
        ConstSpecialEffect[] matched = Get(effect, targetActor);
        if (matched != null)
        {
            List<int> work = new List<int>();
            foreach (ConstSpecialEffect src in matched) work.Add(src.param1);
            if (work.Count>0) return work.ToArray();
        }
        return new int[] { 0 };
    }

    public int[] GetParam2(SpecialEffectType effect, BattleActorData targetActor)
    {
        ConstSpecialEffect[] matched = Get(effect, targetActor);
        if (matched != null)
        {
            List<int> work = new List<int>();
            foreach (ConstSpecialEffect src in matched) work.Add(src.param2);
            if (work.Count > 0) return work.ToArray();
        }
        return new int[] { 0 };
    }

    public int[] GetParam3(SpecialEffectType effect, BattleActorData targetActor)
    {
        ConstSpecialEffect[] matched = Get(effect, targetActor);
        if (matched != null)
        {
            List<int> work = new List<int>();
            foreach (ConstSpecialEffect src in matched) work.Add(src.param3);
            if (work.Count > 0) return work.ToArray();
        }
        return new int[] { 0 };
    }

    public int[] GetParam4(SpecialEffectType effect, BattleActorData targetActor)
    {
        ConstSpecialEffect[] matched = Get(effect, targetActor);
        if (matched != null)
        {
            List<int> work = new List<int>();
            foreach (ConstSpecialEffect src in matched) work.Add(src.param4);
            if (work.Count > 0) return work.ToArray();
        }
        return new int[] { 0 };
    }

    private List<ConstSpecialEffect>[] effects;

    private BattlePlayerData[] playerData;
    private BattleEnemyData[] enemyData;
    private BattleActorData selfData;
    private BattleActorData parentData;
}
public static class ConstSpecialEffect_Extension
{
    public static ConstSpecialEffect Get(this ConstSpecialEffect[] array, SpecialEffectType effect)
    {
        // Returns the first non-null element whose effect type matches, or null for a null array
        // or no match.
        if (array == null) return null;
        foreach (ConstSpecialEffect e in array)
        {
            if (e != null && e.effect == effect) return e;
        }
        return null;
    }
}
