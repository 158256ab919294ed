/*
 * Fills one row of the evaluation list from a score detail: the name goes to one text object and
 * the score to another, and both renderers are hidden when the row has no data.
 */
using UnityEngine;

public class BattleReport_EventEvaluationListItem : SelectDlgItemBase<BattleReportData.RankingScoreDetail>
{
	private void Update()
	{
	}

	protected override void OnChangeItemData()
	{
		if (this.itemData == null)
		{
			this.objectItemKind.GetComponent<Renderer>().enabled = false;
			this.objectItemPoint.GetComponent<Renderer>().enabled = false;
		}
		else
		{
			GameObjectExtension.ChangeText(this.objectItemKind, string.Format(this.itemData.name, new object[0]));
			this.objectItemKind.GetComponent<Renderer>().enabled = true;
			// The N0 format adds group separators and no decimals, so a score of 12345 shows as
			// "12,345" in a culture that uses commas.
			GameObjectExtension.ChangeText(this.objectItemPoint, this.itemData.score.ToString("N0"));
			this.objectItemPoint.GetComponent<Renderer>().enabled = true;
			// Rows flagged as event bonus get their score text tinted yellow.
			if (this.itemData.isEventBonus)
			{
				GameObjectExtension.SetObjectColor(this.objectItemPoint, GameColor.YellowNum);
			}
		}
	}

	public GameObject objectItemKind;

	public GameObject objectItemPoint;
}
