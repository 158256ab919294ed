/*
 * Shows ranking rewards grouped into rank bands. CreateList feeds each reward of the displayed
 * ranking kind into RankingRewardList, which splits bands so that overlapping ranges become
 * separate bands, each holding every reward that covers it. OnAwake sorts the bands by start rank
 * and sorts each band's rewards. It then merges adjacent rewards of the same type and item into
 * one RankingRewardMarge with a summed amount, marking the first entry of each band. The flat
 * merged list backs the item count and item data.
 */
using UnityEngine;
using System.Collections;

public class RankingRewardSelect : SelectDlgBase<PointRewardSelectItem, PointRewardListData> {

	// 表示ランキングの種類
	public RankingRewardData.E_RANKING_KIND nDisplayRankingKind;
	public PointRewardRoot rootScript;

	ArrayList rankingRewardMarged;

	private class RankingRewardWork : System.IComparable {
		public enum CheckStatus {
			Equal,
			Out,
			Over,
		}

		public int nStartRank;
		public int nEndRank;
		public ArrayList rewardArray = new ArrayList();

		/// <summary>
		/// Equal means the same bounds, Out means disjoint ranges, and any other overlap, partial
		/// or containing, is Over.
		/// </summary>
		public CheckStatus Check(int start, int end) {
			if (nStartRank == start && nEndRank == end) {
				return CheckStatus.Equal;
			} else if (end < nStartRank || start > nEndRank) {
				return CheckStatus.Out;
			}

			return CheckStatus.Over;
		}

		public void Add(RankingRewardData data) {
			rewardArray.Add(data);
		}

		/// <summary>
		/// Splits off the range from nStartRank to nDivideEnd as a new band with a copy of the
		/// rewards, and this band keeps the rest. For example, [1,10].Divide(4) returns [1,4] and
		/// leaves [5,10]. It returns null unless the split point lies inside the band and before
		/// its end.
		/// </summary>
		public RankingRewardWork Divide(int nDivideEnd) {
			if (nDivideEnd < nStartRank || nDivideEnd >= nEndRank) {
				return null;
			}

			RankingRewardWork work = new RankingRewardWork();
			work.nStartRank = this.nStartRank;
			work.nEndRank = nDivideEnd;

			foreach (var reward in rewardArray) {
				work.rewardArray.Add(reward);
			}

			this.nStartRank = nDivideEnd + 1;

			return work;
		}

		public int CompareTo(object obj) {
			// Bands sort by ascending start rank.
			return nStartRank - (obj as RankingRewardWork).nStartRank;
		}
	}

	protected class RankingRewardList {
		public ArrayList list = new ArrayList();

		/// <summary>
		/// For example, with a band [1,10] holding A, adding B for [5,20] splits off [1,4] with A,
		/// adds B to [5,10], and recursion adds a new band [11,20] with B. Each recursive call
		/// rescans the whole list for the leftover range.
		/// </summary>
		public void Add(RankingRewardData data, int nStart, int nEnd) {
			int count = list.Count;
			for (int i = 0; i < count; i++) {
				RankingRewardWork work = list[i] as RankingRewardWork;
				if (work != null) {
					switch (work.Check(nStart, nEnd)) {
					case RankingRewardWork.CheckStatus.Equal:
						work.Add(data);
						return;
					case RankingRewardWork.CheckStatus.Out:
						break;
					case RankingRewardWork.CheckStatus.Over:
						if (nStart <= work.nStartRank) {
							if (nEnd >= work.nEndRank) {
								work.Add(data);
								if (nStart < work.nStartRank) {
									Add(data, nStart, work.nStartRank - 1);
								}
								if (nEnd > work.nEndRank) {
									Add(data, work.nEndRank + 1, nEnd);
								}
							} else {
								RankingRewardWork work2 = work.Divide(nEnd);
								work2.Add(data);

								list.Add(work2);

								if (nStart < work2.nStartRank) {
									Add(data, nStart, work2.nStartRank - 1);
								}
							}
						} else {
							list.Add(work.Divide(nStart - 1));
							if (nEnd <= work.nEndRank) {
								if (nEnd < work.nEndRank) {
									work = work.Divide(nEnd);
									list.Add(work);
								}
								work.Add(data);
							} else {
								work.Add(data);
								Add(data, work.nEndRank + 1, nEnd);
							}
						}
						return;
					}
				}
			}

			// A range that overlaps no existing band becomes a new band of its own.
			RankingRewardWork noneWork = new RankingRewardWork();
			noneWork.nStartRank = nStart;
			noneWork.nEndRank = nEnd;
			noneWork.Add(data);

			list.Add(noneWork);
		}
	}

