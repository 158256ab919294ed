/*
 * Runs a reward window with up to five tabs, each backed by its own reward list object; only the
 * selected tab's list is active. OnStart works out which tabs exist from the ranking info matching
 * nRankingID and from the reward tables in GameData, then lays out the tab buttons for that set.
 * Callers such as the co-op dialog set nNowScore and the co-op mode on a new instance. OnUpdate
 * redraws the score labels only when their cached values differ. OnPushButton switches tabs or
 * destroys the window.
 */
using System.Collections.Generic;
using UnityEngine;

public class PointRewardRoot : ExMonoBehaviour
{
	public enum SELECT_TAB
	{
		NONE,
		PERSONAL_TOTAL_SCORE,
		PERSONAL_RANKING,
		GROUP_TOTAL_SCORE,
		GROUP_MEMBER_SCORE_RANKING,
		GROUP_TOTAL_SCORE_RANKING
	}

	public GameObject objNowScore;

	public GameObject objNowGroupScore;

	public GameObject objTitle;

	public PointRewardSelect pointReward;

	public RankingRewardSelect rankingReward;

	public PointRewardSelect groupPointReward;

	public RankingRewardSelect groupMemberPointRankingReward;

	public RankingRewardSelect groupTotalPointRankingReward;

	public GameObject tabParent;

	public KTUIButton buttonTabPoint;

	public KTUIButton buttonTabRanking;

	public KTUIButton buttonTabGroupPoint;

	public KTUIButton buttonTabGroupMemberScore;

	public KTUIButton buttonTabGroupTotalScore;

	public GameObject objNowGroupMember;

	public GameObject objNowGroupTotal;

	public GameObject objGroupRankingNotice;

	public int nNowScore;

	/// <summary>
	/// Group score taken from the player's group in the ranking manager during OnStart.
	/// </summary>
	public long nNowGroupScore;

	/// <summary>
	/// The -1 start values force the first OnUpdate to write the labels for any real score.
	/// </summary>
	private int nScoreDisp = -1;

	private long nGroupScoreDisp = -1L;

	/// <summary>
	/// Key used both for rankingInfoList and for groupRankingManager.
	/// </summary>
	public int nRankingID = -1;

	/// <summary>
	/// The player's group, or null when the ranking has no such manager or group; in that case the
	/// group score label is never written.
	/// </summary>
	private GroupRankingDataOne rankingGroup;

	private int nRankingGroupID = -1;

	private bool isGroup;

	public SELECT_TAB nSelectTab = SELECT_TAB.PERSONAL_TOTAL_SCORE;

	/// <summary>
	/// Every tab starts hidden, and InitTabs switches tabs on from the data.
	/// </summary>
	private Dictionary<SELECT_TAB, bool> isShowTab = new Dictionary<SELECT_TAB, bool>
	{
		{ SELECT_TAB.PERSONAL_TOTAL_SCORE, false },
		{ SELECT_TAB.PERSONAL_RANKING, false },
		{ SELECT_TAB.GROUP_TOTAL_SCORE, false },
		{ SELECT_TAB.GROUP_MEMBER_SCORE_RANKING, false },
		{ SELECT_TAB.GROUP_TOTAL_SCORE_RANKING, false }
	};

	/// <summary>
	/// When false, InitTabs and the whole OnStart layout pass are skipped, and the prefab's own tab
	/// layout stays as it is.
	/// </summary>
	protected bool bDoAwakeAdjustment = true;

	/// <summary>
	/// Set only by EnableEventCoopRewardMode. It changes the score label and the help text.
	/// </summary>
	protected bool isEventCoopReward;

	protected override void OnAwake()
	{
		base.OnAwake();
		Hook_HelpMessage();
		// Called in Awake too, so only the default tab's list is active before OnStart runs.
		UpdateTabs();
	}

