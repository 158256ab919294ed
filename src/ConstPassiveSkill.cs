/*
 * Holds one passive skill's constant data: up to four effect slots, each an ID and a parameter
 * with an optional per-slot battle condition, plus one condition for the whole skill. RW reads or
 * writes every field in one fixed order into the arrays the constructor allocates. In battle,
 * callers test IsHitCondition and then enumerate GetEffectList, whose boxed Effect values feed the
 * static aggregators such as GetMaxEffect, GetTotalEffectRate and GetTotalPercent. Rarity indexes
 * the succession tables that give the chance, unlock level and cost for passing a skill from one
 * player to another.
 */
using UnityEngine;
using System.Collections;


//パッシブスコアリング
public class ConstPassiveSkill:ConstBaseData
{
	public string name{
		get; set;
	}
	public string explain{
		get; set;
	}
	public int rarity{
		get; set;
	}
	/// <summary>
	/// When GetReleasedList is called with checkPassiveFlag set, any nonzero value here excludes
	/// the skill from its result.
	/// </summary>
	public uint flag{
		get; set;
	}
	public Effect[] effect{
		get; set;
	}

	public string rubi{
		get; set;
	}

    /// <summary>
    /// Fixed slot count: the constructor, Clone, RW and every effect loop use exactly this many
    /// entries.
    /// </summary>
    public const int NUM_EFFECT = 4;

	/// <summary>
	/// One effect slot; nID 0 or below marks the slot empty, and nParam is the effect's value (a
	/// plain amount or a percentage, depending on which aggregator reads it).
	/// </summary>
	public struct Effect
	{
		public int nID;
		public int nParam;

		public Effect(int id = 0, int param = 0)
		{
			nID = id;
			nParam = param;
		}

        public bool isValid() { return nID > 0; }
    };

	/// <summary>
	/// A reference into ConstData.Instance.battleCondition; nID 0 or below means no condition.
	/// </summary>
	public struct Condition
	{
		public int nID;
        public ConstBattleCondition condition
        {
            // The table lookup happens on every read, and an unset ID yields null rather than
            // indexing the table.
            get { return (nID > 0) ? ConstData.Instance.battleCondition[nID] : null; }
        }
    };
	/// <summary>
	/// Skill-wide activation condition, tested by IsHitCondition.
	/// </summary>
	public Condition condition;
    /// <summary>
    /// Per-slot condition, matched to effect by index and tested only in the battle overload of
    /// GetEffectList.
    /// </summary>
    public Condition[] effectCondition;
	
	/// <summary>
	/// Allocates both arrays at NUM_EFFECT length because RW writes into them by index instead of
	/// creating them.
	/// </summary>
	public ConstPassiveSkill(){
		name 		= string.Empty;
		explain 	= string.Empty;
		condition   = new Condition();
		condition.nID	= 0;

        effect = new Effect[NUM_EFFECT];
        effectCondition = new Condition[NUM_EFFECT];
        for(int i = 0; i < effectCondition.Length; i++)
        {
            effectCondition[i].nID = 0;
        }

        rubi=string.Empty;
	}

	/// <summary>
	/// クローンメソッド 
	/// </summary>
	/// <param name="passive">Passive.</param>
	public void Clone(ConstPassiveSkill passive)
	{
		// A null source leaves this instance unchanged; otherwise new arrays are built, so later
		// edits to either object do not reach the other.
		if (passive != null)
		{
			name   = passive.name;
			explain = passive.explain;
			rarity = passive.rarity;
			flag = passive.flag;
			condition   = new Condition();
			condition.nID	= passive.condition.nID;

			//エフェクト初期化
			effect = new Effect[NUM_EFFECT];
			// Copies slot by slot, so the source must also hold at least NUM_EFFECT entries.
			for(int nEffIndex = 0; nEffIndex < NUM_EFFECT; nEffIndex++)
			{
				effect[nEffIndex].nID	= passive.effect[nEffIndex].nID;
				effect[nEffIndex].nParam = passive.effect[nEffIndex].nParam;
			}

            rubi = passive.rubi;

            // The per-slot conditions are rebuilt the same way as the effects.
            effectCondition = new Condition[NUM_EFFECT];
            for(int nEffIndex = 0; nEffIndex < effectCondition.Length; nEffIndex++)
            {
                effectCondition[nEffIndex].nID = passive.effectCondition[nEffIndex].nID;
            }
		}
	}

