/*
 * Models two kinds of equipment item, Weapon and SengokuEquip, as nested subclasses of
 * EquipItemData. The base keeps the unique ID, lock flag and date, and handles the shared part of
 * save and network data. When reading or receiving, it uses the stored ClassType to create the
 * matching subclass, then lets that subclass's override fill its own fields. It returns the new
 * object rather than filling the one called on. Weapon derives its stats, prices and special
 * effect from its customization slots and ConstData tables. SengokuEquip derives its stats from
 * level times per-level growth.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The base GetClassType returns None, which both the save reader and RecieveData reject, so only
/// Weapon and SengokuEquip instances round-trip.
/// </summary>
public class EquipItemData : SavedBaseData
{
    #region MemberAccessor
    public ulong uniqueID { get; set; }

    /// <summary>
    /// Each get calls a virtual getter, so the value follows the subclass's current ID; the base
    /// getters return 0 or an empty string.
    /// </summary>
    public int iconID { get { return GetIconID(); } }
    public string name { get { return GetName(); } }
    public string explain { get { return GetExplain(); } }
    public string detail { get { return GetDetail(); } }

    public bool isProtect { get; set; }

    /// <summary>
    /// Not written by RWInsideWrite. On network receipt it is parsed from tm by
    /// GameFuncs.DateTimeParse, with DateTime.Now as the second argument.
    /// </summary>
    public DateTime date { get; set; }
    #endregion

    #region Functions

    #region Initializations / Destruction
    public EquipItemData()
    {
        this.uniqueID = 0;
        this.isProtect = false;
        this.date = DateTime.Now;
    }
    #endregion

    #region Save Functions
    /// <summary>
    /// The same RWInside runs for both writing and reading. Overrides therefore pass the current
    /// value to each RW call and assign back what it returns.
    /// </summary>
    protected override SavedBaseData RWInside(DataRW data, object param)
    {
        return this;
    }

    /// <summary>
    /// Layout: class type as uint, uniqueID, isProtect, then a sub block holding the subclass
    /// fields. RWInsideRead consumes them in this same order.
    /// </summary>
    protected override SavedBaseData RWInsideWrite(DataRW data, object param)
    {
        data.RW_MS((uint)this.GetClassType());
        data.RW(uniqueID);
        data.RW(isProtect); 
        DataRW subData = data.CreateSub();
        this.RWInside(subData, param);
        subData.FinishSub();
        return this;
    }

    protected override SavedBaseData RWInsideRead(DataRW data, object param)
    {
        // Every accepted type replaces this placeholder with a new instance, and any other type,
        // None included, throws. Callers must therefore keep the return value.
        EquipItemData newData = this;
        var type = (ClassType)data.RW_MS(0u);
        switch (type)
        {
            case ClassType.Weapon:
                newData = new Weapon();
                break;
            case ClassType.SengokuEquip:
                newData = new SengokuEquip();
                break;
            default:
                throw new System.NotSupportedException();
        }
        newData.uniqueID = data.RW(0UL);
        newData.isProtect = data.RW(false);
        DataRW subData = data.CreateSub();
        if (subData != null)
        {
            var returnData = newData.RWInside(subData, param);
            subData.FinishSub();
            return returnData;
        }
        return newData;
    }

    #endregion

    #region NetWork Functions
    /// <summary>
    /// data.tp picks the subclass and the shared fields are copied. The subclass override then
    /// reads id, level or customizations from the same NetworkData. _data must be an
    /// EquipItemData.NetworkData, because the as cast gives null otherwise.
    /// </summary>
    public override SavedBaseData RecieveData(SavedBaseData.NetworkData_Base _data)
    {
        NetworkData data = _data as NetworkData;
        EquipItemData target = this;
        switch (data.tp)
        {
            case ClassType.Weapon:
                target = new Weapon();
                break;
            case ClassType.SengokuEquip:
                target = new SengokuEquip();
                break;
            default:
                throw new System.NotSupportedException();
        }

        target.uniqueID = data.uid;
        target.isProtect = data.pt;
        target.date = GameFuncs.DateTimeParse(data.tm, DateTime.Now);

        // target is already a subclass instance, so this runs its override rather than this method
        // again.
        target.RecieveData(_data);
        return target;
    }

    /// <summary>
    /// The mini formats carry no unique ID or lock flag, so uniqueID is set to ulong.MaxValue
    /// rather than 0.
    /// </summary>
    protected void InitRecieveData_Mini()
    {
        this.uniqueID = ulong.MaxValue;
        this.isProtect = false;
        this.date = System.DateTime.Now;
    }

    /// <summary>
    /// Fills only the shared fields; subclass overrides call this first, then add id and their own
    /// data.
    /// </summary>
    public override SavedBaseData.NetworkData_Base CreateSendData()
    {
        var data = new NetworkData();
        data.tp = GetClassType();
        data.uid = uniqueID;
        data.pt = isProtect;
        return data;
    }

    #endregion

    #region Member Functions
    public virtual ClassType GetClassType() { return ClassType.None; }
    protected virtual bool IsStack() { return true; }

    protected virtual int GetIconID() { return 0; }

    protected virtual string GetName() { return string.Empty; }

    protected virtual string GetExplain() { return string.Empty; }

    protected virtual string GetDetail() { return string.Empty; }
    #endregion
    #endregion

    #region Classes / Enums
    /// <summary>
    /// Saved as a uint and sent as tp, so the numeric position of each member is what gets stored.
    /// None marks the base class.
    /// </summary>
    public enum ClassType
    {
        None,
        Weapon,
        SengokuEquip,
    }
    #endregion

    #region Network Classes

    /// <summary>
    /// One shape serves both kinds. A Weapon uses id, wcl and wc, a SengokuEquip uses id and lv,
    /// and the fields a kind does not use keep these defaults.
    /// </summary>
    public class NetworkData : SavedBaseData.NetworkData_Base
    {
        public ClassType tp; // type
        public ulong uid; // unique ID
        public int id; // 装備ID
        public int lv; // レベル(戦国武将)

        public bool pt; // Item ロック

        public string tm; // 取得時間

        public int wcl; // 武器カスタマイズの上限
        public int[] wc; // 武器カスタマイズID
        public NetworkData()
        {
            this.tp = ClassType.None;
            this.uid = 0;
            this.id = 0;
            this.lv = 0;
            this.pt = false;
            this.tm = string.Empty;
            this.wcl = 0;
            this.wc = new int[0];
        }
    }
    /// <summary>
    /// Mini forms have no type field, so the receiver must already know which subclass to fill.
    /// </summary>
    public class NetworkData_Sengoku_Mini : SavedBaseData.NetworkData_Base
    {
        public int id; // 装備ID
        public int lv; // レベル(戦国武将)
    }
    public class NetworkData_Weapon_Mini : SavedBaseData.NetworkData_Base
    {
        public int id; // 装備ID
        public int[] wc; // 武器カスタマイズID
    }

    #endregion

    #region EquipItem List (Child)
    #region Weapon
    public class Weapon : EquipItemData
    {
        #region Member Variables
        private int __nWeaponID = 0;
        public const int MAX_CUSTOMIZE = 0x10;
        public int[] anCustomizeID;
        #endregion

        #region Functions

        #region Initializations / Destruction
        public Weapon()
        {
            // The array must exist before nWeaponID is assigned, because the setter clears it.
            this.anCustomizeID = new int[MAX_CUSTOMIZE];
            uniqueID = 0;
            this.nWeaponID = 0;
        }

        public Weapon(Weapon input)
        {
            this.anCustomizeID = new int[MAX_CUSTOMIZE];
            this.uniqueID = 0;
            // Assigning weapon sets nWeaponID, which zeroes the slots, so the copy must come after
            // it. The copy length is nCustomizeCount plus the summed LimitBreak value, and slots
            // past it stay 0.
            this.weapon = input.weapon;
            Array.Copy(input.anCustomizeID, this.anCustomizeID, input.nCustomizeCount + input.GetCustomizationLimitBreak());
        }
        #endregion

        #region Member Accessor
        /// <summary>
        /// A change of ID zeroes every customization slot; assigning the current ID leaves them
        /// untouched.
        /// </summary>
        public int nWeaponID
        {
            get { return this.__nWeaponID; }
            set
            {
                if (this.__nWeaponID != value)
                {
                    this.__nWeaponID = value;
                    Array.Clear(this.anCustomizeID, 0, this.anCustomizeID.Length);
                }
            }
        }

        /// <summary>
        /// Limit-break entries raise the limit through their LimitBreak value and are excluded from
        /// nCustomizeCount. For example, base limit 3 plus one limit-break entry worth 1 gives a
        /// limit of 4, while three normal entries give a count of 3.
        /// </summary>
        public int nCustomizeLimit { get { return this.weapon.nCustomizeLimit + this.GetCustomizationLimitBreak(); } }
        public int nCustomizeCount { get { return Array.FindAll(anCustomizeID, x => x > 0 && ConstData.Instance.weaponCustomizeData[x].nLimitBreak == 0).Length; } }

        /// <summary>
        /// The first special-effect entry found sets the effect. A later one replaces it only if
        /// its nRequireID is the entry chosen before, so a chain ends on its last link. For
        /// example, slots [5, 9], where 9 requires 5, give 9's effect.
        /// </summary>
        public int nWeaponSpecialEffectID
        {
            get
            {
                int nSpecialEffectID = 0;
                int prevRequireID = 0;
                foreach (int id in anCustomizeID)
                {
                    if (id > 0 && ConstData.Instance.weaponCustomizeData[id].nWeaponSpecialEffectID > 0)
                    {
                        if (nSpecialEffectID == 0 || ConstData.Instance.weaponCustomizeData[id].nRequireID == prevRequireID)
                        {
                            nSpecialEffectID = ConstData.Instance.weaponCustomizeData[id].nWeaponSpecialEffectID;
                            prevRequireID = id;
                        }
                    }
                }
                return nSpecialEffectID;
            }
        }

        /// <summary>
        /// Only the table lookup is cached, keyed on the computed ID, and -1 forces the first
        /// lookup. The slot scan itself still runs on every get.
        /// </summary>
        private int __nWeaponSpecialEffectID_bak = -1;
        private ConstWeaponSpecialEffect __weaponSpecialEffect_bak = null;
        public ConstWeaponSpecialEffect weaponSpecialEffect
        {
            get
            {
                int nSpecialEffectID = this.nWeaponSpecialEffectID;
                if (nSpecialEffectID != this.__nWeaponSpecialEffectID_bak)
                {
                    this.__nWeaponSpecialEffectID_bak = nSpecialEffectID;
                    this.__weaponSpecialEffect_bak = nSpecialEffectID <= 0 ? null : ConstData.Instance.weaponSpecialEffect[nSpecialEffectID];
                }
                return this.__weaponSpecialEffect_bak;
            }
        }


        private int __nWeaponID_bak = -1;
        private ConstWeaponData __weapon_bak = null;
        public ConstWeaponData weapon
        {
            get
            {
                if (nWeaponID != this.__nWeaponID_bak)
                {
                    this.__nWeaponID_bak = nWeaponID;
                    this.__weapon_bak = nWeaponID <= 0 ? null : ConstData.Instance.weaponData[nWeaponID];
                }
                return this.__weapon_bak;
            }
            // Both branches go through the nWeaponID setter, so a different weapon clears the
            // customizations.
            set
            {
                if (value == null)
                {
                    nWeaponID = 0;
                }
                else
                {
                    nWeaponID = value.id;
                }
            }
        }
        #endregion

        #region Save Functions
        protected override SavedBaseData RWInside(DataRW data, object param)
        {
            // The ID must be read before the slots, because a changed ID clears the array and
            // would wipe slots already read. All MAX_CUSTOMIZE slots are stored, with empty ones
            // as 0.
            this.nWeaponID = (int)data.RW_MS((uint)this.nWeaponID);
            for (int i = 0; i < this.anCustomizeID.Length; i++)
            {
                this.anCustomizeID[i] = (int)data.RW_MS((uint)this.anCustomizeID[i]);
            }
            return this;
        }
        #endregion

        #region NetWork Functions
        /// <summary>
        /// Slots are copied only for a positive ID, at most MAX_CUSTOMIZE of them. They are not
        /// zeroed first, so when the ID is unchanged, slots past data.wc's length keep their
        /// earlier values.
        /// </summary>
        public override SavedBaseData RecieveData(SavedBaseData.NetworkData_Base _data)
        {
            NetworkData data = _data as NetworkData;

            this.nWeaponID = data.id;

            if (nWeaponID > 0)
            {
                Array.Copy(data.wc, this.anCustomizeID, Math.Min(anCustomizeID.Length, data.wc.Length));
            }
            return this;
        }

        public override SavedBaseData.NetworkData_Base CreateSendData()
        {
            var data = base.CreateSendData() as NetworkData;
            data.id = nWeaponID;
            // wcl sends the effective limit including limit breaks; wc sends every slot, zeros
            // included.
            data.wcl = this.nCustomizeLimit;
            data.wc = new int[MAX_CUSTOMIZE];
            Array.Copy(anCustomizeID, data.wc, anCustomizeID.Length);
            return data;
        }

        public void RecieveData_Mini(NetworkData_Weapon_Mini data)
        {
            // Unlike RecieveData, this zeroes the slots first, so a short or null wc leaves the
            // rest empty.
            InitRecieveData_Mini();
            nWeaponID = data.id;
            anCustomizeID.Fill(0);
            if (nWeaponID > 0 && data.wc != null)
            {
                Array.Copy(data.wc, this.anCustomizeID, Math.Min(anCustomizeID.Length, data.wc.Length));
            }
        }

        /// <summary>
        /// Only positive IDs are sent, packed in order, so slot positions are lost; [0, 7, 0, 3]
        /// goes out as [7, 3].
        /// </summary>
        public NetworkData_Weapon_Mini CreateSendData_Mini()
        {
            var data = new NetworkData_Weapon_Mini();
            data.id = nWeaponID;
            var tmp = new List<int>();
            foreach (int nCustomizeID in anCustomizeID)
            {
                if (nCustomizeID > 0) { tmp.Add(nCustomizeID); }
            }
            data.wc = tmp.ToArray();
            return data;
        }
        #endregion

        #region Member Functions
        public override ClassType GetClassType() { return ClassType.Weapon; }

        protected override int GetIconID() { return this.weapon.nIcon; }

        protected override string GetName() { return this.weapon.name; }

        protected override string GetExplain() { return this.weapon.skill.explain; }
        public string GetBattleExplainItem() { return this.weapon.explainBattle; }
        protected override string GetDetail() { return ""; }

        protected override bool IsStack() { return false; }

        /// <summary>
        /// Flat bonuses are added before the percentage is applied, and the result is floored. For
        /// example, attack 100 with +20 flat and +15% gives floor(120 × 115 / 100) = 138. GetWait
        /// combines its values the same way.
        /// </summary>
        public int GetAttack()
        {
            int attack = weapon.nAttack + GetCustomizationAttackFlat();
            int attackPer = GetCustomizationAttackPercent();
            if (attackPer != 0)
            {
                attack = Mathf.FloorToInt(attack * (100f + attackPer) / 100f);
            }
            return attack;
        }

        public int GetSpeed()
        {
            return weapon.nChangeSpeed + GetCustomizationSpeed();
        }

        public int GetWait()
        {
            int wait = weapon.nWait + GetCustomizationWaitFlat();
            int waitPer = GetCustomizationWaitPercent();
            if (waitPer != 0)
            {
                wait = Mathf.FloorToInt(wait * (100f + waitPer) / 100f);
            }
            return wait;
        }

        /// <summary>
        /// For example, a wait of 800 displays as 1000000 / 800 = 1250.
        /// </summary>
        public int GetWaitDisplay()
        {
            return Mathf.FloorToInt(1000000f / GetWait());
        }

        public int GetCritical()
        {
            return GetCustomizationCritical();
        }

        /// <summary>
        /// The price is max(10000, weapon price) × (count + 3), divided by 1100, floored, then ×
        /// 100. For example, price 22000 with 2 customizations gives 110000 / 1100 = 100, so 10000.
        /// A SaleCustomizeCost total of 20 lowers that to 8000.
        /// </summary>
        public int GetCustomizePrice()
        {
            var specialValue = GameData.Instance.sponsorData.GetActiveTotalParam(ConstSponsorData.RewardType.SaleCustomizeCost);
            int nCustomizePrice = Mathf.FloorToInt(Math.Max(10000, weapon.nPrice) * (this.nCustomizeCount + 3) / 1100f) * 100;

            if (specialValue > 0)
            {
                nCustomizePrice = Mathf.FloorToInt(nCustomizePrice * (100 - specialValue) / 100f);
            }
            return nCustomizePrice;
        }

        /// <summary>
        /// Each limit break already taken adds 100000, so the first costs 100000 and the second
        /// 200000, before the same SaleCustomizeCost reduction.
        /// </summary>
        public int GetLimitBreakPrice()
        {
            var specialValue = GameData.Instance.sponsorData.GetActiveTotalParam(ConstSponsorData.RewardType.SaleCustomizeCost);
            int nLimitBreakPrice = (GetCustomizationLimitBreak() + 1) * 100000;
            if (specialValue > 0)
            {
                nLimitBreakPrice = Mathf.FloorToInt(nLimitBreakPrice * (100 - specialValue) / 100f);
            }
            return nLimitBreakPrice;
        }

        /// <summary>
        /// Keeps table entries whose kind is 0 or matches the weapon, that are not already fitted,
        /// and whose required customization and normal-world dungeon are satisfied. Once the weapon
        /// has a special effect, special-effect entries must require a fitted special-effect entry,
        /// so only the current chain can grow. Below the limit every match is returned; at or above
        /// it, only limit-break entries are.
        /// </summary>
        public int[] GetAvailableCustomizations()
        {
            List<int> availableList = new List<int>();
            List<int> LimitBreakList = new List<int>();
            List<int> specialEffectList = new List<int>();
            foreach (int id in anCustomizeID)
            {
                if (id > 0 && ConstData.Instance.weaponCustomizeData[id].nWeaponSpecialEffectID > 0)
                {
                    specialEffectList.Add(id);
                }
            }
            int nspecialEffectID = this.nWeaponSpecialEffectID;
            for (int i = 0; i < ConstData.Instance.weaponCustomizeData.Length; i++)
            {
                ConstWeaponCustomizeData item = ConstData.Instance.weaponCustomizeData[i];
                if(item == null) { continue; }
                if (item.nKind != 0 && item.nKind != weapon.nKind) { continue; }
                if (ValueExtension.IsContains(this.anCustomizeID, item.id)) { continue; }
                if (item.nRequireID > 0 && !ValueExtension.IsContains(this.anCustomizeID, item.nRequireID)) { continue; }
                if (item.nRequireDungeon > 0 && !GameData.Instance.GetDungeonClearFlag(WorldType.Normal).IsDungeonClear(item.nRequireDungeon)) { continue; }
                if (nspecialEffectID > 0 && item.nWeaponSpecialEffectID > 0 && !specialEffectList.Contains(item.nRequireID))
                {
                    continue;
                }
                if (item.nLimitBreak > 0)
                {
                    LimitBreakList.Add(item.id);
                }
                availableList.Add(item.id);
            }

            return nCustomizeCount < nCustomizeLimit ? availableList.ToArray() : LimitBreakList.ToArray();
        }

        /// <summary>
        /// Refuses an ID already fitted, and puts a new one into the first empty slot. It returns
        /// false when all slots are filled; nCustomizeLimit is not checked here.
        /// </summary>
        public bool AddCustomization(int customizeID)
        {
            if (ValueExtension.IsContains(this.anCustomizeID, customizeID))
            {
                return false;
            }

            for (int i = 0; i < this.anCustomizeID.Length; i++)
            {
                if (this.anCustomizeID[i] == 0)
                {
                    this.anCustomizeID[i] = customizeID;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Zeroes every slot but keeps limit-break entries, packed from slot 0 in their earlier
        /// order. For example, [4, A, 6, B], with A and B as limit-break entries, becomes [A, B, 0,
        /// 0]. It always returns true.
        /// </summary>
        public bool RemoveAllCustomization()
        {
            List<int> LimitBreakList = new List<int>();
            for (int i = 0; i < this.anCustomizeID.Length; i++)
            {
                if (ConstData.Instance.weaponCustomizeData[this.anCustomizeID[i]].nLimitBreak > 0)
                {
                    LimitBreakList.Add(this.anCustomizeID[i]);
                }
                this.anCustomizeID[i] = 0;
            }
            for(int i=0;i<LimitBreakList.Count;i++)
            {
                this.anCustomizeID[i] = LimitBreakList[i];
            }

            return true;
        }

        /// <summary>
        /// Sums one upgrade type over every positive slot; the wrappers below feed the stat and
        /// price getters.
        /// </summary>
        public int GetCustomizationValue(ConstWeaponCustomizeData.UpgradeType upgradeType)
        {
            int nValue = 0;
            foreach (int id in anCustomizeID)
            {
                if (id > 0)
                {
                    nValue += ConstData.Instance.weaponCustomizeData[id].GetUpgradeValue(upgradeType);
                }
            }
            return nValue;
        }
        public int GetCustomizationAttackFlat() { return GetCustomizationValue(ConstWeaponCustomizeData.UpgradeType.AttackFlat); }
        public int GetCustomizationAttackPercent() { return GetCustomizationValue(ConstWeaponCustomizeData.UpgradeType.AttackPercent); }
        public int GetCustomizationWaitFlat() { return GetCustomizationValue(ConstWeaponCustomizeData.UpgradeType.WaitFlat); }
        public int GetCustomizationWaitPercent() { return GetCustomizationValue(ConstWeaponCustomizeData.UpgradeType.WaitPercent); }
        public int GetCustomizationCritical() { return GetCustomizationValue(ConstWeaponCustomizeData.UpgradeType.Critical); }
        public int GetCustomizationSpeed() { return GetCustomizationValue(ConstWeaponCustomizeData.UpgradeType.Speed); }
        public int GetCustomizationLimitBreak() { return GetCustomizationValue(ConstWeaponCustomizeData.UpgradeType.LimitBreak); }
        #endregion
        #endregion
    }
    #endregion

    #region SengokuEquip
    public class SengokuEquip : EquipItemData
    {
        #region Member Variables
        public int nSengokuEquipID;
        public int nLevel;
        #endregion

        #region Functions

        #region Initializations / Destruction
        public SengokuEquip()
        {

        }
        #endregion

        #region Member Accessor
        private int __nSengokuEquipID_bak = -1;
        private ConstSengokuEquipData __sengokuEquip_bak = null;
        public ConstSengokuEquipData sengokuEquip
        {
            get
            {
                if (nSengokuEquipID != this.__nSengokuEquipID_bak)
                {
                    this.__nSengokuEquipID_bak = nSengokuEquipID;
                    this.__sengokuEquip_bak = nSengokuEquipID <= 0 ? null : ConstData.Instance.sengokuEquipData[nSengokuEquipID];
                }
                return this.__sengokuEquip_bak;
            }
            set
            {
                if (value == null)
                {
                    nSengokuEquipID = 0;
                }
                else
                {
                    nSengokuEquipID = value.id;
                }
            }
        }
        #endregion

        #region Save Functions
        protected override SavedBaseData RWInside(DataRW data, object param)
        {
            this.nSengokuEquipID = (int)data.RW_MS((uint)this.nSengokuEquipID);
            this.nLevel = (int)data.RW_MS((uint)this.nLevel);

            return this;
        }
        #endregion

        #region NetWork Functions
        /// <summary>
        /// Unlike Weapon's override, nothing here depends on the ID being positive.
        /// </summary>
        public override SavedBaseData RecieveData(SavedBaseData.NetworkData_Base _data)
        {
            NetworkData data = _data as NetworkData;
            nSengokuEquipID = data.id;
            this.nLevel = data.lv;
            return this;
        }

        public override SavedBaseData.NetworkData_Base CreateSendData()
        {
            var data = base.CreateSendData() as NetworkData;
            data.id = nSengokuEquipID;
            data.lv = nLevel;
            return data;
        }

        public void RecieveData_Mini(NetworkData_Sengoku_Mini data)
        {
            InitRecieveData_Mini();
            nSengokuEquipID = data.id;
            nLevel = data.lv;
        }

        public NetworkData_Sengoku_Mini CreateSendData_Mini()
        {
            var data = new NetworkData_Sengoku_Mini();
            data.id = nSengokuEquipID;
            data.lv = nLevel;
            return data;
        }
        #endregion

        #region Member Functions
        public override ClassType GetClassType() { return ClassType.SengokuEquip; }

        protected override bool IsStack() { return false; }

        protected override int GetIconID() { return this.sengokuEquip.nIcon; }

        protected override string GetName() { return this.sengokuEquip.name; }

        protected override string GetExplain() { return string.Empty; }
        protected override string GetDetail() { return string.Empty; }

        /// <summary>
        /// Each stat is its base value plus growth × level. For example, nChangeAttack 50 with
        /// growth 3 at level 10 gives 80; GetHP and GetSpeed follow the same form.
        /// </summary>
        public int GetAttack()
        {
            return sengokuEquip.nChangeAttack + (sengokuEquip.nAttackGrowth * nLevel);
        }

        public int GetHP()
        {
            return sengokuEquip.nChangeHP + (sengokuEquip.nHPGrowth * nLevel);
        }

        public int GetSpeed()
        {
            return sengokuEquip.nChangeSpeed + (sengokuEquip.nSpeedGrowth * nLevel);
        }

        /// <summary>
        /// Starts from a clone of the record's passive. For effects 0 to 3 it adds buff-up × level,
        /// and once nLevel reaches nMaxLevel it adds each effect's bonus as well.
        /// </summary>
        public ConstPassiveSkill GetPassiveSkill()
        {
            ConstPassiveSkill skill = new ConstPassiveSkill();
            skill.Clone(sengokuEquip.passive);

            for (int i = 0; i < 4; i++)
            {
                skill.effect[i].nParam += sengokuEquip.GetPassiveBuffUp(i) * nLevel;
                if (sengokuEquip.nMaxLevel <= nLevel)
                {
                    skill.effect[i].nParam += sengokuEquip.GetPassiveBonus(i);
                }
            }
            return skill;
        }
        #endregion

        #endregion
    }
    #endregion
    #endregion
}
