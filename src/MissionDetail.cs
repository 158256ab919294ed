/*
 * Shows a popup with the details of one mission. Start fills it from `mission`, which the creator
 * must assign before Start runs. The explanation, progress text and bar, completion label and
 * reward line all come from that mission. The get button forwards the mission to `objReciever`
 * through SendMessage("OnGetReward"). SetRewardInfo is static and shared with the reward-received
 * popup, turning a reward type into an icon, name, count and unit. Update redraws the
 * remaining-time label but only rewrites the text when the displayed value changes.
 */
using UnityEngine;

public class MissionDetail : MonoBehaviour {
	public GameObject objExplain;
	public GameObject objProgressText;
	public GameObject objRewardName;
	public GameObject objRewardNum;
	public GameObject objComplete;
	public GameObject objGetButton;
	
	public GameObject objPlayerFacePos;
	public GameObject prefabPlayerFace;
	
	public KTUIBar barProgress;
	public ItemIcon itemIcon;
	public GameObject objRemainTime;

	public GameObject objReciever {
		get;
		set;
	}

	public MissionDataOne mission {
		get;
		set;
	}

	/// <summary>
	/// Last countdown value shown, as a marker: -1 ended, 0 under a minute, int.MaxValue a year or
	/// more, otherwise the minute, hour or day count for its band. int.MinValue matches none, so
	/// the first Update always writes text.
	/// </summary>
	private int nTimePrev = int.MinValue;
	
	void Start () {
		objExplain.ChangeText(mission.explain);
		if(objRemainTime != null)
			objRemainTime.SetActive(mission.endTime != null);
		// Progress, completion and reward are filled only when conditionParam is above zero;
		// otherwise those objects keep their prefab state.
		if(mission.conditionParam > 0){
			// Progress since conditionParamStart, clamped between 0 and conditionParam. Example:
			// num 17, start 10, param 5 gives 7, clamped to 5, shown as "5/5".
			int nReach = GameMath.MinMax(mission.num - mission.conditionParamStart, 0, mission.conditionParam);
			objProgressText.ChangeText(string.Format("{0}/{1}", nReach, mission.conditionParam));
			// At zero progress the bar is hidden instead of being drawn at rate 0.
			if(nReach <= 0){
				barProgress.gameObject.SetActive(false);
			}else{
				barProgress.rate = (float)nReach / (float)mission.conditionParam;
			}
			// A claimed reward takes precedence over an achieved one. The get button is shown only
			// when the goal is reached but not yet claimed.
			if(mission.isGetReward) {
				objComplete.ChangeText("受取済".Localize());
				objComplete.SetActive(true);
			} else if(nReach >= mission.conditionParam){
				objComplete.ChangeText("達成！".Localize());
				objComplete.SetActive(true);
				objGetButton.SetActive(true);
			}
			
			string rewardName;
			int rewardNum;
			string rewardUnit;
			SetRewardInfo(mission, itemIcon, objPlayerFacePos, prefabPlayerFace,
				out rewardName, out rewardNum, out rewardUnit);
			
			// SetRewardInfo zeroes the count for generals and for single equipment, weapons or
			// items, so then only the name is shown.
			if(rewardNum > 0){
				objRewardName.ChangeText(rewardName + " " +  rewardNum.ToString("N0") + rewardUnit);
			}else{
				objRewardName.ChangeText(rewardName);
			}
		}
	}

