/*
 * Detail popup for one excursion subject. Start shows the reward name, the completion state and
 * the reward icon, and the get button forwards the subject to objReciever as an OnGetReward
 * message. The static SetRewardInfo is shared with the list rows and the reward popup. It either
 * picks an item icon or spawns a general's face, and returns the name, count and unit to print.
 */
using UnityEngine;

// 探索お題一覧 - 受注/報酬確定
public class ExcursionSubjectDetail : MonoBehaviour
{
	// 説明
	public GameObject		objExplain;
	// 進捗率
	public GameObject		objProgressText;
	public KTUIBar			barProgress;
	// 報酬名
	public GameObject		objRewardName;
	// 報酬額
	public GameObject		objRewardNum;
	// 達成済表示
	public GameObject		objComplete;

	// 受取ボタン
	public GameObject		objGetButton;

	// プレイヤー顔用ペアレント
	public GameObject		objPlayerFacePos;
	// 顔用プレファブ
	public GameObject		prefabPlayerFace;

	// アイテム画像用
	public ItemIcon			itemIcon;

	// 報酬受渡先
	public GameObject objReciever{get;set;}
		// 対象情報
	public ExcursionSubjectData subject{get;set;}

	void Start( )
	{
		objExplain.ChangeText(subject.RewardName);


		// The progress bar is always hidden here. objComplete and objGetButton are only ever
		// switched on, so their hidden state comes from the prefab.
		barProgress.gameObject.SetActive(false);

		// "達成"、"受取済"表示
		if(subject.isGetReward)
		{
			objComplete.ChangeText(StringExtension.Localize("受取済"));
			objComplete.SetActive(true);
		}
		else if(subject.isComplete)
		{
			objComplete.ChangeText(StringExtension.Localize("達成！"));
			objComplete.SetActive(true);

			// The get button appears only for a subject that is complete but not yet received,
			// because the isGetReward branch is checked first.
			objGetButton.SetActive(true);
		}

		// 報酬情報
		string strRewardName;
		int nRewardNum;
		string strRewardUnit;
		SetRewardInfo(subject,itemIcon,objPlayerFacePos,prefabPlayerFace,out strRewardName,out nRewardNum,out strRewardUnit);
		// A count of 0 prints the name alone. For example, a single weapon shows only its name,
		// while three show the name, 3 and the unit.
		if(nRewardNum>0)
		{
			objRewardName.ChangeText(strRewardName+" "+nRewardNum.ToString("N0")+strRewardUnit);
		}
		else
		{
			objRewardName.ChangeText(strRewardName);
		}
	}

	/// <summary>
	/// Back closes the popup. The get button sends the subject to objReciever; the message is
	/// ignored when no receiver is set or when no component handles OnGetReward.
	/// </summary>
	public void	OnPushButton(string name)
	{
		if(name=="Back")
		{
			gameObject.Close();
		}
		else if(name==objGetButton.name&&objReciever!=null)
		{
			// 報酬受渡
			objReciever.SendMessage("OnGetReward",subject,SendMessageOptions.DontRequireReceiver);
		}
	}

	// 報酬情報表示
	public static void SetRewardInfo(ExcursionSubjectData subject,ItemIcon item,GameObject objFacePos,GameObject prefabFace,out string rewardName,out int rewardNum,out string rewardUnit)
	{
		// The icon object is shown again first, because the General branch may have hidden the
		// same ItemIcon on an earlier call. Types not listed in the switch leave the name and unit
		// empty and the count unchanged.
		rewardName=string.Empty;
		rewardUnit=string.Empty;
		item.gameObject.SetActive(true);

		// rewardNum starts as the raw count. Credit and FriendPoint keep that count but get no
		// unit.
		rewardNum=(int)subject.RewardNum;
		RewardOneShotType stockType=(RewardOneShotType)subject.RewardTypeID;
		switch(stockType)
		{
		case RewardOneShotType.Stone:

			item.iconID=92;
			rewardName=StringExtension.Localize("貴石");
			rewardUnit=StringExtension.Localize("個");
			break;
		case RewardOneShotType.EmployTicket:

			item.iconID=93;
			rewardName=StringExtension.Localize("勾玉");
			rewardUnit=StringExtension.Localize("個");
			break;
		case RewardOneShotType.SearchTicket:
			
			item.iconID=95;
			rewardName=StringExtension.Localize("名将紹介状");
			rewardUnit=StringExtension.Localize("個");
			break;
		case RewardOneShotType.Credit:
			
			item.iconID=91;
			rewardName=StringExtension.Localize("クレジット");
			break;
		case RewardOneShotType.FriendPoint:
			
			item.iconID=96;
			rewardName=StringExtension.Localize("支援ポイント");
			break;
			
		case RewardOneShotType.General:
			
			// Every General call instantiates another face under objFacePos, resets it to the
			// local origin and unit scale, and gives it a PlayerData that carries only the reward
			// item ID.
			var objFace=GameObject.Instantiate(prefabFace) as GameObject;
			objFace.ToChildObject(objFacePos);
			objFace.transform.localPosition=Vector3.zero;
			objFace.transform.localScale=Vector3.one;
			var playerData=new PlayerData();
			playerData.id=(int)subject.RewardItemID;
			objFace.GetComponent<PlayerFace>().playerData=playerData;

			rewardName=subject.RewardName;

			// For several generals, the icon stays but its Frame child is hidden and the unit is
			// 人. For one general, the icon is hidden and the count is zeroed, so callers print the
			// name alone.
			if(rewardNum>1)
			{
				item.gameObject.FindFromNameInChild("Frame").SetActive(false);
				rewardUnit=StringExtension.Localize("人");
			}
			else
			{
				item.gameObject.SetActive(false);
				rewardNum=0;
			}
			break;
			
		case RewardOneShotType.SengokuEquip:

			// The icon comes from the equipment constants indexed by RewardItemID. A count of 1
			// becomes 0 so the number is left out, the same as in the Weapon and Item cases.
			item.iconID=ConstData.Instance.sengokuEquipData[(int)subject.RewardItemID].nIcon;
			rewardName=subject.RewardName;
			rewardNum=(rewardNum>1)? rewardNum:0;
			rewardUnit=StringExtension.Localize("個");
			break;
		case RewardOneShotType.Weapon:
			
			item.iconID=ConstData.Instance.weaponData[(int)subject.RewardItemID].nIcon;
			rewardName=subject.RewardName;
			rewardNum=(rewardNum>1)? rewardNum:0;
			rewardUnit=StringExtension.Localize("個");
			break;
		case RewardOneShotType.Item:
			
			// For consumables, the icon ID is the entry's nKind rather than an nIcon field.
			item.iconID=ConstData.Instance.consumablesData[(int)subject.RewardItemID].nKind;
			rewardName=subject.RewardName;
			rewardNum=(rewardNum>1)? rewardNum:0;
			rewardUnit=StringExtension.Localize("個");
			break;
		}
	}
}
