/*
 * Holds one enemy's chosen action: an action ID resolved lazily to a skill definition, the target
 * cell, the cells the skill covers with per-cell damage rates, and an optional shuffled order for
 * user-targeted special skills. SetAction fills these from an algorithm entry, building the
 * position lists through CreatePosList. RWInside saves or restores the same fields, and Reset
 * clears them. The query methods return 0 or false when the skill is missing or invalid.
 */
using System;

/// <summary>
/// 敵行動
/// </summary>
public class BattleEnemyAction : SavedBaseData, ICloneable
{

#region プロパティ定義

	// 行動ID
	int _actionID;
	public int actionID
	{
		set { _actionID = value; }
		get { return _actionID; }
	}

	/// <summary>
	/// スキル情報を取得する。
	/// </summary>
	int __actionID_bak;
	ConstEnemySkill __skill_bak;
	public ConstEnemySkill skill{
		get{
			// Caches the definition per ID. The cache key starts at 0 and Reset sets actionID to
			// 0, so an empty action yields null without touching the skill table.
			if(_actionID != __actionID_bak){
				__actionID_bak = _actionID;
				__skill_bak = _actionID <= 0 ? null : ConstData.Instance.enemySkillData[_actionID];
			}
			return __skill_bak;
		}
	}

	// ポジション
	public PlayerPosID pos;
	public PlayerPosID[] posList;

#endregion


#region メソッド定義

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public BattleEnemyAction()
	{
		Reset();
	}

	/// <summary>
	/// データ読み書き
	/// </summary>
	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		// Reads or writes the fields in this fixed order and at these widths, which together
		// define the saved layout.
		actionID = (int)data.RW((uint)actionID);
		pos = (PlayerPosID)data.RW((byte)pos);
		posList = data.RW_S<PlayerPosID>(posList);
		this.userPosList = data.RWArray_MS2(this.userPosList);
		rateList = data.RWArray2(rateList);
		return this;
	}

	/// <summary>
	/// アルゴリズムから設定
	/// </summary>
	public bool SetAction(BattleEnemyData selfData, EnemyAlgoOne algo)
	{
		actionID = algo.actionID;
		if(skill == null){
			return false;
		}
		// Without a valid target, pos and the lists keep whatever they held before this call.
		if(skill.target != null && skill.target.isValid()){
			pos = new PlayerPosID(algo.GetAttackColumn(selfData.fHorizon), algo.GetAttackLine());
			CreatePosList(pos, algo.condition, selfData);
		}
		return this.skill.isDispPos();
	}

	/// <summary>
	/// 有効確認
	/// </summary>
	public override bool isValid()
	{
		return (skill != null) && skill.isValid();
	}

	/// <summary>
	/// リセット
	/// </summary>
	public void Reset()
	{
		actionID = 0;
		pos.Invalid();

		posList = null;
		userPosList = null;
		rateList = null;
	}

	/// <summary>
	/// 使用者を対象とする特殊スキルの対象数の合計を取得する。
	/// </summary>
	/// <returns></returns>
	public int getAttackUserCount()
	{
		int users = 0;

		if(skill == null || !skill.isValid()){
			return users;
		}
		if(!skill.hasSpecialSkill){
			return users;
		}

		// Adds the targetNum of every special skill aimed at the user, skipping IDs of 0 or below
		// and missing entries. Two such skills with 1 and 2 targets give 3.
		foreach(int id in skill.specialSkillID){
			if(id <= 0){
				continue;
			}
			if(ConstData.Instance.enemySpecialSkill[id] == null){
				continue;
			}

			if(ConstData.Instance.enemySpecialSkill[id].target != ConstEnemySpecialSkill.Target.User){
				continue;
			}
			users += ConstData.Instance.enemySpecialSkill[id].targetNum;
		}

		return users;
	}

	/// <summary>
	/// 攻撃によってスキルの使用者のスキル数を減らす数を取得する
	/// </summary>
	/// <returns></returns>
	public int getAttackUserDecreaseCount()
	{
		if(skill == null || !skill.isValid()){
			return 0;
		}
		if(!skill.hasSpecialSkill){
			return 0;
		}

		// Each UserAttack effect gets its own roll against param2, and the first one that passes
		// returns its param1. If none passes, the result is 0.
		for(int skillIndex = 0;skillIndex < skill.specialEffectsSpecial.Length;++skillIndex){
			for(int effectIndex = 0;effectIndex < skill.specialEffectsSpecial[skillIndex].Length;++effectIndex){
				// 使用者攻撃の効果かを判定する
				if(skill.specialEffectsSpecial[skillIndex][effectIndex].effect != SpecialEffectType.UserAttack){
					continue;
				}

				// 確率を取得し、確率判定
				int param = skill.specialEffectsSpecial[skillIndex][effectIndex].param2;
				if(GameMath.btlRand(100) > param){
					continue;
				}	

				return skill.specialEffectsSpecial[skillIndex][effectIndex].param1;
			}
		}

		return 0;
	}

	/// <summary>
	/// 魔法か
	/// </summary>
	/// <returns></returns>
	public bool isMagic()
	{
		if(skill == null || !skill.isValid()){
			return false;
		}
		return skill.actionType.isMagicAttack();
	}

	/// <summary>
	/// 物理か
	/// </summary>
	/// <returns></returns>
	public bool isPhysical()
	{
		if(skill == null || !skill.isValid()){
			return false;
		}
		return skill.actionType.isAttack() && !this.isMagic();
	}

	/// <summary>
	/// 効果範囲リスト作成
	/// </summary>
	void CreatePosList(PlayerPosID posBase, ConstBattleCondition condition = null, BattleEnemyData selfData = null)
	{
		// Cleared first so that an invalid skill leaves all three lists null rather than stale.
		posList = null;
		userPosList = null;
		rateList = null;

		if(isValid()){
			posList = skill.target.GetPosList(posBase, out rateList, condition, selfData);

			// 使用者数が設定されてる場合攻撃の順番を決める。
			int users = getAttackUserCount();
			if(users > 0){
				this.userPosList = new int[posList.Length];
				// 位置の数だけ値を補充する。
				for(int i = 0;i < posList.Length;++i){
					this.userPosList[i] = i;
				}
				// そして混ぜる。
				for(int i = 0;i < posList.Length;++i){
					int work = this.userPosList[i];
					int target = GameMath.rand(posList.Length);
					this.userPosList[i] = this.userPosList[target];
					this.userPosList[target] = work;
				}
			}
		}
	}

	/// 効果位置リスト取得
	public PlayerPosID[] GetPosList()
	{
		return posList;
	}

	public int[] userPosList;
	/// <summary>
	/// 使用者位置リストを取得する
	/// </summary>
	/// <returns></returns>
	public int[] GetUserPosList()
	{
		return userPosList;
	}

	// ダメージ処理用データ
	public float[] rateList;
	/// <summary>
	/// ダメージレート取得（特定部分へのダメージ用）
	/// </summary>
	public float[] GetRateList()
	{
		return rateList;
	}

#endregion

	public object Clone()
	{
		// This is a shallow copy: the posList, userPosList and rateList arrays are shared with the
		// clone, not duplicated.
		return this.MemberwiseClone();
	}
}
