/*
 * Shows one mission subject in a popup. Start reads subject, which the opener sets before it runs,
 * and marks the subject as received or achieved from the user's mission record. It fills the
 * reward through the static SetRewardInfo, which list rows also call. The get button passes the
 * subject back to objReciever as OnGetReward. A long press opens one status window for the reward,
 * held in objDetail.
 */
using UnityEngine;

public class CollaboMissionSubjectDetail : MonoBehaviour
{
	// UI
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

	/// <summary>
	/// Holds the reward status window; while it is non-null, long presses open nothing new.
	/// </summary>
	private GameObject objDetail;

	// パラメータ
	public GameObject objReciever{ get; set; }
	public CollaboMissionSubjectPairDataOne subject{ get; set; }

	//-----------------------------
	//		初期化.
	//-----------------------------
	private void Start()
	{

		objExplain.ChangeText(subject.szExplanation);
		barProgress.gameObject.SetActive(false);

		// With no user record both flags stay false, so no label and no get button appear.
		bool isComplete = false;
		bool isGetReward = false;
		if(GameWorkData.Instance.collaboMission.collaboMissionUser != null){
			if(GameWorkData.Instance.collaboMission.collaboMissionUser.isComplete(subject.szTriggerID) == true){
				isComplete = true;
			}
			if(GameWorkData.Instance.collaboMission.collaboMissionUser.isRewardSend(subject.szTriggerID) == true){
				isGetReward = true;
			}

		}
		// Received wins over achieved, so the get button shows only for subjects that are achieved
		// but not yet received.
		if(isGetReward == true){
			objComplete.ChangeText( "受取済".Localize());
			objComplete.SetActive(true);
		}else if(isComplete == true){
			objComplete.ChangeText( "達成！".Localize() );
			objComplete.SetActive(true);
			objGetButton.SetActive(true);
		}

		string rewardName;
		int rewardNum;
		string rewardUnit;

		SetRewardInfo (subject, itemIcon, objPlayerFacePos, prefabPlayerFace, gameObject, out rewardName,out rewardNum, out rewardUnit);

		// A zero count shows the name alone. N0 adds group separators, so a count of 1500 shows as
		// 1,500 in comma cultures.
		if (rewardNum > 0) {
			objRewardName.ChangeText (rewardName + " " + rewardNum.ToString("N0") + rewardUnit);
		} else {
			objRewardName.ChangeText (rewardName);
		}
	}

	//-----------------------------
	//		ボタン処理.
	//-----------------------------
	public void OnPushButton( string name )
	{
		if( name == "Back" ){
			gameObject.Close();
		}else if( name == objGetButton.name ){
			if(objReciever != null){
				// DontRequireReceiver keeps this quiet if the receiver has no OnGetReward method.
				objReciever.SendMessage( "OnGetReward", subject, SendMessageOptions.DontRequireReceiver );
			}
		}
	}
	//-----------------------------
	//		ボタン処理.
	//-----------------------------
	public void OnPushButtonLong( string name )
	{
		// "PlayerFace(Clone)" matches the name Unity gives an instance of a prefab named
		// PlayerFace, which SetRewardInfo creates for player rewards.
		if (name == "PlayerFace(Clone)" || name == "RewardIcon"){
			if( objDetail != null ){
				return;
			}
			// Reward types without a case here, such as RESOURCE, open no window.
			GiftData.E_GIFT_TYPE nType = (GiftData.E_GIFT_TYPE)subject.nRewardType;
			switch( nType ){
			case GiftData.E_GIFT_TYPE.PLAYER:
				{
					var player = ConstData.Instance.playerData[subject.nRewardID];
					objDetail = KTUIRoot.PlayerStatus( player ).gameObject;
				}
				break;
			case GiftData.E_GIFT_TYPE.WEAPON:
				{
					var weapon = ConstData.Instance.weaponData[subject.nRewardID];
					objDetail = KTUIRoot.ItemStatusConstData( weapon ).gameObject;
				}
				break;
			case GiftData.E_GIFT_TYPE.SENGOKU:
				{
					var weapon = ConstData.Instance.sengokuEquipData[subject.nRewardID];
					objDetail = KTUIRoot.ItemStatusConstData( weapon ).gameObject;
				}
				break;
			case GiftData.E_GIFT_TYPE.CONSUMABLE:
				{
					var weapon = ConstData.Instance.consumablesData[subject.nRewardID];
					objDetail = KTUIRoot.ItemStatusConstData( weapon ).gameObject;
				}
				break;
			case GiftData.E_GIFT_TYPE.WARGOD:
				{
					var data = ConstData.Instance.warGodData[subject.nRewardID];
					objDetail = KTUIRoot.WarGodStatus( data ).gameObject;
				}
				break;				
			}
		}
	}

