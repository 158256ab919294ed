/*
 * Shows the score breakdown of the current battle's ranking result as a list dialog. Rows come
 * from the rankingScoreDetail array in GameData, and only rows with a positive score are kept. The
 * total score is written to the Evaluation_Param text when the dialog starts. The sort settings
 * live in one static object shared by every instance. SetMode_View must run before the list is
 * filled, because in None mode the item count is zero.
 */
using UnityEngine;

public class BattleReport_EventEvaluationListMain : SelectDlgBase<BattleReport_EventEvaluationListItem, BattleReportData.RankingScoreDetail>
{
	/// <summary>
	/// These strings name the handlers for selection and cancel that are passed to the base dialog.
	/// </summary>
	public BattleReport_EventEvaluationListMain()
	{
		this.mode = BattleReport_EventEvaluationListMain.Mode.None;
		this.methodSelected = "OnSelectItem";
		this.methodCanceled = "OnCancelSelectItem";
	}

	public BattleReport_EventEvaluationListMain.Mode mode { get; private set; }

	public override SelectDlgBase<BattleReport_EventEvaluationListItem, BattleReportData.RankingScoreDetail>.SelectDlgSettings GetSettings()
	{
		// The shared settings are created lazily on first request.
		if (BattleReport_EventEvaluationListMain.__Settings == null)
		{
			BattleReport_EventEvaluationListMain.ResetSettings();
		}
		return BattleReport_EventEvaluationListMain.__Settings;
	}

	/// <summary>
	/// Only the sort type is reset here, so the narrow type and reverse flag keep their earlier
	/// values until SetSettingsInside overwrites them.
	/// </summary>
	public static void ResetSettings()
	{
		if (BattleReport_EventEvaluationListMain.__Settings == null)
		{
			BattleReport_EventEvaluationListMain.__Settings = new SelectDlgBase<BattleReport_EventEvaluationListItem, BattleReportData.RankingScoreDetail>.SelectDlgSettings();
		}
		BattleReport_EventEvaluationListMain.__Settings.nSortType = 1;
	}

	/// <summary>
	/// This dereferences the static settings directly, so ResetSettings must have created them
	/// first, as SetMode_View does.
	/// </summary>
	private void SetSettingsInside(int sortType, int narrowType, bool bReverseSort)
	{
		BattleReport_EventEvaluationListMain.__Settings.nSortType = sortType;
		BattleReport_EventEvaluationListMain.__Settings.nNarrowType = narrowType;
		BattleReport_EventEvaluationListMain.__Settings.isReverseSort = bReverseSort;
		base.SetSortButtonText();
	}

	protected override void OnAwake()
	{
		base.OnAwake();
	}

	protected override void OnStart()
	{
		base.OnStart();
		// The total is cast to int and printed without group separators, unlike the per-row
		// scores.
		GameObjectExtension.ChangeText(base.gameObject, "Evaluation_Param", ((int)GameData.Instance.battleReportData.rankingResult.score).ToString());
	}

	public void SetMode_View()
	{
		this.mode = BattleReport_EventEvaluationListMain.Mode.View;
		BattleReport_EventEvaluationListMain.ResetSettings();
		// Sort type 1 is SortType.Default, with narrow type -1 and no reversed order.
		this.SetSettingsInside(1, -1, false);
	}

	protected override int GetItemNum()
	{
		BattleReport_EventEvaluationListMain.Mode mode = this.mode;
		if (mode != BattleReport_EventEvaluationListMain.Mode.View)
		{
			return 0;
		}
		// A missing detail array gives an empty list instead of an exception.
		if (GameData.Instance.battleReportData.rankingResult.rankingScoreDetail == null)
		{
			return 0;
		}
		return GameData.Instance.battleReportData.rankingResult.rankingScoreDetail.Length;
	}

	protected override BattleReportData.RankingScoreDetail GetItemData(int nID)
	{
		BattleReport_EventEvaluationListMain.Mode mode = this.mode;
		if (mode != BattleReport_EventEvaluationListMain.Mode.View)
		{
			return null;
		}
		// nID is used as a direct array index, so it must be below the Length returned by
		// GetItemNum.
		return GameData.Instance.battleReportData.rankingResult.rankingScoreDetail[nID];
	}

	protected override bool isAdd(BattleReportData.RankingScoreDetail rankingScoreDetail)
	{
		BattleReport_EventEvaluationListMain.Mode mode = this.mode;
		if (mode != BattleReport_EventEvaluationListMain.Mode.View)
		{
			return true;
		}
		// Details with zero or negative scores are left out, so a score of 0 never produces a row.
		return rankingScoreDetail.score > 0;
	}

	protected override bool isEnabled(BattleReportData.RankingScoreDetail rankingScoreDetail, out string text)
	{
		text = null;
		BattleReport_EventEvaluationListMain.Mode mode = this.mode;
		// This evaluates to true in every mode, so no row is ever disabled.
		return mode != BattleReport_EventEvaluationListMain.Mode.View || true;
	}

	protected override void OnAddItem()
	{
		BattleReport_EventEvaluationListMain.Mode mode = this.mode;
		if (mode != BattleReport_EventEvaluationListMain.Mode.View)
		{
		}
		base.OnAddItem();
	}

	protected override int GetItemSortResult(BattleReportData.RankingScoreDetail rankingScoreDetail, BattleReportData.RankingScoreDetail rankingScoreDetailComp)
	{
		int result = 0;
		// Settings from SetMode_View give nSortType 1, which casts to SortType.Default.
		BattleReport_EventEvaluationListMain.SortType nSortType = (BattleReport_EventEvaluationListMain.SortType)base.GetSettings().nSortType;
		if (nSortType == BattleReport_EventEvaluationListMain.SortType.Default)
		{
		}
		// Every pair compares as equal, so this method never reorders the rows.
		return result;
	}

	public void CoopEventMode()
	{
		// The heading text is replaced with the localized string for this key.
		GameObjectExtension.ChangeText(this.objEvaluation_Text, StringExtension.Localize("報酬永楽銭"));
	}

	private static SelectDlgBase<BattleReport_EventEvaluationListItem, BattleReportData.RankingScoreDetail>.SelectDlgSettings __Settings;

	public GameObject objEvaluation_Text;

	public enum Mode
	{
		None,
		View
	}

	protected enum SortType
	{
		None,
		Default
	}
}
