/*
 * Fills one subject row: the subject name from the constant table, a completion label, and the
 * reward icon and count from ExcursionSubjectDetail.SetRewardInfo.
 */
using UnityEngine;

// 探索お題一覧 - 各課題項目
public class ExcursionSubjectSelectItem : SelectDlgItemBase<ExcursionSubjectData>
{
	// 課題名用オブジェクト
	public GameObject	objName;

	// "達成済"、"受取済"表示用
	public GameObject	objProgressText;
	public GameObject	objComplete;
	public KTUIBar		objBar;

	// 報酬顔/物品アイコン用
	public ItemIcon	itemIcon;

	// 報酬額
	public GameObject		objRewardNum;

	// 報酬顔用ペアレント
	public GameObject		objFaceParent;
	public GameObject		prefabPlayerFace;
	protected override void	OnChangeItemData()
	{
		// 課題名取得
		ConstExcursionSubject cons=ConstData.Instance.excursionSubject[(int)itemData.SubjectID];
		objName.ChangeText((cons!=null)?cons.name:"なし");

		// The progress text, bar and completion label are hidden first, so a row reused for
		// another subject starts clean. Only the completion label is shown again below.
		objProgressText.SetActive(false);
		objBar.gameObject.SetActive(false);
		objComplete.SetActive(false);


		// "達成"、"受取済"表示
		if(itemData.isGetReward)
		{
			objComplete.ChangeText(StringExtension.Localize("受取済"));
			objComplete.SetActive(true);
		}
		else if(itemData.isComplete)
		{
			objComplete.ChangeText(StringExtension.Localize("達成！"));
			objComplete.SetActive(true);
		}

		// 報酬アイコン取得
		string strRewardName;
		int nRewardNum;
		string strRewardUnit;
		// For general rewards, each call adds another face instance under objFaceParent.
		ExcursionSubjectDetail.SetRewardInfo(itemData,itemIcon,objFaceParent,prefabPlayerFace,out strRewardName,out nRewardNum,out strRewardUnit);
		// objRewardNum is hidden when the count is 0, so a reused item does not keep the previous
		// number.
		if(nRewardNum>0)
		{
			objRewardNum.SetActive(true);
			objRewardNum.ChangeText(nRewardNum.ToString());
		}
		else
		{
			objRewardNum.SetActive(false);
		}
	}
}