	protected override void OnStart()
	{
		base.OnStart();
		// isShowTab starts with every tab hidden and is filled by InitTabs. If InitTabs returns
		// early, the lookups below see every tab as hidden.
		InitTabs();
		if (bDoAwakeAdjustment)
		{
			// The group score is filled in only when a manager exists for nRankingID and it
			// returns the player's group.
			if (GameWorkData.Instance.groupRankingManager.ContainsKey(nRankingID))
			{
				GroupRankingManager groupRankingManager = GameWorkData.Instance.groupRankingManager[nRankingID];
				nRankingGroupID = groupRankingManager.player_group_id;
				rankingGroup = groupRankingManager.GetGroup(nRankingGroupID);
				if (rankingGroup != null)
				{
					nNowGroupScore = rankingGroup.score;
				}
			}
			// Both group ranking tabs give three buttons: point, member score and total score, at
			// x -2, 0 and 2.
			if (isShowTab[SELECT_TAB.GROUP_MEMBER_SCORE_RANKING] && isShowTab[SELECT_TAB.GROUP_TOTAL_SCORE_RANKING])
			{
				buttonTabPoint.transform.localPosition = new Vector3(-2f, 0f, 100f);
				buttonTabPoint.transform.localScale = new Vector3(0.95f, 1f, 1f);
				buttonTabGroupMemberScore.transform.localPosition = new Vector3(0f, 0f, 100f);
				buttonTabGroupMemberScore.transform.localScale = new Vector3(0.95f, 1f, 1f);
				buttonTabGroupTotalScore.transform.localPosition = new Vector3(2f, 0f, 100f);
				buttonTabGroupTotalScore.transform.localScale = new Vector3(0.95f, 1f, 1f);
				buttonTabRanking.gameObject.SetActive(false);
				buttonTabGroupPoint.gameObject.SetActive(false);
			}
			else if (isShowTab[SELECT_TAB.PERSONAL_RANKING] && isShowTab[SELECT_TAB.GROUP_TOTAL_SCORE])
			{
				buttonTabPoint.transform.localPosition = new Vector3(-2f, 0f, 100f);
				buttonTabPoint.transform.localScale = new Vector3(0.95f, 1f, 1f);
				buttonTabRanking.transform.localPosition = new Vector3(0f, 0f, 100f);
				buttonTabRanking.transform.localScale = new Vector3(0.95f, 1f, 1f);
				buttonTabGroupPoint.transform.localPosition = new Vector3(2f, 0f, 100f);
				buttonTabGroupPoint.transform.localScale = new Vector3(0.95f, 1f, 1f);
				buttonTabGroupMemberScore.gameObject.SetActive(false);
				buttonTabGroupTotalScore.gameObject.SetActive(false);
			}
			else if (isShowTab[SELECT_TAB.PERSONAL_RANKING] || isShowTab[SELECT_TAB.GROUP_TOTAL_SCORE])
			{
				// A single extra tab gives two buttons at -1.1 and 1.1. Ranking and group point
				// share the right slot, and only the one that applies is made active.
				buttonTabPoint.transform.localPosition = new Vector3(-1.1f, 0f, 100f);
				buttonTabRanking.transform.localPosition = new Vector3(1.1f, 0f, 100f);
				buttonTabGroupPoint.transform.localPosition = new Vector3(1.1f, 0f, 100f);
				buttonTabRanking.gameObject.SetActive(isShowTab[SELECT_TAB.PERSONAL_RANKING]);
				buttonTabGroupPoint.gameObject.SetActive(isShowTab[SELECT_TAB.GROUP_TOTAL_SCORE]);
				buttonTabGroupMemberScore.gameObject.SetActive(false);
				buttonTabGroupTotalScore.gameObject.SetActive(false);
			}
			else
			{
				// With no extra tabs the tab bar is hidden, the list area is enlarged and moved
				// up, and the title is changed.
				tabParent.SetActive(false);
				pointReward.listUI.objectRange.transform.localPosition = new Vector3(0f, 0.1f, 0f);
				pointReward.listUI.objectRange.transform.localScale = new Vector3(6.1f, 6.8f, 0f);
				objNowScore.transform.localPosition = new Vector3(0f, 3.8f, 0f);
				objTitle.ChangeText("累積報酬一覧".Localize());
			}
			// Group name labels are written only for the ranking tabs that are shown and only when
			// the group and its label exist.
			if (isShowTab[SELECT_TAB.GROUP_MEMBER_SCORE_RANKING] && rankingGroup != null && objNowGroupMember != null)
			{
				objNowGroupMember.ChangeText("所属軍勢：" + rankingGroup.name);
			}
			if (isShowTab[SELECT_TAB.GROUP_TOTAL_SCORE_RANKING] && rankingGroup != null && objNowGroupTotal != null)
			{
				objNowGroupTotal.ChangeText("所属軍勢：" + rankingGroup.name);
			}
		}
		// Runs again so the tab states match the layout just applied.
		UpdateTabs();
	}

