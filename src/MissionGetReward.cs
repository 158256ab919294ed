/*
 * Shows a popup confirming a received reward. Start runs MissionDetail.SetRewardInfo for the icon
 * or general face, then writes a received message that includes count and unit only when the
 * returned count is above zero. `mission` must be assigned before Start runs.
 */
using UnityEngine;

public class MissionGetReward : MonoBehaviour {
	public GameObject objExplain;
	public GameObject objRewardNum;
	public GameObject objPlayerFacePos;
	public GameObject prefabPlayerFace;
	public ItemIcon itemIcon;
	
	public MissionDataOne mission {
		get;
		set;
	}
	
	void Start () {
		string rewardName;
		int rewardNum;
		string rewardUnit;
		
		MissionDetail.SetRewardInfo(mission, itemIcon, objPlayerFacePos, prefabPlayerFace,
			out rewardName, out rewardNum, out rewardUnit);
		
		string s;
		if(rewardNum > 0){
			s = string.Format("{0} {1}{2}を\n受け取りました。".Localize(), rewardName, rewardNum.ToString("N0"), rewardUnit);
		}else{
			s = string.Format("{0}を\n受け取りました。".Localize(), rewardName);
		}
		objExplain.ChangeText(s);
	}

	public void OnPushButton(string name)
	{
		if(name == "Back"){
			gameObject.Close();
		}
	}
}
