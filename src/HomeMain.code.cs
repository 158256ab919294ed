/*
 * Drives the home map's selection flow: tapping map points, choosing a dungeon category and stage,
 * the force-event entry steps, support and formation choice, and the start of battle. It also
 * refreshes the expedition timer mark and loads mission data before opening the mission scene.
 * Most steps are coroutines that send one network request through AsyncProcess, wait on WaitEnd,
 * copy the reply into GameWorkData or GameData, and then open the next UI. The selection fields
 * nSelectedCategory, nSelectedSub, nSelectedStage, nSelectedEventID and cSelectedEvent are shared
 * state: OnSelectStage writes them into GameWorkData, and later callbacks read them back. A
 * typical order is OnSelectStage, then GetFriendList, then the friend or formation UI, then
 * OnSelectFriendPlayer and OnSelectBattleGroup, and finally BattleStart.
 */
using UnityEngine;
using System.Collections;

public partial class HomeMain : CameraBase {

	public IEnumerator UpdateExpeditionMark() {
		// When no expedition data is held yet, formation 0 is requested.
		int					nSelectedFormation = (GameWorkData.Instance.expedition == null ? 0 : GameWorkData.Instance.expedition.nSelectedFormation);
		AsyncProcess		asyncProcess =  new AsyncProcess(
												new AsyncProcess_Network<NetworkSendData_ExpeditionCommand_List_First, NetworkReceiveData_ExpeditionCommand>(
													new NetworkSendData_ExpeditionCommand_List_First(nSelectedFormation)
										));
		// The coroutine waits here until the request finishes, whether it succeeds or fails.
		yield return asyncProcess.WaitEnd();
		
		if(asyncProcess.isSuccess) {
			GameObject						objTemp;
			objTemp = GameObjectExtension.FindFromNameInChild(gameObject, "ExpeditionParent", int.MaxValue);
			// The parent is shown before the CheckUpdateData early exit, so it stays visible even
			// when the reply is not applied.
			objTemp.SetActive(true);
			
			// If CheckUpdateData returns true, the coroutine stops before the reply replaces the
			// stored expedition data.
			if( GameController.Instance.CheckUpdateData() )
			{
				yield break;
			}

			AsyncProcess_ResultData_Network<NetworkReceiveData_ExpeditionCommand>	receiveData = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_ExpeditionCommand>;

			// A new ExpeditionData replaces the old one, so no field from the previous reply
			// carries over.
			GameWorkData.Instance.expedition	= new ExpeditionData();
			GameWorkData.Instance.expedition.RecieveData(receiveData.recieveData.ed);

			// This must run after the data is replaced, because it reads the difficulty and start
			// time from GameWorkData.Instance.expedition.
			UpdateExpeditionMarkInside();
		}
		else if(asyncProcess.m_nErrorCode == 60) {
			//指定編成で遠征中ではない場合はパレードを表示しない
			GameObject						objTemp;
			// Any other error code leaves the parent's active state unchanged.
			objTemp = GameObjectExtension.FindFromNameInChild(gameObject, "ExpeditionParent", int.MaxValue);
			objTemp.SetActive(false);
		}
	}

	/// <summary>
	/// Works out the remaining expedition time from the difficulty's limit and the start time. It
	/// then shows either the countdown text or the return mark, never both. When the difficulty ID
	/// is 0 or less, or has no constant entry, isFinish stays false, so the countdown object is
	/// shown with whatever text it already held.
	/// </summary>
	private void UpdateExpeditionMarkInside() {
		bool						isFinish = false;

		// 帰還カウンターの更新も行う

		int							nDifficultyID = GameWorkData.Instance.expedition.GetDifficultyID();

		if( nDifficultyID > 0 ) {
			ConstExpeditionDifficulty		cExpeditionDifficulty = ConstData.Instance.expeditionDifficulty[nDifficultyID];

			if(cExpeditionDifficulty != null) {
				int							nPlayMinutes, nRestSeconds;

				// nTimeLimit is in hours and is turned into seconds here, even though the variable
				// is named for minutes. For example, a limit of 2 gives 7200.
				nPlayMinutes = cExpeditionDifficulty.nTimeLimit * 60 * 60;

				// The remaining time uses the device's local clock. For example, 7200 seconds
				// minus 5025 elapsed seconds leaves 2175.
				nRestSeconds = nPlayMinutes - (int)(System.DateTime.Now - GameWorkData.Instance.expedition.GetStartTime()).TotalSeconds;
				if( nRestSeconds <= 0 ) {
					isFinish = true;	//時間が0以下になったら帰還イベントを起こしていいサイン
				}
				else {
					// For 2175 seconds: h = 0, m = 2175 / 60 = 36, and s = 2175 % 60 = 15. The
					// format below splits each part into tens and units, so the text reads
					// "00:36:15".
					int							h = nRestSeconds / 3600;
					int							m = (nRestSeconds % 3600) / 60;
					int							s = (nRestSeconds % 60);

					GameObjectExtension.ChangeText(
							objExpeditionRestTime,
							string.Format("{0}{1}:{2}{3}:{4}{5}", h/10, h%10, m/10, m%10, s/10, s%10)
					);
				}
			}
		}


		// 表示物切り替え
		objExpeditionRestTime.SetActive(!isFinish);
		// isFinish decides which of the two objects is active, so exactly one of them is shown.
		objExpeditionMarkParent.SetActive(isFinish);
	}