	protected virtual RankingRewardList CreateList() {
		RankingRewardList list = new RankingRewardList();
		// Rank match rewards come from their own table with no kind filter.
		if (rootScript is RankMatchRewardRoot) {
			// ランクマッチの場合
			if (GameData.Instance.rankMatchRankingRewardData != null) {
				for (int i = 0; i < GameData.Instance.rankMatchRankingRewardData.Length; i++) {
					RankingRewardData data = GameData.Instance.rankMatchRankingRewardData[i];
					if (data != null) {
						list.Add(data, data.nStartRank, data.nEndRank);
					}
				}
			}
		} else {
			if (GameData.Instance.rankingRewardData != null) {
				for (int i = 0; i < GameData.Instance.rankingRewardData.Length; i++) {
					RankingRewardData data = GameData.Instance.rankingRewardData[i];
					if (data != null) {
						// NONE shows rewards of every ranking kind.
						if (nDisplayRankingKind == RankingRewardData.E_RANKING_KIND.NONE) {
							list.Add(data, data.nStartRank, data.nEndRank);
						} else if (data.nRankingKind == nDisplayRankingKind) {
							list.Add(data, data.nStartRank, data.nEndRank);
						}
					}
				}
			}
		}

		return list;
	}

	protected override void OnAwake() {
		base.OnAwake();

		RankingRewardList list = CreateList();
		list.list.Sort();

		rankingRewardMarged = new ArrayList();

		int count = list.list.Count;
		for (int i = 0; i < count; i++) {
			RankingRewardWork work = list.list[i] as RankingRewardWork;
			if (work != null) {
				// Rewards in a band are ordered by RankingRewardData's own comparison, which
				// decides which entries end up adjacent for merging.
				work.rewardArray.Sort();

				bool isFirst = true;
				int count2 = work.rewardArray.Count;
				for (int j = 0; j < count2; j++) {
					RankingRewardData data = work.rewardArray[j] as RankingRewardData;
					if (data != null) {
						RankingRewardMarge marge = new RankingRewardMarge();
						marge.isFirst = isFirst;
						marge.nStartRank = work.nStartRank;
						marge.nEndRank = work.nEndRank;
						marge.nTypeID = data.nTypeID;
						marge.nItemID = data.nItemID;
						marge.nNum = data.nNum;
						marge.nRankingKind = data.nRankingKind;

						// Only a run of adjacent rewards with the same type and item merges; j
						// jumps past the merged ones. For example, X×2, X×3, Y×1 become X×5 and
						// Y×1.
						for (int k = j + 1; k < count2; k++) {
							RankingRewardData data2 = work.rewardArray[k] as RankingRewardData;

							if (data.nTypeID == data2.nTypeID && data.nItemID == data2.nItemID) {
								marge.nNum += data2.nNum;
								j = k;
							} else {
								break;
							}
						}

						rankingRewardMarged.Add(marge);
						isFirst = false;
					}
				}
			}
		}
	}

	protected override int GetItemNum() {
		// The list is null until OnAwake has run, so the count is 0 before then.
		if (rankingRewardMarged != null) {
			return rankingRewardMarged.Count;
		}

		return 0;
	}

	protected override PointRewardListData GetItemData(int nID) {
		if (nID >= 0 && nID < rankingRewardMarged.Count) {
			return new PointRewardListData(rankingRewardMarged[nID] as RankingRewardMarge);
		}

		return null;
	}

	protected override void OnDetail(PointRewardListData item) {
		// Unlisted gift types open nothing.
		switch (item.rankingRewardData.nTypeID) {
		case (int)GiftData.E_GIFT_TYPE.PLAYER:
			KTUIRoot.PlayerStatus(ConstData.Instance.playerData[item.rankingRewardData.nItemID], false, true);
			break;
		case (int)GiftData.E_GIFT_TYPE.SENGOKU:
			KTUIRoot.ItemStatusConstData(ConstData.Instance.sengokuEquipData[item.rankingRewardData.nItemID], null);
			break;

		case (int)GiftData.E_GIFT_TYPE.WEAPON:
			KTUIRoot.ItemStatusConstData(ConstData.Instance.weaponData[item.rankingRewardData.nItemID], null);
			break;
		case (int)GiftData.E_GIFT_TYPE.CONSUMABLE:
			KTUIRoot.ItemStatusConstData(ConstData.Instance.consumablesData[item.rankingRewardData.nItemID], null);
			break;
		case (int)GiftData.E_GIFT_TYPE.WARGOD:
			KTUIRoot.WarGodStatus(ConstData.Instance.warGodData[item.rankingRewardData.nItemID], false, null);
			break;

        default:
			break;
		}
	}
}
