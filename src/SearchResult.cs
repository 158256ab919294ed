/*
 * Plays the reveal sequence for scouting results, then lets the player inspect or sell what was
 * received. OnStart reads the received list from the shared search-result work data. OnUpdate then
 * walks a timed state machine that opens the base window, activates the frames and starts a
 * coroutine that reveals one player after each 0.4-second gap. A status popup for a new or
 * high-rarity player sets bWait, which pauses the reveal until OnPlayerStatusExit clears it. Frame
 * presses respond only once the state reaches State_End. Selected frame names are kept in
 * aSelection, which SelectionRefresh redraws and SellCheckProceed sends as a sale.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ガチャ演出の結果
/// </summary>
public class SearchResult : SceneMainBase
{
	public GameObject	BaseWindow;
	/// <summary>
	/// Two lines moved by SlideFrontLine: index 0 slides left to x = 1 and index 1 slides right to
	/// x = -1.
	/// </summary>
	public GameObject[]	BaseLine = new GameObject[2];
	
	public GameObject	objBackButton;
	public GameObject	objBackButtonParent;
	public GameObject	PrefabGacyaStar3Effect;
	public GameObject	PrefabGacyaStar4Effect;
	public GameObject	objSellParts;
	public GameObject	objSellPlayerParts;
	public GameObject	objSelectAllButton;
	public GameObject	prefabPlayerSelectSYesNo;

	public KTUISwitchButton	switchSell;

	/// <summary>
	/// Steps of the reveal, advanced by OnUpdate; each timed step resets fTime when it moves on.
	/// </summary>
	enum State
	{
		State_None,
		State_SlideFrontLineStart,
		State_SlideFrontLineDoing,
		State_OpenWindow,
		State_PlayerActive,
		State_OpenPlayerStart,
		State_OpenPlayer,
		State_End,
	}

	State state;
	/// <summary>
	/// Seconds added by AddTime for the current step; both OnUpdate and DoOpenResultPlayers reset
	/// it.
	/// </summary>
	float fTime;
	/// <summary>
	/// Index into the received list of the next player to reveal; the reveal is complete when it
	/// reaches nPlayerNum.
	/// </summary>
	int nOpenPlayerIndex;
	int nPlayerNum;
	/// <summary>
	/// Set by DoChangeScene so that OnChangeScene keeps the search data instead of clearing it.
	/// </summary>
	bool bBack;
	/// <summary>
	/// True while a status popup opened by the reveal is showing; it halts both the timer in
	/// State_OpenPlayer and the reveal coroutine.
	/// </summary>
	bool bWait;

	protected override void OnAwake()
	{
		base.OnAwake();

		Hook_HelpMessage();
		Hook_ChangeScene();

		// Paired with the call in OnDestroyCalled that turns it off again when the scene is
		// destroyed.
		GameMath.EnablePushSpeedup( true, 5.0f, false );
	}

	protected override void OnDestroyCalled()
	{
		GameMath.EnablePushSpeedup( false, 3.0f );

		base.OnDestroyCalled();
	}
	protected override void OnStart()
	{
		base.OnStart();

		MouseManager_InputPlane.Instance.EnableKey( MouseManager_InputPlane.KeyDisableReason.SwitchScene );

		state = State.State_SlideFrontLineStart;

		GameWorkData.SearchResultData cSearchResultData = GameWorkData.Instance.SearchResult;
		// Sets how many frames are used and revealed; received player i is drawn in slot
		// nPlayerNum-1-i.
		nPlayerNum = cSearchResultData.ReceivePlayer.Length;

		objSellParts.FindFromNameInChild("Param_PlayerHaveNum").ChangeText( GameData.Instance.playerData.GetHavePlayerNum().ToString() );
		objSellParts.FindFromNameInChild("Param_PlayerHaveMax").ChangeText( GameData.Instance.selfData.nPlayerLimit.ToString() );
		
		// Restores the sell switch from the saved client setting and repositions it to match.
		switchSell.isOn = ClientSettingData.Instance.isGachaSellMode;
		switchSell.UpdatePos( true );
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		// Timed steps: 0.1 s before the window step, then 0.2 s before the base window opens, then
		// 0.3 s before the frames appear.
		switch( state ) {
		case State.State_SlideFrontLineStart:
			AddTime();
			if( fTime > 0.1f ) {
				state = State.State_OpenWindow;
				fTime = 0.0f;
			}
			break;
		case State.State_SlideFrontLineDoing:
			AddTime();
			if( SlideFrontLine() ) {
				state = State.State_OpenWindow;
				fTime = 0.0f;
			}
			break;
		case State.State_OpenWindow:
			AddTime();
			if( fTime > 0.2f ) {
				OpenResultBaseWindow();
				state = State.State_PlayerActive;
				fTime = 0.0f;
			}
			break;
		case State.State_PlayerActive:
			AddTime();
			if( fTime > 0.3f ) {
				ResultPlayersActive();
				state = State.State_OpenPlayerStart;
				fTime = 0.0f;
			}
			break;
		case State.State_OpenPlayerStart:
			// The coroutine is started once, because the state changes in the same frame.
			StartCoroutine( DoOpenResultPlayers() );
			state = State.State_OpenPlayer;
			break;
		case State.State_OpenPlayer:
			// fTime is not advanced while bWait is set, so the gap before the next reveal is
			// paused, not reset.
			if( !bWait ) {
				AddTime();
				if( nOpenPlayerIndex >= nPlayerNum ) {
					state = State.State_End;
					objBackButtonParent.Open();
					objBackButton.SetActive( true );
					objSellParts.SetActive( true );

					// The sale list and Select All appear only if the sell switch is on;
					// OnChangeValue toggles them later.
					if( switchSell.isOn ) {
						objSellPlayerParts.SetActive( true );
						objSelectAllButton.SetActive( true );
					}
				}
			}
			break;
		case State.State_End: break;
		}
	}

	public IEnumerator DoOpenResultPlayers()
	{
		// Each reveal waits until fTime reaches 0.4 s and no popup is open, then runs
		// OpenResultPlayers to its end before the index advances and the gap restarts from zero.
		for(int li = 0; li < nPlayerNum; li++)
		{
			while( fTime < 0.4f) {
				yield return null;
			}
			
			while( bWait ) {
				yield return null;
			}
			
			yield return StartCoroutine( OpenResultPlayers() );
			nOpenPlayerIndex++;
			fTime = 0;
		}
	}

	public void	AddTime()
	{
		fTime += GameMath.DeltaTime();
	}

	// スライド演出
	public bool	SlideFrontLine()
	{
		bool bRet1 = false;
		bool bRet2 = false;

		if( BaseLine[0].transform.localPosition.x >= 1.0f ) {
			BaseLine[0].transform.localPosition = new Vector3(
				BaseLine[0].transform.localPosition.x - fTime,
				BaseLine[0].transform.localPosition.y,
				BaseLine[0].transform.localPosition.z);
			if( BaseLine[0].transform.localPosition.x <= 1.0f ) {
				BaseLine[0].transform.localPosition = new Vector3(
					1,
					BaseLine[0].transform.localPosition.y,
					BaseLine[0].transform.localPosition.z);
				bRet1 = true;
			}
		}else {
			bRet1 = true;
		}
		if( BaseLine[1].transform.localPosition.x <= -1.0f ) {
			BaseLine[1].transform.localPosition = new Vector3(
				BaseLine[1].transform.localPosition.x + fTime,
				BaseLine[1].transform.localPosition.y,
				BaseLine[1].transform.localPosition.z);
			if( BaseLine[1].transform.localPosition.x >= -1.0f ) {
				BaseLine[1].transform.localPosition = new Vector3(
					-1,
					BaseLine[1].transform.localPosition.y,
					BaseLine[1].transform.localPosition.z);
				bRet2 = true;
			}
		}else {
			bRet2 = true;
		}

		return bRet1 & bRet2;
	}

	/// <summary>
	/// Ten frame and rarity slots; the select-all loops and GetPlayerObjectFromName address them by
	/// index 00–09.
	/// </summary>
	public GameObject[] ResultPlayer = new GameObject[10];
	public GameObject[] ResultRare = new GameObject[10];

	public void	OpenResultBaseWindow()
	{
		BaseWindow.Open();
	}

	public void	ResultPlayersActive()
	{
		for( int li = 0; li < nPlayerNum; li++ ) {
			// Activates slots nPlayerNum-1 down to 0, so only the first nPlayerNum slots show;
			// with 3 players, slots 2, 1, 0.
			ResultPlayer[nPlayerNum - 1 - li].SetActive( true );
		}
	}

	public AudioClip seRare3;
	public AudioClip seRare4;
	public AudioClip seOpen;

	/// 開始ロールカードを開き終えた時に、実際の結果を表示
	public IEnumerator OpenResultPlayers()
	{
		GameWorkData.SearchResultData cSearchResultData = GameWorkData.Instance.SearchResult;
		if( cSearchResultData.ReceivePlayer == null ) {
			yield break;
		}
		// Received player nOpenPlayerIndex goes in slot nPlayerNum-1-nOpenPlayerIndex, so the
		// first received player lands in the highest used slot.
		ResultPlayer[ nPlayerNum - 1- nOpenPlayerIndex ].SetActive( true );
		PlayerFrameSN script = ResultPlayer[ nPlayerNum - 1 - nOpenPlayerIndex ].GetComponent< PlayerFrameSN >();
		// Looks up the received uid among owned players; if it is not found, this reveal ends here
		// and the frame keeps no data.
		PlayerData playerData = GameData.Instance.playerData.GetPlayerFromUniqueID( cSearchResultData.ReceivePlayer[ nOpenPlayerIndex ].uid );

		if( playerData == null ) {
			yield break;
		}

		script.SetBaseAddRockParts( true );	// 強化パーツをつける

		script.playerData = playerData;
		script.scriptFace.faceID = playerData.nFaceID;
		// Hides the selection and disabled overlays the frame can show.
		script.objSelectedText.SetActive( false );
		script.objSelected.SetActive( false );
		script.objDisableText.SetActive( false );
		script.objDisabler.SetActive( false );
		OpenResultPlayersRare( nPlayerNum - 1 - nOpenPlayerIndex, playerData.nRare );

		if( cSearchResultData.ReceivePlayer[ nOpenPlayerIndex ].bNew ) {
			script.objNew.SetActive( true );
		}
		// A status popup opens for a new player or for rarity above 3, and bWait holds the next
		// reveal until OnPlayerStatusExit. The rarity-3 effect below therefore plays only for a
		// new rarity-3 player.
		if( cSearchResultData.ReceivePlayer[ nOpenPlayerIndex ].bNew || playerData.nRare > 3 ) {
			PlayerStatus cPlayerStatus = KTUIRoot.PlayerStatus( playerData, false, false, 0, gameObject, true, true );
			bWait = true;
			if( cPlayerStatus != null && playerData.nRare == 3 ) {	//スター３相当のパーティクルを再生
				GameObject effSwoosh = GameObject.Instantiate( PrefabGacyaStar3Effect ) as GameObject;
				// Assigning transform.parent keeps the world pose, so the offset and 0.01 scale
				// set relative to this scene carry over when the effect moves under the popup.
				effSwoosh.transform.parent = transform;
				effSwoosh.transform.localPosition = new Vector3( 0.0f, 0.0f, 1.0f ); //手前にくるように
				effSwoosh.transform.localScale = new Vector3( 0.01f, 0.01f, 1.0f );
				effSwoosh.transform.parent = cPlayerStatus.transform;
				
				EffectSpriteStudio cEffectSpriteStudio = effSwoosh.AddComponent<EffectSpriteStudio>();
				// Plays once; the layer offset and order of 100 raise its draw order.
				cEffectSpriteStudio.nLoopCount = 1;
				cEffectSpriteStudio.nSortingLayerOffset = 100;
				SetSortingLayer cSetSortingLayerScript = effSwoosh.AddComponent<SetSortingLayer>();
				cSetSortingLayerScript.OrderInLayer = 100;
				SoundManager.Instance.PlaySE( seRare3 );
			}else if( cPlayerStatus != null && playerData.nRare == 4 ) {	//スター４相当のパーティクルを再生
				GameObject effSwoosh = GameObject.Instantiate( PrefabGacyaStar4Effect ) as GameObject;
				effSwoosh.transform.parent = transform;
				effSwoosh.transform.localPosition = new Vector3( 0.0f, 0.0f, 1.0f ); //手前にくるように
				effSwoosh.transform.localScale = new Vector3( 0.01f, 0.01f, 1.0f );
				effSwoosh.transform.parent = cPlayerStatus.transform;
				
				EffectSpriteStudio cEffectSpriteStudio = effSwoosh.AddComponent<EffectSpriteStudio>();
				cEffectSpriteStudio.nLoopCount = 1;
				cEffectSpriteStudio.nSortingLayerOffset = 100;
				// Unlike the rarity-3 effect, this one can be ended by a click.
				cEffectSpriteStudio.EnableClickEnd();
				SetSortingLayer cSetSortingLayerScript = effSwoosh.AddComponent<SetSortingLayer>();
				cSetSortingLayerScript.OrderInLayer = 100;
				SoundManager.Instance.PlaySE( seRare4 );
			}
		}
		// The appearance effect is loaded and spawned before the frame opens, and
		// DoOpenResultPlayers waits for both.
		yield return StartCoroutine( CreateEffect( "eff_p_0123", ResultPlayer[ nPlayerNum - 1 - nOpenPlayerIndex ].transform.position ) );
		ResultPlayer[ nPlayerNum - 1 - nOpenPlayerIndex ].Open( SE_ID.None );
	}

	/// <summary>
	/// Turns on children Star1 to StarN and opens child ParentN for rarity N; for example, rarity 4
	/// shows Star1–Star4 and opens Parent4.
	/// </summary>
	public void	OpenResultPlayersRare( int nIndex, int nRare )
	{
		ResultRare[ nIndex ].SetActive( true );

		for( int li = 0; li < nRare; li++ ) {
			ResultRare[ nIndex ].FindFromNameInChild( "Star" + ( li + 1 ).ToString() ).SetActive( true );
		}
		
		ResultRare[ nIndex ].FindFromNameInChild( "Parent" + nRare.ToString() ).Open( SE_ID.None );
	}

	// ---------------------------------------------
	protected GameObject	GetPlayerObjectFromName( string name )
	{
		// Reads the two characters after the 12-character prefix as the slot index:
		// "PlayerFrame_07" gives ResultPlayer[7]; any other name gives null.
		if( name.Length >= 12 && name.Substring( 0, 12 ) == "PlayerFrame_" ) {
			return ResultPlayer[ int.Parse( name.Substring( 12, 2 ) ) ];
		}
		return null;
	}

	protected PlayerData[]	GetResultPlayerDataList()
	{
		// Collects data from every slot in slot order and skips empty slots; the list is passed to
		// the status list view.
		List< PlayerData > list = new List<PlayerData>();
		for( int li = 0; li < ResultPlayer.Length; li++ ) {
			PlayerFrameSN cPlayerFrameScript = ResultPlayer[ li ].GetComponent< PlayerFrameSN >();
			if( cPlayerFrameScript.playerData != null ) {
				list.Add( cPlayerFrameScript.playerData );
			}
		}

		return list.ToArray();
	}

	// ---------------------------------------------
	protected List<string>	aSelection = new List<string>();		// 選択インデックス
	/// <summary>
	/// Redraws marks and sale totals from aSelection. All ten slots are first unmarked. Each
	/// selected frame is then marked with its 1-based position in the list. The credit and ticket
	/// rewards for the selected players are shown, with credit in the plus color and tickets in it
	/// only when above zero.
	/// </summary>
	public void	SelectionRefresh()
	{
		for( int li = 0; li < 10; li++ ) {
			// "PlayerFrame_0" + li yields the names 00 to 09 for the ten slots.
			GameObject obj = GetPlayerObjectFromName( "PlayerFrame_0" + li );
			PlayerFrameSN script = obj.GetComponent< PlayerFrameSN >();
			if( script.playerData != null ) {
				script.Selected( false );
			}
		}
		for( int li = 0; li < aSelection.Count; li++ ) {
			GameObject obj = GetPlayerObjectFromName( aSelection[ li ] );
			PlayerFrameSN script = obj.GetComponent< PlayerFrameSN >();
			if( script.playerData != null ) {
				script.Selected( true, li + 1 );
				script.objSelected.SetActive( true );
			}
		}

		if( aSelection.Count > 0 ) {

			bool bCaution = false;

			PlayerData[] aplayerData = new PlayerData[ aSelection.Count ];
			for( int li = 0; li < aSelection.Count; li++ ) {
				GameObject playerObj = GetPlayerObjectFromName( aSelection[ li ] );
				PlayerFrameSN playerScript = playerObj.GetComponent< PlayerFrameSN >();
				aplayerData[ li ] = playerScript.playerData;
			}

			int nRewardCredit = aplayerData.GetPlayerSellReward( ref bCaution );
			objSellPlayerParts.FindFromNameInChild("Param_Credit").ChangeText( nRewardCredit.ToString("N0") );
			objSellPlayerParts.FindFromNameInChild("Param_Credit").SetObjectColor( GameColor.PlusValue );

			int nRewardEmployTicket = aplayerData.GetEmployTicketNum();
			objSellPlayerParts.FindFromNameInChild("Param_EmployTicket").ChangeText( nRewardEmployTicket.ToString("N0") );
			if(nRewardEmployTicket > 0)
			{
				objSellPlayerParts.FindFromNameInChild("Param_EmployTicket").SetObjectColor( GameColor.PlusValue );
			}
			else
			{
				objSellPlayerParts.FindFromNameInChild("Param_EmployTicket").SetObjectColor( GameColor.NormalText );
			}

		}else {
			objSellPlayerParts.FindFromNameInChild("Param_Credit").ChangeText( "0" );
			objSellPlayerParts.FindFromNameInChild("Param_Credit").SetObjectColor( GameColor.NormalText );

			objSellPlayerParts.FindFromNameInChild("Param_EmployTicket").ChangeText( "0" );
			objSellPlayerParts.FindFromNameInChild("Param_EmployTicket").SetObjectColor( GameColor.NormalText );
		}
	}

	//売却確認画面処理
	public IEnumerator SellCheckProceed()
	{
		bool bCaution = false;
		bool bOverCaution = false;

		// Unique IDs to send and player data for the reward are gathered in selection order.
		ulong[] aunUID = new ulong[ aSelection.Count ];
		PlayerData[] sellPlayers = new PlayerData[ aSelection.Count ];
		for( int li = 0; li < aSelection.Count; li++ ) {
			GameObject obj = GetPlayerObjectFromName( aSelection[ li ] );
			PlayerFrameSN script = obj.GetComponent< PlayerFrameSN >();
			aunUID[ li ] = script.playerData.uniqueID;
			sellPlayers[ li ] = script.playerData;
		}

		int nRewardCredit = sellPlayers.GetPlayerSellReward( ref bCaution );
		int nRewardEmployTicket = sellPlayers.GetEmployTicketNum();

		bool isOK = true;

		// Confirms when credit would pass 99,999,999 or tickets 99,999 after the sale; for
		// example, 99,999,000 credit plus a reward of 2,000 asks first, as the excess is lost.
		if (nRewardCredit + GameData.Instance.selfData.nCredit > 99999999 ||
		    nRewardEmployTicket + GameData.Instance.selfData.nEmployTicket > 99999) {
			bOverCaution = true;
		}

		if (bOverCaution) {
			if ( isOK) {
				isOK = false;
				KTUIYesNo.Blocked yesno = new KTUIYesNo.Blocked();
				yield return StartCoroutine( yesno.YesNo( string.Format( StringExtension.Localize( "所持クレジット、または勾玉が\n上限をオーバーします。\n\n上限を超えた分は\n消失します。\n本当によろしいですか？" ) ) ) );
				isOK = yesno.isYes;
			}
		}

		// On success the server's game data is applied and the scene returns to search with its
		// data kept via bBack; on failure the game goes to the title with the error code.
		if ( isOK == true ) {
		
			AsyncProcess process = new AsyncProcess( new AsyncProcess_Network< NetworkSendData_SellPlayer, NetworkRecieveData_SellPlayer >( new NetworkSendData_SellPlayer( aunUID ) ) );
			yield return process.WaitEnd();
			if( process.isSuccess ) {
				var result = process.GetResult( 0 ) as AsyncProcess_ResultData_Network< NetworkRecieveData_SellPlayer >;
				GameData.Instance.RecieveData( result.recieveData.gd );
				DoChangeScene();
			}else {
				GameController.Instance.SceneReply_Error_GotoTitle( process.m_nErrorCode );
			}

		}
	}

	public void	OnPushButton( string name )
	{
		if( name == "Back" || name == "Cancel" ) {
			// With a selection, leaving first shows a sale warning that lists the selected
			// players, with this object as receiver; without one, the scene is left directly.
			if( aSelection.Count > 0 ) {
				PlayerData[] playerData = new PlayerData[ aSelection.Count ];
				for( int li = 0; li < aSelection.Count; li++ ) {
					GameObject obj = GetPlayerObjectFromName( aSelection[ li ] );
					PlayerFrameSN script = obj.GetComponent< PlayerFrameSN >();
					if( script.playerData != null ) {
						playerData[ li ] = script.playerData;
					}
				}

				GameObject objSellSYesNo = Instantiate( prefabPlayerSelectSYesNo ) as GameObject;
				PlayerSelectSYesNo yesNoScript = objSellSYesNo.GetComponent< PlayerSelectSYesNo >();
				yesNoScript.objReciever = gameObject;
				yesNoScript.InitializeList( playerData, PlayerSelectSYesNo.Mode.SellWarning );
				objSellSYesNo.Open();
			}else {
				DoChangeScene();
			}
		}else if( name.Length >= 12 && name.Substring( 0, 12 ) == "PlayerFrame_" ) {
			// Frame presses are ignored until every player has been revealed.
			if( state != State.State_End ) {
				return;
			}
			GameObject obj = GetPlayerObjectFromName( name );
			PlayerFrameSN script = obj.GetComponent< PlayerFrameSN >();

			// In sell mode a press toggles selection; a protected player cannot be added but can
			// still be removed. Otherwise the press opens the status list for all result players,
			// with the pressed player passed as well.
			if( switchSell.isOn ) {
				if( script.playerData != null ) {
					if( aSelection.Contains( name ) ) {
						aSelection.Remove( name );
					}else {
						
						if( script.playerData.isProtect == false ) {	//お気に入りでないなら選択可能とする
							
							aSelection.Add( name );
						}
					}
				}
				SelectionRefresh();
			}else {
				if( script.playerData != null ) {
					KTUIRoot.PlayerStatusList( GetResultPlayerDataList(), script.playerData, false, false, 0, gameObject );
				}
			}
		}else if( name == "SelectAll" ) {
			int nProtectNum = 0;
			for( int li = 0; li < 10; li++ ) {
				GameObject obj = GetPlayerObjectFromName( "PlayerFrame_0" + li );
				PlayerFrameSN script = obj.GetComponent< PlayerFrameSN >();
				if( ( script.playerData != null ) && ( script.playerData.isProtect == true ) ) {	//選択件数にプロテクトを加算する
					nProtectNum++;
				}
			}

			// Protected players count as selected, so Select All toggles. For example, 5 results
			// with 1 protected and the other 4 selected gives 5 ≥ 5, which clears the selection.
			// Otherwise every filled unprotected slot is selected in slot order.
			if( ( nProtectNum + aSelection.Count ) >= nPlayerNum ) {	//全選択されていた場合は選択を解除
				aSelection.Clear();
			}else {
				aSelection.Clear();
				for( int li = 0; li < 10; li++ ) {
					GameObject obj = GetPlayerObjectFromName( "PlayerFrame_0" + li );
					PlayerFrameSN script = obj.GetComponent< PlayerFrameSN >();
					if( ( script.playerData != null ) && ( script.playerData.isProtect == false ) ) {	//プロテクトされているものは選択には加算しない
						aSelection.Add( "PlayerFrame_0" + li );
					}
				}
			}

			SelectionRefresh();
		}
	}

	public void	OnPushButtonLong( string name )
	{
		// A long press opens the status list even in sell mode, again only after State_End.
		if( name.Length >= 12 && name.Substring( 0, 12 ) == "PlayerFrame_" ) {
			if( state != State.State_End ) {
				return;
			}
			GameObject obj = GetPlayerObjectFromName( name );
			PlayerFrameSN script = obj.GetComponent< PlayerFrameSN >();
			if( script.playerData != null ) {
				KTUIRoot.PlayerStatusList( GetResultPlayerDataList(), script.playerData, false, false, 0, gameObject );
			}
		}

	}

	public void		OnPlayerProtectSet()
	{
		// Refreshes each used frame and drops any frame that is now protected from the selection,
		// comparing its GameObject name with the stored names, then redraws the totals.
		for( int li = 0; li < nPlayerNum; li++ ) {
			PlayerFrameSN cPlayerFrameScript = ResultPlayer[ li ].GetComponent< PlayerFrameSN >();
			if( cPlayerFrameScript != null ) {
				cPlayerFrameScript.UpdateItem();
				if( cPlayerFrameScript.playerData.isProtect == true &&
					aSelection.Contains( ResultPlayer[ li ].name ) ) {	//プロテクト設定されたなら選択を解除
					aSelection.Remove( ResultPlayer[ li ].name );
					SelectionRefresh();
				}
			}
		}
	}

	public void OnPlayerStatusExit()
	{
		// Releases the reveal pause set in OpenResultPlayers. During the tutorial, when no script
		// is running and at most one player was received, closing the popup leaves the scene at
		// once.
		bWait = false;

		if( ProgressManager.IsTutorialFinished() == false &&
			ScriptController.Instance.IsRunScript() == false &&
			nPlayerNum <= 1 ) {
			DoChangeScene();
		}
		ScriptController.Instance.SetWaitEnd(true);
	}

	public override ExMonoBehaviour.ChangeSceneResult OnChangeScene()
	{
		// Search data is cleared only when the scene is left by some route other than
		// DoChangeScene, which sets bBack first.
		if( bBack == false ) {
			GameWorkData.Instance.ClearSearchInfo();
			GameWorkData.Instance.ClearSearchResult();
		}
		return ExMonoBehaviour.ChangeSceneResult.OK;
	}

	public void	DoChangeScene()
	{
		bBack = true;
		GameController.Instance.SceneReply_GoSearch();
	}

	/// <summary>
	/// Loads the effect asynchronously and waits only if it is not yet loaded. It then spawns the
	/// effect as a child of this object, with pos as its local position and 0.01 scale. The open
	/// sound plays only if the resource was found.
	/// </summary>
	IEnumerator CreateEffect( string effectID, Vector3 pos )
	{
		ResourceReadAsyncMulti multiAsync = new ResourceReadAsyncMulti();

		//エフェクトリソースの読み込み
		multiAsync.Add( "Effect", SpriteEffectReader.Instance.Get( effectID ), 1.0f );
		if( multiAsync.isFinish == false ) {
			yield return StartCoroutine( multiAsync.WaitForReadEnd() );
		}
		GameObject effectResource = multiAsync.GetResource( "Effect" ) as GameObject;

		if( effectResource != null ) {
			GameObject effeObj = Instantiate( effectResource ) as GameObject;
			effeObj.ToChildObject( gameObject );
			effeObj.transform.localPosition = pos;
			effeObj.transform.localScale = new Vector3( 0.01f, 0.01f, 1.0f );

			SoundManager.Instance.PlaySE( seOpen );
		}
	}

	public void OnChangeValue( string name )
	{
		// Saves the new switch value and shows or hides the sell controls; turning selling off
		// also empties the selection and resets the totals to zero.
		if( name == "SellSwitch" ) {
			if( switchSell != null ) {
				StartCoroutine( Save() );
				if( switchSell.isOn ) {
					objSellPlayerParts.SetActive( true );
					objSelectAllButton.SetActive( true );
				}else {
					objSellPlayerParts.SetActive( false );
					objSelectAllButton.SetActive( false );
					aSelection.Clear();
					SelectionRefresh();
				}
			}
		}
	}

	/// <summary>
	/// Applies the switch value to client settings at once. When settings are stored on the server,
	/// the local save happens only after the request succeeds, and a failed request puts the
	/// previous value back. Otherwise the value is saved locally right away.
	/// </summary>
	public IEnumerator Save()
	{
		bool oldMode = ClientSettingData.Instance.isGachaSellMode;
		if( ClientSettingData.isSaveToDB ) {
			oldMode = ClientSettingData.Instance.isGachaSellMode;
		}
		ClientSettingData.Instance.isGachaSellMode = switchSell.isOn;
		
		if( ClientSettingData.isSaveToDB ) {
			ClientSettingData.Instance.isSettingChanged = true;
			AsyncProcess process = new AsyncProcess( new AsyncProcess_Network< NetworkSendData_SetClientSettings, NetworkRecieveData >( new NetworkSendData_SetClientSettings() ) );
			yield return process.WaitEnd();
			if( process.isSuccess ) {
				ClientSettingData.Instance.Save();
			}else {
				ClientSettingData.Instance.isGachaSellMode = oldMode;
			}
		}else {
			ClientSettingData.Instance.Save();
		}
	}

	public override string GetHelpMessage()
	{
		return "";
	}
}
