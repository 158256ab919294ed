/*
 * Takes a transfer code and a password, sends them to the server and switches the local user to
 * the account that comes back. OnUpdate keeps the decide button disabled while either edit box is
 * empty, and the decide button starts the SendDeviceChangeCode coroutine. A result of 0 loads the
 * received game data and runs ChangeUser. TO_OTHER_SERVER stores new server addresses and offers
 * four test servers, and OnSelectList turns the chosen one into a server switch. Setting
 * TitleMain.bEndDeviceChangeInput ends the input on success, on cancel or after a server choice.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 機種変更用引継ぎコード入力BOX
/// </summary>
public class DeviceChangeInputBox : ExMonoBehaviour
{
	// インスペクタ
	public GameObject objCodeInputBox;
	public GameObject objPasswordInputBox;
	public GameObject objButtonDecide;

	// 入力文字列ビューワ(整形用)
	public string strInputCode = string.Empty;
	public string strPassword = string.Empty;

	//--------------------------
	// ExMonoBehaviour
	//--------------------------
	protected override void OnStart()
	{
		base.OnStart();

		// ボタン非活性
		objButtonDecide.GetComponent<KTUIButton>().disable = true;
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		bool isDisable = false;
		// This runs every frame, so the button state follows the boxes. Only emptiness is tested,
		// not length or format.
		if ( objCodeInputBox.GetComponent<KTUIEditBox>().text == string.Empty ){
			// コード文字数が足りない場合はボタンOFF
			isDisable = true;
		}else if ( objPasswordInputBox.GetComponent<KTUIEditBox>().text == string.Empty ){
			// パスワードが足りない場合はボタンOFF
			isDisable = true;
		}

		// 決定ボタン判定
		objButtonDecide.GetComponent<KTUIButton>().disable = isDisable;
	}

	//------------------------
	// UI
	//------------------------
	// 決定ボタン
	protected void PushButtonDecide()
	{
		// The emptiness checks are repeated so a push never sends an empty code or password,
		// whatever the button's current state.
		if ( objCodeInputBox.GetComponent<KTUIEditBox>().text == string.Empty ){
			return;
		}
		if ( objPasswordInputBox.GetComponent<KTUIEditBox>().text == string.Empty ){
			return;
		}

		strInputCode = objCodeInputBox.GetComponent<KTUIEditBox>().text;
		strPassword = objPasswordInputBox.GetComponent<KTUIEditBox>().text;

		// WebAPI呼出
		StartCoroutine( SendDeviceChangeCode( strInputCode, strPassword ) );
	}


	public  void OnPushButton( string name )
	{
		if ( name == "Button_Decide" ){
			PushButtonDecide();
		}else if ( name == "Button_Cancel" ){
			TitleMain.bEndDeviceChangeInput = true;
		}
	}



	//------------------------
	// WebAPI通信
	//------------------------
	protected IEnumerator SendDeviceChangeCode( string strCode, string strPass )
	{
		var process = new AsyncProcess( new AsyncProcess_Network<NetworkSendData_DeviceChangeCodeInput,NetworkReceiveData_DeviceChangeCodeInput>( new NetworkSendData_DeviceChangeCodeInput( strCode , strPass ) ) );
		yield return process.WaitEnd();
		if ( process.isSuccess ){
			var ret = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_DeviceChangeCodeInput>;
			if ( ret.recieveData.result == 0 ){
				// Game data is loaded before ChangeUser, so the friend and gift arrays passed to
				// it are the ones just received. DeleteData_DeviceChange still runs after the
				// load.
				GameData.Instance.RecieveData( ret.recieveData.gd );

				// ユーザー変更処理(ディスク上のユーザー情報を差し替えて、該当のユーザーを特定し直す)
				ChangeUser( ret.recieveData.newUserID, ret.recieveData.inquiry_user_id, GameData.Instance.friendData, GameData.Instance.giftData );

				// 成功メッセージ
				string strMsg = "移行が完了しました\n今使用した引継ぎコードは\n再利用できませんので\nご注意ください".Localize();
				KTUIRoot.Message( strMsg );
				TitleMain.bEndDeviceChangeInput = true;

			}else if( ret.recieveData.result == (int)E_ERROR.TO_OTHER_SERVER ){
				// サーバーを跨ぐ場合は、UserIDが取れないため、タイトルに戻ってもらって、UserID取得から再実行
				NetConf.Instance.SaveReleaseSVAddress( string.Empty );	// リリース環境への通信テーブル追加部分をクリアしておく
				// The release address is blanked and the four test addresses from the reply are
				// stored before the list is shown.
				NetConf.Instance.SaveTestSV1Address( ret.recieveData.ts1a  );	// ディスクに新規URL保存
				NetConf.Instance.SaveTestSV2Address( ret.recieveData.ts2a );
				NetConf.Instance.SaveYMTestSV1Address( ret.recieveData.ym_ts1a  );
				NetConf.Instance.SaveYMTestSV2Address( ret.recieveData.ym_ts2a );
				var listTable = new SimpleSelect.Item[]{
					new SimpleSelect.Item( 0, "テストサーバー１"   ),
					new SimpleSelect.Item( 1, "テストサーバー２"       ),
					new SimpleSelect.Item( 2, "Y!Mテストサーバー１" ),
					new SimpleSelect.Item( 3, "Y!Mテストサーバー２"     ),
				};
				// The list is opened with this gameObject. OnSelectList maps item IDs 0 to 3 to
				// the same four servers, in this order.
				KTUIRoot.SimpleSelect( gameObject, listTable );

			}else{
				// リアルなエラー
				string strMsg = "そのコードとパスワードの\n組み合わせは存在しません\nもう一度入力してください".Localize();
				// Any other result code is treated as a wrong code and password pair. It only
				// shows a message, and the box stays open for another try.
				KTUIRoot.Message( strMsg, null, null, SE_ID.ButtonError );
			}
		}else{
			// A failed request, unlike a rejected code, sends the scene back to the title with the
			// process's error code.
			GameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode);
		}
	}

	// ユーザー変更
	public static void ChangeUser( string newUserID, string inquiry_user_id
								 , FriendData[] friends=null, GiftData[] gifts=null )
	{
		// ユーザーを変更
		NetConf.Instance.SaveUserID( newUserID, isAdEvent : false );
		// The user ID is saved with isAdEvent false (not a new user), and the inquiry ID is then saved
		// on its own from the server value.
		NetConf.Instance.SaveInquiryUserID( inquiry_user_id );

		// ローカルデータを削除
		DeleteData_DeviceChange();

		// Friend/Giftの情報を照引テーブルに記憶しておく
		LocalNewInfoData.Instance.arFriendIDList.Clear();
		// Both lists are cleared first, so a call without friends or gifts saves them empty. Null
		// entries are skipped.
		LocalNewInfoData.Instance.arGiftIDList.Clear();
		if ( friends != null ){
			foreach( var c in friends ){
				if ( c != null ){
					LocalNewInfoData.Instance.arFriendIDList.Add( c.user_id );
				}
			}
		}
		if ( gifts != null ){
			foreach( var c in gifts ){
				if ( c != null ){
					LocalNewInfoData.Instance.arGiftIDList.Add( c.nID );
				}
			}
		}
		LocalNewInfoData.Instance.Save();
	}

	/// <summary>
	/// Only battle progress and dungeonClearFlags_Hell are reset here; other local data is left as
	/// it is.
	/// </summary>
	public static void DeleteData_DeviceChange()
	{
		//Info情報は新しく持ってくる

		// 戦闘状態リセット
		GameController.Instance.DeleteBattleProgressData();

		//地獄クリア記憶
		GameData.Instance.dungeonClearFlags_Hell.ClearAll();
	}



	//---

	private void OnSelectList( SelectDlgBase<SimpleSelectItem, SimpleSelect.Item>.Result param )
	{
		switch( param.item.m_nID )
		{
		case 0:
			// The current user's IDs are stored under the server now in use before switching. The
			// chosen server's stored IDs then become the active user.
			SaveTestUserID( param.item.m_nID );
			NetConf.Instance.SetURLAndInfoURLAuto( NetConf.TestSV1Address );
			ChangeUser( NetConf.TestSV1UserID, NetConf.TestSV1InquiryUserID );
			break;
		case 1:
			SaveTestUserID( param.item.m_nID );
			NetConf.Instance.SetURLAndInfoURLAuto( NetConf.TestSV2Address );
			ChangeUser( NetConf.TestSV2UserID, NetConf.TestSV2InquiryUserID );
			break;
		case 2:
			SaveTestUserID( param.item.m_nID );
			NetConf.Instance.SetURLAndInfoURLAuto( NetConf.YMTestSV1Address );
			ChangeUser( NetConf.YMTestSV1UserID, NetConf.YMTestSV1InquiryUserID );
			break;
		case 3:
			SaveTestUserID( param.item.m_nID );
			NetConf.Instance.SetURLAndInfoURLAuto( NetConf.YMTestSV2Address );
			ChangeUser( NetConf.YMTestSV2UserID, NetConf.YMTestSV2InquiryUserID );
			break;
		}
		// This is set even when the ID matches no case, so the input always ends after a
		// selection.
		TitleMain.bEndDeviceChangeInput = true;
	}

	/// <summary>
	/// 現状記憶しているUSER_IDを記憶しておく
	/// </summary>
	private void SaveTestUserID( int id )
	{
		// The current SSL_URL picks which server's slot receives NetConf.UserID and InquiryUserID.
		// An address that matches none of the five stores nothing.
		if( NetConf.Instance.SSL_URL == NetConf.ReleaseSVAddress ){
			NetConf.Instance.SaveReleaseSVUserID( NetConf.UserID );
			NetConf.Instance.SaveReleaseSVInquiryUserID( NetConf.InquiryUserID );
		}else if( NetConf.Instance.SSL_URL == NetConf.TestSV1Address ){
			NetConf.Instance.SaveTestSV1UserID( NetConf.UserID );
			NetConf.Instance.SaveTestSV1InquiryUserID( NetConf.InquiryUserID );
		}else if( NetConf.Instance.SSL_URL == NetConf.TestSV2Address ){
			NetConf.Instance.SaveTestSV2UserID( NetConf.UserID );
			NetConf.Instance.SaveTestSV2InquiryUserID( NetConf.InquiryUserID );
		}else if( NetConf.Instance.SSL_URL == NetConf.YMTestSV1Address ){
			NetConf.Instance.SaveYMTestSV1UserID( NetConf.UserID );
			NetConf.Instance.SaveYMTestSV1InquiryUserID( NetConf.InquiryUserID );
		}else if (NetConf.Instance.SSL_URL == NetConf.YMTestSV2Address ){
			NetConf.Instance.SaveYMTestSV2UserID( NetConf.UserID );
			NetConf.Instance.SaveYMTestSV2InquiryUserID( NetConf.InquiryUserID );
		}
	}

}
