/*
 * Runs the assault-event result screen. On start it labels the four order rewards and slides in
 * the cleared ones. A per-frame state machine then waits for the intro animation, plays a reward
 * effect, waits out the slide timings, and reveals dropped characters and items one at a time into
 * two list boxes. Reveals pause while a status window for a new drop is open or a rarity effect is
 * tracked, and the status exit callbacks lift that pause. The shortcut button finishes the slides
 * and opens every remaining drop at once; the final state enables Cancel.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BattleReport_Assault : ExMonoBehaviour
{
	/// <summary>
	/// OnStart moves to StartAnime, and OnUpdate then advances through StartAnimeWait, RewardAnime
	/// and DropAnime to Num, which is handled by the default branch.
	/// </summary>
	private enum State
	{
		Wait = -1,

		None = 0,
		StartAnime,
		StartAnimeWait,
		RewardAnime,
		DropAnime,
		Num,
	}
	/// <summary>
	/// Used three ways: as the pause after the reward effect, as the base length of RewardAnime,
	/// and as the minimum gap between two drop reveals.
	/// </summary>
	private const float fStartWait = 0.4f;
	private const float fRewardAnimeLength = 0.4f;
	/// <summary>
	/// Stagger per cleared order; with two cleared orders their slides start 0.6 and 0.8 seconds
	/// after OnStart.
	/// </summary>
	private const float fRewardAnimeDelay = 0.2f;

	State m_eState;

	/// <summary>
	/// Shared timer for the timed states; it is reset to zero on every state change and after each
	/// reveal.
	/// </summary>
	float m_fTime;

	/// <summary>
	/// Combined drop index: characters occupy 0 to player count minus one, and items follow, offset
	/// by the player count.
	/// </summary>
	int m_nAnimeCount;

	/// <summary>
	/// Lets the first visible drop open at once, without waiting for fStartWait.
	/// </summary>
	bool m_bFirstDrop = true;
	/// <summary>
	/// Set when a status window opens for a new drop; it blocks further reveals and the move to Num
	/// until an exit callback clears it.
	/// </summary>
	bool m_bWait;

	/// <summary>
	/// Count of cleared orders from OnStart; it sets how long RewardAnime lasts.
	/// </summary>
	int m_nEnableRewardNum;
	
	public GameObject objShortcutButton;
	public GameObject objStartButton;
	
	public GameObject playerDropListItem;
	public KTUIListBox playerDropListUI;
	
	public GameObject equipDropListItem;
	public GameObject consumableDropListItem;
	
	public KTUIListBox itemDropListUI;
	
	/// <summary>
	/// Slot n holds the object named "Reward" + (n + 1), found in OnStart.
	/// </summary>
	public GameObject[] aObjOrder = new GameObject[ 4 ];	// 順序報酬ごとのオブジェクト
	public GameObject[] aObjOrderClear = new GameObject[ 4 ];	// 順序報酬クリアごとのオブジェクト
	
	public GameObject objDropPlayerNum;
	public GameObject objDropItemNum;
	
	/// <summary>
	/// Filled by position through name lookups in ShowStatus and the protect callbacks, not by
	/// OpenDropItem.
	/// </summary>
	public GameObject[] aObjPlayerList = new GameObject[ 128 ];
	public GameObject[] aObjEquipItemList = new GameObject[ 128 ];
	public GameObject[] aObjConsumableList = new GameObject[ 128 ];
	
	public GameObject[] aObjWarGodList = new GameObject[ 4 ];
	
	/// <summary>
	/// Running totals written to the DropPlayerNum and DropItemNum labels; each opened frame adds
	/// one.
	/// </summary>
	int nDropPlayerCount;
	int nDropItemCount;
	
	/// <summary>
	/// Holds only the most recent effect; each new reward or open effect overwrites the reference.
	/// </summary>
	GameObject objectEffect;
	public GameObject PrefabEffect;
	
	GameObject objectOpenEffect;
	public GameObject PrefabOpenEffect;
	
	bool m_bStartAnime;
	
	public AudioClip SE_ClearBonus;
	public AudioClip SE_ClearBonusOpenWindow;
	public AudioClip SE_Open;
	
	public GameObject PrefabGacyaStar3Effect;
	public GameObject PrefabGacyaStar4Effect;
	public AudioClip seRare3;
	public AudioClip seRare4;
	/// <summary>
	/// Status of the rarity 3 or 4 effect being tracked; DropAnime waits until it reports finished,
	/// and the exit callbacks force it finished.
	/// </summary>
	AnimationStatus statusAnimation;
		
	[HideInInspector]
	public TorophyData torophyData;

	// オーバーライドで戦果画面に渡すデータ
	public BattleReportData brdOverride;

	/// <summary>
	/// Receives "OnStartButtonNext" through SendMessage when Cancel or CancelLayer closes the
	/// screen, so it must be set before then.
	/// </summary>
	public GameObject objMessageReciever
	{
		get;
		set;
	}

	BattleReportData brd
	{
		// Every drop query reads through this property, so setting brdOverride redirects the whole
		// screen to other data.
		get { return brdOverride != null ? brdOverride : GameData.Instance.battleReportData; }
	}

	protected override void	OnAwake()
	{
		base.OnAwake();
	}
	
	protected override void	OnStart()
	{
		base.OnStart();
		
		m_eState = State.StartAnime;
		m_nAnimeCount = 0;

		// i stays one ahead of n, so "Reward" + i names Reward1 to Reward4 and aObjOrder[i - 1] is
		// the same slot as aObjOrder[n].
		int i = 1;
		for( int n=0; n<4; ++n )
		{
			ConstAssaultOrder assaultOrder = ConstData.Instance.assaultOrder[ GameWorkData.Instance.dataAssaultEvent.dbAssaultData.OrderID( n ) ];
			gameObject.FindFromNameInChildWithCache( "Reward" + i, ref aObjOrder[ n ] );
			aObjOrder[ i - 1 ].FindFromNameInChild( "RewardLabel" ).ChangeText( assaultOrder.name );
			// Only cleared orders show their Clear child and get a slide; the delay grows with the
			// running count, so they slide in one after another.
			if ( assaultOrder.isClear() )
			{
				m_nEnableRewardNum++;
				
				aObjOrder[ n ].FindFromNameInChildWithCache( "Clear", ref aObjOrderClear[ n ] ).SetActive( true );
				
				// アニメーション
				AddAnimation( aObjOrderClear[ n ], 0.4f + BattleReport_Assault.fRewardAnimeDelay * m_nEnableRewardNum );
			}

			++i;
		}

		// Cancel stays disabled through the whole sequence; the default branch of OnUpdate turns
		// it back on.
		gameObject.FindFromNameInChildWithCache( "Cancel", ref objStartButton );
		KTUIButton	ktStartButton = objStartButton.GetComponent< KTUIButton >();
		ktStartButton.SetButtonDisableOnly();

		SoundManager.Instance.PlaySE(SE_ClearBonusOpenWindow, 1);
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		switch ( m_eState )
		{
		// Proceeds when the AnimationShow component reports finished, or when it has been seen
		// once (m_bStartAnime) and is later no longer found.
		case State.StartAnime:
			AnimationShow animationShow = gameObject.GetComponent< AnimationShow >();
			if ( animationShow != null ) {
				m_bStartAnime = true;
				if ( animationShow.GetStatus().isFinish )
				{
					ShowEffect ();
				}
			} else if ( m_bStartAnime ) {
				ShowEffect ();
			}
			break;
			
		// Holds for fStartWait (0.4 s) after the reward effect before starting the reward wait.
		case State.StartAnimeWait:
			m_fTime += GameMath.DeltaTime();
			if ( m_fTime >= BattleReport_Assault.fStartWait )
			{
				m_eState = State.RewardAnime;
				m_fTime = 0;
			}
			break;
			
		case State.RewardAnime:
			// Waits 0.4 s plus 0.2 s per cleared order from the time this state began; with three
			// cleared orders, that is 1.0 s.
			if ( m_fTime < BattleReport_Assault.fStartWait + BattleReport_Assault.fRewardAnimeDelay * m_nEnableRewardNum )
			{
				m_fTime += GameMath.DeltaTime();
			}
			else {
				m_eState = State.DropAnime;
				m_fTime = 0;
			}
			break;
			
		case State.DropAnime:
			
			// Skips hidden or empty entries, so m_nAnimeCount always points at the next drop that
			// will actually be shown.
			m_nAnimeCount = GetDropNextIndex( m_nAnimeCount );
			if ( m_nAnimeCount < brd.GetTotalCount( eDropType ) )
			{
				m_fTime += GameMath.DeltaTime();
				
				// After the first drop, a reveal needs 0.4 s of elapsed time, no tracked rarity
				// effect still playing, and no open status window.
				if( m_bFirstDrop || 
					( m_fTime >= BattleReport_Assault.fStartWait && 
					  ( statusAnimation == null || 
					    ( statusAnimation != null && statusAnimation.isFinish ) ) && 
					  !m_bWait ) )
				{
					m_bFirstDrop = false;
					// Cleared so OpenDropItem may start a new rarity effect, because it only
					// starts one while statusAnimation is null.
					statusAnimation = null;
					
					m_fTime = 0;
					
					OpenDropItem( m_nAnimeCount );
					
					m_nAnimeCount ++;
				}

			}
			else
			{
				// When all drops are out, the move to Num waits until a status window opened for
				// the last drop has closed.
				if ( !m_bWait ) {
					m_fTime = 0;
					m_eState = State.Num;
				}
			}
			break;

		// Runs on every frame in Num: it hides the shortcut button and re-enables Cancel.
		default:
			gameObject.FindFromNameInChildWithCache( "Button_Shortcut" , ref objShortcutButton );
			objShortcutButton.SetActive( false );

			gameObject.FindFromNameInChildWithCache( "Cancel" , ref objStartButton );
			KTUIButton	ktStartButton = objStartButton.GetComponent<KTUIButton>();
			ktStartButton.enable = true;			// 有効化
			break;
		}
	}

	/// <summary>
	/// Spawns the reward effect as a child of this screen at local (0, 5, 1), plays the clear bonus
	/// sound, and starts StartAnimeWait with the timer at zero.
	/// </summary>
	void ShowEffect()
	{
		// 報酬もらうエフェクト
		objectEffect = Instantiate( PrefabEffect ) as GameObject;
		objectEffect.transform.parent = transform;
		objectEffect.transform.localPosition = new Vector3( 0f, 5f, 1f );
		objectEffect.transform.localScale = new Vector3( 0.01f, 0.01f, 1.0f );
		objectEffect.SetLayerChildAll( gameObject , 0 );
		
		SoundManager.Instance.PlaySE( SE_ClearBonus , 1.0f );
		
		m_eState = State.StartAnimeWait;
		m_fTime += GameMath.DeltaTime();
		m_fTime = 0;
	}

	/// <summary>
	/// Attaches a slide that starts after fTime seconds, runs 0.4 s over a (6.4, 0) offset with the
	/// scroll sound, and calls UpdateProcess once right after it is set up.
	/// </summary>
	AnimationSlide AddAnimation( GameObject obj, float fTime )
	{
		AnimationSlide animationSlide = obj.AddComponent< AnimationSlide >();
		
		animationSlide.animeDelay = fTime;
		animationSlide.animeLength = BattleReport_Assault.fRewardAnimeLength;
		animationSlide.posAnime = new Vector2(6.4f, 0f);
		animationSlide.se_Slide = SE_ID.Global_Scroll;
		
		animationSlide.UpdateProcess();

		return animationSlide;
	}

	/// <summary>
	/// Jumps an unfinished slide straight to its end; it does nothing when there is no slide or it
	/// has already finished.
	/// </summary>
	void FinishAnimation( GameObject obj )
	{
		AnimationSlide animationSlide = obj.GetComponent< AnimationSlide >();
		if ( animationSlide != null && ! animationSlide.isFinish ) {
			animationSlide.FinishAnime();
		}
	}

	/// <summary>
	/// Looks up each of the four order slots' Clear child and finishes its slide, so the shortcut
	/// can skip the order animations.
	/// </summary>
	void SetAnimationEnd()
	{
		for( int i=0; i<4; ++i )
		{
			// Guards the index against a shorter inspector-assigned array.
			if ( i < aObjOrderClear.Length ) {
				gameObject.FindFromNameInChildWithCache( "Reward" + i, ref aObjOrder[ i ] ).FindFromNameInChildWithCache( "Clear", ref aObjOrderClear[ i ] );
				if ( aObjOrderClear[ i ] != null ) {
					FinishAnimation( aObjOrderClear[ i ] );
				}
			}
		}
	}

	/**
	ドロップ表示切り替え
	*/
	bool IsShowDropType( int nType )
	{
		// Only entries whose drop type is Assault are shown on this screen.
		return nType == ( int )BattleReportData.DropType.Assault;
	}
	
	BattleReportData.DropType eDropType{ get{ return BattleReportData.DropType.Assault;  } }

	/**
	表示を行う次のインデックス取得
	*/
	int GetDropNextIndex( int nOpenIndex )
	{
		int nPlayerCount = brd.GetPlayerCount( eDropType );
		int nItemCount = brd.GetItemCount( eDropType );
		
		int i;
		for ( i = nOpenIndex; i < nPlayerCount + nItemCount; ++i )
		{
			if ( i < nPlayerCount )
			{
				int iIndex = brd.GetPlayerIndex( eDropType, i );
				uint unUniqueID = brd.aunPlayerUniqueID[ iIndex ];
				if ( unUniqueID > 0 && IsShowDropType( brd.anPlayerDropType[ iIndex ] ) )
				{
					return i;
				}
			}
			else
			{
				int iIndex = brd.GetItemIndex( eDropType, ( i - nPlayerCount ) );
				uint unUniqueID = brd.aunItemUniqueID[ iIndex ];
				if ( unUniqueID > 0 && IsShowDropType( brd.anItemDropType[ iIndex ] ) )
				{
					return i;
				}
			}
		}
		
		return i;
	}

	/**
	ドロップ展開
	*/
	void OpenDropItem( int nOpenIndex, bool isSkip = false )
	{
		int nPlayerCount = brd.GetPlayerCount( eDropType );
		int nItemCount = brd.GetItemCount( eDropType );
		
		int i = 0;
		int nLopCount = 0;
		
		for ( i = 0; i < nPlayerCount; ++i )
		{
			int iIndex = brd.GetPlayerIndex( eDropType, i );
			uint unUniqueID = brd.aunPlayerUniqueID[ iIndex ];
			if ( unUniqueID > 0 && IsShowDropType( brd.anPlayerDropType[ iIndex ] ) )
			{
				if ( i == nOpenIndex )
				{
					// Spawned far off to the left before being added to the list; its name,
					// numbered by character position from 1, is how ShowStatus and
					// OnPlayerProtectSet find it later.
					GameObject obj = Instantiate( playerDropListItem, new Vector3( -10000f, 0f, 0f ), Quaternion.identity ) as GameObject;
					obj.name = "PlayerFrameSN" + ( i + 1 );
					KTUIListBox.ReplaceButtonWithListButton( obj, gameObject );

					PlayerFrameSN playerFrame = obj.GetComponent< PlayerFrameSN >();
					
					PlayerData playerData = GameData.Instance.playerData.GetPlayerFromUniqueID( unUniqueID );
					playerFrame.SetBattleDropItemParts( true );
					playerFrame.playerData = playerData;
					
					bool isNew = brd.aisPlayerNew[ iIndex ];
					playerFrame.SetNew ( isNew );
					playerFrame.objSelectedText.SetActive( false );
					playerFrame.objSelected.SetActive( false );
					playerFrame.objDisableText.SetActive( false );
					playerFrame.objDisabler.SetActive( false );
					playerDropListUI.AddListItem( obj );
					
					gameObject.FindFromNameInChildWithCache( "DropPlayerNum",  ref objDropPlayerNum);
					// Prefix increment, so the first opened frame shows "1".
					objDropPlayerNum.ChangeText( ( ++nDropPlayerCount ).ToString() );
					
					if ( !isSkip ) { playerDropListUI.ScrollToEnd() ;}
					
					obj.Open2( SE_ID.None );
					
					SoundManager.Instance.PlaySE( SE_Open , 1f );
					
					// The open effect is spawned only when the frame's world x lies between -10
					// and 10.
					if ( obj.transform.position.x < 10f && 
					     obj.transform.position.x > -10f )
					{
						objectEffect = Instantiate( PrefabOpenEffect ) as GameObject;
						objectEffect.transform.parent = obj.transform;
						objectEffect.transform.localPosition = new Vector3( 0f, 0f, 0f );
						objectEffect.transform.localScale = new Vector3( 0.01f, 0.01f, 1.0f );
						objectEffect.SetLayerChildAll( gameObject , 0 );
					}
					
					// ステータス表示
					if ( !isSkip ) {
						Transform trans = transform;
						// A new character opens a PlayerStatus window, and any star effect
						// attaches to that window. m_bWait then holds the reveals until
						// OnPlayerStatusExit.
						if ( isNew )  
						{
							PlayerStatus playerStatus = KTUIRoot.PlayerStatus( playerData, false, false, 0, gameObject, true );
							trans = playerStatus.transform;
							
							m_bWait = true;
						}
						
						// A star effect starts for rarity 3 or 4 only when no other is tracked;
						// its status becomes statusAnimation, which DropAnime waits on. Only the
						// rarity 4 effect can be ended by a click.
						if ( playerData.nRare == 3 && statusAnimation == null )
						{
							GameObject objectGacyaStarEffect = Instantiate( PrefabGacyaStar3Effect ) as GameObject;
							objectGacyaStarEffect.transform.parent = trans;
							objectGacyaStarEffect.transform.localPosition = new Vector3( 0f, 0f, 1f );
							objectGacyaStarEffect.transform.localScale = new Vector3( 0.01f, 0.01f, 1.0f );
							EffectSpriteStudio effect = objectGacyaStarEffect.AddComponent< EffectSpriteStudio >();
							effect.nLoopCount = 1;
							effect.nSortingLayerOffset = 100;
							SetSortingLayer sortLayer = objectGacyaStarEffect.AddComponent< SetSortingLayer >();
							sortLayer.OrderInLayer = 100;
							SoundManager.Instance.PlaySE( seRare3, 1.0f );
							statusAnimation = effect.GetStatus();
						}
						else if ( playerData.nRare == 4 && statusAnimation == null )
						{
							GameObject objectGacyaStarEffect = Instantiate( PrefabGacyaStar4Effect ) as GameObject;
							objectGacyaStarEffect.transform.parent = trans;
							objectGacyaStarEffect.transform.localPosition= new Vector3( 0f, 0f, 1f );
							objectGacyaStarEffect.transform.localScale = new Vector3( 0.01f, 0.01f, 1.0f );
							EffectSpriteStudio effect = objectGacyaStarEffect.AddComponent< EffectSpriteStudio >();
							effect.nLoopCount = 1;
							effect.nSortingLayerOffset = 100;
							effect.EnableClickEnd();
							SetSortingLayer sortLayer = objectGacyaStarEffect.AddComponent< SetSortingLayer >();
							sortLayer.OrderInLayer = 100;
							SoundManager.Instance.PlaySE( seRare4, 1.0f );
							statusAnimation = effect.GetStatus();
						}
					}
				}
				
				nLopCount++;
			}
		}
		
		nLopCount = 0;
		for ( i = 0; i < nItemCount; ++i )
		{
			int iIndex = brd.GetItemIndex( eDropType, i );
			uint unUniqueID = brd.aunItemUniqueID[ iIndex ];
			if ( unUniqueID > 0 && IsShowDropType( brd.anItemDropType[ iIndex ] ) )
			{
				// Items use the combined index, so item i matches nOpenIndex i plus the player
				// count.
				if ( i + nPlayerCount == nOpenIndex )
				{
					// Item types of 2 or lower build an equipment frame; all others build a
					// consumable frame.
					if ( brd.anItemType[ iIndex ] <= 2 )
					{
						GameObject obj = Instantiate( equipDropListItem, new Vector3( -10000f, 0f, 0f ), Quaternion.identity ) as GameObject;
						obj.name = "EquipItemFrame_SS" + ( i + 1 );
						KTUIListBox.ReplaceButtonWithListButton( obj, gameObject );
						
						// EquipItem
						EquipItemFrame_SS equipFrame = obj.GetComponent< EquipItemFrame_SS >();
						
						EquipItemData item = GameData.Instance.equipItemData.GetItemFromUniqueID( unUniqueID );
						equipFrame.equipItemData = item;
						equipFrame.buttonScript = obj.GetComponent< KTUIListButton >();
						equipFrame.SetNew( brd.aisItemNew[ iIndex ] );
						
						// Drops flagged as over the holding limit are still listed, but shown
						// disabled with a localized label.
						if ( brd.aisItemLimit[ iIndex ] )
						{
							equipFrame.Disable( "所持\n上限".Localize() );
						}

						itemDropListUI.AddListItem( obj );

						gameObject.FindFromNameInChildWithCache( "DropItemNum", ref objDropItemNum );
						objDropItemNum.ChangeText( ( ++nDropItemCount ).ToString() );

						if ( !isSkip ) { itemDropListUI.ScrollToEnd() ; }
						
						obj.Open2( SE_ID.None );
						
						SoundManager.Instance.PlaySE( SE_Open , 1f );
						
						if ( obj.transform.position.x < 10f &&
						     obj.transform.position.x > -10f )
						{
							objectEffect = Instantiate( PrefabOpenEffect ) as GameObject;
							objectEffect.transform.parent = obj.transform;
							objectEffect.transform.localPosition = new Vector3( 0f, 0f, 0f );
							objectEffect.transform.localScale = new Vector3( 0.01f, 0.01f, 1.0f );
							objectEffect.SetLayerChildAll( gameObject , 0 );
						}
						
						// ステータス表示
						if ( !isSkip )
						{
							// New equipment opens an ItemStatus window and holds the reveals until
							// OnItemStatusExit clears m_bWait.
							if ( brd.aisItemNew[ iIndex ] )
							{
								KTUIRoot.ItemStatus( GameData.Instance.equipItemData.GetItemFromUniqueID( unUniqueID ), gameObject, true, true );
								
								m_bWait = true;
							}
						}
					}
					else
					{
						GameObject obj = Instantiate( consumableDropListItem, new Vector3( -10000f, 0f, 0f ), Quaternion.identity ) as GameObject;
						obj.name = "ConsumableFrame_SS" + ( i + 1 );
						KTUIListBox.ReplaceButtonWithListButton( obj, gameObject );
						
						ConsumableFrame_SS consumableFrame = obj.GetComponent< ConsumableFrame_SS >();
						
						// For consumables, the unique ID is cast to int and used as the key for
						// the consumable lookup.
						ConsumableData item = GameData.Instance.consumableData.GetConsumableItem( (int)unUniqueID );
						consumableFrame.consumableData = item;
						consumableFrame.buttonScript = obj.GetComponent< KTUIListButton >();
						consumableFrame.SetNew( brd.aisItemNew[ iIndex ] );
						consumableFrame.SetNum( brd.anItemNum[ iIndex ] );

						if ( brd.aisItemLimit[ iIndex ] )
						{
							consumableFrame.Disable( "所持\n上限".Localize() );
						}
						
						itemDropListUI.AddListItem( obj );
						
						gameObject.FindFromNameInChildWithCache( "DropItemNum", ref objDropItemNum );
						objDropItemNum.ChangeText( ( ++nDropItemCount ).ToString() );
						
						if ( !isSkip ) { itemDropListUI.ScrollToEnd() ;}
						
						obj.Open2( SE_ID.None );
						
						SoundManager.Instance.PlaySE( SE_Open , 1f );
						
						if ( obj.transform.position.x < 10f && 
						     obj.transform.position.x > -10f )
						{
							objectEffect = Instantiate( PrefabOpenEffect ) as GameObject;
							objectEffect.transform.parent = obj.transform;
							objectEffect.transform.localPosition = new Vector3( 0f, 0f, 0f );
							objectEffect.transform.localScale = new Vector3( 0.01f, 0.01f, 1.0f );
							objectEffect.SetLayerChildAll( gameObject , 0 );
						}
						
						// ステータス表示
						if ( !isSkip )
						{
							if ( brd.aisItemNew[ iIndex ] ) {
								KTUIRoot.ItemStatusConstData( item.consumable,
								                              gameObject, false );
								
								m_bWait = true;
							}
						}
					}
				}
				
				nLopCount++;
			}
		}
	}
	
	/// <summary>
	/// Stops list scrolling and opens every index from m_nAnimeCount to the total in skip mode;
	/// indices of hidden entries create nothing.
	/// </summary>
	void SetDropEnd()
	{
		playerDropListUI.StopScroll();
		itemDropListUI.StopScroll();
		
		for ( int i = m_nAnimeCount; i < brd.GetTotalCount( eDropType ); i ++ )
		{
			OpenDropItem( i, true );
		}
	}
	
	/// <summary>
	/// The three exit callbacks clear m_bWait and mark any tracked rarity effect as finished, so
	/// DropAnime resumes after the next 0.4 s gap.
	/// </summary>
	public void OnPlayerStatusExit ()
	{
		m_bWait = false;
		
		if( statusAnimation != null )
		{
			statusAnimation.isFinish = true;
		}
	}

	public void OnItemStatusExit()
	{
		m_bWait = false;
		
		if( statusAnimation != null )
		{
			statusAnimation.isFinish = true;
		}
	}

	public void OnWarGodStatusExit()
	{
		m_bWait = false;
		
		if( statusAnimation != null )
		{
			statusAnimation.isFinish = true;
		}
	}

	/// <summary>
	/// Collects every opened character frame and opens a status list positioned at the pressed one.
	/// It then merges the equipment and consumable frames into one list and opens it at the pressed
	/// item. A name that matches no frame opens nothing.
	/// </summary>
	void ShowStatus( string name )
	{
		int		n;
		// キャラ
		PlayerData		playerData = null;
		List< PlayerData >		aPlayerData = new List< PlayerData >();

		for( n=0; n<brd.GetPlayerCount( eDropType ); ++n )
		{
			gameObject.FindFromNameInChildWithCache( "PlayerFrameSN" + ( n + 1 ), ref aObjPlayerList[ n ] );
			if( aObjPlayerList[ n ] != null )
			{
				PlayerFrameSN   playerFrame = aObjPlayerList[ n ].GetComponent< PlayerFrameSN >();
				if ( playerFrame.playerData != null ) {
					aPlayerData.Add( playerFrame.playerData );
					
					if ( name == string.Format( "PlayerFrameSN{0}", n + 1 ) )		// 選択したキャラ
					{
						playerData = playerFrame.playerData;
					}
				}
			}
		}

		if ( playerData != null ) {
			KTUIRoot.PlayerStatusList( aPlayerData.ToArray(), playerData, false, false, 0, gameObject );
		}

		aPlayerData.Clear();

		// 装備
		EquipItemData	equipItemData = null;
		int				nCosumableItemID = -1;
		List< JointItemData > aJointItemData = new List< JointItemData >();
		for( n=0; n<brd.GetItemCount( eDropType ); ++n )
		{
			gameObject.FindFromNameInChildWithCache( "EquipItemFrame_SS" + ( n + 1 ), ref aObjEquipItemList[ n ] );
			if( aObjEquipItemList[ n ] != null )
			{
				EquipItemFrame_SS   equipFrame = aObjEquipItemList[ n ].GetComponent< EquipItemFrame_SS >();
				if ( equipFrame.equipItemData != null ) {
					aJointItemData.Add( new JointItemData( equipFrame.equipItemData, true ) );
					
					if ( name == string.Format( "EquipItemFrame_SS{0}", n + 1 ) )
					{
						equipItemData = equipFrame.equipItemData;
					}
				}
			}

			gameObject.FindFromNameInChildWithCache( "ConsumableFrame_SS" + ( n + 1 ), ref aObjConsumableList[ n ] );
			if( aObjConsumableList[ n ] != null )
			{
				ConsumableFrame_SS   consumableFrame = aObjConsumableList[ n ].GetComponent< ConsumableFrame_SS >();
				if ( consumableFrame.consumableData != null ) {
					// Consumable entries are built from the constant table by the frame's ID, not
					// from the player's stack data.
					aJointItemData.Add( new JointItemData( ConstData.Instance.consumablesData[ consumableFrame.consumableData.nID ] ) );
					
					if ( name == string.Format( "ConsumableFrame_SS{0}", n + 1 ) )
					{
						nCosumableItemID = consumableFrame.consumableData.nID;
					}
				}
			}
		}

		if ( equipItemData != null ) {
			KTUIRoot.ItemStatusList( aJointItemData.ToArray(), equipItemData, gameObject );
		} else  if ( nCosumableItemID >= 0 ) {
			KTUIRoot.ItemStatusList( aJointItemData.ToArray(), ConstData.Instance.consumablesData[ nCosumableItemID ], gameObject );
		}
	}
	
	/// <summary>
	/// Any press outside DropAnime first tries ShowStatus, which only acts on frame names. Cancel
	/// always forwards the next-screen message, though it is disabled until Num. CancelLayer
	/// forwards only once in Num.
	/// </summary>
	public void OnPushButton( string name )
	{
		if ( m_eState != State.DropAnime )
		{
			ShowStatus( name );
		}

		if ( name == "Cancel" ) 
		{
			objMessageReciever.SendMessage( "OnStartButtonNext" );
		}
		else if ( name == "CancelLayer" )
		{
			if ( m_eState == State.Num )
			{
				objMessageReciever.SendMessage( "OnStartButtonNext" );
			}
		}
		else if ( name == "Button_Shortcut"  )
		{
			// The shortcut finishes the order slides, opens all remaining drops without windows or
			// effects, and jumps straight to Num.
			SetAnimationEnd();
			SetDropEnd();
			
			m_eState = State.Num;
			
			gameObject.FindFromNameInChildWithCache( "Button_Shortcut" , ref objShortcutButton );
			objShortcutButton.SetActive( false );
		}
	}

	/// <summary>
	/// A long press shows status in any state, including during DropAnime.
	/// </summary>
	public void OnPushButtonLong( string name )
	{
		ShowStatus( name );
	}

	/// <summary>
	/// Re-reads each character frame's data from GameData by unique ID and updates its lock icon
	/// from the refreshed isProtect flag.
	/// </summary>
	public void OnPlayerProtectSet( )
	{
		for( int i=0; i<brd.GetPlayerCount( eDropType ); ++i )
		{
			gameObject.FindFromNameInChildWithCache( "PlayerFrameSN" + ( i + 1 ), ref aObjPlayerList[ i ] );
			if( aObjPlayerList[ i ] != null )
			{
				PlayerFrameSN   playerFrame = aObjPlayerList[ i ].GetComponent< PlayerFrameSN >();
				if ( playerFrame.playerData != null ) {
					playerFrame.playerData = GameData.Instance.playerData.GetPlayerFromUniqueID( playerFrame.playerData.uniqueID );
					playerFrame.SetRockIcon( playerFrame.playerData.isProtect );
				}
			}
		}
	}
	
	/// <summary>
	/// Same refresh for equipment frames only; consumable frames get no lock icon update.
	/// </summary>
	public void OnItemProtectSet ()
	{
		for( int i=0; i<brd.GetItemCount( eDropType ); ++i )
		{
			gameObject.FindFromNameInChildWithCache( "EquipItemFrame_SS" + ( i + 1 ), ref aObjEquipItemList[ i ] );
			if( aObjEquipItemList[ i ] != null )
			{
				EquipItemFrame_SS   equipFrame = aObjEquipItemList[ i ].GetComponent< EquipItemFrame_SS >();
				if ( equipFrame.equipItemData != null ) {
					equipFrame.equipItemData = GameData.Instance.equipItemData.GetItemFromUniqueID( equipFrame.equipItemData.uniqueID );
					equipFrame.SetRockIcon( equipFrame.equipItemData.isProtect );
				}
			}
		}
	}
}
