/*
 * Runs the message scene with two tabs, received messages and incoming friend requests, each
 * backed by its own GiftListSelectMain list. OnStart builds both lists, hides the request list,
 * shows the message tab as selected and calls RefreshButton. A tab press sets tabState, and
 * ChangeTab then swaps the visible list, tab enablement and tab text colours before calling
 * RefreshButton. RefreshButton shows the active tab's count against its limit, 100 messages or 50
 * pending requests, and RefreshTabCount updates the new-item badges on both tabs. Each tab's
 * objects are used directly when the inspector field is set; otherwise they are found by a name
 * path under objTab2 on every call.
 */
using UnityEngine;


// フレンドのメッセージ
public class FriendMsgMain : SceneMainBase
{
	/// <summary>
	/// tabState starts at the first member, eMessage, which matches the message tab that OnStart
	/// shows.
	/// </summary>
	enum ETabState
	{
		eMessage,
		eFriendRequest,
	}


	public GameObject	objTab2;
	public GameObject	objMsgList;
	public GameObject	objFriendReqList;
	public GameObject	objCountTitle;
	public GameObject	objCountMax;
	public GameObject	objCountParam;
	public GameObject	objTabMsg;
	public GameObject	objTabFriendReq;
	public GameObject	objMsgParent;
	public GameObject	objMsgText;
	public GameObject	objMsgParentText;
	public GameObject	objFriendParent;
	public GameObject	objFriendText;
	public GameObject	objFriendParentText;

//---------------------------------------------------
	ETabState			tabState;


	//---------------------------------------------------
	protected override void	OnAwake()
	{
		base.OnAwake();

		Hook_HelpMessage();
	}


