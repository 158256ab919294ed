/*
 * Opens the home screen's overlay panels for choosing where and with what unit to sortie, and
 * handles what those panels send back. Each Create method instantiates a prefab under this object,
 * sets this object as its receiver and opens it through overlayUIRoot with a title. The assault
 * event is a multi-step flow whose current screen is chosen only from the shared selectedData,
 * selectedFloor, selectedDiff and selectedOrder fields, so every select and cancel handler first
 * edits those fields and then calls CreateAssaultEventSelectUI again. ShowNewContents plays queued
 * unlock notices one at a time and then checks for a URL-driven scene jump.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public partial class HomeMain : CameraBase
{
	/// <summary>
	/// 出撃先部隊の選択枠を生成する
	/// </summary>
	/// <param name="nSelectedCategoryID">選択中のカテゴリーID</param>
	/// <param name="nSelectedStageID">選択中のステージ</param>
	private GameObject CreateBattleGroupSelectUI( int nSelectedCategoryID, int nSelectedStageID, bool isNext ) {
		// Copies this object's event-dungeon and emergency-report flags into the shared work data
		// before the panel is created and configured.
		GameWorkData.Instance.isTempEventDungeonSelect = this.isEventDungeonSelect;
		GameWorkData.Instance.isTempEmergencyReport  = this.isEmergencyReport;

		// The new panel is parented under this object, and the selection values below are set on
		// it before it is opened.
		GameObject objectBattleSelect = GameObject.Instantiate( this.objectBattleGroupSelect ) as GameObject;
		objectBattleSelect.transform.parent = this.gameObject.transform;
		
		BattleGroupSelect wndScript = objectBattleSelect.GetComponent("BattleGroupSelect") as BattleGroupSelect;
		
		wndScript.objMessageReciever = this.gameObject;
		wndScript.nSelectedCategory = nSelectedCategoryID;
		wndScript.nSelectedStage = nSelectedStageID;
		wndScript.cSelectedExpedition = cSelectedExpedition;
		wndScript.cSelectedExpeditionDifficulty = cSelectedExpeditionDifficulty;

		// Picks one of three titles: the fixed expedition title when both an expedition and its
		// difficulty are chosen, a special-dungeon title when expedition formation is on without
		// them, or the plain unit-select title otherwise.
		if (GameWorkData.Instance.isExpeditionFormation) {
			if (cSelectedExpedition != null && cSelectedExpeditionDifficulty != null) {
				overlayUIRoot.OpenUI(objectBattleSelect, "遠征出撃".Localize(), isNext, false);
			} else {
				string title = string.Empty;
				// An id of zero or less, or any missing table entry, leaves title empty, so the
				// formatted title is shown with nothing inserted.
				int id = GameWorkData.Instance.expedition.GetSpecialDungeonID();
				if( id > 0 ) {
					// Two lookups turn the special dungeon id into a rule name:
					// expeditionSpecialDungeon[id] gives nRule, then
					// expeditionSpecialDungeonRule[nRule] gives the name that goes into the title.
					ConstExpeditionSpecialDungeon data_se = ConstData.Instance.expeditionSpecialDungeon[id];
					if( data_se != null ) {
						ConstExpeditionSpecialDungeonRule data_ser = ConstData.Instance.expeditionSpecialDungeonRule[data_se.nRule];
						if( data_ser != null ) {
							title = data_ser.name;
						}
					}
				}
				
				overlayUIRoot.OpenUI(objectBattleSelect, string.Format("特殊魔境{0}出撃".Localize(), title), isNext, false);
			}
		} else {
			overlayUIRoot.OpenUI(objectBattleSelect, "部隊選択".Localize(), isNext, false);
		}

		// The panel is returned so that callers such as ReCreateBattleGroupSelectUI can keep hold
		// of it.
		return objectBattleSelect;
	}

	public GameObject ReCreateBattleGroupSelectUI() {
		// Rebuilds the panel from the category and stage stored on this object, always opening it
		// as a forward step.
		return CreateBattleGroupSelectUI(nSelectedCategory, nSelectedStage, true);
	}

	private GameObject CreateBattleCeremonyUI()
	{
		// This panel is not opened through overlayUIRoot. It is only woken from its sleep state by
		// Open below.
		GameObject objectBattleSelect = GameObject.Instantiate(this.objectBattleCeremony) as GameObject;
		objectBattleSelect.transform.parent = this.gameObject.transform;
		
		BattleCeremony wndScript = objectBattleSelect.GetComponent("BattleCeremony") as BattleCeremony;
		wndScript.objMessageReciever = this.gameObject;

		objectBattleSelect.Open();	// スリープ状態から復帰させる

		return objectBattleSelect;
	}


	/// <summary>
	/// ランクマッチ詳細へ復帰するかどうか
	/// </summary>
	private bool IsReturnToRankMatchDetail()
	{
		// Returns true only when the rank match detail is not already showing, the rank match
		// event is valid, and the current selection is that event, either by the type of
		// cSelectedEvent or by matching one of its two dungeon event ids. The > 0 checks stop an
		// unset id of 0 from matching an event id that is also 0.
		if( m_isShowRankMatchDetail == false && GameWorkData.Instance.rankMatchEvent.isValid() ) {
			if( cSelectedEvent != null && cSelectedEvent.dungeonType == EventDungeonDataOne.DungeonType.RankMatchEvent
			 || (nSelectedEventID > 0 && nSelectedEventID == GameWorkData.Instance.rankMatchEvent.nDungeonEventID)
			 || (nSelectedEventID > 0 && nSelectedEventID == GameWorkData.Instance.rankMatchEvent.nInnerDungeonEventID)
			 ) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// ランクマッチUI生成
	/// </summary>
	private void CreateRankMatchUI( bool next = true )
	{
		// Sets the flag first, so IsReturnToRankMatchDetail reports false for as long as this
		// detail panel is up.
		m_isShowRankMatchDetail = true;
		nSelectedSub = 0;
		GameObject obj = GameObject.Instantiate(this.objRankMatchDetail) as GameObject;
		obj.transform.parent = this.gameObject.transform;

		RankMatchEventDetail script = obj.GetComponent("RankMatchEventDetail") as RankMatchEventDetail;
		script.objectReciever = this.gameObject;
		script.overlayUIRoot = overlayUIRoot;

		overlayUIRoot.OpenUI(obj, GameWorkData.Instance.rankMatchEvent.sEventName, next, false);
	}

	/// <summary>
	/// ランクマッチのバトルに入る
	/// </summary>
	public void OnEnterRankMatchBattle()
	{
		// Clears the detail flag and makes the inner dungeon event current. A positive
		// nNormalDungeon opens the dungeon map; otherwise the event's detail list opens under the
		// event name.
		m_isShowRankMatchDetail = false;
		nSelectedEventID = GameWorkData.Instance.rankMatchEvent.nInnerDungeonEventID;
		if( GameWorkData.Instance.rankMatchEvent.nNormalDungeon > 0 ) {
			CreateDungeonMapUI(GameWorkData.Instance.rankMatchEvent.nNormalDungeon, true);
		}
		else {
			CreateDungeonDetailSelectUI( GameWorkData.Instance.rankMatchEvent.GetDungeonDetailList(), GameWorkData.Instance.rankMatchEvent.sEventName, true );
		}
	}

	/// <summary>
	/// デバッグダンジョンUI生成
	/// </summary>
	private void CreateDebugDungeonUI( bool next = true )
	{
		// Resets the sub selection, then opens the debug dungeon panel with this object as its
		// receiver.
		nSelectedSub = 0;
		GameObject obj = GameObject.Instantiate(this.objDebugDungeonDetail) as GameObject;
		obj.transform.parent = this.gameObject.transform;
		
		DebugDungeonDetail script = obj.GetComponent("DebugDungeonDetail") as DebugDungeonDetail;
		script.objectReciever = this.gameObject;
		
		overlayUIRoot.OpenUI(obj, "デバッグダンジョン".Localize(), next, false);
	}

	/// <summary>
	/// 協力作戦グループ選択UI生成
	/// </summary>
	private void CreateEventCoopGroupSelectUI( bool next = true )
	{
		nSelectedSub = 0;
		GameObject obj = GameObject.Instantiate(this.prefabEventCoopSelectGroup) as GameObject;
		obj.transform.parent = this.gameObject.transform;
		
		CoopGroupSelectMain script = obj.GetComponent("CoopGroupSelectMain") as CoopGroupSelectMain;
		// The string has to match the name of the OnCoopGroupSelect coroutine in this class, so
		// renaming either one breaks the link between them.
		script.methodSelected = "OnCoopGroupSelect";
		script.objectReciever = this.gameObject;
		script.overlayUIRoot = overlayUIRoot;

		overlayUIRoot.OpenUI(obj, GameWorkData.Instance.dataCoopEvent.sEventName, next, false);
	}

	/// <summary>
	/// 協力作戦隊選択
	/// </summary>
	public IEnumerator OnCoopGroupSelect(SelectDlgBase<CoopGroupSelectItem, CoopEventGroupData>.Result groupData)
	{
		// Asks for confirmation, then sends an entry request carrying the chosen group's nID. The
		// request's outcome picks one of three paths: success, a coop-event error code with its
		// own handling, or a generic failure message that shows the code.
		KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();

    	yield return StartCoroutine(yesNo.YesNo(string.Format("討伐戦に参加します。\n作戦終了まで他の討伐隊に\n参加することはできません。\nよろしいですか？\n".Localize()), null, KTUIYesNo.ButtonID.Yes));
		if( yesNo.isYes && yesNo.isYes) {
			AsyncProcess proc = new AsyncProcess( new AsyncProcess_Network<NetworkSendData_CoopEventGroupEntry, NetworkReceiveData_CoopEventGroupEntry>(new NetworkSendData_CoopEventGroupEntry(groupData.item.nID)) );
			yield return proc.WaitEnd();
			if( proc.isSuccess ) {
				// 通信成功
				var r = proc.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_CoopEventGroupEntry>;
				// Game data is applied on every success, while coop event data is applied only
				// when the response includes it.
				GameData.Instance.RecieveData(r.recieveData.gd);
				if (r.recieveData.ced != null) {
					GameWorkData.Instance.dataCoopEvent.RecieveData(r.recieveData.ced);
				}
				// Enters the coop battle map as a forward step, right after the new event state
				// has been stored.
				OnEnterCoopEventBattle(true);
			} else if( GameWorkData.Instance.dataCoopEvent.IsErrorCoopEvent(proc.m_nErrorCode) ) {
				// 状態異常
				yield return GameWorkData.Instance.dataCoopEvent.ErrorCoopEventFunc(proc.m_nErrorCode, this.gameObject);
			} else {
				// 通信失敗
				yield return StartCoroutine(yesNo.Message(string.Format("討伐隊の参加に失敗しました\nエラーコード：{0}".Localize(), proc.m_nErrorCode), null, false, 0));
			}
		}
	}

	/// <summary>
	/// 協力作戦のバトルに入る
	/// </summary>
	public void OnEnterCoopEventBattle( bool bNext )
	{
		// Clears the sub selection and the boss-stage flag, so the map opens on the event's normal
		// dungeon with the event's dungeon id as the current event.
		nSelectedSub = 0;
		GameWorkData.Instance.dataCoopEvent.bTempSelectBossStage = false;
		nSelectedEventID = GameWorkData.Instance.dataCoopEvent.nDungeonEventID;
		CreateDungeonMapUI(GameWorkData.Instance.dataCoopEvent.nNormalDungeon,bNext);
	}

	/// <summary>
	/// 突撃戦イベント選択UI生成
	/// </summary>
	private void CreateAssaultEventSelectUI( bool next = true )
	{
		// selectedOrder is set to {1,1} only after a difficulty has been confirmed and sent. On
		// the next call this clears diff, floor and data, so the flow returns to the top select
		// screen. For example, after a run starts with floor 3 and diff 2, this block resets both
		// to 0 and sets data to null.
		if( GameWorkData.Instance.dataAssaultEvent.selectedOrder[0] > 0 && GameWorkData.Instance.dataAssaultEvent.selectedOrder[1] > 0 ) {
			// 必要進行状況データ読み込み完了が確認できたので、遠征関連の保存データを破棄
			GameWorkData.Instance.dataAssaultEvent.selectedDiff = 0;
			GameWorkData.Instance.dataAssaultEvent.selectedFloor = 0;
			GameWorkData.Instance.dataAssaultEvent.selectedData = null;
		}

		// The screen depends on how far the selection has got: a floor means the difficulty
		// screen, a chosen event without a floor means the level screen, and nothing chosen means
		// the event list.
		if( GameWorkData.Instance.dataAssaultEvent.selectedFloor > 0 ) {
			GameObject obj = GameObject.Instantiate(this.objectAssaultEventDifficultSelect) as GameObject;
			obj.transform.parent = this.gameObject.transform;

			HomeAssaultEventDifficultySelect script = obj.GetComponent("HomeAssaultEventDifficultySelect") as HomeAssaultEventDifficultySelect;
			script.isAutoFinish = false;
			script.objectReciever = this.gameObject;
			script.overlayUIRoot = overlayUIRoot;

			// The title comes from the assault dungeon table, keyed by the selected event's id.
			ConstAssaultDungeon ca = ConstData.Instance.assaultDungeon[GameWorkData.Instance.dataAssaultEvent.selectedData.nEventID];
			overlayUIRoot.OpenUI(obj, ca.name, next, false);
		}
		else if( GameWorkData.Instance.dataAssaultEvent.selectedData != null ) {
			GameObject obj = GameObject.Instantiate(this.objectAssaultEventLevelSelect) as GameObject;
			obj.transform.parent = this.gameObject.transform;

			HomeAssaultEventLevelSelect script = obj.GetComponent("HomeAssaultEventLevelSelect") as HomeAssaultEventLevelSelect;
			script.isAutoFinish = false;
			script.objectReciever = this.gameObject;
			script.overlayUIRoot = overlayUIRoot;
			
			ConstAssaultDungeon ca = ConstData.Instance.assaultDungeon[GameWorkData.Instance.dataAssaultEvent.selectedData.nEventID];
			overlayUIRoot.OpenUI(obj, ca.name, next, false);
		}
		else {
			// If a run is stored, it is kept only when some entry in arAssaultData has the same
			// event id and an end time still after server time. If no entry matches, the run
			// counts as expired too.
			if( GameWorkData.Instance.dataAssaultEvent.dbAssaultData != null && GameWorkData.Instance.dataAssaultEvent.dbAssaultData.nEventID != 0 ) {
				// 攻略中しか無いとこに居る仕様なので、
				// 中断する前にイベント期間を過ぎているかを確認する
				bool isReset = true;
				for( int ii = 0; ii < GameWorkData.Instance.dataAssaultEvent.arAssaultData.Length; ii++ ) {
					if( GameWorkData.Instance.dataAssaultEvent.arAssaultData[ii] != null && GameWorkData.Instance.dataAssaultEvent.arAssaultData[ii].nEventID == GameWorkData.Instance.dataAssaultEvent.dbAssaultData.nEventID ) {
						if( GameWorkData.Instance.dataAssaultEvent.arAssaultData[ii].dEnd.Display.Subtract(NetworkDateTime.ServerTimeNow).TotalSeconds > 0.0f ) {
							isReset = false;
						}
					}
				}

				// 突撃戦のイベント期間が終了しているとき
				if( isReset ) {
					// The reset coroutine reopens this screen itself once the server replies, so
					// returning here stops the list from opening twice.
					StartCoroutine(OnAssaultEventReset(false));
					return;
				}
			}

			// Switches the world type to normal mode before the list is shown.
			ClientUserData.Instance.SetTempOverrideWorldType(WorldType.Normal);	// 突撃戦は通常モードのみ

			GameObject obj = GameObject.Instantiate(this.objectAssaultEventSelect) as GameObject;
			obj.transform.parent = this.gameObject.transform;

			HomeAssaultEventSelect script = obj.GetComponent("HomeAssaultEventSelect") as HomeAssaultEventSelect;
			script.isAutoFinish = false;
			script.objectReciever = this.gameObject;
			script.overlayUIRoot = overlayUIRoot;

			overlayUIRoot.OpenUI(obj, "攻略先選択".Localize(), next, false);

			// Looks up four buttons by child name and points each one at this object. The news
			// button is shown only when nWebID is positive.
			GameObject objChiocePoint = obj.FindFromNameInChild("AssaultShop");
			KTUIButton btenButton = objChiocePoint.GetComponent("KTUIButton") as KTUIButton;
			btenButton.messageReciever = this.gameObject;

			objChiocePoint = obj.FindFromNameInChild("AssaultStop");
			btenButton = objChiocePoint.GetComponent("KTUIButton") as KTUIButton;
			btenButton.messageReciever = this.gameObject;

			objChiocePoint = obj.FindFromNameInChild("AssaultFormation");
			btenButton = objChiocePoint.GetComponent("KTUIButton") as KTUIButton;
			btenButton.messageReciever = this.gameObject;
			
			objChiocePoint = obj.FindFromNameInChild("AssaultNews");
			objChiocePoint.SetActive(GameWorkData.Instance.dataAssaultEvent.nWebID > 0);
			btenButton = objChiocePoint.GetComponent("KTUIButton") as KTUIButton;
			btenButton.messageReciever = this.gameObject;
		}
	}


	/// <summary>
	/// 突撃戦イベント進行破棄
	/// </summary>
	/// <remarks>
	/// 主に退避系なのであえてここに記述
	/// </remarks>
	public IEnumerator OnAssaultEventReset(bool bAsk = true)
	{
		// With bAsk false the confirmation is skipped and the run counts as accepted; the expiry
		// path in CreateAssaultEventSelectUI uses this.
		var bContinue = !bAsk;
		if (bAsk) {
			var yesNo = new KTUIYesNo.Blocked();
			yield return StartCoroutine(yesNo.YesNo("攻略を中断すると\n現在の攻略状況が破棄され、\n再度出撃する場合は\n1階からになります。\n\n本当によろしいですか？", null, KTUIYesNo.ButtonID.Yes));
			bContinue = yesNo.isYes;
		}
		if (bContinue) {
			// Sends the assault request in its single-argument form and waits for the server's
			// reply.
			AsyncProcess proc = new AsyncProcess( new AsyncProcess_Network<NetworkSendData_AssaultEvent, NetworkReceiveData_AssaultEvent>(new NetworkSendData_AssaultEvent(1)));
			yield return proc.WaitEnd();
			if( proc.isSuccess ) {
				// 通信成功
				var data = proc.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_AssaultEvent>;
				if (data.recieveData.gd != null) {
					GameData.Instance.RecieveData(data.recieveData.gd);
				}
				// Stores the server's assault progress and clears the after-battle flag before the
				// list is rebuilt.
				GameWorkData.Instance.dataAssaultEvent.dbAssaultData.RecieveData(data.recieveData.dae);
				GameWorkData.Instance.dataAssaultEvent.bAfterBattle = false;
				
				// Rebuilds the list as a backward step before the expiry notice, so the notice
				// appears over the refreshed screen.
				CreateAssaultEventSelectUI(false);

				if( bAsk == false ) {
					// 終了メッセージ
					KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
					yield return StartCoroutine(yesNo.Message("出撃した突撃戦ダンジョンの\n開催期間が終了したため、\n攻略を中断しました。".Localize(), null, false, 0));
				}
				yield break;
			} else {
				// 通信失敗
				KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
				yield return StartCoroutine(yesNo.Message(string.Format("サーバーとの通信に失敗しました\nエラーコード：{0}".Localize(), proc.m_nErrorCode), null, false, 0));
			}
		}
	}

	/// <summary>
	/// 突撃へイベント選択
	/// </summary>
	public void OnSelectAssaultEvent(SelectDlgBase<HomeAssaultEventSelectItem, AssaultDungeonData>.Result result)
	{
		// Clears any chosen friend or support player and the stored category and stage, so each
		// new assault run starts without a carried-over partner.
		GameWorkData.Instance.nFriendUserID = 0;
		GameWorkData.Instance.nFriendUserStatus = 0;
		GameWorkData.Instance.battleFriendData = null;
		GameWorkData.Instance.friendPlayerData = null;
		nSelectedCategory = 0;
		nSelectedStage = 0;

		// A list item with event id 0 asks to abandon the current run, with confirmation, instead
		// of selecting an event.
		if( result.item.nEventID == 0 ) {
			StartCoroutine(OnAssaultEventReset());
		} else {
			GameWorkData.Instance.dataAssaultEvent.selectedData = result.item;
			GameWorkData.Instance.isAssaultFormation = true;
			
			// 突撃戦の開催期間内であれば、開催中最初に突撃戦ダンジョンを開く時にチュートリアルを再生させておく
			if( ScriptController.Instance.m_nSelectedAssaultEvent != result.item.nEventID ) {
				ScriptController.Instance.m_nSelectedAssaultEvent = result.item.nEventID;
				if( ScriptController.Instance.CheckOnly(GameController.GameScene.AssaultSelect, ScriptData.Tag_Condition.ExecCase.None) ) {
					GameController.Instance.ChangeScene(GameController.GameScene.AssaultSelect);	// 突撃戦の説明チュートリアルページへ
					return;
				}
			}

			// selectedData is now set and selectedFloor is still 0, so this opens the level select
			// screen.
			CreateAssaultEventSelectUI();
		}
	}

	/// <summary>
	/// 突撃へイベントが選択されたのをやめた
	/// </summary>
	public void OnCancelAssaultEvent()
	{
		// Turns off assault formation mode and returns to the event dungeon list as a backward
		// step.
		GameWorkData.Instance.isAssaultFormation = false;
		CreateEventDungeonSelectUI( false );
	}

	/// <summary>
	/// 突撃戦イベント：攻略レベル選択
	/// </summary>
	public void OnSelectAssaultEventLevel(SelectDlgBase<HomeAssaultEventLevelSelectItem, ConstAssaultDungeonLevel>.Result result)
	{
		// Stores the floor before the request is sent, because the request reads it from the
		// shared data.
		GameWorkData.Instance.dataAssaultEvent.selectedFloor = result.item.id;

		// 通信しておく
		StartCoroutine(OnAssaultEventLevelSelect());
	}

	/// <summary>
	/// 突撃戦イベント：攻略階数選択で通信
	/// </summary>
	public IEnumerator OnAssaultEventLevelSelect()
	{
		// The request carries the event id, floor, difficulty and formation, all read from the
		// shared assault data.
		AsyncProcess proc = new AsyncProcess( new AsyncProcess_Network<NetworkSendData_AssaultEvent, NetworkReceiveData_AssaultEvent>(new NetworkSendData_AssaultEvent(GameWorkData.Instance.dataAssaultEvent.selectedData.nEventID, GameWorkData.Instance.dataAssaultEvent.selectedFloor, GameWorkData.Instance.dataAssaultEvent.selectedDiff, GameWorkData.Instance.dataAssaultEvent.selectFormation)));
		yield return proc.WaitEnd();
		if( proc.isSuccess ) {
			// 通信成功
			var r = proc.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_AssaultEvent>;
			GameWorkData.Instance.dataAssaultEvent.dbAssaultData.RecieveData(r.recieveData.dae);
			if (r.recieveData.gd != null) {
				GameData.Instance.RecieveData(r.recieveData.gd);
			}
			// With a floor now set, this call opens the difficulty screen. On failure only a
			// message is shown, and the floor stays set.
			CreateAssaultEventSelectUI();
		} else {
			// 通信失敗
			KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
			yield return StartCoroutine(yesNo.Message(string.Format("サーバーとの通信に失敗しました\nエラーコード：{0}".Localize(), proc.m_nErrorCode), null, false, 0));
		}
	}

	/// <summary>
	/// 突撃戦イベント：攻略レベル選択を中断
	/// </summary>
	public void OnCancelAssaultEventLevel()
	{
		// Clearing both the event and the floor sends CreateAssaultEventSelectUI back to the event
		// list.
		GameWorkData.Instance.dataAssaultEvent.selectedData = null;
		GameWorkData.Instance.dataAssaultEvent.selectedFloor = 0;
		CreateAssaultEventSelectUI( false );
	}

	/// <returns>The assault event difficulty select.</returns>
	public IEnumerator OnAssaultEventDifficultySelect()
	{
		// Looks up the chosen difficulty and its energy cost, which LimitEventData may lower
		// during a campaign. ConfirmEnergy fills in result, and nothing is sent unless it comes
		// back OK.
		ConstAssaultDifficulty cAssaultDifficulty = ConstData.Instance.assaultDifficulty[GameWorkData.Instance.dataAssaultEvent.selectedDiff];

		ConfirmResult result = new ConfirmResult();

		// リミッテッドキャンペーン中スタミナ減額中かのチェック
		int nNeedEnergy = LimitEventData.GetAssaultNeedEnergy_LimitCampaign(cAssaultDifficulty.nNeedEnergy);

		yield return StartCoroutine(Instance.ConfirmEnergy(nNeedEnergy, result));
		if (result.isOK) {
			// 攻略開始をサーバーに通知して結果を取得
			AsyncProcess proc = new AsyncProcess( new AsyncProcess_Network<NetworkSendData_AssaultEvent, NetworkReceiveData_AssaultEvent>(new NetworkSendData_AssaultEvent(GameWorkData.Instance.dataAssaultEvent.selectedData.nEventID, GameWorkData.Instance.dataAssaultEvent.selectedFloor, GameWorkData.Instance.dataAssaultEvent.selectedDiff, GameWorkData.Instance.dataAssaultEvent.selectFormation)));
			yield return proc.WaitEnd();
			if( proc.isSuccess ) {
				// 通信成功
				var r = proc.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_AssaultEvent>;
				GameWorkData.Instance.dataAssaultEvent.dbAssaultData.RecieveData(r.recieveData.dae);
				if (r.recieveData.gd != null) {
					GameData.Instance.RecieveData(r.recieveData.gd);
				}
				// Marks the order as chosen so that the next CreateAssaultEventSelectUI call
				// clears the per-run selection. After this, the flow moves on to support
				// selection.
				GameWorkData.Instance.dataAssaultEvent.selectedOrder[0] = 1;
				GameWorkData.Instance.dataAssaultEvent.selectedOrder[1] = 1;
				StartCoroutine(AssaultReinforcement());
			} else {
				// 通信失敗
				KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
				yield return StartCoroutine(yesNo.Message(string.Format("サーバーとの通信に失敗しました\nエラーコード：{0}".Localize(), proc.m_nErrorCode), null, false, 0));
			}
		}
	}

	public void OnSelectAssaultEventDifficulty(SelectDlgBase<HomeAssaultEventDifficultySelectItem, ConstAssaultDifficulty>.Result result)
	{
		// Stores the difficulty first, because the coroutine reads it from the shared data.
		GameWorkData.Instance.dataAssaultEvent.selectedDiff = result.item.id;
		StartCoroutine( OnAssaultEventDifficultySelect());
	}

	/// <summary>
	/// 突撃戦イベント：攻略難易度選択を中断
	/// </summary>
	public void OnCancelAssaultEventDifficulty()
	{
		// Only the floor is cleared. selectedData stays set, so the level select screen reopens.
		GameWorkData.Instance.dataAssaultEvent.selectedFloor = 0;
		CreateAssaultEventSelectUI( false );
	}


	public void OnSelectAssaultEventOrder()
	{
		// Starts the support player selection step again.
		StartCoroutine(AssaultReinforcement());
	}

	public IEnumerator AssaultReinforcement()
	{
		// Loads the friend candidate lists and stops quietly if that fails.
		Async_Result receiveResult = new Async_Result();
		yield return StartCoroutine(GetFriendList(receiveResult));
		if (!receiveResult.isSuccess) {
			yield break;
		}

		// Counts the non-null entries in the three candidate arrays. For example, 0 friends, 2
		// others and 0 NPCs gives 2, which opens friend selection; a total of 0 goes straight to
		// unit selection.
		int nCount = 0;
		for( int ii = 0; ii < GameWorkData.Instance.friendDataCandidate.Length; ii++ ) {
			if( GameWorkData.Instance.friendDataCandidate[ii] != null ) {
				nCount++;
			}
		}
		for( int ii = 0; ii < GameWorkData.Instance.otherDataCandidate.Length; ii++ ) {
			if( GameWorkData.Instance.otherDataCandidate[ii] != null ) {
				nCount++;
			}
		}
		for( int ii = 0; ii < GameWorkData.Instance.npcDataCandidate.Length; ii++ ) {
			if( GameWorkData.Instance.npcDataCandidate[ii] != null ) {
				nCount++;
			}
		}

		if (nCount > 0) {
			CreateFriendSelectUI(true);
		} else {
			// Uses the stored category and stage, which OnSelectAssaultEvent set to 0.
			CreateBattleGroupSelectUI(nSelectedCategory, nSelectedStage, true);
		}

	}
	/// <summary>
	/// 突撃戦イベント：攻略編成選択を中断
	/// </summary>
	public void OnCancelAssaultEventOrder()
	{
		// Zeroing the order keeps the next call from clearing the selection. The floor is still
		// set, so the difficulty screen reopens.
		GameWorkData.Instance.dataAssaultEvent.selectedDiff = 0;
		GameWorkData.Instance.dataAssaultEvent.selectedOrder = new int[2];

		CreateAssaultEventSelectUI( false );
	}

	/// <summary>
	/// スキル鍛錬UI生成
	/// </summary>
	private void CreateSkillUpgradeUI( bool next = true )
	{
		// Switches the world type to normal mode before the skill upgrade list is shown.
		ClientUserData.Instance.SetTempOverrideWorldType(WorldType.Normal);	// スキル鍛錬は通常モードのみ

		GameObject obj = GameObject.Instantiate(this.objectSkillUpgradeSelect) as GameObject;
		obj.transform.parent = this.gameObject.transform;

		HomeSkillUpgradeSelect script = obj.GetComponent("HomeSkillUpgradeSelect") as HomeSkillUpgradeSelect;
		script.isAutoFinish = false;
		script.objectReciever = this.gameObject;
		script.overlayUIRoot = overlayUIRoot;

		overlayUIRoot.OpenUI(obj, "スキル鍛錬".Localize(), next, false);
	}

	public void OnSelectSkillUpgrade(SelectDlgBase<HomeSkillUpgradeSelectItem, ConstSkillUpgradeEvent>.Result result)
	{
		// Builds an in-memory event from the chosen item: its name is the player's name plus a
		// label, its event id is 0, it uses the item's dungeon list and banner, and it is marked
		// as skill upgrade and permanent.
		ConstPlayerData cp = ConstData.Instance.playerData[result.item.nPlayerID];
		EventDungeonDataOne cEvent = new EventDungeonDataOne();
		cEvent.name = cp.name + "スキル鍛錬".Localize();
		cEvent.nEventID = 0;
		cEvent.nNormalDungeon = 0;
		cEvent.dungeonType = EventDungeonDataOne.DungeonType.Normal;
		cEvent.dungeonList = result.item.nDungeonID;
		cEvent.bannerID = result.item.nBannerID;
		cEvent.nSortID = result.item.id;
		cEvent.bSkillUpgrade = true;
		cEvent.SetPermament();

		// The built event becomes the current selection, so nSelectedEventID becomes 0 and its
		// dungeon details open as a forward step.
		cSelectedEvent = cEvent;
		GameWorkData.Instance.selectedEventDungeonName = cSelectedEvent.name;
		nSelectedEventID = cSelectedEvent.nEventID;

		this.CreateDungeonDetailSelectUI(cSelectedEvent.GetDetailList(), cSelectedEvent.name, true, true);
	}

	public void OnCancelSkillUpgrade()
	{
		// Returns to the event dungeon list as a backward step.
		CreateEventDungeonSelectUI( false );
	}

	/// <summary>
	/// 新規コンテンツの内容表示
	/// </summary>
	private IEnumerator	ShowNewContents()
	{
		// The flag stays true while the notices play. The shared list is copied and then cleared,
		// so entries added while dialogs are open stay queued for a later pass instead of being
		// lost.
		m_isShowNewContents = true;
		Debug.Log("1:NewContentesNum = " + GameWorkData.Instance.gameCompareFlag.result.Count);
		ArrayList contentsList = GameWorkData.Instance.gameCompareFlag.result.Clone() as ArrayList;
		GameWorkData.Instance.gameCompareFlag.ClearResult();
		Debug.Log("NewContentesNum = " + contentsList.Count);

		for (int i = 0; i < contentsList.Count; i++)
		{
			// Entries that are not a Result are skipped, as are types with no matching case. Every
			// handled entry is awaited, so only one dialog shows at a time.
			GameCompareFlag.Result result = contentsList[i] as GameCompareFlag.Result;
			if (result != null)
			{
				switch (result.type)
				{
				case GameCompareFlag.Result.Type.Dungeon:
					// 通常ダンジョンオープン
					yield return StartCoroutine(ShowNewContents_Dungeon(result.category, false, (WorldType)result.param));
					break;

				case GameCompareFlag.Result.Type.Dungeon_Clear:
					// ダンジョンクリア
					yield return StartCoroutine(ShowNewContents_DungeonClear(result.category, (WorldType)result.param));
					break;

				case GameCompareFlag.Result.Type.Search:
					// 探索オープン
					yield return StartCoroutine(ShowNewContents_SearchOpen(result.id));
					// When search id 1 opens, three display flags are set and the login bonus
					// runs. The yield break then skips any remaining entries, the wait-process
					// removal, the flag reset and the URL check.
					if( result.id == 1 ) {
						GameWorkData.Instance.specialRule.isShowNewAgentPack = true;	// エージェント獲得指示書パックを表示する
						GameWorkData.Instance.specialRule.isShowNewUserKakinItem = true;// 新規商品表示する
						GameWorkData.Instance.specialRule.isShowStartGacha = true;		// 開始ガチャを表示するかチェック
						yield return StartCoroutine(GameController.Instance.CheckNewUserLoginBonus(GameController.GameScene.Home, false, false));	// 初期ログインボーナス表示
						yield break;
					}
					break;

				case GameCompareFlag.Result.Type.Dungeon_Extra:
					// 追加ダンジョンオープン
					yield return StartCoroutine(ShowNewContents_Dungeon(result.category, true,  (WorldType)result.param));
					break;

				case GameCompareFlag.Result.Type.HellMode:
					// 新世界解禁
					yield return StartCoroutine(ShowNewContents_NewWorld(result.type));
					break;

				case GameCompareFlag.Result.Type.Sponsor:
					// フレフリ協賛
					yield return StartCoroutine(ShowNewContents_Sponsor(result.sponsorData));
					break;

				case GameCompareFlag.Result.Type.PowerBuff:
					// 戦力上昇スキル
					yield return StartCoroutine(ShowNewContents_PowerBuff(result.powerBuffData));
					break;

				case GameCompareFlag.Result.Type.EmergencyReport:
					// 緊急連絡
					yield return StartCoroutine(ShowNewContents_EmergencyReport());
					break;

				case GameCompareFlag.Result.Type.UpdateData:
					// Dataアップデート
					yield return StartCoroutine(Show_UpdateDataMessage());
					break;

				case GameCompareFlag.Result.Type.PremiumService:
					// フリフリプレミアム終了
					yield return StartCoroutine(PremiumServiceMessage());
					break;

				case GameCompareFlag.Result.Type.BattleContinue:
					// 連戦終了
					yield return StartCoroutine(BattleContinueMessage());
					break;

				case GameCompareFlag.Result.Type.CostLimit:
					// コスト期限
					yield return StartCoroutine(CostExpireMessage());
					break;

				case GameCompareFlag.Result.Type.NewUserKakinItem:
					// 新規ユーザー向け課金ショップ表示を促すメッセージ
					yield return StartCoroutine(ShowNewContents_NewUserKakinItem());
					break;

				case GameCompareFlag.Result.Type.StartGacha:
					yield return StartCoroutine(ShowNewContents_StartSearchOpen(result.id));
					break;
				}
			}
		}
		// Once every entry has been played, this removes the Home wait process, clears the flag
		// and checks for a URL-driven jump.
		ScriptController.Instance.RemoveWaitProcess("Home");

		m_isShowNewContents = false;
		// URL起動による遷移
		CheckURLJump();
	}

	/// <summary>
	/// URL起動によるページ遷移
	/// </summary>
	private void CheckURLJump() {
		// When both keys are present, friend search wins and the replay key is removed. The key
		// that triggers a jump is left in place.
		if (GameController.urlParams.ContainsKey("frd")) {
			if (GameController.urlParams.ContainsKey("rpl")) {
				GameController.urlParams.Remove("rpl");
			}
			GameController.Instance.ChangeScene(GameController.GameScene.FriendSearch);
		} else if (GameController.urlParams.ContainsKey("rpl")) {
			if (GameController.urlParams.ContainsKey("frd")) {
				GameController.urlParams.Remove("frd");
			}
			GameController.Instance.ChangeScene(GameController.GameScene.Replay);
		}
	}

	/// <summary>
	/// Returns the first category, in table order, with the SwitchExtra point type that can be
	/// played in the Auto world, or null if there is none.
	/// </summary>
	private ConstDungeonCategory GetSwitchExtraDungeonCategory() {
		for (int i = 0; i < ConstData.Instance.dungeonCategory.Length; i++) {
			var category = ConstData.Instance.dungeonCategory[i];
			if (category != null) {
				if (category.ePointType == ConstDungeonCategory.PointType.SwitchExtra) {
					if (category.isPlayable(WorldType.Auto)) {
						return category;
					}
				}
			}
		}
		return null;
	}

	private IEnumerator ShowNewContents_NewWorld(GameCompareFlag.Result.Type eWorldType) {
		ConstDungeonCategory category = GetSwitchExtraDungeonCategory();
		if (category != null) {
			// Centers the map on that category using the larger of the stored zoom scale and the
			// renderer's current scale.
			mapRenderer.RequestCenter(new Vector2(category.nPosX, category.nPosY), Mathf.Max(m_fZoomScale, mapRenderer.scale), false);
		}
		KTUIYesNo.Blocked msg = new KTUIYesNo.Blocked();
		yield return StartCoroutine(msg.Message("次元の狭間が現れました！\n\n次元の狭間から、より難易度の高い魔境、アナザーモードに\n挑戦できます。".Localize(), null, false, 0));
	}

	private IEnumerator ShowNewContents_Dungeon(ConstDungeonCategory category, bool isExtra, WorldType eWorldType) {
		ConstDungeonCategory centerDungeon = category;
		// The map centers on the unlocked category itself unless the world type differs from the
		// converted Auto value, in which case it centers on the SwitchExtra category.
		if (eWorldType != WorldType.Auto.ConvAuto()) {
			centerDungeon = GetSwitchExtraDungeonCategory();
		}
		if (centerDungeon != null) {
			mapRenderer.RequestCenter(new Vector2(centerDungeon.nPosX, centerDungeon.nPosY), Mathf.Max(m_fZoomScale, mapRenderer.scale), false);
		}

		KTUIYesNo.Blocked msg = new KTUIYesNo.Blocked();
		// There are three notice texts: extra dungeons get one, a world type that converts to Hell
		// gets the other-mode notice, and all other unlocks get the standard notice.
		if (isExtra) {
			yield return StartCoroutine(msg.Message(string.Format("【{0}】に未確認のダンジョンが見つかりました！".Localize(), category.name), null, false, 0));
		} else {
			if (eWorldType.ConvAuto() == WorldType.Hell) {
				yield return StartCoroutine(msg.Message(string.Format("新たにアナザーモードの\n【{0}】が登場しました！".Localize(), category.name), null, false, 0));
			} else {
				yield return StartCoroutine(msg.Message(string.Format("新たに【{0}】に挑戦できるようになりました！".Localize(), category.name), null, false, 0));
			}
		}
		// After the notice closes, a forced-event category marks the special dungeon list for
		// updating.
		if( category.isForceEvent ) {
			GameWorkData.Instance.specialRule.isUpdateSpecialDungeon = true;
		}
	}
}
