/*
 * Lists a dungeon's special rules in a popup. GetFeatureList builds a map from localized titles to
 * descriptions, holding only rules that differ from the defaults, at most four entries.
 * UpdateLayout writes these entries into the four title and detail text pairs and closes the popup
 * when there is no detail or no rule.
 */
using System.Collections.Generic;
using UnityEngine;

public static class DungeonFeatureFunc
{
	public static Dictionary<string, string> GetFeatureList(ConstDungeonDetail detail)
	{
		Dictionary<string, string> lists = new Dictionary<string, string>();

		// ゲームオーバー時のコンティニュー不可.
		if (detail.isContinueNG == true) {
			string strKey = "コンティニュー不可".Localize();
			string strText = "コンティニューすることができない".Localize();
			lists.Add(strKey, strText);
		}

		// 出現スキルマス数.
		int skillPosNum = detail.nSkillPosNum;
		// Only a skill-square count different from the standard count (BattleSkillPos.nCreateSkillPos) is a special rule.
		if (skillPosNum != BattleSkillPos.nCreateSkillPos) {
			string strKey = "スキルマス数変化".Localize();
			string strText = "ターン開始時に出現するスキルマス数が".Localize()
				+ skillPosNum + "になる".Localize();
			lists.Add(strKey, strText);
		}

		// 出現派生マス遅延.
		int disp1 = detail.damageDisp1;
		int disp2 = detail.damageDisp2;
		// A non-zero value in either delay counts as the delayed damage-square rule.
		if (disp1 != 0 || disp2 != 0) {
			string strKey = "ダメージマス遅延".Localize();
			string strText = "武将の移動を開始した後にダメージマスが表示される".Localize();
			lists.Add(strKey, strText);
		}

		// 制限時間自動減少.
		if (detail.thinkingTime == false) {
			string strKey = "制限時間自動減少".Localize();
			string strText = "各戦闘の２ターン目以降、ターン開始と同時に制限時間が減り始める".Localize();
			lists.Add(strKey, strText);
		}

		return lists;
	}
}

public class DungeonFeaturePopup : ExMonoBehaviour {

	public ConstDungeonDetail	detail;

	public GameObject			objTitle1;
	public GameObject			objTitle2;
	public GameObject			objTitle3;
	public GameObject			objTitle4;

	public GameObject			objDetail1;
	public GameObject			objDetail2;
	public GameObject			objDetail3;
	public GameObject			objDetail4;

	public void UpdateLayout()
	{
		if (detail == null) {
			gameObject.Close();
			return;
		}

		Dictionary<string, string> lists = DungeonFeatureFunc.GetFeatureList(detail);
		if (lists.Count == 0) {
			gameObject.Close();
			return;
		}

		// Slots are filled in the dictionary's key order, and slots beyond the entry count keep
		// their previous text.
		List<string> keys = new List<string>(lists.Keys);

		if (1 <= lists.Count) {
			objTitle1.ChangeText(keys[0]);
			objDetail1.ChangeText(lists[keys[0]]);
		}
		
		if (2 <= lists.Count) {
			objTitle2.ChangeText(keys[1]);
			objDetail2.ChangeText(lists[keys[1]]);
		}
		
		if (3 <= lists.Count) {
			objTitle3.ChangeText(keys[2]);
			objDetail3.ChangeText(lists[keys[2]]);
		}
		
		if (4 <= lists.Count) {
			objTitle4.ChangeText(keys[3]);
			objDetail4.ChangeText(lists[keys[3]]);
		}
	}

	/// <summary>
	/// The layout is built only here, so a detail assigned later needs another call to
	/// UpdateLayout.
	/// </summary>
	protected override void OnStart() {
		base.OnStart();

		UpdateLayout();

	}

	protected override void OnUpdate() {
		base.OnUpdate();

	}

	public void OnPushButton(string name) {
		switch (name) {
			case "Cancel":
				gameObject.Close();
				break;
		}
	}
}
