/*
 * Runs the home screen each frame and handles its button presses and startup dialogs. OnUpdate
 * settles the map on the dungeon point under its center. It keeps the floating dungeon info panel
 * and the active point in step with that choice, and shows or hides the emergency report,
 * expedition and reward indicators. OnPushButton maps button names to moves between overlay
 * selection screens, to scene changes, or to network fetches that refill GameWorkData before a
 * screen opens. The expiry and interrupted-battle coroutines show blocking yes/no dialogs and
 * share the isInBattle and isPremiumService flags, so a later expiry notice stands down once an
 * earlier step has sent the player elsewhere.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ホーム
/// </summary>
public partial class HomeMain : CameraBase
{
	//============================================================================
	// メインループ
	//============================================================================

	protected override void OnUpdate()
	{
		base.OnUpdate();

		// The selection is rebuilt from zero every frame, so it stays 0 unless the map is resting
		// on a dungeon point this frame; that 0 is what removes the info panel below while the
		// player scrolls.
		nSelectedCategoryMap = 0;
		// Selection is held off until this delay, counted down by frame time, reaches 0 or below.
		if( m_fSelectDelay > 0.0f )
		{
			m_fSelectDelay -= Time.deltaTime;
		}
		// HOMEはダイアログじゃないのでとりあえずCheckInputを直打ち。OnUpdate以外にも条件が増えたら変更する
		if( mapRenderer.isStopped() == true && m_isShowNewContents == false && m_fSelectDelay <= 0.0f && overlayUIRoot.GetOpenUI() == null && objBattleCeremonyUI == null && m_isFinished == false && mapRenderer.scale > m_fSelectableScale )
		{
			// Reached only when the map has stopped, no new-contents popup, overlay UI or battle
			// ceremony is showing, the screen is not finished, and the map is zoomed in beyond
			// m_fSelectableScale.
			Vector2		vecCenter = mapRenderer.GetCenterPos();
			ConstDungeonCategory	cCategory = dungeonPointRoot.GetDungeon( vecCenter );
			if( cCategory != null )
			{
				// Recenters on the point and zooms to at least m_fZoomScale without zooming out.
				// For example, with m_fZoomScale 1.5 and a current scale of 2.0 the target stays
				// 2.0.
				mapRenderer.RequestCenter( new Vector2( (float)cCategory.nPosX, (float)cCategory.nPosY ), Mathf.Max( m_fZoomScale , mapRenderer.scale ), false );
				// The stop check is repeated after the request: if the request set the map moving,
				// selection waits for a later frame when the map has settled on the point.
				if( mapRenderer.isStopped() == true )
				{
					nSelectedCategoryMap = cCategory.id;
					// SwitchExtra points can be selected, but they are not stored as the last
					// selected dungeon.
					if( cCategory.ePointType != ConstDungeonCategory.PointType.SwitchExtra )
						LocalSettingData.Instance.nLastSelectedDungeon = nSelectedCategoryMap;
				}
			}
		}

		bool		isFix = false;
		// The open panel is finished when the selection changed or dropped to 0, and the center
		// effect plays its End animation.
		if( dungeonInfo != null && dungeonInfo.category.id != nSelectedCategoryMap )
		{
			dungeonInfo.Finish();
			dungeonInfo = null;
			effectCenterAnime.Play( EffectSpriteStudio.AnimationType.End );
			isFix = true;
		}
		// Runs after the teardown above, so moving straight from one point to another swaps the
		// panel in a single frame.
		if( dungeonInfo == null && nSelectedCategoryMap > 0 )
		{
			GameObject	info = Instantiate( dungeonInfoPrefab ) as GameObject;
			info.transform.parent = transform;
			// The panel sits half a unit above the map renderer's local position and keeps the
			// prefab's own z.
			info.transform.localPosition = new Vector3( mapRenderer.transform.localPosition.x, mapRenderer.transform.localPosition.y + 0.5f, info.transform.localPosition.z );

			dungeonInfo = info.GetComponent<HomeDungeonInfoRoot>();
			// ConstData's dungeonCategory table is indexed by category id here.
			dungeonInfo.category = ConstData.Instance.dungeonCategory[ nSelectedCategoryMap ];
			if( dungeonInfo.category.ePointType != ConstDungeonCategory.PointType.SwitchExtra )
				DungeonMapReader.Instance.Get( dungeonInfo.category.nMapStillID );
			effectCenterAnime.Play( EffectSpriteStudio.AnimationType.Start );
			isFix = true;
		}

		// The active point is only updated on frames where the panel changed, and it receives 0
		// when nothing is selected.
		if( isFix == true )
		{
			dungeonPointRoot.SetActiveDungeonID( nSelectedCategoryMap );
		}

		// 緊急報告
		bool	isObject = (GameWorkData.Instance.nEmergencyReportID > 0);
		if( isObject == true )
		{
			// The emergency animation is built once, under its parent at the origin, and loops
			// until the report id drops to 0.
			if( m_objEmergencyAnime == null && m_isEmergencyAnime == false )
			{
				// UI
				m_objEmergencyAnime = Instantiate( objectEmergencyReportAnime ) as GameObject;
				m_objEmergencyAnime.ToChildObject( objEmergencyReportParent );
				m_objEmergencyAnime.transform.localPosition = Vector3.zero;
				m_objEmergencyAnime.transform.localScale = new Vector3( 0.01f , 0.01f , 1.0f );
				EffectSpriteStudio	effect = m_objEmergencyAnime.AddComponent<EffectSpriteStudio>();
				effect.Play( EffectSpriteStudio.AnimationType.Loop );
			}
			// UI
			buttonEmergencyReport.gameObject.SetActive( !m_isEmergencyAnime );
		}
		else
		{
			// With no emergency report id, the animation is destroyed and the button is hidden.
			if( m_objEmergencyAnime != null )
			{
				// UI
				GameObject.Destroy( m_objEmergencyAnime );
				m_objEmergencyAnime = null;
			}
			// UI
			buttonEmergencyReport.gameObject.SetActive( false );
		}

		// イベントボタン
		if( objEventParent != null )
		{
			// These positions are written again every frame, so any other placement of these
			// objects is overwritten.
			objEventMoveParent.transform.localPosition = new Vector3( -2.45f , -2.8f , 0.0f );
		}

		// 遠征
		if( objExpeditionParent != null )
		{
			objExpeditionParent.transform.localPosition = new Vector3( -2.45f , -1.9f , 0.0f );
		}

		// お知らせボタンがでているフレームと非表示のフレームがあるが、1秒未満のズレで無視できている
		if( nSecond < (int)Time.time )
		{
			// Runs once per whole second of Time.time. For example, with nSecond 12, a time of
			// 12.7 does nothing and 13.0 refreshes.
			nSecond = (int)Time.time;
			RefreshEmergencyReportRestTime();
		}

		// 連合軍のボス撃破報酬受け取り演出を行う.
		if ( GameWorkData.Instance.dataCoopEvent.isValid() && GameWorkData.Instance.dataCoopEvent.nBossReward > 0 ) {
			// Starts the boss reward presentation while the co-op event data is valid and holds a
			// pending boss reward.
			StartCoroutine( CoopEventBossPointGet() ); 
		}

		// 遠征
		ExpeditionData data = GameWorkData.Instance.expedition;
		// While an expedition is running its marks are refreshed; otherwise the rest-time object
		// is hidden if it is still showing.
		if( data != null && data.onExpedition() == true )
		{
			// 次報告まで
			// 定期報酬は緊急報告通知で開始が遅くなることが高いので通知はしない
			UpdateExpeditionMarkInside();
		}
		else if( data != null )
		{
			if( objExpeditionRestTime != null && objExpeditionRestTime.activeSelf == true )
			{
				// 報酬受け取りなどで実行中ではなくなったとき
				objExpeditionRestTime.SetActive( false );
			}
		}
	}

	public void UpdateGift()
	{
		// The count is forced to 0 when the gift menu is disabled, so the gift icon and the menu
		// shift never happen then.
		int nGiftNum = ProgressManager.IsGiftMenuEnabled() ? GameData.Instance.giftData.GetGiftNum() : 0;

		if( nGiftNum > 0 )
		{
			objGiftParent.SetActive( true );
			objGiftNum.ChangeText( nGiftNum.ToString() );

			// プレゼントアイコンがでるとメニューがずれるのでメニュー自体をずらす
			if( m_bHaveGift == false ) {
				m_bHaveGift = true;
				GameObject objNew = Instantiate( objMissionButton ) as GameObject;
				objNew.transform.parent = objMissionButton.transform.parent;
				objNew.transform.localPosition= objMissionButton.transform.localPosition - new Vector3( 0.0f , 0.79f , 0.0f );
				objNew.name = objMissionButton.name;
				Destroy( objMissionButton );
				objMissionButton = objNew;
			}
		}
		else
		{
			// Reverses the shift by the same 0.79 units, so a show followed by a hide returns the
			// button to its starting spot.
			if( m_bHaveGift == true ) {
				m_bHaveGift = false;
				GameObject objNew = Instantiate( objMissionButton ) as GameObject;
				objNew.transform.parent = objMissionButton.transform.parent;
				objNew.transform.localPosition= objMissionButton.transform.localPosition + new Vector3( 0.0f , 0.79f , 0.0f );
				objNew.name = objMissionButton.name;
				Destroy( objMissionButton );
				objMissionButton = objNew;
			}
		}
	}

	/// <summary>
	/// Blocks on the message and then leaves for the title scene whatever the player does.
	/// </summary>
	private IEnumerator Show_UpdateDataMessage()
	{
		KTUIYesNo.Blocked	msg = new KTUIYesNo.Blocked();
		yield return StartCoroutine( msg.Message( "ゲームデータが更新されましたので、タイトル画面に戻ります。".Localize() ) );

		GameController.Instance.ChangeScene( GameController.GameScene.Title );
	}

	//----------------------------------------------------------------------------
	/*!
		@brief  プレミアムサービス有効期限通知.
	*/
	//----------------------------------------------------------------------------
	private IEnumerator PremiumServiceMessage()
	{
		// Skipped once BattleContinueMessage has resumed a battle.
		if( isInBattle ) yield break;

		KTUIYesNo.Blocked	msg = new KTUIYesNo.Blocked();

		bool isContinue = false;
		// checkType 1 marks an ended service and 2 one that is nearing its end. If any of the
		// three services has ended, only ended ones are listed; otherwise only those nearing their
		// end are.
		int checkType = 1;
		string message = string.Empty;
		if( GameWorkData.Instance.loginBonus.ServiceExpiredType( 0 ) == 1
				|| GameWorkData.Instance.loginBonus.ServiceExpiredType( 1 ) == 1
				|| GameWorkData.Instance.loginBonus.ServiceExpiredType( 2 ) == 1 )
		{
			message = "以下のプレミアムサービスの\n有効期限が終了しました。\n\n".Localize();
		}
		else
		{
			checkType = 2;
			message = "以下のプレミアムサービスの\n有効期限が近づいています。\n\n".Localize();
		}
		if( GameWorkData.Instance != null && GameWorkData.Instance.loginBonus != null)
		{
			// Each of services 0, 1 and 2 is listed only when it is flagged and its type matches
			// checkType.
			if( GameWorkData.Instance.loginBonus.IsServiceExpired( 0 ) == true
					&& GameWorkData.Instance.loginBonus.ServiceExpiredType( 0 ) == checkType )
			{
				message += "【プレミアム・天】\n".Localize();
				isContinue = true;
			}
			if( GameWorkData.Instance.loginBonus.IsServiceExpired( 1 ) == true
					&& GameWorkData.Instance.loginBonus.ServiceExpiredType( 1 ) == checkType )
			{
				message += "【プレミアム・地】\n".Localize();
				isContinue = true;
			}
			if( GameWorkData.Instance.loginBonus.IsServiceExpired( 2 ) == true
					&& GameWorkData.Instance.loginBonus.ServiceExpiredType( 2 ) == checkType )
			{
				message += "【プレミアム・人】\n".Localize();
				isContinue = true;
			}
		}
		// The closing prompt uses the same any-ended test as the header, so header and footer
		// always agree.
		if( GameWorkData.Instance.loginBonus.ServiceExpiredType( 0 ) == 1
				|| GameWorkData.Instance.loginBonus.ServiceExpiredType( 1 ) == 1
				|| GameWorkData.Instance.loginBonus.ServiceExpiredType( 2 ) == 1 )
		{
			message += "\nサービスを再度有効とするため\n「貴石利用」へ移動しますか？".Localize();
		}
		else
		{
			message += "\n現時点より、次の30日分を予約購入することができます。\n「貴石利用」へ移動しますか？".Localize();
		}

		// No dialog appears unless at least one service was listed.
		if( isContinue == true )
		{
			yield return StartCoroutine( msg.YesNo( message , null , KTUIYesNo.ButtonID.Yes ) );

			// The expiry flags are cleared whatever the answer, so the notice is not raised again
			// for the same flags.
			GameWorkData.Instance.loginBonus.ClearServiceExpiredAll();

			if( msg.isYes == true )
			{
				// Yes drops the Home wait process, resets the script controller, opens the shop
				// expiry flow and sets isPremiumService, which makes CostExpireMessage return at
				// once.
				ScriptController.Instance.RemoveWaitProcess( "Home" );
				ScriptController.Instance.Reset();
				StartCoroutine( ShopMain.CheckExpire( 1 , true ));
				isPremiumService = true;
			}
		}
	}

	//----------------------------------------------------------------------------
	/*!
		@brief  コスト有効期限通知.
	*/
	//----------------------------------------------------------------------------
	private IEnumerator CostExpireMessage()
	{
		// Skipped during a resumed battle, or once the premium notice has already sent the player
		// to the shop.
		if( isInBattle ) yield break;
		if( isPremiumService ) yield break;

		KTUIYesNo.Blocked	msg = new KTUIYesNo.Blocked();

		bool isContinue = false;
		string message = string.Empty;
		int count = 0;
		if( GameWorkData.Instance != null && GameWorkData.Instance.costLimitData != null && GameWorkData.Instance.costLimitData.HasExpiredCost() == true )
		{
			message = "以下の有効期限が終了しました。\n\n".Localize();
			// Cost types 1 to 4 are checked, and each expired one is listed.
			for( int typeId = 1; typeId <= 4; ++typeId )
			{
				if( GameWorkData.Instance.costLimitData.IsExpired( typeId ) == true )
				{
					message += ( "【コストの拡張" + typeId + "】\n" ).Localize();
					isContinue = true;
					count++;
				}
			}
			// Pads with blank lines up to four entries so the text keeps the same height. For
			// example, one expired type adds three extra newlines.
			for( int typeId = 0; typeId < ( 4 - count ); typeId++ )
			{
				message += "\n".Localize();
			}
			message += "\n再度有効とするため\n「貴石利用」へ移動しますか？".Localize();
		}

		if( isContinue == true )
		{
			// The dialog writes its result into msg through resultReciever, and the loop below
			// polls it each frame until a button is chosen.
			KTUIYesNo yesNoWindow = KTUIRoot.CostExpireYesNo( message , null , null , null , SE_ID.Default , KTUIYesNo.ButtonID.Yes );
			yesNoWindow.resultReciever = msg;

			while( !msg.isSelect )
			{
				yield return null;
			}

			// Expired flags are cleared whatever the answer.
			GameWorkData.Instance.costLimitData.ClearExpiredAll();

			if( msg.isYes == true )
			{
				ScriptController.Instance.RemoveWaitProcess( "Home" );
				ScriptController.Instance.Reset();
				StartCoroutine( ShopMain.CheckExpire( 1 , true ));
			}
		}
	}


	/// <summary>
	/// Callback from the salvage player-select dialog. Clearing bDeadSalvageConfirm ends the wait
	/// in BattleContinueMessage, and bDeadSalvageYesNo carries the answer.
	/// </summary>
	public void OnForceSalvageConfirm()
	{
		bDeadSalvageConfirm = false;
		bDeadSalvageYesNo = true;
	}
	/// <summary>
	/// Same as the confirm callback, but reports a refusal so the retreat goes ahead.
	/// </summary>
	public void OnForceSalvageCancel()
	{
		bDeadSalvageConfirm = false;
		bDeadSalvageYesNo = false;
	}


	/// <summary>
	/// 戦闘再開メッセージ
	/// </summary>
	private IEnumerator BattleContinueMessage()
	{
		KTUIYesNo.Blocked	msg = new KTUIYesNo.Blocked();
		byte[]		battleProgress = null;
		int			nVersion = 0;

		// The BattleProgress100 entry is preferred over BattleProgress090, and the matching
		// version number goes to LoadProgressData. BattleData is recreated fresh before loading.
		if( GameController.Instance.IsExistLocalData("BattleProgress100") )
		{
			battleProgress = GameController.Instance.ReadLocalData("BattleProgress100");
			nVersion = 100;
		}
		else if( GameController.Instance.IsExistLocalData("BattleProgress090") )
		{
			battleProgress = GameController.Instance.ReadLocalData("BattleProgress090");
			nVersion = 90;
		}

		if( battleProgress != null )
		{
			BattleData.ReleaseInstance();
			BattleData.CreateInstance();
			BattleData.Instance.LoadProgressData( battleProgress , nVersion );
		}



		// True:戦闘継続 False:中断データ破棄
		bool	isContinue = true;
		// isSelect never changes, so the loop ends only through a break. Yes resumes the battle.
		// No leads to a retreat confirmation: yes discards the data, and no asks about resuming
		// again.
		bool	isSelect = true;
		while( isSelect == true )
		{
			yield return StartCoroutine( msg.YesNo( "戦闘の中断データがあります。\n\n続きから再開しますか？".Localize() ) );

			if( msg.isYes == true )
			{
				isContinue = true;
				break;
			}

			if( GameWorkData.Instance.stage.assaultEvent == true )
			{
				// In an assault event the warning also shows how much Remain will be lost, taken
				// from the difficulty's nEscapeRemain.
				yield return StartCoroutine( msg.YesNo( string.Format ( "編成されていた武将は全て\n「撤退中」として部隊から外れ、\nRemainは{0}減少します。\n使用した霊力は戻りません。\n\n本当によろしいですか？".Localize() , GameWorkData.Instance.stage.assaultDungeonDifficulty.nEscapeRemain ) ) );
			}
			else
			{
				yield return StartCoroutine( msg.YesNo( "戦闘から撤退した扱いになり、\n使用した霊力は戻りません。\n\n本当によろしいですか？".Localize() ) );
			}
			if( msg.isYes == true )
			{
				isContinue = false;
				break;
			}
		}

		// 戦闘継続
		if( isContinue == true )
		{
			// Resuming clears the Home wait process and the script state, restores the temporary
			// world type override, then hands off to GameController's resume coroutine.
			ScriptController.Instance.RemoveWaitProcess( "Home" );
			ScriptController.Instance.Reset();

			ClientUserData.Instance.RecoverTempOverrideWorldType();

			if( GameWorkData.Instance.stage.assaultEvent == true )
			{
				// For assault events the group index comes from the formation selected in the
				// assault data.
				GameWorkData.Instance.nGroupIndex = GameWorkData.Instance.dataAssaultEvent.selectFormation;
			}
			GameController.Instance.StartCoroutine( GameController.Instance.BreakedBattleContinue() );
			// isInBattle makes both expiry notices return without showing anything.
			isInBattle = true;
		}
		// 中断データ破棄
		else
		{
			// Dead member UIDs are copied only when the evaluation exists and lists at least one;
			// otherwise this stays null.
			ulong[]		auDeadMembers = null;
			if ( GameWorkData.Instance.battleEvaluation != null ) {
				if ( GameWorkData.Instance.battleEvaluation.deadPlayerUIDs.Count > 0 ) {
					auDeadMembers = GameWorkData.Instance.battleEvaluation.deadPlayerUIDs.ToArray();
				}
			}
			bool bForceSalvage = false;
			bool bAssaultRemainUpdate = false;
			int nAssaultRemain = 0;
			int nFormation = GameWorkData.Instance.stage.nGroupIndex;
			// In an assault event nobody is offered salvage; the remaining tries are updated using
			// the stage's nowTurn.
			if ( GameWorkData.Instance.stage.assaultEvent == true ) {
				// アサルトイベントの場合誰も撤退扱いにならず強制的に残り挑戦数を消費
				bAssaultRemainUpdate = true;
				nAssaultRemain = GameWorkData.Instance.stage.nowTurn;
			}
			else if ( GameWorkData.Instance.stage.dungeonDetail.isForceEvent == true ) {
				// フォース制御が有効なダンジョンの撤退防止
				if ( auDeadMembers != null && auDeadMembers.Length > 0 ) {
					// Repeats until the player declines to use the item or stones, or confirms
					// salvage in the player-select dialog.
					bool	bYesNoContinue = true;
					while ( bYesNoContinue == true ) {
						// フォースイベント中で死亡者が出ていれば
						KTUIYesNo.Blocked	yesNo = new KTUIYesNo.Blocked();
						// The player's count of consumable 41 picks the dialog: one that uses the
						// held item, or the paid dialog priced at nStone stones.
						int	nItemCount = GameData.Instance.consumableData.GetConsumableCount( 41 );
						string	sItemName = ConstData.Instance.consumablesData[ 41 ].name;
						if ( nItemCount > 0 ) {
							// アイテムあり：それを使用して救出 or 撤退
							yield return StartCoroutine( yesNo.YesNo( string.Format ( "{0}により\nこの戦闘における武将の撤退を\n無効にすることが可能です。\n\n{1}を使用しますか？\n（現在の所持数：{2}個）".Localize() , sItemName , sItemName , nItemCount ) ) );
						}
						else {
							// アイテムがなく貴石で購入する必要がある場合
							int nStone = 25;

							ShopBillingYesNo	yesNoWindow = KTUIRoot.PaymentYesNoOther(
									string.Format( "貴石{0}個で\nこの戦闘における武将の撤退を\n無効にすることが可能です。".Localize() , nStone ) ,
									string.Format( "使用しますか？".Localize() ) ,
									string.Format( "貴石{0}個で\nこの戦闘における武将の撤退を\n無効にすることが可能です。".Localize() , nStone ) ,
									"貴石を購入しますか？".Localize() ,
									nStone , gameObject );
							yesNoWindow.resultReciever = yesNo;
							while ( !yesNo.isSelect ) {
								yield return null;
							}
						}
						// Declining leaves bForceSalvage false, so the dead members are retreated.
						if ( yesNo.isYes == false ) {
							// 「使用しない」なら終了
							bYesNoContinue = false;
						}
						else {
							// 「使用する」あるいは「購入」なら死亡隊員を救出するか撤退をさせるか確認する
							// 死亡者リスト
							List<PlayerData>	deadPlayerList = new List<PlayerData>();
							// UIDs with no matching PlayerData are skipped, so the list can be
							// shorter than auDeadMembers.
							for ( int i = 0; i < auDeadMembers.Length; i++ ) {
								PlayerData	playerData = GameData.Instance.playerData.GetPlayerFromUniqueID( auDeadMembers[ i ] );
								if ( playerData != null ) {
									deadPlayerList.Add( playerData );
								}
							}
							// 強制撤退防止がきくかを確認
							bDeadSalvageConfirm = true;
							// ForceSalvageStone is used when the player holds none of the
							// item, which is the paid path.
							KTUIRoot.PlayerSelectYesNoLong( gameObject , deadPlayerList.ToArray() , nItemCount <= 0 ? PlayerSelectSYesNo.Mode.ForceSalvageStone : PlayerSelectSYesNo.Mode.ForceSalvageItem );
							// Waits for OnForceSalvageConfirm or OnForceSalvageCancel. A cancel
							// lets the outer loop ask about the item or stones again.
							while ( bDeadSalvageConfirm == true ) {
								yield return null;
							}
							// 強制撤退防止へ
							if ( bDeadSalvageYesNo == true ) {
								bForceSalvage = true;
								break;
							}
						}
					}
				}
			}
			// The local progress data is deleted before the result is sent, on every discard path.
			GameController.Instance.DeleteBattleProgressData();

			// 撤退有効化通信がいる場合、結果送信でその処理をやり、完了を待つ
			if ( bForceSalvage == true || GameWorkData.Instance.stage.assaultEvent == true ) {
				// 撤退させない選択
				yield return StartCoroutine( GameWorkData.Instance.SendClearBattleResultData( auDeadMembers , bForceSalvage , bAssaultRemainUpdate , nAssaultRemain , nFormation ) );
			}
			else {
				// 強制撤退
				StartCoroutine( GameWorkData.Instance.SendClearBattleResultData( auDeadMembers , bForceSalvage , bAssaultRemainUpdate , nAssaultRemain , nFormation ) );
			}
			// Battle work data is cleared right after the send starts; on the forced-retreat path
			// this happens without waiting for the send to finish.
			GameWorkData.Instance.ClearBattleWorkData();

			yield return StartCoroutine( msg.Message( "中断データを破棄しました。".Localize() ) );
		}
	}

	/// <summary>
	/// 戻る
	/// </summary>
	private void CloseOverlayUI()
	{
		// Formation, event selection, emergency-report mode, the script's selected event and the
		// world override are all reset before the overlay closes, then notices are checked again.
		GameWorkData.Instance.resetFormationFlag();
		cSelectedEvent = null;
		nSelectedEventID = 0;
		isEmergencyReport = false;
		ScriptController.Instance.ClearSelectedEventID();
		ClientUserData.Instance.SetTempOverrideWorldType( WorldType.Auto );

		// 終了
		overlayUIRoot.CloseUI();

		CheckNotice();
	}


	public IEnumerator OnPushButton( string name )
	{
		// The first chain handles navigation that stays available in go-battle-only mode; every
		// button below the m_isGoBattleOnly check is ignored in that mode.
		if( name == "Button_Battle" )
		{
			// Battle opens the dungeon map only when a point is currently selected on the home
			// map.
			if( nSelectedCategoryMap > 0 )
			{
				CreateDungeonMapUI( nSelectedCategoryMap , true );
			}
		}
		else if( name == "Button_Home" )
		{
			m_isFinished = false;
			if( overlayUIRoot.GetOpenUI() != null )
			{
				GameWorkData.Instance.ClearHomeData( true );
				CloseOverlayUI();
			}
			if( m_isGoBattleOnly == true )
			{
				KTUIButton.szOnlyArrowedButton = "Button_Battle";
			}
		}
		else if( name == "CancelDungeonSelect" )
		{
			// Reopens the map UI for nSelectedCategory, which is a separate field from the map
			// selection nSelectedCategoryMap.
			CreateDungeonMapUI( nSelectedCategory  , false );
		}
		else if( name == "CancelDungeonMap" )
		{
			// Leaving the dungeon map goes back to rank match detail or the event dungeon list
			// when an event is selected, and otherwise closes the overlay.
			if( cSelectedEvent != null )
			{
				if( IsReturnToRankMatchDetail() )
				{
					CreateRankMatchUI( false );
				}
				else
				{
					GameWorkData.Instance.isEventFormation = false;
					cSelectedEvent = null;
					CreateEventDungeonSelectUI( false );
				}
			}
			else
			{
				if( m_isGoBattleOnly == true )
				{
					KTUIButton.szOnlyArrowedButton = "Button_Battle";
				}
				GameWorkData.Instance.ClearHomeData( true );
				CloseOverlayUI();
			}
		}
		else if( name == "CancelFriendPlayerSelect" )
		{
			if( isEmergencyReport == true )
			{
				// The emergency report name table is indexed by the report Type plus one.
				string sTextName = ConstData.Instance.dungeonEmergencyReport[ GameData.Instance.emergencyReportData.Type + 1 ].name;
				CreateEmergencyReportSelectUI( GetEmergencyReportDungeonDetailList() , sTextName , false );
			}
			else if( GameWorkData.Instance.isAssaultFormation == true )
			{
				GameWorkData.Instance.dataAssaultEvent.selectedDiff = 0;
				// Backing out of an assault formation resets the chosen difficulty and a two-slot
				// order, then returns early.
				GameWorkData.Instance.dataAssaultEvent.selectedOrder = new int[ 2 ];
				CreateAssaultEventSelectUI( false );
				yield break;
			}
			else
			{
				// 連合軍戦闘戻り
				if ( GameWorkData.Instance.dataCoopEvent.isValid() && GameWorkData.Instance.dataCoopEvent.bTempSelectBossStage == true && cSelectedEvent != null ) {
					// A co-op boss selection returns to the co-op battle entry when the event is
					// the co-op dungeon itself or carries its event id; otherwise it falls back as
					// below.
					if ( cSelectedEvent.dungeonType == EventDungeonDataOne.DungeonType.CoopEvent || ( nSelectedEventID > 0 && cSelectedEvent.nEventID == GameWorkData.Instance.dataCoopEvent.nDungeonEventID ) ) {
						OnEnterCoopEventBattle( false );
					} else {
						// With no sub selection the event's detail list is shown; otherwise the
						// dungeon select for nSelectedSub.
						if ( nSelectedSub <= 0 ) {
							CreateDungeonDetailSelectUI( cSelectedEvent.GetDetailList() , cSelectedEvent.name , false , cSelectedEvent.bSkillUpgrade );
						}
						else {
							CreateDungeonSelectUI( nSelectedSub , false );
						}
					}
				}
				else {
					if ( nSelectedSub <= 0 ) {
						CreateDungeonDetailSelectUI( cSelectedEvent.GetDetailList() , cSelectedEvent.name , false , cSelectedEvent.bSkillUpgrade );
					}
					else {
						CreateDungeonSelectUI( nSelectedSub , false );
					}
				}
			}
		}
		else if( name == "CancelBattleGroupSelect" )
		{
			// During expedition formation, with an expedition and difficulty chosen, backing out
			// returns to difficulty select.
			if ( GameWorkData.Instance.isExpeditionFormation == true && cSelectedExpedition != null && cSelectedExpeditionDifficulty != null ) {
				CreateExpeditionDifficultySelectUI( false );
				yield break;
			}
			else {
				// Counts non-null entries across the friend, other and NPC candidate arrays to
				// decide whether friend select comes back.
				int	nCandidateCount = 0;
				for ( int i = 0; i < GameWorkData.Instance.friendDataCandidate.Length; i++ ) {
					if ( GameWorkData.Instance.friendDataCandidate[ i ] != null ) {
						nCandidateCount++;
					}
				}
				for ( int i = 0; i < GameWorkData.Instance.otherDataCandidate.Length; i++ ) {
					if ( GameWorkData.Instance.otherDataCandidate[ i ] != null ) {
						nCandidateCount++;
					}
				}
				for ( int i = 0; i < GameWorkData.Instance.npcDataCandidate.Length; i++ ) {
					if ( GameWorkData.Instance.npcDataCandidate[ i ] != null ) {
						nCandidateCount++;
					}
				}

				// 1～10です
				// ゲームスタート後、もどると ロシナンテのHPが完全に回復しません
				if ( ( 1 <= nSelectedStage && nSelectedStage <= 10 ) == true ) {
					// For stages 1 to 10 the count is forced to 0, so backing out skips friend
					// select.
					nCandidateCount = 0;
				}

				if ( nCandidateCount > 0 ) {
					CreateFriendSelectUI( false );
				}
				else {
					if ( isEmergencyReport == true ) {
						string sTextName = ConstData.Instance.dungeonEmergencyReport[ GameData.Instance.emergencyReportData.Type + 1 ].name;
						CreateEmergencyReportSelectUI( GetEmergencyReportDungeonDetailList() , sTextName , false );
					}
					else {
						if( nSelectedSub <= 0 )
						{
							CreateDungeonDetailSelectUI( cSelectedEvent.GetDetailList() , cSelectedEvent.name , false , cSelectedEvent.bSkillUpgrade );
						}
						else
						{
							CreateDungeonSelectUI( nSelectedSub , false );
						}
					}
				}
			}
		}

		// From here on, buttons do nothing in go-battle-only mode.
		if( m_isGoBattleOnly ) yield break;

		if( name == "Button_Setup" )
		{
			GameController.Instance.SceneReply_Home_GoSetupCorps();
		}
		else if( name == "Button_GoTitle" )
		{
			GameController.Instance.SceneReply_GotoTitle();
		}
		else if( name == "Button_Debug" )
		{
			GameController.Instance.SceneReply_GoBattleDebug();
		}
		else if( name == "Button_Gift" )
		{
			GameController.Instance.SceneReply_GoGiftBox();
		}
		else if( name == "Button_Guide" )
		{
			CreateGuideSelectUI( HomeGuideSelect.GuideCategories.BEGIN , true );
		}
		else if( name == "Button_Sponsor" )
		{
			GameController.Instance.SceneReply_GoSetupSponsor();
		}
		else if( name == "Button_Mission" )
		{
			yield return StartCoroutine( OnMissionButton() );
		}
		else if( name == "Button_Event" )
		{
			yield return StartCoroutine( OnEventDungeonButton() );
		}
		else if( name == "Button_Expedition" )
		{
			yield return StartCoroutine( OnExpeditionButton() );
		}
		else if( name == "Button_EmergencyReport" )
		{
			// シナリオに紐づいた緊急報告を抜いた
			ScriptController.Instance.ClearSelectedEventID();
			// Fetches the emergency report data and feeds it to GameData before choosing a screen.
			AsyncProcess	asyncProcess = new AsyncProcess( new AsyncProcess_Network<NetworkSendData_GetData_EmergencyReportCommand,NetworkRecieveData_GetData>( new NetworkSendData_GetData_EmergencyReportCommand() ) );
			yield return asyncProcess.WaitEnd();
			if( asyncProcess.isSuccess == true )
			{
				// UpdateCheck
				if( GameController.Instance.CheckUpdateData () )
				{
					// When CheckUpdateData reports new game data, the handler stops without
					// opening anything.
					yield break;
				}
				// 処理正常終了時
				AsyncProcess_ResultData_Network<NetworkRecieveData_GetData>	result = asyncProcess.GetResult( 0 ) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetData>;
				GameData.Instance.RecieveData( result.recieveData.gd );
				if ( GameData.Instance.emergencyReportData != null ) {
					// If Started is below Second the active report screen opens; otherwise the end
					// screen does.
					if( GameData.Instance.emergencyReportData.Started < GameData.Instance.emergencyReportData.Second )
					{
						CreateEmergencyReportUI( true );
					}
					else
					{
						CreateEmergencyReportEndUI( true );
					}
				}
			}
			else
			{
				// 処理異常終了時
				KTUIRoot.Message( "緊急報告の取得に失敗しました。".Localize() , null , null , SE_ID.ButtonError );
			}
		}
		else if( name == "CancelEmergencyReport" )
		{
			CloseOverlayUI();
		}
		else if( name == "CancelEmergencyReportEnd" )
		{
			CloseOverlayUI();
		}
		else if( name == "ShowExpeditionNewsButton" )
		{
			int	nWebID = 200356;	// 遠征拠点：待機場所のお知らせ
			WebViewWindow.Open( WebAddress.News( nWebID ) );
		}
		else if( name == "ShowExpeditionDetailButton" )
		{
			if ( cSelectedExpedition != null ) {
				int	nWebID = cSelectedExpedition.nDetailID;
				// Only positive detail ids open a news page.
				if ( 0 < nWebID ) {
					WebViewWindow.Open( WebAddress.News( nWebID ) );
				}
			}
		}
		else if ( name == "AssaultNews" ) {
			if ( GameWorkData.Instance.dataAssaultEvent.nWebID > 0 ) {
				WebViewWindow.Open( WebAddress.News( GameWorkData.Instance.dataAssaultEvent.nWebID ) );
			}
		}
		else if ( name == "AssaultStop" ) {
			// The reset coroutine is started without being awaited, so OnPushButton returns right
			// away.
			StartCoroutine( OnAssaultEventReset( true ) );
		}
		else if ( name == "AssaultShop" ) {
			GameWorkData.Instance.isHome_SelectedEnabled = true;
			GameWorkData.Instance.dataAssaultEvent.bFromHome = true;
			GameController.Instance.SceneReply_SetupCorpsReiso();
		}
		else if ( name == "AssaultFormation" ) {
			GameWorkData.Instance.isAssaultFormation = true;
			GameWorkData.Instance.isHome_SelectedEnabled = true;
			GameController.Instance.SceneReply_SetupCorps_Formation();
		}
		else
		{
			yield return null;
		}
	}

	/// <summary>
	/// イベントボタン
	/// </summary>
	public IEnumerator OnEventDungeonButton()
	{
		// Fetches the event dungeon list, fills GameWorkData with it, then opens the event select
		// screen.
		AsyncProcess	asyncProcess = new AsyncProcess( new AsyncProcess_Network<NetworkSendData_GetEventDungeon,NetworkReceiveData_GetEventDungeon>( new NetworkSendData_GetEventDungeon() ) );
		yield return asyncProcess.WaitEnd();

		if( asyncProcess.isSuccess == true )
		{
			// UpdateCheck
			if( GameController.Instance.CheckUpdateData () )
			{
				yield break;
			}
			// 処理正常終了時
			AsyncProcess_ResultData_Network<NetworkReceiveData_GetEventDungeon>	result = asyncProcess.GetResult( 0 ) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetEventDungeon>;
			// The event dungeon data is replaced outright. The optional sections that follow
			// update their stores only when the response includes them.
			GameWorkData.Instance.eventDungeon = new EventDungeonData();
			GameWorkData.Instance.eventDungeon.RecieveData( result.recieveData.dd );
			if ( result.recieveData.rkil != null ) {
				GameWorkData.Instance.rankingInfoList = GameWorkData.Instance.rankingInfoList.RecieveData< RankingInfo , RankingInfo.NetworkData >( result.recieveData.rkil );
			}

			//レイドイベント情報の更新
			if ( result.recieveData.rmd != null ) {
				GameWorkData.Instance.rankMatchEvent.RecieveData( result.recieveData.rmd );
			}
			// 連合軍情報更新
			if ( result.recieveData.ced != null ) {
				GameWorkData.Instance.dataCoopEvent.RecieveData( result.recieveData.ced );
			}
			// ガチャ
			if ( result.recieveData.lgd != null ) {
				GameWorkData.Instance.dataLotteryGacha.RecieveData( result.recieveData.lgd );
			}
			// アサルト
			if ( result.recieveData.aed != null ) {
				GameWorkData.Instance.dataAssaultEvent.RecieveData( result.recieveData.aed );
			}

			// ブロンズメダル情報
			GameData.NetworkData	resultDD = new GameData.NetworkData();
			resultDD.ded = result.recieveData.ded;
			GameData.Instance.RecieveData( resultDD );

			// Event reward data is rebuilt from der on every successful fetch.
			GameWorkData.Instance.dungeonEventReward = new DungeonEventRewardData();
			GameWorkData.Instance.dungeonEventReward.RecieveData( result.recieveData.der );

			// 画面切り替え
			CreateEventDungeonSelectUI( true );
		}
		else
		{
			if (asyncProcess.m_nErrorCode == 52 ) {
				// イベントが終了しているのでグローバルメニューを開いて強制的にホームFIRST画面に戻す
				GameController.Instance.SceneReply_Error_GotoTitle( asyncProcess.m_nErrorCode , true );
			}
			else {			
				// 処理異常終了時
				KTUIRoot.Message( "イベントリストの取得に失敗しました。".Localize() , null , null , SE_ID.ButtonError );
			}
		}
	}

	/// <summary>
	/// 遠征ボタン
	/// </summary>
	public IEnumerator OnExpeditionButton()
	{
		// Uses formation 0 when there is no expedition data yet.
		int	nSelectedFormation = GameWorkData.Instance.expedition != null ? GameWorkData.Instance.expedition.nSelectedFormation : 0;
		AsyncProcess	asyncProcess = new AsyncProcess( new AsyncProcess_Network<NetworkSendData_ExpeditionCommand_List,NetworkReceiveData_ExpeditionCommand>( new NetworkSendData_ExpeditionCommand_List( nSelectedFormation ) ) );
		yield return asyncProcess.WaitEnd();

		if( asyncProcess.isSuccess == true )
		{
			// UpdateCheck
			if( GameController.Instance.CheckUpdateData () )
			{
				yield break;
			}
			// 処理正常終了時
			AsyncProcess_ResultData_Network<NetworkReceiveData_ExpeditionCommand>	result = asyncProcess.GetResult( 0 ) as AsyncProcess_ResultData_Network<NetworkReceiveData_ExpeditionCommand>;
			// クライアントのバージョンが古い
			if ( NetConf.Instance.VERSION < result.recieveData.client ) {
				// 遠征は連続遷移なしのため処理中断
				KTUIRoot.Message( "遠征を行うには\nアプリケーションの更新が\n必要です。".Localize() , null , null , SE_ID.ButtonError );
			}
			else {
				// The expedition data is replaced only when the client version is current, and the
				// marks are refreshed before the screen opens.
				GameWorkData.Instance.expedition = new ExpeditionData();
				GameWorkData.Instance.expedition.RecieveData( result.recieveData.ed );

				UpdateExpeditionMarkInside();

				// 画面切り替え
				CreateExpeditionSelectUI( true );
			}
		}
		else
		{
			// Error 52 sends the player to the title, 60 keeps the home screen with a notice, and
			// any other error shows a generic failure message.
			if (asyncProcess.m_nErrorCode == 52 ) {
				// イベントが終了しているのでグローバルメニューを開いて強制的にホームFIRST画面に戻す
				GameController.Instance.SceneReply_Error_GotoTitle( asyncProcess.m_nErrorCode , true );
			}
			else if ( asyncProcess.m_nErrorCode == 60 ) {
				// 遠征を行えない状態で遠征が押された
				// ここはホームのままです
				KTUIRoot.Message( "現在は遠征を行うことはできません。".Localize() , null , null , SE_ID.ButtonError );
			}
			else {
				// 処理異常終了時
				// ここはホームのままです
				KTUIRoot.Message( "遠征リストの取得に失敗しました。".Localize() , null , null , SE_ID.ButtonError );
			}
		}		
	}
}
