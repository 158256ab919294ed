/*
 * Holds one assault-event order read from constant data and decides whether its condition is met.
 * RW moves the fields through DataRW in a fixed order. isClear and getRequired both switch on
 * nCondition and compare against or report thresholds taken from nParamA, nParamB and nParamC.
 * getCurrent measures the matching value from the last battle when isBattle is true, or from the
 * formation selected before battle when it is false, reading the GameData, GameWorkData and
 * BattleData singletons.
 */
using UnityEngine;

public class ConstAssaultOrder : ConstBaseData
{
	public string	name;			// 依頼名
	public int		nDropNum;		// ドロップしたアイテムの数;
	public int		nCondition;		// 条件タイプ
	public int		nParamA;		// パラメータ
	public int		nParamB;		// パラメータ
	public int		nParamC;		// パラメータ

	public ConstAssaultOrder(){}

	/// <summary>
	/// The field order is the serialized layout: id, name, nDropNum, nCondition, then the three
	/// parameters. Reordering these lines would misread existing data. The method returns true in
	/// every case.
	/// </summary>
	protected override bool RW (DataRW data)
	{
		id				= data.RW_MSU( id );
		name			= data.RW( name );
		nDropNum		= data.RW_MSU( nDropNum );
		nCondition		= data.RW_MSU( nCondition );
		nParamA			= data.RW_MSU( nParamA );
		nParamB			= data.RW_MSU( nParamB );
		nParamC			= data.RW_MSU( nParamC );

		return true;
	}

	/// <summary>
	/// Compares getCurrent with the parameters for each condition. Conditions 1–3 need a count
	/// within [nParamB, nParamC], so B=2 and C=5 with 3 matching members passes. Conditions 4–6 and
	/// 10 need at least nParamA, and 9 needs at most nParamA. Conditions 7 and 8 need more than
	/// nParamA, so with nParamA 0 the flag value 1 passes. Condition 11 needs the range flag to be
	/// 1. Condition 0 and any unlisted value count as cleared.
	/// </summary>
	public bool isClear(bool isBattle = true){
		switch(nCondition) {
		case 0:
			return true;
		case 1:
		case 2:
		case 3:
			return getCurrent(isBattle) >= nParamB && getCurrent(isBattle) <= nParamC;
		case 4:
		case 5:
		case 6:
		case 10:
			return getCurrent(isBattle) >= nParamA;
		case 7:
		case 8:
			return getCurrent(isBattle) > nParamA;
		case 9:
			return getCurrent(isBattle) <= nParamA;
		case 11:
			return getCurrent(isBattle) == 1;
		}
		return true;
	}

	/// <summary>
	/// Returns the target shown next to getCurrent. It is nParamB, the lower bound, for 1–3;
	/// nParamA for 4–6, 9 and 10; and 1 for the flag conditions 7, 8 and 11. Condition 0 or an
	/// unknown value gives 0.
	/// </summary>
	public int getRequired(){
		int required = 0;
		switch(nCondition) {
		case 0:
			break;
		case 1:
		case 2:
		case 3:
			required = nParamB;
			break;
		case 4:
		case 5:
		case 6:
		case 9:
		case 10:
			required = nParamA;
			break;
		case 7:
		case 8:
		case 11:
			required = 1;
			break;
		}
		return required;
	}