	/// <summary>
	/// Fills the icon and the three outputs from the subject's reward type. rewardNum comes back as
	/// 0 whenever no count should be shown. Player rewards also create a face under objFacePos,
	/// whose button reports to objReceiver.
	/// </summary>
	public static void SetRewardInfo(CollaboMissionSubjectPairDataOne subject,ItemIcon item,GameObject objFacePos,GameObject prefabFace ,GameObject objReceiver, out string rewardName ,out int rewardNum, out string rewardUnit){
		rewardName = string.Empty;
		rewardUnit = string.Empty;
		// Re-enabled first because the PLAYER and WARGOD branches hide the icon and a reused row
		// may have been such a reward.
		item.transform.parent.gameObject.SetActive (true);
		// Resource rewards keep this count as it is. The other types change it below.
		rewardNum = subject.nRewardNum;

		GiftData.E_GIFT_TYPE nType = (GiftData.E_GIFT_TYPE)subject.nRewardType;
		switch( nType ){
		case GiftData.E_GIFT_TYPE.RESOURCE:
			{
				// COOP_POINT and FORCE_POINT set no icon or name, so rewardName stays empty and
				// the caller shows only the count.
				var resType = (GiftData.E_RESOURCE_TYPE)subject.nRewardID;
				switch (resType) {
				case GiftData.E_RESOURCE_TYPE.CREDIT:
					item.iconID = 91;
					rewardName = "クレジット".Localize();
					break;
				case GiftData.E_RESOURCE_TYPE.STONE:
					item.iconID = 92;
					rewardName = "貴石".Localize();
					rewardUnit = "個".Localize();
					break;	
				case GiftData.E_RESOURCE_TYPE.FRIEND_POINT:
					item.iconID = 96;
					rewardName = "支援ポイント".Localize();
					break;	
				case GiftData.E_RESOURCE_TYPE.SEARCH_TICKET:
					item.iconID = 95;
					rewardName = "名将紹介状".Localize();
					rewardUnit = "個".Localize();
					break;	
				case GiftData.E_RESOURCE_TYPE.EMPLOY_TICKET:
					item.iconID = 93;
					rewardName = "勾玉".Localize();
					rewardUnit = "個".Localize();
					break;	
				case GiftData.E_RESOURCE_TYPE.COOP_POINT:
					break;
				case GiftData.E_RESOURCE_TYPE.FORCE_POINT:
					break;	
				}
			}
			break;
		case GiftData.E_GIFT_TYPE.WEAPON:
			{
				var weapon = ConstData.Instance.weaponData[subject.nRewardID];
				item.iconID = weapon.nIcon;
				rewardName = weapon.name;

				// A single item shows no count: 1 becomes 0, while 5 stays 5.
				rewardNum = rewardNum <= 1 ? 0 : rewardNum;
				rewardUnit = "個".Localize();
			}
			break;
		case GiftData.E_GIFT_TYPE.PLAYER:
			{
				// Each call adds a new face instance under objFacePos.
				var eff = GameObject.Instantiate( prefabFace );
				eff.ToChildObject(objFacePos);
				eff.transform.localPosition = Vector3.zero;
				eff.transform.localScale = Vector3.one;

				// Only id is set on this PlayerData before the face and the name read it.
				var player = new PlayerData();
				player.id = subject.nRewardID;
				eff.GetComponent<PlayerFace>().playerData = player;

				// The popup passes itself here so long presses reach it. List rows pass null.
				eff.GetComponent<KTUIButton>().messageReciever = objReceiver;

				rewardName  = player.name;

				// The item icon is hidden in both branches. A count of 2 or more gets the person
				// unit; otherwise the count becomes 0.
				if (rewardNum > 1) {
					item.transform.parent.gameObject.SetActive (false);
					rewardUnit = "人".Localize();
				}else{
					item.transform.parent.gameObject.SetActive (false);
					rewardNum = 0;
				}
			}
			break;
		case GiftData.E_GIFT_TYPE.CONSUMABLE:
			{
				var consume = ConstData.Instance.consumablesData[subject.nRewardID];
				item.iconID = consume.nKind;
				rewardName = consume.name;

				rewardNum = rewardNum <= 1 ? 0 : rewardNum;
				rewardUnit = "個".Localize();
			}
			break;
		case GiftData.E_GIFT_TYPE.SENGOKU:
			{
				var equip = ConstData.Instance.sengokuEquipData[subject.nRewardID];
				item.iconID = equip.nIcon;
				rewardName = equip.name;

				rewardNum = rewardNum <= 1 ? 0 : rewardNum;
				rewardUnit = "個".Localize();
			}
			break;					
		case GiftData.E_GIFT_TYPE.WARGOD:
			{
				// No item icon shows a war god, so the icon is hidden as for a player reward.
				item.transform.parent.gameObject.SetActive (false);
				rewardName = ConstData.Instance.warGodData[subject.nRewardID].name;

				rewardNum = rewardNum <= 1 ? 0 : rewardNum;
				rewardUnit = "個".Localize();
			}
			break;
		}
	}
}
