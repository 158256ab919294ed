/*
 * Plain data holder that pairs one ranking entry with display flags; isShowRank defaults to true
 * when the constructor omits it.
 */
using UnityEngine;

/// <summary>
/// ランキングリストリストの持つべきデータを含んだクラス
/// </summary>
public class RankingListData
{
	public RankingDataOne rankingData;

	public int nMaxRank;
	public bool isOutOfRank;
    public bool isShowRank;

	public RankingListData(RankingDataOne _data, int _nMaxRank, bool _isOutOfRank, bool _isShowRank = true)
	{
		rankingData = _data;
		
		nMaxRank = _nMaxRank;
		isOutOfRank = _isOutOfRank;
        isShowRank = _isShowRank;
	}
}
