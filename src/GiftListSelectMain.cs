/*
 * Builds the scrolling list for received messages or friend requests. MakeGiftList clears the
 * KTUIList and gathers GiftData entries into addItemList according to isMsg and isFriendRequest.
 * FinishAdd sorts them newest first, adds one button per entry named with its index, routes button
 * presses back here and asks the parent to run RefreshButton. OnPushButton reads the index back
 * out of the button name to find the entry, so addItemList must keep the order the buttons were
 * made in until the next rebuild. A message entry opens a MsgInfo window, and a friend application
 * opens the FriendInfo popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

// メッセージ・友人申請のリストに関する処理
public class GiftListSelectMain : MonoBehaviour
{
	public bool					isMsg;
	public bool					isFriendRequest;

	// scroll
	public	KTUIList				UI_List;
	public GameObject				objListUIButton;
	public GameObject				objMsgInfo;
	public GameObject				parent;	//<scene

	#region private

	class AddItemListItems : IComparable
	{
		public GiftData	giftData;
		
		public AddItemListItems(GiftData giftData)
		{
			this.giftData	= giftData;
		}

		/// <summary>
		/// The arguments are compared in reverse, so Sort orders by dSendDate from newest to
		/// oldest. Any other object type compares as greater.
		/// </summary>
		public int CompareTo(object obj)
		{
			AddItemListItems other = obj as AddItemListItems;
			if(other != null)
			{
				return System.DateTime.Compare(other.giftData.dSendDate, this.giftData.dSendDate);
			}
			else return 1;
		}
	}

	/// <summary>
	/// The position of each entry in this list is the number in its button's name after FinishAdd
	/// has sorted it.
	/// </summary>
	ArrayList			addItemList = new ArrayList();
	#endregion

	//---------------------------------------------------
	// Use this for initialization
	void	Start()
	{
	}
	

	// Update is called once per frame
	void Update()
	{
	}


	//---------------------------------------------------
	public void AddListButton( GiftData giftData )
	{
		addItemList.Add(new AddItemListItems(giftData));
	}
	
	// リストに乗せる
	// List to put on
	public void FinishAdd( string buttonName )
	{
		// 時間でソートする
		addItemList.Sort();

		// The loop index becomes the name suffix. For example, the third sorted entry becomes
		// "Gift_2" when buttonName is "Gift".
		for (int i = 0, iCnt = addItemList.Count; i < iCnt; i++)
		{
			AddItemListItems item = (AddItemListItems)addItemList[i];

			GameObject buttonData = (GameObject)Instantiate(objListUIButton, new Vector3(0.0f, 0.0f, 0.0f),	Quaternion.identity);

			buttonData.name = buttonName + "_" + i;
			
			GiftButton giftButton = buttonData.GetComponentInChildren<GiftButton>();
			giftButton.giftData = item.giftData as GiftData;
			
			buttonData.GetComponent<KTUIListButton>().messageReciever = this.gameObject;
			UI_List.AddListItem(buttonData, 0);
		}

		// DontRequireReceiver keeps the call quiet when the parent has no RefreshButton method.
		parent.SendMessage("RefreshButton", null, SendMessageOptions.DontRequireReceiver);
	}

	//---------------------------------------------------
	// リストの作成
	public void MakeGiftList()
	{
		// Get rid of all the entries that were in the list before
		UI_List.DeleteAllItems();

		// Make a new list
		addItemList = new ArrayList();

		if( isMsg && isFriendRequest )
		{
			// フレンドリクエストのデータ追加
			if( 0 < GameData.Instance.friendData.GetRequestNum() )
			{
				// When both flags are set, each pending friend entry is wrapped in a new
				// FRIEND_APPLY GiftData. Its lastUpdateTime serves as the send date, so it sorts
				// alongside real gifts.
				for( int i = 0; i < GameData.Instance.friendData.Length; ++i )
				{
					FriendData rFriendData = GameData.Instance.friendData[i];
					if( rFriendData != null && rFriendData.eStatus == E_FRIEND_STATUS.PENDING )
					{
						GiftData rGiftData = new GiftData();
						rGiftData.eSenderType = GiftData.E_SENDER_TYPE.USER;
						rGiftData.eGiftType = GiftData.E_GIFT_TYPE.FRIEND_APPLY;
						rGiftData.nSenderID = rFriendData.user_id;
						rGiftData.senderInfo = rFriendData;
						rGiftData.dSendDate = rFriendData.lastUpdateTime;
						AddListButton( rGiftData );
					}
				}
			}
		}
		// メッセージとフレンドリクエストのデータ追加
		for (int i = GameData.Instance.giftData.Length - 1; 0 <= i; --i)
		{
			// Gifts are scanned from last to first. ArrayList.Sort is not stable, though, so
			// entries with equal dates may still end up in any order.
			GiftData giftData = GameData.Instance.giftData[i];
			if (giftData != null)
			{
				if( isMsg )
				{
					// With isMsg alone, only MSG gifts are listed. With both flags, stored gifts
					// are skipped and only the pending requests above appear.
					if( isFriendRequest == false && giftData.eGiftType == GiftData.E_GIFT_TYPE.MSG )
					{
						AddListButton(giftData);
					}
				}
				else
				{
					// The non-message list takes every gift type that comes after MSG in the
					// enum's order.
					if( GiftData.E_GIFT_TYPE.MSG< giftData.eGiftType)
					{
						AddListButton(giftData);
					}
				}
			}
		}

		FinishAdd("Gift");
	}
	
	public void ClearList()
	{
		UI_List.DeleteAllItems();
		addItemList = new ArrayList();
	}
	
	//---------------------------------------------------
	public void OnPushButton( string name )
	{
		// The index is parsed from the name FinishAdd gave the button, such as "Gift_3", and then
		// used to index addItemList.
		int listId = name.SplitNameInt(1, '_');

		AddItemListItems itemData = (AddItemListItems)addItemList[listId];
		
		GiftData		giftData = itemData.giftData as GiftData;
		
		if(giftData.eGiftType == GiftData.E_GIFT_TYPE.MSG)
		{
			GameObject data = (GameObject)Instantiate(objMsgInfo);
			data.GetComponent<MsgInfo>().giftData = giftData;
			data.GetComponent<MsgInfo>().parent = gameObject;
		}
		else
		if(giftData.eGiftType == GiftData.E_GIFT_TYPE.FRIEND_APPLY)
		{
			//Friend Information
			KTUIRoot.FriendInfo( giftData.senderInfo, gameObject, FriendInfo.E_MODE.NORMAL );
		}
	}

	
	/// <summary>
	/// フレンドリストの削除が完了したのでリストを作り直す
	/// </summary>
	public void OnFriendListRefresh()
	{
		// Rebuilding clears and refills the list from GameData, so the removed friend's entry
		// disappears.
		MakeGiftList();
	}

	
	/// <summary>
	/// フレンドの追加が完了したのでリストを作り直す
	/// </summary>
	public void OnFriendListRemake()
	{
		// This uses the same full rebuild as OnFriendListRefresh.
		MakeGiftList();
	}
}
