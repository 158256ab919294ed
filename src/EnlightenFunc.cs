/*
 * Static helpers for enlightening a base player with material players: they work out how far the
 * enlighten value rises, cap it, collect the passive skills the materials could pass on, and turn
 * the outcome into a reason string where string.Empty means allowed. CalcEnlightenIncrease returns
 * one material's gain. That gain is either a mentor effect, or a rarity template gain plus a level
 * bonus plus a share of the material's own value. GetNewEnlighten and GetNewEnlightenList add the
 * gain and clamp the result with GetMaxEnlighten. Passive slots come from passive[3] and
 * passive[4] of each player and are keyed 1 and 2 for the base, 1 to 2N for N materials, and 90
 * for the base's own passive on a first enlighten. Many results depend on whether
 * GameData.Instance.serverDefineData reports high enlighten as open.
 */
using System.Collections.Generic;
using UnityEngine;

public static class EnlightenFunc
{
    public static int NORMAL_ENLIGHT_COST_MAX = 4;
    public static int NORMAL_ENLIGHT_COST_STEP = 500;

    /// <summary>
    /// IsPlayerHighEnlightened_ValueVer needs a value above this border, while IsHighEnlightenExec
    /// and GetMaxEnlighten already treat a value equal to it as high. So exactly 3000 gets the high
    /// gain rules and cap but does not unlock base slot 2.
    /// </summary>
    public static int HIGH_ENLIGHT_BORDER = 3000;
    public static int HIGH_ENLIGHT_COST_STEP = 1000;

    /// <summary>
    /// Key given to the base's own nEnlightenPassive skill on a first enlighten, set apart from
    /// material keys, which start at 1.
    /// </summary>
    public static int ENLIGHTEN_PASSIVE_DEFAULT_SKILL_INDEX = 90;
    public static int ENLIGHTEN_PASSIVE_NO_SELECT_INDEX = 99;

    public static string GetDisableEnlightenReason(PlayerData basePlayer, PlayerData materialPlayer)
    {
        //ベースとマテリアルの任意の素材を継承して変化するものが複数ある場合はここで変化してくるようにする

        //開眼値が変化する場合
        if (IsAbleChangeEnlightenValue(basePlayer, materialPlayer))
        {
            return string.Empty;
        }
        // Both success checks run before the mentor check, so a mentor that raises the value still
        // gets string.Empty.
        if (IsAbleChangePassiveEnlighten(basePlayer, materialPlayer))
        {
            return string.Empty;
        }

        // These are the single-material candidates. Their count picks between the two reasons in
        // the unchanged-value branch below.
        Dictionary<int, ConstPassiveSkill> new_passive_skills = GetNewPassiveSkills(basePlayer, materialPlayer);

        //指南
        if (IsMentor(materialPlayer))
        {
            return "指南不可".Localize();
        }

        //開眼値が変わらない
        if (basePlayer.nEnlighten == GetNewEnlighten(basePlayer, materialPlayer))
        {
            //高開眼値でのマテリアルスロットが他セット全てと特性被りでかつマテリアル個数が1以上
            if (basePlayer.nEnlighten == GetMaxEnlighten(basePlayer) && 0 < new_passive_skills.Count)
            {
                // The value is already at its cap and candidates exist, yet no candidate fits any
                // base slot.
                return "同特性のみ".Localize();
            }

            //マテリアル個数が0
            if (0 == new_passive_skills.Count)
            {
                return "特性なし".Localize();
            }
        }

        // Fallback for every remaining case, e.g. the value stays the same below its cap while
        // candidates exist that no base slot accepts.
        return "開眼率不足".Localize();
    }

    public static bool IsAbleChangeEnlightenValue(PlayerData basePlayer, PlayerData materialPlayer)
    {
        // Compares against the clamped result, so a base already at GetMaxEnlighten never counts
        // as changing, however strong the material.
        return basePlayer.nEnlighten < GetNewEnlighten(basePlayer, materialPlayer);
    }

    public static bool IsAbleChangeEnlightenValueList(PlayerData basePlayer, PlayerData[] materialPlayer)
    {
        // The gains of all materials are summed before the single clamp.
        return basePlayer.nEnlighten < GetNewEnlightenList(basePlayer, materialPlayer);
    }

