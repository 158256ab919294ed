/*
 * Supplies one subject list to SelectDlgBase. Both lists walk the whole collaboMissionSubjectPair
 * array, and isClearList decides which entries each keeps: received ones or the rest. Rejected
 * entries come back as null. It sorts by nSortID and opens reward status windows on detail
 * requests.
 */
using UnityEngine;

public class CollaboMissionSubjectSelect : SelectDlgBase< CollaboMissionSubjectSelectItem, CollaboMissionSubjectPairDataOne >
{
	public bool isClearList;
	public GameObject objDetail;

	//-----------------------------
	//		生成できる数の取得.
	//-----------------------------
	protected override int GetItemNum()
	{
		// This is the full array length, not the filtered count. GetItemData returns null for the
		// indices this list leaves out.
		if( GameWorkData.Instance == null 
			|| GameWorkData.Instance.collaboMission == null 
			|| GameWorkData.Instance.collaboMission.collaboMissionSubjectPair == null ){
			return 0;
		}
		return GameWorkData.Instance.collaboMission.collaboMissionSubjectPair.Length;
	}

	//-----------------------------
	//		項目データの取得.
	//-----------------------------
	protected override CollaboMissionSubjectPairDataOne GetItemData( int nID )
	{
		if( GameWorkData.Instance == null 
			|| GameWorkData.Instance.collaboMission == null ){
			return null;
		}
		if( GameWorkData.Instance.collaboMission.collaboMissionSubjectPair == null ){
			return null;
		}
		// Without a user record every entry is null, so both lists are empty.
		if( GameWorkData.Instance.collaboMission.collaboMissionUser == null ){
			return null;
		}

		if( 0 <= nID && nID < GameWorkData.Instance.collaboMission.collaboMissionSubjectPair.Length ){
			var data = GameWorkData.Instance.collaboMission.collaboMissionSubjectPair[ nID ];
			if(data != null ){
				// Each entry lands in exactly one list: the clear list when isRewardSend is true,
				// the other list when it is false.
				if(isClearList){
					if(GameWorkData.Instance.collaboMission.collaboMissionUser.isRewardSend(data.szTriggerID) == true){
						return data;
					}	
					
				}else{
					if(GameWorkData.Instance.collaboMission.collaboMissionUser.isRewardSend(data.szTriggerID) == false){
						return data;
					}					
				}
			}
		}
		return null;
	}

	//-----------------------------
	//		ソート.
	//-----------------------------
	protected override int GetItemSortResult( CollaboMissionSubjectPairDataOne data1, CollaboMissionSubjectPairDataOne data2 )
	{
		// Sorts in descending order. With data1 at 5 and data2 at 2 the result is -3, so under the
		// usual sign convention 5 comes before 2.
		return data2.nSortID - data1.nSortID;
	}

	//-----------------------------
	//		詳細処理.
	//-----------------------------
	protected override void OnDetail( CollaboMissionSubjectPairDataOne data )
	{
		// Only one status window opens at a time. Reward types without a case open nothing.
		if( objDetail != null ){
			return;
		}

		GiftData.E_GIFT_TYPE nType = (GiftData.E_GIFT_TYPE)data.nRewardType;
		switch( nType ){
		case GiftData.E_GIFT_TYPE.PLAYER:
			{
				var player = ConstData.Instance.playerData[data.nRewardID];
				objDetail = KTUIRoot.PlayerStatus( player ).gameObject;
			}
			break;
		case GiftData.E_GIFT_TYPE.WEAPON:
			{
				var weapon = ConstData.Instance.weaponData[data.nRewardID];
				objDetail = KTUIRoot.ItemStatusConstData( weapon ).gameObject;
			}
			break;
		case GiftData.E_GIFT_TYPE.SENGOKU:
			{
				var weapon = ConstData.Instance.sengokuEquipData[data.nRewardID];
				objDetail = KTUIRoot.ItemStatusConstData( weapon ).gameObject;
			}
			break;
		case GiftData.E_GIFT_TYPE.CONSUMABLE:
			{
				var weapon = ConstData.Instance.consumablesData[data.nRewardID];
				objDetail = KTUIRoot.ItemStatusConstData( weapon ).gameObject;
			}
			break;
		case GiftData.E_GIFT_TYPE.WARGOD:
			{
				var data2 = ConstData.Instance.warGodData[data.nRewardID];;
				objDetail = KTUIRoot.WarGodStatus( data2 ).gameObject;
			}
			break;		
		}
	}
}
