/*
 * Drives a reward window that switches among four panels: point rewards, ranking rewards,
 * per-session ranking rewards and rank rewards. On awake it opens with the default sound and fills
 * the rank explanation text with the rank match event's end date. Tab buttons report their names
 * to OnPushButton, which stores the chosen TabState. UpdateTabs then syncs the buttons and panels
 * to that state, and GetHelpMessage returns the text for the current tab.
 */
using UnityEngine;

public class RankMatchRewardRoot : PointRewardRoot
{
	/// <summary>
	/// Each value selects exactly one panel and one tab button in UpdateTabs; POINT is the starting
	/// tab.
	/// </summary>
	protected enum TabState
	{
		POINT,
		RANKING,
		SESSION_RANKING,
		RANK,
	}

	public RankMatchGroupRewardSelect groupReward;	//	作戦ランキング
	public RankMatchRankRewardSelect rankReward;	//	階級報酬

	// Object
	public KTUIButton buttonTabSessionRanking = null;
	public KTUIButton buttonTabRank = null;	//	階級報酬
	public GameObject objRankExplainText = null;	//	階級報酬説明テキスト

	// state
	protected TabState eTabState = TabState.POINT;

	protected override void OnAwake()
	{
		// Assigned before base.OnAwake() so the base class sees false during its own awake logic.
		bDoAwakeAdjustment = false;
		base.OnAwake();

		gameObject.Open(SE_ID.Default);

		if (objRankExplainText)
		{
			// The end date is formatted with ToJPTimeString and placed into the localized
			// template; this is skipped when no text object is assigned.
			objRankExplainText.ChangeText(string.Format("階級特典はイベント終了後から\n{0}まで得られます".Localize(),
															GameWorkData.Instance.rankMatchEvent.dEndDate.Display.ToJPTimeString()));
		}
	}

	/// <summary>
	/// Each tab branch calls UpdateTabs only when the state changes, so pressing the already active
	/// tab does nothing; unknown names are ignored.
	/// </summary>
	public void OnPushButton(string name)
	{
		if (name == "Cancel")
		{
			gameObject.Close(null);
		}
		else if (name == "Tab_PointReward")
		{
			if (eTabState != TabState.POINT)
			{
				eTabState = TabState.POINT;
				UpdateTabs();
			}
		}
		else if (name == "Tab_RankingReward")
		{
			if (eTabState != TabState.RANKING)
			{
				eTabState = TabState.RANKING;
				UpdateTabs();
			}
		}
		else if (name == "Tab_SessionRanking")
		{
			if (eTabState != TabState.SESSION_RANKING)
			{
				eTabState = TabState.SESSION_RANKING;
				UpdateTabs();
			}
		}
		else if (name == "Tab_Rank")
		{
			if (eTabState != TabState.RANK)
			{
				eTabState = TabState.RANK;
				UpdateTabs();
			}
		}
	}
	/// <summary>
	/// The selected tab's button is disabled and gets Dark text, the other three stay enabled with
	/// FixText, and only the matching panel is active. All four buttons and panels are used without
	/// null checks.
	/// </summary>
	private void UpdateTabs()
	{
		buttonTabPoint.enable = !(eTabState == TabState.POINT);
		buttonTabPoint.textObject.SetObjectColor((eTabState == TabState.POINT) ? GameColor.Dark : GameColor.FixText);

		buttonTabRanking.enable = !(eTabState == TabState.RANKING);
		buttonTabRanking.textObject.SetObjectColor((eTabState == TabState.RANKING) ? GameColor.Dark : GameColor.FixText);

		buttonTabSessionRanking.enable = !(eTabState == TabState.SESSION_RANKING);
		buttonTabSessionRanking.textObject.SetObjectColor((eTabState == TabState.SESSION_RANKING) ? GameColor.Dark : GameColor.FixText);

		buttonTabRank.enable = !(eTabState == TabState.RANK);
		buttonTabRank.textObject.SetObjectColor((eTabState == TabState.RANK) ? GameColor.Dark : GameColor.FixText);

		pointReward.gameObject.SetActive(eTabState == TabState.POINT);
		rankingReward.gameObject.SetActive(eTabState == TabState.RANKING);
		groupReward.gameObject.SetActive(eTabState == TabState.SESSION_RANKING);
		rankReward.gameObject.SetActive(eTabState == TabState.RANK);
	}
	public override string GetHelpMessage()
	{
		switch(eTabState)
		{
		case TabState.POINT: return "Ptで得られる報酬一覧です。".Localize();
		case TabState.RANKING: return "ランキングの最終順位で得られる報酬一覧です。".Localize();
		case TabState.SESSION_RANKING: return "作戦毎のチーム内最終順位で得られる報酬一覧です。".Localize();
		case TabState.RANK: return "階級の最高到達点により得られる特典一覧です。".Localize();
		}

		// Reached only if eTabState holds a value outside the four cases above.
		return "報酬一覧です。";
	}
}