	//---------------------------------------------------
	protected override void OnStart()
	{
		base.OnStart();
		MouseManager_InputPlane.Instance.EnableKey( MouseManager_InputPlane.KeyDisableReason.SwitchScene );


		// The counter title is set here and set again by RefreshButton for whichever tab is
		// active.
		GameObjectExtension.FindFromNameInChildWithCache( gameObject, "Count_Title", ref objCountTitle, int.MaxValue ).ChangeText( "メッセージ".Localize() );
		// Both lists are built up front, so switching tabs only toggles visibility and does not
		// rebuild data.
		objMsgList.GetComponent<GiftListSelectMain>().MakeGiftList();
		objMsgList.GetComponent<GiftListSelectMain>().UI_List.UpdateProcess( true );

		objFriendReqList.GetComponent<GiftListSelectMain>().MakeGiftList();
		objFriendReqList.GetComponent<GiftListSelectMain>().UI_List.UpdateProcess( true );

		// tab
		objFriendReqList.SetActive( false );
		// The tab of the visible list is disabled as a button, so pressing it again does nothing.
		// The other tab stays pressable.
		GameObjectExtension.FindFromNameInChildWithCache(objTab2, "Tab_Msg", ref objTabMsg, int.MaxValue).GetComponent<KTUIButton>().disable = true;
		GameObjectExtension.FindFromNameInChildWithCache(objTab2, "Tab_FriendReq", ref objTabFriendReq, int.MaxValue).GetComponent<KTUIButton>().disable = false;

		// The check treats an unassigned or destroyed Unity object as false, and the name lookup
		// below is the fallback.
		if(objMsgText)
		{
			GameObjectExtension.SetObjectColor(objMsgText, GameColor.Dark);
		}
		else
		{
			GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChild( GameObjectExtension.FindFromNameInChild( objTab2, "Tab_Msg", int.MaxValue ), "Text", int.MaxValue ), GameColor.Dark );
		}
		if(objFriendText)
		{
			GameObjectExtension.SetObjectColor(objFriendText, GameColor.FixText);  // フォントのカラー変更
		}
		else
		{
			GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChild( GameObjectExtension.FindFromNameInChild( objTab2, "Tab_FriendReq", int.MaxValue ), "Text", int.MaxValue ), GameColor.FixText );  // フォントのカラー変更
		}

		RefreshButton();
	}
	
	// update button
	public void RefreshButton()
	{
		int oNum = 0;
		int maxNum = 0;
		if( tabState == ETabState.eMessage )
		{
			GameObjectExtension.FindFromNameInChildWithCache( gameObject, "Count_Title", ref objCountTitle, int.MaxValue ).ChangeText( "メッセージ".Localize() );

			// The shown limit text and maxNum are written separately, so the string and the number
			// must be changed together.
			GameObjectExtension.FindFromNameInChildWithCache( gameObject, "Count_Max", ref objCountMax, int.MaxValue ).ChangeText( "100" );
			oNum = GameData.Instance.giftData.GetMsgNum();
			maxNum = 100;
		}
		else
		{
			GameObjectExtension.FindFromNameInChildWithCache( gameObject, "Count_Title", ref objCountTitle, int.MaxValue ).ChangeText( "友人申請".Localize() );

			GameObjectExtension.FindFromNameInChildWithCache( gameObject, "Count_Max", ref objCountMax, int.MaxValue ).ChangeText( "50" );
			oNum = GameData.Instance.friendData.GetPendingNum();
			maxNum = 50;
		}
		GameObjectExtension.FindFromNameInChildWithCache( gameObject, "Count_Param", ref objCountParam, int.MaxValue ).ChangeText( oNum.ToString() );

		// Reaching the limit tints both count and max. For example, 100 of 100 messages, or 50 of
		// 50 requests, uses MinusValue, while 99 uses NormalText.
		if( oNum >= maxNum )
		{
			GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChildWithCache( gameObject, "Count_Param", ref objCountParam, int.MaxValue ), GameColor.MinusValue );
			GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChildWithCache( gameObject, "Count_Max", ref objCountMax, int.MaxValue ), GameColor.MinusValue );
		}
		else
		{
			GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChildWithCache( gameObject, "Count_Param", ref objCountParam, int.MaxValue ), GameColor.NormalText );
			GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChildWithCache( gameObject, "Count_Max", ref objCountMax, int.MaxValue ), GameColor.NormalText );
		}


		RefreshTabCount();
	}

	// refresh tab count
	private void RefreshTabCount()
	{
		// The message tab badge counts only what GetNewMsgNumWithoutFriend returns, and it is
		// hidden when that count is 0.
		int nNewNum = GameData.Instance.giftData.GetNewMsgNumWithoutFriend();

		if (nNewNum > 0)
		{
			// The assigned field is used first, and otherwise the badge is found each time through
			// the chain of name lookups.
			if(objMsgParent)
			{
				objMsgParent.SetActive( true );
			}
			else
			{
				GameObjectExtension.FindFromNameInChild( GameObjectExtension.FindFromNameInChild( objTab2, "Tab_Msg", int.MaxValue ), "MsgParent", int.MaxValue ).SetActive( true );
			}
			if(objMsgParentText)
			{
				objMsgParentText.ChangeText( nNewNum.ToString() );
			}
			else
			{
				GameObjectExtension.FindFromNameInChild( GameObjectExtension.FindFromNameInChild( GameObjectExtension.FindFromNameInChild( objTab2, "Tab_Msg", int.MaxValue ), "MsgParent", int.MaxValue ), "Text", int.MaxValue ).ChangeText( nNewNum.ToString() );
			}
		}
		else
		{
			if(objMsgParent)
			{
				objMsgParent.SetActive( false );
			}
			else
			{
				GameObjectExtension.FindFromNameInChild( GameObjectExtension.FindFromNameInChild( objTab2, "Tab_Msg", int.MaxValue ), "MsgParent", int.MaxValue ).SetActive( false );
			}
		}

		// The same show-or-hide logic runs for the friend request tab, counting new pending
		// requests.
		nNewNum = GameData.Instance.friendData.GetNewPendingNum();

		if (nNewNum > 0)
		{
			if(objFriendParent)
			{
				objFriendParent.SetActive( true );
			}
			else
			{
				GameObjectExtension.FindFromNameInChild( GameObjectExtension.FindFromNameInChild( objTab2, "Tab_FriendReq", int.MaxValue ), "FriendReqParent", int.MaxValue ).SetActive( true );
			}
			if(objFriendParentText)
			{
				objFriendParentText.ChangeText( nNewNum.ToString() );
			}
			else
			{
				GameObjectExtension.FindFromNameInChild( GameObjectExtension.FindFromNameInChild( GameObjectExtension.FindFromNameInChild( objTab2, "Tab_FriendReq", int.MaxValue ), "FriendReqParent", int.MaxValue ), "Text", int.MaxValue ).ChangeText( nNewNum.ToString() );
			}
		}
		else
		{
			if(objFriendParent)
			{
				objFriendParent.SetActive( false );
			}
			else
			{
				GameObjectExtension.FindFromNameInChild( GameObjectExtension.FindFromNameInChild( objTab2, "Tab_FriendReq", int.MaxValue ), "FriendReqParent", int.MaxValue ).SetActive( false );
			}
		}
	}

	//---------------------------------------------------
	// ボタンが押された時の処理
	// This process when you press the button
	public void OnPushButton(string name)
	{
		// Both tab names only change tabState and redraw. Back hands control to GameController.
		if(name == "Back")
		{
			GameController.Instance.SceneReply_FriendMsg_Cancel();
		}
		// タブ
		else if(name == "Tab_Msg")
		{
			tabState = ETabState.eMessage;
			ChangeTab();
		}
		else if(name == "Tab_FriendReq")
		{
			tabState = ETabState.eFriendRequest;
			ChangeTab();
		}
	}

	public void ChangeTab()
	{
		// Both branches set the same objects in mirror image, so a new tab would need its own
		// list, button and text colour handling here.
		switch( tabState )
		{
		case ETabState.eMessage:
			// 表示調整
			// タブ
			objMsgList.SetActive(true);
			objFriendReqList.SetActive(false);

			GameObjectExtension.FindFromNameInChildWithCache(objTab2, "Tab_Msg", ref objTabMsg, int.MaxValue).GetComponent<KTUIButton>().disable = true;
			GameObjectExtension.FindFromNameInChildWithCache(objTab2, "Tab_FriendReq", ref objTabFriendReq, int.MaxValue).GetComponent<KTUIButton>().disable = false;

			if(objMsgText)
			{
				GameObjectExtension.SetObjectColor(objMsgText, GameColor.Dark);
			}
			else
			{
				GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChild( GameObjectExtension.FindFromNameInChild( objTab2, "Tab_Msg", int.MaxValue ), "Text", int.MaxValue ), GameColor.Dark );
			}
			if(objFriendText)
			{
				GameObjectExtension.SetObjectColor(objFriendText, GameColor.FixText);  // フォントのカラー変更
			}
			else
			{
				GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChild( GameObjectExtension.FindFromNameInChild( objTab2, "Tab_FriendReq", int.MaxValue ), "Text", int.MaxValue ), GameColor.FixText );  // フォントのカラー変更
			}
			break;

		case ETabState.eFriendRequest:
			// 表示調整
			// タブ
			objMsgList.SetActive(false);
			objFriendReqList.SetActive(true);

			GameObjectExtension.FindFromNameInChildWithCache(objTab2, "Tab_Msg", ref objTabMsg, int.MaxValue).GetComponent<KTUIButton>().disable = false;
			GameObjectExtension.FindFromNameInChildWithCache(objTab2, "Tab_FriendReq", ref objTabFriendReq, int.MaxValue).GetComponent<KTUIButton>().disable = true;

			if(objMsgText)
			{
				GameObjectExtension.SetObjectColor(objMsgText, GameColor.FixText);  // フォントのカラー変更
			}
			else
			{
				GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChild( GameObjectExtension.FindFromNameInChild( objTab2, "Tab_Msg", int.MaxValue ), "Text", int.MaxValue ), GameColor.FixText );  // フォントのカラー変更
			}
			if(objFriendText)
			{
				GameObjectExtension.SetObjectColor(objFriendText, GameColor.Dark);
			}
			else
			{
				GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChild( GameObjectExtension.FindFromNameInChild( objTab2, "Tab_FriendReq", int.MaxValue ), "Text", int.MaxValue ), GameColor.Dark );
			}
			break;
		}

		// update button
		RefreshButton();
	}

	public override string GetHelpMessage()
	{
		// The limits in the help text match the 100 and 50 used in RefreshButton.
		return StringExtension.Localize("受信メッセージや、受信中の友人申請を確認できます。\t受信メッセージ上限は100件で、超えると古いものから順に削除されます。\t受信中の友人申請上限は50件で、上限に達していると友人申請を受けなくなります。");
	}
}