    public static bool IsAbleChangePassiveEnlighten(PlayerData basePlayer, PlayerData materialPlayer)
    {
        PlayerData[] material = new PlayerData[] { materialPlayer };
        return IsAbleChangePassiveEnlightenList(basePlayer, material);
    }

    public static bool IsAbleChangePassiveEnlightenList(PlayerData basePlayer, PlayerData[] materialPlayers)
    {
        //基本的にスロットが2,3でしか変化しない上に＋で開眼とパッシブが変わることは無い。
        //ので、スロットが1のパッシブで変わるかを見る
        Dictionary<int, EnlightenMaterialData> new_passive_skills = GetNewPassiveSkillsList(basePlayer, materialPlayers);

        // One candidate accepted by some base slot is enough; this includes the key-90 default
        // entry on a first enlighten.
        foreach (var new_passive_key in new_passive_skills)
        {
            string ret = GetDisableEnlightSlot2Reason(basePlayer, materialPlayers, new_passive_key.Key);
            if (ret == string.Empty)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns string.Empty if candidate index_material may replace base slot index_base (1 or 2),
    /// otherwise the text of the first rule that fails.
    /// </summary>
    public static string GetDisableEnlightSlot1Reason(PlayerData basePlayer, PlayerData[] materialPlayer, int index_base, int index_material)
    {
        Dictionary<int, ConstPassiveSkill> old_passive_skills = GetBasePassiveSkills(basePlayer);
        Dictionary<int, EnlightenMaterialData> new_passive_skills = GetNewPassiveSkillsList(basePlayer, materialPlayer);
        int base_enligten_new = GetNewEnlightenList(basePlayer, materialPlayer);

        // 30%制約スロット、高開眼値に到達していないのでスルー
        if (index_base == 2 && !IsPlayerHighEnlightened_ValueVer(base_enligten_new))
        {
            // Base slot 2 needs the new value from all materials to be above HIGH_ENLIGHT_BORDER
            // with high enlighten open. Slot 1 has no such condition.
            return "開眼率30%超で継承可能".Localize();
        }

        int old_id = 0;
        if (!old_passive_skills.ContainsKey(index_base))
        {
            return "特性なし".Localize();
        }

        int new_id = 0;
        if (!new_passive_skills.ContainsKey(index_material))
        {
            return "特性なし".Localize();
        }

        old_id = old_passive_skills[index_base].id;
        new_id = new_passive_skills[index_material].passiveData.id;

        // Material slots with id <= 0 never enter the map, so only the key-90 default entry can
        // reach this.
        if (new_id == 0)
        {
            return "特性なし".Localize();
        }

        if (old_id == new_id)
        {
            return "同特性あり".Localize();
        }

        // Checks both base slots, not just index_base, so a skill the base owns in either slot
        // cannot be inherited into the other.
        foreach (var old_passive_key in old_passive_skills)
        {
            if (old_passive_key.Value.id == new_id)
            {
                return "同特性あり".Localize();
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns string.Empty as soon as one base slot accepts the candidate. Otherwise it returns
    /// the reason from the first rejecting slot enumerated. With no base slots the loop never runs
    /// and string.Empty comes back.
    /// </summary>
    public static string GetDisableEnlightSlot2Reason(PlayerData basePlayer, PlayerData[] materialPlayer, int index_material)
    {
        Dictionary<int, ConstPassiveSkill> old_passive_skills = GetBasePassiveSkills(basePlayer);
        Dictionary<int, EnlightenMaterialData> new_passive_skills = GetNewPassiveSkillsList(basePlayer, materialPlayer);

        if (!new_passive_skills.ContainsKey(index_material))
        {
            return "特性なし".Localize();
        }

        string ret = string.Empty;
        foreach (var base_key in old_passive_skills)
        {
            string ret_each = GetDisableEnlightSlot1Reason(basePlayer, materialPlayer, base_key.Key, index_material);

            if (ret_each == string.Empty)
            {
                return string.Empty;
            } else if(ret == string.Empty)
            {
                ret = ret_each;
            }
        }

        return ret;
    }

    public static bool IsPlayerHighEnlightened(PlayerData player)
    {
	    return IsPlayerHighEnlightened_ValueVer(player.nEnlighten);
    }

    public static bool IsPlayerHighEnlightened_ValueVer(int enlighten)
    {
	    if (!GameData.Instance.serverDefineData.IsOpenHighEnlighten())
	    {
	        return false;
	    }
	    return EnlightenFunc.HIGH_ENLIGHT_BORDER < enlighten;
    }

    //今もしくはこれから取る開眼値が高開眼
    public static bool IsHighEnlightenExec(PlayerData basePlayer)
    {
        // Uses <= where IsPlayerHighEnlightened uses <, so a base sitting exactly on the border
        // already takes the high-region gain rules.
        if (!GameData.Instance.serverDefineData.IsOpenHighEnlighten())
        {
            return false;
        }
        //今が高開眼もしくはこれから高開眼領域に入る時
        return EnlightenFunc.HIGH_ENLIGHT_BORDER <= basePlayer.nEnlighten;
    }

    /// <summary>
    /// While high enlighten is closed, or while the base is below the border, the cap is the border
    /// itself, so one enlighten cannot cross it. For example, 2900 + 350 stops at 3000. Only from
    /// 3000 on does high_enlighten_max apply.
    /// </summary>
    public static int GetMaxEnlighten(PlayerData player)
    {
        //高開眼未開放期間は開眼率が高開眼領域に入るのをブロック
        if (!GameData.Instance.serverDefineData.IsOpenHighEnlighten())
        {
            return EnlightenFunc.HIGH_ENLIGHT_BORDER;
        }

        int enlighten = player.nEnlighten;
        if (enlighten < EnlightenFunc.HIGH_ENLIGHT_BORDER)
        {
            return EnlightenFunc.HIGH_ENLIGHT_BORDER;
        }

        return GameData.Instance.serverDefineData.high_enlighten_max;
    }

    public static bool IsFirstEnlighten(PlayerData player)
    {
        return player.nEnlighten == 0;
    }

    public static bool IsMentor(PlayerData materialPlayer)
    {
        // A positive total of either enlighten-increase effect makes the material a mentor. A
        // mentor's gain is only its effect, with no template, level or share.
        int total_low_enlighten_effect = ConstPassiveSkill.GetTotalEffect(materialPlayer.GetPassiveEffectList(PassiveSkillEffectID.IncreaseEnlighten));
        if (0 < total_low_enlighten_effect)
        {
            return true;
        }

        int total_high_enlighten_effect = ConstPassiveSkill.GetTotalEffect(materialPlayer.GetPassiveEffectList(PassiveSkillEffectID.IncreaseHighEnlighten));
        if (0 < total_high_enlighten_effect)
        {
            return true;
        }

        return false;
    }

    public static int GetMentorPassiveValue(PlayerData basePlayer, PlayerData materialPlayer)
    {
        if (!IsMentor(materialPlayer))
        {
            return 0;
        }

	    // A rarity mismatch makes a mentor's whole gain 0.
	    if(basePlayer.nRare!=materialPlayer.nRare)
	    {
		    return 0;
	    }

        bool isHighEnlighten = IsHighEnlightenExec(basePlayer);

	    // Picks the effect matching the base's region even when only the other effect is positive.
	    if(isHighEnlighten)
        {
            return ConstPassiveSkill.GetTotalEffect(materialPlayer.GetPassiveEffectList(PassiveSkillEffectID.IncreaseHighEnlighten));
	    }
        else
        {
            return ConstPassiveSkill.GetTotalEffect(materialPlayer.GetPassiveEffectList(PassiveSkillEffectID.IncreaseEnlighten));
        }
    }

    //開眼値を取得
    public static int CalcEnlightenIncrease(PlayerData basePlayer, PlayerData materialPlayer)
    {
        //鯖定義値
        bool isHighEnlighten = IsHighEnlightenExec(basePlayer);

        int value = 0;
        // Rarity below 3 always takes enlightenGainSame. From rarity 3 up, Same applies only when
        // the ids match, else enlightenGainDiff. Neither is added in the high region.
        ConstPlayerRarity constPlayerRarity = ConstData.Instance.playerRarity[basePlayer.nRare];

        //テンプレートからベースプレイヤーとマテリアルプレイヤーとの基礎開眼値補正値を取得
        if (IsMentor(materialPlayer))
        {
            //指南
            value += GetMentorPassiveValue(basePlayer, materialPlayer);
        }
        else
        {
            //テンプレート値
            if (!isHighEnlighten)
            {
                //指南ではなく、高開眼テーブルに進むのでは無い場合
                if (basePlayer.nRare < 3)
                {
                    //SR以下
                    value += constPlayerRarity.enlightenGainSame;
                }
                else if (basePlayer.id == materialPlayer.id)
                {
                    //指南ではなく、同タイプ
                    value += constPlayerRarity.enlightenGainSame;
                }
                else
                {
                    //指南ではなく、別タイプ
                    value += constPlayerRarity.enlightenGainDiff;
                }
            }

            //開眼素材追加補正
            if (!isHighEnlighten)
            {
                //Lv100以上
                if (materialPlayer.nLevel >= 100)
                {
                    // Level bonus, applied only below the high region. From level 100 it is 350.
                    // From 80 to 99 it is 150 + (level−79)×10, e.g. 85 → 210. From 60 to 79 it is
                    // 50 + ceil((level−59)/2)×10, e.g. 65 → 80. From 40 to 59 it is
                    // ceil((level−39)/4)×10, e.g. 45 → 20. Below 40 there is none.
                    value += 350;
                }
                else if (materialPlayer.nLevel >= 80)
                {
                    //Lv80~99
                    value += (150 + (Mathf.CeilToInt((materialPlayer.nLevel - 80) + 1) * 10));
                }
                else if (materialPlayer.nLevel >= 60)
                {
                    //Lv60-79
                    value += 50 + (Mathf.CeilToInt(((materialPlayer.nLevel - 60) + 1) / 2.0f) * 10);
                }
                else if (materialPlayer.nLevel >= 40)
                {
                    //Lv40-59
                    value += (Mathf.CeilToInt(((materialPlayer.nLevel - 40) + 1) / 4.0f) * 10);
                }
            }

            //高開眼
            if (GameData.Instance.serverDefineData.IsOpenHighEnlighten())
            {
                //ランク2（SR）以下の時
                int RatioWithLowRank = 1;
                // Divisor is 5 for rarity 3, 25 for rarity 2 or lower, and 1 otherwise. This share
                // is added whenever high enlighten is open, inside or outside the high region.
                if (basePlayer.nRare == 3)
                {
                    RatioWithLowRank = 5;
                }
                else if (basePlayer.nRare <= 2)
                {
                    RatioWithLowRank = 25;
                }

                if (basePlayer.id == materialPlayer.id)
                {
                    // Integer math. With material value 1000 at base rarity 3, the same id gives
                    // 1000/2/5 = 100, while a different id gives 1000/20/5 = 10.
                    value += Mathf.Max(0, materialPlayer.nEnlighten / 2) / RatioWithLowRank;
                }
                else
                {
                    value += Mathf.Max(0, materialPlayer.nEnlighten / 20) / RatioWithLowRank;
                }
            }
        }

        //10単位で切り下げ
        value = (int)Mathf.Floor((float)value / 10) * 10;

        return value;
    }

    public static int GetNewEnlighten(PlayerData basePlayer, PlayerData materialPlayer)
    {
        int ret = basePlayer.nEnlighten;
        int maxEnlighten = GetMaxEnlighten(basePlayer);
        ret += CalcEnlightenIncrease(basePlayer, materialPlayer);
        // If the base is already above its cap (e.g. over 3000 while high enlighten is closed),
        // the result is the cap, which is below the current value.
        return (maxEnlighten < ret) ? maxEnlighten : ret;
    }

    public static int GetNewEnlightenList(PlayerData basePlayer, PlayerData[] materialPlayers)
    {
        int ret = basePlayer.nEnlighten;
        int maxEnlighten = GetMaxEnlighten(basePlayer);
        foreach(var material in materialPlayers)
        {
            // Each gain is computed against the unchanged base, so materials don't affect one
            // another's gain.
            ret += CalcEnlightenIncrease(basePlayer, material);
        }
        return (maxEnlighten < ret) ? maxEnlighten : ret;
    }

    public static Dictionary<int, ConstPassiveSkill> GetBasePassiveSkills(PlayerData basePlayer)
    {
        Dictionary<int, ConstPassiveSkill> ret = new Dictionary<int, ConstPassiveSkill>();
        // A passive array of length 4 or less yields fewer base slots.
        for (int i = 0; i < 2; i++)// 指南要員を除いたスロット
        {
            //増加先データサーバーの配列順序がマテリアルと違うので
            int new_array_id = i + 3;

            if (basePlayer.passive.Length <= new_array_id)
            {
                continue;
            }

            ret.Add(i + 1, basePlayer.passive[new_array_id]);
        }

        return ret;
    }

    public static Dictionary<int, ConstPassiveSkill> GetNewPassiveSkills(PlayerData basePlayer, PlayerData materialPlayer)
    {
        Dictionary<int, ConstPassiveSkill> ret = new Dictionary<int, ConstPassiveSkill>();
        if (IsFirstEnlighten(basePlayer))
        {
            ret.Add(ENLIGHTEN_PASSIVE_DEFAULT_SKILL_INDEX, ConstData.Instance.passiveSkill[basePlayer.nEnlightenPassive]);
        }

        //同パッシブが無いか確認
        for (int i = 0; i < 2; i++)// 指南要員を除いたスロット
        {
            //増加先データサーバーの配列順序がマテリアルと違うので
            int new_array_id = i + 3;

            if (materialPlayer.passive.Length <= new_array_id)
            {
                continue;
            }

            if(materialPlayer.passive[new_array_id].id <= 0)
            {
                continue;
            }

            bool new_passive_flg = false;
            // Skips an id already collected, including the default passive, so each id appears at
            // most once.
            foreach (var key in ret)
            {
                if (key.Value.id == materialPlayer.passive[new_array_id].id)
                {
                    new_passive_flg = true;
                    break;
                }
            }

            if (new_passive_flg)
            {
                continue;
            }

            ret.Add(i + 1, materialPlayer.passive[new_array_id]);
        }

        return ret;
    }
    
    public static Dictionary<int, EnlightenMaterialData> GetNewPassiveSkillsList(PlayerData basePlayer, PlayerData[] materialPlayers)
    {
        Dictionary<int, EnlightenMaterialData> ret = new Dictionary<int, EnlightenMaterialData>();
        if (IsFirstEnlighten(basePlayer))
        {
            // Index 0 is passed here, while material entries pass their array index of 3 or 4.
            // This entry also carries the base player, not a material.
            var addNewEoukimaterilaData = new EnlightenMaterialData(basePlayer, ConstData.Instance.passiveSkill[basePlayer.nEnlightenPassive], 0);

            ret.Add(ENLIGHTEN_PASSIVE_DEFAULT_SKILL_INDEX, addNewEoukimaterilaData);
        }

        for (int i = 0; i < materialPlayers.Length; i++)
        {
            PlayerData materialPlayer = materialPlayers[i];

            for (int j = 0; j < 2; j++)// 指南要員を除いたスロット
            {
                //増加先データサーバーの配列順序がマテリアルと違うので
                int new_array_id = j + 3;

                if (materialPlayer.passive.Length <= new_array_id)
                {
                    continue;
                }

                if (materialPlayer.passive[new_array_id].id <= 0)
                {
                    continue;
                }

                bool new_passive_flg = false;
                foreach (var key in ret)
                {
                    // A duplicate counts only if both the id and the owner's uniqueID match, so
                    // one skill on two different materials gives two candidates.
                    if (key.Value.passiveData.id == materialPlayer.passive[new_array_id].id &&
                        key.Value.playerData.uniqueID == materialPlayer.uniqueID )
                    {
                        new_passive_flg = true;
                        break;
                    }
                }

                if (new_passive_flg)
                {
                    continue;
                }

                var addNewEoukimaterilaData = new EnlightenMaterialData(materialPlayer, materialPlayer.passive[new_array_id], new_array_id);

                // Material 0 gives keys 1 and 2, material 1 gives 3 and 4, and so on, so each key
                // maps back to one material slot.
                ret.Add(i * 2 + j + 1, addNewEoukimaterilaData);
            }
        }

        return ret;
    }

}
