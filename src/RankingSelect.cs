/*
 * Feeds ranking rows to the selection dialog and scrolls to the player's own row once the list is
 * built. Rows come from rootScript once it reports isGetData, otherwise from the rankingData and
 * rankInfo properties, which must both be set. While items are added it remembers the first row
 * and the player's row, then centres on the player's row, or on the first row if the player is
 * absent.
 */
using UnityEngine;

public class RankingSelect : SelectDlgBase <RankingSelectItem, RankingListData>
{
	#region member
	public	RankingRoot		rootScript	= null;
	#endregion

	#region member variable
	private	GameObject		objSelf;
	private	GameObject		objStart;
	#endregion

	#region property
	public RankingData rankingData
    {
		get;
		set;
	}

    public RankingInfo rankInfo
    {
        get;
        set;
    }
	#endregion

	#region SelectDlgBase protected function
	protected override int GetItemNum()
	{
		if ( rootScript != null && rootScript.isGetData ) {
			return ( rootScript.rankingData.ranking.Length );
		}

		if ( rankingData != null && rankInfo != null ) {
			return ( rankingData.ranking.Length );
		}

		return(0);
	}

	protected override RankingListData GetItemData( int nID )
	{
		if ( rootScript != null && rootScript.isGetData ) {
			if ( nID >= 0 && nID < rootScript.rankingData.ranking.Length
				&& rootScript.rankingData.ranking [ nID ] != null ) {
				// Outside rank match, the previous rank comes from rankInfo, or 0 when it is
				// absent; in rank match it comes from the rank match event. With no rankInfo, the
				// last rank is shown.
				int lastRank		= ! rootScript.isRankMatch ? ( rootScript.rankInfo == null ? 0 : rootScript.rankInfo.lastRank ) : GameWorkData.Instance.rankMatchEvent.nLastRanking;
                bool showLastRank   = ( rootScript.rankInfo == null ? true : rootScript.rankInfo.isShowRank );
                return ( new RankingListData ( rootScript.rankingData.ranking [ nID ], lastRank, rootScript.rankingData.isOutOfRank, showLastRank ) );
			}
		}
		else if ( rankingData != null && rankInfo != null ) {
			if ( nID >= 0 && nID < rankingData.ranking.Length
				&& rankingData.ranking [ nID ] != null ) {
				int lastRank		= rankInfo == null ? 0 : rankInfo.lastRank;
                return ( new RankingListData ( rankingData.ranking [ nID ], lastRank, rankingData.isOutOfRank, rankInfo.isShowRank ) );
			}
		}

		return(null);
	}

	protected override void OnAddItemBegin()
	{
		// Both are cleared so that a rebuilt list never centres on an item from an earlier build.
		objSelf    = null;
		objStart   = null;
	}

	protected override void OnAddItem_Add( GameObject objItem, RankingSelectItem script )
	{
		if ( objStart == null ) {
			objStart	= objItem;
		}

		// 自分のランキングを記録しておきます
		if ( script.itemData.rankingData.isSelf ) {
			objSelf		= objItem;
		}
	}

	protected override void OnAddItemFinish()
	{
		// 自分のランキングが見つかった場合は自分の位置にスクロールします
		if ( objSelf != null ) {
			listUI.SetCenterItem ( objSelf );
		}
		// 自分のランキングがいない場合は先頭にスクロールします
		else if ( objStart != null ) {
			listUI.SetCenterItem ( objStart );
		}
	}
	#endregion
}
