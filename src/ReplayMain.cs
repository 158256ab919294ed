/*
 * Runs the replay menu: buttons route to the replay list scenes, and the direct ID dialog leads to
 * OnIDInput. OnIDInput downloads one replay, decodes and checks it, then plays it or shows a
 * message. On the collab build only, OnStart opens that dialog prefilled with a pending ID.
 */
using System.Collections;
using UnityEngine;

public class ReplayMain : SceneMainBase
{
	public GameObject prefabInputID;

	//-------------------

	protected override	void OnAwake()
	{
		// Outside the collab, the last scene button loses its name before base.OnAwake runs.
		if ( !NetConf.IsYahooCollab ){
			sceneButtons[ sceneButtons.Length-1 ].buttonName = string.Empty;
		}
		base.OnAwake();
		Hook_HelpMessage();
	}

	protected override	void OnStart()
	{
		base.OnStart();

		SoundManager.Instance.PlayBGM( BGM_PACK_ID.Home );

		// できるだけ放置させないため、クリックを長押ししてると無効になるように
		MouseManager_InputPlane.Instance.EnableKey( MouseManager_InputPlane.KeyDisableReason.SwitchScene );

		if ( !NetConf.IsYahooCollab ){
			// コラボ以外はなにもしない
			return;
		}
		// The rpl URL parameter wins over the stored last replay ID. Whichever one is used is then
		// removed, so the dialog opens automatically only once.
		if ( GameController.urlParams.ContainsKey("rpl") ){
			// リプレイIDが渡されていたので確認する
			OpenIDInput(GameController.urlParams["rpl"]);
			
			// 自動使用おわり
			GameController.urlParams.Remove("rpl");
		}else if( GameWorkData.Instance.lastReplayID != null ){
			// リプレイIDを使ってなかったので、コラボから戻った時に確認する
			OpenIDInput(GameWorkData.Instance.lastReplayID);
			
			// 自動使用おわり
			GameWorkData.Instance.lastReplayID = null;
		}
	}


	//--------------------------------------------------------------------------
	//
	//--------------------------------------------------------------------------
	public	void OnPushButton( string name )
	{
		if ( name == "Back" ){
			GameController.Instance.SceneReply_Replay_Cancel();

		}else if ( name == "Button_LocalList" ){
			GameController.Instance.SceneReply_Replay_TempList();

		}else if ( name == "Button_LocalSavedList" ){
			GameController.Instance.SceneReply_Replay_LocalList();

		}else if ( name == "Button_ServerSavedList" ){
			GameController.Instance.SceneReply_Replay_ServerList();

		}else if ( name == "Button_DirectID" ){
			OpenIDInput();

		}else if ( name == "Button_TweetSearch" ){
			YahooTweetSearch.SearchReplay();
		}

	}
	// --------------------------------------------

	public void OpenIDInput( string defaultID = "" )
	{
		var go = Instantiate( prefabInputID ) as GameObject;
		ReplayIDInput input = go.GetComponent<ReplayIDInput>();
		input.objReciever = gameObject;

		go.Open( SE_ID.Default );

		// Only a non-empty ID replaces the InputText text; the default empty string leaves the
		// dialog's own text.
		if ( defaultID != string.Empty ){
			go.FindFromNameInChild( "InputText" ).ChangeText( defaultID );
		}
	}


	public IEnumerator OnIDInput( string text )
	{
		// The processing indicator shown here is hidden on each of the three outcomes below,
		// before any message or playback.
		KTUIRoot.ShowProcessing( true );

		// サーバーから取得
		var process = new AsyncProcess( new AsyncProcess_Network<NetworkSendData_DownloadReplay, NetworkRecieveData_DownloadReplay>( new NetworkSendData_DownloadReplay(text) ) );
		yield return process.WaitEnd();
		var data = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_DownloadReplay>;

		if ( process.isSuccess )
		{
			// リプレイデータが入ってる
			var bin = data.recieveData.rp.Base64Decode();
			// A null decode means the rp string could not be turned into bytes, and it is reported
			// as broken data.
			if ( bin != null )
			{
				KTUIRoot.HideProcessing();

				string errorMsg = null;
				// Before playback, the ID is kept as lastReplayID, which OnStart uses to reopen
				// the dialog, and the stage name is cleared. An unplayable replay only shows
				// errorMsg.
				if ( ReplayListMain.IsEnableReplay( bin, out errorMsg ) ){
					// サーバーから取ってきたことにしておく
					GameWorkData.Instance.lastReplayID  = text;
					
					// ステージ名をクリア
					BattleData.Instance.replayStageName = string.Empty;

					// 再生開始
					GameController.Instance.PlayReplay( bin );
				}else{
					// 再生できないリプレイデータなら警告を出して停止する
					var yesno = new KTUIYesNo.Blocked();
					yield return StartCoroutine( yesno.Message(errorMsg) );
				}
			}else{
				KTUIRoot.HideProcessing();
				// バイナリが壊れている
				var message = new KTUIYesNo.Blocked();
				yield return StartCoroutine(message.Message("ダウンロードしたリプレイデータが壊れています。".Localize()));
			}
		}else{
			KTUIRoot.HideProcessing();
			var message = new KTUIYesNo.Blocked();
			// REPLAY_NOT_FOUND gets its own message; every other error code is shown as a download
			// failure.
			if ( data.errorCode == (int)E_ERROR.REPLAY_NOT_FOUND ){
				// サーバーデータがなかった
				yield return StartCoroutine( message.Message("リプレイデータが見つかりませんでした。\nすでに削除されている可能性があります。".Localize()) );
			}else{
				// 通信に失敗
				yield return StartCoroutine( message.Message("ダウンロードに失敗しました。".Localize()) );
			}
		}
	}

	//------------------------------

	public override string GetHelpMessage()
	{
		return "リプレイデータの保存や公開が行えます。".Localize();
	}
}