	public void OnPushButton(string name)
	{
		if(name == "Back"){
			gameObject.Close();
		}else if(name == objGetButton.name && objReciever != null){
			objReciever.SendMessage("OnGetReward", mission, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Shows the item icon by default and fills the outputs according to m.rewardType. An unlisted
	/// type leaves name and unit empty and the count as m.rewardNum.
	/// </summary>
	public static void SetRewardInfo(MissionDataOne m, ItemIcon item, GameObject objFacePos, GameObject prefabFace,
		out string rewardName, out int rewardNum, out string rewardUnit){
		rewardName = string.Empty;
		rewardUnit = string.Empty;
		item.gameObject.SetActive(true);
		rewardNum = m.rewardNum;
		switch(m.rewardType){
		case RewardOneShotType.Stone:
			item.iconID = ItemIcon.STONE_ICON;
			rewardName = "貴石".Localize();
			rewardUnit = "個".Localize();
			break;
		case RewardOneShotType.EmployTicket:
			item.iconID = ItemIcon.EMPLOY_TICKET_ICON;
			rewardName = "勾玉".Localize();
			rewardUnit = "個".Localize();
			break;
		case RewardOneShotType.SearchTicket:
			item.iconID = ItemIcon.SCROLL_ICON;
			rewardName = "名将紹介状".Localize();
			rewardUnit = "個".Localize();
			break;
		case RewardOneShotType.Credit:
			item.iconID = ItemIcon.CREDIT_ICON;
			rewardName = "クレジット".Localize();
			// Credit and FriendPoint get no unit, so callers append the count alone.
			break;
		case RewardOneShotType.FriendPoint:
			item.iconID = ItemIcon.FP_ICON;
			rewardName = "支援ポイント".Localize();
			break;
		case RewardOneShotType.General:
			// A new face is instantiated on every call, parented under objFacePos and reset to
			// local origin and unit scale.
			GameObject objFace = Instantiate(prefabFace) as GameObject;
			objFace.ToChildObject(objFacePos);
			objFace.transform.localPosition = new Vector3(0,0,0);
			objFace.transform.localScale = new Vector3(1,1,1);
			// Only the id is set on a fresh PlayerData; that is what the face component receives.
			PlayerData dataTemp = new PlayerData();
			dataTemp.id = m.rewardID;
			objFace.GetComponent<PlayerFace>().playerData = dataTemp;
			rewardName = ConstData.Instance.playerData[m.rewardID].name;
			item.gameObject.SetActive(false);
			// Count cleared and the item icon hidden above, so callers show only the general's
			// name.
			rewardNum = 0;
			break;
		case RewardOneShotType.SengokuEquip:
			item.iconID = ConstData.Instance.sengokuEquipData[m.rewardID].nIcon;
			rewardName = ConstData.Instance.sengokuEquipData[m.rewardID].name;
			rewardNum = (rewardNum <= 1)? 0: rewardNum;		//1個何かは表示しない
			rewardUnit = "個".Localize();
			break;
		case RewardOneShotType.Weapon:
			item.iconID = ConstData.Instance.weaponData[m.rewardID].nIcon;
			rewardName = ConstData.Instance.weaponData[m.rewardID].name;
			rewardNum = (rewardNum <= 1)? 0: rewardNum;		//1個何かは表示しない
			rewardUnit = "個".Localize();
			break;
		case RewardOneShotType.Item:
			item.iconID = ConstData.Instance.consumablesData[m.rewardID].nKind;
			rewardName = ConstData.Instance.consumablesData[m.rewardID].name;
			rewardNum = (rewardNum <= 1)? 0: rewardNum;		//1個何かは表示しない
			rewardUnit = "個".Localize();
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Seconds left = endTime.Actual minus server time, banded into a label. Example: 5000 s falls
	/// under 36000, 5000/60 = 83 minutes, shown as 1 hour 23 minutes. 200000 s falls under a week,
	/// 200000/3600 = 55 hours, shown as 2 days 7 hours.
	/// </summary>
	private void Update () {
		if(objRemainTime != null && mission.endTime != null){
			double total = (mission.endTime.Actual - NetworkDateTime.ServerTimeNow).TotalSeconds;

			string s = null;
			int timeN = int.MaxValue;
			// Totals too large for an int keep int.MaxValue and land in the last band, which
			// clears the label.
			if(total < int.MaxValue){
				timeN = (int)total;
			}
			
			// On expiry the get button's KTUIButton is disabled once, guarded by the -1 marker.
			if(total < 0){
				if(nTimePrev != -1){
					s = "終了".Localize();
					nTimePrev = -1;
					KTUIButton btn = objGetButton.GetComponent<KTUIButton>();
					if(btn != null)
						btn.disable = true;
				}
			}else if(timeN < 60){
				if(nTimePrev != 0){
					s = "まもなく終了".Localize();
					nTimePrev = 0;
				}
			}else if(timeN < 3600){
				timeN /= 60;
				if(nTimePrev != timeN){
					s = string.Format("あと {0}分".Localize(), timeN);
					nTimePrev = timeN;
				}
			}else if(timeN < 3600 * 10){
				timeN /= 60;
				if(nTimePrev != timeN){
					s = string.Format("あと {0}時間{1}分".Localize(), timeN / 60, timeN % 60);
					nTimePrev = timeN;
				}
			}else if(timeN < 86400){
				timeN /= 3600;
				if(nTimePrev != timeN){
					s = string.Format("あと {0}時間".Localize(), timeN);
					nTimePrev = timeN;
				}
			}else if(timeN < 86400 * 7){
				timeN /= 3600;
				if(nTimePrev != timeN){
					s = string.Format("あと {0}日{1}時間".Localize(), timeN / 24, timeN % 24);
					nTimePrev = timeN;
				}
			}else if(timeN < 86400 * 365){
				timeN /= 86400;
				if(nTimePrev != timeN){
					s = string.Format("あと {0}日".Localize(), timeN);
					nTimePrev = timeN;
				}
			}else{
				if(nTimePrev != int.MaxValue){
					s = string.Empty;
					nTimePrev = int.MaxValue;
				}
			}
			
			// s stays null when the value is unchanged, so the label is written only on change.
			if(s != null){
				objRemainTime.ChangeText(s);
			}
		}
	}
}
