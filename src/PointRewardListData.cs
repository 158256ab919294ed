/*
 * Wraps either a point reward, with the score it is checked against and a kind, or a merged
 * ranking reward, behind one list-item type. isPointReward records which constructor ran. The two
 * properties cast baseData back to the concrete type and give null for the other kind.
 */
using UnityEngine;

public class PointRewardListData {

	public enum ePointRewardKind
	{
		ePointRewardKind_Normal     = 0, //! 通常
		ePointRewardKind_RankMatch  = 1, //! ランクマッチ
		ePointRewardKind_CoopEvent  = 2, //! 協力イベント戦
	}

	public RankingRewardData_Base baseData;

	public bool isPointReward;
	public int nNowScore;
	public ePointRewardKind eKind;

	public PointRewardListData(PointRewardData _data, int pt, ePointRewardKind ekind = ePointRewardKind.ePointRewardKind_Normal ) {
		baseData = _data;
		this.nNowScore = pt;
		this.isPointReward = true;
		this.eKind = ekind;
	}

	/// <summary>
	/// Only baseData and the flag are set here, so nNowScore stays 0 and eKind keeps its default of
	/// Normal for ranking rewards.
	/// </summary>
	public PointRewardListData(RankingRewardMarge _data) {
		baseData = _data;
		isPointReward = false;
	}

	public PointRewardData pointRewardData {
		get {
			return baseData as PointRewardData;
		}
	}

    public RankingRewardMarge rankingRewardData {
        get {
            return baseData as RankingRewardMarge;
        }
    }
}

public class RankingRewardMarge : RankingRewardData {
    /// <summary>
    /// RankingRewardSelect sets this true only for the first merged entry it builds in each rank
    /// band.
    /// </summary>
    public bool isFirst;
}
