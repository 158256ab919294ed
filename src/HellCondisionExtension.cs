/*
 * Extension methods on ConstDungeonSub.HellCondition test a formation against a condition and
 * build its short and long display text. CheckCondition fetches the formation from GameData by
 * index, reduces it to one number for the condition type, and checks that number against the
 * inclusive range param2..param3. The two text methods pick a localized template for each type and
 * fill in the amount through GetNumber. GetNumber takes the unit and natural bounds from
 * GetNumberParam and turns the range into unlimited, exact, up-to, at-least or span wording.
 * GetRareString and its no-space variant phrase the rarity part.
 */
using UnityEngine;
using System.Collections.Generic;

public static class HellCondisionExtension {
	/// <summary>
	/// Counted members come from allMemberValidList_WithAdd with friendData. None, NoConsumable and
	/// NoWarGod return true at once. An unknown type leaves nCount at 0, so it passes only when
	/// param2 is at most 0 and param3 is at least 0.
	/// </summary>
	public static bool CheckCondition(this ConstDungeonSub.HellCondition condition, int nFormationIndex, PlayerData friendData) {
		FormationData formation = GameData.Instance.formationData[nFormationIndex];

		int nCount = 0;
		switch(condition.condition) {
			case (int)HellConditionType.None:
				return true;
			case (int)HellConditionType.Power:
				foreach (PlayerData playerData in formation.allMemberValidList_WithAdd(friendData)) {
					if(playerData.nPower == condition.param1) {
						++nCount;
					}
				}
				break;
			// Counts the complement of Power: members whose nPower differs from param1.
			case (int)HellConditionType.PowerNot:
				foreach (PlayerData playerData in formation.allMemberValidList_WithAdd(friendData)) {
					if(playerData.nPower != condition.param1) {
						++nCount;
					}
				}
				break;
			case (int)HellConditionType.Cost:
				// Cost ignores friendData and uses the formation's own total cost.
				nCount = formation.GetTotalCost();
				break;
			case (int)HellConditionType.RareGE:
				foreach (PlayerData playerData in formation.allMemberValidList_WithAdd(friendData)) {
					if(playerData.nRare >= condition.param1) {
						++nCount;
					}
				}
				break;
			case (int)HellConditionType.RareLE:
				foreach (PlayerData playerData in formation.allMemberValidList_WithAdd(friendData)) {
					if(playerData.nRare <= condition.param1) {
						++nCount;
					}
				}
				break;
			case (int)HellConditionType.Male:
				foreach (PlayerData playerData in formation.allMemberValidList_WithAdd(friendData)) {
					if(playerData.isMale) {
						++nCount;
					}
				}
				break;
			case (int)HellConditionType.Female:
				foreach (PlayerData playerData in formation.allMemberValidList_WithAdd(friendData)) {
					if(playerData.isFemale) {
						++nCount;
					}
				}
				break;
			case (int)HellConditionType.MemberNum:
				foreach (PlayerData playerData in formation.allMemberValidList_WithAdd(friendData)) {
					// Counts every non-null entry of the list.
					if(playerData != null) {
						++nCount;
					}
				}
				break;
			case (int)HellConditionType.SameJob:	// 同職業
				// Groups members by job.nResetJobID and keeps the size of the largest group of at
				// least two. If every job is unique, nCount stays 0. For example, jobs A, A, A, B
				// give 3.
				Dictionary<int, int> sameJobCount = new Dictionary<int, int>();
				foreach (PlayerData playerData in formation.allMemberValidList_WithAdd(friendData)) {
					int nResetJob = playerData.job.nResetJobID;
					if(!sameJobCount.ContainsKey(nResetJob)) {
						sameJobCount.Add(nResetJob, 1);
					} else {
						sameJobCount[nResetJob] = sameJobCount[nResetJob] + 1;
					}
				}

				foreach(var job in sameJobCount) {
					if(job.Value > 1 && job.Value > nCount) {
						nCount = job.Value;
					}
				}
				sameJobCount.Clear();
				break;
			case (int)HellConditionType.Job:		// 職業限定
				foreach (PlayerData playerData in formation.allMemberValidList_WithAdd(friendData)) {
					if(ConstJobData.IsSameType(condition.param1, playerData.nJob)) {
						++nCount;
					}
				}
				break;
			case (int)HellConditionType.SubMemberNum:
				// Uses the formation's sub-member count only; friendData is not involved.
				nCount = formation.subMemberValidCount();
				break;
			case (int)HellConditionType.NoConsumable:	// 出陣式不可
				return true;
			case (int)HellConditionType.NoWarGod:	// 神珠不可
				return true;
			case (int)HellConditionType.OtherJob:	// 広義の職業限定						
				foreach (PlayerData playerData in formation.allMemberValidList_WithAdd(friendData)) {
					if(!ConstJobData.IsSameType(condition.param1, playerData.nJob)) {
						++nCount;
					}
				}
				break;
		}

		// Both bounds are inclusive, so param2 2 and param3 4 accept 2, 3 or 4.
		return nCount >= condition.param2 && nCount <= condition.param3;
	}