	/// <summary>
	/// Returns a count, or a 0/1 flag, for each condition; anything it cannot read leaves the
	/// result at 0.
	/// </summary>
	public int getCurrent(bool isBattle = true) {
		int current = 0;
		switch(nCondition){
		case 0:	
			break;
		case 1:
			// 特定の武将を出陣させる
			if(isBattle && GameData.Instance.battleResultData == null ) break;
			int nGropIndex = isBattle ? GameData.Instance.battleResultData.nGroupIndex : 0;
			// Outside battle the selected formation is used, and indexes under 40 are shifted up
			// by 40, so selection 3 reads formationData[43].
			if(!isBattle){
				nGropIndex = GameWorkData.Instance.dataAssaultEvent.selectFormation;
				if(nGropIndex < 40){
					nGropIndex += 40;
				}
			}
			// Counts members whose job matches nParamA under ConstJobData.IsSameType, over the
			// list built from the formation together with friendPlayerData.
			foreach(PlayerData playerData in GameData.Instance.formationData[nGropIndex].allMemberValidList_WithAdd(GameWorkData.Instance.friendPlayerData)) {
				if(ConstJobData.IsSameType(nParamA, playerData.nJob) ) {
					current++;
				}
			}
			break;
		case 2:
			// 男性男装or女性女装だけで戦う
			if(isBattle && GameData.Instance.battleResultData == null ) break;
			int nGropIndexSex = isBattle ? GameData.Instance.battleResultData.nGroupIndex : 0;
			if(!isBattle){
				nGropIndexSex = GameWorkData.Instance.dataAssaultEvent.selectFormation;
				if(nGropIndexSex < 40){
					nGropIndexSex += 40;
				}
			}
			foreach(PlayerData playerData in GameData.Instance.formationData[nGropIndexSex].allMemberValidList_WithAdd(GameWorkData.Instance.friendPlayerData)) {
				// nParamA 0 counts isMale members; any other value counts isFemale members.
				if(nParamA == 0) {
					if(playerData.isMale) {
						current++;
					}
				} else {
					if(playerData.isFemale) {
						current++;
					}
				}
			}
			break;
		case 3:
			// 同じ人気の武将で戦え
			if(isBattle && GameData.Instance.battleResultData == null ) break;
			int nGroupIndexPower = isBattle ? GameData.Instance.battleResultData.nGroupIndex : 0;
			if(!isBattle){
				nGroupIndexPower = GameWorkData.Instance.dataAssaultEvent.selectFormation;
				if(nGroupIndexPower < 40){
					nGroupIndexPower += 40;
				}
			}
			foreach(PlayerData playerData in GameData.Instance.formationData[nGroupIndexPower].allMemberValidList_WithAdd(GameWorkData.Instance.friendPlayerData)) {
				// Only an exact match between nPower and nParamA counts.
				if(playerData.nPower == nParamA) {
					current++;
				}
			}
			break;
		case 4:
			// 技を○回使え
			if(isBattle && GameWorkData.Instance.battleEvaluation != null) {
				current = GameWorkData.Instance.battleEvaluation.nSkillCount;
			}
			break;
		case 5:
			// 武器○個使え
			if(isBattle && GameWorkData.Instance.battleEvaluation != null) {
				current = GameWorkData.Instance.battleEvaluation.nWeaponUseNum;
			}
			break;
		case 6:
			// 武器を○回切り替えながら戦え
			if(isBattle && GameWorkData.Instance.battleEvaluation != null) {
				current = GameWorkData.Instance.battleEvaluation.nWeaponComboNum;
			}
			break;
		case 7:
			//攻略アイテム(兵糧or神速丹)を使わずに最終目標ポイントに○○人残して到達しろ
			if(isBattle) {
				if(GameWorkData.Instance.stage.nConsumable == 0){
					current = 1;
				}
			} else {
				if(GameWorkData.Instance.nConsumable == 0) {
					current = 1;
				}
			}
			break;
		case 8:
			//攻略アイテム(軍神符神気証)を使わずに最終目標ポイントに○○人残して到達しろ
			if(isBattle) {
				if(BattleData.Instance.nWarGodID == 0){
					current = 1;
				}
			} else {
				if(GameWorkData.Instance.nSelectedWarGod == 0) {
					current = 1;
				}
			}
			break;
		case 9:
			// 最終目標ポイントののに到達したときに出陣中に死亡した武将が指定人数以下にしろ
			if(isBattle && BattleData.Instance != null) {
				var dead = BattleData.Instance.deadPlayerData;
				current = dead.GetDeadMemberNum();
			}
			break;
		case 10:
			// 同じ職の武将を○人以上編成しろ
			if(isBattle && GameWorkData.Instance.battleEvaluation != null) {
				// Sums both combo counters, so 1 and 2 give 3.
				current = GameWorkData.Instance.battleEvaluation.nFormation3Combo + GameWorkData.Instance.battleEvaluation.nFormation4Combo;
			}
			break;
		case 11:
			// 人数制限
			if(isBattle && GameData.Instance.battleResultData == null ) break;
			int index = isBattle ? GameData.Instance.battleResultData.nGroupIndex : 0;
			if(!isBattle){
				index = GameWorkData.Instance.dataAssaultEvent.selectFormation;
				if(index < 40){
					index += 40;
				}
			}
			bool isInRange = true;
			// A present support player adds 1 to the member count.
			int supportNum = (GameWorkData.Instance.friendPlayerData == null ? 0 : 1);
			// A zero bound disables that side. With nParamB 3 and nParamC 0, two members plus a
			// support player give 3, which is inside the range, so the flag becomes 1.
			isInRange = isInRange && (nParamB == 0 || (GameData.Instance.formationData[index].allMemberValidCount() + supportNum >= nParamB));
			isInRange = isInRange && (nParamC == 0 || (GameData.Instance.formationData[index].allMemberValidCount() + supportNum <= nParamC));
			if(isInRange) {
				current = 1;
			}
			break;
		}

		return current;
	}
}
