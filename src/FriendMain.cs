/*
 * Drives the friend top menu scene. OnAwake blanks the last scene button's name, hooks the help
 * text, and starts the network fetch of friend command data through SendMessage. On success,
 * unless GameController reports a pending data update, the result goes into GameData and the fetch
 * time is stored. AttachNumber then waits a frame and moves the "NewMsg" badge onto the
 * receive-message menu item with the count of new messages, or hides the badge. Network failure
 * sends the player to the title with the error code, and each menu button name maps to one scene
 * change.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


// 友人ページトップメニュー
public class FriendMain : SceneMainBase
{
	const int dataUpdatePeriod = 5;

	#region basic

	//---------------------------------------------------
	protected override void OnAwake()
	{
		// This runs ahead of base.OnAwake, so any base setup that reads sceneButtons already sees
		// the empty name, and AttachNumber's name match never hits this entry.
		sceneButtons[sceneButtons.Length-1].buttonName = "";

		base.OnAwake();

		Hook_HelpMessage();

		// SendMessage calls StartProcess by name on every component of this GameObject, which
		// starts the fetch coroutine.
		SendMessage("StartProcess");
	}

	public void StartProcess()
	{
		StartCoroutine( GetFriendCommandData() );
	}

	System.Collections.IEnumerator GetFriendCommandData()
	{
		AsyncProcess	processClass = new AsyncProcess( new AsyncProcess_Network<
		NetworkSendData_GetData_FriendCommand, NetworkRecieveData_GetData >
			(	new
			NetworkSendData_GetData_FriendCommand()
			) );

		yield return processClass.WaitEnd();

		if( processClass.isSuccess == true )
		{
			// When CheckUpdateData returns true, the coroutine stops and the fetched data is
			// discarded without updating GameData or the badge.
			if( GameController.Instance.CheckUpdateData() == true )	yield break;

			AsyncProcess_ResultData_Network<NetworkRecieveData_GetData>	networkResultData = processClass.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetData>;

			// データを受け取る
			GameData.Instance.RecieveData( networkResultData.recieveData.gd );

			// 最終更新時間
			GameWorkData.Instance.dLastFriendUpdateTime = System.DateTime.Now;

			StartCoroutine( AttachNumber() );
		}
		else
		{
			// エラー
			GameController.Instance.SceneReply_Error_GotoTitle( processClass.m_nErrorCode, true );
		}
	}

	//---------------------------------------------------
	System.Collections.IEnumerator GetGiftData()
	{
		// This works like GetFriendCommandData with the gift request instead, but it does not
		// touch the last friend update time.
		AsyncProcess	processClass = new AsyncProcess( new AsyncProcess_Network<
			NetworkSendData_GetData_GiftData, NetworkRecieveData_GetData >
			(	new
			NetworkSendData_GetData_GiftData()
			) );

		yield return processClass.WaitEnd();

		if( processClass.isSuccess == true )
		{
			if( GameController.Instance.CheckUpdateData() == true )	yield break;

			AsyncProcess_ResultData_Network<NetworkRecieveData_GetData>	networkResultData = processClass.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetData>;

			// データを受け取る
			GameData.Instance.RecieveData( networkResultData.recieveData.gd );

			StartCoroutine( AttachNumber() );
		}
		else
		{
			// エラー
			GameController.Instance.SceneReply_Error_GotoTitle( processClass.m_nErrorCode, true );
		}
	}
	
	//---------------------------------------------------
	protected override void OnStart()
	{
		base.OnStart();

		MouseManager_InputPlane.Instance.EnableKey( MouseManager_InputPlane.KeyDisableReason.SwitchScene );

		SoundManager.Instance.PlayBGM(BGM_PACK_ID.Home);
	}

	//---------------------------------------------------
	System.Collections.IEnumerator	AttachNumber()
	{
		// Waiting one frame lets the UI finish its setup before the badge is moved and counted.
		yield return null;//so that all UI states has been proceeded.

		int nNewMsg = GameData.Instance.giftData.GetNewMsgNum();

		GameObject rNewMsg = GameObjectExtension.FindFromNameInChild( gameObject, "NewMsg", int.MaxValue );
		if( 0 < nNewMsg )
		{
			for( int i = 0; i < sceneButtons.Length; i++ )
			{
				if( sceneButtons[i].buttonName == "Button_FriendReceiveMessage" )
				{
					// For the matching index i, the badge takes the item's layer, is parented
					// under "Item_i", and sits at local y 0.3, z -1.0. For example, if the
					// receive-message button is sceneButtons[2], the badge goes under "Item_2".
					rNewMsg.SetLayerChildAll( GameObjectExtension.FindFromNameInChild( gameObject, "Item_" + i, int.MaxValue ), 0 );
					rNewMsg.transform.parent = GameObjectExtension.FindFromNameInChild( gameObject, "Item_" + i, int.MaxValue ).transform;
					rNewMsg.transform.localPosition = new Vector3( rNewMsg.transform.localPosition.x, 0.3f, -1.0f );
				}
			}

			// 表示
			rNewMsg.SetActive( true );

			GameObject rNewMsgNum = GameObjectExtension.FindFromNameInChild( rNewMsg, "Text", int.MaxValue );
			rNewMsgNum.ChangeText( nNewMsg.ToString() );
		}
		else
		{
			rNewMsg.SetActive( false );
		}
	}

	//---------------------------------------------------
	public void OnPushButton( string name )
	{
		// Each handled name ends in a return, and an unknown name does nothing.
		if( name == "Back" )
		{
			GameController.Instance.SceneReply_Friend_Cancel();
			return;
		}

		if( name == "Button_FriendSummary" )
		{
			GameController.Instance.ChangeScene( GameController.GameScene.FriendList, false );
			return;
		}
		if( name == "Button_FriendSearch" )
		{
			GameController.Instance.ChangeScene( GameController.GameScene.FriendSearch, false );
			return;
		}
		if( name == "Button_FriendInvitation" )
		{
			GameController.Instance.ChangeScene( GameController.GameScene.FriendInvite, false );
			return;
		}
		if( name == "Button_FriendReceiveMessage" )
		{
			GameController.Instance.ChangeScene( GameController.GameScene.FriendMsg, false );
			return;
		}
	}


	//---------------------------------------------------
	public override string GetHelpMessage()
	{
		return StringExtension.Localize("友人の確認や検索、メッセージの送信ができます。");
	}


	//---------------------------------------------------
	#endregion
}
