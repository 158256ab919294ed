/*
 * Shows one formation as a nine-slot grid of player frames plus up to three sub-member job icons,
 * and routes taps and drags on it. formationData and supportPlayerData must be set before OnStart.
 * OnStart places each member in the frame chosen by its posID, marks expedition and forced-event
 * states, flags event-bonus members, places the support player and hides empty slots. Drag
 * messages from the movers added to each frame go on to mainScript under objPlayerParent's name.
 * Taps open a status list or the sub-player window, and objSubPlayerWindowUI with bOpenSubPlayer
 * keeps that window single and lets it be reopened.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroupWindow : ExMonoBehaviour
{
	/// <summary>
	/// 自身のメッセージを送るオブジェクト
	/// </summary>
	public GameObject messageReciever;

	/// <summary>
	/// Frame index of the support player, or PlayerPosID.InvalidPos as an int when there is none.
	/// ShowPlayerStatus uses it to locate the support entry.
	/// </summary>
	private int nSupportPlayerPos;
	public GameObject[] aObjectPlayer;			//!< 更新で内部参照する.
	public GameObject[] aObjectSubPlayer;
	public GameObject objectButtonSubPlayer;
	public GameObject objectSubPlayerWindow;
	/// <summary>
	/// The currently open sub-player window. While this is non-null, no second window is created.
	/// </summary>
	private GameObject objSubPlayerWindowUI;
	public GameObject[] aObjectSubPlayerDisable;
	/// <summary>
	/// When false, OnStart hides the Group and GroupIndex_Param labels instead of showing the
	/// formation number.
	/// </summary>
	public bool bShowIndex = true;

	/// <summary>
	/// 編成情報.
	/// </summary>
	public FormationData formationData { get; set; }

	/// <summary>
	/// 所属軍勢情報.
	/// </summary>
	public PlayerData supportPlayerData { get; set; }

	public BattleGroupSelect mainScript;
	public GameObject objPlayerParent;
	/// <summary>
	/// Set by SubPlayerWindow.CoutionWindowNumOver. ClearWindowNumOver reopens the window and then
	/// clears this flag.
	/// </summary>
	public bool bOpenSubPlayer;

	/// <summary>
	/// ロックオブジェクト
	/// </summary>
	public GameObject objLocked;

	/// <summary>
	/// シーン遷移中であるかどうか
	/// </summary>
	public bool bSceneTransit;

	/// <summary>
	/// イベントボーナス対応武将データのリスト
	/// </summary>
	RankingBonusPlayerData[] bonusPlayerDataList;

	protected override void OnStart()
	{
		base.OnStart();

		// 編成番号の表示.
		int nFormationIndex = formationData.nFormationIndex - GameData.Instance.FormationStartIndex;
		// The number shown is 1-based and relative to FormationStartIndex. For example, index 12
		// with a start of 10 shows "3/" followed by the usable count.
		if ( bShowIndex )
		{
			gameObject.ChangeText( "GroupIndex_Param", string.Format( "{0}/{1}", nFormationIndex + 1, GameData.Instance.FormationUsableCount ) );
		}
		else
		{
			gameObject.FindFromNameInChild( "Group" ).SetActive( false );
			gameObject.FindFromNameInChild( "GroupIndex_Param" ).SetActive( false );
		}

		// 武将を配置.
		PlayerFrameSN[] scriptPlayerFrame = new PlayerFrameSN[9];
		// Frames are named PlayerFrameSN0 to PlayerFrameSN8. Each gets a long-touch drag mover
		// that reports to this object, which is why the OnDrag* handlers below exist.
		for ( int j = 0; j < 9; ++j )
		{
			gameObject.FindFromNameInChildWithCache( "PlayerFrameSN" + j, ref aObjectPlayer[j] );
			scriptPlayerFrame[j] = aObjectPlayer[j].GetComponent<PlayerFrameSN>();

			KTUIDragMove kt = aObjectPlayer[j].AddComponent<KTUIDragMove>();
			kt.mouseProcessType = MouseProcessType.LongTouch;
			kt.isCreateCollider = false;
			kt.messageReciever = gameObject;
			kt.isFlashOnPush = false;
			kt.isButton = false;
		}
		// True only while an expedition runs and this screen is not the expedition formation
		// itself.
		bool isExpedition = ( GameWorkData.Instance.expedition != null &&
							  GameWorkData.Instance.expedition.onExpedition() &&
							 !GameWorkData.Instance.isExpeditionFormation );

		BattleGroupSelect selector = messageReciever.GetComponent<BattleGroupSelect>();
		// The same bonus list is later handed to the sub-player window in CreateSubPlayerWindowUI.
		this.bonusPlayerDataList = selector.rankingBonusPlayerList;

		// There are seven formation entries. Each occupied entry's posID selects one of the nine
		// frames, so a posID must lie in 0 to 8.
		for ( int i = 0; i < 7; ++i )
		{
			if ( formationData.formation[i] != null && formationData.formation[i].player != null )
			{
				int nPos = (int)formationData.formation[i].posID;
				PlayerData data = formationData.formation[i].player;
				scriptPlayerFrame[nPos].SetBattleStartItemParts( true );
				scriptPlayerFrame[nPos].playerData = data;

				scriptPlayerFrame[nPos].ChangeNormalFrame();

				if ( isExpedition && GameWorkData.Instance.expedition.isExpeditionPlayer( data ) )
				{
					scriptPlayerFrame[nPos].DisableIgnoreButton( "遠征中".Localize() );
				}

				if ( GameWorkData.Instance.isForceEventFormation )
				{
					// 強制イベントの場合
					switch ( data.GetForceEventDungeonState( GameData.Instance.forceEventData.selectedDungeon ) )
					{
					case PlayerData.ForceDungeonEntry.Ahead:
						scriptPlayerFrame[nPos].DisableIgnoreButton( "先行中".Localize() );
						break;

					case PlayerData.ForceDungeonEntry.OtherRoute:
						scriptPlayerFrame[nPos].DisableIgnoreButton( "別ルート".Localize() );
						break;
					}
				}

				// イベントボーナスチェック
				if ( bonusPlayerDataList != null )
				{
					// The loop does not stop at the first match. Several matching bonuses simply
					// set the same flag again.
					foreach ( var bonusData in bonusPlayerDataList )
					{
						if ( bonusData.IsTarget( data.playerData ) )
						{
							// 対象武将であればボーナス表記をONにする
							scriptPlayerFrame[nPos].SetEventBonus( true );
						}
					}
				}
			}
		}

		// 所属軍勢用の武将を配置.
		if ( supportPlayerData != null )
		{
			nSupportPlayerPos = (int)GameFuncs.GetFriendPlayerPosID( supportPlayerData, formationData );
			scriptPlayerFrame[nSupportPlayerPos].SetBattleStartItemParts( true );
			// When the friend is hidden, the frame never receives playerData. It is marked hidden
			// instead, and ShowPlayerStatus therefore skips it.
			if( GameWorkData.Instance.battleFriendData != null
				&& GameWorkData.Instance.battleFriendData.bIsHide )
			{
				scriptPlayerFrame[nSupportPlayerPos].isHide = true;
				scriptPlayerFrame[nSupportPlayerPos].SetJobIcon( false );
			}
			else
			{
				scriptPlayerFrame[nSupportPlayerPos].playerData = supportPlayerData;
			}
			scriptPlayerFrame[nSupportPlayerPos].ChangeSubFrame();

			// イベントボーナスチェック
			if ( bonusPlayerDataList != null )
			{
				foreach ( var bonusData in bonusPlayerDataList )
				{
					if ( bonusData.IsTarget( supportPlayerData.playerData ) )
					{
						// 対象武将であればボーナス表記をONにする
						scriptPlayerFrame[nSupportPlayerPos].SetEventBonus( true );
					}
				}
			}
		}
		else
		{
			nSupportPlayerPos = (int)PlayerPosID.InvalidPos;
		}

		// 武将のいないスロットを非表示にする.
		for ( int iJ = 0; iJ < 9; ++iJ )
		{
			// The support slot is always shown, even when hidden. Any other slot is shown only if
			// its frame holds a player.
			if ( supportPlayerData != null && iJ == nSupportPlayerPos )
			{
				aObjectPlayer[iJ].SetActive( true );
			}
			else
			{
				if ( scriptPlayerFrame[iJ].playerData != null )
				{
					aObjectPlayer[iJ].SetActive( true );
				}
				else
				{
					aObjectPlayer[iJ].SetActive( false );
				}
			}
		}

		// サブメンバー用の武将を配置.
		int maxSubPlayer = 0;
		// maxSubPlayer counts the members present in sub slots 0 to 2. A job icon ID of zero or
		// less clears the sprite instead of loading one.
		if( isSubPlayerEnabled() == true )
		{
			for ( int j = 0; j < 3; ++j )
			{
				gameObject.FindFromNameInChildWithCache( "SubPlayer" + (j + 1), ref aObjectSubPlayer[j] );
				PlayerData data = formationData.getSubMember( j );

				if ( data != null )
				{
					int iconID = ConstData.Instance.jobData[data.nJob].nIconID;
					SpriteRenderer sprRenderer = aObjectSubPlayer[j].GetComponent<SpriteRenderer>();
					if ( iconID > 0 )
					{
						sprRenderer.sprite = SpriteCorrecter.GetJobIcon( iconID );
					}
					else
					{
						sprRenderer.sprite = null;
					}
					aObjectSubPlayer[j].SetActive( true );
					maxSubPlayer++;
				}
				else
				{
					aObjectSubPlayer[j].SetActive( false );
				}
			}
		}
		else
		{
			// 全部とる
			for ( int j = 0; j < 3; ++j )
			{
				gameObject.FindFromNameInChildWithCache( "SubPlayer" + (j + 1), ref aObjectSubPlayer[j] );
				aObjectSubPlayer[j].SetActive( false );
			}

			gameObject.FindFromNameInChild( "SubPlayer" ).SetActive( false );
			gameObject.FindFromNameInChild( "SubPlayerBase" ).SetActive( false );
		}

		// The sub-player button disappears when there are no sub members, which includes the
		// expedition-formation case.
		if ( maxSubPlayer == 0 )
		{
			gameObject.FindFromNameInChildWithCache( "Button_SubPlayer", ref objectButtonSubPlayer ).SetActive( false );
		}
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
	}

	/// <summary>
	/// Movement is horizontal only: Y is zeroed and the dragged group is placed at
	/// objPlayerParent's position offset by fMoveX. fMoveX is read before it is zeroed, so these
	/// steps must stay in this order.
	/// </summary>
	public void OnBeforeDragging( KTUIDragMove.SlidingParam param )
	{
		param.fMoveY	= 0.0f;
		Transform tgt	= objPlayerParent.transform;

		GameObject dragObj = mainScript.GetDraggingGroup();
		if ( dragObj != null )
		{
			Transform trans = dragObj.transform;
			trans.position = new Vector3( tgt.position.x + param.fMoveX, tgt.position.y + param.fMoveY, tgt.position.z );
		}
		param.fMoveX = 0.0f;
	}


	public void OnDragging( string name )
	{
		// The name argument is ignored. mainScript is always told objPlayerParent's name, so the
		// whole group is what gets dragged.
		mainScript.OnDragging( objPlayerParent.name );
	}

	public void OnDragStart( string name )
	{
		mainScript.OnDragStart( objPlayerParent.name );
	}

	public void OnDragEnd( string name )
	{
		mainScript.OnDragEnd( objPlayerParent.name );
	}

	private GameObject CreateSubPlayerWindowUI()
	{
		GameObject objectWindow = (GameObject)Instantiate( objectSubPlayerWindow );
		SubPlayerWindow script = objectWindow.GetComponent<SubPlayerWindow>();
		// The window shares this formation and bonus list. Its messageReciever points back here,
		// so its CoutionWindowNumOver reaches this object.
		script.rankingBonusPlayerDataList = bonusPlayerDataList;

		script.formationData = formationData;
		script.messageReciever = gameObject;
		objectWindow.Open();

		return objectWindow;
	}

	/// <summary>
	/// 武将の詳細を呼び出すメソッド
	/// </summary>
	/// <param name="name">Name of the object.</param>
	private void ShowPlayerStatus( string name )
	{
	    // Builds the list row by row from yi 2 down to 0, visiting frames 6,7,8,3,4,5,0,1,2 and
	    // skipping empty ones. For example, with frames 6, 3 and 4 occupied and the support at 4,
	    // the list is those three players and supportIndex is 2. A hidden support has no
	    // playerData, so supportIndex stays -1. The status list opens only when name matches an
	    // occupied frame, so names such as Button_SubPlayer do nothing here.
	    PlayerData selectedPlayer = null;
		List<PlayerData> playerDatas = new List<PlayerData>();

		// 所属軍勢のインデックスを求めながら
		// 武将のリストを生成する
		int supportIndex = -1;

		// 一行目の3人
		for ( int yi = 2; yi >= 0; yi-- )
		{

			// 一行目を1-3人目まで.
			for ( int xi = 0; xi < 3; xi++ )
			{
				int i = (yi * 3) + xi;
				gameObject.FindFromNameInChildWithCache( "PlayerFrameSN" + i, ref aObjectPlayer[i] );
				PlayerFrameSN script = aObjectPlayer[i].GetComponent<PlayerFrameSN>();

				// Playerが存在する時.
				if ( script.playerData != null )
				{
					playerDatas.Add( script.playerData );

					// サポート枠のインデックスを保存
					if ( i == nSupportPlayerPos )
					{
						supportIndex = playerDatas.Count - 1;
					}

					// 選択対象のplayerを取得します.
					if ( name == string.Format( "PlayerFrameSN{0}", i ) )
					{
						selectedPlayer = script.playerData;
					}
				}
			}

		}

		// ステータスを表示
		if ( selectedPlayer != null )
		{
			KTUIRoot.PlayerStatusList( playerDatas.ToArray(), selectedPlayer, false, false, 1, gameObject, supportIndex );
		}
	}


	/// <summary>
	/// true装備変更したのでFrameSNを更新
	/// </summary>
	public void OnPlayerChangeEquip()
	{
		PlayerFrameSN[] scriptPlayerFrame = new PlayerFrameSN[9];

		for ( int i = 0; i < 9; ++i )
		{
			gameObject.FindFromNameInChildWithCache( "PlayerFrameSN" + i, ref aObjectPlayer[i] );
			scriptPlayerFrame[i] = aObjectPlayer[i].GetComponent<PlayerFrameSN>();
		}

		// Only frames holding formation members are refreshed; the support frame is left as it is.
		for ( int i = 0; i < 7; ++i )
		{
			if ( formationData.formation[i] != null && formationData.formation[i].player != null )
			{
				int nPos = (int)formationData.formation[i].posID;
				scriptPlayerFrame[nPos].UpdateItem();
			}
		}
	}

	public void OnPushButton( string name )
	{
		// シーン遷移時は無視
		if ( bSceneTransit )
		{
			return;
		}

		// Every tap first tries the status list. A name that is not an occupied frame falls
		// through to the sub-player button check.
		ShowPlayerStatus( name );

		if ( name == "Button_SubPlayer" )
		{
			if ( objSubPlayerWindowUI == null )
			{
				objSubPlayerWindowUI = CreateSubPlayerWindowUI();
			}
		}
	}

	public void OnPushButtonLong( string name )
	{
		// シーン遷移時は無視.
		if ( bSceneTransit )
		{
			return;
		}

		ShowPlayerStatus( name );
	}

	public void CoutionWindowNumOver()
	{
		// Drops the window reference so the next request creates a fresh window.
		objSubPlayerWindowUI = null;
	}

	public void ClearWindowNumOver()
	{
		if ( bOpenSubPlayer == true )
		{
			if ( objSubPlayerWindowUI == null )
			{
				objSubPlayerWindowUI = CreateSubPlayerWindowUI();
			}
			bOpenSubPlayer = false;
		}
	}

	public void OnPlayerWeaponCheange()
	{
		// With DontRequireReceiver, nothing fails when no component handles the message.
		messageReciever.SendMessage( "OnPlayerWeaponCheange", SendMessageOptions.DontRequireReceiver );
	}

	public bool isSubPlayerEnabled()
	{
		// Sub members are turned off only for the expedition formation.
		if( GameWorkData.Instance.isExpeditionFormation == true )
		{
			return false;
		}
		
		return true;
	}
}
