/*
 * Runs the unit-selection dialog used to swap one unit in a formation. SetMode_ChangePlayer stores
 * the unit being replaced, the cost budget and the current squads. List work goes to one of two
 * views, a parameter list or a box grid, chosen by the saved ClientSettingData.bMultiPlayerChange
 * flag. Button presses arrive through OnPushButton and are either forwarded to the active view or
 * sent on to objectReciever. CheckIsItemAdd decides whether a unit is listed at all, and
 * CheckIsEnabled decides whether a listed unit can be picked, returning a localized reason when it
 * can't. KTUIDetectOutputTap builds a tap-outside button and then removes itself, and PlayerFrameN
 * is a list row that builds its face and frame parts only when it becomes visible.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class PlayerSelectMain : KTUIWindowBase
{
	/// <summary>
	/// None makes CheckIsEnabled and CheckIsItemAdd accept every unit; ChangePlayer turns on the
	/// placement, cost and event checks.
	/// </summary>
	public enum Mode
	{
		None,
		ChangePlayer
	}

	/// <summary>
	/// Which view is active. It mirrors ClientSettingData.bMultiPlayerChange, where true means Box.
	/// </summary>
	public enum Display
	{
		Param,
		Box
	}

	/// <summary>
	/// Only some of these values get a label in InitSortSettings, and only those are passed to the
	/// views.
	/// </summary>
	public enum SortType
	{
		None,
		Favorite,
		GetTime,
		Level,
		Cost,
		Rarity,
		Job,
		HP,
		Attack,
		Speed,
		Power,
		Enlighten,
		Passive1,
		Passive2,
		Passive3,
		PassiveEnlighten
	}

	/// <summary>部隊リストに戻るメソッド.</summary>
	public string methodCanceled;

	/// <summary>ダイアログのモード.</summary>
	public PlayerSelectMain.Mode mode { get; private set; }
	/// <summary>ダイアログの並び方.</summary>
	public PlayerSelectMain.Display display { get; private set; }

	/// <summary>
	/// Returns the active view's list box; any value other than Box falls back to the parameter
	/// view.
	/// </summary>
	public KTUIListBox listUI
	{
		get
		{
			switch (display)
			{
				case Display.Box:
					return objBoxMode.listUI;
				default:
					return objParamsMode.listUI;
			}
		}
		private set { }
	}

	/// <summary>
	/// Receives the cancel, select and over-limit messages through SendMessage.
	/// CoutionWindowNumOver also expects it to carry a SetupCorpsFormationMain.
	/// </summary>
	public GameObject objectReciever;

	// モードが"ChangePlayer"の場合、セットされる情報
	private PlayerData			modeParam_Player;
	private PlayerData[]		modeParam_PlayerList;
	/// <summary>
	/// Budget that a candidate's cost is checked against. It already includes the replaced unit's
	/// cost.
	/// </summary>
	private int					modeParam_CostRemain;
	/// <summary>
	/// Cost total that RefreshParams shows.
	/// </summary>
	private int					modeParam_CostNum;
	/// <summary>
	/// Units in the squad being edited, used for the same-unit and same-name checks.
	/// </summary>
	private BattlePlayerData[]	modeParam_NowPlayerList;
	/// <summary>自部隊に配置されてるすべてのユニット（被り禁止のため）</summary>
	private BattlePlayerData[]	modeParam_NowPlayerListAll;

	public GameObject objNumTitle;
	public GameObject objNumParam;
	public GameObject objMaxParam;
	public GameObject objCostNumParam;
	public GameObject objCostMaxParam;
	// 現在の選択キャラの情報
	public GameObject objTargetPalyer;
	public GameObject prefabFrame;
	public GameObject posFrame;
	// プレイヤーステータスの情報
	PlayerStatusList	playerStatus = null;

	/// <summary>
	/// The two views. Most calls go only to the one named by display, but InitSortSettings,
	/// SetOnlySelectID and OnDestroy always reach both.
	/// </summary>
	public PlayerSelectParamMode		objParamsMode = null;
	public PlayerSelectBoxMode			objBoxMode = null;

	// 現在の選択キャラの情報
	public GameObject		objName;
	public GameObject		objTargetPlayer_HP;
	public GameObject		objTargetPlayer_HPMax;
	public GameObject		objTargetPlayer_Attack;
	public GameObject		objTargetPlayer_Speed;

	// ボタン類
	public GameObject		objSort;
	public GameObject		objCompat;
	public GameObject		objCancel;

	// アイテム情報
	public KTUIDetectOutputTap		objInfoWindow;

	// 表示モード
	public GameObject				objModeChange;
	/// <summary>
	/// Becomes true once the user presses ModeChange.
	/// </summary>
	public bool						bFirstSwitch = false;

	/// <summary>
	/// Mode stays None until SetMode_ChangePlayer is called, so before that every unit passes the
	/// checks.
	/// </summary>
	public PlayerSelectMain() :
		base()
	{
		this.mode = Mode.None;
	}

	// 自身をスクリプト解析用の登録を行います.
	private void _AddSelfToCOMPONENTS()
	{
		// Registers this window so script commands can find it. OnDestroy removes it again.
		ScriptData.Tag_Command.COMPONENTS.Add( this );
	}

	// 自身のスクリプト解析用の登録を解除します.
	private void _RemoveSelfFromCOMPONENTS()
	{
		ScriptData.Tag_Command.COMPONENTS.Remove( this );
	}

	/**
	 * 初期化時処理.
	 */
	protected override void OnAwake()
	{
		base.OnAwake();

		// スクリプト解析用の登録を行う
		this._AddSelfToCOMPONENTS();

		// Both views receive their sort labels before either is shown.
		InitSortSettings();

		// After the tutorial, the view follows the saved setting. During the tutorial it is forced
		// to Param, and the toggle, sort and cancel buttons are disabled.
		if( ProgressManager.IsTutorialFinished() )
		{
			display = ClientSettingData.Instance.bMultiPlayerChange
						? Display.Box
						: Display.Param;
		}
		else
		{
			// Clears the flag so ToggleDisplayMode below picks Param. The flag is not saved here.
			ClientSettingData.Instance.bMultiPlayerChange = false;
			display = Display.Param;

			objModeChange.GetComponent<KTUIButton>().SetButtonDisableOnly();
			this.DisableTutorialParts();
		}

		// Called without an argument, it only applies the current flag: it activates one view and
		// deactivates the other.
		ToggleDisplayMode();
	}

	public void	OnDestroy()
	{
		// Both views are finished, whichever one was active.
		objBoxMode.Finish();
		objParamsMode.Finish();

		// スクリプト解析用の登録解除を行う.
		this._RemoveSelfFromCOMPONENTS();

		base.OnDestroy();
	}

	protected override void OnStart()
	{
		base.OnStart();

		RefreshTargetPlayerParam();

		// The compat button appears only in expedition formation while no expedition is underway.
		if( GameWorkData.Instance.isExpeditionFormation
		&&	objCompat					!= null
		&&	!GameWorkData.Instance.expedition.onExpedition() )
		{
			objCompat.SetActive( true );
		}
	}

	/**
	 * ボタン処理.
	 */
	public void OnPushButton( string name )
	{
		// Buttons are matched by GameObject name. Because && binds tighter than ||, each button's
		// null check guards only its own comparison.
		if( objSort	!= null	&&	name == objSort.name
		||	objCompat	!= null	&&	name == objCompat.name )
		{
			switch( display )
			{
				case Display.Param:
					objParamsMode.SendMessage( "OnPushButton", name );
					break;
				
				case Display.Box:
					objBoxMode.SendMessage( "OnPushButton", name );
					break;
			}
		}
		else if( name == "Cancel" || name == "Back" )
		{
			// The cancel message is optional, but Exit runs even when there is no receiver or
			// method name.
			if( objectReciever != null	&&	methodCanceled != null )
			{
				objectReciever.SendMessage( methodCanceled, SendMessageOptions.DontRequireReceiver );
			}
			Exit();
		}
		else if( name == "RightButton" || name == "LeftButton" )
		{
			// ユニットのステータス変更
			switch( display )
			{
				case Display.Param:
					objParamsMode.SendMessage( "OnPushButton", name );
					break;
				
				case Display.Box:
					objBoxMode.SendMessage( "OnPushButton", name );
					break;
			}
		}
		else if( name == "posPlayerFrame" )
		{
			// Opens the detail view only when none is open; OnPlayerStatusExit clears
			// playerStatus.
			if( playerStatus == null )
			{
				// 詳細情報
				OnDetail( modeParam_Player, null, true );
			}
		}
		else if( name == "ModeChange" )
		{
			// Flips and saves the setting, then swaps the visible view.
			ToggleDisplayMode(true);
			bFirstSwitch = true;
		}
	}

	public void OnPushButtonLongOthers( string name )
	{
		// Long presses do something only in ChangePlayer mode, and only on the target frame.
		switch( mode )
		{
			case Mode.ChangePlayer:
				if( name == "posPlayerFrame" && playerStatus == null )
				{
					// 詳細情報
					OnDetail( modeParam_Player, null, true );
				}
				break;
			default:
				break;
		}
	}

	public void		InitSortSettings()
	{
		// Passive1, Passive3, PassiveEnlighten and None are not in this table, so the views are
		// given only these twelve sort labels.
		var	sortActiveParam = new Dictionary<PlayerSelectMain.SortType, string>()
		{
			{ PlayerSelectMain.SortType.Favorite,	"保護".Localize() },
			{ PlayerSelectMain.SortType.GetTime,	"入手順".Localize() },
			{ PlayerSelectMain.SortType.Level,		"Lv".Localize() },
			{ PlayerSelectMain.SortType.Cost,		"Cost".Localize() },
			{ PlayerSelectMain.SortType.Rarity,		"レアリティ".Localize() },
			{ PlayerSelectMain.SortType.Job,		"職業".Localize() },
			{ PlayerSelectMain.SortType.HP,			"生命力".Localize() },
			{ PlayerSelectMain.SortType.Attack,		"攻撃力".Localize() },
			{ PlayerSelectMain.SortType.Speed,		"敏捷性".Localize() },
			{ PlayerSelectMain.SortType.Power,		"所属".Localize() },
			{ PlayerSelectMain.SortType.Enlighten,	"開眼率".Localize() },
			{ PlayerSelectMain.SortType.Passive2,	"第2特性".Localize() },
		};

		objParamsMode.InitSortInfo( sortActiveParam );
		objBoxMode.InitSortInfo( sortActiveParam );		
	}

	/// <summary>
	/// Only activates the current view; unlike ToggleDisplayMode, it does not hide the other one.
	/// </summary>
	public void		ActivateDisplay()
	{
		switch( display )
		{
			case Display.Param:
				objParamsMode.gameObject.SetActive( true );
				break;
			
			case Display.Box:
				objBoxMode.gameObject.SetActive( true );
				break;
		}
	}

	/// <summary>キャラ切り替え</summary>
	public void SetMode_ChangePlayer( PlayerData player, int nCostRemain, int nCostNum, BattlePlayerData[] battlePlayerData, BattlePlayerData[] battlePlayerDataAll )
	{
		this.mode					= Mode.ChangePlayer;
		this.modeParam_Player		= player;
		this.modeParam_CostRemain	= nCostRemain;
		this.modeParam_CostNum		= nCostNum;

		// A null player means an empty slot is being filled, so the budget stays as passed.
		// Example: 5 remaining plus a replaced cost of 8 gives 13, so a candidate costing 13
		// passes the cost check.
		if( player != null )
		{
			// プレイヤー変更するので他の人のコストがキープされてるのをサポートしておく
			this.modeParam_CostRemain	+= player.nCost;
		}

		this.modeParam_NowPlayerList	= battlePlayerData;
		this.modeParam_NowPlayerListAll	= battlePlayerDataAll;
	}

	private void ToggleDisplayMode(bool bChange = false)
	{
		if( bChange )
		{
			// The new choice is saved right away, so the next dialog opens in the same view.
			ClientSettingData.Instance.bMultiPlayerChange = !ClientSettingData.Instance.bMultiPlayerChange;

			ClientSettingData.Instance.Save();
		}

		if( ClientSettingData.Instance.bMultiPlayerChange )
		{
			objBoxMode.gameObject.SetActive( true );
			display	= Display.Box;

			objParamsMode.gameObject.SetActive( false );
		}
		else
		{
			objParamsMode.gameObject.SetActive( true );
			display	= Display.Param;

			objBoxMode.gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// Does something only in ChangePlayer mode. nItemNum is compared with the unit limit only to
	/// choose the color of the count.
	/// </summary>
	public void RefreshParams( Int32 nItemNum )
	{
		switch( mode )
		{
			case Mode.ChangePlayer:
				this.objCostNumParam.ChangeText( this.modeParam_CostNum.ToString() );
				objCostNumParam.GetComponent<KTUILimitedNumber>().nNow = this.modeParam_CostNum;
				objCostNumParam.GetComponent<KTUILimitedNumber>().nMax = GameData.Instance.selfData.nMaxCost;

				objCostMaxParam.ChangeText( GameData.Instance.selfData.nMaxCost.ToString() );
				// The maximum cost is drawn in the bonus color when any of cost expansions 0 to 3
				// is active.
				if( GameData.Instance.selfData.IsCostExpand(0)
				||	GameData.Instance.selfData.IsCostExpand(1)
				||	GameData.Instance.selfData.IsCostExpand(2)
				||	GameData.Instance.selfData.IsCostExpand(3) )
				{
					objCostMaxParam.SetObjectColor( GameColor.PlusValue );
				}

				// In normal formations, shows owned units over the unit limit. The count turns
				// MinusValue when nItemNum is above the limit.
				if( !GameWorkData.Instance.isForceEventFormation )
				{
					objNumParam.ChangeText( GameData.Instance.playerData.GetHavePlayerNum().ToString() );
					objMaxParam.ChangeText( GameData.Instance.selfData.nPlayerLimit.ToString() );
					if( nItemNum > GameData.Instance.selfData.nPlayerLimit )
					{
						objNumParam.SetObjectColor( GameColor.MinusValue );
					}
					else
					{
						objNumParam.SetObjectColor( GameColor.NormalText );
					}
				}
				else
				{
					// In a forced event, shows entered units over entered plus dead units,
					// skipping null entries. Example: 3 Entered and 2 Dead show 3 over 5.
					Int32	enterPlayer	= Array.FindAll(
											GameData.Instance.playerData,
											x => x != null && x.eForceState == PlayerData.ForceEventState.Entered
										 ).Length;
					Int32	alivePlayer	= Array.FindAll(
											GameData.Instance.playerData,
											x => x != null
											&&	(
													x.eForceState == PlayerData.ForceEventState.Entered
												||	x.eForceState == PlayerData.ForceEventState.Dead
												)
										).Length;
					objNumParam.ChangeText( enterPlayer.ToString() );
					objMaxParam.ChangeText( alivePlayer.ToString() );
				}
				break;
		}
	}

	// 選択できるかをチェック
	public bool		CheckIsEnabled( PlayerData player, out string text )
	{
		// The checks run in order and the first failure sets text. A null player, the empty row,
		// and any mode other than ChangePlayer return true with text left null.
		text = null;

		switch( this.mode )
		{
			case Mode.ChangePlayer:
				if( player != null )
				{
					// The exact unit is already in this squad.
					if( BattlePlayerDataExtension.isSet( modeParam_NowPlayerList, player ) )
					{
						text = "配置中".Localize();
						return false;
					}
					// 同じキャラの重複禁止

					if( BattlePlayerDataExtension.isSameSet( modeParam_NowPlayerList, player ) )
					{
						// A same-name match is allowed only when the unit being replaced has the
						// same same_id as the candidate. When filling an empty slot, any same-name
						// match blocks the pick.
						if( (modeParam_Player != null && modeParam_Player.same_id != player.same_id) || modeParam_Player == null )
						{
							text = "同名配置中".Localize();
							return false;
						}
					}

					// Event and assault formations also look at the other squads. A unit is
					// blocked if it is placed elsewhere, or if its id is set elsewhere but not in
					// this squad.
					if( GameWorkData.Instance.isEventFormation || GameWorkData.Instance.isAssaultFormation )
					{
						if( modeParam_NowPlayerListAll != null )
						{
							if( BattlePlayerDataExtension.isSet( modeParam_NowPlayerListAll, player )
							||	( BattlePlayerDataExtension.isIDSet( modeParam_NowPlayerListAll, player )
								&&	!BattlePlayerDataExtension.isIDSet( modeParam_NowPlayerList, player ) ) )		// 自分のデッキ内に同じ奴がいたらキャラは禁止
							{
								text = "別部隊配置中".Localize();
								return false;
							}
						}
					}

					// Compared against the budget that already includes the replaced unit's cost.
					if( modeParam_CostRemain < player.nCost )
					{
						text = "コスト不足".Localize();
						return false;
					}
					if( GameWorkData.Instance.isForceEventFormation && player.eForceState == PlayerData.ForceEventState.Dead )
					{
						text = "撤退中".Localize();
						return false;
					}
					// アサルト中
					if( GameWorkData.Instance.isAssaultFormation && player.nAssaultState > 0 )
					{
						text = "撤退中".Localize();
						return false;
					}
					// 強制イベント
					if( GameWorkData.Instance.isForceEventFormation
					&&	GameData.Instance.forceEventData != null
					&&	GameData.Instance.forceEventData.selectedDungeon != null )
					{
						// Units marked Ahead or OtherRoute for the selected dungeon are refused;
						// any other state falls through.
						switch( player.GetForceEventDungeonState( GameData.Instance.forceEventData.selectedDungeon ))
						{
							case PlayerData.ForceDungeonEntry.Ahead:
								text = "先行中".Localize();
								return false;

							case PlayerData.ForceDungeonEntry.OtherRoute:
								text = "別ルート".Localize();
								return false;
						}
					}
					// While an expedition is running, outside expedition formation, units on the
					// expedition are refused.
					if( GameWorkData.Instance.expedition != null
					&&	GameWorkData.Instance.expedition.onExpedition()
					&&	!GameWorkData.Instance.isExpeditionFormation
					&&	GameWorkData.Instance.expedition.isExpeditionPlayer( player ) )
					{
						text = "遠征中".Localize();
						return false;
					}
				}
				break;
		}
		return true;
	}

	/// <summary>
	/// Decides whether a unit appears in the list at all, whereas CheckIsEnabled refuses a listed
	/// unit with a reason. In ChangePlayer mode the player must not be null, since its fields are
	/// read straight away.
	/// </summary>
	public bool		CheckIsItemAdd( PlayerData player )
	{
		switch( this.mode )
		{
			case Mode.ChangePlayer:
				// 天の女神は出せない
				if( player.isEnablePassive(0, 0)
				&&	player.passive[0].flag > 0 )
				{
					return false;
				}
				// 結月ゆかりは出せない
				if( player.nPower == 47 )
				{
					return false;
				}
				// 強制イベント中は「生存」か「撤退中」以外出せない
				if( GameWorkData.Instance.isForceEventFormation
				&&	player.eForceState != PlayerData.ForceEventState.Entered
				&&	player.eForceState != PlayerData.ForceEventState.Dead )
				{
					return false;
				}
				break;
		}
		return true;
	}

	/// <summary>
	/// True only when an occupied slot is being replaced rather than an empty one filled.
	/// </summary>
	public bool	CheckHasParamPlayer()
	{
		if( this.mode == Mode.ChangePlayer && this.modeParam_Player != null )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Does nothing while a script runs or while a status list is already open. In single mode the
	/// status list gets an empty array, so there is nothing to swipe through; otherwise it gets
	/// sortedItemList.
	/// </summary>
	public void OnDetail( PlayerData player, PlayerData[] sortedItemList, bool bIsSingle = false )
	{
		if( ScriptController.Instance.IsRunScript() )
		{
			// シナリオ中は開かない
			return;
		}

		// プレイヤー情報(リストから呼ぶ場合は全キャラ)
		bool isEnableProtect = this.isEnableProtect( player );

		if( playerStatus == null )
		{
			const Int32	POS_ID = 1;
			if( bIsSingle )
			{
				playerStatus = KTUIRoot.PlayerStatusList( new PlayerData[0], player, false, !isEnableProtect, POS_ID, this.gameObject );
			}
			else
			{
				playerStatus = KTUIRoot.PlayerStatusList( sortedItemList, player, false, !isEnableProtect, POS_ID, this.gameObject );
			}
		}
	}

	/// <summary>
	/// Both views get the same restriction, so switching views keeps it.
	/// </summary>
	public void	SetOnlySelectID( Int32 nPlayerID )
	{
		this.objParamsMode.SetOnlySelectID( nPlayerID );
		this.objBoxMode.SetOnlySelectID( nPlayerID );
	}

	/// <summary>
	/// Disables sort and cancel, then clears the tap-outside receiver. KTUIDetectOutputTap hands
	/// that receiver to its button when it wakes.
	/// </summary>
	public void	DisableTutorialParts()
	{
		if( this.objSort != null )
		{
			this.objSort.GetComponent<KTUIButton>().SetButtonDisableOnly();
		}
		if( this.objCancel != null )
		{
			this.objCancel.GetComponent<KTUIButton>().SetButtonDisableOnly();
		}

		// 情報画面を閉じられないように
		this.objInfoWindow.messageReciever = null;
	}

	// そのユニットが強化とか合成とかに選択出来る状態であるかのチェック
	protected bool isEnableProtect( PlayerData player )
	{
		// Returns true for every unit, so OnDetail always passes false for the negated flag.
		return true;
	}

	/// <summary>
	/// Forwarded only to the active view.
	/// </summary>
	protected void	OnPlayerProtectSet()
	{
		switch( this.display )
		{
			case Display.Param:
				objParamsMode.OnPlayerProtectSet();
				break;
			
			case Display.Box:
				objBoxMode.OnPlayerProtectSet();
				break;
		}
	}

	/// <summary>
	/// Wraps the replaced unit in a BattlePlayerData to read derived stats such as max HP, attack
	/// and battle speed. Each call instantiates a new frame at posFrame.
	/// </summary>
	public void RefreshTargetPlayerParam()
	{
		if( objTargetPalyer != null && modeParam_Player != null )
		{
			BattlePlayerData playerData = new BattlePlayerData( modeParam_Player, new PlayerPosID(), false, false, BattleActorData.ActorType.Normal );

			if( playerData != null )
			{
				objTargetPalyer.SetActive( true );

				GameObject frame = GameObject.Instantiate( prefabFrame ) as GameObject;
				frame.CloneTransform( posFrame );

				PlayerFrameSN sn = frame.GetComponent<PlayerFrameSN>();
				sn.SetBaseParts( true );

				sn.playerData = modeParam_Player;
				sn.UpdateItem();

				var button = frame.GetComponent<KTUIButton>();
				// Taps on the frame are sent to this object's handlers.
				button.messageReciever = gameObject;
				// While a script runs, the frame does not flash when pressed.
				if( ScriptController.Instance.IsRunScript() )
				{
					button.isFlashOnPush = false;
				}

				// FindFromNameInChildWithCache stores each found child in its ref field, so later
				// refreshes reuse it.
				objTargetPalyer.FindFromNameInChildWithCache( "Name",				ref objName,					int.MaxValue ).ChangeText( modeParam_Player.name );
				objTargetPalyer.FindFromNameInChildWithCache( "Param_Hp",			ref objTargetPlayer_HP,			int.MaxValue ).ChangeText( playerData.GetMaxHP().ToString() );
				objTargetPalyer.FindFromNameInChildWithCache( "Param_HpMax",		ref objTargetPlayer_HPMax,		int.MaxValue ).ChangeText( playerData.GetMaxHP().ToString() );
				objTargetPalyer.FindFromNameInChildWithCache( "Param_Attack",		ref objTargetPlayer_Attack,		int.MaxValue ).ChangeText( playerData.GetAttack( false ).ToString() );
				objTargetPalyer.FindFromNameInChildWithCache( "Param_Speed",		ref objTargetPlayer_Speed,		int.MaxValue ).ChangeText( playerData.GetBattleSpeed().ToString() );
			}
		}
	}

	/**
		変更するプレイヤーが選択された時呼ばれる
	*/
	public void OnSelectPlayer( SelectDlgBase<PlayerFrameN, PlayerData>.Result result )
	{
		// Relays the chosen unit unchanged to the receiver that opened this dialog.
		objectReciever.SendMessage( "OnSelectPlayer", result, SendMessageOptions.DontRequireReceiver );
	}

	/**
		プレイヤー選択キャンセル
	*/
	public void OnCancelSelectPlayer()
	{
	}

	/**
		数制限を超えていますの理由に戻り先を設定するためのコールバック
	*/
	public void CoutionWindowNumOver()
	{
		// Before exiting, the open status window's receiver is switched to the parent so its later
		// messages still reach a live object. The parent is flagged with bOpenChangePlayer.
		if( objectReciever != null )
		{
			if( playerStatus != null )
			{
				playerStatus.messageReciever = objectReciever;
			}

			SetupCorpsFormationMain parent = objectReciever.GetComponent<SetupCorpsFormationMain>();

			parent.bOpenChangePlayer = true;

			objectReciever.SendMessage( "CoutionWindowNumOver", SendMessageOptions.DontRequireReceiver );
			Exit();
		}
	}

	public void		OnPlayerChangeEquip()
	{
		// Equipment changes the derived stats, so the target frame and the active view's rows are
		// both refreshed.
		RefreshTargetPlayerParam();

		switch( this.display )
		{
			case Display.Param:
				objParamsMode.UpdateListItem( null );
				break;
			
			case Display.Box:
				objBoxMode.UpdateListItem( null );
				break;
		}
	}

	public void OnPlayerStatusExit()
	{
		// Clearing this lets OnDetail open a new status list.
		playerStatus = null;
	}

	protected void OnPlayerStatusSwipe( bool isRight )
	{
		// Forwards the swipe and the open status window to the active view.
		if( playerStatus != null	)
		{
			switch( this.display )
			{
				case Display.Param:
					objParamsMode.OnPlayerStatusSwipe( isRight, playerStatus );
					break;
				
				case Display.Box:
					objBoxMode.OnPlayerStatusSwipe( isRight, playerStatus );
					break;
			}
		}
	}
}
//---------------------------
//ダイアログ外をタッチをしたらメッセージを送ったりするパーツ
//------------------------------------
public class KTUIDetectOutputTap : MonoBehaviour
{
	/// <summary>
	/// Name given to the child made in Awake. The default matches a name that
	/// PlayerSelectMain.OnPushButton treats as cancel.
	/// </summary>
	public string		buttonName = "Back";
	public GameObject	messageReciever = null;

	// フェード処理
	public Boolean		isFade = true;
	public Boolean		isBokashi = true;
	public Boolean		isBokashiVitaReverse = false;
	public float		fadeAlpha5;

	/// <summary>
	/// Builds a child at z 0.1 with a collider and a button, adds an optional fade, then destroys
	/// this component. Field changes after Awake therefore have no effect.
	/// </summary>
	void	Awake()
	{
		GameObject button = gameObject.CreateChildObject( buttonName );
		button.transform.localPosition = new Vector3( 0, 0, 0.1f );
		MouseCollider mc = button.AddComponent<MouseCollider>();
		mc.hitPlane = MouseCollider.HitPlane.DisablePlane;
		KTUISimpleButton	ktbtn	= button.AddComponent<KTUISimpleButton>();
		ktbtn.messageReciever = messageReciever;
		if( isFade == true ){
			KTUIDetectOutputTap_Fade	ktbtnfade	= button.AddComponent<KTUIDetectOutputTap_Fade>();
			// fadeAlpha5 and isBokashi are copied only when isFade is set.
			ktbtnfade.fadeAlpha		= fadeAlpha5;
			ktbtnfade.isBokashi		= isBokashi;
		}
		Destroy( this );
	}
}

/// <summary>
/// A list row for one unit. Its face and frame parts are built on first visibility, hidden when
/// invisible and destroyed in ClearItemData.
/// </summary>
public class PlayerFrameN : SelectDlgItemBase<PlayerData>
{
	public GameObject	objName;
	public GameObject	objHP;
	public GameObject	objAttack;
	public GameObject	objSpeed;
	public GameObject	prefabPartsFace;
	public GameObject	prefabPartsFramePut;
	protected GameObject	objPartsFace;
	protected	GameObject	objPartsFramePut;

	/// <summary>
	/// Bonus values passed to the frame parts, reset to 0 by ClearItemData.
	/// </summary>
	private	Int32		nHPAddParam;
	private	Int32		nAttackAddParam;
	private	Int32		nSpeedAddParam;

	/// <summary>
	/// Typed access to the base itemData.
	/// </summary>
	public PlayerData	playerData
	{
		get
		{
			return (PlayerData)itemData;
		}
		set
		{
			itemData = value;
		}
	}

	public GameObject	objPlayerFace;
	public GameObject	objFrameParts;
	public GameObject	objFrame;

	private Color colorHp = GameColor.NormalText;
	private Color colorAttack = GameColor.NormalText;
	private Color colorSpeed = GameColor.NormalText;

	/// <summary>
	/// Text for the empty row. Awake sets it to the localized remove label, and a non-empty
	/// emptyString replaces it.
	/// </summary>
	public String nameEmpty = String.Empty;

	public enum E_CHANGE_COLOR_PARAM
	{
		eHP,
		eAttack,
		eSpeed
	}

	/// <summary>
	/// The row starts with no unit.
	/// </summary>
	private void Awake()
	{
		AwakeBase();

		playerData = null;

		this.nameEmpty = "(はずす)".Localize();
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	protected override void OnChangeItemData()
	{
		// With a unit, the name label is hidden and any parts already built are refreshed. Parts
		// not yet built are created in OnBecameVisibleRenderCheckItem.
		if( playerData != null )
		{
			objName.SetActive( false );

			if( objPartsFace != null )
			{
				PlayerFrameSN sn = objPartsFace.GetComponent<PlayerFrameSN>();

				sn.UpdateItem();

				// オプション調整時に変更できるように
				if( objPartsFace.FindFromNameInChild( "Face", Int32.MaxValue ) != null )
				{
					// The Face child is renamed with the unit id.
					objPartsFace.FindFromNameInChild( "Face", Int32.MaxValue ).name = "Sel_Face_GeneralPlayer_ID_" + playerData.id;
				}
			}
			if( objPartsFramePut != null )
			{
				PlayerFrameN_FrameParts sn = objPartsFramePut.GetComponent<PlayerFrameN_FrameParts>();

				sn.ChangeAddParam( nHPAddParam, nAttackAddParam, nSpeedAddParam );
				sn.ChangeParamColor( E_CHANGE_COLOR_PARAM.eHP, colorHp );
				sn.ChangeParamColor( E_CHANGE_COLOR_PARAM.eAttack, colorAttack );
				sn.ChangeParamColor( E_CHANGE_COLOR_PARAM.eSpeed, colorSpeed );
				sn.UpdateDisplay();
			}
		}
		else
		{
			// A non-empty emptyString from the base overrides the default label.
			if( emptyString != null && emptyString != String.Empty )
			{
				nameEmpty = emptyString;
			}

			objName.SetActive( true );

			GameObjectExtension.ChangeText( objName, nameEmpty );
		}
	}

	/// <summary>
	/// Only stores the color. It is applied on the next OnChangeItemData or
	/// FramePartsUpdateDisplay.
	/// </summary>
	public void ChangeParamColor( E_CHANGE_COLOR_PARAM param, Color color )
	{
		switch( param )
		{
		case E_CHANGE_COLOR_PARAM.eHP:
			colorHp = color;
			break;
		case E_CHANGE_COLOR_PARAM.eAttack:
			colorAttack = color;
			break;
		case E_CHANGE_COLOR_PARAM.eSpeed:
			colorSpeed = color;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Only stores the bonuses, which are applied the same way as the colors.
	/// </summary>
	public void ChangeAddParam( Int32 nAddHp, Int32 nAddAttack, Int32 nAddSpeed )
	{
		nHPAddParam = nAddHp;
		nAttackAddParam = nAddAttack;
		nSpeedAddParam = nAddSpeed;
	}

	/// <summary>
	/// Hides the parts but keeps them, so becoming visible again only reactivates them.
	/// </summary>
	private void OnBecameInvisibleRenderCheckItem()
	{
		if( playerData == null )
		{
			return;
		}

		if( objPartsFace != null )
		{
			objPartsFace.SetActive( false );
		}
		if( objPartsFramePut != null )
		{
			objPartsFramePut.SetActive( false );
		}
	}

	private void OnBecameVisibleRenderCheckItem()
	{
		if( playerData == null )
		{
			return;
		}

		// On first visibility the face part is created under the PlayerFace child and bound to the
		// unit.
		if( objPartsFace == null )
		{
			GameObject parentFace = gameObject.FindFromNameInChildWithCache( "PlayerFace", ref objPlayerFace, Int32.MaxValue );
			objPartsFace = GameObject.Instantiate( prefabPartsFace ) as GameObject;
			objPartsFace.CloneTransform( parentFace );
			PlayerFrameSN sn = objPartsFace.GetComponent<PlayerFrameSN>();
			sn.playerData = playerData;

			sn.SetBaseAddCostParts( true );

			sn.UpdateItem();

			// オプション調整時に変更できるように
			if( sn.objFace != null )
			{
				sn.objFace.name = "Sel_Face_GeneralPlayer_ID_" + playerData.id;
			}
		}
		else
		{
			objPartsFace.SetActive( true );
		}

		// The frame part is created under FrameParts and filled with the stored bonuses and
		// colors.
		if( objPartsFramePut == null )
		{
			GameObject parentFrame = gameObject.FindFromNameInChildWithCache( "FrameParts", ref objFrameParts, Int32.MaxValue );
			objPartsFramePut = GameObject.Instantiate( prefabPartsFramePut ) as GameObject;
			objPartsFramePut.CloneTransform( parentFrame );
			FramePartsUpdateDisplay();
		}
		else
		{
			objPartsFramePut.SetActive( true );
		}
	}

	/// <summary>
	/// Pushes the stored unit, bonuses and colors into the frame part; does nothing if the part
	/// hasn't been built.
	/// </summary>
	public void FramePartsUpdateDisplay()
	{
		if( objPartsFramePut != null )
		{
			PlayerFrameN_FrameParts sn = objPartsFramePut.GetComponent<PlayerFrameN_FrameParts>();

			sn.playerData = playerData;
			sn.ChangeAddParam( nHPAddParam, nAttackAddParam, nSpeedAddParam );
			sn.ChangeParamColor( E_CHANGE_COLOR_PARAM.eHP, colorHp );
			sn.ChangeParamColor( E_CHANGE_COLOR_PARAM.eAttack, colorAttack );
			sn.ChangeParamColor( E_CHANGE_COLOR_PARAM.eSpeed, colorSpeed );
			sn.UpdateDisplay();
		}
	}

	/// <summary>
	/// Destroys both parts and restores default bonuses and colors, so a reused row starts over.
	/// </summary>
	public void ClearItemData()
	{
		if( playerData != null )
		{
			playerData = null;
		}

		if( objPartsFace != null )
		{
			GameObject.Destroy( objPartsFace );
			objPartsFace = null;
		}

		if( objPartsFramePut != null )
		{
			GameObject.Destroy( objPartsFramePut );
			objPartsFramePut = null;
		}

		nHPAddParam = 0;
		nAttackAddParam = 0;
		nSpeedAddParam = 0;
		colorHp = GameColor.NormalText;
		colorAttack = GameColor.NormalText;
		colorSpeed = GameColor.NormalText;
	}

}
