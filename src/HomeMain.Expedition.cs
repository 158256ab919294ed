/*
 * Drives the home screen's expedition and event-quest flows as coroutines on HomeMain. An
 * expedition is chosen, started with a server request built from the selected formation, and later
 * finished early for stones, cancelled or ended. Each server reply replaces
 * GameWorkData.Instance.expedition with a fresh ExpeditionData before marks and views are
 * refreshed. Ending takes a snapshot of player stats into battleReportWork and shows a report; the
 * report's close handler refetches the expedition list and reports discovery progress. Event
 * selection routes each EventDungeonDataOne by dungeonType to rankings, a web view, script scenes,
 * dungeon maps or type-specific menus, with cSelectedExpedition and cSelectedExpeditionDifficulty
 * carrying the expedition choice between steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;
using ICSharpCode.SharpZipLib.Zip;
using System.Security.Cryptography;
using System.Linq;
using System.Diagnostics;

public partial class HomeMain : CameraBase {

	//*************************************************
	/// <summary>
	///  ボーナス参加者リストの生成
	/// </summary>
	public void CreateExpeditionBonusPlayerPopup( int nDungeonID )
	{
		// Instantiates the list prefab and parents it under the overlay root so it appears in the
		// overlay layer.
		GameObject objPlayerList = UnityEngine.Object.Instantiate( prefabExpeditionBonusPlayerList ) as GameObject;
		objPlayerList.transform.parent = overlayUIRoot.transform;


		PlayerSelectSMain play = objPlayerList.GetComponent<PlayerSelectSMain>();
		// Both callback names are left empty, and the popup is then put into its expedition bonus
		// player display mode for nDungeonID.
		play.methodSelected = string.Empty;
		play.methodCanceled = string.Empty;
		play.objectReciever = gameObject;
		play.overlayUIRoot = overlayUIRoot;
		play.SetMode_DisplayExpeditionBonusPlayer( nDungeonID );
	}
	//*************************************************
	/// <summary>
	///  遠征の出発
	/// </summary>
	public void ExpeditionStart()
	{
		// Runs the start sequence as a coroutine so the network wait and the dialogs do not block
		// the frame.
		StartCoroutine( _ExpeditionStart() );
	}

	/// <summary>
	/// Reads the formation index from GameWorkData.Instance.expedition.nSelectedFormation and the
	/// destination from cSelectedExpedition and cSelectedExpeditionDifficulty, so all of these must
	/// be set before it runs.
	/// </summary>
	public IEnumerator _ExpeditionStart()
	{
		// ボーナス参加者数をカウント

		int nFormationIndex = GameWorkData.Instance.expedition.nSelectedFormation;

		// Counts members matching each of the expedition's two instruction IDs and its event-power
		// instruction; one member can add to several counts.
		int nInstructionPnum1 = 0;
		int nInstructionPnum2 = 0;
		int nEventPowerInstructionPnum = 0;
		foreach( FormationDataPlayer play in GameData.Instance.formationData[nFormationIndex].formation )
		{
			// Empty formation slots and slots without a player are skipped.
			if( play != null )
			{
				if( play.player != null )
				{
					if( play.player.isMatchExpeditionInstruction( cSelectedExpedition.nInstructionID1 ) )
					{
						nInstructionPnum1 ++;
					}
					if( play.player.isMatchExpeditionInstruction( cSelectedExpedition.nInstructionID2 ) )
					{
						nInstructionPnum2 ++;
					}

					// 必要数が不足していないかのチェックのためにイベント力検査も行う
					if( play.player.isMatchExpeditionInstruction( cSelectedExpedition.nEventPowerInstruction ) )
					{
						nEventPowerInstructionPnum ++;
					}

				}
			}
		}

		// The level sent to the server is a rounded-up average over valid members, with the
		// divisor raised to at least 5, so small parties are averaged as if the missing slots were
		// level 0.
		int totalLevel = 0;
		int totalNum = 0;
		foreach(PlayerData data in GameData.Instance.formationData[nFormationIndex].allMemberValidList())
		{
			totalLevel += data.nLevel;
			totalNum++;
		}

		if (totalNum < 5) {
			totalNum = 5;
		}

		// Ceiling division: for levels 10, 20 and 30, totalLevel is 60, totalNum is raised from 3
		// to 5, and (60 + 4) / 5 gives 12.
		int nAverageLevel = (totalLevel + (totalNum-1)) / totalNum ;

		// The start request carries the difficulty, formation index, both instruction counts, the
		// average level, the expedition's additional bonus and discovery values, and the
		// event-power count.
		AsyncProcess asyncProcess = new AsyncProcess( new AsyncProcess_Network< NetworkSendData_ExpeditionCommand_Start, NetworkReceiveData_ExpeditionCommand >( new NetworkSendData_ExpeditionCommand_Start(
			cSelectedExpeditionDifficulty.id, GameWorkData.Instance.expedition.nSelectedFormation, nInstructionPnum1, nInstructionPnum2, nAverageLevel
			, cSelectedExpedition.nAdditionalInstructionBonus
			, cSelectedExpedition.nAdditionalInstructionDiscovery
			, nEventPowerInstructionPnum
		) ) );
		yield return asyncProcess.WaitEnd();

		if( asyncProcess.isSuccess )
		{
			//受け取ったデータを使用して処理を記述
			AsyncProcess_ResultData_Network< NetworkReceiveData_ExpeditionCommand > data = (AsyncProcess_ResultData_Network<NetworkReceiveData_ExpeditionCommand>)asyncProcess.GetResult(0);

			// 情報更新
			GameWorkData.Instance.expedition = new ExpeditionData();
			// The reply replaces the whole expedition state rather than patching it, so any
			// reference held to the old ExpeditionData is stale from here on.
			GameWorkData.Instance.expedition.RecieveData( data.recieveData.ed );

			// マーク調整
			UpdateExpeditionMarkInside();

			//メッセージYesNoの取得
			KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
			// After this dialog closes the selection is cleared; both success and failure clear
			// it, so a retry must go through expedition and difficulty selection again.
			yield return StartCoroutine( yesNo.Message( string.Format( StringExtension.Localize( "遠征に出撃しました" ) ) ) );

			// 情報クリア
			cSelectedExpedition=null;
			cSelectedExpeditionDifficulty = null;

			// ビューをベースに戻す
			CreateExpeditionSelectUI( true );
		}
		else
		{
			// Error 59 gets a blocking dialog asking the player to choose a destination again;
			// every other failure shows an error message that is not waited on.
			if( asyncProcess.m_nErrorCode == 59 )
			{
				//メッセージYesNoの取得
				KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
				yield return StartCoroutine( yesNo.Message( string.Format( StringExtension.Localize( "遠征の行き先が更新されました\n遠征先を選択し直してください" ) ) ) );
			}
			else
			{
				// 失敗時
				KTUIRoot.Message(StringExtension.Localize( "遠征の出撃に失敗しました" ) , null, null, SE_ID.ButtonError );
			}

			// 情報クリア
			cSelectedExpedition=null;
			cSelectedExpeditionDifficulty = null;
			// ビューをベースに戻す
			CreateExpeditionSelectUI( false );
		}
	}


	//*************************************************
	/// <summary>
	///  イベントクエストビュー
	/// </summary>
	public IEnumerator OnSelectEventDungeon( SelectDlgBase<HomeEventDungeonSelectItem, EventDungeonDataOne>.Result result)
	{
		// The world type is overridden to Normal before any branch runs, including the ones that
		// exit early.
		ClientUserData.Instance.SetTempOverrideWorldType( WorldType.Normal );

		EventDungeonDataOne data = result.item;
		int nDungeonEventId = data.nEventID;

		//ランキング結果
		if( data.dungeonType == EventDungeonDataOne.DungeonType.RankingResult )
		{
			// A result of -1 means the event has no group ranking.
			int nGroupRankidngId = GetDungeonGroupRankingID( nDungeonEventId );
			bool bGroupRankingDungeon = -1 == nGroupRankidngId ? false : true;
			// グループランキングだった場合は、結果画面を見る前にグループランキングの更新完了を待ちます
			if(bGroupRankingDungeon)
			{
				// For group rankings the data update is awaited before the ranking view is
				// created.
				yield return StartCoroutine( GameWorkData.Instance.UpdateGroupRankingData(nGroupRankidngId,true) );
			}

			//ランキング表示
			GameObject objRanking = UnityEngine.Object.Instantiate( prefabRanking ) as GameObject;
			// The ranking view is configured after instantiation: finished mode, this event's
			// data, and a ranking ID from either the group lookup or the plain lookup.
			RankingRoot scriptRoot = objRanking.GetComponent< RankingRoot >();

			//途中から帰宅から積んだ場合はランキングAPIを呼ばない.
			scriptRoot.isFinishRanking = true;
			scriptRoot.eventDungeonData = data;

			// グループランキングデータ情報
			if(bGroupRankingDungeon)
			{
				scriptRoot.nRankingID = nGroupRankidngId;	// ランキングIDを指定してデータの取得のみ行います( UpdateGroupRankingのみ扱います )
			}
			else
			{
				// ランキングデータ情報
				int nRankingID = GetDungeonRankingID(nDungeonEventId);
				scriptRoot.nRankingID = nRankingID;
			}

			// ダンジョンランキングIDの取得に失敗した場合はグループ化を失敗した可能性が高い.
			if( scriptRoot.nRankingID == -1 )
			{
				// A ranking ID of -1 from either lookup sends the game back to the title with an
				// unknown error; the ranking object has already been created by then.
				GameController.Instance.SceneReply_Error_GotoTitle( E_ERROR.UNKNOWN, true );
			}

			// Ranking result events end here without touching the selected-event state below.
			yield break;
		}

		//ランキングクエストのダンジョン

		if( data.dungeonType == EventDungeonDataOne.DungeonType.Ranking )
		{
				// Live ranking mode: the ranking ID comes from data.param when it is not empty,
				// and that text must hold an integer because int.Parse throws otherwise.
				GameObject objRanking = UnityEngine.Object.Instantiate( prefabRanking ) as GameObject;
				RankingRoot script = objRanking.GetComponent< RankingRoot >();

				//ランキングかランキング戦績
				script.isFinishRanking = false;

				if( data.param != string.Empty )
				{
					script.nRankingID = int.Parse( data.param );
				}

			yield break;
		}

		//WebPage
		if( data.dungeonType == EventDungeonDataOne.DungeonType.Web )
		{
			// data.param is a comma list: the first entry is the URL, and the rest are parameter
			// commands written as name or name[key].
			string[] command_list = data.param.SplitCsv(',');
			if ( command_list != null )
			{
				//要素の1番目はURLとして処理
				string url = command_list[0];

				//要素の2番目以降は個別処理として判定
				List<string> cmd_list = new List<string>();
				for(int i = 1 ; i < command_list.Length ; i++ )
				{
					cmd_list.Add( command_list[i] );
				}

				// A URL that lacks "http" anywhere is treated as relative to
				// NetConf.Instance.INFO_URL, and the id, iid and cid commands are added when they
				// are absent.
				if( !url.Contains("http") )
				{
					//urlの前にINFO_URLをつける
					url = NetConf.Instance.INFO_URL + url;

					//標準で渡す情報
					if( !cmd_list.Contains("id") ) { cmd_list.Add("id"); }
					if( !cmd_list.Contains("iid")) { cmd_list.Add("iid");}
					if( !cmd_list.Contains("cid")) { cmd_list.Add("cid");}
				}

				//パラメータがついているかチェック
				bool url_param_first = true;
				// Whether the URL already has a query string decides if the first added parameter
				// starts with ? or with &.
				if( url.IndexOf('?') >= 0 )
				{
					url_param_first = false;
				}

				//コマンドリストを元に固有パラメータを付与
				foreach(string cmd in cmd_list)
				{
					string param = null;
					string key = cmd;
					string add_key = cmd;

					//コマンドの分割
					int key_st =  cmd.IndexOf('[');
					// Only a bracket after position 0 splits the command: for "id[ev]" the key
					// becomes "ev" and add_key "id", so the event ID is sent as ev=<event ID>.
					if( key_st > 0 )
					{
						int key_ed =  cmd.IndexOf( ']' ,key_st );
						if( key_ed > 0 )
						{
							key = cmd.Substring(key_st+1,key_ed-key_st-1);
							add_key =  cmd.Substring(0,key_st);
						}
					}


					//コマンドはidの場合はイベント番号を渡す
					if( add_key == "id" ){
						// Only id, iid and cid produce a value; any other command leaves param
						// null and adds nothing to the URL.
						param = data.nEventID.ToString();
					}
					//コマンドがcidの場合は、共有される秘密鍵＋ユーザ番号＋イベント番号で暗号化したハッシュを付与する
					//iid : InquiryID
					else if( add_key == "iid"){
						param = NetConf.InquiryUserID;
					}else if( add_key == "cid" ){
						//文字列生成
						string cid_root = string.Format("UID{0}:EVID{1}",NetConf.UserID,data.nEventID);
						//文字列をハッシュ化
						param = cid_root.ToHashHMACSHA256(string.Format("WEB_HMAC_KEY_{0}",data.nEventID),false);
					}

					//値がただしい場合のみ文書定義
					if( param != null )
					{
						//前の引数が無い場合は初回
						if( url_param_first ) { url += "?"; }
						else { url += "&"; }
						// Example: for param "news.html" the URL becomes INFO_URL +
						// "news.html?id=<event ID>&iid=<inquiry ID>&cid=<hash>", where the cid
						// hash is built from a user and event string passed through
						// ToHashHMACSHA256 with a key formatted from the event ID.
						url_param_first = false;

						//パラメータを文言に付加する
						url += key + "=" +param;
					}
				}

				//エラーハンドリング
				Boolean IsOK = true;
				if( IsOK )
				{
					// The finished URL is passed to WebViewWindow.Open together with this object.
					WebViewWindow.Open( url , gameObject , true);
				}
			}

			yield break;
		}

		// 楽天スーパーポイントリワード
		if( data.dungeonType == EventDungeonDataOne.DungeonType.RakutenReward )
		{
			// The portal opens only while NetConf.IsRakutenRewardOpen is true; otherwise the
			// selection does nothing.
			if( NetConf.IsRakutenRewardOpen )
			{
				RakutenReward.GetInstance().OpenPortal();;
			}
			yield break;
		}
		if( data.dungeonType == EventDungeonDataOne.DungeonType.CollaboMission )
		{
			// Hands off to MenuMain.GoToCollaboMission and stops.
			MenuMain.GoToCollaboMission();
			yield break;
		}


		// とりあえず開発面だけ処理を無くす
		if( data.dungeonType == EventDungeonDataOne.DungeonType.Debug )
		{

		}

		// 突撃戦だけ別の処理を行う？
		if( data.dungeonType == EventDungeonDataOne.DungeonType.AssaultEvent )
		{
			// AssaultEvent sets isHome_SelectedEnabled before the common selection state below is
			// recorded.
			GameWorkData.Instance.isHome_SelectedEnabled = true;
		}


		// Every type that reaches this point is stored as the selected event, with its name copied
		// into work data and its ID into nSelectedEventID.
		cSelectedEvent = result.item;
		GameWorkData.Instance.selectedEventDungeonName = cSelectedEvent.name;
		nSelectedEventID = cSelectedEvent.nEventID;

		//スクリプト移行確認
		if( ScriptController.Instance.m_nSelectedEventID == -1 )
		{
			// Only when no script selection is pending (-1) are the event ID and the whole result
			// stored on ScriptController; if CheckOnly then reports a script for EventSelect, the
			// scene changes and this coroutine ends.
			ScriptController.Instance.m_nSelectedEventID = nSelectedEventID;
			ScriptController.Instance.m_DungeonSelectResult = result;

			if( ScriptController.Instance.CheckOnly( GameController.GameScene.EventSelect ) )
			{
				// スクリプトが有るならスクリプトシーンで会話開始
				GameController.Instance.ChangeScene( GameController.GameScene.EventSelect );
				yield break;
			}
		}

		//突撃戦だけIDが飛んでこないようにテンポラリが無いのでこれを採用.
		if( data.dungeonType == EventDungeonDataOne.DungeonType.AssaultEvent && ScriptController.Instance.m_nSelectedAssaultEvent == -1 ){

			// For AssaultEvent while m_nSelectedAssaultEvent is -1, the stored event ID is set to
			// 0 rather than the real ID, and the result is stored again.
			ScriptController.Instance.m_nSelectedEventID = 0;
			ScriptController.Instance.m_DungeonSelectResult = result;
		}

		if( cSelectedEvent != null )
		{
			// The emergency-report state is reset on each event selection that gets this far.
			isEmergencyReport = false;

			GameWorkData.Instance.isHome_SelectEmergencyReport = isEmergencyReport;
			GameWorkData.Instance.nHome_SelectEmergencyReportID = 0;

			//緊急報告かどうかシーンで必要なため取っています
			if (cSelectedEvent.nNormalDungeon > 0)
			{

				// Events with nNormalDungeon above 0 open a dungeon map, possibly after coop or
				// group setup; others go through the switch on dungeonType.
				int nGroupRankidngId = GetDungeonGroupRankingID(nDungeonEventId);
				bool bGroupRankingDungeon = -1 == nGroupRankidngId ? false : true;



				// Coop events with valid coop data open group selection instead when no group is
				// joined (nGroupID <= 0) or rewards are still waiting to be received.
				if ( data.dungeonType == EventDungeonDataOne.DungeonType.CoopEvent && GameWorkData.Instance.dataCoopEvent.isValid()) {
					// セッションが無いか、報酬試練中 なら
					if( GameWorkData.Instance.dataCoopEvent.nGroupID <= 0 || GameWorkData.Instance.dataCoopEvent.bNeedRewardReceive ) {
						CreateEventCoopGroupSelectUI(true);
						// 終了
						yield break;
					}
				}
				// After the group ranking data is refreshed, a player_group_id of 0 means no group
				// yet; the selection UI is awaited, and the map opens only if a group was joined
				// during it.
				if(bGroupRankingDungeon)
				{
					// 1.更新をかける前に必要な処理を行っておく
					yield return StartCoroutine( GameWorkData.Instance.UpdateGroupRankingData( nGroupRankidngId ,false) );

					if( GameWorkData.Instance.groupRankingManager[ nGroupRankidngId ].player_group_id == 0 )
					{

						// 2.グループ選択用の画面を表示する

						yield return StartCoroutine(CreateRankingGroupSelectUI( nGroupRankidngId ,true));

						// 3.登録済みかをチェックして、終了しないで継続
						if( GameWorkData.Instance.groupRankingManager[ nGroupRankidngId ].player_group_id != 0 )
						{
							CreateDungeonMapUI(cSelectedEvent.nNormalDungeon, true);
						}
						// 終了
						yield break;
					}

					CreateDungeonMapUI(cSelectedEvent.nNormalDungeon, true);
				}
				else {
					CreateDungeonMapUI(cSelectedEvent.nNormalDungeon, true);
				}
			}
			else
			{
				// Types without a case, such as plain detail-list events, fall to default and open
				// the detail selection with the event's detail list.
				switch( data.dungeonType )
				{
				default:
					CreateDungeonDetailSelectUI( cSelectedEvent.GetDetailList(), cSelectedEvent.name, true , cSelectedEvent.bSkillUpgrade  );
					break;
				case EventDungeonDataOne.DungeonType.Debug:
					CreateDebugDungeonUI(true);
					break;
				case EventDungeonDataOne.DungeonType.LotteryGachaData:
					// The event ID is stored as the selected lottery before the scene reply.
					GameWorkData.Instance.dataLotteryGacha.nSelectID = data.nEventID;
					GameController.Instance.SceneReply_GoLotteryGacha();
					break;
				case EventDungeonDataOne.DungeonType.RankMatchEvent:
					CreateRankMatchUI(true);
					break;
				case  EventDungeonDataOne.DungeonType.AssaultEvent:
				{
					//統合突撃戦の時は、ここでライフ0で
					if( GameWorkData.Instance.dataAssaultEvent != null  ){

						// An after-battle flag paired with nEventID 0 is cleared here, so the
						// notice appears only once.
						if( GameWorkData.Instance.dataAssaultEvent.bAfterBattle == true && GameWorkData.Instance.dataAssaultEvent.dbAssaultData.nEventID == 0 )
						{
							GameWorkData.Instance.dataAssaultEvent.bAfterBattle = false;

							//メッセージYesNoの取得
							KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
							// Started without yield, so the notice runs alongside the assault data
							// request below.
							StartCoroutine( yesNo.Message( StringExtension.Localize( StringExtension.Localize( "Remainが0になったため、\n突撃戦の攻略を中断しました。" ) ) ) );
						}
					}


					//突撃戦情報取得
					AsyncProcess asyncProcess = new AsyncProcess( new AsyncProcess_Network< NetworkSendData_AssaultEvent, NetworkReceiveData_AssaultEvent >( new NetworkSendData_AssaultEvent(true)   ) );
					yield return asyncProcess.WaitEnd();
					if( asyncProcess.isSuccess )
					{
						//受け取ったデータを使用して処理を記述
						AsyncProcess_ResultData_Network< NetworkReceiveData_AssaultEvent > data2 = (AsyncProcess_ResultData_Network<NetworkReceiveData_AssaultEvent>)asyncProcess.GetResult(0);

						// On success the game data is applied only when the reply carries it; the
						// assault data is applied next, and then the selection UI opens.
						if(data2.recieveData.gd != null){
							// ゲームデータ受信
							GameData.Instance.RecieveData(data2.recieveData.gd );
						}

						//のこりの情報を適用
						GameWorkData.Instance.dataAssaultEvent.dbAssaultData.RecieveData( data2.recieveData.dae );
						CreateAssaultEventSelectUI(true);
					}
					else
					{
						// A failure shows the error code and leaves the current view as it is.
						KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
						yield return StartCoroutine( yesNo.Message( string.Format(StringExtension.Localize("サーバーとの通信に失敗しました\nエラーコード：{0}") , asyncProcess.m_nErrorCode) ) );
					}
				}
				break;
				case EventDungeonDataOne.DungeonType.SkillUpgrade:
				{
					// スキル強化画面処理.
					CreateSkillUpgradeUI(true);
				}
				break;
				}
			}
		}
		else
		{
			// ビューをベースに戻す
			GameWorkData.Instance.ClearHomeData ();
			CloseOverlayUI();
		}
	}
	/// <summary>
	///  イベントクエストビュー
	/// </summary>
	public void OnCancelEventDungeon()
	{
		// Closes the overlay before clearing the home work data.
		CloseOverlayUI();

		// ビューをベースに戻す
		GameWorkData.Instance.ClearHomeData ();
	}

	public void ForceCancelEventDungeon()
	{
		// Does nothing unless an overlay parent exists; otherwise it forces the overlay closed,
		// then closes and clears as a normal cancel does.
		if( overlayUIRoot.objParent != null )
		{
			overlayUIRoot.ForceClose();
			CloseOverlayUI();

			// ビューをベースに戻す
			GameWorkData.Instance.ClearHomeData ();
		}
	}

	//*************************************************
	/// <summary>
	///  選んだ遠征の出発
	/// </summary>
	public IEnumerator OnSelectExpedition( SelectDlgBase<HomeExpeditionSelectItem, ExpeditionDataOne>.Result result)
	{
		// ConfirmResult is shared with the confirmation coroutine, which can veto the step by
		// clearing isOK.
		ConfirmResult retSub = new ConfirmResult();

		retSub.isOK = GameController.Instance.GeneralExpandCheck();
		//上限に達しているなら、枠拡張可能かを確認する

		if( retSub.isOK )
		{
			// ConfirmItemNum runs only when GeneralExpandCheck passed; both must leave isOK true
			// before the expedition is stored and the difficulty view opens.
			yield return StartCoroutine( ConfirmItemNum( retSub ) );
		}

		if( retSub.isOK )
		{
			//遠征の種類を取得
			cSelectedExpedition = result.item;

			//遠征選択ビューに移行する
			CreateExpeditionDifficultySelectUI( true );
		}
	}
	/// <summary>
	///  遠征に行かないでもどる.
	/// </summary>
	public void OnCancelExpedition()
	{
		// ビューをベースに戻す
		CloseOverlayUI();
		GameWorkData.Instance.ClearHomeData ();
	}

	private void SetupExpeditionFormation()
	{
		// Marks the next formation screen as an expedition formation and clears any friend player
		// data.
		GameWorkData.Instance.isExpeditionFormation = true;

		GameWorkData.Instance.friendPlayerData = null;
	}

	/// <summary>
	///  遠征の行き先が選択された
	/// </summary>
	public void OnCancelExpeditionDifficulty()
	{
		CreateExpeditionSelectUI( false );
	}
	/// <summary>
	///  遠征の行き先から遠征選択へ
	/// </summary>
	public IEnumerator OnBackExpeditionSelect()
	{

		//メッセージYesNoの取得
		KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
		// Shows the destination-updated notice, waits for it to close, then rebuilds the
		// expedition list.
		yield return StartCoroutine( yesNo.Message( string.Format( StringExtension.Localize( "遠征の行き先が更新されました\n遠征先を選択し直してください" ) ) ) );

		// ビューをベースに戻す
		CreateExpeditionSelectUI(false);
	}

	//*************************************************
	// 遠征をただちに完了させるかどうかの確認
	//
	public IEnumerator OnUseStoneExpeditionToServer()
	{
		ConfirmResult retSub = new ConfirmResult();
		// isOK starts true because ConfirmUseStoneExpedition can only lower it.
		retSub.isOK = true;

		//遠征の情報なので、貴石で即時完了するかはその情報を元に処理する
		yield return StartCoroutine( ConfirmUseStoneExpedition( retSub ) );

		if( retSub.isOK )
		{
			//遠征完了
			AsyncProcess asyncProcess = new AsyncProcess( new AsyncProcess_Network< NetworkSendData_ExpeditionCommand_Time, NetworkReceiveData_ExpeditionCommand >( new NetworkSendData_ExpeditionCommand_Time(
				GameWorkData.Instance.expedition.GetDifficultyID() ) ) );
			yield return asyncProcess.WaitEnd();

			if( asyncProcess.isSuccess )
			{
				//受け取ったデータを使用して処理を記述
				AsyncProcess_ResultData_Network< NetworkReceiveData_ExpeditionCommand > data = (AsyncProcess_ResultData_Network<NetworkReceiveData_ExpeditionCommand>)asyncProcess.GetResult(0);

				// 情報更新
				GameWorkData.Instance.expedition = new ExpeditionData();
				GameWorkData.Instance.expedition.RecieveData( data.recieveData.ed );
				// Both expedition and game data are replaced before the end flow is chained, so
				// the report snapshot taken there holds values from this reply.
				GameData.Instance.RecieveData( data.recieveData.gd );

				// マーク調整
				UpdateExpeditionMarkInside();

				yield return StartCoroutine( OnEndExpeditionToServer() );
			}
			else
			{
				// Error 58 gets its own already-completed message; other errors show their code.
				if( asyncProcess.m_nErrorCode == 58 )
				{
					// 失敗テキスト

					//メッセージYesNoの取得
					KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
					yield return StartCoroutine( yesNo.Message( string.Format( StringExtension.Localize( "すでに遠征が完了しています" ) ) ) );
				}
				else
				{
					// 失敗テキスト

					//メッセージYesNoの取得
					KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
					yield return StartCoroutine( yesNo.Message( string.Format( StringExtension.Localize( "遠征の今すぐ完了が失敗しました。\nエラーコード：{0}" ) , asyncProcess.m_nErrorCode) ) );
				}
			}
		}
	}

	//遠征即時完了の承認
	public IEnumerator ConfirmUseStoneExpedition( ConfirmResult result )
	{
		// Instant completion is offered only while an expedition is running, no special dungeon is
		// set, and the stone cost is positive; anything else vetoes with a message.
		if( GameWorkData.Instance.expedition.onExpedition() == true &&
		   GameWorkData.Instance.expedition.GetSpecialDungeonID() == 0 &&
		   GameWorkData.Instance.expedition.GetStoneCost() > 0 )
		{
			int nStone = GameWorkData.Instance.expedition.GetStoneCost();

			KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();

			string strTop = string.Format( StringExtension.Localize( "遠征を今すぐ完了しますか？" ) );
			string strButtom = string.Format( StringExtension.Localize( "貴石{0}個で遠征を今すぐに\n完了させることができます。" ), nStone );
			string strTopBuy = string.Format( StringExtension.Localize( "遠征を今すぐ完了するには貴石が{0}個必要です。" ), nStone );
			string strButtomBuy = StringExtension.Localize( "貴石を購入しますか？" );

			// The payment dialog gets both the confirm texts and the buy-more texts, with nStone
			// as the price.
			ShopBillingYesNo yesNoWindow = KTUIRoot.PaymentYesNoOther( strTop , strButtom ,
			                                                          strTopBuy , strButtomBuy , nStone , gameObject, true, null );
			// Routing the result into yesNo lets this coroutine poll isSelect once per frame until
			// a choice is made.
			yesNoWindow.resultReciever = yesNo;

			while( !yesNo.isSelect )
			{
				yield return null;
			}

			// Only a No answer vetoes; a Yes leaves isOK as the caller set it.
			if( !yesNo.isYes )
			{
				result.isOK = false;
			}
		}
		else
		{
			result.isOK = false;

			//メッセージYesNoの取得
			KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
			yield return StartCoroutine( yesNo.Message( string.Format( StringExtension.Localize( "遠征を今すぐ完了できません" ) ) ) );
		}
	}

	/// <summary>
	///  遠征が探索時間切れならtrueを返す
	/// </summary>
	private bool isExpeditionTimeover()
	{
		// The time limit is stored in hours in the difficulty table and converted to seconds; with
		// no valid difficulty it stays 0, and the expedition counts as timed out.
		int nExpeditionTime = 0;

		int nDifficultID = GameWorkData.Instance.expedition.GetDifficultyID();
		if( nDifficultID > 0 )
		{
			ConstExpeditionDifficulty cDifficulty = ConstData.Instance.expeditionDifficulty[ nDifficultID ];

			if( cDifficulty != null )
			{
				nExpeditionTime = cDifficulty.nTimeLimit * 60 * 60;
			}
		}


		// Compares local DateTime.Now with the stored start time: a 2-hour limit gives 7200 s, and
		// 7300 s elapsed leaves -100, so the result is true.
		TimeSpan sub = (System.DateTime.Now - GameWorkData.Instance.expedition.GetStartTime());
		int nTimeCount = nExpeditionTime - (int)sub.TotalSeconds;

		if( nTimeCount <= 0 )
		{
			return true;
		}

		return false;
	}

	//*************************************************
	/// <summary>
	/// 遠征の中止
	/// </summary>
	public IEnumerator OnCancelExpeditionToServer()
	{
		ConfirmResult retSub = new ConfirmResult();
		retSub.isOK = true;

		// 確認
		yield return StartCoroutine( ConfirmCancelExpedition( retSub ) );

		// The timeout check runs after the confirmation whatever the answer was, so a finished
		// expedition shows the completed notice and is not cancelled.
		if( isExpeditionTimeover() )
		{
			//メッセージYesNoの取得
			KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();

			// マーク調整
			UpdateExpeditionMarkInside();

			yield return StartCoroutine( yesNo.Message( string.Format( StringExtension.Localize( "遠征が完了しています" ) ) ) );

			yield break;
		}

		if( retSub.isOK )
		{
			//遠征中止
			AsyncProcess asyncProcess = new AsyncProcess( new AsyncProcess_Network< NetworkSendData_ExpeditionCommand_Cancel, NetworkReceiveData_ExpeditionCommand >( new NetworkSendData_ExpeditionCommand_Cancel(
				GameWorkData.Instance.expedition.GetDifficultyID() ) ) );
			yield return asyncProcess.WaitEnd();

			// On success the expedition state is replaced and the list is rebuilt; game data is
			// not refreshed here, unlike in completion.
			if( asyncProcess.isSuccess )
			{
				//受け取ったデータを使用して処理を記述
				AsyncProcess_ResultData_Network< NetworkReceiveData_ExpeditionCommand > data = (AsyncProcess_ResultData_Network<NetworkReceiveData_ExpeditionCommand>)asyncProcess.GetResult(0);

				// 情報更新
				GameWorkData.Instance.expedition = new ExpeditionData();
				GameWorkData.Instance.expedition.RecieveData( data.recieveData.ed );

				//メッセージYesNoの取得
				KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();

				// マーク調整
				UpdateExpeditionMarkInside();

				yield return StartCoroutine( yesNo.Message( string.Format( StringExtension.Localize( "遠征を中止しました" ) ) ) );

				//遠征画面に戻る
				CreateExpeditionSelectUI( false );
			}
			else
			{
				//メッセージYesNoの取得
				KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
				yield return StartCoroutine( yesNo.Message( string.Format( StringExtension.Localize( "遠征の中止に失敗しました。\nエラーコード：{0}" ) , asyncProcess.m_nErrorCode) ) );
			}
		}
	}

	//遠征中止の承認
	public IEnumerator ConfirmCancelExpedition( ConfirmResult result )
	{
		//メッセージYesNoの取得
		KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
		yield return StartCoroutine( yesNo.YesNo( StringExtension.Localize( "中止すると、\n各種報酬は入手できません。\n\n本当によろしいですか？" ) ) );

		// isOK is set straight from the Yes/No answer, overwriting the caller's value.
		result.isOK = yesNo.isYes;
	}

	//*************************************************
	/// <summary>
	/// 遠征の完了
	/// </summary>
	public IEnumerator OnEndExpeditionToServer()
	{
		// 報酬一覧の作成.
		SetBattleReportWorkForExpedition();

		//遠征完了
		AsyncProcess asyncProcess = new AsyncProcess( new AsyncProcess_Network< NetworkSendData_ExpeditionCommand_End, NetworkReceiveData_ExpeditionCommand >( new NetworkSendData_ExpeditionCommand_End(
			GameWorkData.Instance.expedition.GetDifficultyID() ) ) );
		// The report snapshot is taken before this request, so it keeps the values that were
		// current before the reply's game data replaces them.
		yield return asyncProcess.WaitEnd();
		if( asyncProcess.isSuccess )
		{
			//受け取ったデータを使用して処理を記述
			AsyncProcess_ResultData_Network< NetworkReceiveData_ExpeditionCommand > data = (AsyncProcess_ResultData_Network<NetworkReceiveData_ExpeditionCommand>)asyncProcess.GetResult(0);

			// 情報更新
			GameWorkData.Instance.expedition = new ExpeditionData();
			GameWorkData.Instance.expedition.RecieveData( data.recieveData.ed );
			GameData.Instance.RecieveData( data.recieveData.gd );

			// マーク調整
			UpdateExpeditionMarkInside();

			//遠征戦果報告の表示
			GameObject objParent = UnityEngine.Object.Instantiate( prefabBattleReportExpedition ) as GameObject;
			if( objParent != null )
			{
				BattleReport_Main script = objParent.GetComponent<BattleReport_Main>();
				if( script != null )
				{
					// SetExpedition reads the difficulty and formation from the freshly received
					// expedition data, not from the state before the request.
					script.SetExpedition( GameWorkData.Instance.expedition.GetDifficultyID() , GameWorkData.Instance.expedition.GetFormation() );
					// The report is given this object and the name OnEndExpeditionReport as its
					// message target; that method continues to the list refresh.
					script.messageReceiver = gameObject;
					script.sMessage = "OnEndExpeditionReport";
				}

				objParent.FindFromNameInChild( "Wall" ).SetActive( true );

				objParent.Open( SE_ID.Default );
			}
		}
		else
		{
			//メッセージYesNoの取得
			KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
			yield return StartCoroutine( yesNo.Message( string.Format( StringExtension.Localize( "遠征の完了に失敗しました。\nエラーコード：{0}" ) , asyncProcess.m_nErrorCode) ) );
		}
	}

	private void SetBattleReportWorkForExpedition()
	{
		// Init resets the work area first, so slots skipped below keep their reset values.
		GameWorkData.Instance.battleReportWork.Init();

		//経験値カードを獲得したときのために、一応食われる前の情報を保持しておく。
		// プレイヤーの基本経験値とレベル
		GameWorkData.Instance.battleReportWork.nSelfNextExp = (int)GameData.Instance.selfData.uNextExp;
		GameWorkData.Instance.battleReportWork.nSelfExp = (int)GameData.Instance.selfData.uExp;
		GameWorkData.Instance.battleReportWork.nSelfLevel = GameData.Instance.selfData.nLevel;

		// メンバー
		int nFormationIndex = GameWorkData.Instance.expedition.GetFormation();
		int nPlayerId = 0;
		int i = 0;
		// Five main slots and three sub members are read by fixed index; a slot is recorded only
		// when it is present and valid and its player ID is positive.
		for( i = 0  ; i < 5 ; i++ )
		{
			if( GameData.Instance.formationData[ nFormationIndex ].formation[ i ] != null &&
			   GameData.Instance.formationData[ nFormationIndex ].formation[ i ].isValid() == true )
			{
				nPlayerId = GameData.Instance.formationData[ nFormationIndex ].formation[ i ].player.id;
				if( nPlayerId > 0 )
				{
					GameWorkData.Instance.battleReportWork.anPlayerExp[ i ] = ( int)GameData.Instance.formationData[ nFormationIndex ].formation[ i ].player.nExp;
					GameWorkData.Instance.battleReportWork.anPlayerLevel[ i ] = (int)GameData.Instance.formationData[ nFormationIndex ].formation[ i ].player.nLevel;
				}
			}
		}
		for( i = 0  ; i < 3 ; i++ )
		{
			if( GameData.Instance.formationData[ nFormationIndex ].getSubMember( i ) != null )
			{
				nPlayerId = GameData.Instance.formationData[ nFormationIndex ].getSubMember( i ).id;
				if( nPlayerId > 0 )
				{
					GameWorkData.Instance.battleReportWork.anSubPlayerExp[ i ] = ( int)GameData.Instance.formationData[ nFormationIndex ].getSubMember( i ).nExp;
					GameWorkData.Instance.battleReportWork.anSubPlayerLevel[ i ] = (int)GameData.Instance.formationData[ nFormationIndex ].getSubMember( i ).nLevel;
				}
			}
		}


		// クレジット
		GameWorkData.Instance.battleReportWork.nCredit = GameData.Instance.selfData.nCredit;

		GameWorkData.Instance.battleReportWork.isClear = true;// ここは必要な情報なので勝利させておく
		GameWorkData.Instance.battleReportWork.nDungeonEventRewardID = 0;
	}

	public IEnumerator OnEndExpeditionReport()
	{
		// 遠征報告を抜けたら...

		int nDiscoveryRate = GameWorkData.Instance.expedition.GetDiscoveryRate();	// 調査進捗率
		// Both rates are read before the list request, whose reply replaces the expedition data
		// and its report.
		int nOldDiscoveryRate = GameWorkData.Instance.expedition.reportData.nOldDiscoveryRate;	// 向上前の進捗率
		string szBlock = GameWorkData.Instance.expedition.GetBlockLabel();	// EX_02など

		// 確率上昇について
		ExpeditionModifierOne cModifer = null;
		// Each expedition with a difficulty ID above 0 overwrites cModifer, so the last such entry
		// in the list wins.
		foreach(ExpeditionDataOne data in GameWorkData.Instance.expedition.expeditions)
		{
			if( data.nDifficultyID > 0 )
			{
				cModifer = GameWorkData.Instance.expedition.GetModifierByCategory(data.nCategory);
			}
		}
		if( cModifer != null )
		{
			// 確率が上昇する分を足したものが上限を突破している場合は100%でならしておく.
			if( cModifer.nSpecialDungeonRate > 0 )
			{
				// Both rates get the modifier's special dungeon rate and are capped at 100; for
				// example, 90 plus 20 gives 100.
				nDiscoveryRate = Math.Min( 100 , nDiscoveryRate + cModifer.nSpecialDungeonRate );
				nOldDiscoveryRate = Math.Min( 100 , nOldDiscoveryRate + cModifer.nSpecialDungeonRate );
			}
		}


		int nSelectedFormation = GameWorkData.Instance.expedition == null ? 0 : GameWorkData.Instance.expedition.nSelectedFormation;

		//リストに登録している情報でリスト再構築
		AsyncProcess asyncProcess = new AsyncProcess( new AsyncProcess_Network< NetworkSendData_ExpeditionCommand_List, NetworkReceiveData_ExpeditionCommand >( new NetworkSendData_ExpeditionCommand_List(nSelectedFormation) ) );
		yield return asyncProcess.WaitEnd();

		if( asyncProcess.isSuccess )
		{
			// If CheckUpdateData returns true, the coroutine stops before the reply is applied.
			if( GameController.Instance.CheckUpdateData() == true )
			{
				yield break;
			}


			//受け取ったデータを使用して処理を記述
			AsyncProcess_ResultData_Network< NetworkReceiveData_ExpeditionCommand > data = (AsyncProcess_ResultData_Network<NetworkReceiveData_ExpeditionCommand>)asyncProcess.GetResult(0);

			// 情報更新
			GameWorkData.Instance.expedition = new ExpeditionData();
			GameWorkData.Instance.expedition.RecieveData( data.recieveData.ed );


			// マーク調整
			UpdateExpeditionMarkInside();


			// A set special dungeon ID takes priority over the progress notice.
			if( GameWorkData.Instance.expedition != null && GameWorkData.Instance.expedition.GetSpecialDungeonID() != 0 )
			{
				// 特殊ダンジョンを発見したか
				isExpeditionSpecialDungeonDiscovered = true;

				CreateExpeditionSpecialDungeonUI(true);
			}
			else
			{
				// 発見しなかった場合のみ、調査率上昇通知を出す
				// 調査率が上昇していたら

				if( 0 < nOldDiscoveryRate && nOldDiscoveryRate < nDiscoveryRate) {

					//メッセージYesNoの取得
					KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();

					// The progress notice needs an old rate above 0 that has risen: 30 to 45 shows
					// it, while 0 to 45 does not.
					yield return StartCoroutine( yesNo.Message( string.Format( StringExtension.Localize( "ブロック{0}の調査進捗が\n上昇しました。\n\n{1}%\u3000⇒\u3000{2}%" ) , szBlock , nOldDiscoveryRate , nDiscoveryRate ) ) );

				}


				// 画面をベースに戻す
				CreateExpeditionSelectUI( false );
			}
		}
		else
		{
			// Error 52 sends the game to the title with that code; other errors show a list
			// failure message and stay on the current view.
			if( asyncProcess.m_nErrorCode == 52 )
			{
				// ERRORが返却された場合は処理を抜ける
				GameController.Instance.SceneReply_Error_GotoTitle( asyncProcess.m_nErrorCode, true );
			}
			else
			{
				// 失敗時
				KTUIRoot.Message(StringExtension.Localize( "遠征リストの取得に失敗しました。" ) , null, null, SE_ID.ButtonError );
			}

		}
	}

	// 特殊ダンジョンを発見した
	public void OnDiscoveredExpedition()
	{
		//遠征選択モードに移行する
		CreateExpeditionSelectUI( false );
	}
}