	protected void InitTabs()
	{
		if (!bDoAwakeAdjustment)
		{
			return;
		}
		if (GameWorkData.Instance == null)
		{
			return;
		}
		if (GameWorkData.Instance.rankingInfoList == null)
		{
			return;
		}
		// Takes the first valid ranking info whose ID matches nRankingID.
		RankingInfo rankingInfo = System.Array.Find(GameWorkData.Instance.rankingInfoList, (RankingInfo x) => x.isValid() && x.rankingID == nRankingID);
		if (rankingInfo == null)
		{
			return;
		}
		// A tab appears only when the ranking kind matches and the reward table holds at least one
		// entry of the matching kind. The personal point tab ignores the ranking kind.
		isGroup = rankingInfo.rankingKind == RankingInfo.RankingKind.Group;
		isShowTab[SELECT_TAB.PERSONAL_RANKING] = !isGroup && System.Array.Exists(GameData.Instance.rankingRewardData, (RankingRewardData x) => x != null && x.nRankingKind == RankingRewardData.E_RANKING_KIND.PERSONAL);
		isShowTab[SELECT_TAB.GROUP_MEMBER_SCORE_RANKING] = isGroup && System.Array.Exists(GameData.Instance.rankingRewardData, (RankingRewardData x) => x != null && x.nRankingKind == RankingRewardData.E_RANKING_KIND.GROUP_MEMBER_SCORE);
		isShowTab[SELECT_TAB.GROUP_TOTAL_SCORE_RANKING] = isGroup && System.Array.Exists(GameData.Instance.rankingRewardData, (RankingRewardData x) => x != null && x.nRankingKind == RankingRewardData.E_RANKING_KIND.GROUP_TOTAL_SCORE);
		isShowTab[SELECT_TAB.PERSONAL_TOTAL_SCORE] = System.Array.Exists(GameData.Instance.pointRewardData, (PointRewardData x) => x != null && x.nRewardKind == PointRewardData.E_REWARD_KIND.PERSONAL);
		isShowTab[SELECT_TAB.GROUP_TOTAL_SCORE] = isGroup && System.Array.Exists(GameData.Instance.pointRewardData, (PointRewardData x) => x != null && x.nRewardKind == PointRewardData.E_REWARD_KIND.GROUP);
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		// In co-op mode the redraw is triggered by a change in the event's total, while the text
		// shows nNowScore. N0 adds group separators for the current culture, for example 12,345.
		if (isEventCoopReward)
		{
			if (nScoreDisp != GameWorkData.Instance.dataCoopEvent.nCoopPointTotal)
			{
				objNowScore.ChangeText("現在の永楽銭総入手数：".Localize() + nNowScore.ToString("N0"));
				nScoreDisp = GameWorkData.Instance.dataCoopEvent.nCoopPointTotal;
			}
		}
		else
		{
			if (nScoreDisp != nNowScore)
			{
				objNowScore.ChangeText("個人Pt：".Localize() + nNowScore.ToString("N0") + "Pt");
				nScoreDisp = nNowScore;
			}
			// The group label is drawn only once the player's group has been found.
			if (rankingGroup != null && nGroupScoreDisp != nNowGroupScore)
			{
				objNowGroupScore.ChangeText(rankingGroup.name + "\n累積Pt：".Localize() + nNowGroupScore.ToString("N0") + "Pt");
				nGroupScoreDisp = nNowGroupScore;
			}
		}
	}

	/// <summary>
	/// Cancel destroys the whole window. A tab name switches tabs only when that tab is not already
	/// selected, which avoids a redundant UpdateTabs.
	/// </summary>
	public void OnPushButton(string name)
	{
		if (name == "Cancel")
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else if (name == "Tab_PointReward" && nSelectTab != SELECT_TAB.PERSONAL_TOTAL_SCORE)
		{
			nSelectTab = SELECT_TAB.PERSONAL_TOTAL_SCORE;
			UpdateTabs();
		}
		else if (name == "Tab_RankingReward" && nSelectTab != SELECT_TAB.PERSONAL_RANKING)
		{
			nSelectTab = SELECT_TAB.PERSONAL_RANKING;
			UpdateTabs();
		}
		else if (name == "Tab_GroupPointReward" && nSelectTab != SELECT_TAB.GROUP_TOTAL_SCORE)
		{
			nSelectTab = SELECT_TAB.GROUP_TOTAL_SCORE;
			UpdateTabs();
		}
		else if (name == "Tab_GroupMemberScore" && nSelectTab != SELECT_TAB.GROUP_MEMBER_SCORE_RANKING)
		{
			nSelectTab = SELECT_TAB.GROUP_MEMBER_SCORE_RANKING;
			UpdateTabs();
		}
		else if (name == "Tab_GroupTotalScore" && nSelectTab != SELECT_TAB.GROUP_TOTAL_SCORE_RANKING)
		{
			nSelectTab = SELECT_TAB.GROUP_TOTAL_SCORE_RANKING;
			UpdateTabs();
		}
	}

