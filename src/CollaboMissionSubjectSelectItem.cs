/*
 * Fills one list row when its item data changes. It sets the name and the received or achieved
 * label, then calls CollaboMissionSubjectDetail.SetRewardInfo with a null receiver for any
 * player-face button.
 */
using UnityEngine;

public class CollaboMissionSubjectSelectItem : SelectDlgItemBase<CollaboMissionSubjectPairDataOne>
{
	public GameObject objName;
	public GameObject objProgressText;

	public GameObject objComplete;
	public KTUIBar objBar;

	public ItemIcon itemIcon;

	public GameObject objRewardNum;

	public GameObject objFaceParent;
	public GameObject prefabPlayerFace;

	//-----------------------------
	//		アイテムデータ変更時に呼ばれる.
	//-----------------------------
	protected override void OnChangeItemData()
	{
		objName.ChangeText( itemData.szName );

		// The progress text and bar are always hidden in rows.
		objProgressText.SetActive (false);
		objBar.gameObject.SetActive (false);

		bool isComplete = false;
		bool isGetReward = false;
		if(GameWorkData.Instance.collaboMission.collaboMissionUser != null){
			if(GameWorkData.Instance.collaboMission.collaboMissionUser.isComplete(itemData.szTriggerID) == true){
				isComplete = true;
			}
			if(GameWorkData.Instance.collaboMission.collaboMissionUser.isRewardSend(itemData.szTriggerID) == true){
				isGetReward = true;
			}
		}

		// Received wins over achieved. Unlike the popup, rows have no get button.
		if(isGetReward == true){
			objComplete.ChangeText( "受取済".Localize());
			objComplete.SetActive(true);
		}else if(isComplete == true){
			objComplete.ChangeText( "達成！".Localize() );
			objComplete.SetActive(true);
		}

		string rewardName;
		int rewardNum;
		string rewardUnit;

		CollaboMissionSubjectDetail.SetRewardInfo (itemData, itemIcon, objFaceParent, prefabPlayerFace, null, out rewardName,out rewardNum, out rewardUnit);

		// objRewardNum is hidden when the new count is 0, so a reused row does not keep an old count.
		if (rewardNum > 0) {
			objRewardNum.SetActive(true);
			// Plain ToString, so 1500 shows as 1500 here, while the popup shows 1,500.
			objRewardNum.ChangeText( rewardNum.ToString() );
		} else {
			objRewardNum.SetActive(false);
		}
	}
}
