/*
 * Runs the corps-formation screen. It keeps one deck object per usable formation, arranged as a
 * horizontally scrolling ring, along with a per-deck table of battle players and a working copy of
 * the deck in view. OnAwake builds the decks from GameData. A tapped piece opens a selector, the
 * choice returns through CheckPlayer, and UpdatePlayerData repacks the working copy and saves it
 * into the table; switching decks always saves the current deck before loading the next. GameData
 * changes only when ReflectFormationAll copies the table over, after which UpdatePlayerFormation
 * sends it to the server. The Decide button and OnChangeScene run the same cost, member-count and
 * duplicate checks before committing, and leaving with unsaved edits asks whether to save or
 * discard them.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;

public class SetupCorpsFormationMain : SceneMainBase
{
	/// <summary>
	/// One deck object per usable formation. Element 0 is the deck placed in the scene; OnAwake
	/// grows the array when needed and fills the other entries with clones of it.
	/// </summary>
	public GameObject[]						Deck							= new GameObject[GameDefine.MAX_FORMATION_USABLE_COUNT];
	public GameObject objRemoveAllButton;
	private bool							bModePlayer						= true;
	/// <summary>
	/// Target local position of each deck. OnUpdate eases each deck toward its entry, and MoveDeck
	/// rotates the entries to scroll the ring by one deck.
	/// </summary>
	protected Vector3[]						DeckPos							= new Vector3[GameDefine.MAX_FORMATION_USABLE_COUNT];
	/// <summary>
	/// Formation component of the deck in view. UpdateDeck swaps it on every scroll, and
	/// UpdatePlayerData and UpdatePlayerDataAllRemove read its pieces.
	/// </summary>
	public PlayerSet_Formation				formationScript;
	public PlayerSet_Formation[]			formationScript_all 			= new PlayerSet_Formation[GameDefine.MAX_FORMATION_USABLE_COUNT];
	/// <summary>
	/// Per-deck title markers. RefreshDeckTitleParam shows the plain marker for decks out of view
	/// and the On marker only for the deck in view.
	/// </summary>
	public GameObject[]						objDeckTitlePoint				= new GameObject[GameDefine.MAX_FORMATION_USABLE_COUNT];
	public GameObject[]						objDeckTitlePointOn				= new GameObject[GameDefine.MAX_FORMATION_USABLE_COUNT];
	/// <summary>
	/// Replaced in OnAwake by the count from GameData. OnPushButton compares it against GameData
	/// again to detect a change made while the scene is open.
	/// </summary>
	private int								nUsableFormation				= GameDefine.MAX_FORMATION;

	/// <summary>
	/// Per-deck table indexed [slot, deck]. Slots below MAX_PLAYER_FORMATION hold main members
	/// packed from 0, and slots from MAX_PLAYER_FORMATION upward hold sub members.
	/// </summary>
	private BattlePlayerData[,]				__playerDataAll					= null;
	/// <summary>
	/// Working copy of the deck in view. LoadPlayerData fills it and SavePlayerData writes it back;
	/// piece edits and the selector dialogs go through it.
	/// </summary>
	private BattlePlayerData[]				__playerData					= null;
	public BattlePlayerData[]				playerData
	{
		get
		{
			return __playerData;
		}
	}
	/// <summary>
	/// Sub members sit after the main slots, so sub index 0 is working slot MAX_PLAYER_FORMATION.
	/// </summary>
	public BattlePlayerData subPlayerData(int nIndex)
	{
		return playerData[nIndex + GameDefine.MAX_PLAYER_FORMATION];
	}
	public BattlePlayerData GetPlayerData(int nPlayerIndex, int nDeckIndex)
	{
		return __playerDataAll[nPlayerIndex, nDeckIndex];
	}
	/// <summary>
	/// Same offset as subPlayerData, but reads the table for any deck instead of the working copy.
	/// </summary>
	public BattlePlayerData GetSubPlayerData(int nPlayerIndex, int nDeckIndex)
	{
		return __playerDataAll[nPlayerIndex + GameDefine.MAX_PLAYER_FORMATION, nDeckIndex];
	}
	/// <summary>
	/// Piece the user last tapped. OnPushPlayer and OnPushLongPlayer set it, and CheckPlayer,
	/// OnPlayerMenu_Remove and OnCancelSelectPlayer clear it, so a selector result arriving with no
	/// piece pending changes no slot.
	/// </summary>
	private PlayerPieceBase					playerSelectingScript;
	private PlayerData						playerEquip;
	/// <summary>
	/// nDeckIndex is the deck in view; nNextDeckIndex is the target MoveDeck scrolls to, and
	/// MoveDeck resets it to nDeckIndex after every call.
	/// </summary>
	private int								nDeckIndex						= 0;
	private int								nNextDeckIndex					= 0;

	/// <summary>
	/// When this refers to a deck, OnUpdate stops easing that deck and lets the neighbour on the
	/// side it is pulled toward follow its x offset.
	/// </summary>
	private GameObject						draggingDeck					= null;

	/// <summary>
	/// Equipment snapshot for one player. The B-prefixed IDs are the values to restore and the
	/// others the current values, for the main weapon and each of the MAX_SENGOKU_EQUIP sub slots;
	/// 0 means nothing equipped. UndoWeapon compares each pair.
	/// </summary>
	public class ChangeWeaponPlayer
	{
		public enum TYPE
		{
			Weapon,
			SWeapon1,
			SWeapon2,
		}
		public ulong			uniqueID;
		public ulong			uBWeaponID;
		public ulong			uWeaponID;
		public ulong[]			uBSWeaponID		= new ulong[GameDefine.MAX_SENGOKU_EQUIP];
		public ulong[]			uSWeaponID		= new ulong[GameDefine.MAX_SENGOKU_EQUIP];
		public ChangeWeaponPlayer()
		{
			uniqueID		= 0;
			uBWeaponID		= 0;
			uWeaponID		= 0;
			int				i;
			for( i=0; i<GameDefine.MAX_SENGOKU_EQUIP; i++ )
			{
				uBSWeaponID[i]	= 0;
				uSWeaponID[i]	= 0;
			}
		}
	}
	/// <summary>
	/// Sized to the player count. UndoWeapon stops at the first null entry, so records must be
	/// packed from index 0, and ReflectFormationAll clears the array once the formation is
	/// committed.
	/// </summary>
	private ChangeWeaponPlayer[]			tempPlayerWeapon				= null;

	/// <summary>
	/// True while OnAwake scrolls to the saved deck and while a scene change is being negotiated.
	/// Taps, long presses and the player menus are ignored while it is set.
	/// </summary>
	private bool							bChangeScene					= false;
	/// <summary>
	/// When set, ClearWindowNumOver opens the selector for the pending piece and then resets it.
	/// </summary>
	public bool								bOpenChangePlayer				= false;
	/// <summary>
	/// Max cost last pushed to the decks; OnUpdate compares it with selfData every frame to detect
	/// a change.
	/// </summary>
	private int								nMaxCost						= 0;
	/// <summary>
	/// Set once the user commits, or leaves through a path that keeps the temporary formation
	/// selection. OnChangeScene and its coroutine clear the mode flags and the temporary selection
	/// only while it is false.
	/// </summary>
	private bool							bDecideButtonPush				= false;
	private bool							bTitleChangeText				= false;
	private PlayerSelectMain				scriptPlayerSelect				= null;
	private PlayerSelectSGrid				scriptPlayerSelectGrid			= null;

	public AudioClip						sePlayerChange					= null;
	/// <summary>
	/// Spacing of the title markers, and also the x offset a dragged deck must exceed before its
	/// neighbour starts to follow.
	/// </summary>
	private const float						nGroupIndexDist					= 0.2f;
	/// <summary>
	/// Horizontal distance between neighbouring decks: 0.64 * 10 = 6.4 local units.
	/// </summary>
	private const float						nGroupWindowDist				= 0.64f * 10.0f;
	private int								nStartIndex						= 0;
	public GameObject						prefabExpeditionBonusPlayerList	= null;

	/// <summary>
	/// Builds everything before the first frame: it sizes the per-deck arrays, clones decks and
	/// title markers, fills the table from GameData, then scrolls to the saved selection.
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();
		// Adds this instance to ScriptData.Tag_Save.COMPONENTS; OnDestroy removes it again.
		_AddSelfToCOMPONENTS();
		Hook_ChangeScene();
		Hook_HelpMessage();
		// Both values come from GameData; nStartIndex is used only to turn a global formation
		// number into a deck index further down.
		nUsableFormation							= GameData.Instance.FormationUsableCount;
		nStartIndex									= GameData.Instance.FormationStartIndex;
		// With one deck or fewer there is nothing to scroll to, so both arrows and the title
		// marker are hidden.
		if( nUsableFormation <= 1 )
		{
			GameObject	objLeftArrowButton				= GameObjectExtension.FindFromNameInChild( gameObject, "LeftArrowButton" );
			objLeftArrowButton.SetActive( false );
			GameObject	objRightArrowButton				= GameObjectExtension.FindFromNameInChild( gameObject, "RightArrowButton" );
			objRightArrowButton.SetActive( false );
			GameObject	objDeckTitlePointDummy			= GameObjectExtension.FindFromNameInChild( gameObject, "DeckTitle_Point" );
			objDeckTitlePointDummy.SetActive( false );
		}
		// The serialized arrays can be shorter than the usable count. Each one is reallocated
		// keeping only element 0, the template, and the loop below fills the rest.
		if( formationScript_all.Length < nUsableFormation )
		{
			PlayerSet_Formation			formationScriptSrc					= formationScript_all[0];
			formationScript_all											= new PlayerSet_Formation[nUsableFormation];
			formationScript_all[0]										= formationScriptSrc;
		}
		if( Deck.Length < nUsableFormation )
		{
			GameObject					DeckSrc							= Deck[0];
			Deck														= new GameObject[nUsableFormation];
			Deck[0]														= DeckSrc;
		}
		if( DeckPos.Length < nUsableFormation )
		{
			Vector3						DeckPosSrc						= DeckPos[0];
			DeckPos														= new Vector3[nUsableFormation];
			DeckPos[0]													= DeckPosSrc;
		}
		if( objDeckTitlePoint.Length < nUsableFormation )
		{
			GameObject					objDeckTitlePointSrc			= objDeckTitlePoint[0];
			objDeckTitlePoint											= new GameObject[nUsableFormation];
			objDeckTitlePoint[0]										= objDeckTitlePointSrc;
		}
		if( objDeckTitlePointOn.Length < nUsableFormation )
		{
			GameObject					objDeckTitlePointOnSrc			= objDeckTitlePointOn[0];
			objDeckTitlePointOn											= new GameObject[nUsableFormation];
			objDeckTitlePointOn[0]										= objDeckTitlePointOnSrc;
		}
		__playerDataAll													= new BattlePlayerData[GameDefine.MAX_PLAYER,nUsableFormation];
		__playerData													= new BattlePlayerData[GameDefine.MAX_PLAYER];
		tempPlayerWeapon												= new ChangeWeaponPlayer[GameData.Instance.playerData.Length];
		tempPlayerWeapon.Clear();
		// 部隊数による座標調整
		int								i				= 0;
		int								j				= 0;
		float							fPos			= 0.0f;
		// Centres the title markers on zero. With 3 decks the first starts at -(3-1)*0.2/2 = -0.2,
		// and each later one sits 0.2 further right, giving -0.2, 0 and 0.2.
		float							fScale			= -(float)(nUsableFormation - 1) * nGroupIndexDist / 2.0f;
		for( i=0; i<nUsableFormation; i++ )
		{
			// Deck 0 keeps its scene position. Middle decks go 6.4 apart to the right, and the
			// last deck goes to -6.4, left of deck 0, closing the ring. With 4 decks, decks 1 to 3
			// get x = 6.4, 12.8 and -6.4.
			if( i != 0 )
			{
				if( i == nUsableFormation - 1 )
				{
					fPos												= -nGroupWindowDist;
				}
				else
				{
					fPos												+= nGroupWindowDist;
				}
				DeckPos[i]												= new Vector3( fPos, Deck[0].transform.localPosition.y, Deck[0].transform.localPosition.z );
				// Clones reach their DeckPos only in OnStart. Here they are given deck 0's parent
				// and the name Deck_i, the form GetDeckObjectFromName parses.
				Deck[i]													= GameObject.Instantiate( Deck[0], DeckPos[0], Deck[0].transform.localRotation ) as GameObject;
				Deck[i].transform.parent								= Deck[0].transform.parent;
				Deck[i].name											= "Deck_" + i;
				formationScript_all[i]									= Deck[i].GetComponent<PlayerSet_Formation>();
				// Each clone's formation component gets its own deck index, since it was copied
				// from deck 0.
				formationScript_all[i].nDeckIndex						= i;
				objDeckTitlePointOn[i]									= GameObject.Instantiate( objDeckTitlePointOn[0] ) as GameObject;
				objDeckTitlePointOn[i].transform.parent					= objDeckTitlePointOn[0].transform.parent;
				objDeckTitlePointOn[i].transform.localPosition			= new Vector3( fScale, objDeckTitlePointOn[0].transform.localPosition.y, objDeckTitlePointOn[0].transform.localPosition.z );
				objDeckTitlePointOn[i].name								= "DeckTitle_Point_On_" + i;
				objDeckTitlePoint[i]									= GameObject.Instantiate( objDeckTitlePoint[0] ) as GameObject;
				objDeckTitlePoint[i].transform.parent					= objDeckTitlePoint[0].transform.parent;
				objDeckTitlePoint[i].transform.localPosition			= new Vector3( fScale, objDeckTitlePoint[0].transform.localPosition.y, objDeckTitlePoint[0].transform.localPosition.z );
				objDeckTitlePoint[i].name								= "DeckTitle_Point_" + i;
			}
			else
			{
				// Deck 0 is not cloned; its current local position becomes its target.
				DeckPos[i]												= Deck[i].transform.localPosition.Duplicate();
				objDeckTitlePointOn[i].transform.localPosition			= new Vector3( fScale, objDeckTitlePointOn[i].transform.localPosition.y, objDeckTitlePointOn[i].transform.localPosition.z );
				objDeckTitlePoint[i].transform.localPosition			= new Vector3( fScale, objDeckTitlePoint[i].transform.localPosition.y, objDeckTitlePoint[i].transform.localPosition.z );
			}
			fScale														+= nGroupIndexDist;
			// 部隊編成データの設定
			j															= 0;
			// Main members are packed from slot 0 in ValidList order, and each actor ID equals its
			// slot.
			foreach( FormationDataPlayer player in GameData.Instance.GetFormationData(i).formation.ValidList() )
			{
				__playerDataAll[j,i]									= new BattlePlayerData( player.player, player.posID );
				__playerDataAll[j,i].actorID.isPlayer					= true;
				__playerDataAll[j,i].actorID.nActorID					= j;
				j++;
			}
			// Sub members start at slot MAX_PLAYER_FORMATION, and both arguments of their
			// PlayerPosID are the deck index.
			j															= GameDefine.MAX_PLAYER_FORMATION;
			foreach( PlayerData subPlayer in GameData.Instance.GetFormationData(i).subMemberValidList() )
			{
				__playerDataAll[j,i]									= new BattlePlayerData( subPlayer, new PlayerPosID( i, i ) );
				__playerDataAll[j,i].actorID.isPlayer					= true;
				__playerDataAll[j,i].actorID.nActorID					= j;
				j++;
			}
			// Each deck gets a long-touch drag handler only once; the handler sends its messages
			// to this scene object.
			if( Deck[i].GetComponent<KTUIDragMove>() == null )
			{
				KTUIDragMove			dragMove							= Deck[i].AddComponent<KTUIDragMove>();
				dragMove.mouseProcessType								= MouseProcessType.LongTouch;
				dragMove.isCreateCollider								= false;
				dragMove.isFlashOnPush									= false;
				dragMove.messageReciever								= gameObject;
			}
		}
		// Loads deck 0 into the working copy. The -1 skips the save, because nothing has been
		// loaded yet.
		SetSelectPlayerData( -1, nDeckIndex );

		// A temporary selection left by another scene takes precedence over the saved one.
		int								nSelectFormation				= GameData.Instance.selfData.nSelectedFormation;
		if( 0 <= GameWorkData.Instance.nTempSelectedFormation )
		{
			nSelectFormation											= GameWorkData.Instance.nTempSelectedFormation;
		}

		// 部隊編成データの移動
		if( nUsableFormation <= nSelectFormation )
		{
			nSelectFormation											-= nStartIndex;
		}
		// The scroll is done as repeated right-arrow moves. bModePlayer is false so MoveDeck acts,
		// and bChangeScene is set so no tap is handled meanwhile. A selection of 2 gives two moves
		// and ends on deck 2.
		bChangeScene													= true;
		for( i=0; i<nSelectFormation; i++ )
		{
			nNextDeckIndex												= GetRightDeckIndex( nDeckIndex );
			bModePlayer													= false;
			MoveDeck();
			bModePlayer													= true;
		}
		bChangeScene													= false;
		// Pushes the current max cost to every deck and caches it.
		CostLimitRefresh();
		EnableRemoveAllButton();
	}
	public void OnDestroy()
	{
		_RemoveSelfFromCOMPONENTS();
		base.OnDestroy();
	}
	/// <summary>
	/// Decks are snapped to their targets here, so the first OnUpdate has nothing to ease. Input
	/// that was blocked for the scene switch is then re-enabled.
	/// </summary>
	protected override void OnStart()
	{
		base.OnStart();
		for( int i=0; i<nUsableFormation; i++ )
		{
			Deck[i].transform.localPosition						= DeckPos[i];
		}
		MouseManager_InputPlane.Instance.EnableKey( MouseManager_InputPlane.KeyDisableReason.SwitchScene );
		RefreshDeckTitleParam();
	}
	protected override void OnUpdate()
	{
		base.OnUpdate();
		ChangeTitleText();
		for( int i=0; i<nUsableFormation; i++ )
		{
			bool		bAnimation		= true;
			Vector3		vPos			= Vector3.zero;
			// The dragged deck is left where its drag handler puts it.
			if( Deck[i] == draggingDeck )
			{
				vPos					= Vector3.zero;
				bAnimation				= false;
			}
			else if( draggingDeck != null &&
					( draggingDeck.transform.localPosition.x > nGroupIndexDist && i == GetLeftDeckIndex( nDeckIndex ) ||
					  draggingDeck.transform.localPosition.x < -nGroupIndexDist && i == GetRightDeckIndex( nDeckIndex ) ) )
			{
				// Dragged more than 0.2 to the right, the current deck's left neighbour follows
				// the same offset; dragged more than 0.2 to the left, the right neighbour does.
				// This lets the next deck slide in with the finger.
				vPos					= DeckPos[i];
				vPos.x					+= draggingDeck.transform.localPosition.x;
			}
			else
			{
				vPos					= DeckPos[i];
			}
			if( bAnimation )
			{
				// Each frame moves a fraction 1 - 0.01^(3*dt) of the remaining distance, which
				// does not depend on frame rate. At 60 fps that is about 21% per frame, and after
				// one second only a millionth of the gap is left. Below 0.001 the deck snaps into
				// place.
				Vector3		vd				= vPos - Deck[i].transform.localPosition;
				if( vd.magnitude < 0.001f )
				{
					Deck[i].transform.localPosition	= vPos;
				}
				else
				{
					Deck[i].transform.localPosition					+= vd * ( 1.0f - Mathf.Pow( 0.01f, 3.0f * GameMath.DeltaTime() ) );
				}
			}
		}
		// Pushes a new max cost to every deck only when selfData's value differs from the cached
		// one.
		if( nMaxCost != GameData.Instance.selfData.nMaxCost )
		{
			CostLimitRefresh();
		}
	}
	/// <summary>
	/// Sets the title once, on the first update, from whichever special formation mode GameWorkData
	/// reports. In plain mode the title is left untouched, but the latch is still set.
	/// </summary>
	protected void ChangeTitleText()
	{
		if( bTitleChangeText == false )
		{
			if( GameWorkData.Instance.isEventFormation )
			{
				GameObjectExtension.ChangeText( objSceneMenuRoot.GetComponent<SceneMenuRoot>().objTitleText, "波状戦編成".Localize() );
			}
			else if( GameWorkData.Instance.isForceEventFormation )
			{
				GameObjectExtension.ChangeText( objSceneMenuRoot.GetComponent<SceneMenuRoot>().objTitleText, "強行戦編成".Localize() );
			}
			else if( GameWorkData.Instance.isExpeditionFormation )
			{
				GameObjectExtension.ChangeText( objSceneMenuRoot.GetComponent<SceneMenuRoot>().objTitleText, "遠征編成".Localize() );
			}
			else if( GameWorkData.Instance.isAssaultFormation )
			{
				GameObjectExtension.ChangeText( objSceneMenuRoot.GetComponent<SceneMenuRoot>().objTitleText, "突撃戦編成".Localize() );
			}
			bTitleChangeText			= true;
		}
	}
	/// <summary>
	/// Re-enables the button, then disables it again in three cases: the deck in view is locked in
	/// event mode (looked up as EVENT_FORMATION_RANDOM_START_NO plus the deck index), it is locked
	/// in assault mode, or it is the formation the expedition is using. MoveDeck calls this after
	/// every scroll.
	/// </summary>
	public void EnableRemoveAllButton()
	{
		var buttonRemoveAll												= objRemoveAllButton.GetComponent<KTUIButton>();
		buttonRemoveAll.disable											= false;
		if( GameData.Instance.eventWorkData != null && GameWorkData.Instance.isEventFormation && GameData.Instance.eventWorkData.IsLockedFormation(GameDefine.EVENT_FORMATION_RANDOM_START_NO+nDeckIndex) )
		{
			buttonRemoveAll.disable										= true;
		}
		if( GameWorkData.Instance.isAssaultFormation && GameWorkData.Instance.dataAssaultEvent.dbAssaultData.CheckDeckLocked( nDeckIndex ) )
		{
			buttonRemoveAll.disable										= true;
		}
		if( GameWorkData.Instance.isExpeditionFormation && GameWorkData.Instance.expedition.GetFormation() == GameDefine.MAX_FORMATION_EXPEDITION_START_INDEX+nDeckIndex )
		{
			buttonRemoveAll.disable										= true;
		}
	}
	/// <summary>
	/// Every deck recomputes its cost limit, and the value is cached so OnUpdate can skip the
	/// refresh until it changes.
	/// </summary>
	public void CostLimitRefresh()
	{
		int								i				= 0;
		for( i=0; i<nUsableFormation; i++ )
		{
			formationScript_all[i].UpdateMaxCost();
		}
		nMaxCost														= GameData.Instance.selfData.nMaxCost;
	}
	/// <summary>
	/// Redraws every deck's cost, expedition and bonus display from the table rather than the
	/// working copy. The deck in view must therefore have been saved first.
	/// </summary>
	public void ReloadPlayerData()
	{
		int								i				= 0;
		for( i=0; i<nUsableFormation; i++ )
		{
			formationScript_all[i].UpdateCost( GetTotalMemberNumDeckIndex(i), GetTotalCostDeckIndex(i) );
			formationScript_all[i].UpdateExpedition();
			formationScript_all[i].UpdateEventBonus();
			formationScript_all[i].ReloadPlayerData();
		}
	}
	/// <summary>
	/// Copies the first MAX_FORMATION_MEMBER working slots into the table column for nIndex. Only
	/// references are stored, so the table and the working copy share the same BattlePlayerData
	/// objects.
	/// </summary>
	public void SavePlayerData( int nIndex )
	{
		int								i				= 0;
		for( i=0; i<GameDefine.MAX_FORMATION_MEMBER; i++ )
		{
			__playerDataAll[i,nIndex]									= __playerData[i];
		}
	}
	/// <summary>
	/// Clear() runs first so the working array is reset before the deck's column is copied in.
	/// </summary>
	public void LoadPlayerData( int nIndex )
	{
		__playerData.Clear();
		int								i				= 0;
		for( i=0; i<GameDefine.MAX_FORMATION_MEMBER; i++ )
		{
			__playerData[i]												= __playerDataAll[i,nIndex];
		}
	}
	/// <summary>
	/// Flattens the table deck by deck: deck d, slot s lands at d * MAX_FORMATION_MEMBER + s. The
	/// caller must pass at least nUsableFormation * MAX_FORMATION_MEMBER entries.
	/// </summary>
	public void SetTempPlayerDataAll( ref BattlePlayerData[] TempplayerDataAll )
	{
		int									i				= 0;
		int									j				= 0;
		int									nA				= 0;
		for( i=0; i<nUsableFormation; i++ )
		{
			for( j=0; j<GameDefine.MAX_FORMATION_MEMBER; j++ )
			{
				TempplayerDataAll[nA++]								= __playerDataAll[j,i];
			}
		}
	}
	/// <summary>
	/// Saving must come before loading. Otherwise edits to the deck being left would be lost when
	/// the working copy is overwritten.
	/// </summary>
	public void SetSelectPlayerData( int nIndex, int nNextIndex )
	{
		if( nIndex >= 0 )
		{
			SavePlayerData( nIndex );
		}
		LoadPlayerData( nNextIndex );
	}
	/// <summary>
	/// Counts only main slots, so sub members never count toward the member limit. GetTotalCost
	/// below sums every slot, subs included.
	/// </summary>
	public int GetTotalMemberNum()
	{
		int								i				= 0;
		int								nNum			= 0;
		for( i=0; i<GameDefine.MAX_PLAYER_FORMATION; i++ )
		{
			if( playerData[i] != null && playerData[i].isValid() )
			{
				nNum++;
			}
		}
		return	nNum;
	}
	public int GetTotalCost()
	{
		int								i				= 0;
		int								nCost			= 0;
		for( i=0; i<playerData.Length; i++ )
		{
			if( playerData[i] != null && playerData[i].isValid() )
			{
				nCost												+= playerData[i].playerData.nCost;
			}
		}
		return	nCost;
	}
	/// <summary>
	/// Same counts as above, but read from the table for any deck instead of the working copy.
	/// </summary>
	public int GetTotalMemberNumDeckIndex( int nIndex )
	{
		int								i				= 0;
		int								nNum			= 0;
		for( i=0; i<GameDefine.MAX_PLAYER_FORMATION; i++ )
		{
			if( GetPlayerData(i,nIndex) != null && GetPlayerData(i,nIndex).isValid() )
			{
				nNum++;
			}
		}
		return	nNum;
	}
	public int GetTotalCostDeckIndex( int nIndex )
	{
		int								i				= 0;
		int								nCost			= 0;
		for( i=0; i<GameDefine.MAX_PLAYER; i++ )
		{
			if( GetPlayerData(i,nIndex) != null && GetPlayerData(i,nIndex).isValid() )
			{
				nCost												+= GetPlayerData(i,nIndex).playerData.nCost;
			}
		}
		return	nCost;
	}
	/// <summary>
	/// Returns false as soon as any deck has no main member.
	/// </summary>
	public bool isTotalMemberNotZero()
	{
		for( int i=0; i<nUsableFormation; i++ )
		{
			if( GetTotalMemberNumDeckIndex( i ) == 0 )
			{
				return	false;
			}
		}
		return	true;
	}
	/// <summary>
	/// Collects the unique IDs of main members across all decks and returns false at the first
	/// repeat. Sub members are not compared. The buffer holds MAX_FORMATION_MEMBER IDs per deck.
	/// </summary>
	public bool isSamePalyerNotPut()
	{
		int								i				= 0;
		int								j				= 0;
		int								k				= 0;
		int								nNum			= 0;
		ulong[]							uniqueID		= new ulong[nUsableFormation * GameDefine.MAX_FORMATION_MEMBER];
		for( k=0; k<nUsableFormation; k++ )
		{
			for( i=0; i<GameDefine.MAX_PLAYER_FORMATION; i++ )
			{
				if( GetPlayerData(i,k) != null && GetPlayerData(i,k).isValid() )
				{
					for( j=0; j<nNum; j++ )
					{
						if( uniqueID[j] == GetPlayerData(i,k).playerData.uniqueID )
						{
							return	false;
						}
					}
				uniqueID[nNum]									= GetPlayerData(i,k).playerData.uniqueID;
				nNum++;
				}
			}
		}
		return	true;
	}
	/// <summary>
	/// Returns false if any deck has more main members than GameFuncs.GetBattleMemberMax allows.
	/// </summary>
	public bool isTotalMemberNotOver()
	{
		for( int i=0; i<nUsableFormation; i++ )
		{
			if( GetTotalMemberNumDeckIndex( i ) > GameFuncs.GetBattleMemberMax() )
			{
				return	false;
			}
		}
		return	true;
	}
	/// <summary>
	/// Decks locked in event or assault mode are exempt. Any other deck whose cost, subs included,
	/// exceeds selfData's max makes this return false.
	/// </summary>
	public bool isTotalCostNotOver()
	{
		for( int i=0; i<nUsableFormation; i++ )
		{
			if( GameWorkData.Instance.isEventFormation &&
				GameData.Instance.eventWorkData != null &&
				GameData.Instance.eventWorkData.IsLockedFormation(GameDefine.EVENT_FORMATION_RANDOM_START_NO+i) )
			{
				continue;
			}
			else if( GameWorkData.Instance.isAssaultFormation &&
					    GameWorkData.Instance.dataAssaultEvent.dbAssaultData.CheckDeckLocked( i ) )
			{
				continue;
			}
			else if( GetTotalCostDeckIndex( i ) > GameData.Instance.selfData.nMaxCost )
			{
				return	false;
			}
		}
		return	true;
	}
	/// <summary>
	/// Saves the current deck and loads the next before nDeckIndex changes. It then records the
	/// matching expedition formation number, swaps formationScript and refreshes the markers.
	/// </summary>
	public void UpdateDeck()
	{
			SetSelectPlayerData( nDeckIndex, nNextDeckIndex );
			nDeckIndex													= nNextDeckIndex;
			if( GameWorkData.Instance.isExpeditionFormation )	GameWorkData.Instance.expedition.nSelectedFormation = GameDefine.MAX_FORMATION_EXPEDITION_START_INDEX + nDeckIndex;
			formationScript												= formationScript_all[nDeckIndex];
			RefreshDeckTitleParam();
	}
	/// <summary>
	/// Rebuilds the working copy from the pieces on screen. Board pieces are read line by line,
	/// column by column within a line, and packed from slot 0; sub pieces are packed from
	/// MAX_PLAYER_FORMATION. Each entry's actor ID is renumbered to its slot, so three pieces
	/// always occupy slots 0 to 2 whatever cells they sit in. The totals are redrawn and the deck
	/// is saved to the table.
	/// </summary>
	public void UpdatePlayerData()
	{
		int								i				= 0;
		int								j				= 0;
		int								k				= 0;
		for( i=0; i<playerData.Length; i++ )
		{
			playerData[i]												= null;
		}
		int								nMemberNum		= 0;
		int								nSubMemberNum	= GameDefine.MAX_PLAYER_FORMATION;
		for( k=0; k<GameDefine.MAX_FORMATION_LINE; k++ )
		{
			for( j=0; j<GameDefine.MAX_FORMATION_COLUMN; j++ )
			{
				if(	formationScript.playerScript[j,k] != null && formationScript.playerScript[j,k].battlePlayerData != null )
				{
					playerData[nMemberNum]								= formationScript.playerScript[j,k].battlePlayerData;
					playerData[nMemberNum].actorID.nActorID				= nMemberNum;
					nMemberNum++;
				}
			}
		}
		nSubMemberNum													= GameDefine.MAX_PLAYER_FORMATION;
		for( i=0; i<formationScript.SubPlayerScript.Length; i++ )
		{
			if( formationScript.SubPlayerScript[i] != null && formationScript.SubPlayerScript[i].battlePlayerData != null )
			{
				playerData[nSubMemberNum]							= formationScript.SubPlayerScript[i].battlePlayerData;
				playerData[nSubMemberNum].actorID.nActorID			= nSubMemberNum;
				nSubMemberNum++;
			}
		}
		formationScript.UpdateCost( GetTotalMemberNum(), GetTotalCost() );
		formationScript.UpdateExpedition();
		formationScript.UpdateEventBonus();
		SavePlayerData( nDeckIndex );
	}
	/// <summary>
	/// Empties the working copy and detaches the player from every piece of the deck in view. The
	/// display is then redrawn with zero totals and the empty deck is saved to the table.
	/// </summary>
	public void UpdatePlayerDataAllRemove()
	{
		int								i				= 0;
		for( i=0; i<playerData.Length; i++ )
		{
			playerData[i]												= null;
		}
		int								j				= 0;
		int								k				= 0;
		for( k=0; k<GameDefine.MAX_FORMATION_LINE; k++ )
		{
			for( j=0; j<GameDefine.MAX_FORMATION_COLUMN; j++ )
			{
				if(	formationScript.playerScript[j,k] != null && formationScript.playerScript[j,k].battlePlayerData != null )
				{
					formationScript.playerScript[j,k].battlePlayerData	= null;
				}
			}
		}
		for( i=0; i<formationScript.SubPlayerScript.Length; i++ )
		{
			if( formationScript.SubPlayerScript[i] != null && formationScript.SubPlayerScript[i].battlePlayerData != null )
			{
				formationScript.SubPlayerScript[i].battlePlayerData		= null;
			}
		}
		formationScript.UpdateCost( GetTotalMemberNum(), GetTotalCost() );
		formationScript.UpdateExpedition();
		formationScript.UpdateEventBonus();
		
		SavePlayerData( nDeckIndex );
	}
	/// <summary>
	/// Commits every deck to GameData, then drops the weapon snapshots, since the committed state
	/// is now the one to keep.
	/// </summary>
	public void ReflectFormationAll()
	{
		int								i				= 0;
		for( i=0; i<nUsableFormation; i++ )
		{
			ReflectFormation( i );
		}
		tempPlayerWeapon.Clear();
	}
	/// <summary>
	/// Replaces the saved deck with its table column. Main members are packed in slot order and
	/// keep their posID; sub members are stored from sub index 0. Entries without playerData are
	/// skipped.
	/// </summary>
	public void ReflectFormation( int nIndex )
	{
		int								i				= 0;
		GameData.Instance.GetFormationData(nIndex).formation.Clear();
		GameData.Instance.GetFormationData(nIndex).subMemberClear();
		int								nMemberNum		= 0;
		int								nSubMemberNum	= GameDefine.MAX_PLAYER_FORMATION;
		for( i=0; i<GameDefine.MAX_PLAYER_FORMATION; i++ )
		{
			if( GetPlayerData(i,nIndex) != null && GetPlayerData(i,nIndex).playerData != null )
			{
				GameData.Instance.GetFormationData(nIndex).formation[nMemberNum]	= new FormationDataPlayer();
				GameData.Instance.GetFormationData(nIndex).formation[nMemberNum].player	= GetPlayerData(i,nIndex).playerData;
				GameData.Instance.GetFormationData(nIndex).formation[nMemberNum].posID	= GetPlayerData(i,nIndex).posID;
				nMemberNum++;
			}
		}
		nMemberNum														= 0;
		nSubMemberNum													= GameDefine.MAX_PLAYER_FORMATION;
		for( i=nSubMemberNum; i<GameDefine.MAX_PLAYER; i++ )
		{
			if( GetPlayerData(i,nIndex) != null && GetPlayerData(i,nIndex).playerData != null )
			{
				GameData.Instance.GetFormationData(nIndex).setSubMember( nMemberNum, GetPlayerData(i,nIndex).playerData );
				nMemberNum++;
			}
		}
	}
	/// <summary>
	/// Restores the equipment recorded in tempPlayerWeapon for every slot whose current ID differs
	/// from its recorded one. A recorded item is first removed from whoever wears it now, then
	/// equipped on the player again. A recorded 0 clears the slot's ID instead.
	/// </summary>
	public void UndoWeapon()
	{
		int								i				= 0;
		for( i=0; i<tempPlayerWeapon.Length; i++ )
		{
			if( tempPlayerWeapon[i] != null )
			{
				PlayerData		tempPlayerData			= GameData.Instance.playerData.GetPlayerFromUniqueID( tempPlayerWeapon[i].uniqueID );
				// A record whose player can no longer be found by unique ID is skipped.
				if( tempPlayerData != null )
				{
					EquipItemData				tempItemData;
					if( tempPlayerWeapon[i].uWeaponID != tempPlayerWeapon[i].uBWeaponID )
					{
						if( tempPlayerWeapon[i].uBWeaponID > 0 )
						{
							tempItemData			= GameData.Instance.equipItemData.GetItemFromUniqueID( tempPlayerWeapon[i].uBWeaponID );
							// The restore happens only if the item is still a Weapon; the two sub
							// slots below require a SengokuEquip.
							EquipItemData.Weapon			temp				= tempItemData as EquipItemData.Weapon;
							if( temp != null )
							{
								PlayerData		tempBlendData			= GameData.Instance.playerData.GetEquipedData( tempItemData );
								if( tempBlendData != null )
								{
									tempBlendData.EraseEquip( (EquipItemData.Weapon)tempItemData );
								}
								tempPlayerData.equipedWeapon				= (EquipItemData.Weapon)tempItemData;
							}
						}
						else
						{
							tempPlayerData.uWeaponID					= 0;
						}
					}
					if( tempPlayerWeapon[i].uSWeaponID[0] != tempPlayerWeapon[i].uBSWeaponID[0] )
					{
						if( tempPlayerWeapon[i].uBSWeaponID[0] > 0 )
						{
							tempItemData			= GameData.Instance.equipItemData.GetItemFromUniqueID( tempPlayerWeapon[i].uBSWeaponID[0] );
							EquipItemData.SengokuEquip		temp				= tempItemData as EquipItemData.SengokuEquip;
							if( temp != null )
							{
								PlayerData		tempBlendData			= GameData.Instance.playerData.GetEquipedData( tempItemData );
								if( tempBlendData != null )
								{
									tempBlendData.EraseEquipSWeapon1( (EquipItemData.SengokuEquip)tempItemData );
								}
								tempPlayerData.equipedSWeapon1				= (EquipItemData.SengokuEquip)tempItemData;
							}
						}
						else
						{
							tempPlayerData.uSWeaponID[0]				= 0;
						}
					}
					if( tempPlayerWeapon[i].uSWeaponID[1] != tempPlayerWeapon[i].uBSWeaponID[1] )
					{
						if( tempPlayerWeapon[i].uBSWeaponID[1] > 0 )
						{
							tempItemData			= GameData.Instance.equipItemData.GetItemFromUniqueID( tempPlayerWeapon[i].uBSWeaponID[1] );
							EquipItemData.SengokuEquip		temp				= tempItemData as EquipItemData.SengokuEquip;
							if( temp != null )
							{
								PlayerData		tempBlendData			= GameData.Instance.playerData.GetEquipedData( tempItemData );
								if( tempBlendData != null )
								{
									tempBlendData.EraseEquipSWeapon2( (EquipItemData.SengokuEquip)tempItemData );
								}
								tempPlayerData.equipedSWeapon2				= (EquipItemData.SengokuEquip)tempItemData;
							}
						}
						else
						{
							tempPlayerData.uSWeaponID[1]				= 0;
						}
					}
				}
			}
			else
			{
				// The first empty record ends the scan.
				break;
			}
		}
	}
	/// <summary>
	/// Only decks that GameData reports as usable are compared.
	/// </summary>
	public bool isUpdateFormationAll()
	{
		int								i				= 0;
		for( i=0; i<nUsableFormation; i++ )
		{
			if( GameData.Instance.FormationIndexUsable( i ) && isUpdateFormation( i ) )
			{
				return	true;
			}
		}
		return	false;
	}
	/// <summary>
	/// Compares a table column with the saved deck. Each saved main member must appear in an
	/// unmatched main slot at the same posID, and each saved sub member must be the next unmatched
	/// occupied sub slot. Any working slot left unmatched at the end is a new member. Example:
	/// saved A at position P while the table has A at Q returns true at once.
	/// </summary>
	public bool isUpdateFormation( int nIndex )
	{
		bool[]							isCheckPlayer	= new bool[GameDefine.MAX_PLAYER];
		isCheckPlayer.Fill( false );
		int								i				= 0;
		for( i=0; i<GameDefine.MAX_PLAYER; i++ )
		{
			if( GetPlayerData(i,nIndex) != null && GetPlayerData(i,nIndex).playerData != null )
			{
				isCheckPlayer[i]	= true;
			}
		}
		foreach( FormationDataPlayer player in GameData.Instance.GetFormationData(nIndex).formation.ValidList() )
		{
			for( i=0; i<GameDefine.MAX_PLAYER_FORMATION; i++ )
			{
				if( GetPlayerData(i,nIndex) != null && isCheckPlayer[i] == true )
				{
					if( GetPlayerData(i,nIndex).playerData.uniqueID == player.player.uniqueID )
					{
						if( GetPlayerData(i,nIndex).posID != player.posID )
						{
							return	true;
						}
						else
						{
							isCheckPlayer[i]	= false;
							break;
						}
					}
				}
			}
			// Finishing the loop without a break means a saved main member is gone from the deck.
			if( i == GameDefine.MAX_PLAYER_FORMATION )
			{
				return	true;
			}
		}
		foreach( PlayerData subPlayer in GameData.Instance.GetFormationData(nIndex).subMemberValidList() )
		{
			// Subs are matched in order: the first unmatched occupied sub slot must hold this
			// saved sub member, so a reordering of subs counts as a change.
			for( i=GameDefine.MAX_PLAYER_FORMATION; i<GameDefine.MAX_PLAYER; i++ )
			{
				if( GetPlayerData(i,nIndex) != null && isCheckPlayer[i] == true )
				{
					if( GetPlayerData(i,nIndex).playerData.uniqueID == subPlayer.uniqueID )
					{
						isCheckPlayer[i]	= false;
						break;
					}
					else
					{
						return	true;
					}
				}
			}
			if( i == GameDefine.MAX_PLAYER )
			{
				return	true;
			}
		}
		// Any working slot still marked holds a member that is not in the saved data.
		return	( isCheckPlayer.CountHit( true ) > 0 ? true : false );
	}
	/// <summary>
	/// Maps a name built in OnAwake, such as Deck_3, to Deck[3]. Only the single character after
	/// the prefix is read, and a non-digit there makes int.Parse throw.
	/// </summary>
	public GameObject GetDeckObjectFromName( string name )
	{
		if( name.Length >= 5 && name.Substring( 0, 5 ) == "Deck_" )
		{
			return	Deck[int.Parse(name.Substring(5,1))];
		}
		else
		{
			return	null;
		}
	}
	/// <summary>
	/// Opens the grid selector when isOptimizedList is set, otherwise the classic selector. Both
	/// get the deck's remaining cost, its current cost and the working copy. Passing null means
	/// filling an empty slot.
	/// </summary>
	private void ChangePlayer( PlayerData player )
	{
		BattlePlayerData[]				TempPlayerDataAll;
		if( ClientSettingData.Instance.isOptimizedList )
		{
			scriptPlayerSelectGrid = KTUIRoot.PlayerSelectGrid( gameObject );
			
			int							nCostRemain, nCostNum;
			// The grid frees the replaced player's cost. With max cost 100, a total of 80 and a
			// replaced player costing 15, it gets 35 remaining and 65 as the cost of the others.
			nCostRemain			= GameData.Instance.selfData.nMaxCost - GetTotalCost();
			nCostNum			= GetTotalCost();
			if( player != null )
			{
				nCostRemain		+= player.nCost;
				nCostNum		-= player.nCost;
			}
			// In any special formation mode the selector also gets every deck's members, flattened
			// by SetTempPlayerDataAll. Otherwise it gets an array of the same size with every
			// entry null.
			TempPlayerDataAll								= new BattlePlayerData[GameDefine.MAX_PLAYER * nUsableFormation];
			if( GameWorkData.Instance.isEventFormation || GameWorkData.Instance.isForceEventFormation || GameWorkData.Instance.isExpeditionFormation || GameWorkData.Instance.isAssaultFormation )
			{
				SetTempPlayerDataAll( ref TempPlayerDataAll );
			}
			scriptPlayerSelectGrid.playerTarget				= player;
			scriptPlayerSelectGrid.nCostRemain				= nCostRemain;
			scriptPlayerSelectGrid.nCostNum					= nCostNum;
			scriptPlayerSelectGrid.subSetBattlePlayerData	= playerData;
			scriptPlayerSelectGrid.subSetBattlePlayerDataAll= TempPlayerDataAll;
			if( player == null )
			{
				// An empty slot has no one to release, so the release button is hidden.
				scriptPlayerSelectGrid.bShowReleaseButton		= false;
			}
		}
		else
		{
			scriptPlayerSelect			= KTUIRoot.PlayerSelect( gameObject );
			int						nCostRemain, nCostNum;
			// This path passes the remaining cost unchanged and only takes the replaced player's
			// cost out of the current total.
			nCostRemain				= GameData.Instance.selfData.nMaxCost - GetTotalCost();
			nCostNum				= GetTotalCost();
			if( player != null )
			{
				nCostNum			-= player.nCost;
			}
			TempPlayerDataAll								= new BattlePlayerData[GameDefine.MAX_PLAYER * nUsableFormation];
			if( GameWorkData.Instance.isEventFormation || GameWorkData.Instance.isForceEventFormation || GameWorkData.Instance.isExpeditionFormation || GameWorkData.Instance.isAssaultFormation )
			{
				SetTempPlayerDataAll( ref TempPlayerDataAll );
			}
			scriptPlayerSelect.SetMode_ChangePlayer( player, nCostRemain, nCostNum, playerData, TempPlayerDataAll );
		}
	}

	/// <summary>
	/// Shows a dungeon's bonus players in a list parented to this scene. Both callback method names
	/// are left empty and no overlay root is set.
	/// </summary>
	private void CreateExpeditionBonusPlayerPopup( int nDungeonID )
	{
		GameObject			objPlayerList	= GameObject.Instantiate( prefabExpeditionBonusPlayerList ) as GameObject;
		objPlayerList.transform.parent		= gameObject.transform;

		var listScript						= objPlayerList.GetComponent<PlayerSelectSMain>();
		listScript.methodSelected			= string.Empty;
		listScript.methodCanceled			= string.Empty;
		listScript.objectReciever 			= gameObject;
		listScript.overlayUIRoot			= null;
		listScript.SetMode_DisplayExpeditionBonusPlayer( nDungeonID );
	}

	/// <summary>
	/// Equipment changed, so every deck's cost and bonus display is redrawn from the table.
	/// </summary>
	public void OnPlayerWeaponCheange()
	{
		ReloadPlayerData();
	}

	protected void OnPlayerProtectSet()
	{
	}

	/// <summary>
	/// Opens the status list of the deck's players, sorted, starting at the selected piece's
	/// player. It is ignored while bChangeScene is set.
	/// </summary>
	public void PlayerMenu( bool isNoAnime = false )
	{
		if( !bChangeScene )
		{
			KTUIRoot.PlayerStatusList( formationScript.GetBattlePlayerListSorted(), playerSelectingScript.battlePlayerData, isNoAnime, false, 1, gameObject );
		}
	}
	public void PlayerMenuEquip( bool isNoAnime = false )
	{
		if( !bChangeScene )
		{
			KTUIRoot.PlayerStatus( playerEquip, isNoAnime, false, 1, gameObject, true );
		}
	}
	public void OnPlayerMenu_Cancel()
	{
	}
	public void CoutionWindowNumOver()
	{
	}
	/// <summary>
	/// Opens the deferred selector for the recorded piece: replace mode if it holds a player, add
	/// mode if it is empty.
	/// </summary>
	public void ClearWindowNumOver()
	{
		if( bOpenChangePlayer )
		{
			if( playerSelectingScript.battlePlayerData != null && playerSelectingScript.battlePlayerData.playerData != null )
			{
				ChangePlayer( playerSelectingScript.battlePlayerData.playerData );
			}
			else
			{
				ChangePlayer( null );
			}
			bOpenChangePlayer											= false;
		}
	}
	/// <summary>
	/// The parameter hides the playerData property; only its PlayerData is passed on.
	/// </summary>
	public void OnPlayerMenu_Change( BattlePlayerData playerData )
	{
		if( !bChangeScene && playerData != null )
		{
			ChangePlayer( playerData.playerData );
		}
	}
	/// <summary>
	/// Empties the selected piece, then rebuilds and saves the deck before the selection is
	/// cleared.
	/// </summary>
	public void OnPlayerMenu_Remove()
	{
		if( playerSelectingScript != null )
		{
			playerSelectingScript.battlePlayerData						= null;
			UpdatePlayerData();
			playerSelectingScript										= null;
			SoundManager.Instance.PlaySE( sePlayerChange, 1.0f, false, 0.0f );
		}
	}
	/// <summary>
	/// Records the tapped object's PlayerPieceBase, so obj must carry one. The selector opens in
	/// replace mode for an occupied piece and add mode for an empty one, and its result returns
	/// through OnSelectPlayer into CheckPlayer.
	/// </summary>
	public void OnPushPlayer( GameObject obj )
	{
		//オープン中ならタップ無効
		if( bChangeScene == true )
		{
			return;
		}
		playerSelectingScript														= obj.GetComponent<PlayerPieceBase>();
		if( playerSelectingScript.battlePlayerData != null && playerSelectingScript.battlePlayerData.playerData != null )
		{
			ChangePlayer( playerSelectingScript.battlePlayerData.playerData );
		}
		else
		{
			ChangePlayer( null );
		}

	}
	//プレイヤーの長押し
	public void OnPushLongPlayer( GameObject obj )
	{
		//オープン中ならタップ無効
		if( bChangeScene == true )
		{
			return;
		}
		//specialScriptIsBlock...
		if( ScriptController.Instance.IsRunScript() )
		{
			return;
		}

		// A long press opens the status list instead of the selector, and only for a piece that
		// holds a player. The piece stays recorded as selected either way.
		playerSelectingScript														= obj.GetComponent<PlayerPieceBase>();

		if( playerSelectingScript.battlePlayerData != null && !bChangeScene )
		{
			PlayerMenu();
		}
	}
	/// <summary>
	/// Sends the committed formation to the server and loads the reply into GameData. A caller that
	/// passes its own AsyncProcess can read isSuccess afterwards. With isAutoChangeScene false, the
	/// caller decides where to go next.
	/// </summary>
	private IEnumerator UpdatePlayerFormation( AsyncProcess asyncProcessbass = null, bool isAutoChangeScene = true )
	{
		AsyncProcess		asyncProcess			= null;
		if( asyncProcessbass != null )
		{
			asyncProcess	= asyncProcessbass;
		}
		else
		{
			asyncProcess	= new AsyncProcess();
		}
		
		// The index sent is -1 in any special formation mode and the deck in view otherwise.
		int		nSendIndex					= ( GameWorkData.Instance.isEventFormation || GameWorkData.Instance.isForceEventFormation || GameWorkData.Instance.isExpeditionFormation || GameWorkData.Instance.isAssaultFormation ? -1 : nDeckIndex );
		KTUIRoot.ShowProcessing( isFade: true );
		asyncProcess.Add( new AsyncProcess_Network<NetworkSendData_SetData_FormationData, NetworkRecieveData_SetData>( new NetworkSendData_SetData_FormationData( nSendIndex ) ) );
		yield return asyncProcess.WaitEnd();
		if( asyncProcess.isSuccess )
		{
			// isLoginGetData is raised only around RecieveData. nSelectedWarGod is saved before
			// the call and restored after it, so receiving the data does not change it.
			GameData.Instance.selfData.isLoginGetData	= true;
			var result	= ( asyncProcess.GetResult( 0 ) as AsyncProcess_ResultData_Network<NetworkRecieveData_SetData> );
			int tempWarGod = GameWorkData.Instance.nSelectedWarGod;
			GameData.Instance.RecieveData( result.recieveData.gd );
			GameWorkData.Instance.nSelectedWarGod = tempWarGod;
			GameData.Instance.selfData.isLoginGetData	= false;
			{
				var request = GameWorkData.Instance.ReadyBattleResource( GameWorkData.ReadyBattleResourceFlag.Player_NoRead );
				// Waits frame by frame for battle resources before hiding the processing overlay.
				while( request.isDone == false ) { yield return null; }
			}
			KTUIRoot.HideProcessing();
			// 一時的な保存時に設定したfindexを、no変更に伴って変更する
			if( GameWorkData.Instance.nTempSelectedFormation > -1 && bDecideButtonPush )
			{
				if( GameWorkData.Instance.isEventFormation )			GameWorkData.Instance.nTempSelectedFormation	= GameDefine.EVENT_FORMATION_RANDOM_START_NO + nDeckIndex;
				else if( GameWorkData.Instance.isForceEventFormation )	GameWorkData.Instance.nTempSelectedFormation	= 10 + nDeckIndex;
				else if( GameWorkData.Instance.isExpeditionFormation )	GameWorkData.Instance.nTempSelectedFormation	= GameDefine.MAX_FORMATION_EXPEDITION_START_INDEX + nDeckIndex;
				else if( GameWorkData.Instance.isAssaultFormation )		GameWorkData.Instance.dataAssaultEvent.selectFormation = GameWorkData.Instance.nTempSelectedFormation = 40 + nDeckIndex;
				else													GameWorkData.Instance.nTempSelectedFormation	= GameData.Instance.selfData.nSelectedFormation;
			}
			if( isAutoChangeScene )
			{
				// Returns to the calling screen when a temporary selection, a raid or force map,
				// assault mode or the expedition view is active; otherwise takes the normal decide
				// route.
				if( GameWorkData.Instance.nTempSelectedFormation > -1 || GameWorkData.Instance.bRaidMapFormation || GameWorkData.Instance.bForceMapFormation || GameWorkData.Instance.isAssaultFormation || GameWorkData.Instance.bExpeditionViewFormation )
				{
					GameController.Instance.SceneReply_SetupCorps_Formation_BackHome();
				}
				else
				{
					GameController.Instance.SceneReply_SetupCorpsFormation_Decide();
				}
			}
		}
		else
		{
			// On failure the overlay is hidden and the game goes to the title screen with the
			// error code.
			KTUIRoot.HideProcessing();
			GameController.Instance.SceneReply_Error_GotoTitle( asyncProcess.m_nErrorCode );
		}
	}

	/// <summary>
	/// Handles the scene's buttons by name as a coroutine, so confirmation dialogs can block until
	/// answered.
	/// </summary>
	public IEnumerator OnPushButton( string name )
	{
		// If the usable count changed since OnAwake, the deck arrays no longer match it, so the
		// scene is reloaded after a message.
		if( GameData.Instance.FormationUsableCount != nUsableFormation )
		{
			bDecideButtonPush					= true;
			KTUIYesNo.Blocked		yesNo		= new KTUIYesNo.Blocked();
			yield return StartCoroutine( yesNo.Message( "編成枠数が変わりました".Localize() ) );
			GameController.Instance.ChangeScene( GameController.GameScene.SetupCorpsFormation, true );
			yield break;
		}
		if( name == "Back" )
		{
			// A temporary selection is rewritten to this deck's number, using the same per-mode
			// offsets as after a commit (the plain deck index in plain mode), before returning.
			if( GameWorkData.Instance.nTempSelectedFormation > -1 )
			{
				bDecideButtonPush			= true;
				if( GameWorkData.Instance.isEventFormation )		GameWorkData.Instance.nTempSelectedFormation	= GameDefine.EVENT_FORMATION_RANDOM_START_NO + nDeckIndex;
				else if( GameWorkData.Instance.isForceEventFormation )	GameWorkData.Instance.nTempSelectedFormation	= 10 + nDeckIndex;
				else if( GameWorkData.Instance.isExpeditionFormation )	GameWorkData.Instance.nTempSelectedFormation	= GameDefine.MAX_FORMATION_EXPEDITION_START_INDEX + nDeckIndex;
				else if( GameWorkData.Instance.isAssaultFormation )		GameWorkData.Instance.nTempSelectedFormation	= 40 + nDeckIndex;
				else													GameWorkData.Instance.nTempSelectedFormation	= nDeckIndex;
				GameController.Instance.SceneReply_SetupCorps_Formation_BackHome();
			}
			else if( GameWorkData.Instance.bRaidMapFormation|| GameWorkData.Instance.bForceMapFormation || GameWorkData.Instance.isAssaultFormation || GameWorkData.Instance.bExpeditionViewFormation )
			{
				bDecideButtonPush			= true;
				GameController.Instance.SceneReply_SetupCorps_Formation_BackHome();
			}
			else
			{
				GameController.Instance.SceneReply_SetupCorpsFormation_Cancel();
			}
		}
		else if( name == "Decide" )
		{
			// The checks run in a fixed order and stop at the first failure: cost, member limit,
			// at least one member per deck (plain mode only), then no player in two decks (event
			// and assault modes only). Only when all pass is the formation committed and sent.
			if( !isTotalCostNotOver() )
			{
				KTUIRoot.Message( "いずれかの部隊がコストを\nオーバーしています。".Localize() );
			}
			else if( !isTotalMemberNotOver() )
			{
				KTUIRoot.Message( string.Format( "いずれかの部隊が最大人数をオーバーしています。".Localize(), GameFuncs.GetBattleMemberMax() ) );
			}
			else if( !GameWorkData.Instance.isEventFormation && !GameWorkData.Instance.isForceEventFormation && !GameWorkData.Instance.isExpeditionFormation && !GameWorkData.Instance.isAssaultFormation && !isTotalMemberNotZero() )
			{
				KTUIRoot.Message( string.Format( "いずれの部隊も１人は部隊に入れる必要があります。".Localize(), GameFuncs.GetBattleMemberMax() ) );
			}
			else
			{
				if( GameWorkData.Instance.isEventFormation || GameWorkData.Instance.isAssaultFormation )
				{
					if( !isSamePalyerNotPut() )
					{
						KTUIRoot.Message( string.Format( "同一の武将を複数の部隊に\n配置することはできません。".Localize(), GameFuncs.GetBattleMemberMax() ) );
						yield break;
					}
				}
				bDecideButtonPush			= true;
				ReflectFormationAll();
				yield return StartCoroutine( UpdatePlayerFormation() );
			}
		}
		else if( name == "LeftArrowButton" )
		{
			// The arrows scroll one deck; bModePlayer is false only for the duration of the
			// MoveDeck call.
			nNextDeckIndex = GetLeftDeckIndex( nDeckIndex );
			bModePlayer = false;
			MoveDeck();
			bModePlayer = true;
		}
		else if( name == "RightArrowButton" )
		{
			nNextDeckIndex = GetRightDeckIndex( nDeckIndex );
			bModePlayer = false;
			MoveDeck();
			bModePlayer = true;
		}
		else if( name == "Button_RemoveAll" )
		{
			// Removal happens only after a Yes in the blocking dialog, where Yes is the default
			// button.
			bool yesnoResult					= false;
			KTUIYesNo.Blocked		yesNo		= new KTUIYesNo.Blocked();
			yield return StartCoroutine( yesNo.YesNo( "この部隊に登録された武将を\n全て解除します\n\n本当によろしいですか？".Localize(), null ,KTUIYesNo.ButtonID.Yes) );
			yesnoResult							= yesNo.isYes;
			if( yesnoResult )
			{
				UpdatePlayerDataAllRemove();
			}
		}
		else if( name == "BonusPlayers" && GameWorkData.Instance.isExpeditionFormation )
		{
			CreateExpeditionBonusPlayerPopup( GameWorkData.Instance.nHome_SelectExpeditionDungeonID );
		}
	}
	/// <summary>
	/// Rotates DeckPos by one so the target deck lands in the centre slot, then switches the
	/// working copy through UpdateDeck. Nothing happens unless bModePlayer is false and the target
	/// differs from the current deck.
	/// </summary>
	protected void MoveDeck()
	{
		if( !bModePlayer && nNextDeckIndex != nDeckIndex )
		{
			int									i				= 0;
			Vector3								vMove			= Vector3.zero;
			// With two decks both neighbours are the same index, so this branch handles both
			// arrows.
			if( nNextDeckIndex == GetLeftDeckIndex( nDeckIndex ) )
			{
				vMove											= DeckPos[0];
				for( i=0; i<nUsableFormation; i++ )
				{
					if( i < nUsableFormation - 1 )
					{
						DeckPos[i]								= DeckPos[i+1];
					}
					else
					{
						DeckPos[i]								= vMove;
					}
					// Decks other than the current and the next jump straight to their new spot.
					// Those two are left to OnUpdate, so the visible swap is animated.
					if( i != nDeckIndex && i != nNextDeckIndex )
					{
						Deck[i].transform.localPosition			= DeckPos[i];
					}
				}
			}
			else if( nNextDeckIndex == GetRightDeckIndex( nDeckIndex ) )
			{
				// Example with 3 decks at x = 0, 6.4 and -6.4: a right move makes the targets
				// -6.4, 0 and 6.4. Deck 1 eases to the centre, deck 0 eases to the left, and deck
				// 2 jumps from the left to the right.
				vMove											= DeckPos[nUsableFormation-1];
				for( i=nUsableFormation-1; i>=0; i-- )
				{
					if( i > 0 )
					{
						DeckPos[i]								= DeckPos[i-1];
					}
					else
					{
						DeckPos[i]								= vMove;
					}
					if( i != nDeckIndex && i != nNextDeckIndex )
					{
						Deck[i].transform.localPosition			= DeckPos[i];
					}
				}
			}
			UpdateDeck();
		}
		// Reset even when nothing moved, so a later call does nothing until a new target is set.
		nNextDeckIndex											= nDeckIndex;

		EnableRemoveAllButton();
	}

	/// <summary>
	/// Enables or disables the mouse collider on every deck.
	/// </summary>
	public void SetColliderState( bool bEnable )
	{
		for( int i = 0; i < nUsableFormation; i++ )
		{
			MouseCollider collider = Deck[i].GetCollider();
			collider.enabled = bEnable;
		}
	}

	/// <summary>
	/// Shows the plain marker for every deck, then swaps it for the On marker on the deck in view.
	/// Each marker is looked up by the name given in OnAwake, with its array entry passed by ref as
	/// a cache.
	/// </summary>
	public void RefreshDeckTitleParam()
	{
		for( int i=0; i<nUsableFormation; i++ )
		{
			GameObjectExtension.FindFromNameInChildWithCache( gameObject, "DeckTitle_Point_" + i, ref objDeckTitlePoint[i] ).SetActive( true );
			GameObjectExtension.FindFromNameInChildWithCache( gameObject, "DeckTitle_Point_On_" + i, ref objDeckTitlePointOn[i] ).SetActive( false );
		}
		GameObjectExtension.FindFromNameInChildWithCache( gameObject, "DeckTitle_Point_" + nDeckIndex, ref objDeckTitlePoint[nDeckIndex] ).SetActive( false );
		GameObjectExtension.FindFromNameInChildWithCache( gameObject, "DeckTitle_Point_On_" + nDeckIndex, ref objDeckTitlePointOn[nDeckIndex] ).SetActive( true );
	}
	/// <summary>
	/// Wraps from the last deck to 0. The result is based on the nDeckIndex field, and every call
	/// in this class passes nDeckIndex as nIndex, so the two agree.
	/// </summary>
	public int GetRightDeckIndex( int nIndex )
	{
		int			nRetIndex;
		nRetIndex		= nDeckIndex + 1;
		if( nUsableFormation-1 < nRetIndex )
		{
			nRetIndex	= 0;
		}
		return	nRetIndex;
	}
	/// <summary>
	/// 0 wraps to the last deck, e.g. to 2 when there are three decks.
	/// </summary>
	public int GetLeftDeckIndex( int nIndex )
	{
		int			nRetIndex;
		nRetIndex		= nIndex - 1;
		if( 0 > nRetIndex )
		{
			nRetIndex	= nUsableFormation - 1;
		}
		return	nRetIndex;
	}
	/// <summary>
	/// Applies a selector result to the recorded piece. A player is placed with the piece's posID,
	/// and null empties the piece. The deck is then rebuilt and saved, and the selection is
	/// cleared.
	/// </summary>
	private IEnumerator CheckPlayer( PlayerData player )
	{
		if( playerSelectingScript != null )
		{
			//nullでなければ装備する
			if( player != null )
			{
				//遠征の派遣武将に選択された場合は警告
				if( GameWorkData.Instance.isExpeditionFormation )
				{
					for( int i=0; i<GameData.Instance.formationData.Length; i++ )
					{
						// Expedition formations themselves, from
						// MAX_FORMATION_EXPEDITION_START_INDEX through the next nine, are skipped,
						// so only membership in another usable formation triggers the warning.
						if( GameDefine.MAX_FORMATION_EXPEDITION_START_INDEX <= i && i < GameDefine.MAX_FORMATION_EXPEDITION_START_INDEX + 10 )
						{
							continue;
						}
						if( GameData.Instance.FormationIndexUsable( i ) && GameData.Instance.formationData[i] != null && GameData.Instance.formationData[i].isSet( player ) )
						{
							bool		isYes		= false;
							KTUIYesNo.Blocked		yesNo		= new KTUIYesNo.Blocked();
							yield return StartCoroutine( yesNo.YesNo( "この武将は他部隊に編成中です。\n遠征中は魔境に出撃できませんが\nよろしいですか？".Localize(), null ,KTUIYesNo.ButtonID.Yes) );
							isYes		= yesNo.isYes;
							// Declining leaves the piece selected, changes nothing and plays no
							// sound.
							if( !isYes )
							{
								yield break;
							}
							break;
						}
					}
				}
				BattlePlayerData			battlePlayer;
				battlePlayer												= new BattlePlayerData( player, playerSelectingScript.posID );
				battlePlayer.actorID.isPlayer								= true;
				// Actor ID 0 is provisional; UpdatePlayerData renumbers it to its slot.
				battlePlayer.actorID.nActorID								= 0;
				playerSelectingScript.battlePlayerData						= battlePlayer;
			}
			else
			{
				playerSelectingScript.battlePlayerData						= null;
			}
			UpdatePlayerData();
			playerSelectingScript											= null;
		}
		// The sound plays even when no piece was pending.
		SoundManager.Instance.PlaySE( sePlayerChange, 1.0f, false, 0.0f );
		yield break;
	}
	
	/// <summary>
	/// Each overload matches a different selector's result type. This one takes element 0, so the
	/// array must not be empty.
	/// </summary>
	public void OnSelectPlayer( PlayerData[] result )
	{
		StartCoroutine( CheckPlayer( result[0] ) );
	}
	public void OnSelectPlayer( SelectDlgBase<PlayerFrameN, PlayerData>.Result result )
	{
		StartCoroutine( CheckPlayer( result.item ) );
	}
	public void OnSelectPlayer( SelectDlgBase<PlayerFrameSN_ListItem, PlayerData>.Result result )
	{
		StartCoroutine( CheckPlayer( result.item ) );
	}
	/// <summary>
	/// Drops the pending piece so a late result has nothing to apply to.
	/// </summary>
	public void OnCancelSelectPlayer()
	{
		if( playerSelectingScript != null )
		{
			playerSelectingScript										= null;
		}
	}
	/// <summary>
	/// Commits and sends without changing scene. On failure the wait object gets false and the
	/// error code. isDone is set last in every case, so a poller sees the result fields filled
	/// first.
	/// </summary>
	private IEnumerator SaveFormationInside( ScriptData.Tag_Base.ProcessData_WaitProcess waitProcess )
	{
		ReflectFormationAll();
		AsyncProcess		asyncProcess	= new AsyncProcess();
		yield return StartCoroutine( UpdatePlayerFormation( asyncProcessbass: asyncProcess, isAutoChangeScene: false ) );
		if( !asyncProcess.isSuccess )
		{
			waitProcess.result							= false;
			waitProcess.nErrorCode						= asyncProcess.m_nErrorCode;
		}
		waitProcess.isDone								= true;
	}
	/// <summary>
	/// Returns at once; the caller polls isDone on the returned object.
	/// </summary>
	public ScriptData.Tag_Base.ProcessData_WaitProcess SaveFormation()
	{
		var					result					= new ScriptData.Tag_Base.ProcessData_WaitProcess();
		StartCoroutine( SaveFormationInside( result ) );
		return ( result );
	}
	/// <summary>
	/// Starts the save-or-discard coroutine and stores it in the returned object so the caller can
	/// wait on it.
	/// </summary>
	public ChangeSceneResult_WaitCoroutine ChangeSceneResult_UpdatePlayerFormation( bool isGoTitleIfError = true )
	{
		var					result					= new ChangeSceneResult_WaitCoroutine();
		result.coroutine							= StartCoroutine( ChangeSceneResult_UpdatePlayerFormation_Inside( result, isGoTitleIfError: isGoTitleIfError ) );
		return ( result );
	}
	/// <summary>
	/// Runs only when edits are pending. The user is asked to save; on Yes the Decide checks run
	/// before committing. On No the user is asked again to discard. Every refusal or failed check
	/// reports NG and keeps the user on the scene.
	/// </summary>
	private IEnumerator ChangeSceneResult_UpdatePlayerFormation_Inside( ChangeSceneResult_WaitCoroutine waitCoroutine, bool isGoTitleIfError )
	{
		bool isOK = false;
		if( isUpdateFormationAll() )
		{
			KTUIYesNo.Blocked		yesNo		= new KTUIYesNo.Blocked();
			yield return StartCoroutine( yesNo.YesNo( "いずれかの部隊の配置が変更されています。\n\n変更を保存します。\nよろしいですか？".Localize(), null ,KTUIYesNo.ButtonID.Yes) );
			isOK = yesNo.isYes;
		}
		if( isOK )
		{
			// Every failure re-enables taps, clears bDecideButtonPush and reports NG so the scene
			// stays open.
			if( !isTotalCostNotOver() )
			{
				bChangeScene					= false;
				KTUIRoot.Message( "いずれかの部隊がコストを\nオーバーしています。".Localize() );
				waitCoroutine.result			= ExMonoBehaviour.ChangeSceneResult.NG;
				bDecideButtonPush				= false;
			}
			else if( !isTotalMemberNotOver() )
			{
				bChangeScene					= false;
				KTUIRoot.Message( string.Format( "いずれかの部隊が最大人数をオーバーしています。".Localize(), GameFuncs.GetBattleMemberMax() ) );
				waitCoroutine.result			= ExMonoBehaviour.ChangeSceneResult.NG;
				bDecideButtonPush				= false;
			}
			else if( !GameWorkData.Instance.isEventFormation && !GameWorkData.Instance.isForceEventFormation && !GameWorkData.Instance.isExpeditionFormation && !GameWorkData.Instance.isAssaultFormation && !isTotalMemberNotZero() )
			{
				bChangeScene					= false;
				KTUIRoot.Message( string.Format( "いずれの部隊も１人は部隊に入れる必要があります。".Localize(), GameFuncs.GetBattleMemberMax() ) );
				waitCoroutine.result			= ExMonoBehaviour.ChangeSceneResult.NG;
				bDecideButtonPush				= false;
			}
			else
			{
				if( GameWorkData.Instance.isEventFormation || GameWorkData.Instance.isAssaultFormation )
				{
					if( !isSamePalyerNotPut() )
					{
						bChangeScene			= false;
						KTUIRoot.Message( string.Format( "同一の武将を複数の部隊に\n配置することはできません。".Localize(), GameFuncs.GetBattleMemberMax() ) );
						waitCoroutine.result	= ExMonoBehaviour.ChangeSceneResult.NG;
						bDecideButtonPush		= false;
						yield break;
					}
				}
				//「決定」タグが実行されていない場合は、一時保存を削除。（備考：遠征から出撃できない時間なのに編成更新が起きるのに、部隊編成のiTween完了待ちでOnEndが実行されていないと、キャンセル時に一時保存が残ってしまう対策）
				if( !bDecideButtonPush )						GameWorkData.Instance.ClearTempSelectFormation();
				// The result is OK once the send coroutine returns. A failed send is handled
				// inside UpdatePlayerFormation, which sends the game to the title screen.
				ReflectFormationAll();
				{
					AsyncProcess		asyncProcess		= new AsyncProcess();
					yield return StartCoroutine( UpdatePlayerFormation( asyncProcess, isAutoChangeScene: false ) );
					waitCoroutine.result				= ExMonoBehaviour.ChangeSceneResult.OK;
				}
				// Only three mode flags are cleared here; isAssaultFormation is left as it is.
				if( !bDecideButtonPush )
				{
					GameWorkData.Instance.isEventFormation			= false;
					GameWorkData.Instance.isForceEventFormation		= false;
					GameWorkData.Instance.isExpeditionFormation		= false;
				}
			}
		}
		else
		{
			// Declining to save is refused outright while any deck is over cost.
			if( !isTotalCostNotOver() )
			{
				bChangeScene					= false;
				KTUIRoot.Message( "いずれかの部隊がコストを\nオーバーしています。\n部隊編成を見直してください。".Localize() );
				waitCoroutine.result			= ExMonoBehaviour.ChangeSceneResult.NG;
				bDecideButtonPush				= false;
			}
			else
			{
				// Confirming the discard restores snapshotted equipment through UndoWeapon and
				// lets the scene change go ahead.
				if( isUpdateFormationAll() )
				{
					KTUIYesNo.Blocked		yesNo		= new KTUIYesNo.Blocked();
					yield return StartCoroutine( yesNo.YesNo( "変更を保存せずに\n別画面に移動します。\n\n本当によろしいですか？".Localize(), null ,KTUIYesNo.ButtonID.Yes) );
					isOK = yesNo.isYes;
				}
				if( isOK )
				{
					if( !bDecideButtonPush )
					{
						GameWorkData.Instance.ClearTempSelectFormation();
						GameWorkData.Instance.isEventFormation			= false;
						GameWorkData.Instance.isForceEventFormation		= false;
						GameWorkData.Instance.isExpeditionFormation		= false;
					}
					UndoWeapon();
					waitCoroutine.result				= ExMonoBehaviour.ChangeSceneResult.OK;
				}
				else
				{
					bChangeScene					= false;
					waitCoroutine.result			= ExMonoBehaviour.ChangeSceneResult.NG;
					bDecideButtonPush				= false;
				}
			}
		}
	}
	/// <summary>
	/// Called when leaving. Unsaved edits hand over to the save-or-discard coroutine and set
	/// bChangeScene so no tap interferes. Without edits, the saved decks' cost is checked unless
	/// the user has just committed.
	/// </summary>
	public override ExMonoBehaviour.ChangeSceneResult OnChangeScene()
	{
		if( isUpdateFormationAll() )
		{
			bChangeScene						= true;
			return ChangeSceneResult_UpdatePlayerFormation( isGoTitleIfError: true );
		}

		// 保存した部隊のコストチェック
		if( !isTotalCostNotOver() && !bDecideButtonPush )
		{
			bChangeScene							= false;
			KTUIRoot.Message( "いずれかの部隊がコストを\nオーバーしています。".Localize() );
			return ExMonoBehaviour.ChangeSceneResult.NG;
		}
		// Mode flags are cleared unless a commit was made while returning to a temporary
		// selection, a raid or force map, or the expedition view.
		if( !bDecideButtonPush ||
			( bDecideButtonPush && GameWorkData.Instance.nTempSelectedFormation < 0 && !GameWorkData.Instance.bRaidMapFormation && !GameWorkData.Instance.bForceMapFormation && !GameWorkData.Instance.bExpeditionViewFormation ) )
		{
			GameWorkData.Instance.isEventFormation			= false;
			GameWorkData.Instance.isForceEventFormation		= false;
			GameWorkData.Instance.isExpeditionFormation		= false;
			GameWorkData.Instance.isAssaultFormation		= false;
		}
		//「決定」タグが実行されていない場合は、一時保存を削除。（備考：遠征から出撃できない時間なのに編成更新が起きるのに、部隊編成のiTween完了待ちでOnEndが実行されていないと、キャンセル時に一時保存が残ってしまう対策）
		if( !bDecideButtonPush )						GameWorkData.Instance.ClearTempSelectFormation();

		return ExMonoBehaviour.ChangeSceneResult.OK;
	}
	/// <summary>
	/// Help text is split on tabs and localized.
	/// </summary>
	public override string GetHelpMessage()
	{
		return	"出撃する部隊の編成を行います。\t武将の詳細画面から装備の変更も可能です。\t".Localize();
	}
	/// <summary>
	/// Rebuilds and saves the deck after the status screen closes, so changes made there reach the
	/// cost display.
	/// </summary>
	public void OnPlayerStatusExit()
	{
		UpdatePlayerData();
	}
	/// <summary>
	/// Registration in ScriptData.Tag_Save.COMPONENTS lets code that walks that list reach this
	/// instance.
	/// </summary>
	private void _AddSelfToCOMPONENTS()
	{
		ScriptData.Tag_Save.COMPONENTS.Add( this );
	}
	private void _RemoveSelfFromCOMPONENTS()
	{
		ScriptData.Tag_Save.COMPONENTS.Remove( this );
	}
}