	/// <summary>
	/// Loads mission data from the server, stores it in the work data, and opens the mission scene.
	/// </summary>
	public IEnumerator OnMissionButton() {
		AsyncProcess		asyncProcess = new AsyncProcess(
											new AsyncProcess_Network<NetworkSendData_GetMissionData, NetworkReceiveData_GetMissionData>(
												new NetworkSendData_GetMissionData()
										));

		yield return asyncProcess.WaitEnd();

		if(asyncProcess.isSuccess) {
			if( GameController.Instance.CheckUpdateData() )
			{
				yield break;
			}

			AsyncProcess_ResultData_Network<NetworkReceiveData_GetMissionData>	receiveData = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetMissionData>;

			// Daily mission data is always replaced. Weekly and limited data are replaced only
			// when the reply holds them, so otherwise the earlier values are kept.
			GameWorkData.Instance.missionData.RecieveData(receiveData.recieveData.md);
			if(receiveData.recieveData.wmd != null)
			{
				GameWorkData.Instance.weeklyMissionData.RecieveData(receiveData.recieveData.wmd);
			}
			if(receiveData.recieveData.emd != null)
			{
				GameWorkData.Instance.limitedMissionData.RecieveData(receiveData.recieveData.emd);
			}

			// メニューへ
			GameController.Instance.ChangeScene(GameController.GameScene.Mission, false);
		} else if(asyncProcess.m_nErrorCode == 52) {
			// Error code 52 sends the player back to the title screen. Every other failure shows a
			// localized error dialog and stays on this screen.
			GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode, true);
		} else {
			// エラーダイアログ
			KTUIRoot.Message(StringExtension.Localize("ミッション情報の取得に失敗しました。"), null, null, SE_ID.ButtonError);
		}
	}

	//バナーダンジョン
	public void OnBunnerDungeon()
	{
		// The banner only starts the event dungeon coroutine and does nothing else itself.
		StartCoroutine(OnEventDungeonButton());
	}
	//-------------------------------------------------------------------------
	public void GoBattleOnly() {
		// This flag is set here alongside the static button-name filter below. szOnlyArrowedButton
		// is static, so the "Button_Battle" restriction is not tied to this instance.
		m_isGoBattleOnly = true;

		KTUIButton.szOnlyArrowedButton = "Button_Battle";
	}
	public void NoBattleSetup() {
		// When this flag is set, OnSelectStage skips the support and formation screens and goes
		// straight to the dungeon-select scene reply.
		m_isNoBattleSetup = true;
	}
	//-------------------------------------------------------------------------
	public void SetCenter(int nCategory, bool isSelect=false, bool bNow=false) {
		// A category of 0 or less is ignored completely.
		if(nCategory > 0) {
			// The camera zoom is the larger of m_fZoomScale and the current scale, so centering
			// never zooms out.
			ConstDungeonCategory	cDungeonCategory = ConstData.Instance.dungeonCategory[nCategory];

			//カメラ移動
			mapRenderer.RequestCenter(new Vector2((float)(cDungeonCategory.nPosX), (float)(cDungeonCategory.nPosY)), Mathf.Max(m_fZoomScale, mapRenderer.scale), bNow);

			// The first tap on a point only focuses it. A second tap on the point that is already
			// selected acts on it, and only when isSelect is true.
			if (nSelectedCategoryMap == cDungeonCategory.id) {
				if (isSelect) {
					ScriptController.Instance.ClearSelectedEventID();
					// Normal and ForceEvent points open the category. SwitchExtra disables key
					// input before its effect coroutine runs. Any other point type does nothing.
					switch( cDungeonCategory.ePointType ) {
						case ConstDungeonCategory.PointType.Normal:
						case ConstDungeonCategory.PointType.ForceEvent:
							OnSelecteDungeonCategory(nCategory);
							break;

						case ConstDungeonCategory.PointType.SwitchExtra:
							MouseManager_InputPlane.Instance.DisableKey(MouseManager_InputPlane.KeyDisableReason.OtherEffect);
							StartCoroutine(SwitchExtraEffect());
							break;
					}
				}
			}
			else {
				//SE再生
				SoundManager.Instance.PlaySE(SE_ID.Global_Focus);
				//ピックしたポイントをセットする
				nSelectedCategoryMap = cDungeonCategory.id;
				
				// SwitchExtra points are focused but are never saved as the last selected dungeon.
				if( cDungeonCategory.ePointType != ConstDungeonCategory.PointType.SwitchExtra ) {
					LocalSettingData.Instance.nLastSelectedDungeon = nSelectedCategoryMap;
				}
			}
		}
	}
	
	/// <summary>
	/// Opens a dungeon category. It first gives a scripted event a chance to take over, then
	/// refuses categories that cannot be played, and otherwise centers the camera and builds the
	/// map UI.
	/// </summary>
	public void OnSelecteDungeonCategory(int nCategory) {
		// This branch runs only while no category has been recorded (the value is -1) and only in
		// the Normal world. If a script matches the category-select scene, that scene takes over
		// and nothing below runs.
		if(ScriptController.Instance.m_nSelectedDungeonCategory == -1 && ClientUserData.Instance.eWorldType == WorldType.Normal) {
			ScriptController.Instance.m_nSelectedDungeonCategory = nCategory;
				
			if(ScriptController.Instance.CheckOnly(GameController.GameScene.DungeonCategorySelect, ScriptData.Tag_Condition.ExecCase.None)) {
				SoundManager.Instance.PlaySE(SE_ID.ButtonOK_Large);
				GameController.Instance.ChangeScene(GameController.GameScene.DungeonCategorySelect, false);
				return;
			}
		}

		ConstDungeonCategory	cDungeonCategory = ConstData.Instance.dungeonCategory[nCategory];
		bool					isPlayable = cDungeonCategory.isPlayable(WorldType.Auto);

		// When a force-event category can no longer be played, the player gets the timeout dialog
		// and the special-dungeon update flag. The conditions popup is not shown.
		if(cDungeonCategory != null && cDungeonCategory.isForceEvent && !isPlayable) {
			SoundManager.Instance.PlaySE(SE_ID.ButtonOK_Large);
			GameWorkData.Instance.specialRule.isUpdateSpecialDungeon = true;
			StartCoroutine(DungeonCategoryTimeOut());
			return;
		}
		else {
			// 選べない場合はSEを変更して、条件を通知する
			if(cDungeonCategory != null && !isPlayable) {
				SoundManager.Instance.PlaySE(SE_ID.ButtonError);
				DungeonConditionDetail		detail = KTUIRoot.DungeonConditionDetail();
				detail.UpdateMessage(cDungeonCategory, WorldType.Auto);
				return;
			}
			else {
				SoundManager.Instance.PlaySE(SE_ID.ButtonOK_Large);
			}

			//カメラを振る
			mapRenderer.RequestCenter(new Vector2((float)(cDungeonCategory.nPosX), (float)(cDungeonCategory.nPosY)), Mathf.Max(m_fZoomScale, mapRenderer.scale), true);
			
			//ピックしたポイントをセットする
			nSelectedCategoryMap = nCategory;
			
			//UIを作る
			CreateDungeonMapUI(nSelectedCategoryMap , true);
		}
	}
	
	/// <summary>
	/// Shows a blocking message and polls once per frame until the player closes it. Only then does
	/// it call CheckNotice.
	/// </summary>
	private IEnumerator DungeonCategoryTimeOut()
	{
		//タイムアウト用とやらの処理
		KTUIYesNo.Blocked		yesNo = new KTUIYesNo.Blocked();
		StartCoroutine(yesNo.Message(StringExtension.Localize("登場期間が終了しました。"), null));
		while(!yesNo.isSelect)
		{
			yield return null;
		}
		CheckNotice();
	}

	/// <summary>
	/// Only taps whose name is "MapNew" are handled. The world-position lookup is tried first. If
	/// it finds nothing, the screen-position lookup on newPointRoot is tried.
	/// </summary>
	public void OnTapDragMove2(KTUIDragMoveMap.TapInfo tapInfo) {
		if(tapInfo.name == "MapNew") {
			ConstDungeonCategory	cDungeonCategory = null;

			cDungeonCategory = dungeonPointRoot.GetDungeon(tapInfo.pos);
			
			if (cDungeonCategory == null)
				cDungeonCategory = dungeonPointRoot.newPointRoot.GetDungeon(tapInfo.posScreen);


			if(cDungeonCategory != null) {
				// isSelect is true here, so tapping the point that is already focused opens it
				// through SetCenter.
				SetCenter(cDungeonCategory.id, true);
			}
		}
	}

	public void OnSelectDungeonSub(ConstDungeonSub sub) {
		// The chosen sub dungeon's id is stored before the stage list UI for it is built.
		nSelectedSub = sub.id;
		CreateDungeonSelectUI(nSelectedSub, true);
	}

	//強敵討伐挑戦者決める選択画面（4人）
	private void CreateForceEventPlayerUI(bool isNext) {
		// Builds either the grid picker or the simple list picker, depending on isOptimizedList.
		// Both limit the choice to the selected category's nForceEventPlayerNum. Each one reports
		// back through method names given as strings, which must match method names of this class.
		if(ClientSettingData.Instance.isOptimizedList)	//最適化選別
		{
			GameObject					objPlayerSelectSGrid;
			PlayerSelectSGrid			script;

			objPlayerSelectSGrid = (GameObject)Object.Instantiate(prefabSecondaryForceEventPlayerSelect);
			objPlayerSelectSGrid.transform.parent = gameObject.transform;

			objPlayerSelectSGrid.layer = 17;	// UI_Front
			GameObjectExtension.SetLayerChildAll(objPlayerSelectSGrid, objPlayerSelectSGrid, 0);
			GameObjectExtension.FindFromNameInChild(objPlayerSelectSGrid, "ListUI").layer = 30;	// UI_CamSettings
			GameObjectExtension.SetLayerChildAll(GameObjectExtension.FindFromNameInChild(objPlayerSelectSGrid, "ListUI"), GameObjectExtension.FindFromNameInChild(objPlayerSelectSGrid, "ListUI"), 0);

			script = objPlayerSelectSGrid.GetComponent<PlayerSelectSGrid>();
			script.mode	= PlayerSelectSGrid.Mode.ForceEventEntryPlayer;
			script.nMaxSelection = ConstData.Instance.dungeonCategory[nSelectedCategory].nForceEventPlayerNum;
			script.objReceiver	= gameObject;
			// The grid's decide callback is OnSelectForceEventPlayersGrid, while the simple list
			// uses OnSelectForceEventPlayers. Both lead into ProcessForceEventPlayers.
			script.szOnDecide	= "OnSelectForceEventPlayersGrid";
			script.szOnCancel	= "OnCancelFriendPlayer";
			script.overlayUIRoot	= overlayUIRoot;

			overlayUIRoot.OpenUI(objPlayerSelectSGrid, StringExtension.Localize("武将選択"), isNext, false);
		}
		else
		{
			GameObject					objPlayerSelectNew;
			PlayerSelectSMain			script;

			objPlayerSelectNew = (GameObject)Object.Instantiate(prefabForceEventPlayerSelect);
			objPlayerSelectNew.transform.parent = gameObject.transform;

			objPlayerSelectNew.layer = 17;	// UI_Front

			script = objPlayerSelectNew.GetComponent<PlayerSelectSMain>();
			script.methodSelected	= "OnSelectForceEventPlayers";
			script.methodCanceled	= "OnCancelFriendPlayer";
			script.objectReciever	= gameObject;
			script.overlayUIRoot	= overlayUIRoot;
			script.SetMode_ForceEventEntry( ConstData.Instance.dungeonCategory[nSelectedCategory].nForceEventPlayerNum );

			overlayUIRoot.OpenUI(objPlayerSelectNew, StringExtension.Localize("武将選択"), isNext, false);
		}
	}//private void CreateForceEventPlayerUI(bool isNext) {

	//シンプルなリストの方
	public void OnSelectForceEventPlayers(SelectDlgBase<PlayerFrameSN_ListItem, PlayerData>.Result result) {
		// Passes only the chosen items from the list result on to the shared coroutine.
		StartCoroutine(ProcessForceEventPlayers(result.items));
	}

	//グリッドの方
	public void OnSelectForceEventPlayersGrid(PlayerData[] result) {
		StartCoroutine(ProcessForceEventPlayers(result));
	}

	// シンプルとグリッドの合流
	public IEnumerator ProcessForceEventPlayers(PlayerData[] players)
	{
		// msg stays empty when neither free entries nor the item is available. That case goes to
		// the payment window instead.
		string						msg = string.Empty;
		KTUIYesNo.Blocked			yesNo = new KTUIYesNo.Blocked();
		int							nEntryItem = GameData.Instance.consumableData.GetConsumableCount(169);		//強敵討伐Entryというような指定がないためハードコードしているよ

		// 1試行ごとのガード処理

		string						sCategoryName = ConstData.Instance.dungeonCategory[nSelectedCategory].name;
		int							nEntries   = GameData.Instance.forceEventData.GetEntries();
		int							nClearCount= GameData.Instance.forceEventData.GetClearCount( ConstData.Instance.dungeonCategory[nSelectedCategory] );

		// Free entries are checked first, then the entry item. Only when both counts are 0 or less
		// does the window asking for 10 stones appear.
		if (nEntries <= 0 && nEntryItem <= 0)
		{
			//挑戦券が0の時
			int nStone = 10;

			string strTop = string.Format( StringExtension.Localize("貴石{0}個で\n{1}に挑戦しますか？"), nStone, sCategoryName );
			string strButtom = string.Format( StringExtension.Localize("（残り無償挑戦権：{0}回）\n（クリア回数：{1}回）"), nEntries, nClearCount );

			string strTopBuy = string.Format( StringExtension.Localize("{0}に挑戦するには貴石が{1}個必要です。"), sCategoryName, nStone );
			string strButtomBuy = StringExtension.Localize("貴石を購入しますか？");

			ShopBillingYesNo yesNoWindow = KTUIRoot.PaymentYesNoOther(strTop, strButtom, strTopBuy, strButtomBuy, nStone, gameObject, true, null);
			// The payment window reports its answer into the same Blocked object, so the isYes
			// check below works the same way for both paths.
			yesNoWindow.resultReciever = yesNo;
			while( !yesNo.isSelect ) 
			{
				yield return null;
			}
		}
		else
		{
			if (nEntries > 0)
			{
				//無償
				msg = string.Format( StringExtension.Localize("無償で\n{0}に挑戦しますか？\n\n（残り無償挑戦権：{1}回）\n（クリア回数：{2}回）"), sCategoryName, nEntries, nClearCount );
			}
			else if(nEntryItem > 0) {
				//アイテムを持っている時の文言
				msg = string.Format( StringExtension.Localize("{0}1個で\n{1}に挑戦しますか？\n\n（現在の所持数：{2}個）\n（クリア回数：{3}回）"), ConstData.Instance.consumablesData[169].name, sCategoryName, nEntryItem, nClearCount );
			}

			//「本当に参加しますか？」確認窓
			StartCoroutine(yesNo.YesNo(msg, null, KTUIYesNo.ButtonID.Yes));
			while( !yesNo.isSelect ) 
			{
				yield return null;
			}
		}


		// If the player declines in either dialog, the flow ends here without any server call.
		if( !yesNo.isYes ) {
			yield break;
		}

		//・確認窓「強敵討伐参加者決める画面で『◯◯』が選択されています。良いですか？」

		GameObject					objPlayerSelectSYesNo = (GameObject)Object.Instantiate(prefabPlayerSelectSYesNo);
		// The confirmation list gets this object as its receiver, with the chosen players in
		// ForceEntry mode.
		PlayerSelectSYesNo			script = objPlayerSelectSYesNo.GetComponent<PlayerSelectSYesNo>();

		script.objReciever = gameObject;
		script.InitializeList(players, PlayerSelectSYesNo.Mode.ForceEntry); 

		GameObjectExtension.Open(objPlayerSelectSYesNo);

		// Unity's null comparison is true once the object is destroyed, so this loop waits until
		// the confirmation dialog has closed.
		while(objPlayerSelectSYesNo != null)
		{
			yield return null;
		}
	}

	//強敵討伐選んだ時の処理
	public void OnForceEventPlayersSelected(PlayerData[] players) {
		// Sends the confirmed players to the server as a new coroutine, so the caller is not
		// blocked.
		StartCoroutine(ForceEventEntry(players));
	}
	//ステージに入るという命令
	public IEnumerator ForceEventEntry(PlayerData[] players) {
		int				nPlayerMax = ConstData.Instance.dungeonCategory[nSelectedCategory].nForceEventPlayerNum;


		// Choosing fewer players than allowed asks for confirmation. For example, with a maximum
		// of 4 and 3 chosen, the question appears. Declining stops the flow before any request is
		// sent.
		if(players.Length < nPlayerMax) {
			KTUIYesNo.Blocked			yesNo = new KTUIYesNo.Blocked();
			StartCoroutine(yesNo.YesNo(string.Format(StringExtension.Localize("武将を{0}人まで選択できますが\n{1}人しか選択していません\n本当によろしいですか？"), nPlayerMax, players.Length), null, KTUIYesNo.ButtonID.Yes));
			while( !yesNo.isSelect ) 
			{
				yield return null;
			}

			if( !yesNo.isYes ) {
				yield break;
			}
		}

		AsyncProcess		asyncProcess = new AsyncProcess(
												new AsyncProcess_Network<NetworkSendData_ForceEventEntry, NetworkReceiveData_ForceEventEntry>(
													new NetworkSendData_ForceEventEntry(nSelectedCategory, players)
										));


		yield return asyncProcess.WaitEnd();

		if(asyncProcess.isSuccess) {
			AsyncProcess_ResultData_Network<NetworkReceiveData_ForceEventEntry>	receiveData = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_ForceEventEntry>;

			// The reply's game data is merged in before OnSelectStage runs again for the same
			// stage. That call repeats its force-event check using the updated GameData.
			GameData.Instance.RecieveData(receiveData.recieveData.gd);

			// 後はいつも通りに、ステージへつなげる
			StartCoroutine(OnSelectStage(nSelectedStage));
		} else {
			KTUIYesNo.Blocked			yesNo = new KTUIYesNo.Blocked();
			// On failure, only the error code is shown, and this coroutine waits until that
			// message is done.
			yield return StartCoroutine(yesNo.Message(string.Format(StringExtension.Localize("参加が失敗しました。\nエラーコード：{0}"), asyncProcess.m_nErrorCode), null));
		}
	}

	/// <summary>
	/// Loads the support candidates for nSelectedStage in the current world type and stores them in
	/// fields and in GameWorkData. Failure is reported through result.isSuccess.
	/// </summary>
	private IEnumerator GetFriendList(Async_Result result) {

		result.isSuccess = false;

		int worldType = (int)ClientUserData.Instance.eWorldType;
		AsyncProcess					asyncProcess = new AsyncProcess(
														new AsyncProcess_Network<NetworkSendData_GetFriendList, NetworkReceiveData_GetFriendList>(
															new NetworkSendData_GetFriendList(nSelectedStage, worldType, 1)
												));

		yield return asyncProcess.WaitEnd();

		// isSuccess reflects only the network result. If CheckUpdateData stops the coroutine
		// below, it stays true even though no lists were stored.
		result.isSuccess = asyncProcess.isSuccess;
		
		if(asyncProcess.isSuccess) {

			if( GameController.Instance.CheckUpdateData() )
			{
				yield break;
			}
			
			AsyncProcess_ResultData_Network<NetworkReceiveData_GetFriendList>	receiveData = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetFriendList>;
			// Each field is replaced by the value that RecieveData returns, rather than being
			// changed in place.
			searchFriendList = searchFriendList.RecieveData(receiveData.recieveData.fl);
			searchOtherList = searchOtherList.RecieveData(receiveData.recieveData.ol);
			searchNPCList    = searchNPCList.RecieveData(receiveData.recieveData.nl);
			searchFriendEquipItemData = searchFriendEquipItemData.RecieveData(receiveData.recieveData.feq);
			searchNPCEquipData = searchNPCEquipData.RecieveData(receiveData.recieveData.neq);

			GameData.Instance.RecieveData(receiveData.recieveData.gd);
			// This must run after searchNPCList and searchNPCEquipData are set, because it joins
			// those two lists.
			ApplyNPCEquipData();

			// The friend candidates are cleared every time. The other, NPC and equipment caches
			// are overwritten only when the new list is not empty, so an empty reply keeps the
			// earlier arrays.
			GameWorkData.Instance.friendDataCandidate = null;
			if(searchFriendList.Length > 0) {
				GameWorkData.Instance.friendDataCandidate = searchFriendList;
			}

			if(searchOtherList.Length > 0) {
				GameWorkData.Instance.otherDataCandidate = searchOtherList;
			}

			if(searchNPCList.Length > 0) {
				GameWorkData.Instance.npcDataCandidate = searchNPCList;
			}

			if(searchFriendEquipItemData.Length > 0) {
				GameWorkData.Instance.friendEquipItemData = searchFriendEquipItemData;
			}

			// キャッシュ条件踏む
			GameWorkData.Instance.nSelectedStage = nSelectedStage;

		} else {
			// A failed fetch sends the player to the title screen. Callers only need to stop when
			// isSuccess is false.
			GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode, true);
		}
	}

	//NPC装備のカスタマイズ管理
	//仕様上、支援候補NPCになる可能性がある武将でないとカスタマイズを加える必要性なし
	public void ApplyNPCEquipData() {
		// Only support NPCs and default NPCs receive equipment changes. Each one is matched to
		// equipment entries where npc_id equals the leader's uniqueID.
		foreach(FriendData npc in searchNPCList) {
			if(npc != null && (npc.eStatus == E_FRIEND_STATUS.SUPPORT_NPC || npc.eStatus == E_FRIEND_STATUS.DEFAULT_NPC)) {

				foreach(NPCEquipData equip in searchNPCEquipData) {
					if(equip != null) {
						if(npc.leader.uniqueID == equip.npc_id) {
							if(npc.leader.equipedWeapon != null) {
								int[]				tmpArray;
								int[]				list;

								tmpArray = equip.weapon_customize;
								// Only positive values are applied. For example, {3, 0, 7} adds
								// customizations 3 and 7.
								list = System.Array.FindAll(tmpArray, x => x > 0);
								foreach(int value in list) {
									npc.leader.equipedWeapon.AddCustomization(value);
								}
							}

							if(npc.leader.equipedSWeapon1 != null) {
								// equip_level[0] goes to sub weapon 1 and equip_level[1] goes to
								// sub weapon 2. A slot with no weapon is skipped.
								npc.leader.equipedSWeapon1.nLevel = equip.equip_level[0];
							}
							if(npc.leader.equipedSWeapon2 != null) {
								npc.leader.equipedSWeapon2.nLevel = equip.equip_level[1];
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Checks whether the chosen stage can be entered, then runs the energy, expansion, item and
	/// cost checks one after another. On success it saves the selection and moves on to support or
	/// formation choice.
	/// </summary>
	public IEnumerator OnSelectStage(int nID) {
		nSelectedStage = nID;

		//特殊ダンジョンかどうか判定する方法
		ConstDungeonDetail	detail = ConstData.Instance.dungeonDetail[nSelectedStage];
		// A stage counts as playable only when both the detail and its sub dungeon pass their
		// checks.
		bool				isPlayable = detail.isPlayable(WorldType.Auto) && detail.subDungeon.isPlayable(WorldType.Auto, false);
		bool				isCleared = GameData.Instance.dungeonClearFlags.IsDungeonClear(detail.id);
		bool				isForceEvent = detail.subDungeon.isForceEvent;

		// A stage that cannot be played is rejected, unless it is a force-event stage that has
		// already been cleared.
		if(isPlayable == false && (isForceEvent == false || isCleared == false)) {
			SoundManager.Instance.PlaySE(SE_ID.ButtonError);
			DungeonConditionDetail		dcDetail = KTUIRoot.DungeonConditionDetail();
			dcDetail.UpdateMessage(detail, WorldType.Auto);
			yield break;
		}

		//強敵討伐関連は進行度を覚える
		if(GameData.Instance.forceEventData != null) {
			GameData.Instance.forceEventData.selectedDungeon = detail;

			// When this force-event stage belongs to a different category than the current
			// force-event dungeon, the player picker opens and the checks below are skipped.
			if(detail.isForceEvent && GameData.Instance.forceEventData.nCurrentDungeonID != detail.subDungeon.categoryID) {
				CreateForceEventPlayerUI(true);	//挑戦者決める画面きた☆
				yield break;
			}
		}


		// ゲージ消費量をチェック
		int							nEnergyNeed = LimitEventData.GetNeedEnergy_LimitCampaign(ConstData.Instance.dungeonDetail[nSelectedStage].nNeedEnergy, ConstData.Instance.dungeonDetail[nSelectedStage].id);
		ConfirmResult				result = new ConfirmResult();
		// Every check writes into the same result. Each later check runs only while result.isOK is
		// still true, so the first failure skips the rest.
		yield return StartCoroutine(ConfirmEnergy(nEnergyNeed, result));


		// 拡張(追加メンバー)チェック
		if( result.isOK )
		{
			// The expansion check replaces result.isOK directly rather than going through a
			// coroutine.
			result.isOK = GameController.Instance.GeneralExpandCheck();
		}


		// アイテム数チェック
		if( result.isOK )
		{
			yield return StartCoroutine(ConfirmItemNum(result));
		}

		// コストチェック
		bool					bCheckEventFormation = false;
		bool					bCheckForceEventFormation = false;
		if (detail.subDungeon != null) {
			bCheckEventFormation = detail.subDungeon.isRaidDungeon;
			bCheckForceEventFormation = detail.isForceEvent;
		}
		if( result.isOK )
		{
			yield return StartCoroutine(ConfirmCost(result, bCheckEventFormation, bCheckForceEventFormation));
		}

		if( result.isOK ) {
			//------------------------------------------------
			// ステージ選択確定したので選択状態の記録を残す
			// カテゴリー選択へ戻った時、未選択状態にしないために
			//------------------------------------------------

			//CSSのカテゴリ移動用
			GameWorkData.Instance.nHome_SelectedCategory	= nSelectedCategory;
			GameWorkData.Instance.nHome_SelectedSub			= nSelectedSub;
			if (cSelectedEvent != null) {
				GameWorkData.Instance.nHome_SelectedEventID		= nSelectedEventID;
				GameWorkData.Instance.cHome_SelectedEventData	= cSelectedEvent;
			}
			GameWorkData.Instance.nHome_SelectedDetail		= nSelectedStage;
			GameWorkData.Instance.isHome_SelectCleared      = GameData.Instance.dungeonClearFlags.IsDungeonClear(nSelectedStage);
			// 選んだダンジョンを記憶＆保存しておく
			if( !bCheckEventFormation && !bCheckForceEventFormation ) {
				// Only ordinary dungeons are saved as last selected. The last played value is
				// stored separately for the Normal and Hell worlds.
				LocalSettingData.Instance.nLastSelectedDungeon = nSelectedCategory;

				if (ClientUserData.Instance.eWorldType == WorldType.Normal) {
					LocalSettingData.Instance.nLastPlayedDungeon = nSelectedCategory;

				} else if (ClientUserData.Instance.eWorldType == WorldType.Hell) {
					LocalSettingData.Instance.nLastPlayedAnotherDungeon = nSelectedCategory;
				}
			}

			if(m_isNoBattleSetup) {
				// 戦友部分を飛ばすので、ここでフラグをいれておく
				if( ProgressManager.IsTutorialFinished() ) {
					GameWorkData.Instance.isHome_SelectedEnabled = true;
				}

				// Any positive event ID forces the Normal world. Otherwise the player's current
				// world type is used.
				GameController.Instance.SceneReply_DungeonSelect_SelectDungeon(nSelectedStage, (nSelectedEventID <= 0) ? ClientUserData.Instance.eWorldType : WorldType.Normal, nSelectedEventID);
			}
			else {
				//------------------------------------------------
				//ここからパーティ選択準備
				//------------------------------------------------
				int					nCount = 0;

				// nCount is 0 at this point, so the support list is always fetched here.
				if(nCount <= 0 || GameWorkData.Instance.nSelectedStage != nSelectedStage) {
					// 支援者リストを取ってくる
					Async_Result		friendGetResult = new Async_Result();					
					yield return StartCoroutine(GetFriendList(friendGetResult));

					// GetFriendList has already sent the player to the title screen on a network
					// failure, so this only needs to stop.
					if(friendGetResult.isSuccess == false) {
						yield break;
					}
				}

				// Candidates are counted across the friend, other and NPC lists. Null entries and
				// entries whose user_id is 0 or less are skipped.
				nCount = 0;
				if(GameWorkData.Instance.friendDataCandidate != null && GameWorkData.Instance.friendDataCandidate.Length > 0) {
					foreach(FriendData data in GameWorkData.Instance.friendDataCandidate) {
						if(data != null && data.user_id > 0) { nCount++; }
					}
				}

				if(GameWorkData.Instance.otherDataCandidate != null && GameWorkData.Instance.otherDataCandidate.Length > 0) {
					foreach(FriendData data in GameWorkData.Instance.otherDataCandidate) {
						if(data != null && data.user_id > 0) { nCount++; }
					}
				}

				if(GameWorkData.Instance.npcDataCandidate != null && GameWorkData.Instance.npcDataCandidate.Length > 0) {
					foreach(FriendData data in GameWorkData.Instance.npcDataCandidate) {
						if(data != null && data.user_id > 0) { nCount++; }
					}
				}

				//Tips 難易度一覧で決定して遠征に進む時にダイアログを出したくないので、ここはダンジョン依存にしました
				if(0 < nID && nID < 11) {
					// For stage IDs 1 to 10 the count is reset. For example, nID 5 always goes
					// straight to formation select.
					nCount = 0;
				}


				//------------------------------------------------
				//ここまで
				//------------------------------------------------
				isEventDungeonSelect = false;

				// ---
				// イベントステージ向けボード表示
				if (detail.subDungeon != null) {
					// The formation flags come from the sub dungeon. Without one, both flags are
					// cleared.
					GameWorkData.Instance.isEventFormation = detail.subDungeon.isRaidDungeon;
					GameWorkData.Instance.isForceEventFormation = detail.isForceEvent;
				} else {
					GameWorkData.Instance.isEventFormation = false;
					GameWorkData.Instance.isForceEventFormation = false;
				}

				GameWorkData.Instance.isExpeditionFormation = false;
				GameWorkData.Instance.isAssaultFormation	= false;

				isEmergencyReport = false;

				GameWorkData.Instance.isHome_SelectEmergencyReport = isEmergencyReport;
				GameWorkData.Instance.nHome_SelectEmergencyReportID = 0;



				// If at least one support candidate is valid, the friend picker opens. Otherwise
				// formation select opens directly.
				if( nCount > 0 ) {
					CreateFriendSelectUI(true);
				}
				else {
					CreateBattleGroupSelectUI(nSelectedCategory, nSelectedStage, true);
				}
			}
		}
	}

	//-------------------------------------------------------------------------
	public void OnCancelFriendPlayer() {
		// Clears the chosen support, then reopens the previous selection screen. The checks run in
		// this order: emergency report, debug event, assault, co-op boss, expedition, event detail
		// list, and sub-dungeon list.
		GameWorkData.Instance.nFriendUserID = 0;
		GameWorkData.Instance.nFriendUserStatus = 0;
		GameWorkData.Instance.battleFriendData = null;
		GameWorkData.Instance.friendPlayerData = null;

		//Tips 緊急クエスト時の処理

		if(isEmergencyReport == true) {
			// The emergency report table is looked up at the report's Type plus 1.
			string					szStoryName = ConstData.Instance.dungeonEmergencyReport[GameData.Instance.emergencyReportData.Type + 1].name;
			CreateEmergencyReportSelectUI(GetEmergencyReportDungeonDetailList(), szStoryName, false);
		}
		//メモリアデバッグに行くか，そうでないかのコード
		else if(cSelectedEvent != null && cSelectedEvent.dungeonType == EventDungeonDataOne.DungeonType.Debug) {
			CreateDebugDungeonUI(false);
		}
		else if((cSelectedEvent != null && cSelectedEvent.dungeonType == EventDungeonDataOne.DungeonType.AssaultEvent) || GameWorkData.Instance.isAssaultFormation) {
			GameWorkData.Instance.dataAssaultEvent.selectedDiff = 0;
			// Resetting the difficulty and order to 0 makes the assault check in BattleStart fail
			// until the player chooses again.
			GameWorkData.Instance.dataAssaultEvent.selectedOrder = new int[]{ 0, 0 };
			CreateAssaultEventSelectUI(false);
		}
		else if(GameWorkData.Instance.dataCoopEvent.isValid() == true
				&& GameWorkData.Instance.dataCoopEvent.bTempSelectBossStage == true
				&& cSelectedEvent != null
				&& (cSelectedEvent.dungeonType == EventDungeonDataOne.DungeonType.CoopEvent || 0 < nSelectedEventID && cSelectedEvent.nEventID == GameWorkData.Instance.dataCoopEvent.nDungeonEventID)) {
			
			OnEnterCoopEventBattle(false);	// NPCマルチイベントステージ✩遷移
		}
		else if(GameWorkData.Instance.isExpeditionFormation) {
			CreateExpeditionSelectUI(false);
		} else if(nSelectedSub <= 0) {
			// A sub value of 0 or less means the stage came from an event, so that event's detail
			// list is shown again.
			CreateDungeonDetailSelectUI(cSelectedEvent.GetDetailList(), cSelectedEvent.name, false, cSelectedEvent.bSkillUpgrade);
		}
		else {
			CreateDungeonSelectUI(nSelectedSub, false);
		}
	}
	//サポートを選んだにゃ
	public void OnSelectFriendPlayer(SelectDlgBase<FriendSelectItem, FriendData>.Result result) {
		if(result.item != null) {
			// The chosen support's user ID and status are stored first. For NPCs, the ID is then
			// changed below.
			GameWorkData.Instance.nFriendUserID = result.item.user_id;
			GameWorkData.Instance.nFriendUserStatus = (int)result.item.eStatus;
			if(GameWorkData.Instance.nFriendUserStatus == (int)E_FRIEND_STATUS.DEFAULT_NPC || GameWorkData.Instance.nFriendUserStatus == (int)E_FRIEND_STATUS.SUPPORT_NPC) {
				//NPC武将の場合のみID書きかえ
				for(int i = 0; i < GameWorkData.Instance.npcDataCandidate.Length; i++) {
					if(GameWorkData.Instance.npcDataCandidate[i] != null && result.item.leader.uniqueID == GameWorkData.Instance.npcDataCandidate[i].leader.uniqueID) {
						// For NPCs, the stored ID becomes the leader's id from the matching NPC
						// candidate, matched by uniqueID.
						GameWorkData.Instance.nFriendUserID = (ulong)GameWorkData.Instance.npcDataCandidate[i].leader.id;
						break;
					}
				}
			}
			GameWorkData.Instance.battleFriendData = result.item;
			GameWorkData.Instance.friendPlayerData = result.item.leader;
		}
		else {
			// A null item means the player chose to go without support, so all four support fields
			// are cleared.
			GameWorkData.Instance.nFriendUserID = 0;
			GameWorkData.Instance.nFriendUserStatus = 0;
			GameWorkData.Instance.battleFriendData = null;
			GameWorkData.Instance.friendPlayerData = null;
		}

		CreateBattleGroupSelectUI(nSelectedCategory, nSelectedStage, true);
	}
	//編成を選んだ時にゃん
	public void OnSelectBattleGroup() {
		// The order of checks is: an expedition with both expedition and difficulty chosen, then a
		// positive consumable count, which opens the ceremony, and otherwise a direct battle
		// start.
		if( GameWorkData.Instance.isExpeditionFormation && cSelectedExpedition != null && cSelectedExpeditionDifficulty != null ) {
			ExpeditionStart();
		}
		else if(GameWorkData.Instance.nConsumable > 0) {
			objBattleCeremonyUI = CreateBattleCeremonyUI();
		}
		else {
			BattleStart();
		}
	}

	public void OnBattleCeremonyEnd() {
		if (objBattleCeremonyUI != null) {
			// The ceremony UI is closed and the reference is cleared before the battle starts.
			GameObjectExtension.Close(objBattleCeremonyUI);
			objBattleCeremonyUI = null;
		}

		BattleStart();	//バトル準備へ旅立つ方法がここにありますー☆
	}

	public void BattleStart() {
		// The finished flag is set before either scene reply is called.
		m_isFinished = true;

		if(ProgressManager.IsTutorialFinished() == true) {
			GameWorkData.Instance.isHome_SelectedEnabled = true;
		}

		// The assault path needs every assault selection to be set and positive. If any is
		// missing, the ordinary dungeon-select reply is used instead.
		if(GameWorkData.Instance.isAssaultFormation && GameWorkData.Instance.dataAssaultEvent != null && GameWorkData.Instance.dataAssaultEvent.selectedData != null
		   && GameWorkData.Instance.dataAssaultEvent.selectedFloor > 0 && GameWorkData.Instance.dataAssaultEvent.selectedDiff > 0
		   && 0 < GameWorkData.Instance.dataAssaultEvent.selectedOrder[0] && 0 < GameWorkData.Instance.dataAssaultEvent.selectedOrder[1]
		   && GameWorkData.Instance.dataAssaultEvent.dbAssaultData != null) {
			System.DateTime				dtEnd = GameWorkData.Instance.dataAssaultEvent.selectedData.dEnd.Display;
			System.TimeSpan				tsEnd = new System.TimeSpan(dtEnd.Ticks);

			// The end time and the server time are compared in seconds. When the event has ended,
			// the player is sent to the title screen with E_ERROR.UNKNOWN.
			if(tsEnd.TotalSeconds - new System.TimeSpan(NetworkDateTime.ServerTimeNow.Ticks).TotalSeconds <= 0) {
				GameController.Instance.SceneReply_Error_GotoTitle(E_ERROR.UNKNOWN, true);
			}
			else {
				GameController.Instance.SceneReply_AssaultDungeonSelect_SelectDungeon();
			}
		}
		else {
			GameController.Instance.SceneReply_DungeonSelect_SelectDungeon(nSelectedStage, (nSelectedEventID <= 0) ? ClientUserData.Instance.eWorldType : WorldType.Normal, nSelectedEventID);
		}
	}
}
