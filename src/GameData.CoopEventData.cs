/*
 * Holds the client's view of the cooperative boss event: name, group ID, points, battle time,
 * three period dates, banner and sort IDs, group list, dungeon IDs, the item to use and
 * per-dungeon saved levels. RecieveData overwrites it from the server's NetworkData and marks it
 * received. The validity checks compare the dates against the local clock. RequestCoopEventData
 * runs the fetch as a coroutine and stores the result in the shared GameWorkData instance. It
 * routes event-specific error codes through IsErrorCoopEvent to ErrorCoopEventFunc, which shows a
 * dialog and, for period-end errors, messages the home scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class CoopEventData : SavedBaseData {
	///// 定数 /////
	public const int MAX_DUNGEON = 8;
	//======================================================================
	//======================================================================
	// 変数
	//======================================================================
	///// 討伐戦イベント名 /////
	public string sEventName { get; private set; }
	///////////////////////////

	///// グループID /////
	public int nGroupID { get; private set; }
	///////////////////////////

	///// 現在の討伐戦ポイント /////
	public int nCoopPoint { get; set; }
	///////////////////////////

	///// 累計討伐戦ポイント /////
	public int nCoopPointTotal { get; set; }
	///////////////////////////

	///// ヘルプ出ているか /////
	public bool bHelp;
	///////////////////////////

	///// 討伐戦の戦闘時間[s] /////
	public int nBattleTime { get; private set; }
	///////////////////////////

	///// 討伐戦の開始日時 /////
	public NetworkDateTime dStartDate { get; private set; }
	///////////////////////////

	///// 討伐戦の終了日時 /////
	public NetworkDateTime dEndDate { get; private set; }
	///////////////////////////

	///// 報酬受取終了日時 /////
	public NetworkDateTime dEndDateReward { get; private set; }
	///////////////////////////

	///// イベントボスのHP /////
	public int nAttackBossHp;
	///////////////////////////

	///// バナーID /////
	private int __nBannerID = 0;
	/// <summary>
	/// Banner and sort IDs have no setter; only RecieveData writes their backing fields.
	/// </summary>
	public int nBannerID {
		get {
			return this.__nBannerID;
		}
	}
	///////////////////////////

	///// ソートID /////
	private int __nSortID = 0;
	public int nSortID {
		get {
			return __nSortID;
		}
	}
	///////////////////////////

	///// ダンジョンのイベントID /////
	public int nDungeonEventID { get; private set; }
	///////////////////////////

	///// 通常ダンジョンの有無 /////
	public int nNormalDungeon { get; private set; }
	///////////////////////////

	///// ボスのダンジョン詳細ID /////
	public int nBossDungeonDetailID { get; private set; }
	///////////////////////////

	///// 使用アイテムID /////
	public int nUseItemID { get; private set; }
	///////////////////////////

	///// 報酬を渡しているか /////
	//!true:渡している
	public bool bNeedRewardReceive;
	///////////////////////////

	///// 報酬受取ボスID /////
	public int nBossReward { get; set; }
	///////////////////////////

	///// -----未実装----- /////
	public int nClearBossCount { get; private set; }
	///////////////////////////

	///// -----未実装----- /////
	public int nClearCoopPoint { get; private set; }
	///////////////////////////

	///// グループ最大人数 /////
	public int nMaxGroupMember { get; private set; }
	///////////////////////////

	///// グループデータ /////
	public CoopEventGroupData[] cGroupData { get; private set; }
	///////////////////////////

	///// 所属中グループのGroupClient次回取得用のタイマー /////
	public int nGroupClientCountStartedTime { get; private set; }
	///////////////////////////

	///// 各ダンジョンの詳細ID /////
	public int[] arnSaveDungeonDetailID { get; private set; }
	///////////////////////////

	///// 各ダンジョンの強化レベル /////
	public int[] arnSaveDungeonLevel { get; private set; }
	///////////////////////////

	///// 選択した通常ダンジョンの詳細ID /////
	public int nAttackDungeonDetailID { get; private set; }
	///////////////////////////

	///// ボス討伐累計数 /////
	public int nBossKillCountTotal { get; private set; }
	///////////////////////////

	///// エピローグ(仮)フロア選択演出用(選択されているかどうかフラグ) /////
	public bool bTempSelectBossStage { get; set; }
	///////////////////////////

	///// 再開演出を行うためのフラグ /////
	public bool bRecoverFromPause { get; set; }
	///////////////////////////

	///// アイテム不足時バトルリロードフラグ /////
	public bool bBattleReload { get; set; }

	///// 受信済みフラグ /////
	bool bReceived = false;
	///////////////////////////

	//======================================================================
	//======================================================================
	// 関数
	//======================================================================
	// コンストラクタ
	public CoopEventData() {
		// These defaults hold until the first receive: a 120-second battle time, a group array
		// with one null slot, a GroupClient timer of -1 and zeroed dungeon arrays.
		this.sEventName					= string.Empty;
		this.nGroupID					= 0;
		this.nCoopPoint					= 0;
		this.nCoopPointTotal			= 0;
		this.bHelp						= false;
		this.nBattleTime				= 120;
		this.dStartDate					= new NetworkDateTime();
		this.dEndDate					= new NetworkDateTime();
		this.dEndDateReward				= new NetworkDateTime();
		this.nDungeonEventID			= 0;
		this.bNeedRewardReceive			= false;
		this.nUseItemID					= 0;
		this.nClearBossCount			= 0;
		this.nClearCoopPoint			= 0;
		this.nMaxGroupMember			= 0;
		this.cGroupData					= new CoopEventGroupData[1];
		this.nGroupClientCountStartedTime = -1;
		this.arnSaveDungeonDetailID		= new int[MAX_DUNGEON];
		this.arnSaveDungeonLevel		= new int[MAX_DUNGEON];
		this.nAttackDungeonDetailID		= 0;
		this.nBossKillCountTotal		= 0;
		this.nBossReward				= 0;
		this.bTempSelectBossStage		= false;
		this.bRecoverFromPause		= false;
		this.bBattleReload				= false;
	}

	///// イベントの有効期間内ならtrueを返す /////
	public override bool isValid() {
		// False until RecieveData has run, whatever the dates. Afterwards it is true from the
		// start date up to, but not including, the reward end date, so it stays true after the
		// battle itself ends.
		return	this.bReceived &&
				this.dStartDate.Actual <= System.DateTime.Now &&
				System.DateTime.Now < this.dEndDateReward.Actual;
	}
	///// 戦闘期間内か /////
	public bool isValidBattle() {
		// Same window as isValid but closing at the battle end date, so it turns false while
		// rewards can still be claimed.
		return	this.bReceived &&
				this.dStartDate.Actual <= System.DateTime.Now &&
				System.DateTime.Now < this.dEndDate.Actual;
	}

	///// タブ表示判定 /////
	public bool isCreateGroup()
	{
		// Requires more than 1800 seconds left before the battle end. With an end of 12:00:00, the
		// time 11:29:59 gives true. The time 11:30:00 gives false, since 11:30:00 plus 1800 s is
		// not earlier than the end.
		return	this.bReceived &&
				this.dStartDate.Actual <= System.DateTime.Now &&
				System.DateTime.Now.AddSeconds( 1800d ) < this.dEndDate.Actual;
	}

	public override SavedBaseData RecieveData( SavedBaseData.NetworkData_Base _data ) {
		NetworkData data = (_data as NetworkData);

		this.sEventName					= data.en;
		this.nGroupID					= data.gi;
		this.nCoopPoint					= data.cp;
		this.nCoopPointTotal			= data.cpt;
		// Any positive flag value means help is shown; 0 and negatives give false.
		this.bHelp						= (data.hf > 0) ? true : false;
		this.nBattleTime				= data.bt;
		this.dStartDate.RecieveData( data.sd );
		this.dEndDate.RecieveData( data.ed );
		this.dEndDateReward.RecieveData( data.edr );
		this.__nBannerID						= data.bid;
		this.__nSortID							= data.sid;

		// A null group list leaves the current groups untouched.
		if ( data.grp != null ) {
			this.cGroupData = this.cGroupData.RecieveData<CoopEventGroupData, CoopEventGroupData.NetworkData>( data.grp );
		}

		this.nDungeonEventID			= data.de;
		// Turns on the boss effect the first time a boss dungeon appears (0 before, positive now)
		// for the player's own single group; this compares against the old value, so it must run
		// before nBossDungeonDetailID is overwritten. The array keeps the length of the longest
		// group list received (later, shorter lists leave null slots), so one group means slot 1 is empty.
		if ( this.nGroupID > 0 && ( this.cGroupData.Length == 1 || this.cGroupData[1] == null ) &&
				this.cGroupData[0] != null && this.nGroupID == this.cGroupData[0].nID &&
				this.nBossDungeonDetailID == 0 && data.bde > 0 ) {
			this.cGroupData[0].bBossEffect = true;
		}
		this.nBossDungeonDetailID		= data.bde;
		this.nNormalDungeon				= data.nd;
		this.bNeedRewardReceive			= data.rr;
		this.nBossReward				= data.brr;
		this.nUseItemID					= data.uid;
		this.nClearBossCount			= data.cbc;
		this.nClearCoopPoint			= data.ccp;
		this.nMaxGroupMember			= data.gmm;
		// Stamps this receive with Unity's Time.time, truncated to whole seconds.
		this.nGroupClientCountStartedTime = (int)UnityEngine.Time.time;
		// Null or empty dungeon arrays keep the values saved from earlier receives.
		if ( data.sdi != null && data.sdi.Length > 0 ) {
			OtherExtension.CopyArray( this.arnSaveDungeonDetailID, data.sdi );
		}
		if ( data.sdl != null && data.sdl.Length > 0 ) {
			OtherExtension.CopyArray( this.arnSaveDungeonLevel, data.sdl );
		}
		this.nAttackDungeonDetailID		= data.adi;
		this.nBossKillCountTotal		= data.bkac;
		// Marked received last. Until the first receive completes, isValid, isValidBattle and
		// isCreateGroup stay false.
		this.bReceived					= true;

		// Each receive clears the boss-stage selection and pause-recovery flags, so they last only
		// until the next server update.
		this.bTempSelectBossStage		= false;
		this.bRecoverFromPause		= false;

		return this;
	}

	/////////////////////////
	//------- OTHER -------//
	/////////////////////////
	public EventDungeonDataOne CreateEventDungeonDataOne() {
		// Outside the event window nothing is built and null is returned.
		if ( !this.isValid() ) {
			return null;
		}

		EventDungeonDataOne ret = new EventDungeonDataOne();

		ret.name			= this.sEventName;
		ret.nEventID		= this.nDungeonEventID;
		ret.dungeonType		= EventDungeonDataOne.DungeonType.CoopEvent;
		ret.nNormalDungeon	= this.nNormalDungeon;
		ret.bannerID		= nBannerID;
		ret.nSortID			= nSortID;

		// While the battle runs, the remaining time counts down to the battle end; afterwards it
		// counts to the reward end. Example: with the battle over and the reward end 2 hours away,
		// the result is 7200 seconds. The int cast cuts off fractions.
		if ( this.isValidBattle() ) {
			ret.SetRemainTime( (int)(this.dEndDate.Actual - System.DateTime.Now).TotalSeconds );
		}
		else {
			ret.SetRemainTime( (int)(this.dEndDateReward.Actual - System.DateTime.Now).TotalSeconds );
		}

		return ret;
	}
	////////////////////////////
	// 使用アイテム数を取得
	public int GetUseItemDataNum() {
		// Returns how many of the event's item the player holds, or 0 when the consumable lookup
		// finds nothing.
		ConsumableData consumable = GameData.Instance.consumableData.GetConsumableItem( nUseItemID );
		if ( consumable != null ) {
			return consumable.nNum;
		}

		return 0;
	}

	// 使用アイテムデータを取得
	public ConstConsumablesData GetUseItemData() {
		// nUseItemID indexes the constant table directly, so 0, negatives and IDs past its end
		// give null.
		if ( this.nUseItemID > 0 && this.nUseItemID < ConstData.Instance.consumablesData.Length ) {
			ConstConsumablesData data = ConstData.Instance.consumablesData[this.nUseItemID];
			if ( data != null ) {
				return data;
			}
		}

		return null;
	}
	////////////////////////////

	public int GetDungeonAddLevel( ConstDungeonSub dungeonSub ) {
		// Returns the level of the first slot whose saved detail ID the dungeon accepts through
		// isDungeonDetail, or 0 when none does. dungeonSub must not be null.
		for ( int i = 0; i < MAX_DUNGEON; ++i ) {
			if ( dungeonSub.isDungeonDetail( this.arnSaveDungeonDetailID[i] ) ) {
				return this.arnSaveDungeonLevel[i];
			}
		}

		return 0;
	}

	public int GetDungeonAddLevelByID( int nDungeonDetailID ) {
		// Exact match on the saved detail ID. Unused slots hold 0, so passing 0 returns the level
		// of the first slot still holding 0.
		for ( int i = 0; i < MAX_DUNGEON; ++i ) {
			if ( nDungeonDetailID == this.arnSaveDungeonDetailID[i] ) {
				return this.arnSaveDungeonLevel[i];
			}
		}

		return 0;
	}

	//エラーコードが討伐戦関連か判定
	public bool IsErrorCoopEvent( int nErrorCode )
	{
		// Names the five error codes that get event-specific handling. RequestCoopEventData uses
		// it to choose between ErrorCoopEventFunc and a generic error dialog.
		return (nErrorCode == (int)E_ERROR.COOP_EVENT_TERM_END ||
			nErrorCode == (int)E_ERROR.COOP_EVENT_REWARD_TERM_END ||
			nErrorCode == (int)E_ERROR.COOP_EVENT_GROUP_CREATE_TERM_END ||
			nErrorCode == (int)E_ERROR.COOP_EVENT_GROUP_ENTER_TERM_END ||
			nErrorCode == (int)E_ERROR.COOP_EVENT_GROUP_ENTER_MEMBER_OVER );
	}


	/// <summary>
	/// Coroutine that shows a blocking message for the error and waits for it to close. Only the
	/// two period-end errors then send CoopEventEndEvent to the home scene, and DontRequireReceiver
	/// avoids an error when nothing handles it. Codes outside the five do nothing.
	/// </summary>
	public IEnumerator ErrorCoopEventFunc( int nErrorCode, UnityEngine.GameObject objHomeScene )
	{
		KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();

		switch ( (E_ERROR)nErrorCode )
		{
		case E_ERROR.COOP_EVENT_TERM_END:
			yield return GameController.Instance.StartCoroutine(
					yesNo.Message(
						string.Format( "討伐戦の開催期間は終了しました".Localize() )
					)
				);
			if ( objHomeScene != null ) {
				objHomeScene.SendMessage( "CoopEventEndEvent", UnityEngine.SendMessageOptions.DontRequireReceiver );
			}
			break;
		case E_ERROR.COOP_EVENT_REWARD_TERM_END:
			yield return GameController.Instance.StartCoroutine(
					yesNo.Message(
						string.Format( "討伐戦の報酬受け取り期間は終了しました".Localize() )
					)
				);
			if ( objHomeScene != null ) {
				objHomeScene.SendMessage( "CoopEventEndEvent", UnityEngine.SendMessageOptions.DontRequireReceiver );
			}
			break;
		case E_ERROR.COOP_EVENT_GROUP_CREATE_TERM_END:
			yield return GameController.Instance.StartCoroutine(
					yesNo.Message(
						string.Format( "討伐隊の結成可能時間が終了しました".Localize() )
					)
				);
			break;
		case E_ERROR.COOP_EVENT_GROUP_ENTER_TERM_END:
			yield return GameController.Instance.StartCoroutine(
					yesNo.Message(
						string.Format( "討伐隊の参加可能時間が終了しました".Localize() )
					)
				);
			break;
		case E_ERROR.COOP_EVENT_GROUP_ENTER_MEMBER_OVER:
			yield return GameController.Instance.StartCoroutine(
					yesNo.Message(
						string.Format( "討伐隊の参加人数が定員です".Localize() )
					)
				);
			break;
		}
	}


	///////////////////////////
	public IEnumerator RequestCoopEventData( UnityEngine.GameObject objHomeScene )
	{
		KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();

		// Sends the get-data request and waits for it to finish before checking the outcome.
		var	pProcess = new AsyncProcess( new AsyncProcess_Network<NetworkSendData_CoopEventGetData,NetworkReceiveData_CoopEventGetData>( new NetworkSendData_CoopEventGetData() ) );
		yield return pProcess.WaitEnd();
		if ( pProcess.isSuccess )
		{
			var	pResult = pProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_CoopEventGetData>;

			if ( pResult.recieveData.ced != null ) {
				// Stores into the shared GameWorkData.Instance.dataCoopEvent rather than into this
				// object. A reply without event data changes nothing.
				GameWorkData.Instance.dataCoopEvent.RecieveData( pResult.recieveData.ced );
			}
		}
		else
		{
			if ( IsErrorCoopEvent( pProcess.m_nErrorCode ) )
			{
				// Yielding the nested coroutine keeps this one waiting until the error dialog has
				// closed.
				yield return ErrorCoopEventFunc( pProcess.m_nErrorCode, objHomeScene );
			}
			else
			{
				// Any other failure shows its error code in a generic message.
				yield return GameController.Instance.StartCoroutine(
						yesNo.Message(
							string.Format( "討伐戦の情報取得に失敗しました\nエラーコード：{0}".Localize(), pProcess.m_nErrorCode )
						)
					);
			}
		}
	}


	/// <summary>
	/// Short wire names that RecieveData maps to members: en is the name, gi the group ID, cp and
	/// cpt the points, sd, ed and edr the three dates, grp the groups, and sdi and sdl the
	/// per-dungeon IDs and levels.
	/// </summary>
	public new class NetworkData : NetworkData_Base {
		public string en;
		public int gi;
		public int cp;
		public int cpt;
		public int hf;
		public int hu;
		public int bt;
		public NetworkDateTime.NetworkData sd;
		public NetworkDateTime.NetworkData ed;
		public NetworkDateTime.NetworkData edr;
		public int bid;
		public int sid;
		public CoopEventGroupData.NetworkData[] grp;
		public int de;
		public int bde;
		public int nd;
		public int uid;
		public int lupp;
		public int cbc;
		public int ccp;
		public int gmm;
		public bool rr;
		public int brr;
		public int[] sdi;
		public int[] sdl;
		public int adi;
		public int bkac;
	}
}