	/// <summary>
	/// The selected tab's button is disabled and drawn dark, the others are enabled, and only the
	/// selected list is active. The group buttons are null-checked, and each group ranking list is
	/// given its ranking kind before being shown or hidden.
	/// </summary>
	private void UpdateTabs()
	{
		bool isPoint = nSelectTab == SELECT_TAB.PERSONAL_TOTAL_SCORE;
		buttonTabPoint.enable = !isPoint;
		buttonTabPoint.textObject.SetObjectColor((!isPoint) ? GameColor.FixText : GameColor.Dark);
		pointReward.gameObject.SetActive(isPoint);
		bool isRanking = nSelectTab == SELECT_TAB.PERSONAL_RANKING;
		buttonTabRanking.enable = !isRanking;
		buttonTabRanking.textObject.SetObjectColor((!isRanking) ? GameColor.FixText : GameColor.Dark);
		rankingReward.gameObject.SetActive(isRanking);
		bool isGroupPoint = nSelectTab == SELECT_TAB.GROUP_TOTAL_SCORE;
		if (buttonTabGroupPoint != null)
		{
			buttonTabGroupPoint.enable = !isGroupPoint;
			buttonTabGroupPoint.textObject.SetObjectColor((!isGroupPoint) ? GameColor.FixText : GameColor.Dark);
			groupPointReward.gameObject.SetActive(isGroupPoint);
		}
		bool isGroupMember = nSelectTab == SELECT_TAB.GROUP_MEMBER_SCORE_RANKING;
		if (buttonTabGroupMemberScore != null)
		{
			buttonTabGroupMemberScore.enable = !isGroupMember;
			buttonTabGroupMemberScore.textObject.SetObjectColor((!isGroupMember) ? GameColor.FixText : GameColor.Dark);
			groupMemberPointRankingReward.nDisplayRankingKind = RankingRewardData.E_RANKING_KIND.GROUP_MEMBER_SCORE;
			groupMemberPointRankingReward.gameObject.SetActive(isGroupMember);
		}
		bool isGroupTotal = nSelectTab == SELECT_TAB.GROUP_TOTAL_SCORE_RANKING;
		if (buttonTabGroupTotalScore != null)
		{
			buttonTabGroupTotalScore.enable = !isGroupTotal;
			buttonTabGroupTotalScore.textObject.SetObjectColor((!isGroupTotal) ? GameColor.FixText : GameColor.Dark);
			groupTotalPointRankingReward.nDisplayRankingKind = RankingRewardData.E_RANKING_KIND.GROUP_TOTAL_SCORE;
			groupTotalPointRankingReward.gameObject.SetActive(isGroupTotal);
		}
	}

	/// <summary>
	/// The group ranking tabs have no help text and fall through to an empty string.
	/// </summary>
	public override string GetHelpMessage()
	{
		if (nSelectTab == SELECT_TAB.PERSONAL_TOTAL_SCORE)
		{
			if (isEventCoopReward)
			{
				return "永楽銭で得られる報酬一覧です。".Localize();
			}
			return "Ptで得られる報酬一覧です。".Localize();
		}
		if (nSelectTab == SELECT_TAB.PERSONAL_RANKING)
		{
			return "ランキングの最終順位で得られる報酬一覧です。".Localize();
		}
		if (nSelectTab == SELECT_TAB.GROUP_TOTAL_SCORE)
		{
			return "軍勢内で獲得されたPtの累積で得られる報酬一覧です。".Localize();
		}
		return string.Empty;
	}

	/// <summary>
	/// Turns co-op mode on only while the event data is valid. Nothing here turns it off again.
	/// </summary>
	public void EnableEventCoopRewardMode()
	{
		if (GameWorkData.Instance.dataCoopEvent.isValid())
		{
			isEventCoopReward = true;
		}
	}

	public bool isEventCoopRewardMode()
	{
		return isEventCoopReward;
	}
}
