/*
 * Shows one session row. When the item data changes, it builds the date text, or shows an empty
 * placeholder if the data is null. Update rewrites the status label every frame from the session's
 * status and entry flag.
 */
using System;
using UnityEngine;

public class RankMatchSessionSelectItem : SelectDlgItemBase< RankMatchSessionData > {
	// UI
	public GameObject objText;
	public GameObject objStatus;
	public GameObject objEmpty;

	public void SetText(string text) {
		objText.ChangeText(text);
	}

	protected override void OnChangeItemData() {
		if( itemData == null ) {
			objText.SetActive(false);
			objStatus.SetActive(false);
			objEmpty.SetActive(true);
		} else {
			objText.SetActive(true);
			objStatus.SetActive(true);
			objEmpty.SetActive(false);

			DateTime dstart = itemData.dStartTime.Display;
			// The end time is the start time plus nBattleTime minutes, e.g. a start of 20:00 with
			// 30 gives 20:30. Only the time of day is printed for the end.
			DateTime dend = itemData.dStartTime.Display.AddMinutes(GameWorkData.Instance.rankMatchEvent.nBattleTime);

			string text = string.Format(StringExtension.Localize("第{0}戦 {1}～{2}"), itemData.nDisplayID, dstart.ToYearlessShortString(), dend.ToTimeString());
			objText.ChangeText(text);
		}
	}

	private void Update() {
		if( itemData != null ) {
			string text = string.Empty;

			// A status not listed leaves the label empty. Entry is the only status whose label
			// depends on bEntered.
			switch( itemData.Status ) {
			case RankMatchSessionData.SessionStatus.Pending:
				text = StringExtension.Localize("受付前");
				break;
			case RankMatchSessionData.SessionStatus.Entry:
				if( itemData.bEntered ) {
					text = StringExtension.Localize("参加中");
				} else {
					text = StringExtension.Localize("受付中");
				}

				break;
			case RankMatchSessionData.SessionStatus.Matching:
				text = StringExtension.Localize("編成中");
				break;
			case RankMatchSessionData.SessionStatus.Battle:
				text = StringExtension.Localize("作戦中");
				break;
			case RankMatchSessionData.SessionStatus.Finish:
				text = StringExtension.Localize("終了");
				break;
			}

			objStatus.ChangeText(text);
		}
	}
}