	/// <summary>
	/// 読み書き処理
	/// </summary>
	/// <param name="data">データ</param>
	protected override bool RW(DataRW data)
	{
        //ID
        id = data.RW_MSU(id);

        //名前
        name = data.RW(name);
        //説明
        explain = data.RW(explain);
        //レア
        rarity = data.RW_MS(rarity);

        // The same method both reads and writes, so the field order here (id, name, explain,
        // rarity, flag, skill condition, four ID/param pairs, rubi, four slot conditions) must
        // match the stored data exactly; inserting or moving a field shifts everything after it.
        flag = data.RW_MS(flag);

        //条件共通ID
        condition.nID = data.RW_MSU(condition.nID);
        //効力
        for(int nEffIndex = 0; nEffIndex < NUM_EFFECT; nEffIndex++)
        {
			//効力ID
			effect[nEffIndex].nID = data.RW_MSU(effect[nEffIndex].nID);
			//引数
			effect[nEffIndex].nParam = data.RW_MS(effect[nEffIndex].nParam);
        }

        //よみがな
        rubi = data.RW(rubi);

        // 効果ごとの発動条件
        for (int nEffIndex = 0; nEffIndex < NUM_EFFECT; nEffIndex++)
        {
            //条件ID
            effectCondition[nEffIndex].nID = data.RW_MSU(effectCondition[nEffIndex].nID);
        }

		return true;
	}

    /// <summary>
    /// Checks only the skill-wide condition; per-slot conditions are handled by the battle overload
    /// of GetEffectList.
    /// </summary>
    public bool IsHitCondition(BattlePlayerData[] playerData, BattleEnemyData[] enemyData, BattleActorData selfData, BattleActorData parentData, BattleActorData targetActor, int randVal = -1)
    {
        if (condition.nID <= 0)
        {
            return true;
        }
        // randVal is passed on as given; -1 is the default.
        return condition.condition.isConditionTrue(playerData, enemyData, selfData, parentData, targetActor, randVal);
    }