	/// <summary>
	/// Builds the short label from a localized template for each type. The amount comes from
	/// GetNumber without extra strings, so a forbidden range prints the plain forbidden key. Power
	/// and job names are looked up by param1 in ConstData. Unknown types give an empty string.
	/// </summary>
	public static string GetCondisionString(this ConstDungeonSub.HellCondition condition) {
		switch(condition.condition) {
			case (int)HellConditionType.None:
				return "なし".Localize();
			case (int)HellConditionType.Power:
				return string.Format("{0}{1}".Localize(),ConstData.Instance.powerList[condition.param1].name,GetNumber(condition));
			case (int)HellConditionType.PowerNot:
				return string.Format("{0}以外{1}".Localize(),ConstData.Instance.powerList[condition.param1].name,GetNumber(condition));
			case (int)HellConditionType.Cost:
				return string.Format("総コスト{0}".Localize(),GetNumber(condition));
			case (int)HellConditionType.RareGE:
				// RareGE passes 99 as the upper rarity and RareLE passes 0 as the lower one, so
				// GetRareString words them as a floor or a ceiling.
				return string.Format("{0}{1}".Localize(),GetRareString(condition.param1, 99),GetNumber(condition));
			case (int)HellConditionType.RareLE:
				return string.Format("{0}{1}".Localize(),GetRareString(0, condition.param1),GetNumber(condition));
			case (int)HellConditionType.Male:
				return string.Format("男性{0}".Localize(),GetNumber(condition));
			case (int)HellConditionType.Female:
				return string.Format("女性{0}".Localize(),GetNumber(condition));
			case (int)HellConditionType.MemberNum:
				return string.Format("編成人数{0}".Localize(),GetNumber(condition));
			case (int)HellConditionType.SameJob:	// 同職業
				return string.Format("同職業{0}".Localize(),GetNumber(condition));
			case (int)HellConditionType.Job:		// 職業限定
				return string.Format("{0}{1}".Localize(),ConstData.Instance.jobData[condition.param1].name,GetNumber(condition));
			case (int)HellConditionType.SubMemberNum:	// 予備戦力
				return string.Format("予備戦力{0}".Localize(),GetNumber(condition));
			case (int)HellConditionType.NoConsumable:	// 出陣式不可
				return "出陣式不可".Localize();
			case (int)HellConditionType.NoWarGod:	// 神珠不可
				return "神珠不可".Localize();
			case (int)HellConditionType.OtherJob:	// 広義の職業限定
				return string.Format("{0}以外{1}".Localize(),ConstData.Instance.jobData[condition.param1].name,GetNumber(condition));
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Passes forbiddenString and formatString into GetNumber, so the amount becomes either the
	/// whole forbidden phrase or the number wrapped by formatString. Cost uses the plain number,
	/// and the no-item types return fixed text.
	/// </summary>
	public static string GetCondisionStringLong(this ConstDungeonSub.HellCondition condition) {
		string forbiddenString = "は編成不可".Localize();
		string formatString = "を{0}にする".Localize();
		switch(condition.condition) {
			case (int)HellConditionType.None:
				return "なし".Localize();
			case (int)HellConditionType.Power:
				return string.Format("{0}の武将{1}\n（予備戦力、援軍の武将も対象）".Localize(),ConstData.Instance.powerList[condition.param1].name,GetNumber(condition,forbiddenString,formatString));
			case (int)HellConditionType.PowerNot:
				return string.Format("{0}以外の武将{1}\n（予備戦力、援軍の武将も対象）".Localize(),ConstData.Instance.powerList[condition.param1].name,GetNumber(condition,forbiddenString,formatString));
			case (int)HellConditionType.Cost:
				return string.Format("編成の総コストを{0}にする".Localize(),GetNumber(condition));
			case (int)HellConditionType.RareGE:
				return string.Format("レアリティが{0}の武将{1}\n（予備戦力、援軍の武将も対象）".Localize(),GetRareStringNoSpace(condition.param1, 99),GetNumber(condition,forbiddenString,formatString));
			case (int)HellConditionType.RareLE:
				return string.Format("レアリティが{0}の武将{1}\n（予備戦力、援軍の武将も対象）".Localize(),GetRareStringNoSpace(0, condition.param1),GetNumber(condition,forbiddenString,formatString));
			case (int)HellConditionType.Male:
				return string.Format("性別が男性の武将{0}\n（予備戦力、援軍の武将も対象）".Localize(),GetNumber(condition,forbiddenString,formatString));
			case (int)HellConditionType.Female:
				return string.Format("性別が女性の武将{0}\n（予備戦力、援軍の武将も対象）".Localize(),GetNumber(condition,forbiddenString,formatString));
			case (int)HellConditionType.MemberNum:
				return string.Format("編成人数{0}\n（予備戦力、援軍の武将も対象）".Localize(),GetNumber(condition,forbiddenString,formatString));
			case (int)HellConditionType.SameJob:	// 同職業
				return string.Format("同じ職業系統の武将{0}\n（予備戦力、援軍の武将も対象）".Localize(),GetNumber(condition,forbiddenString,formatString));
			case (int)HellConditionType.Job:		// 職業限定
				return string.Format("職業系統【{0}】の武将{1}\n（予備戦力、援軍の武将も対象）".Localize(),ConstData.Instance.jobData[condition.param1].name,GetNumber(condition,forbiddenString,formatString));
			case (int)HellConditionType.SubMemberNum:	// 予備戦力
				return string.Format("予備戦力{0}".Localize(),GetNumber(condition,forbiddenString,formatString));
			case (int)HellConditionType.NoConsumable:	// 出陣式不可
				return "出陣式アイテムは使えません".Localize();
			case (int)HellConditionType.NoWarGod:	// 神珠不可
				return "神珠は使えません".Localize();
			case (int)HellConditionType.OtherJob:	// 広義の職業限定
				return string.Format("職業系統【{0}】以外の\n武将{1}\n（予備戦力、援軍の武将も対象）".Localize(),ConstData.Instance.jobData[condition.param1].name,GetNumber(condition,forbiddenString,formatString));
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Branches are tested in order. When nMax ≤ 1 or equals nMin, nMax is shown alone. When nMin ≥
	/// 4, nMin is shown alone. When nMax ≥ 4, nMin gets the at-least suffix. When nMin ≤ 1, nMax
	/// gets the at-most suffix. Anything else is a span. Traced: (3, 99) reaches the third branch
	/// and gives ☆3以上, (0, 2) reaches the fourth and gives ☆2以下, and (5, 99) gives ☆5.
	/// </summary>
	static string GetRareString(int nMin, int nMax) {

		if(nMax <= 1 || nMax == nMin) {
			return string.Format("☆{0} ".Localize(), nMax);
		} else if(nMin >= 4) {
			return string.Format("☆{0} ".Localize(), nMin);
		} else if(nMax >= 4) {
			return string.Format("☆{0}以上".Localize(), nMin);
		} else if(nMin <= 1) {
			return string.Format("☆{0}以下".Localize(), nMax);
		} else {
			return string.Format("☆{0}～{1}".Localize(), nMin, nMax);
		}
	}

	/// <summary>
	/// Uses the same branching as GetRareString, except that the single-value templates have no
	/// trailing space.
	/// </summary>
	static string GetRareStringNoSpace(int nMin, int nMax) {

		if(nMax <= 1 || nMax == nMin) {
			return string.Format("☆{0}".Localize(), nMax);
		} else if(nMin >= 4) {
			return string.Format("☆{0}".Localize(), nMin);
		} else if(nMax >= 4) {
			return string.Format("☆{0}以上".Localize(), nMin);
		} else if(nMin <= 1) {
			return string.Format("☆{0}以下".Localize(), nMax);
		} else {
			return string.Format("☆{0}～{1}".Localize(), nMin, nMax);
		}
	}
	
	/// <summary>
	/// Traced for a member-count type with bounds 0..9. param3 0 hits the forbidden branch first,
	/// even when param2 is also 0. The pair 0 and 9 is unlimited, 2 and 2 is exact, 0 and 3 reads
	/// up to 3, 5 and 9 reads 5 or more, and 2 and 4 is a span. Cost uses bounds 0..9999 with no
	/// unit.
	/// </summary>
	static string GetNumber(ConstDungeonSub.HellCondition condition
		, string forbiddenString = null, string formatString = null
	) {
		int nMin = condition.param2;
		int nMax = condition.param3;

		string paramUnit = string.Empty;
		int nUnitMin = 0;
		int nUnitMax = 0;
		GetNumberParam(condition, out paramUnit, out nUnitMin, out nUnitMax);

		if(nMax <= nUnitMin) {
			if(forbiddenString == null) {
				return "不可".Localize();
			} else {
				return forbiddenString;
			}
		}
		string numberString = string.Empty;
		if(nMin <= nUnitMin && nMax >= nUnitMax) {
			numberString = "無制限".Localize();
		} else if(nMin == nMax) {
			numberString = string.Format("{0}{1}".Localize(), nMin, paramUnit);
		} else if( nMin <= nUnitMin ) {
			numberString = string.Format("{0}{1}まで".Localize(), nMax, paramUnit);
		} else if(nMax >= nUnitMax) {
			numberString = string.Format("{0}{1}以上".Localize(), nMin, paramUnit);
		} else {
			numberString = string.Format("{0}～{1}{2}".Localize(), nMin, nMax, paramUnit);
		}
		// formatString needs a {0} slot; the number phrase is placed inside it.
		if(formatString == null) {
			return numberString;
		} else {
			return string.Format(formatString, numberString);
		}
	}

	/// <summary>
	/// Sets natural bounds per type: 0..9 with the person unit for member counts, 0..3 for sub
	/// members, and 0..9999 with no unit for any other type.
	/// </summary>
	static void GetNumberParam(ConstDungeonSub.HellCondition condition, out string paramUnit, out int nMin, out int nMax) {
		paramUnit = string.Empty;
		nMin = 0;
		nMax = 9999;

		switch(condition.condition) {
			case (int)HellConditionType.Power:
			case (int)HellConditionType.PowerNot:
			case (int)HellConditionType.RareGE:
			case (int)HellConditionType.RareLE:
			case (int)HellConditionType.Male:
			case (int)HellConditionType.Female:
			case (int)HellConditionType.MemberNum:
			case (int)HellConditionType.SameJob:
			case (int)HellConditionType.Job:
			case (int)HellConditionType.OtherJob:
				paramUnit = "人".Localize();
				nMax = 9;
				break;
			case (int)HellConditionType.SubMemberNum:
				paramUnit = "人".Localize();
				nMax = 3;
				break;
				
		}
	}
}