    /// <summary>
    /// PassiveSkillが特定の効果を持っているのかどうかのチェック
    /// </summary>
    public bool IsContainEffect(PassiveSkillEffectID id)
    {
        // Empty slots are skipped, so an ID of 0 never matches.
        for(int i = 0; i < NUM_EFFECT; i++)
        {
            if (this.effect[i].isValid() && this.effect[i].nID == (int)id)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// PassiveSkillの効果を全部回すための処理
    /// 通常のforeachで回せます
    /// </summary>
    public IEnumerable GetEffectList(PassiveSkillEffectID id = PassiveSkillEffectID.None)
    {
        // Yields boxed Effect values through the non-generic IEnumerable, so callers write foreach
        // (Effect e in ...); None selects every valid slot.
        for(int i = 0; i < NUM_EFFECT; i++)
        {
            if (this.effect[i].isValid())
            {
                if (id == PassiveSkillEffectID.None || this.effect[i].nID == (int)id)
                {
                    yield return this.effect[i];
                }
            }
        }
    }

    /// <summary>
    /// PassiveSkillの効果を全部回すための処理
    /// 通常のforeachで回せます
    /// コストの低いランダム関係は固定化するため、条件を絞る
    /// </summary>
    public IEnumerable GetEffectList(BattlePlayerData[] playerData, BattleEnemyData[] enemyData, BattleActorData selfData, BattleActorData parentData, BattleActorData targetActor, PassiveSkillEffectID id = PassiveSkillEffectID.None, int conditionRand = -1)
    {
        // Any roll outside 0..99 (including the default -1) is replaced, and one roll is shared by
        // all four slot conditions. Because this is an iterator, the roll happens when enumeration
        // starts, and each new enumeration rolls again.
        if (conditionRand < 0 || conditionRand > 99)
        {
            // Effects listed by IsConstDisplayEffect get 0, which the slot condition treats as a
            // guaranteed success, so their result does not vary between calls.
            conditionRand = (IsConstDisplayEffect(id)) ? 0 : GameMath.btlRandNoLog(100);

        }
        // Slot order is kept: for slots 0 and 2 both passing, slot 0 is yielded first.
        for (int i = 0; i < NUM_EFFECT; i++)
        {
            if (this.effect[i].isValid())
            {
                if (id == PassiveSkillEffectID.None || this.effect[i].nID == (int)id)
                {
                    //効果ごとの発動条件
                    if (this.effectCondition[i].nID > 0)
                    {
                        // Slots whose condition fails are left out silently; the caller cannot
                        // tell them apart from slots that did not match id.
                        if (this.effectCondition[i].condition.isConditionTrue(playerData, enemyData, selfData, parentData, targetActor, conditionRand))    //0は成功を保証
                        {
                            yield return this.effect[i];
                        }
                    }
                    else
                    {
                        // A slot without its own condition is always yielded once it matches id.
                        yield return this.effect[i];
                    }
                }
            }
        }
    }


    /// <summary>
    /// クライアント側で対応してない効果は返却しない
    /// </summary>
    /// <returns></returns>
    public bool isClientOK()
    {
        // Empty slots are ignored; the skill is rejected as soon as one valid slot has an ID of
        // 0x7f or more.
        for (int i = 0; i < NUM_EFFECT; i++)
        {
            if (!this.effect[i].isValid())
                continue;

            if (this.effect[i].nID >= 0x7f)
                return false;
        }

        return true;
    }

    /// <summary>
    /// PassiveSkillの成功確率のテーブル
    /// </summary>
    public static readonly int[] successionChanceTable = { 0, 90, 70, 50, 30, 3 };

    /// <summary>
    /// PassiveSkillの解放条件のテーブル
    /// </summary>
    public static readonly int[] openLevelTable = { 0, 1, 5, 10, 20, 30 };

    /// <summary>
    /// 成功確率取得
    /// </summary>
    /// <returns>成功確率テーブルの中味を返却</returns>
    public int GetSuccessionChance()
    {
        // rarity must be 0..5 to index the table; for example rarity 2 gives 70.
        return successionChanceTable[rarity];
    }

    /// <summary>
    /// 解放条件取得
    /// </summary>
    /// <returns>解放条件テーブルの中味を返却</returns>
    public int GetOpenLevel()
    {
        // Same index rule; rarity 2 gives 5, and CalculateSuccessionChance subtracts this from the
        // material player's level.
        return openLevelTable[rarity];
    }

    /// <summary>
    /// 継承費を計算
    /// </summary>
    /// <returns>rarityの二乗×1000 1,4,9,16,25,36</returns>
    public int GetSuccessionCost()
    {
        // For example, rarity 4 gives 4² × 1000 = 16000, and rarity 0 costs nothing.
        return ((int)Mathf.Pow(rarity, 2)) * 1000;
    }

    /// <summary>
    /// IEnumerableからEffectをチェック
    /// もっとも効力の高い値を返却。ない場合は０。一緒の値が投げられたら若い方を返却する
    /// </summary>
    /// <param name="enumerable">効力のリスト</param>
    /// <param name="nDefault">Effectがなかった場合に返す数値</param>
    public static int GetMaxEffect(System.Collections.IEnumerable enumerable, int nDefault = 0)
    {
        // Starts at nDefault, so the default wins if every parameter is lower; params 10, 30, 20
        // give 30.
        int nMaxEffect = nDefault;
        // The enumerable must yield boxed Effect values; any other element type fails the cast.
        foreach (Effect eff in enumerable)
        {
            //代入
            if (nMaxEffect < eff.nParam)
            {
                nMaxEffect = eff.nParam;
            }
        }

        return nMaxEffect;
    }

    /// <summary>
    /// IEnumerableからEffectをチェック
    /// リストに有効な値があるかどうか
    /// </summary>
    /// <param name="enumerable">効力のリスト</param>
    public static bool IsExistEffect(System.Collections.IEnumerable enumerable)
    {
        // True as soon as one element has nID > 0.
        foreach (Effect eff in enumerable)
        {
            if (eff.isValid())
                return true;
        }

        return false;
    }

    /// <summary>
    /// 効果値を足していって効果値の合計を取得する
    /// 割合はだめ、数値だめ
    /// </summary>
    /// <param name="enumerable">効力のリスト</param>
    public static int GetTotalEffect(System.Collections.IEnumerable enumerable)
    {
        int nTotal = 0;

        // A plain sum of parameters: 10 and 20 give 30, and an empty list gives 0.
        foreach (Effect eff in enumerable)
        {
            nTotal += eff.nParam;
        }

        return nTotal;
    }

    /// <summary>
    /// 効果の割合を足していって効果値の合計を取得する
    /// 主に%、上記の逆
    /// </summary>
    /// <param name="enumerable">効力のリスト</param>
    public static float GetTotalEffectRate(System.Collections.IEnumerable enumerable, bool isAdd = true)
    {
        // Starts at 1 (100%), so an empty list leaves the multiplier unchanged.
        float nTotal = 1;

        foreach (Effect eff in enumerable)
        {
            // Turns a percentage parameter into a fraction: 20 becomes 0.2.
            float addValue = (eff.nParam * 0.01f);

            if (isAdd)
            {
                nTotal += addValue;
            }
            else
            {
                // Compounding mode: 20 and 40 give 1.2 × 1.4 = 1.68, while additive mode gives 1 +
                // 0.2 + 0.4 = 1.6.
                nTotal *= (1 + addValue);
            }
        }

        // A large negative total such as -150 (1 - 1.5 = -0.5) is clamped to 0.
        if (nTotal < 0) { nTotal = 0; }

        return nTotal;
    }

    /// <summary>
    /// 反比例で合計する
    /// ダメージカットに使用する
    /// (1-(1-0.20)*(1-0.40))
    /// </summary>
    /// <param name="enumerable">効力のリスト</param>
    public static float GetTotalPercent(System.Collections.IEnumerable enumerable)
    {
        // Holds the fraction that gets through, starting at all of it.
        float nTotal = 1;

        foreach (Effect eff in enumerable)
        {
            // Each effect lets through (100 - nParam)%; 20 becomes 0.8.
            var temp = 1 - ((float)eff.nParam * 0.01f);
            nTotal *= temp;
        }

        // Returns the combined cut: 20 and 40 give 1 - 0.8 × 0.6 = 0.52, and an empty list gives
        // 0.
        return 1 - nTotal;
    }

    /// <summary>
    /// パッシブスキルの引き継ぎ成功確率計算
    /// </summary>
    /// <param name="basePlayer">引き継ぎ受け取り側</param>
    /// <param name="materialPlayer">引き継ぎ素材側</param>
    /// <param name="nPassiveIndex">引き継ぐパッシブスキル</param>
    /// <returns>成功確率 0~100</returns>
    public static int CalculateSuccessionChance(PlayerData basePlayer, PlayerData materialPlayer, int nPassiveIndex)
    {
        // A null player or a negative index gives a 0% chance.
        if (basePlayer != null && materialPlayer != null && nPassiveIndex >= 0)
        {
            // The chance depends only on the material player's skill and level; basePlayer is only
            // checked for null.
            ConstPassiveSkill passive = materialPlayer.passive[nPassiveIndex];

			//各レアリティに設定された確立
            int nBaseSuccess = passive.GetSuccessionChance();
			//氏から遺伝するドーピングされた確立
			int nDopingSuccess = Mathf.Max(0, materialPlayer.nLevel - passive.GetOpenLevel());
			//計算
			int nSuccessRate = nBaseSuccess + nDopingSuccess;
			//UI表示が100をえらいこっちゃになるので、100上限につけておく
			nSuccessRate = Mathf.Min(nSuccessRate , 100);
			// Example: rarity 3 at level 25 gives 50 + (25 - 10) = 65; rarity 1 at level 40 gives
			// 90 + 39 = 129, capped to 100.
			return nSuccessRate;
        }
        else
        {
            return 0;
        }
    }

    // パッシブスキルを持っている女キャラの候補リスト取得
    public static ConstPassiveSkill[] GetReleasedList(bool checkPassiveFlag = false)
    {
        // Collects distinct passive skills, in the order they first appear, across the four
        // passive slots of every released player.
        System.Collections.Generic.List<ConstPassiveSkill> pList = new System.Collections.Generic.List<ConstPassiveSkill>();
        foreach (ConstPlayerData player in ConstPlayerData.GetReleasedList(false))
        {
            // Four passive slots are read from each player's nPassive array.
            for (int nPassiveIndex = 0; nPassiveIndex < 4; ++nPassiveIndex)
            {
                // パッシブスキル取得
                ConstPassiveSkill passive = ConstData.Instance.passiveSkill[player.nPassive[nPassiveIndex]];

                // パッシブスキルがからなら飛ばす
                if (passive == null || !passive.isValid())
                {
                    continue;
                }
                // With checkPassiveFlag set, any nonzero flag excludes the skill.
                if (checkPassiveFlag)
                {
                    // そもそもパッシブスキルが引き継げないのなら飛ばす
                    if (passive.flag > 0)
                    {
                        continue;
                    }
                }

                // リストに存在しないものならリストに入れる
                if (!pList.Contains(passive))
                {
                    // Contains stops a skill shared by several players from appearing twice.
                    pList.Add(passive);
                }
            }
        }
        return pList.ToArray();
    }

    /// <summary>
    /// コストの低いランダム関係の固定化する向上やつの確認する
    /// </summary>
    public static bool IsConstDisplayEffect(PassiveSkillEffectID id)
    {
        // GetEffectList gives these IDs a roll of 0 when no valid roll is passed in.
        return (id == PassiveSkillEffectID.IncreaseSpeed ||
            id == PassiveSkillEffectID.IncreaseSpeedAll ||
            id == PassiveSkillEffectID.IncreaseAttack ||
            id == PassiveSkillEffectID.ChangeSpriteColor ||
			id == PassiveSkillEffectID.IncreaseHP);
    }
}
