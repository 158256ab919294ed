/*
 * Runs the scout screen. SendInfoGet fetches the scout list, and CreateSearch then sorts the IDs
 * into premium, event and special tabs plus one free scout, picks the first scout shown and builds
 * the tab bar. A three-slot banner carousel (Search, SearchPos, nSearchID, nSelectSearchIndex)
 * turns on arrows, drags or the area-select dialog, and each turn reruns the button, cost, counter
 * and save refreshes. Confirmation windows record nCautionSearchID, and the Send coroutines run
 * only while the selected category still matches it. OnUpdate eases the banners into place and
 * redraws pops and dates when a banner sprite changes.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class SearchMain : SceneMainBase
{
	/// <summary>
	/// Scene references for the drop pop on one carousel banner. ActivePowerPopRareKind shows one
	/// rarity label and ActivePowerPopkindSprite one multiplier label. The multiplier labels move
	/// to the objPosPowerkindRareKind4 anchor when the combined rarity applies.
	/// </summary>
	[Serializable]
	public class SearchRarePowerPop
	{
		public GameObject objRareParent;
		public GameObject objRarekind1;
		public GameObject objRarekind2;
		public GameObject objRarekind3;
		public GameObject objRarekind4;

		public GameObject objPowerkind1;
		public GameObject objPowerkind2;
		public GameObject objPowerkind3;
		public GameObject objPosPowerkindRareKind4;

	}

	/// <summary>
	/// Anchors and digit renderers for one period label: start year, start month/day, hyphen, end
	/// year, end month/day, weekday and hh:mm. UpdateDateTerm copies the objPos/objpos anchors into
	/// the visible parts, then nudges them by fixed widths for single-digit values.
	/// </summary>
	[Serializable]
	public class SearchTermDate
	{
		public GameObject objTermParent;
		public GameObject objTitle;
		public GameObject objPosTitle0;
		public GameObject objPosTitle1;
		public GameObject objPosTitle2;

		public GameObject objStartYear;
		public GameObject objposStartYear0;
		public GameObject objposStartYear1;
		public GameObject objStartMonthDay;
		public GameObject objposStartMonthDay0;
		public GameObject objposStartMonthDay1;
		public GameObject objHyphen;
		public GameObject objPosEndYear0;
		public GameObject objEndYear;
		public GameObject objPosEndMonthDay0;
		public GameObject objEndMonthDay;
		public GameObject objEndWeek;
		public GameObject objEndTime;
		public GameObject objBottom;
		
		public SpriteRenderer objStartYearParam1;
		public SpriteRenderer objStartYearParam2;
		public SpriteRenderer objStartMonthParam1;
		public SpriteRenderer objStartMonthParam2;
		public SpriteRenderer objStartDayParam1;
		public SpriteRenderer objStartDayParam2;

		public SpriteRenderer objEndYearParam1;
		public SpriteRenderer objEndYearParam2;
		public SpriteRenderer objEndMonthParam1;
		public SpriteRenderer objEndMonthParam2;
		public SpriteRenderer objEndDayParam1;
		public SpriteRenderer objEndDayParam2;
		public SpriteRenderer objEndWeekParam1;
		public SpriteRenderer objEndTimeParam1;
		public SpriteRenderer objEndTimeParam2;
		public SpriteRenderer objEndTimeParam3;
		public SpriteRenderer objEndTimeParam4;
	}

	/// <summary>
	/// Parts of the rate-up percentage display. objPowerParamS holds the low three digit positions
	/// and objPowerParamB the higher ones. ActiveStepUpParts fills them and shifts the parents to
	/// close gaps.
	/// </summary>
	[Serializable]
	public class SearchStepupPowerPop
	{
		public GameObject objPowerParent;
		public GameObject objPowerTitleParent;
		public GameObject objPowerParamBParent;
		public GameObject objPowerParamPointParent;
		public GameObject objPowerParamSParent;

		public GameObject[] objPowerParamB;
		public GameObject[] objPowerParamS;
		public GameObject objPowerBottom;
	}

	public enum EPremiumResouse
	{	// 最終的にはSEARCH_RESOURCE_IDとあわせる
		eStone = 0,
		eTicket,
		eItem,
		eFree
	};

	/// <summary>
	/// Which tab is open. nSearchNum, nSearchIDAll and nSelectSearchID all switch on this value, so
	/// assigning tabState changes which count, ID list and remembered selection those properties
	/// read and write.
	/// </summary>
	private enum ETabState
	{
		eEvent1 = 0,
		eEvent2,
		ePremium,
		eFree
	}

	private const int	NumTabObj = 3;

	// 支援ポイントでのスカウト1回あたりの消費ポイント
	private const int	SupporterCostPerFreeLotsOf = 100;
	// 支援ポイントでのスカウトの最低回数
	private const int	SupporterMinFreeLotsOf = 2;
	// 10連の消費リソース除数
	private const int	HalfResourceDivideNumber = 2;
	/// <summary>
	/// Divisor for 10-pull costs when no half-price rule applies. GetDivideResource10 returns
	/// either this or HalfResourceDivideNumber, so a 10-pull cost of 500 shows as 500 or as 250.
	/// </summary>
	private const int	NormalResourceDivideNumber = 1;
	// 10連の結果補正ボーナス
	private const int	ExpectedValueBonus = 2;
	// 残り時間表示の下限
	private const int	RemainTimeMin = 0;
	// スカウトデータの消費リソース種別：無料
	private const int	SearchResourceKindFree = 2;

	/// <summary>
	/// Mid grey (128/255 per channel) tint for the Icon_Rare sprite inside a 10-pull button's pops
	/// when the player can't meet the cost; Color.white restores it.
	/// </summary>
	private static readonly Color ColorDisableIcon = new Color( 0.5019608f, 0.5019608f, 0.5019608f, 1f );

	public GameObject prefabEnablePlayerList;
	/// <summary>
	/// Instance of prefabEnablePlayerList created by CreateEnablePlayerWindow and closed by
	/// OnSearchAblePlayerCancel.
	/// </summary>
	private GameObject objectEnablePlayerList;

	public GameObject prefabYesNoSearch;
	private GameObject objectYesNoSearch;

	public GameObject prefabyesNoShopWindow;

	public GameObject prefabWebView;

	public GameObject objDetailButton;
	public GameObject objButtonFree;
	public GameObject objButtonPremium;
	
	public GameObject objBottomPartsFree;
	public GameObject objBottomPartsPremium;
	
	public GameObject objMainPartsFree;
	public GameObject objMainPartsPremium;
	public GameObject objTab2;
	public GameObject objTab3_Event;
	public GameObject objTab3_Sp;
	public GameObject objTab4;

	// 検索用バナーオブジェクト
	public GameObject[] objSerachBanner;
	public GameObject	objHaveItemIcon;

	// 通常ガチャボタンアイコンオブジェクト
	public GameObject	objSearchItemButtonIcon;

	// 通常ガチャ10連ボタンアイコンオブジェクト
	public GameObject	objSearchItemTenButtonIcon;
	
	public GameObject	objSearchNumButton;
	public GameObject	objSearchNumTicketButton;
	public GameObject	objSearchOnceButton;
	public GameObject	objSearchTicketButton;
	public GameObject	objSearchItemButton;
	public GameObject	objSearchTenButton;
	public GameObject	objSearchTicketTenButton;
	public GameObject	objSearchItemTenButton;

	public GameObject	objItemParam;
	public GameObject	objTicketParam;

	public GameObject	objRightArrowButton;
	public GameObject	objLeftArrowButton;
	
	/// <summary>
	/// Target local positions of the three banner slots, captured from the scene in CreateSearch.
	/// MoveSearch rotates these entries, and OnUpdate eases each Search[i] toward SearchPos[i].
	/// </summary>
	protected Vector3[] SearchPos = new Vector3[3];

	/// <summary>
	/// The three banner objects Search_1 to Search_3. Their array order stays fixed; only their
	/// target positions in SearchPos rotate.
	/// </summary>
	protected GameObject[] Search = new GameObject[3];
	
	public GameObject			posSearchPlayerPremiumFile;
	public GameObject			prefabSearchPlayerBunner;
	private GameObject			objSearchPlayerBunner;

	/// <summary>
	/// Per-slot display parts indexed like Search. The pop, period and step-up parts for banner i
	/// are rebuilt only when banner i's sprite changes in OnUpdate.
	/// </summary>
	public SearchRarePowerPop[] SearchPop = new SearchRarePowerPop[3];
	public SearchTermDate[] SearchTerm = new SearchTermDate[3];
	public SearchStepupPowerPop[] SearchStepUp = new SearchStepupPowerPop[3];

	/// <summary>
	/// Starting tab, which CreateSearch may replace according to the last or saved scout ID.
	/// </summary>
	private ETabState tabState = ETabState.ePremium;

	/// <summary>
	/// Scout ID that the Send coroutines and SendPlayerInfo act on. It is set only through
	/// RefreshCategory, and a value of 0 makes those coroutines do nothing.
	/// </summary>
	private int		nSelectCategory = 0;

	protected CSearchInfoPlayerData[]	arSearchPlayerResult;

	/// <summary>
	/// Last seen stone and ticket counts. OnUpdate compares them with GameData each frame and
	/// refreshes the buttons only when either count differs.
	/// </summary>
	private int		nHaveStone;
	private int		nHaveTicket;
	/// <summary>
	/// Pull count for the free ten button, computed by RefreshFreeButton and kept between 2 and 10.
	/// </summary>
	private int		nMaxFreeCount;

	/// <summary>
	/// Set by SendInfoGet after CreateSearch succeeds. OnUpdate does nothing before that, because
	/// Search, SearchPos and nSearchID are not yet filled.
	/// </summary>
	private bool	bInitEnd = false;

	/// <summary>
	/// The S group holds three digits. ActiveStepUpParts routes digit positions below
	/// nSearchStepupPowerSPopDidit to objPowerParamS and the rest to objPowerParamB.
	/// </summary>
	private const int	nSearchStepupPowerBPopDidit = 2;
	private const int	nSearchStepupPowerSPopDidit = 3;

	/// <summary>
	/// Name and object of the banner under the current drag. They are set in OnDragStart only when
	/// no drag or move is running and cleared in OnDragEnd, so drag callbacks carrying another name
	/// are ignored.
	/// </summary>
	private string draggingSearchName = string.Empty;
	private GameObject draggingSearch = null;

	public GameObject		prefabShopCheckYesNo;
	/// <summary>
	/// Per-tab counts and ID lists filled by CreateSearch in the order of
	/// GameWorkData.Instance.SearchInfoOutline. The event and special arrays stay null when their
	/// counts are zero.
	/// </summary>
	protected int			nSearchPremiumNum;
	protected int[]			nSearchIDPremiumAll = null;
	protected int			nSearchEventNum;
	protected int[]			nSearchIDEventAll;
	protected int			nSearchSpNum;
	protected int[]			nSearchIDSpAll;
	/// <summary>
	/// Remembered ID per tab, written through the nSelectSearchID setter, so each tab keeps its own
	/// choice when the player switches away and back.
	/// </summary>
	protected int			nSelectSearchPremiumID;
	protected int			nSelectSearchEventID;
	protected int			nSelectSearchSpID;
	/// <summary>
	/// Index (0 to 2) of the centre carousel slot in Search and nSearchID.
	/// </summary>
	protected int			nSelectSearchIndex;
	/// <summary>
	/// Slot to rotate to on the next MoveSearch. A value of -1 means no move is pending, and
	/// MoveSearch resets it to -1 after acting.
	/// </summary>
	protected int			nNextSelectSearchIndex = -1;

	public GameObject	objPoint;
	/// <summary>
	/// Horizontal drag distance captured by OnBeforeDragging. OnDragging treats more than 0.1 as a
	/// move to the left slot and less than -0.1 as a move to the right slot.
	/// </summary>
	private float fSlideMoveX = 0.0f;

	private bool bDragging = false;

	/// <summary>
	/// True from a carousel move until OnUpdate finds no banner still easing. While it is set,
	/// drags can't start and arrows and area selection are ignored.
	/// </summary>
	private bool bMoveBunner = false;

	/// <summary>
	/// ID of the SEARCH_TYPE_FREE entry found by CreateSearch; the last one wins if there are
	/// several. A value of 0 leaves UpdateFreeSearch idle.
	/// </summary>
	protected int				nFreeSearchID;
	protected ETabDisplayState	eTabDisplayState;
	/// <summary>
	/// True when any entry is a tutorial scout. It forces the premium tab and stops
	/// SaveSelectSerchID from saving.
	/// </summary>
	private bool				bTutorial;
	/// <summary>
	/// ID recorded when a confirmation window opens. The Send coroutines compare it with
	/// nSelectCategory and refuse to send if the selection changed while the window was up.
	/// </summary>
	private int					nCautionSearchID;

	public GameObject	prefabSearchAreaSelect;
	private GameObject	objSearchAreaSelect;

	public GameObject	objFreePartsInfo;
	public GameObject	objFreePartsBanner;

	public GameObject	objPlayerInfoButton;
	public GameObject	objPlayerInfoWebButton;

	public GameObject	objSerachItemButton_SubText;
	public GameObject	objSearchItemTenButton_SubText;
	public GameObject	objSearchTicketButton_SubText;
	public GameObject	objSearchTicketTenButton_SubText;
	public GameObject	objSearchOnceButton_SubText;
	public GameObject	objSearchTenButton_SubText;

	public GameObject	objSerachItemButton_PowerUpStill;
	public GameObject	objSearchItemTenButton_PowerUpStill;
	public GameObject	objSearchTicketButton_PowerUpStill;
	public GameObject	objSearchTicketTenButton_PowerUpStill;
	public GameObject	objSearchOnceButton_PowerUpStill;
	public GameObject	objSearchTenButton_PowerUpStill;

	public GameObject[]	objSearch;
	public GameObject[]	objSearch_Point;
	public GameObject[]	objSearch_Point_On;

	/// <summary>
	/// Entry count for the current tab. The free tab counts as 1, so arrows and dots stay hidden
	/// there.
	/// </summary>
	protected int nSearchNum
	{
		get{
			int nCount = 0;
			
			switch( tabState )
			{
			case ETabState.eEvent1:
				nCount = nSearchEventNum;
				break;
			case ETabState.eEvent2:
				nCount = nSearchSpNum;
				break;
			case ETabState.ePremium:
				nCount = nSearchPremiumNum;
				break;
			case ETabState.eFree:
				nCount = 1;
				break;
			}
			return nCount;	
		}
	}

	/// <summary>
	/// ID list for the current tab, or null on the free tab, so callers must not index it while the
	/// free tab is open.
	/// </summary>
	protected int[] nSearchIDAll
	{
		get {
			int[] arSearchID = null;
			switch( tabState )
			{
			case ETabState.eEvent1:
				arSearchID = nSearchIDEventAll;
				break;
			case ETabState.eEvent2:
				arSearchID = nSearchIDSpAll;
				break;
			case ETabState.ePremium:
				arSearchID = nSearchIDPremiumAll;
				break;
			case ETabState.eFree:
				arSearchID = null;
				break;
			}
			
			return arSearchID;	
		}
	}

    /// <summary>
    /// Reads and writes the remembered ID of the current tab. The free tab reads as 1 and ignores
    /// writes, so tabState has to be set before assigning, as OnSelectSearchArea does.
    /// </summary>
    protected int nSelectSearchID
    {
        get
        {
            int id = 0;
            
            switch( tabState )
            {
            case ETabState.eEvent1:
                id = nSelectSearchEventID;
                break;
            case ETabState.eEvent2:
                id = nSelectSearchSpID;
                break;
            case ETabState.ePremium:
                id = nSelectSearchPremiumID;
                break;
            case ETabState.eFree:
                id = 1;
                break;
            }
            return id;
        }

        set
        {
            switch( tabState )
            {
            case ETabState.eEvent1:
                nSelectSearchEventID = value;
                break;
            case ETabState.eEvent2:
                nSelectSearchSpID = value;
                break;
            case ETabState.ePremium:
                nSelectSearchPremiumID = value;
                break;
            }
        }
    }

	/// <summary>
	/// Starts the info request immediately; until it finishes, bInitEnd stays false and OnUpdate
	/// runs only the base update. The detail button starts hidden, and ChengeTab shows it for the
	/// two event tabs.
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();

		Hook_HelpMessage();
		StartCoroutine( SendInfoGet());

		objDetailButton.SetActive( false);
	}

	protected override void OnDestroyCalled()
	{
		base.OnDestroyCalled();
	}

	/// <summary>
	/// Seeds the stone and ticket snapshot from GameData, so OnUpdate's change check doesn't
	/// trigger a button refresh on the first frame.
	/// </summary>
	protected override void OnStart()
	{
        base.OnStart();

        SoundManager.Instance.PlayBGM( BGM_PACK_ID.Home );
        
        MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);

        nHaveStone = GameData.Instance.selfData.nStone;
        nHaveTicket = GameData.Instance.selfData.nSearchTicket;
	}

	/// <summary>
	/// Per-frame work after initialisation: free banner, carousel easing and per-slot overlays,
	/// item icons for the selected scout, and a button refresh when stones or tickets change.
	/// </summary>
	protected override void OnUpdate()
	{
		base.OnUpdate();

		if (!bInitEnd) return;

		UpdateFreeSearch();

		{
			int i;
			bool bMove = false;
			// For each of the three slots, eases the banner toward its target and, when its
			// scout's banner sprite differs from the one shown, rebuilds every overlay part of
			// that slot.
			for( i = 0 ; i < 3; i++)
			{
				Vector3	goalPos;
				// ドラッグ中のオブジェクトは動かさない
				if (Search[i] == draggingSearch) {
					goalPos = Vector3.zero;
					bMove = false;
				} else {
					goalPos = SearchPos[ i ];
				}
				if( bMoveBunner )
				{
					var diff = goalPos - Search[ i].transform.localPosition;
					// Snaps once closer than 0.002 units. Otherwise it moves by 1 - 0.01^(10·dt),
					// which is frame-rate independent: 1% of the gap is left after 0.1 s in total,
					// and at 60 fps (dt ≈ 0.0167) each frame covers about 54% of the remaining
					// distance.
					if( diff.magnitude < 0.002f )
					{
						Search[ i].transform.localPosition = goalPos;
					}
					else
					{
						Search[ i].transform.localPosition += diff * ( 1.0f - Mathf.Pow( 0.01f, 10.0f * GameMath.DeltaTime()));	
						bMove = true;
					}
				}

				// Looks up the scout shown in slot i. The overlay parts below are rebuilt only
				// when the banner sprite changes, so they refresh once per banner change rather
				// than every frame.
				SearchInfoOutlineData searchdata = GetCategory( nSearchID[ i ]);
				if( searchdata != null )
				{
					Sprite si = BannerImageReader.Instance.Get( searchdata.nBannerID ).resource;
					GameObject obj = objSerachBanner[ i ];
					if( obj != null )
					{
						SpriteRenderer sr = obj.GetComponent< SpriteRenderer>();			
						if( si != sr.sprite )
						{
							sr.sprite = si;
							SearchPop[ i ].objRareParent.SetActive(false);
							SearchStepUp[ i ].objPowerParent.SetActive(false);
							// Rate-up scouts (nMaxRareBonusProb above 0) show the step-up
							// percentage. Other scouts show the rarity/multiplier pop only when
							// both kinds are above 0. Both parents are hidden first, so a slot
							// that changes scout type doesn't keep the old pop.
							if( searchdata.nMaxRareBonusProb <= 0 )
							{
								if(( searchdata.nPowerPopRareKind > 0 ) && ( searchdata.nPowerPopKind > 0 ))
								{	// 確率アップガチャじゃない通常ガチャで
									SearchPop[ i ].objRareParent.SetActive(true);
									ActivePowerPopRareKind( i ,searchdata.nPowerPopRareKind );
									ActivePowerPopkindSprite( i , searchdata.nPowerPopKind , searchdata.nPowerPopRareKind );
								}
							}
							else
							{	// 確率アップガチャ
								SearchStepUp[ i ].objPowerParent.SetActive(true);
								ActiveStepUpParts( i , searchdata.nMaxRareBonusProb );
							}

							// 開催期間表示用
							DateTime startTime = DateTime.Now;
							DateTime endTime = DateTime.Now;
							SearchTerm[ i ].objTermParent.SetActive(false);
							// GetTermTime fills the start and end times only when the scout has a
							// period to show. Otherwise the period label stays hidden.
							if( searchdata.GetTermTime( ref startTime , ref endTime ))
							{	// 期間表示データ
								SearchTerm[ i ].objTermParent.SetActive(true);
								UpdateDateTerm( SearchTerm[ i ] , startTime , endTime );
							}

						}
					}
				}
			}
			// bMoveBunner stays true while any banner is still easing. Once a whole pass moves
			// nothing it clears, which allows drags, arrows and area selection again.
			if( !bMove )
			{
				bMoveBunner = false;
			}
		}
		
		// Keeps the item icons on the resource counter and on both item buttons matching the
		// selected scout's item kind. Sprites are assigned only when they differ, and nothing
		// happens on the free tab because GetSearchData returns null there.
		SearchInfoOutlineData data = GetSearchData();
		if( data != null )
		{
			if( data.nItemKind != 0 )
			{
				if (data.nItemNum > 0 || data.nItemNum10 > 0) {
					ConstConsumablesData consumabledata = ConstData.Instance.consumablesData[ data.nItemKind ];
					if( consumabledata != null )
					{
						Sprite si = ItemIconReader.Instance.GetSIcon( consumabledata.nKind).resource;
						if( si != null )
						{
							SpriteRenderer sr;

							// 検索中右上に表示するパーツ
							if( objHaveItemIcon != null )
							{
								sr = objHaveItemIcon.GetComponent< SpriteRenderer >();
								if( si != sr.sprite ) sr.sprite = si;
							}

							// 通常のガチャを実行するボタン用のアイコン
							if( data.nItemNum > 0)
							{
								if( objSearchItemButtonIcon != null )
								{
									sr = objSearchItemButtonIcon.GetComponent< SpriteRenderer >();
									if( si != sr.sprite ) sr.sprite = si;
								}
							}
							
							// 通常のガチャ10連を実行するボタン用のアイコン
							if( data.nItemNum10 > 0)
							{
								if( objSearchItemTenButtonIcon != null )
								{
									sr = objSearchItemTenButtonIcon.GetComponent< SpriteRenderer >();
									if( si != sr.sprite ) sr.sprite = si;
								}
							}
						}
					}

				}
			}
		}
		
		// When stones or tickets change (after a purchase, for example), the buttons are refreshed
		// against the new GameData values first and the snapshot is updated after.
		if( nHaveStone != GameData.Instance.selfData.nStone ||
		    nHaveTicket != GameData.Instance.selfData.nSearchTicket )
		{
			RefreshButtonEnable();
			nHaveStone = GameData.Instance.selfData.nStone;
			nHaveTicket = GameData.Instance.selfData.nSearchTicket;
		}
	}

	/// <summary>
	/// Only stone and ticket costs take the 10-pull half-price divisor. Item and free resources use
	/// the normal divisor in GetDivideResource10ResourceType.
	/// </summary>
	public bool IsValidFirstHalfPriceResourceType(EPremiumResouse eResource) {
		return (eResource != EPremiumResouse.eFree && eResource != EPremiumResouse.eItem);
	}
	/// <summary>
	/// Item 10-pull cost as shown and checked. Because eItem is excluded from the half-price rule,
	/// the divisor is NormalResourceDivideNumber, so an nItemNum10 of 30 stays 30. Null data gives
	/// 0.
	/// </summary>
	public int GetRealCostItem10(SearchInfoOutlineData searchData)
	{
		if (searchData == null) return 0;
		return searchData.nItemNum10 / GetDivideResource10ResourceType(EPremiumResouse.eItem);
	}

	/// <summary>
	/// Fills the free tab's banner and period label from the free scout. The work, including hiding
	/// the info part and showing the banner part, runs only when the loaded sprite is non-null and
	/// differs from the one shown, so it happens once after the sprite arrives. A banner ID of -1
	/// skips it.
	/// </summary>
	private void UpdateFreeSearch ()
	{
		// フリーガチャ
		if (nFreeSearchID != 0) {
			var freeSearchData = GetCategory (nFreeSearchID);
			if (freeSearchData != null) {
				if (freeSearchData.nBannerID != -1) {
					var banner = BannerImageReader.Instance.Get (freeSearchData.nBannerID);
					var resource = banner.resource;
					var objBanner = objSearchBannerFree;
					if (objBanner != null) {
						var sr = objBanner.GetComponent<SpriteRenderer> ();
						if (resource != null && resource != sr.sprite) {
							sr.sprite = resource;
							if( objFreePartsInfo.activeSelf)
							{
								objFreePartsInfo.SetActive( false);
							}
							if( !objFreePartsBanner.activeSelf)
							{
								objFreePartsBanner.SetActive( true);
							}

							// 開催期間表示用
							DateTime startTime = DateTime.Now;
							DateTime endTime = DateTime.Now;
							SearchTermFree.objTermParent.SetActive(false);
							if( freeSearchData.GetTermTime( ref startTime , ref endTime ))
							{	// 期間表示
								SearchTermFree.objTermParent.SetActive(true);
								UpdateDateTerm( SearchTermFree , startTime , endTime );
							}
						}
					}
				}
			}
		}
	}

	public SearchTermDate SearchTermFree;
	public GameObject objSearchBannerFree;
	public Sprite spriteNeedHalf;
	public Sprite spriteAdditionItem;
	public GameObject objSearchFreeTenButton;
	public GameObject objSearchFreeOnceButton;
	public GameObject objParam_Point;

	/// <summary>
	/// Shows the rarity label for slot nIndex: RARE3 uses objRarekind1, RARE4 uses objRarekind2 and
	/// RARE3ANDRARE4 uses objRarekind4. Any other value leaves all three hidden.
	/// </summary>
	private void ActivePowerPopRareKind( int nIndex , int nkind )
	{
		SearchPop[ nIndex ].objRarekind1.SetActive(false);
		SearchPop[ nIndex ].objRarekind2.SetActive(false);
		SearchPop[ nIndex ].objRarekind4.SetActive(false);

		switch( (E_SEARCH_POWERPOP_RAREKIND)nkind )
		{
		case E_SEARCH_POWERPOP_RAREKIND.RARE3:
			SearchPop[ nIndex ].objRarekind1.SetActive(true);
			break;
		case E_SEARCH_POWERPOP_RAREKIND.RARE4:
			SearchPop[ nIndex ].objRarekind2.SetActive(true);
			break;
		case E_SEARCH_POWERPOP_RAREKIND.RARE3ANDRARE4:
			SearchPop[ nIndex ].objRarekind4.SetActive(true);
			break;
		}

	}

	/// <summary>
	/// Shows the drop multiplier label for slot nIndex. All three labels go back to the origin
	/// first and, for the combined RARE3ANDRARE4 rarity, move to the objPosPowerkindRareKind4
	/// anchor, so a slot that changes rarity kind doesn't keep a stale position. Unknown kinds
	/// leave all labels hidden.
	/// </summary>
	private void ActivePowerPopkindSprite( int nIndex , int nkind ,int nrare_kind )
	{
		SearchPop[ nIndex ].objPowerkind1.SetActive(false);
		SearchPop[ nIndex ].objPowerkind2.SetActive(false);
		SearchPop[ nIndex ].objPowerkind3.SetActive(false);
		SearchPop[ nIndex ].objPowerkind1.transform.localPosition = Vector3.zero;
		SearchPop[ nIndex ].objPowerkind2.transform.localPosition = Vector3.zero;
		SearchPop[ nIndex ].objPowerkind3.transform.localPosition = Vector3.zero;

		if( nrare_kind == (int)(E_SEARCH_POWERPOP_RAREKIND.RARE3ANDRARE4))
		{	// RARE3,RARE4共通の表示
			SearchPop[ nIndex ].objPowerkind1.transform.localPosition = new Vector3( SearchPop[ nIndex].objPosPowerkindRareKind4.transform.localPosition.x
			                                                                        , SearchPop[ nIndex].objPosPowerkindRareKind4.transform.localPosition.y
			                                                                        , SearchPop[ nIndex].objPosPowerkindRareKind4.transform.localPosition.z );
			SearchPop[ nIndex ].objPowerkind2.transform.localPosition = new Vector3( SearchPop[ nIndex].objPosPowerkindRareKind4.transform.localPosition.x
			                                                                         , SearchPop[ nIndex].objPosPowerkindRareKind4.transform.localPosition.y
			                                                                         , SearchPop[ nIndex].objPosPowerkindRareKind4.transform.localPosition.z );
			SearchPop[ nIndex ].objPowerkind3.transform.localPosition = new Vector3( SearchPop[ nIndex].objPosPowerkindRareKind4.transform.localPosition.x
			                                                                        , SearchPop[ nIndex].objPosPowerkindRareKind4.transform.localPosition.y
			                                                                        , SearchPop[ nIndex].objPosPowerkindRareKind4.transform.localPosition.z );
		}

		switch( (E_SEARCH_POWERPOP_KIND)nkind )
		{
		case E_SEARCH_POWERPOP_KIND.ONEANDHALFTIME:	// 1.5倍ドロップ
			SearchPop[ nIndex ].objPowerkind1.SetActive(true);
			break;
		case E_SEARCH_POWERPOP_KIND.DOUBLE: // 2倍ドロップ
			SearchPop[ nIndex ].objPowerkind2.SetActive(true);
			break;
		case E_SEARCH_POWERPOP_KIND.TRIPLE: // 3倍ドロップ
			SearchPop[ nIndex ].objPowerkind3.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// Draws nProb as digit sprites, reading digits from the least significant. Positions 0 to 2
	/// fill objPowerParamS, indexed by how many digits have been drawn so far; positions 3 and 4
	/// fill objPowerParamB[position - 3]. Zeros at the low end are skipped, and the point,
	/// high-digit and title parents then shift right to close the gaps.
	/// </summary>
	private void ActiveStepUpParts( int nIndex , int nProb )
	{
		// スパイト初期化（上桁側（B）千万〜千　下桁側(S)百〜一）
		foreach( GameObject obj in SearchStepUp[nIndex].objPowerParamB )
		{
			SpriteRenderer sprite = obj.GetComponent< SpriteRenderer >();
			sprite.sprite = null;
		}
		foreach( GameObject obj in SearchStepUp[nIndex].objPowerParamS )
		{
			SpriteRenderer sprite = obj.GetComponent< SpriteRenderer >();
			sprite.sprite = null;
		}

		// 位置をデフォルトに
		SearchStepUp[ nIndex ].objPowerParamPointParent.SetActive( true);
		SearchStepUp[ nIndex ].objPowerParamPointParent.transform.localPosition = Vector3.zero;
		SearchStepUp[ nIndex ].objPowerParamBParent.transform.localPosition = Vector3.zero;
		SearchStepUp[ nIndex ].objPowerTitleParent.transform.localPosition = Vector3.zero;

		int nRest = nProb;

		int cnt = 0;
		int zerocnt = 0;
		int wariai = 0;
		float pointPos = 0.0f;
		// 確率表示処理
		for( int nketa = 0 ; nketa < 5 ; nketa++ )
		{
			// Example with nProb = 1500: positions 0 and 1 are zero and skipped (zerocnt 2).
			// Position 2 puts 5 in S[0], position 3 puts 1 in B[0] and empties nRest, so wariai =
			// 5 - 4 = 1. With 2000, all three low digits are zero, so the point parent is hidden
			// and pointPos adds 0.16.
			int number = nRest % 10;
			nRest /= 10;

			// Only zeros before the first drawn digit and within the low three positions are
			// skipped. A zero at position 3 or 4, or after a drawn digit, is drawn.
			if(( cnt == 0 ) && (number == 0) && (nketa <= nSearchStepupPowerSPopDidit-1))
			{	// 上位0が続く場合は
				zerocnt++;
				if( zerocnt >= nSearchStepupPowerSPopDidit)
				{	// nSearchStepupPowerSPopDidit桁以上の場合
					SearchStepUp[ nIndex ].objPowerParamPointParent.SetActive( false);
					pointPos = 0.16f;	// 小数点を外した分の隙間
				}
				continue;
			}

			if( nketa < nSearchStepupPowerSPopDidit)
			{	// SPパーツにスパイトを設定する
				SpriteRenderer sprite = SearchStepUp[ nIndex ].objPowerParamS[ cnt ].GetComponent< SpriteRenderer>();
				sprite.sprite = SpriteCorrecter.GetSPBannerNumber( number );
			}
			else
			{	// BPパーツにスパイトを設定する
				SpriteRenderer sprite = SearchStepUp[ nIndex ].objPowerParamB[ nketa - nSearchStepupPowerSPopDidit ].GetComponent< SpriteRenderer>();
				sprite.sprite = SpriteCorrecter.GetSPBannerNumber( number );
			}

			cnt++;

			// wariai counts the unused high positions out of five; the title moves right 0.49 for
			// each. If five digits are drawn without emptying nRest, the loop ends with wariai
			// still 0.
			if( nRest <= 0 )
			{	// 最後のパーツ位置を収めるための必要な移動量持っておく
				wariai = 5 - ( nketa + 1 );
				break;
			}
		}

		// 表示桁を減らしていく
		const float	numWidht = 0.345f;	// S番号１マス分の幅
		const float	titleWidht = 0.49f;	// 表示しない桁１つ分のタイトル移動量
		// パーツ配置（移動させるだけで、メッシュ自体の配置は正規位置で書き出しておく）
		if( zerocnt < nSearchStepupPowerSPopDidit )
		{
			// Each skipped low digit moves the point right by one S width (0.345); for 1500 that
			// is 2 · 0.345 = 0.69. When all three low digits are zero this step is skipped,
			// because the point is hidden.
			SearchStepUp[ nIndex ].objPowerParamPointParent.transform.localPosition = new Vector3(SearchStepUp[ nIndex ].objPowerParamPointParent.transform.localPosition.x + (zerocnt * numWidht)
			                                                                                       ,SearchStepUp[ nIndex ].objPowerParamPointParent.transform.localPosition.y
			                                                                                       ,SearchStepUp[ nIndex ].objPowerParamPointParent.transform.localPosition.z);
		}
		// The high-digit group moves by the same skipped width plus pointPos, and the title
		// additionally by wariai · 0.49. For 1500: B moves 0.69 and the title 0.69 + 0.49 = 1.18.
		// For 2000: B moves 3 · 0.345 + 0.16 = 1.195 and the title 1.685.
		SearchStepUp[ nIndex ].objPowerParamBParent.transform.localPosition = new Vector3(SearchStepUp[ nIndex ].objPowerParamBParent.transform.localPosition.x + (zerocnt * numWidht) + pointPos
		                                                                                  ,SearchStepUp[ nIndex ].objPowerParamBParent.transform.localPosition.y
		                                                                                  ,SearchStepUp[ nIndex ].objPowerParamBParent.transform.localPosition.z);
		SearchStepUp[ nIndex ].objPowerTitleParent.transform.localPosition = new Vector3(SearchStepUp[ nIndex ].objPowerTitleParent.transform.localPosition.x + (zerocnt * numWidht) + (wariai * titleWidht) + pointPos
		                                                                                 ,SearchStepUp[ nIndex ].objPowerTitleParent.transform.localPosition.y
		                                                                                 ,SearchStepUp[ nIndex ].objPowerTitleParent.transform.localPosition.z);

	}

	/// <summary>
	/// Lays out and fills one period label. yearflg shows the start year when the start month is
	/// January or the years differ; yearflg2 shows the end year only when the years differ. Each
	/// single-digit start month, start day, end month and end day shifts the parts before it right
	/// by 0.16, keeping the label compact.
	/// </summary>
	private void UpdateDateTerm( SearchTermDate sd , DateTime startTime , DateTime endTime )
	{
		int number;
		int number2;

		bool yearflg = false;
		bool yearflg2 = false;
		bool monthflg = false;

		if(( startTime.Month == 1 )|| ( startTime.Year != endTime.Year ))
		{
			yearflg = true;
		}
		if( startTime.Year != endTime.Year )
		{
			yearflg2 = true;
		}

		if( startTime.Month / 10 > 0 )
		{
			monthflg = false;
		}
		else
		{
			monthflg = true;	// ０が一桁のため
		}
		bool dayflg = ( startTime.Day / 10 <= 0 );
		bool endmonthflg = ( endTime.Month / 10 <= 0 );
		bool enddayflg = ( endTime.Day / 10 <= 0 );

		// Default scale is 1.1 with the title at anchor 0. Showing both years drops the scale to 1
		// and uses anchor 2; showing one year uses anchor 1.
		sd.objTermParent.transform.localScale = new Vector3(1.1f,1.1f,1f);
		sd.objTitle.transform.localPosition = sd.objPosTitle0.transform.localPosition;
		if( yearflg && yearflg2 )
		{
			sd.objTermParent.transform.localScale = new Vector3(1f,1f,1f);
			sd.objTitle.transform.localPosition = sd.objPosTitle2.transform.localPosition;
		}
		else
		if( yearflg || yearflg2 )
		{
			sd.objTitle.transform.localPosition = sd.objPosTitle1.transform.localPosition;
		}

		// Start year and start month/day sit at anchor 0, or at anchor 1 when the years differ.
		sd.objStartYear.transform.localPosition = sd.objposStartYear0.transform.localPosition;
		sd.objStartMonthDay.transform.localPosition = sd.objposStartMonthDay0.transform.localPosition;
		if( yearflg2 )
		{
			sd.objStartYear.transform.localPosition = sd.objposStartYear1.transform.localPosition;
			sd.objStartMonthDay.transform.localPosition = sd.objposStartMonthDay1.transform.localPosition;
		}
		// 通常パーツ（各アンカーポイント設定）
		const float adjast = 0.16f;	// ０が一桁外すパーツの幅

		Vector3 posTmp;
		float	setPosPart;
		posTmp = sd.objTitle.transform.localPosition;
		// Example with start 3/5 and end 3/12 in the same year: monthflg, dayflg and endmonthflg
		// are true and enddayflg is false, so the title and start year move right 0.48, and the
		// start month/day moves 0.32 because its own month flag isn't counted.
		setPosPart = posTmp.x +(monthflg? adjast:0) + (dayflg? adjast:0) + ( endmonthflg? adjast:0) + (enddayflg? adjast:0); // X
		sd.objTitle.transform.localPosition = new Vector3( setPosPart , sd.objTitle.transform.localPosition.y, sd.objTitle.transform.localPosition.z );

		posTmp = sd.objStartYear.transform.localPosition;
		setPosPart = posTmp.x +(monthflg? adjast:0) + (dayflg? adjast:0) + ( endmonthflg? adjast:0) + (enddayflg? adjast:0); // X
		sd.objStartYear.transform.localPosition = new Vector3( setPosPart , sd.objStartYear.transform.localPosition.y, sd.objStartYear.transform.localPosition.z );

		posTmp = sd.objStartMonthDay.transform.localPosition;
		setPosPart = posTmp.x +(dayflg? adjast:0) + ( endmonthflg? adjast:0) + (enddayflg? adjast:0); // X
		sd.objStartMonthDay.transform.localPosition = new Vector3( setPosPart + 0.0f, sd.objStartMonthDay.transform.localPosition.y, sd.objStartMonthDay.transform.localPosition.z );


		// The hyphen is placed from the origin on each call and moves left 0.16 when the start day
		// has one digit.
		sd.objHyphen.transform.localPosition = Vector3.zero;
		posTmp = sd.objHyphen.transform.localPosition;
		setPosPart = posTmp.x - ( dayflg? adjast:0); // X
		sd.objHyphen.transform.localPosition = new Vector3(setPosPart , sd.objHyphen.transform.localPosition.y, sd.objHyphen.transform.localPosition.z);

		// The end year starts at its anchor and moves right by the end month and end day flags;
		// the end month/day below moves only by the end day flag.
		sd.objEndYear.transform.localPosition = sd.objPosEndYear0.transform.localPosition;

		posTmp = sd.objEndYear.transform.localPosition;
		setPosPart = posTmp.x + (endmonthflg? adjast:0) + ( enddayflg? adjast:0); // X
		sd.objEndYear.transform.localPosition = new Vector3(setPosPart , sd.objEndYear.transform.localPosition.y, sd.objEndYear.transform.localPosition.z) ;

		sd.objEndMonthDay.transform.localPosition = sd.objPosEndMonthDay0.transform.localPosition;
		posTmp = sd.objEndMonthDay.transform.localPosition;
		setPosPart = posTmp.x + (enddayflg? adjast:0); // X
		sd.objEndMonthDay.transform.localPosition	= new Vector3(setPosPart , sd.objEndMonthDay.transform.localPosition.y, sd.objEndMonthDay.transform.localPosition.z) ;


		#region Start月日部分
		// 開始年（１０の位、１の位）
		sd.objStartYear.SetActive( false);
		// The ones digit goes to Param2, and (year - 2000) / 10 gives the tens, e.g. 2024 → 2. The
		// tens sprite is assigned only when that value is above 1, so for years up to 2019 Param1
		// keeps whatever sprite it already had.
		if( yearflg )
		{
			sd.objStartYear.SetActive( true);
			number = startTime.Year;
			sd.objStartYearParam2.sprite = SpriteCorrecter.GetMBannerNumber( number % 10);
			number -= 2000;
			number /= 10;
			if( number > 1 )
			{
				sd.objStartYearParam1.sprite = SpriteCorrecter.GetMBannerNumber( number );
			}
		}

		// 開始月（１０の位、１の位）
		number = startTime.Month / 10;
		// Two-digit months fill both slots. A single-digit month clears the tens slot and leaves
		// the digit in Param2, e.g. 3 → (none, 3) and 11 → (1, 1).
		number2 = startTime.Month % 10;

		if( number > 0 )
		{
			sd.objStartMonthParam1.sprite = SpriteCorrecter.GetMBannerNumber( number);
		}
		else
		{	// パーツ削除
			sd.objStartMonthParam1.sprite = null;
		}
		sd.objStartMonthParam2.sprite = SpriteCorrecter.GetMBannerNumber( number2);



		// 開始日（１０の位、１の位）
		number = startTime.Day / 10;
		number2 = startTime.Day % 10;

		// Days are filled the opposite way: a single-digit day goes to Param1 and Param2 is
		// cleared, e.g. 5 → (5, none) and 25 → (2, 5). The hyphen and the parts before it shift by
		// dayflg to match.
		sd.objStartDayParam1.sprite = (( number <= 0 )?  SpriteCorrecter.GetMBannerNumber( number2) :  SpriteCorrecter.GetMBannerNumber( number ));
		if( number > 0 )
		{
			sd.objStartDayParam2.sprite = SpriteCorrecter.GetMBannerNumber( number2);
		}
		else
		{	// パーツ削除
			sd.objStartDayParam2.sprite = null;
		}
		#endregion
		// 終了日付
		#region End月日部分
		number = endTime.Year;
		// Unlike the start year, the end year's tens digit is always written, e.g. 2031 → tens 3,
		// ones 1.
		sd.objEndYear.SetActive( false);
		if( yearflg2 )
		{
			sd.objEndYear.SetActive( true);
			sd.objEndYearParam2.sprite = SpriteCorrecter.GetMBannerNumber( number % 10);
			number -= 2000;
			number /= 10;
			
			sd.objEndYearParam1.sprite = SpriteCorrecter.GetMBannerNumber( number );
		}

		// 終了月（１０の位、１の位）
		number = endTime.Month / 10;
		number2 = endTime.Month % 10;
		
		if( number > 0 )
		{
			sd.objEndMonthParam1.sprite = SpriteCorrecter.GetMBannerNumber( number);
		}
		else
		{	// パーツ削除
			sd.objEndMonthParam1.sprite = null;
		}
		sd.objEndMonthParam2.sprite = SpriteCorrecter.GetMBannerNumber( number2);

		// 終了日（１０の位、１の位）
		number = endTime.Day / 10;
		number2 = endTime.Day % 10;

		// The end day follows the same rule as the start day: one digit uses Param1 only.
		sd.objEndDayParam1.sprite = (( number <= 0 )?  SpriteCorrecter.GetMBannerNumber( number2) :  SpriteCorrecter.GetMBannerNumber( number ));
		if( number > 0 )
		{
			sd.objEndDayParam2.sprite = SpriteCorrecter.GetMBannerNumber( number2);
		}
		else
		{	// パーツ削除
			sd.objEndDayParam2.sprite = null;
		}
		// The weekday sprite comes from the end time's DayOfWeek.
		sd.objEndWeekParam1.sprite = SpriteCorrecter.GetMBannerWeek( endTime.DayOfWeek );

		// 終了時（１０の位、１の位）
		number = endTime.Hour / 10;
		// Hour and minute always use two digits each, so 9:05 shows as 0, 9, 0, 5.
		number2 = endTime.Hour % 10;
		sd.objEndTimeParam1.sprite = SpriteCorrecter.GetMBannerNumber( number);
		sd.objEndTimeParam2.sprite = SpriteCorrecter.GetMBannerNumber( number2);

		// 終了分（１０の位、１の位）
		number = endTime.Minute / 10;
		number2 = endTime.Minute % 10;
		sd.objEndTimeParam3.sprite = SpriteCorrecter.GetMBannerNumber( number);
		sd.objEndTimeParam4.sprite = SpriteCorrecter.GetMBannerNumber( number2);
		#endregion
	}

	/// <summary>
	/// Data of the selected scout for the current tab, found through the centre slot's ID. It is
	/// null on the free tab, so every refresh that starts from it returns early there.
	/// </summary>
	private SearchInfoOutlineData GetSearchData()
	{
		SearchInfoOutlineData data = null;
		switch( tabState )
		{
		case ETabState.eEvent1:

            data = GetCategory(nSearchID[nSelectSearchIndex]);
			break;
		case ETabState.eEvent2:

            data = GetCategory(nSearchID[nSelectSearchIndex]);
			break;
		case ETabState.ePremium:

            data = GetCategory(nSearchID[nSelectSearchIndex]);
			break;
		case ETabState.eFree:

			break;
		}

		return data;
	}

	/// <summary>
	/// Startup sequence: fetch scout info, go to title with the error code on failure, stop if
	/// GameController reports a data update, then build the carousel. If CreateSearch returns
	/// false, GotoTitle hides the banners and leaves; otherwise the premium and free displays are
	/// filled and bInitEnd lets OnUpdate run.
	/// </summary>
	public IEnumerator SendInfoGet()
	{
		GameWorkData.SearchGetResult result = new GameWorkData.SearchGetResult();
		yield return StartCoroutine(GameWorkData.Instance.SendInfoSearchGet(result));
		if( !result.isOK)
		{
			GameController.Instance.SceneReply_Error_GotoTitle(result.nErrorCode);
			yield break;
		}

        if (GameController.Instance.CheckUpdateData())
        {
            yield break;
        }

		if (!CreateSearch()) {
			StartCoroutine( GotoTitle());
			
		} else {	// 通常ガチャ関連
			RefreshDisplayPremium();

			// 無料ガチャ関連
			RefreshFreeParamDisplay();
			RefreshFreeButton();
			
			bInitEnd = true;
		}
		
	}

    /// <summary>
    /// Applies the pending nNextSelectSearchIndex. Moving to the left slot rotates SearchPos toward
    /// lower indices (0←1, 1←2, 2←old 0); moving right rotates the other way. The slot that is
    /// neither the current nor the next centre wraps to the far side, so it is snapped at once
    /// instead of eased. Then side IDs, category, dots, buttons, counters, saved ID and player
    /// banner are refreshed, and bMoveBunner starts the easing.
    /// </summary>
    protected void MoveSearch()
    {
        if (nNextSelectSearchIndex >= 0)
        {
            int i = 0;
            Vector3 end = Vector3.zero;
            if (nNextSelectSearchIndex == GetLeftSearchIndex())
            {
                end = SearchPos[0];
                for (i = 0; i < 3; i++)
                {
                    if (i < 2)
                    {
                        SearchPos[i] = SearchPos[i + 1];
                    }
                    else
                    {
                        SearchPos[i] = end;
                    }

                    if ((i != nSelectSearchIndex) && (i != nNextSelectSearchIndex))
                    {
                        Search[i].transform.localPosition = SearchPos[i];
                    }
                }
            }
            else if (nNextSelectSearchIndex == GetRightSearchIndex())
            {
                end = SearchPos[2];
                for (i = 2; i >= 0; i--)
                {
                    if (i > 0)
                    {
                        SearchPos[i] = SearchPos[i - 1];
                    }
                    else
                    {
                        SearchPos[i] = end;
                    }

                    if ((i != nSelectSearchIndex) && (i != nNextSelectSearchIndex))
                    {
                        Search[i].transform.localPosition = SearchPos[i];
                    }
                }
            }

            // The new centre index must be set before SetSideSearchID, which reads nSearchID at
            // the centre to find its neighbours.
            nSelectSearchIndex = nNextSelectSearchIndex;
            nNextSelectSearchIndex = -1;

            SetSideSearchID();

            // 選択ガチャ表示
            RefreshCategory(nSearchID[nSelectSearchIndex]);

            // Stores the centre ID as the current tab's remembered choice, so switching tabs and
            // back restores it.
            nSelectSearchID = nSearchID[nSelectSearchIndex];

            // ガチャ配下のアイコン
            RefreshSearchPointParam();
            // スカウトボタン
            RefreshButtonEnable();
            // 右上の所持アイテム表示パーツ
            RefreshResouseNum();

            SaveSelectSerchID();

            // ガチャ選択中に表示される画像
            SearchPlayerBunner spf = objSearchPlayerBunner.GetComponent<SearchPlayerBunner>();
            spf.SetPlayerData(GetCategory(nSearchID[nSelectSearchIndex]));

            bMoveBunner = true;
        }
    }
	
	/// <summary>
	/// Captures the drag's horizontal distance only when the tab has more than one scout and no
	/// move is running. The drag's move is then zeroed, so the drag component never shifts the
	/// banner itself.
	/// </summary>
	public void OnBeforeDragging( KTUIDragMove.SlidingParam param)
	{
		if( nSearchNum > 1 && !bMoveBunner) // 1回動いたらドラッグできないようにする
		{
			fSlideMoveX = param.fMoveX;
		}
		param.fMoveX = 0.0f;
		param.fMoveY = 0.0f;
	}
	
	/// <summary>
	/// Picks the target slot from the captured distance and ignores callbacks for other banners. A
	/// drag of 0.1 or less either way leaves nNextSelectSearchIndex unchanged, normally -1, so
	/// MoveSearch at drag end does nothing.
	/// </summary>
	public void OnDragging( string name)
	{
		if (draggingSearchName != name) {
			return;
		}
		if (draggingSearch != null) {
			if (fSlideMoveX > 0.1f) {
				nNextSelectSearchIndex = GetLeftSearchIndex ();

			}else
			if(fSlideMoveX < -0.1f){
				nNextSelectSearchIndex = GetRightSearchIndex ();

			}
			bDragging = true;
		}
	}
	
	/// <summary>
	/// Maps names such as Search_2 to Search[1] using the single character after the prefix, and
	/// returns null for other names. That character must be a digit from 1 to 3.
	/// </summary>
	public GameObject GetSearchObjectFromName (string name)
	{
		if (name.Length >= 7 && name.Substring (0, 7) == "Search_") {
			return Search [int.Parse (name.Substring (7, 1)) - 1];
		}

		return null;
	}


	/// <summary>
	/// Accepts only the first drag start while no banner is being dragged or eased.
	/// </summary>
	public void OnDragStart( string name)
	{
		if (draggingSearch == null && !bMoveBunner)
		{
			draggingSearch = GetSearchObjectFromName( name);
			draggingSearchName = name;
		}
	}
	
	/// <summary>
	/// Ends the drag only for the banner that started it. It applies any pending move, plays the
	/// flick sound even if nothing moved, and clears all drag state so the next drag can start.
	/// </summary>
	public void OnDragEnd( string name)
	{
		if (draggingSearchName != name) {
			return;
		}
		MoveSearch();
		SoundManager.Instance.PlaySE(SE_ID.Global_Flick);

		draggingSearch = null;
		fSlideMoveX = 0.0f;
		bDragging = false;
		draggingSearchName = string.Empty;
	}

	/// <summary>
	/// Slot index to the right of the centre, wrapping 2 → 0; GetLeftSearchIndex wraps 0 → 2.
	/// </summary>
	public int GetRightSearchIndex()
	{
		
		int nIndex = nSelectSearchIndex + 1;
		if( nIndex> 2) nIndex = 0;
		
		return nIndex;
	}
	
	public int GetLeftSearchIndex()
	{
		
		int nIndex = nSelectSearchIndex - 1;
		if( nIndex < 0 ) nIndex = 2;
		
		return nIndex;
		
	}
	
	/// <summary>
	/// ID after the centre's in the tab's list, wrapping from last to first. With one entry it
	/// returns the same ID, and with two entries both neighbours get the other ID. If the centre ID
	/// isn't in the list, it is returned unchanged.
	/// </summary>
	public int GetRightSearchID()
	{
		int nCategory = nSearchID[ nSelectSearchIndex ];
		
		for( int i = 0 ; i < nSearchNum ; i++ )

		{
			if( nCategory == nSearchIDAll[ i ])
			{
				if( nSearchNum - 1 <= i )
				{
					nCategory = nSearchIDAll[ 0 ];
				}
				else
				{
					nCategory = nSearchIDAll[ i + 1 ];
				}
				break;
			}
		}
		
		return nCategory;
	}
	
	/// <summary>
	/// ID before the centre's, wrapping from the first entry to the last; the edge cases match
	/// GetRightSearchID.
	/// </summary>
	public int GetLeftSearchID()
	{
		int nCategory = nSearchID[ nSelectSearchIndex ];
		
		for( int i = 0 ; i < nSearchNum ; i++ )
		{
			
			if( nCategory == nSearchIDAll[ i ])
			{
				if( 0 >= i )
				{
					nCategory = nSearchIDAll[ nSearchNum - 1 ];
				}
				else
				{
					nCategory = nSearchIDAll[ i - 1 ];
				}
				break;
			}
		}
		
		return nCategory;
	}
	
	/// <summary>
	/// Position of the centre ID in the tab's list, used for the page dots; 0 when it isn't found.
	/// </summary>
	public int GetSearchIndex()
	{
		int nCategory = nSearchID[ nSelectSearchIndex ];
		
		for( int i = 0 ; i < nSearchNum ; i++ )
		{
			
			if( nCategory == nSearchIDAll[ i ])
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// Starts the send coroutine for the resource kind and returns at once, so callers that yield
	/// on it don't wait for the network request.
	/// </summary>
	public IEnumerator CheckCaution( EPremiumResouse eResouse , int nNum )
	{

		switch( eResouse )
		{
		case EPremiumResouse.eStone:
			StartCoroutine( Send( nNum ));
			break;
		case EPremiumResouse.eTicket:
			StartCoroutine( SendTicket( nNum ));
			break;
		case EPremiumResouse.eItem:
			StartCoroutine( SendItem( nNum ));
			break;
		case EPremiumResouse.eFree:
			StartCoroutine( SendPremiumFree( nNum ));
			break;
		}
		yield break;
	}

	/// <summary>
	/// 通常ガチャ購入処理、宝石使用フラグ設定＆宝石購入確認開く
	/// </summary>
	/// <returns>The stone exe window.</returns>
	public IEnumerator OpenStoneExeWindow( int nNum )
	{
		// The general expand check runs first; when it fails, no window opens.
		if (!GameController.Instance.GeneralExpandCheck()) {
			yield break;
		}

		KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
		SearchInfoOutlineData SearchData= GetSearchData();
		if( SearchData == null )
		{
			yield break;
		}
		int nNeedStone = SearchData.nStoneNum;
		// A pull of 10 or more costs nStoneNum10 divided by the half-price divisor, e.g. 500 →
		// 250. A single pull costs nStoneNum and is halved again when nDayOneFlg is set, e.g. 50 →
		// 25; integer division rounds down, so 25 → 12.
		if( nNum >= 10 ) nNeedStone = SearchData.nStoneNum10 / GetDivideResource10();

		// 1連ガチャ半額キャンペーン用
		if (nNum <= 1 && SearchData.nDayOneFlg > 0)
		{
			nNeedStone /= 2;
		}

		string strStone = "貴石";
		// Paid-only scouts name the paid stone in every message, and the flag is passed to the
		// window below.
		if( SearchData.bPaidStoneOnly)
		{
			strStone ="有償貴石";	// パネル用
		}

		string strTop = StringExtension.Localize("『") + SearchData.strName + StringExtension.Localize("』\n") + StringExtension.Localize("スカウトを行います。");
		string strButtom = string.Format(StringExtension.Localize("{0}{1}でスカウトしますか？"), strStone, nNeedStone);
		
		string strTopBuy = string.Format(StringExtension.Localize("スカウトには{0}{1}個が必要です。"), strStone, nNeedStone);
		string strButtomBuy = StringExtension.Localize("貴石を購入しますか？");

		// Recorded before the window opens, so Send can confirm that the same scout is still
		// selected when the player answers.
		nCautionSearchID = SearchData.nID; // 通常ガチャ

		ShopBillingYesNo yesNoWindow = KTUIRoot.PaymentYesNoOther( strTop , strButtom , strTopBuy , strButtomBuy  , nNeedStone , base.gameObject );
		yesNoWindow.resultReciever = yesNo;
		yesNoWindow.bPaidStoneOnly = SearchData.bPaidStoneOnly;

		while( !yesNo.isSelect ) yield return null;
		// The coroutine polls once per frame until the window reports a choice; only Yes continues
		// to CheckCaution.
		if (yesNo.isYes) {
			yield return StartCoroutine( CheckCaution( EPremiumResouse.eStone, nNum ) );
		}
	}

	/// <summary>
	/// Confirmation for a scout whose resource kind is free. It shows no cost and no buy prompt,
	/// passes false as the last window argument, and on Yes sends through SendPremiumFree.
	/// </summary>
	public IEnumerator OpenPremiumFreeExeWindow( int nNum )
	{
		if (!GameController.Instance.GeneralExpandCheck()) {
			yield break;
		}

		KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
		SearchInfoOutlineData SearchData = GetSearchData();
		if( SearchData == null ) {
			yield break;
		}
		string strTop = StringExtension.Localize("『") + SearchData.strName + StringExtension.Localize("』\n") + StringExtension.Localize("スカウトを行います。");
		string strButtom = string.Format(StringExtension.Localize("本日分の無料{0}連スカウトをしますか？\n(アイテム消費なし)"), nNum);

		string strTopBuy = string.Empty;
		string strButtomBuy = string.Empty;

		nCautionSearchID = SearchData.nID; // 通常ガチャ
		ShopBillingYesNo yesNoWindow = KTUIRoot.PaymentYesNoOther( strTop , strButtom , strTopBuy , strButtomBuy  , 0, base.gameObject ,false );
		yesNoWindow.resultReciever = yesNo;
		while( !yesNo.isSelect ) yield return null;
		if( yesNo.isYes ) { yield return StartCoroutine( CheckCaution( EPremiumResouse.eFree , nNum )); }
	}

	// 同じIDを持っているSearchInfoOutlineDataがあるか調べる
	SearchInfoOutlineData CheckSameSaveIDExists (SearchInfoOutlineData TargetSearchData) {
		// Returns another scout that shares this one's rare-up or half-price save ID, matching
		// against either ID of the other scout. It applies only when the target has a save ID,
		// isn't rate-up, and its 10-pull is half-price or carries the expected-value bonus
		// (n10Bonus 2). Rate-up scouts and the target itself are skipped, and the first match in
		// list order wins.
		if( TargetSearchData.nRareUpSaveID <= 0 && TargetSearchData.nStoneHalfSaveID <= 0 ) {
			return null;
		}
		if (TargetSearchData.nMaxRareBonusProb > 0)
		{
			return null;
		}
		if (!TargetSearchData.bHalfResource10 && TargetSearchData.n10Bonus != 2)
		{
			return null;
		}
		SearchInfoOutlineData [] searchDataOutlines = GameWorkData.Instance.SearchInfoOutline;
		SearchInfoOutlineData SameSaveIDSearchData = null;
		foreach(SearchInfoOutlineData searchData in searchDataOutlines)
		{
			if (searchData.nID == TargetSearchData.nID) {
				continue;
			}
			if (searchData.nMaxRareBonusProb > 0)
			{
				continue;
			}
			if( TargetSearchData.nRareUpSaveID > 0 ) {
				if (searchData.nRareUpSaveID == TargetSearchData.nRareUpSaveID || searchData.nStoneHalfSaveID == TargetSearchData.nRareUpSaveID) {
					SameSaveIDSearchData = searchData;
					break;
				}
			}
			if( TargetSearchData.nStoneHalfSaveID > 0 ) {
				if(searchData.nRareUpSaveID == TargetSearchData.nStoneHalfSaveID || searchData.nStoneHalfSaveID == TargetSearchData.nStoneHalfSaveID) {
					SameSaveIDSearchData = searchData;
					break;
				}
			}
		}
		return SameSaveIDSearchData;
	}

	/// <summary>
	/// Stone 10-pull entry. If another scout shares a campaign save ID, a ShopCheckYesNo holding
	/// both scouts and the other's news ID asks first, and only Yes leads on to the stone
	/// confirmation.
	/// </summary>
	public IEnumerator OpenSearchFlagWarning( int nNum )
	{
		if (!GameController.Instance.GeneralExpandCheck()) {
			yield break;
		}

		SearchInfoOutlineData SearchData= GetSearchData();
		if( SearchData == null ) {
			yield break;
		}

		// 指定対象のSearchDataOutlineのSaveIDを持つSearchDataOutlineがあるか
		SearchInfoOutlineData SearchDataSameSaveID = CheckSameSaveIDExists( SearchData );
		if( SearchDataSameSaveID != null ) {
			KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();

			GameObject objectYesNo = GameObject.Instantiate( prefabShopCheckYesNo ) as GameObject;
			ShopCheckYesNo yesNoWindow = objectYesNo.GetComponent<ShopCheckYesNo>();
			yesNoWindow.strTop = StringExtension.Localize("10連スカウトを実行すると、\n初回キャンペーンが終了する\nスカウトガチャが存在します。");
			yesNoWindow.strBottom = StringExtension.Localize("10連スカウトを実行しますか？");
			yesNoWindow.SearchData = SearchData;
			yesNoWindow.SearchDataSameSaveID = SearchDataSameSaveID;
			yesNoWindow.nInfoNum = SearchDataSameSaveID.nNewsInfoID;
			yesNoWindow.resultReciever = yesNo;
			while( !yesNo.isSelect ){ yield return null; }
			if( yesNo.isYes ) { yield return StartCoroutine( OpenStoneExeWindow(nNum)); }

		} else {
			yield return StartCoroutine( OpenStoneExeWindow(nNum));
		}

	}


	/// <summary>
	/// Dispatches button names. Stone pulls and the free-resource ten pull go through coroutine
	/// windows. Ticket and item pulls go through the YesNoExeSearch prefab, whose answer comes back
	/// through OnSearchExeTicket, OnSearchExeItem or OnSearchCancel.
	/// </summary>
	public void OnPushButton( string name)
	{
		if( name == "Back" )
		{
			GameController.Instance.SceneReply_Search_Cancel();
		}
		else if( name == "SearchFreeOnceButton")
		{	// 無料ガチャ１連
			StartCoroutine( CheckCautionFree( 1 ));
		}
		else if( name == "SearchFreeTenButton")
		{	// 無料ガチャ１０連
			// The free ten button pulls nMaxFreeCount times, which RefreshFreeButton keeps between
			// 2 and 10.
			StartCoroutine( CheckCautionFree( nMaxFreeCount ));
		}
		else if( name == "SearchOnceButton")
		{			
			StartCoroutine( OpenStoneExeWindow( 1 ));
		}
		else if( name == "SearchTenButton")
		{	
			SearchInfoOutlineData data = GetSearchData();
			// SearchTenButton doubles as the daily free button: a scout whose resource kind is
			// free takes the no-cost path.
			if( data != null && data.nResourceKind == SearchResourceKindFree )
			{
				StartCoroutine( OpenPremiumFreeExeWindow( 10 ));
			}
			else
			{
				StartCoroutine( OpenSearchFlagWarning( 10 ));
			}
		}
		else if( name == "SearchTicketTenButton")
		{	// プレミアムチケットガチャ内の１０回
			YesNoExeSearch( 10 , true);
		}
		else if( name == "SearchItemTenButton")
		{	// 通常のアイテムガチャ内の１０回
			YesNoExeSearch( 10 , false);
		}
		else if( name == "SearchTicketButton")
		{	// プレミアムチケットガチャ内の１回
			YesNoExeSearch( 1 , true);
		}
		else if( name == "SearchItemButton")
		{	// 通常のアイテムガチャ内の１回
			YesNoExeSearch( 1 , false);
		}
		else if( name == "PlayerInfoButton")
		{
			DoPlayerInfo();
		}
		else if( name == "PlayerInfoWebButton")
		{
			WebView();
		}
		else if( name == "DetailButton")
		{
			WebViewDetail();
		}
		else if( name == "LeftArrowButton")
        {
            // Arrow presses are ignored during a drag or while the banners are still easing.
            if (!bDragging && !bMoveBunner)
            {
                nNextSelectSearchIndex = GetLeftSearchIndex();
                MoveSearch();
            }
        }
        else if( name == "RightArrowButton")
        {
            if (!bDragging && !bMoveBunner)
            {
                nNextSelectSearchIndex = GetRightSearchIndex();
                MoveSearch();
            }
        }
		else if( name == "Tab_Free" )
		{
			// Marks are refreshed with false so the premium new-mark's saved value isn't raised by
			// visiting the free tab.
			RefreshTabMarks(false);
			tabState = ETabState.eFree;
			ChengeTab();
		}
		else if( name == "Tab_Premium" )
		{
			// Pressing the tab that is already open opens the area selection instead. With mode -1
			// the dialog uses the selected scout's kind, and it opens only if none is already
			// open.
			if (tabState == ETabState.ePremium) {
				RefreshTabMarks(false);
				if (objSearchAreaSelect == null ) {
					objSearchAreaSelect = OpenSearchAreaSelect(-1);
				}
			} else {
				// Switching to premium passes true, which saves the newest inspect ID. The mark
				// stays visible this time and hides on the next refresh.
				RefreshTabMarks(true);
				tabState = ETabState.ePremium;
				ChengeTab();
			}
		}
		else if( name == "Tab_Event1" )
		{
			if (tabState == ETabState.eEvent1) {
				if (objSearchAreaSelect == null) {
					objSearchAreaSelect = OpenSearchAreaSelect(-1);
				}
			} else {
				RefreshTabMarks(false);
				tabState = ETabState.eEvent1;
				ChengeTab();
			}
		}
		else if( name == "Tab_Event2" )
		{
			if (tabState == ETabState.eEvent2) {
				if (objSearchAreaSelect == null) {
					objSearchAreaSelect = OpenSearchAreaSelect(-1);
				}
			} else {
				RefreshTabMarks(false);
				tabState = ETabState.eEvent2;
				ChengeTab();
			}
		}
	}

	/// <summary>
	/// A long press opens the area selection filtered to that tab's scout type, whatever tab is
	/// open, if no dialog is already open.
	/// </summary>
	public void OnPushButtonLong( string name)
	{
		if( name == "Tab_Premium" )
		{
			if (objSearchAreaSelect == null) {
				if (tabState == ETabState.ePremium) {
					RefreshTabMarks(false);
				}
				objSearchAreaSelect = OpenSearchAreaSelect((int)E_SEARCH_TYPE.SEARCH_TYPE_PREMIUM);
			}
		}
		else if( name == "Tab_Event1" )
		{
			if (objSearchAreaSelect == null) {
				objSearchAreaSelect = OpenSearchAreaSelect((int)E_SEARCH_TYPE.SEARCH_TYPE_EVENT);
			}
		}
		else if( name == "Tab_Event2" )
		{
			if (objSearchAreaSelect == null) {
				objSearchAreaSelect = OpenSearchAreaSelect((int)E_SEARCH_TYPE.SEARCH_TYPE_SPECIAL);
			}
		}
    }

	/// <summary>
	/// Creates the area-select dialog under this object and sets this object as its receiver. A
	/// mode above 0 fixes the scout type; otherwise the selected scout's kind is used, and on the
	/// free tab no mode is set.
	/// </summary>
	public GameObject OpenSearchAreaSelect(int mode = -1)
	{
		GameObject obj = GameObject.Instantiate (prefabSearchAreaSelect) as GameObject;
		obj.transform.parent = this.gameObject.transform;
		SearchAreaSelect searchAreaSelect = obj.GetComponent<SearchAreaSelect> ();
		searchAreaSelect.objectReciever = this.gameObject;

		if (mode > 0) {
			searchAreaSelect.SetMode (mode);
		} else {
			SearchInfoOutlineData data = GetSearchData ();
			if (data != null) {
				searchAreaSelect.SetMode (data.nKind);
			}
		}
		return obj;
	}

	/// <summary>
	/// Redraws the supporter count and premium mark on whichever tab bar layout CreateSearch chose.
	/// </summary>
	private void RefreshTabMarks(bool bGachaMarkUpdate = false)
	{
		switch (eTabDisplayState) {
		case ETabDisplayState.eTab2:
			RefreshSerachPoint(objTab2, bGachaMarkUpdate);
			break;
		case ETabDisplayState.eTab3_Event:
			RefreshSerachPoint(objTab3_Event, bGachaMarkUpdate);
			break;
		case ETabDisplayState.eTab3_Sp:
			RefreshSerachPoint(objTab3_Sp, bGachaMarkUpdate);
			break;
		case ETabDisplayState.eTab4:
			RefreshSerachPoint(objTab4, bGachaMarkUpdate);
			break;
		}
	}


	/// <summary>
	/// Applies a scout picked in the area dialog unless a drag or move is running. A scout of
	/// another type switches tabs: tabState is set first so the nSelectSearchID setter writes into
	/// the new tab's field, and ChengeTab then centres it. A scout of the same type goes straight
	/// into the centre slot, and the usual refresh chain runs.
	/// </summary>
	public IEnumerator OnSelectSearchArea(SelectDlgBase<SearchAreaSelectItem, SearchInfoOutlineData>.Result result)
	{
		SearchInfoOutlineData searchData = result.item;

		if (!bDragging && !bMoveBunner) {
			if (this.tabState != GetTabStateFromSearchType ((E_SEARCH_TYPE)searchData.nKind)) {
				this.tabState = GetTabStateFromSearchType ((E_SEARCH_TYPE)searchData.nKind);
				nSelectSearchID = searchData.nID;
				ChengeTab ();
			} else {
				nSearchID [nSelectSearchIndex] = searchData.nID;
				
				SetSideSearchID ();
				
				// 選択ガチャ表示
				RefreshCategory (nSearchID [nSelectSearchIndex]);
				
				nSelectSearchID = nSearchID [nSelectSearchIndex];
				
				// ガチャ配下のアイコン
				RefreshSearchPointParam ();
				// スカウトボタン
				RefreshButtonEnable ();
				// 右上の所持アイテム表示パーツ
				RefreshResouseNum ();
				
				SaveSelectSerchID ();
				
				// ガチャ選択中に表示される画像
				SearchPlayerBunner spf = objSearchPlayerBunner.GetComponent<SearchPlayerBunner> ();
				spf.SetPlayerData (GetCategory (nSearchID [nSelectSearchIndex]));
				
				bMoveBunner = true;
			}
		}

		yield break;
	}

	/// <summary>
	/// Closes and destroys the dialog, then clears the reference, because the tab handlers open a
	/// new dialog only while it is null.
	/// </summary>
	public void OnCancelSearchArea()
	{
		GameObjectExtension.Close(objSearchAreaSelect);
        UnityEngine.Object.Destroy(objSearchAreaSelect);
		objSearchAreaSelect = null;
	}

	/// <summary>
	/// Builds the scout web page URL from the gacha ID, platform, user ID and a hash.
	/// StringExtension.ToHashHMACSHA256 computes the hash over the user, inquiry user and gacha ID,
	/// with a second string built from the gacha ID. nUp is appended only when it is 0 or more.
	/// </summary>
	public static string SearchAddr( int nID , int nUp = -1)
	{
		string hash = StringExtension.ToHashHMACSHA256( 
		                                     string.Format("u{0}:vid{1}:gid{2}", NetConf.UserID, NetConf.InquiryUserID, nID),
		                                     string.Format("Gacha_{0}", nID), false);
		string url = WebAddress.Search + string.Format( "gid={0}&p={1}&u={2}&id={3}" , nID , NetworkSendData.GetPlatform() , NetConf.UserID , hash );
		if ( nUp >= 0 ) {
			url += string.Format("&up={0}", nUp );
		}
		return url;
	}

	public void WebView()
	{
        // On the free tab nCategory stays 2; on the other tabs it is the centre slot's ID.
        int nCategory = 2;
        switch( tabState )
        {
        case ETabState.eEvent1:
            nCategory = nSearchID[nSelectSearchIndex];
            break;
        case ETabState.eEvent2:
            nCategory = nSearchID[nSelectSearchIndex];
            break;
        case ETabState.ePremium:
            nCategory = nSearchID[nSelectSearchIndex];
            break;
        case ETabState.eFree:
            break;
        }            

		string strURL = SearchAddr( nCategory );

		WebViewWindow.Open( strURL , this.gameObject,false );
	}

	/// <summary>
	/// Opens the news page for the selected scout's banner. The free tab leaves nCategory at 0, so
	/// nothing opens there; an ID that isn't found opens banner 0.
	/// </summary>
	public void WebViewDetail()
	{
		int nCategory = 0;
		int nBannerID = 0;
		switch( tabState )
		{
		case ETabState.eEvent1:
			nCategory = nSearchID[nSelectSearchIndex];
			break;
		case ETabState.eEvent2:
			nCategory = nSearchID[nSelectSearchIndex];
			break;
		case ETabState.ePremium:
			nCategory = nSearchID[nSelectSearchIndex];
			break;
		case ETabState.eFree:
			break;
		}
		
		if( nCategory > 0 )
		{
			SearchInfoOutlineData searchData = GetCategory(nCategory);
			if( searchData != null )
			{
				nBannerID = searchData.nBannerID;
			}
			
			string strURL = WebAddress.News(nBannerID, 0);
			WebViewWindow.Open(strURL , this.gameObject, false);
		}
	}

	/// <summary>
	/// Only records the ID; the Send coroutines, SendPlayerInfo and CreateEnablePlayerWindow read
	/// it later.
	/// </summary>
	public void RefreshCategory( int nCategory )
	{
		nSelectCategory = nCategory;
	}

	/// <summary>
	/// Linear search from the end of the outline list, so with duplicate IDs the last entry wins;
	/// null when the ID is absent.
	/// </summary>
	public SearchInfoOutlineData GetCategory( int nCategory )
	{
		SearchInfoOutlineData [] outlineData = GameWorkData.Instance.SearchInfoOutline;
		
		int i = outlineData.Length;
		while( i-- > 0 )
		{
			if( outlineData[ i ].nID == nCategory )
			{
				return outlineData[ i ];
			}
		}
		
		return null;
	}

	/// <summary>
	/// Stone pull. It aborts with a message when the selection no longer matches the confirmed
	/// scout. On success it applies the server's game data, refreshes the displays, stores the
	/// scout ID and results in GameWorkData's SearchResult for the effect scene and logs an ad
	/// event with the pull count. A failed request returns to title with its error code.
	/// </summary>
	public	IEnumerator	Send( int nNum)
	{
		if( nSelectCategory != 0 )
		{

			if ( nSelectCategory != nCautionSearchID ) {
				
				KTUIYesNo.Blocked msg = new KTUIYesNo.Blocked();//意図しないアイテムが消費されるのを防ぐため。
				yield return StartCoroutine(msg.Message(string.Format(StringExtension.Localize("データの整合性が取れなかったため、スカウトガチャを実行することができませんでした\n再度実行をお試しください"))));
				yield break;
			}

			AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_Search_Area_Stone, NetworkReceiveData_Search>(new NetworkSendData_Search_Area_Stone( nSelectCategory , nNum )));
			yield return asyncProcess.WaitEnd();
			if(asyncProcess.isSuccess)
			{
				AsyncProcess_ResultData_Network<NetworkReceiveData_Search> res = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_Search>;
				
				GameData.Instance.RecieveData( res.recieveData.gd );
				RefreshDisplayPremium();
				GameWorkData.SearchResultData work = GameWorkData.Instance.SearchResult;
				work.nSerachID = nSelectCategory;
				work.ReceivePlayer = res.recieveData.player;
				work.ReceiveEffect = res.recieveData.effect;
				GameController.Instance.SceneReply_GoSearchEffect();
				GameController.AdPluginDoEvent(GameController.AdPluginActionKey.Gacha, nNum.ToString());

			}
			else
			{
				GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
			}
		}
	}

	// 通常チケットガチャを指定回数実行
	public	IEnumerator	SendTicket( int nNum)
	{
		// Same flow as Send, but with the ticket request.
		if( nSelectCategory != 0 )
		{
			if ( nSelectCategory != nCautionSearchID ) {
				
				KTUIYesNo.Blocked msg = new KTUIYesNo.Blocked();//意図しないアイテムが消費されるのを防ぐため。
				yield return StartCoroutine(msg.Message(string.Format(StringExtension.Localize("データの整合性が取れなかったため、スカウトガチャを実行することができません\n再度実行をお試しください"))));
				yield break;

			}

			AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_Search_Area_Ticket, NetworkReceiveData_Search>(new NetworkSendData_Search_Area_Ticket( nSelectCategory , nNum )));
			yield return asyncProcess.WaitEnd();
			if(asyncProcess.isSuccess)
			{
				AsyncProcess_ResultData_Network<NetworkReceiveData_Search> res = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_Search>;
				
				GameData.Instance.RecieveData( res.recieveData.gd );
				RefreshDisplayPremium();
				GameWorkData.SearchResultData work = GameWorkData.Instance.SearchResult;
				work.nSerachID = nSelectCategory;
				work.ReceivePlayer = res.recieveData.player;
				work.ReceiveEffect = res.recieveData.effect;
				GameController.Instance.SceneReply_GoSearchEffect();
				GameController.AdPluginDoEvent(GameController.AdPluginActionKey.Gacha, nNum.ToString());

			}
			else
			{
				GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
			}
		}
	}
	
	// 通常アイテムガチャを指定回数実行
	public	IEnumerator	SendItem( int nNum)
	{
		// Same flow as Send, but with the item request.
		if( nSelectCategory != 0 )
		{

			if ( nSelectCategory != nCautionSearchID ) {
				
				KTUIYesNo.Blocked msg = new KTUIYesNo.Blocked();//意図しないアイテムが消費されるのを防ぐため。
				yield return StartCoroutine(msg.Message(string.Format(StringExtension.Localize("データの整合性が取れなかったため、スカウトガチャを実行することができません\n再度実行をお試しください"))));
				yield break;

			}
			AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_Search_Area_Item, NetworkReceiveData_Search>(new NetworkSendData_Search_Area_Item( nSelectCategory , nNum )));
			yield return asyncProcess.WaitEnd();
			if(asyncProcess.isSuccess)
			{
				AsyncProcess_ResultData_Network<NetworkReceiveData_Search> res = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_Search>;

				GameData.Instance.RecieveData( res.recieveData.gd );
				RefreshDisplayPremium();
				GameWorkData.SearchResultData work = GameWorkData.Instance.SearchResult;
				work.nSerachID = nSelectCategory;
				work.ReceivePlayer = res.recieveData.player;
				work.ReceiveEffect = res.recieveData.effect;
				GameController.Instance.SceneReply_GoSearchEffect();
				GameController.AdPluginDoEvent(GameController.AdPluginActionKey.Gacha, nNum.ToString());
				
			}
			else
			{
				GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
			}
		}
	}

	// プレミアム無料ガチャを指定回数実行
	public	IEnumerator	SendPremiumFree( int nNum )
	{
		if( nSelectCategory != 0 )
		{

			if ( nSelectCategory != nCautionSearchID ) {
				
				KTUIYesNo.Blocked msg = new KTUIYesNo.Blocked();
				yield return StartCoroutine(msg.Message(string.Format(StringExtension.Localize("データの整合性が取れなかったため、スカウトガチャを実行することができませんでした\n再度実行をお試しください"))));
				yield break;

			}

			// The selected scout's day count goes with the request. GetSearchData is read after
			// the window has closed, so it reflects the current tab and centre slot.
			SearchInfoOutlineData SearchData = GetSearchData();
			AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_Search_Premium_Free, NetworkReceiveData_Search>(new NetworkSendData_Search_Premium_Free( nSelectCategory , nNum , SearchData.nDayCount )));
			yield return asyncProcess.WaitEnd();
			if(asyncProcess.isSuccess)
			{
				AsyncProcess_ResultData_Network<NetworkReceiveData_Search> res = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_Search>;
				
				GameData.Instance.RecieveData( res.recieveData.gd );
				RefreshDisplayPremium();
				GameWorkData.SearchResultData work = GameWorkData.Instance.SearchResult;
				work.nSerachID = nSelectCategory;
				work.ReceivePlayer = res.recieveData.player;
				work.ReceiveEffect = res.recieveData.effect;
				GameController.Instance.SceneReply_GoSearchEffect();
				GameController.AdPluginDoEvent(GameController.AdPluginActionKey.Gacha, nNum.ToString());

			}
			else
			{
				GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
			}
		}
	}


	/// <summary>
	/// Requests the player list for the selected scout and shows it in the SearchAblePlayer window.
	/// A failure returns to title.
	/// </summary>
	public	IEnumerator	SendPlayerInfo()
	{
		if( nSelectCategory != 0 )
		{
			AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_SearchInfo_Player, NetworkReceiveData_SearchInfo_Player>(new NetworkSendData_SearchInfo_Player( nSelectCategory )));
			yield return asyncProcess.WaitEnd();
			if(asyncProcess.isSuccess)
			{
				AsyncProcess_ResultData_Network<NetworkReceiveData_SearchInfo_Player> res = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_SearchInfo_Player>;
				
				arSearchPlayerResult = res.recieveData.result;
				
				CreateEnablePlayerWindow( arSearchPlayerResult );
			}
			else
			{
				GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
			}
		}
	}

	#region 表示ロジック
	/// <summary>
	/// Free pull count = supporter points / 100, capped at 10 and raised to at least 2. For
	/// example, 350 points gives 3 (label 300), 5000 gives 10, and 150 gives 2, so the ten button
	/// is disabled (150 &lt; 200) while the once button is enabled (150 ≥ 100).
	/// </summary>
	private void RefreshFreeButton()
	{
		nMaxFreeCount = Mathf.Min (10, GameData.Instance.selfData.nFriendPoint / SupporterCostPerFreeLotsOf);
		nMaxFreeCount = Mathf.Max (nMaxFreeCount, SupporterMinFreeLotsOf);
		
		string Text = nMaxFreeCount.ToString() + StringExtension.Localize("回");
		GameObjectExtension.ChangeText(gameObject.FindFromNameInChildWithCache("SearchFreeTenButton", ref objSearchFreeTenButton).FindFromNameInChild("MainText"), Text);

		Text = (nMaxFreeCount * SupporterCostPerFreeLotsOf).ToString("N0");
		GameObjectExtension.ChangeText(gameObject.FindFromNameInChildWithCache("SearchFreeTenButton", ref objSearchFreeTenButton).FindFromNameInChild("SubText"), Text);
		if( GameData.Instance.selfData.nFriendPoint < SupporterCostPerFreeLotsOf )
		{
			gameObject.FindFromNameInChildWithCache("SearchFreeOnceButton", ref objSearchFreeOnceButton).GetComponent< KTUIButton>().disable = true;
		}
		else
		{
			gameObject.FindFromNameInChildWithCache("SearchFreeOnceButton", ref objSearchFreeOnceButton).GetComponent< KTUIButton>().disable = false;
		}
		if( GameData.Instance.selfData.nFriendPoint < nMaxFreeCount * SupporterCostPerFreeLotsOf )
		{
			gameObject.FindFromNameInChildWithCache("SearchFreeTenButton", ref objSearchFreeTenButton).GetComponent< KTUIButton>().disable = true;
		}
		else
		{
			gameObject.FindFromNameInChildWithCache("SearchFreeTenButton", ref objSearchFreeTenButton).GetComponent< KTUIButton>().disable = false;
		}
	}

	/// <summary>
	/// Shows the supporter point total with group separators.
	/// </summary>
	protected void RefreshFreeParamDisplay()
	{
		string text = GameData.Instance.selfData.nFriendPoint.ToString ("N0");
		GameObjectExtension.ChangeText(gameObject.FindFromNameInChildWithCache("Param_Point", ref objParam_Point), text);
	}

	/// <summary>
	/// Supporter-point pull. When the player holds more than the limit, a limit window offers
	/// cancel, going to corps setup, or buying a raise from the first PLAYER_LIMIT_LEVEL_UP shop
	/// item; that path never pulls. Otherwise each pull needs 100 points, so 3 pulls need 300, and
	/// Yes sends.
	/// </summary>
	public IEnumerator CheckCautionFree( int nNum )
	{
		KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
		LimitBreakWindow.Blocked playerLimitBreak = new LimitBreakWindow.Blocked();

		// 所持武将数の制限が引っかかっているか判定
		if( GameData.Instance.playerData.GetHavePlayerNum() > GameData.Instance.selfData.nPlayerLimit )
		{
			yield return StartCoroutine( playerLimitBreak.LimitBreakWindow( LimitBreakWindow.E_KIND.ePlayer  , null ));
			if( ( playerLimitBreak.eSelect == LimitBreakWindow.Blocked.E_SELECT.eNo ) )
			{	// キャンセル
				yield break;
			}
			if( playerLimitBreak.eSelect == LimitBreakWindow.Blocked.E_SELECT.eOther)
			{	
				GameController.Instance.SceneReply_Home_GoSetupCorps();
				yield break;
			}
			ConstShopItemData ShopItem = null;			
			foreach (ConstShopItemData sd in GameData.Instance.shopData.GetShopItemList())
			{
				if (sd != null && sd.nKind == (int)ConstShopItemData.E_KIND.PLAYER_LIMIT_LEVEL_UP)
				{
					ShopItem = sd;
					break;
				}
			}
			if (ShopItem == null) 
			{
				yield break;
			}

			ShopBillingYesNo yesNoWindow = KTUIRoot.PaymentYesNo(ShopData.E_PAYMENT_TYPE.SHOP_ITEM , ShopItem , base.gameObject );
			yesNoWindow.resultReciever = yesNo;
			while( !yesNo.isSelect ){ yield return null; }

		}
		else
		{
			if( GameData.Instance.selfData.nFriendPoint < SupporterCostPerFreeLotsOf * nNum )
			{
				yield break;
			}
			yield return StartCoroutine( yesNo.YesNo( string.Format(StringExtension.Localize("\n\n一般スカウトを行います。\n\n支援ポイント{0}\nでスカウトしますか？\n(現在の所持支援ポイント数：\n{1})"),
			                                                   SupporterCostPerFreeLotsOf * nNum, GameData.Instance.selfData.nFriendPoint)));
			if( yesNo.isYes) { yield return StartCoroutine( SendFree( nNum )); }

		}

	}

	// フリーガチャ
	public	IEnumerator	SendFree( int nNum)
	{
		// Unlike the other sends, there is no caution ID check and no display refresh; the results
		// are tagged with nFreeSearchID before SceneReply_GoSearchEffect.
		AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_Search_Area_Free, NetworkReceiveData_Search>(new NetworkSendData_Search_Area_Free( nNum )));
		yield return asyncProcess.WaitEnd();
		if(asyncProcess.isSuccess)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_Search> res = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_Search>;
			
			GameData.Instance.RecieveData( res.recieveData.gd );
			
			GameWorkData.SearchResultData work = GameWorkData.Instance.SearchResult;
			
			work.nSerachID = nFreeSearchID;
			work.ReceivePlayer = res.recieveData.player;
			work.ReceiveEffect = res.recieveData.effect;
			GameController.Instance.SceneReply_GoSearchEffect();

		}
		else
		{
			GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
		}
		
	}

	#endregion

	/// <summary>
	/// Returns 2 when the selected scout's 10-pull is half-price and 1 otherwise, including on the
	/// free tab where there is no data.
	/// </summary>
	private int GetDivideResource10()
	{
		SearchInfoOutlineData data = GetSearchData();
		if (data != null && data.bHalfResource10) {
			return HalfResourceDivideNumber;
		}
		return NormalResourceDivideNumber;
	}
	private int GetDivideResource10ResourceType(EPremiumResouse eResource)
	{
		if (IsValidFirstHalfPriceResourceType(eResource)) {
			return GetDivideResource10();
		}
		return NormalResourceDivideNumber;
	}

	private bool IsAdditionItem()
	{
		SearchInfoOutlineData data = GetSearchData();
		if (data != null && data.bAdditionItem)
		{
			return true;
		}
		return false;
	}
	private bool IsAdditionItem10()
	{
		SearchInfoOutlineData data = GetSearchData();
		if (data != null && data.bAdditionItem10)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Picks the 10-pull or single-pull extra-item flag of the selected scout; false when there is
	/// no selection.
	/// </summary>
	private bool IsAdditionItemNum(bool is_ten)
	{
		if (is_ten)
		{
			return IsAdditionItem10();
		}
		else
		{
			return IsAdditionItem();
		}
	}

	/// <summary>
	/// Opens one ticket/item confirmation at a time, guarded by objectYesNoSearch. A ticket 10-pull
	/// costs nTicketNum10 / divisor (e.g. 20 → 10 when halved), an item 10-pull goes through
	/// GetRealCostItem10, and single pulls use the base cost. The scout ID is recorded for the Send
	/// check.
	/// </summary>
	private void YesNoExeSearch( int nNum , bool bTicket , bool isNoAnime = false)
	{
		if (prefabYesNoSearch != null && objectYesNoSearch == null) {

			if (!GameController.Instance.GeneralExpandCheck()) {
				return;
			}

			objectYesNoSearch = GameObject.Instantiate (prefabYesNoSearch) as GameObject;
			YesNoExeSearch yesNoSearch = objectYesNoSearch.GetComponent<YesNoExeSearch> ();
			yesNoSearch.isNoAnime = isNoAnime;
			yesNoSearch.messageReciever = base.gameObject;
			
			SearchInfoOutlineData data = GetSearchData ();
			if (data == null) {
				return;
			}

			int nDivide10 = GetDivideResource10 ();
			if (bTicket) {
				if (nNum > 1) {
					yesNoSearch.SetSearch (nNum, data.nTicketNum10 / nDivide10, true, 
					                       StringExtension.Localize ("『") + data.strName + StringExtension.Localize ("』\n") + StringExtension.Localize ("スカウトを行います。"), 0);
				} else {
					yesNoSearch.SetSearch (nNum, data.nTicketNum, true,
					                       StringExtension.Localize ("『") + data.strName + StringExtension.Localize ("』\n") + StringExtension.Localize ("スカウトを行います。"), 0);
				}
			} else {
				if (nNum > 1) {
					yesNoSearch.SetSearch (nNum, GetRealCostItem10 (data), false, 
					                       StringExtension.Localize ("『") + data.strName + StringExtension.Localize ("』\n") + StringExtension.Localize ("スカウトを行います。"), data.nItemKind);
				} else {
					yesNoSearch.SetSearch (nNum, data.nItemNum, false, 
					                       StringExtension.Localize ("『") + data.strName + StringExtension.Localize ("』\n") + StringExtension.Localize ("スカウトを行います。"), data.nItemKind);
				}
			}

			nCautionSearchID = data.nID; // 通常ガチャ
		}
	}

	/// <summary>
	/// Reply from the YesNoExeSearch window: close it and clear the reference so another can open,
	/// then send with tickets.
	/// </summary>
	public void OnSearchExeTicket( int nNum )
	{
		if (objectYesNoSearch != null) {
			objectYesNoSearch.Close();
			objectYesNoSearch = null;
		}

		StartCoroutine( CheckCaution( EPremiumResouse.eTicket , nNum ));
	}

	public void OnSearchExeItem( int nNum )
	{

		if (objectYesNoSearch != null) {
			objectYesNoSearch.Close();
            objectYesNoSearch = null;
		}

		StartCoroutine( CheckCaution( EPremiumResouse.eItem , nNum ));
	}

	/// <summary>
	/// Closes the window without sending, so the next press can open a new one.
	/// </summary>
	public void OnSearchCancel()
	{
		if (objectYesNoSearch != null) {
			objectYesNoSearch.Close();
			objectYesNoSearch = null;
		}
	}
	
	#region 表示ロジック
	
	/// <summary>
	/// Refreshes buttons, counters and dots for the selected scout, then shows both player info
	/// buttons; bActive is true on every call.
	/// </summary>
	protected void RefreshDisplayPremium()
	{
		// スカウトボタンの表示切り替え
		RefreshButtonEnable();
		
		// 右上の所持アイテム表示パーツ
		RefreshResouseNum();
		
		// 選択中ガチャのポップ表示
		RefreshSearchPointParam();
		
		GameObject obj;
		bool bActive = true;
		if( ( obj = ( gameObject.FindFromNameInChildWithCache( "PlayerInfoButton", ref objPlayerInfoButton ))) != null )
		{
			obj.SetActive( bActive );
		}
		if( ( obj = ( gameObject.FindFromNameInChildWithCache( "PlayerInfoWebButton", ref objPlayerInfoWebButton ))) != null )
		{
			obj.SetActive( bActive );
		}

	}

	/// <summary>
	/// Counts non-null player entries among the first nPlayerLimit slots.
	/// </summary>
	private int GetPlayerNum()
	{
		int		nCount = 0;

		for( int i = 0 ; i < GameData.Instance.selfData.nPlayerLimit ; i++ )
		{
			if( GameData.Instance.playerData[ i ] != null ) nCount++;
		}
		return nCount;
	}

	/// <summary>
	/// Builds zero to two badges: half-price when it is a 10-pull, the divisor is above 1 and the
	/// resource is stone or ticket; then extra-item from the matching flag.
	/// </summary>
	private Sprite[] GetSpriteListHalfAddItem(bool is_ten, EPremiumResouse eResource)
	{
		List<Sprite> resultList = new List<Sprite> ();
		if (is_ten && GetDivideResource10() > 1 && IsValidFirstHalfPriceResourceType(eResource))
		{
			resultList.Add (spriteNeedHalf);
		}

		if (IsAdditionItemNum(is_ten))
		{
			resultList.Add (spriteAdditionItem);
		}

		return resultList.ToArray();
	}

	/// <summary>
	/// Hides the badge child when there are no badges; otherwise shows it and hands the sprites to
	/// AnimationCosSpriteSwitcher. A missing button or child leaves everything untouched.
	/// </summary>
	private void SetSpriteNeedHalfAddItem(GameObject button_object, string child_object_name, string sprite_object_name, bool is_ten, EPremiumResouse eResource)
	{
		if (button_object == null) return;
		GameObject childObject = button_object.FindFromNameInChild(child_object_name);
		if (childObject == null) return;
		GameObject spriteObject = childObject.FindFromNameInChild(sprite_object_name);

		Sprite[] spriteList = GetSpriteListHalfAddItem (is_ten, eResource);
		if (spriteList.Length > 0)
		{
			childObject.SetActive (true);
			AnimationCosSpriteSwitcher.SetObjectListGameObject (spriteObject, spriteList);
		}
		else
		{
			childObject.SetActive (false);
		}
	}

	/// <summary>
	/// Chooses which single and 10-pull buttons show for the selected scout and sets their states.
	/// Each group is hidden first; then the first of item, ticket or stone that can be paid is
	/// shown, and stone shows whenever it has a cost. If none matches, item or ticket is shown
	/// anyway. Example: item cost 1 with none held and ticket cost 1 with 3 held shows the ticket
	/// button.
	/// </summary>
	private void RefreshButtonEnable()
	{
		SearchInfoOutlineData data = GetSearchData ();
		if (data == null) return;

		int nDivide10 = GetDivideResource10 ();

		// 基本非表示
		objSearchNumButton.SetActive (false);
		objSearchNumTicketButton.SetActive (false);
		objSearchOnceButton.SetActive (false);
		objSearchTicketButton.SetActive (false);
		objSearchItemButton.SetActive (false);
		objSearchTenButton.SetActive (false);
		objSearchTicketTenButton.SetActive (false);
		objSearchItemTenButton.SetActive (false);
		
		bool[] bExistsResource = new bool[3];
		bool[] bExistsResource10 = new bool[3];
		bool bBreak;

		// 削り
		bBreak = false;
		// bBreak stops at the first shown button, so a scout with both item and ticket costs shows
		// the item button whenever enough items are held.
		if (data.nItemKind > 0 && data.nItemNum > 0) {
			bExistsResource [2] = true;
			// アイテム所持数
			int nHaveItem = ConsumableDataArrayExtension.GetConsumableCount(GameData.Instance.consumableData, data.nItemKind);
			if( nHaveItem >= data.nItemNum ) {
				objSearchItemButton.SetActive (true);
				bBreak = true;
			}
		}
		if (data.nTicketNum > 0 && bBreak == false) {
			bExistsResource [1] = true;
			if( GameData.Instance.selfData.nSearchTicket >= data.nTicketNum ) {
				objSearchTicketButton.SetActive (true);
				bBreak = true;
			}
		}
		if (data.nStoneNum > 0 && bBreak == false) {
			bExistsResource [0] = true;
			objSearchOnceButton.SetActive (true);
			bBreak = true;
		}
		if( bBreak == false)
		{
			if( bExistsResource[ 2 ] ){	// 上記の判定でがかからなかったので、次のフォールバックで使用可能なもので潰しを取る
				objSearchItemButton.SetActive (true);
			}else if( bExistsResource[ 1 ] ) {
				objSearchTicketButton.SetActive (true);
			}
			bBreak = true;
		}

		bBreak = false;
		// The 10-pull group uses the same order, checking items against GetRealCostItem10 and
		// tickets against nTicketNum10 / divisor.
		if (data.nItemKind > 0 && data.nItemNum10 > 0) {
			bExistsResource10 [2] = true;
			int nHaveItem = ConsumableDataArrayExtension.GetConsumableCount(GameData.Instance.consumableData, data.nItemKind);
			if( nHaveItem >= GetRealCostItem10(data) ) {
				objSearchItemTenButton.SetActive (true);
				bBreak = true;
			}
		}
		if (data.nTicketNum10 > 0 && bBreak == false) {
			bExistsResource10 [1] = true;
			if( GameData.Instance.selfData.nSearchTicket >= data.nTicketNum10 / nDivide10 ) {
				objSearchTicketTenButton.SetActive (true);
				bBreak = true;
			}
		}
		if (data.nStoneNum10 > 0 && bBreak == false) {
			bExistsResource10 [0] = true;
			objSearchTenButton.SetActive (true);
			bBreak = true;
		}
		if( bBreak == false)
		{
			if( bExistsResource10[ 2 ] ){	// 上記の判定でがかからなかったので、次のフォールバックで使用可能なもので潰しを取る
				objSearchItemTenButton.SetActive (true);
			}else if( bExistsResource10[ 1 ] ) {
				objSearchTicketTenButton.SetActive (true);
			}
		}

		// ボタン強制表示
		if( data.bOnceDailyOnly) {
			// A once-daily scout shows only the stone 10-pull button, enabled while bCanSearch is
			// true, whatever was chosen above.
			objSearchNumButton.SetActive (false);
			objSearchNumTicketButton.SetActive (false);
			objSearchOnceButton.SetActive (false);
			objSearchTicketButton.SetActive (false);
			objSearchItemButton.SetActive (false);
			objSearchTicketTenButton.SetActive (false);
			objSearchItemTenButton.SetActive (false);
			objSearchTenButton.SetActive (true);
			objSearchTenButton.GetComponent<KTUIButton>().disable = !data.bCanSearch;
		} else {
			objSearchTenButton.GetComponent<KTUIButton>().disable = false;
		}
		RefreshNormalSearchButtonResouseText( data );

		// チケット回すボタン
		if( GameData.Instance.selfData.nSearchTicket >= data.nTicketNum ) {
			// Enabled states are set whether or not the button is shown. The rare icon in a
			// 10-pull pop is greyed with ColorDisableIcon when the cost can't be met.
			objSearchTicketButton.GetComponent<KTUIButton>().disable = false;
		}else { 
			objSearchTicketButton.GetComponent<KTUIButton>().disable = true;
		}
		if( GameData.Instance.selfData.nSearchTicket >= data.nTicketNum10 / nDivide10) {
			objSearchTicketTenButton.GetComponent<KTUIButton>().disable = false;
			if(objSearchTicketTenButton.FindFromNameInChild("Pop") != null){
				objSearchTicketTenButton.FindFromNameInChild("Pop").FindFromNameInChild("Icon_Rare").SetObjectColor(Color.white);
			}
		}else { 
			objSearchTicketTenButton.GetComponent<KTUIButton>().disable = true;
			if(objSearchTicketTenButton.FindFromNameInChild("Pop") != null){
				objSearchTicketTenButton.FindFromNameInChild("Pop").FindFromNameInChild("Icon_Rare").SetObjectColor(ColorDisableIcon);
			}
		}
		
		// アイテム回すボタン
		if( data.nItemKind > 0 ) {
			int nHaveItem = ConsumableDataArrayExtension.GetConsumableCount(GameData.Instance.consumableData, data.nItemKind);
			if( nHaveItem >= data.nItemNum ) {
				objSearchItemButton.GetComponent<KTUIButton>().disable = false;
			}else { 
				objSearchItemButton.GetComponent<KTUIButton>().disable = true;
			}

			if( nHaveItem >= GetRealCostItem10(data) ) {
				objSearchItemTenButton.GetComponent<KTUIButton>().disable = false;
				if(objSearchItemTenButton.FindFromNameInChild("Pop") != null){
					objSearchItemTenButton.FindFromNameInChild("Pop").FindFromNameInChild("Icon_Rare").SetObjectColor(Color.white);
				}
				if(objSearchItemTenButton.FindFromNameInChild("Pop2") != null){
					objSearchItemTenButton.FindFromNameInChild("Pop2").FindFromNameInChild("Icon_Rare").SetObjectColor(Color.white);
				}
				if(objSearchItemTenButton.FindFromNameInChild("Pop3") != null){
					objSearchItemTenButton.FindFromNameInChild("Pop3").FindFromNameInChild("Icon_Rare").SetObjectColor(Color.white);
				}
			}else { 
				objSearchItemTenButton.GetComponent<KTUIButton>().disable = true;
				if(objSearchItemTenButton.FindFromNameInChild("Pop") != null){
					objSearchItemTenButton.FindFromNameInChild("Pop").FindFromNameInChild("Icon_Rare").SetObjectColor(ColorDisableIcon);
				}
				if(objSearchItemTenButton.FindFromNameInChild("Pop2") != null){
					objSearchItemTenButton.FindFromNameInChild("Pop2").FindFromNameInChild("Icon_Rare").SetObjectColor(ColorDisableIcon);
				}
				if(objSearchItemTenButton.FindFromNameInChild("Pop3") != null){
					objSearchItemTenButton.FindFromNameInChild("Pop3").FindFromNameInChild("Icon_Rare").SetObjectColor(ColorDisableIcon);
				}
			}
		}

		// All bonus pops start hidden. n10Bonus 1 shows Pop and ExpectedValueBonus (2) shows Pop3
		// on all three 10-pull buttons; Pop4 shows the remaining time when it is above 0, and Pop5
		// shows the once-daily tag.
		objSearchTenButton.FindFromNameInChild("Pop").SetActive(false);
		objSearchTicketTenButton.FindFromNameInChild("Pop").SetActive(false);
		objSearchItemTenButton.FindFromNameInChild("Pop").SetActive(false);

		objSearchTenButton.FindFromNameInChild("Pop3").SetActive(false);
		objSearchTicketTenButton.FindFromNameInChild("Pop3").SetActive(false);
		objSearchItemTenButton.FindFromNameInChild("Pop3").SetActive(false);

		// 通常ガチャの特殊上部バナー非表示設定
		objSearchTenButton.FindFromNameInChild("Pop4").SetActive(false);
		objSearchTenButton.FindFromNameInChild("Pop5").SetActive(false);

		// ｘ補正、結果補正
		if (data.n10Bonus == 1) {
			objSearchTenButton.FindFromNameInChild("Pop").SetActive(true);
			objSearchTicketTenButton.FindFromNameInChild("Pop").SetActive(true);
			objSearchItemTenButton.FindFromNameInChild("Pop").SetActive(true);
		}else if( data.n10Bonus == ExpectedValueBonus ) {
			objSearchTenButton.FindFromNameInChild("Pop3").SetActive(true);
			objSearchTicketTenButton.FindFromNameInChild("Pop3").SetActive(true);
			objSearchItemTenButton.FindFromNameInChild("Pop3").SetActive(true);
		}
		// Pop2 on each button carries the half-price and extra-item badges for its resource and
		// pull size.
		SetSpriteNeedHalfAddItem(objSearchTenButton, "Pop2", "Icon_Rare", true, EPremiumResouse.eStone);
		SetSpriteNeedHalfAddItem(objSearchTicketTenButton, "Pop2", "Icon_Rare", true, EPremiumResouse.eTicket);
		SetSpriteNeedHalfAddItem(objSearchItemTenButton, "Pop2", "Icon_Rare", true, EPremiumResouse.eItem);
		SetSpriteNeedHalfAddItem(objSearchOnceButton, "Pop2", "Icon_Rare", false, EPremiumResouse.eStone);
		SetSpriteNeedHalfAddItem(objSearchTicketButton, "Pop2", "Icon_Rare", false, EPremiumResouse.eTicket);
		SetSpriteNeedHalfAddItem(objSearchItemButton, "Pop2", "Icon_Rare", false, EPremiumResouse.eItem);
		if (data.nRemainTime > RemainTimeMin) { // 残り時間表示
			GameObject popRemainTime = objSearchTenButton.FindFromNameInChild("Pop4");
			if (popRemainTime != null)
			{
				popRemainTime.SetActive(true);
				popRemainTime.FindFromNameInChild("Text").ChangeText(FormatRemainTime(data.nRemainTime));
			}
		}
		if (data.bOnceDailyOnly) { // 本日限定
			GameObject popOnceDailyOnly = objSearchTenButton.FindFromNameInChild("Pop5");
			if (popOnceDailyOnly != null)
			{
				popOnceDailyOnly.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Writes the cost text and colours. For free-kind scouts, every button first shows the free
	/// label in yellow with its icon hidden; each later block then overwrites buttons whose cost is
	/// above 0. Costs the player can't meet turn MinusValue. The ticket 10-pull turns PlusValue
	/// when it is halved and affordable, and the stone 10-pull whenever it is halved.
	/// </summary>
	private void RefreshNormalSearchButtonResouseText(SearchInfoOutlineData SearchData )
	{
		if (SearchData == null) return;

		int nDivide10 = GetDivideResource10 ();

		if( SearchData.nResourceKind == SearchResourceKindFree) {
			if (objSearchItemButton != null) {
				objSearchItemButton.FindFromNameInChild("Icon_Item").SetActive(false);
				GameObjectExtension.ChangeText(objSearchItemButton.FindFromNameInChildWithCache("SubText", ref objSerachItemButton_SubText), StringExtension.Localize("無料"));
				GameObjectExtension.SetObjectColor(objSearchItemButton.FindFromNameInChildWithCache("SubText", ref objSerachItemButton_SubText), GameColor.YellowNum);
				
			}
			if (objSearchItemTenButton != null) {
				objSearchItemTenButton.FindFromNameInChild("Icon_Item").SetActive(false);
				GameObjectExtension.ChangeText(objSearchItemTenButton.FindFromNameInChildWithCache("SubText", ref objSearchItemTenButton_SubText), StringExtension.Localize("無料"));
				GameObjectExtension.SetObjectColor(objSearchItemTenButton.FindFromNameInChildWithCache("SubText", ref objSearchItemTenButton_SubText), GameColor.YellowNum);
				
			}

			if (objSearchTicketButton != null) {
				objSearchTicketButton.FindFromNameInChild("Icon_Ticket").SetActive(false);
				GameObjectExtension.ChangeText(objSearchTicketButton.FindFromNameInChildWithCache("SubText", ref objSearchTicketButton_SubText), StringExtension.Localize("無料"));
				GameObjectExtension.SetObjectColor(objSearchTicketButton.FindFromNameInChildWithCache("SubText", ref objSearchTicketButton_SubText), GameColor.YellowNum);
				
			}
			if (objSearchTicketTenButton != null) {
				objSearchTicketTenButton.FindFromNameInChild("Icon_Ticket").SetActive(false);
				GameObjectExtension.ChangeText(objSearchTicketTenButton.FindFromNameInChildWithCache("SubText", ref objSearchTicketTenButton_SubText), StringExtension.Localize("無料"));
				GameObjectExtension.SetObjectColor(objSearchTicketTenButton.FindFromNameInChildWithCache("SubText", ref objSearchTicketTenButton_SubText), GameColor.YellowNum);
				
			}

			if (objSearchOnceButton != null) {
				objSearchOnceButton.FindFromNameInChild("Icon_Stone").SetActive(false);
				GameObjectExtension.ChangeText(objSearchOnceButton.FindFromNameInChildWithCache("SubText", ref objSearchOnceButton_SubText), StringExtension.Localize("無料"));
				GameObjectExtension.SetObjectColor(objSearchOnceButton.FindFromNameInChildWithCache("SubText", ref objSearchOnceButton_SubText), GameColor.YellowNum);
				
			}
			if (objSearchTenButton != null) {
				objSearchTenButton.FindFromNameInChild("Icon_Stone").SetActive(false);
				GameObjectExtension.ChangeText(objSearchTenButton.FindFromNameInChildWithCache("SubText", ref objSearchTenButton_SubText), StringExtension.Localize("無料"));
				GameObjectExtension.SetObjectColor(objSearchTenButton.FindFromNameInChildWithCache("SubText", ref objSearchTenButton_SubText), GameColor.YellowNum);
				
			}
		}

		if (SearchData.nItemKind > 0) {
			int nHaveItem = ConsumableDataArrayExtension.GetConsumableCount(GameData.Instance.consumableData, SearchData.nItemKind);

			if (SearchData.nItemNum > 0) {
				string strCost = string.Format(StringExtension.Localize("{0}"), SearchData.nItemNum);//"ｘ{0}"→"{0}"へ、文言訂正(20130722)
				
				if (objSearchItemButton != null) {
					objSearchItemButton.FindFromNameInChild("Icon_Item").SetActive(true);
					GameObjectExtension.ChangeText(objSearchItemButton.FindFromNameInChildWithCache("SubText", ref objSerachItemButton_SubText), strCost);
					GameObjectExtension.SetObjectColor(objSearchItemButton.FindFromNameInChildWithCache("SubText", ref objSerachItemButton_SubText), GameColor.NormalText);
					if (nHaveItem < SearchData.nItemNum) {
						GameObjectExtension.SetObjectColor(objSearchItemButton.FindFromNameInChildWithCache("SubText", ref objSerachItemButton_SubText), GameColor.MinusValue);
					}

					GameObjectExtension.FindFromNameInChildWithCache(objSearchItemButton, "Rate_PowerUpStill", ref objSerachItemButton_PowerUpStill).SetActive(false);
					if (SearchData.bMaxRareBonusProb) {
						GameObjectExtension.FindFromNameInChildWithCache(objSearchItemButton, "Rate_PowerUpStill", ref objSerachItemButton_PowerUpStill).SetActive(true);
					}

				}
			}
			if (SearchData.nItemNum10 > 0) {

				string strCost = string.Format(StringExtension.Localize("{0}"), GetRealCostItem10 (SearchData));
				
				if (objSearchItemTenButton != null) {
					objSearchItemTenButton.FindFromNameInChild("Icon_Item").SetActive(true);
					GameObjectExtension.ChangeText(objSearchItemTenButton.FindFromNameInChildWithCache("SubText", ref objSearchItemTenButton_SubText), strCost);
					GameObjectExtension.SetObjectColor(objSearchItemTenButton.FindFromNameInChildWithCache("SubText", ref objSearchItemTenButton_SubText), GameColor.NormalText);
					if (nHaveItem < GetRealCostItem10(SearchData)) {
						GameObjectExtension.SetObjectColor(objSearchItemTenButton.FindFromNameInChildWithCache("SubText", ref objSearchItemTenButton_SubText), GameColor.MinusValue);
					}
					GameObjectExtension.FindFromNameInChildWithCache(objSearchItemTenButton, "Rate_PowerUpStill", ref objSearchItemTenButton_PowerUpStill).SetActive(false);
					if (SearchData.bMaxRareBonusProb) {
						GameObjectExtension.FindFromNameInChildWithCache(objSearchItemTenButton, "Rate_PowerUpStill", ref objSearchItemTenButton_PowerUpStill).SetActive(true);
					}
				}
			}
		}
		
		if (SearchData.nTicketNum > 0) {
			
			string strCost = string.Format(StringExtension.Localize("{0}"), SearchData.nTicketNum);//"ｘ{0}"→"{0}"へ、文言訂正(20130722)
			
			if (objSearchTicketButton != null) {
				objSearchTicketButton.FindFromNameInChild("Icon_Ticket").SetActive(true);
				GameObjectExtension.ChangeText(objSearchTicketButton.FindFromNameInChildWithCache("SubText", ref objSearchTicketButton_SubText), strCost);
				GameObjectExtension.SetObjectColor(objSearchTicketButton.FindFromNameInChildWithCache("SubText", ref objSearchTicketButton_SubText), GameColor.NormalText);
				if (GameData.Instance.selfData.nSearchTicket < SearchData.nTicketNum) {
					GameObjectExtension.SetObjectColor(objSearchTicketButton.FindFromNameInChildWithCache("SubText", ref objSearchTicketButton_SubText), GameColor.MinusValue);
				}

				GameObjectExtension.FindFromNameInChildWithCache(objSearchTicketButton, "Rate_PowerUpStill", ref objSearchTicketButton_PowerUpStill).SetActive(false);
				if (SearchData.bMaxRareBonusProb) {
					GameObjectExtension.FindFromNameInChildWithCache(objSearchTicketButton, "Rate_PowerUpStill", ref objSearchTicketButton_PowerUpStill).SetActive(true);
				}
			}
		}
		if (SearchData.nTicketNum10 > 0) {
			
			string strCost = string.Format(StringExtension.Localize("{0}"), SearchData.nTicketNum10 / nDivide10);//"ｘ{0}"→"{0}"へ、文言訂正(20130722)
			
			if (objSearchTicketTenButton != null) {
				objSearchTicketTenButton.FindFromNameInChild("Icon_Ticket").SetActive(true);
				GameObjectExtension.ChangeText(objSearchTicketTenButton.FindFromNameInChildWithCache("SubText", ref objSearchTicketTenButton_SubText), strCost);
				GameObjectExtension.SetObjectColor(objSearchTicketTenButton.FindFromNameInChildWithCache("SubText", ref objSearchTicketTenButton_SubText), GameColor.NormalText);
				if (GameData.Instance.selfData.nSearchTicket < SearchData.nTicketNum10 / nDivide10) {
					GameObjectExtension.SetObjectColor(objSearchTicketTenButton.FindFromNameInChildWithCache("SubText", ref objSearchTicketTenButton_SubText), GameColor.MinusValue);
				} else if(nDivide10 > NormalResourceDivideNumber) {
					GameObjectExtension.SetObjectColor(objSearchTicketTenButton.FindFromNameInChildWithCache("SubText", ref objSearchTicketTenButton_SubText), GameColor.PlusValue);
				}
				GameObjectExtension.FindFromNameInChildWithCache(objSearchTicketTenButton, "Rate_PowerUpStill", ref objSearchTicketTenButton_PowerUpStill).SetActive(false);
				if (SearchData.bMaxRareBonusProb) {
					GameObjectExtension.FindFromNameInChildWithCache(objSearchTicketTenButton, "Rate_PowerUpStill", ref objSearchTicketTenButton_PowerUpStill).SetActive(true);
				}
			}
		}
		
		if (SearchData.nStoneNum > 0) {
			
			string strCost = string.Format(StringExtension.Localize("{0}"), SearchData.nStoneNum);//"ｘ{0}"→"{0}"へ、文言訂正(20130722)
			
			if (objSearchOnceButton != null) {
				objSearchOnceButton.FindFromNameInChild("Icon_Stone").SetActive(true);
				GameObjectExtension.ChangeText(objSearchOnceButton.FindFromNameInChildWithCache("SubText", ref objSearchOnceButton_SubText), strCost);
				GameObjectExtension.FindFromNameInChildWithCache(objSearchOnceButton, "Rate_PowerUpStill", ref objSearchOnceButton_PowerUpStill).SetActive(false);
				if (SearchData.bMaxRareBonusProb) {
					GameObjectExtension.FindFromNameInChildWithCache(objSearchOnceButton, "Rate_PowerUpStill", ref objSearchOnceButton_PowerUpStill).SetActive(true);
				}
			}
		}
		if (SearchData.nStoneNum10 > 0) {
			
			string strCost = string.Format(StringExtension.Localize("{0}"), SearchData.nStoneNum10 / nDivide10);//"ｘ{0}"→"{0}"へ、文言訂正(20130722)
			
			if (objSearchTenButton != null) {
				objSearchTenButton.FindFromNameInChild("Icon_Stone").SetActive(true);
				GameObjectExtension.ChangeText(objSearchTenButton.FindFromNameInChildWithCache("SubText", ref objSearchTenButton_SubText), strCost);
				GameObjectExtension.SetObjectColor(objSearchTenButton.FindFromNameInChildWithCache("SubText", ref objSearchTenButton_SubText), GameColor.NormalText);
				if(nDivide10 > NormalResourceDivideNumber) {
					GameObjectExtension.SetObjectColor(objSearchTenButton.FindFromNameInChildWithCache("SubText", ref objSearchTenButton_SubText), GameColor.PlusValue);
				}

				GameObjectExtension.FindFromNameInChildWithCache(objSearchTenButton, "Rate_PowerUpStill", ref objSearchTenButton_PowerUpStill).SetActive(false);
				if (SearchData.bMaxRareBonusProb) {
					GameObjectExtension.FindFromNameInChildWithCache(objSearchTenButton, "Rate_PowerUpStill", ref objSearchTenButton_PowerUpStill).SetActive(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Shows either the item counter or the ticket counter; free-kind scouts show neither. Items
	/// win when the scout has an item cost and either has no ticket cost, has enough items for one
	/// item pull, or has a kind other than 1 with no tickets held. Otherwise tickets show.
	/// </summary>
	private void RefreshResouseNum()
	{	
		SearchInfoOutlineData SearchData = GetSearchData();
		if( SearchData == null ) {
			return;
		}

		int nDivide10 = GetDivideResource10 ();

		objItemParam.SetActive(false);
		objTicketParam.SetActive(false);
		
		int nHaveItem = ConsumableDataArrayExtension.GetConsumableCount(GameData.Instance.consumableData, SearchData.nItemKind);
		int nHaveTicket = GameData.Instance.selfData.nSearchTicket;

		// 無料ガチャの場合は表示しない
		if( SearchData.nResourceKind == SearchResourceKindFree ) {
			return;
		}
		if( SearchData.nItemKind != 0 ) {
			if( ( SearchData.nItemNum > 0 || SearchData.nItemNum10 > 0 ))
			{

				if( ( SearchData.nTicketNum <= 0 && SearchData.nTicketNum10 <= 0 ) ||
				   ( ( SearchData.nItemNum > 0 && nHaveItem >= SearchData.nItemNum) ||
				    ( SearchData.nItemNum10 > 0 && nHaveItem >= GetRealCostItem10(SearchData)) ||
				    ((SearchData.nKind!= 1) && (nHaveTicket <= 0))
				    ))
				{
					RefreshItemNumText( nHaveItem );
					return;
				}

			}
		}

		RefreshTicketNumText();
	}

	private void RefreshItemNumText( int nItemNum )
	{	
		objItemParam.SetActive( true );		
		objItemParam.FindFromNameInChild( "Param_Item" ).ChangeText( nItemNum.ToString() );
	}

	private void RefreshTicketNumText()
	{	
		objTicketParam.SetActive( true );		
		objTicketParam.FindFromNameInChild( "Param_Ticket" ).ChangeText( GameData.Instance.selfData.nSearchTicket.ToString() );
	}
	#endregion

	/// <summary>
	/// Fills the left and right slots with the neighbouring IDs of the centre's ID, so the centre
	/// entry must already be set.
	/// </summary>
	private void SetSideSearchID()
	{
		nSearchID[GetLeftSearchIndex()] = GetLeftSearchID();
		nSearchID[GetRightSearchIndex()] = GetRightSearchID();
	}

	#region 不正発覚

	/// <summary>
	/// Hides all banners, stops the running script, shows the period-ended message with the error
	/// sound, and returns to title after it is dismissed.
	/// </summary>
	private IEnumerator GotoTitle()
	{
		{
			int i = 0;
			for( i = 0 ; i < 3 ; i++  )
			{
				Search[ i ].SetActive(false);
			}
		}
		
		ScriptController.Instance.StopScript();
		
		KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
		yesNo.isErrorSE = true;
		yield return StartCoroutine( yesNo.Message( StringExtension.Localize("イベント期間が終了しました。\nタイトル画面に戻ります。"),null ) );
		GameController.Instance.SceneReply_GotoTitle();
	}
	#endregion

	#region スカウト生成

	/// <summary>
	/// Scout ID shown in each of the three slots. Only the centre and its two neighbours are
	/// tracked, so lists longer than three are walked by refilling the side slots on each move.
	/// </summary>
	protected int[]		nSearchID = new int[ 3 ];

	/// <summary>
	/// Tab bar layout: two tabs, three with event, three with special, or four with both.
	/// </summary>
	protected enum ETabDisplayState
	{
		eTab2 = 0,
		eTab3_Event,
		eTab3_Sp,
		eTab4
	}

	// アイコンパーツ位置ずらし対応
	public void InitSearchPointParamPos()
	{
		// Shifts the dot row left 0.1 per entry beyond two, e.g. 5 entries → 0.3. It subtracts
		// from the current position, so each call adds another shift.
		if( nSearchNum > 2 ) objPoint.transform.localPosition -= new Vector3( ( nSearchNum - 2 ) * 0.1f , 0f , 0f);
	}

	/// <summary>
	/// Finds the three banners, counts and collects the IDs per tab, and chooses the starting tab
	/// and scout. The start comes from the last result's ID, or from the saved ID when there is no
	/// result and no event or tutorial scout. It returns false only when a result ID is missing and
	/// differs from the saved ID.
	/// </summary>
	private bool CreateSearch()
	{
		SearchInfoOutlineData[] SearchDataOutline = GameWorkData.Instance.SearchInfoOutline;
		bTutorial = false;

		int i;
		for( i = 0 ; i < 3 ; i++ )
		{
			if (objSearch != null && objSearch.Length > i) {
				Search[i] = objMainPartsPremium.FindFromNameInChildWithCache("Search_" + (i + 1), ref objSearch[i]);
			}else {
				Search[i] = objMainPartsPremium.FindFromNameInChild("Search_"+( i + 1 ));
			}
			// Each slot's scene position becomes its initial target, so the layout in the scene
			// defines the three carousel positions.
			SearchPos[ i ] = Search[ i ].transform.localPosition.Duplicate();
		}
		
		GameWorkData.SearchResultData work = GameWorkData.Instance.SearchResult;

		// A nSerachID of -1 means there is no result to return to. It is reset to -1 once the ID
		// is found, so later visits don't reuse it.
		int nLastCategoryID = work.nSerachID;
		int nSelectSearchPos = -1;

		// 通常ガチャ数一覧
		bool	bHaveEvent = false;
		// The counts add to fields that start at zero, and SendInfoGet calls this method once.
		// Tutorial scouts are counted with premium ones.
		for( i = 0 ; i < SearchDataOutline.Length ; i++ )
		{
			if( SearchDataOutline[ i ].nKind == (int)E_SEARCH_TYPE.SEARCH_TYPE_EVENT )
			{
				bHaveEvent = true;
				nSearchEventNum++;
			}
			if( SearchDataOutline[ i ].nKind == (int)E_SEARCH_TYPE.SEARCH_TYPE_TUTORIAL )
			{
				bTutorial = true;
			}

			if( SearchDataOutline[ i ].nKind == (int)E_SEARCH_TYPE.SEARCH_TYPE_SPECIAL )
			{
				nSearchSpNum++;
			}

			if( ( SearchDataOutline[ i ].nKind == (int)E_SEARCH_TYPE.SEARCH_TYPE_PREMIUM ) ||
			   ( SearchDataOutline[ i ].nKind == (int)E_SEARCH_TYPE.SEARCH_TYPE_TUTORIAL ))
			{
				nSearchPremiumNum++;
			}
		} 

		// 直前の戻りIDがなく、イベントもチュートリアルもなければ前回選択したガチャから
		if(( nLastCategoryID == -1 ) && ( !bHaveEvent ) && ( !bTutorial ))
		{
			nLastCategoryID = ClientSettingData.Instance.nSelectSearchID;
		}

		i = 0;
		// The premium array is created unconditionally and index 0 is read below, so at least one
		// premium or tutorial scout is required.
		nSearchIDPremiumAll = new int[ nSearchPremiumNum ];

		if(nSearchEventNum > 0){
			nSearchIDEventAll = new int[ nSearchEventNum ];
		}

		if( nSearchSpNum > 0 ) {
			nSearchIDSpAll = new int[ nSearchSpNum ];
		}

		int nPremiumCnt = 0;
		int nEventCnt = 0;
		int nSpCnt = 0;

		int nSerachPremioumPos = -1;
		int nSerachEventPos = -1;
		int nSerachSpPos = -1;

		for( i = 0 ; i < SearchDataOutline.Length ; i++ )
		{
			// 通常ガチャの場合
			if( ( SearchDataOutline[ i ].nKind == (int)E_SEARCH_TYPE.SEARCH_TYPE_PREMIUM ) ||
			   ( SearchDataOutline[ i ].nKind == (int)E_SEARCH_TYPE.SEARCH_TYPE_TUTORIAL ) )
			{
				nSearchIDPremiumAll[ nPremiumCnt ] = SearchDataOutline[ i ].nID; 

				// Only the first match per tab is kept. A tutorial entry then overrides the
				// position, so it is selected even if another ID matched.
				if( ( nSerachPremioumPos == -1 ) && ( nLastCategoryID == SearchDataOutline[ i ].nID ))
				{
					nSerachPremioumPos = nPremiumCnt;
					tabState = ETabState.ePremium;
					work.nSerachID = -1;
				}
						
				// チュートリアルは常に最初に表示される
				if( SearchDataOutline[ i ].nKind == (int)E_SEARCH_TYPE.SEARCH_TYPE_TUTORIAL )
				{
					nSerachPremioumPos = nPremiumCnt;
					tabState = ETabState.ePremium;
					bTutorial = true;
					work.nSerachID = -1;
				}

				nPremiumCnt++;
				
			}
			else
			if(( SearchDataOutline[ i ].nKind == (int)E_SEARCH_TYPE.SEARCH_TYPE_EVENT ))
			{
				nSearchIDEventAll[ nEventCnt ] = SearchDataOutline[ i ].nID;
				if( ( nSerachEventPos == -1 ) && ( nLastCategoryID == SearchDataOutline[ i ].nID ))
				{
					nSerachEventPos = nEventCnt;
					tabState = ETabState.eEvent1;
					work.nSerachID = -1;
				}

				nEventCnt++;
			}
			else if(( SearchDataOutline[ i ].nKind == (int)E_SEARCH_TYPE.SEARCH_TYPE_SPECIAL ))
			{
				nSearchIDSpAll[ nSpCnt ] = SearchDataOutline[ i ].nID;
				if( ( nSerachSpPos == -1 ) && ( nLastCategoryID == SearchDataOutline[ i ].nID ))
				{
					nSerachSpPos = nSpCnt;
					tabState = ETabState.eEvent2;
					work.nSerachID = -1;
				}
				
				nSpCnt++;
			}
			// おすすめ
			else if( SearchDataOutline[ i ].nKind == (int)E_SEARCH_TYPE.SEARCH_TYPE_FREE )
			{
				// A matching free scout opens on the free tab; nSelectSearchPos 0 keeps the code
				// below from treating the ID as missing.
				nFreeSearchID = SearchDataOutline[ i ].nID;
				if( ( nSelectSearchPos == -1 ) && ( nLastCategoryID == SearchDataOutline[ i ].nID ))
				{
					nSelectSearchPos = 0;
					tabState = ETabState.eFree;
					work.nSerachID = -1;
				}

			}
		}

		// どのガチャが表示されるのか確定する
		if( bTutorial )
		{	// チュートリアル
			// Priority is tutorial, then a matched event, special or premium position. A matched
			// free scout already set position 0 and the free tab.
			nSelectSearchPos = nSerachPremioumPos;
		}
		else if( nSerachEventPos >= 0 )
		{	// 特定イベント表示引き継ぎ
			nSelectSearchPos = nSerachEventPos;
		}
		else if( nSerachSpPos >= 0 )
		{
			nSelectSearchPos = nSerachSpPos;
		}
		else if( nSerachPremioumPos >= 0 )
		{	// 通常に戻る
			nSelectSearchPos = nSerachPremioumPos;
		}

		//　通常のガチャ、もしくはイベントガチャは先頭＝デフォルト表示
		if( nSelectSearchPos == -1 )
		{
			// 前回のIDが見つからなかった場合
			if( nLastCategoryID != -1 )
			{
				// When the wanted ID isn't found and isn't the saved ID, the method fails. When it
				// is the saved ID, the saved value is cleared and the first entry is used, with
				// the event tab preferred and then the special tab.
				if( nLastCategoryID != ClientSettingData.Instance.nSelectSearchID )
				{	// 直前に実行したガチャが終了している
					work.nSerachID = -1;
					return false;
				}
				nLastCategoryID = -1;
				ClientSettingData.Instance.nSelectSearchID = -1;
			}
			nSelectSearchPos = 0;
			if(( nLastCategoryID == -1 ) && ( !bTutorial ))
			{
				if( nSearchEventNum > 0 )
				{
					tabState = ETabState.eEvent1;
				}
				else if(nSearchSpNum > 0 )
				{
					tabState = ETabState.eEvent2;
				}
			}
		}

		// Each tab's remembered ID starts at its first entry; the chosen position then overrides
		// the current tab's through the setter below.
		nSelectSearchPremiumID = nSearchIDPremiumAll[ 0 ];
		if(nSearchEventNum > 0){
			nSelectSearchEventID = nSearchIDEventAll[ 0 ];
		}

		if( nSearchSpNum > 0 ) {
			nSelectSearchSpID = nSearchIDSpAll[ 0 ];
		}
		
		ArrowButtonChangeState();
		
		// The centre starts at slot 0, and on the free tab nSearchID stays empty because
		// nSearchIDAll is null there.
		nSelectSearchIndex = 0;

		if( tabState != ETabState.eFree )
		{
			nSearchID[ 0 ] = nSearchIDAll[ nSelectSearchPos ];
			nSelectSearchID = nSearchID[ 0 ];
			
			SetSideSearchID();
			RefreshCategory( nSearchID[ 0 ] );
		}

		// The tab bar layout depends on which optional tabs have entries. The premium mark's saved
		// value is raised only when the premium tab is the one opening.
		if (nSearchEventNum > 0 && nSearchSpNum > 0) {
			objTab4.SetActive(true);
			RefreshSerachPoint(objTab4, tabState == ETabState.ePremium);
			eTabDisplayState = ETabDisplayState.eTab4;
		} else if (nSearchEventNum > 0) {
			objTab3_Event.SetActive(true);
			RefreshSerachPoint(objTab3_Event, tabState == ETabState.ePremium);
			eTabDisplayState = ETabDisplayState.eTab3_Event;
		} else if (nSearchSpNum > 0) {
			objTab3_Sp.SetActive(true);
			RefreshSerachPoint(objTab3_Sp, tabState == ETabState.ePremium);
			eTabDisplayState = ETabDisplayState.eTab3_Sp;
		} else {
			objTab2.SetActive(true);
			RefreshSerachPoint(objTab2, tabState == ETabState.ePremium);
			eTabDisplayState = ETabDisplayState.eTab2;
		}

		// Applies the chosen tab: part visibility, tab states, centre ID, neighbours and player
		// banner.
		ChengeTab();

		return true;
	}

	/// <summary>
	/// タブごとの表示にオススメがあるならオススメの下のアイコン
	/// </summary>
	private void RefreshSerachPoint(GameObject objTab, bool bGachaMarkUpdate = false)
	{
		// The free tab's badge shows how many 100-point pulls the supporter points cover, e.g. 250
		// → 2, and hides at 0.
		int recommendPoint = GameData.Instance.selfData.nFriendPoint / SupporterCostPerFreeLotsOf;
		GameObject recommendObject = objTab.FindFromNameInChild("Tab_Free").FindFromNameInChild("SearchParent");
		if (recommendPoint > 0) {
			recommendObject.SetActive (true);
			recommendObject.FindFromNameInChild("Text").ChangeText(recommendPoint.ToString());

		} else {
			recommendObject.SetActive (false);
		}
		
		{	// プレミアム判定
			int prefill = 0;
			
			int i;
			for( i = 0 ; i < GameWorkData.Instance.SearchInfoOutline.Length ; i++ )
			{	// プレミアムポイントだけ拾う
				if( GameWorkData.Instance.SearchInfoOutline[ i ].nKind != (int)E_SEARCH_TYPE.SEARCH_TYPE_PREMIUM ) continue;
				if( prefill < GameWorkData.Instance.SearchInfoOutline[ i ].nLastGachaInspectID )
				{
					prefill = GameWorkData.Instance.SearchInfoOutline[ i ].nLastGachaInspectID;
				}
			}
			
			GameObject markObject = objTab.FindFromNameInChild("Tab_Premium").FindFromNameInChild("MarkParent");
			// The premium mark shows while the newest premium inspect ID exceeds the saved one.
			// The saved value is raised only when bGachaMarkUpdate is true, so the mark stays
			// until a refresh that passes true.
			if( ClientSettingData.Instance.nLastGachaInspectID < prefill)
			{	// 値が大きくなったら

				markObject.SetActive(true);
				if(bGachaMarkUpdate == true)
				{
				ClientSettingData.Instance.nLastGachaInspectID = prefill;
				ClientSettingData.Instance.Save();
				}
			}
			else
			{
				markObject.SetActive(false);
			}
		}

	}

	/// <summary>
	/// Arrows show only when the current tab has more than one scout.
	/// </summary>
	private void ArrowButtonChangeState()
	{

		objLeftArrowButton.SetActive( ( nSearchNum > 1 ) );
		
		objRightArrowButton.SetActive( ( nSearchNum > 1 ) );
		
	}

	/// <summary>
	/// Tab bar object for the layout chosen by CreateSearch; objTab2 is used unless another layout
	/// was set.
	/// </summary>
	private GameObject GetEnableTab()
	{
		GameObject enableTab = objTab2;
		switch (eTabDisplayState) {
		case ETabDisplayState.eTab3_Event:
			enableTab = objTab3_Event;
			break;
		case ETabDisplayState.eTab3_Sp:
			enableTab = objTab3_Sp;
			break;
		case ETabDisplayState.eTab4:
			enableTab = objTab4;
			break;
		}
		return enableTab;
	}


	/// <summary>
	/// Creates the player banner on first use at posSearchPlayerPremiumFile; in both branches it
	/// then loads the centre slot's scout, so the SearchData argument is always replaced.
	/// </summary>
	private void SetSearchPlayerBunner( SearchInfoOutlineData SearchData )
	{
		if( objSearchPlayerBunner == null )
		{
			objSearchPlayerBunner = GameObject.Instantiate( prefabSearchPlayerBunner ) as GameObject;
			objSearchPlayerBunner.CloneTransform( posSearchPlayerPremiumFile );
			
			SearchPlayerBunner spf = objSearchPlayerBunner.GetComponent<SearchPlayerBunner>();

			SearchData = GetCategory( nSearchID[ nSelectSearchIndex ] );
			spf.SetPlayerData( SearchData );

		}
		else
		{
			SearchPlayerBunner spf = objSearchPlayerBunner.GetComponent<SearchPlayerBunner>();

			SearchData = GetCategory( nSearchID[ nSelectSearchIndex ] );
			spf.SetPlayerData( SearchData );
		}
	}

	/// <summary>
	/// Switches the visible parts and tab states for tabState and disables the open tab's button.
	/// For the three list tabs it centres the remembered ID, refills the neighbours and category,
	/// and updates the player banner; the detail button shows only on event tabs. The free tab
	/// clears the player banner. Every path ends with the free marks, buttons, counters and saved
	/// ID.
	/// </summary>
	private void ChengeTab()
	{
		SearchInfoOutlineData SearchData = null;

		GameObject enableTab = GetEnableTab ();

		switch( tabState )
		{
		case  ETabState.eEvent1:
			objButtonFree.SetActive( false );
			objButtonPremium.SetActive( true );
			
			objBottomPartsFree.SetActive( false );		
			objBottomPartsPremium.SetActive( true);
			
			objMainPartsFree.SetActive( false );
			objMainPartsPremium.SetActive( true);
			// ボタン見た目
			enableTab.FindFromNameInChild("Tab_Free").GetComponent<KTUIButton>().disable = false;
			enableTab.FindFromNameInChild("Tab_Premium").GetComponent<KTUIButton>().disable = false;
			enableTab.FindFromNameInChild("Tab_Event1").GetComponent<KTUIButton>().disable = true;
			enableTab.FindFromNameInChild("Tab_Free").FindFromNameInChild("Text").SetObjectColor(GameColor.FixText);
			enableTab.FindFromNameInChild("Tab_Premium").FindFromNameInChild("Text").SetObjectColor(GameColor.FixText);
			enableTab.FindFromNameInChild("Tab_Event1").FindFromNameInChild("Text").SetObjectColor(GameColor.Dark);
			if ( eTabDisplayState == ETabDisplayState.eTab4) {
				enableTab.FindFromNameInChild("Tab_Event2").FindFromNameInChild("Text").SetObjectColor(GameColor.FixText);
				enableTab.FindFromNameInChild("Tab_Event2").GetComponent<KTUIButton>().disable = false;
			}
			
			ArrowButtonChangeState();
			
			// The remembered ID must be in the centre before SetSideSearchID reads it to fill the
			// neighbours.
			nSearchID[ nSelectSearchIndex ] = nSelectSearchID;
			
			SetSideSearchID();
			
			RefreshCategory( nSelectSearchID );
			
			SetSearchPlayerBunner( SearchData );
			
			objDetailButton.SetActive (true);
			break;
		case  ETabState.eEvent2:
			objButtonFree.SetActive( false );
			objButtonPremium.SetActive( true );
			
			objBottomPartsFree.SetActive( false );		
			objBottomPartsPremium.SetActive( true);
			
			objMainPartsFree.SetActive( false );
			objMainPartsPremium.SetActive( true);

			// ボタン見た目
			enableTab.FindFromNameInChild("Tab_Free").GetComponent<KTUIButton>().disable = false;
			enableTab.FindFromNameInChild("Tab_Premium").GetComponent<KTUIButton>().disable = false;
			enableTab.FindFromNameInChild("Tab_Event2").GetComponent<KTUIButton>().disable = true;
			enableTab.FindFromNameInChild("Tab_Free").FindFromNameInChild("Text").SetObjectColor(GameColor.FixText);
			enableTab.FindFromNameInChild("Tab_Premium").FindFromNameInChild("Text").SetObjectColor(GameColor.FixText);
			enableTab.FindFromNameInChild("Tab_Event2").FindFromNameInChild("Text").SetObjectColor(GameColor.Dark);

			if ( eTabDisplayState == ETabDisplayState.eTab4) {
				enableTab.FindFromNameInChild("Tab_Event1").FindFromNameInChild("Text").SetObjectColor(GameColor.FixText);
				enableTab.FindFromNameInChild("Tab_Event1").GetComponent<KTUIButton>().disable = false;
			}
			
			ArrowButtonChangeState();
			
			nSearchID[ nSelectSearchIndex ] = nSelectSearchID;
			
			SetSideSearchID();
			
			RefreshCategory( nSelectSearchID );
			
			SetSearchPlayerBunner( SearchData );

            objDetailButton.SetActive(true);
			break;
		case  ETabState.ePremium:
			objButtonFree.SetActive( false );
			objButtonPremium.SetActive( true );
			
			objBottomPartsFree.SetActive( false );		
			objBottomPartsPremium.SetActive( true );
			
			objMainPartsFree.SetActive( false );
			objMainPartsPremium.SetActive( true);

			// ボタン見た目
			enableTab.FindFromNameInChild("Tab_Free").GetComponent<KTUIButton>().disable = false;
			enableTab.FindFromNameInChild("Tab_Premium").GetComponent<KTUIButton>().disable = true;
			enableTab.FindFromNameInChild("Tab_Free").FindFromNameInChild("Text").SetObjectColor(GameColor.FixText);
			enableTab.FindFromNameInChild("Tab_Premium").FindFromNameInChild("Text").SetObjectColor(GameColor.Dark);

			if( eTabDisplayState == ETabDisplayState.eTab3_Event || eTabDisplayState == ETabDisplayState.eTab4) {
				enableTab.FindFromNameInChild("Tab_Event1").GetComponent<KTUIButton>().disable = false;
				enableTab.FindFromNameInChild("Tab_Event1").FindFromNameInChild("Text").SetObjectColor(GameColor.FixText);
			}

			if( eTabDisplayState == ETabDisplayState.eTab3_Sp || eTabDisplayState == ETabDisplayState.eTab4) {
				enableTab.FindFromNameInChild("Tab_Event2").GetComponent<KTUIButton>().disable = false;
				enableTab.FindFromNameInChild("Tab_Event2").FindFromNameInChild("Text").SetObjectColor(GameColor.FixText);
			}

			ArrowButtonChangeState();

			nSearchID[ nSelectSearchIndex ] = nSelectSearchID;

			SetSideSearchID();

			RefreshCategory( nSelectSearchID );
			
			SetSearchPlayerBunner( SearchData );

            objDetailButton.SetActive(false);
			break;
		case  ETabState.eFree:
			objButtonFree.SetActive( true );
			objButtonPremium.SetActive( false );
			
			objBottomPartsFree.SetActive( true );		
			objBottomPartsPremium.SetActive( false);
			
			objMainPartsFree.SetActive( true );
			objMainPartsPremium.SetActive( false);
			
			// ボタン見た目
			enableTab.FindFromNameInChild("Tab_Free").GetComponent<KTUIButton>().disable = true;
			enableTab.FindFromNameInChild("Tab_Premium").GetComponent<KTUIButton>().disable = false;
			enableTab.FindFromNameInChild("Tab_Free").FindFromNameInChild("Text").SetObjectColor(GameColor.Dark);
			enableTab.FindFromNameInChild("Tab_Premium").FindFromNameInChild("Text").SetObjectColor(GameColor.FixText);

			if( eTabDisplayState == ETabDisplayState.eTab3_Event || eTabDisplayState == ETabDisplayState.eTab4) {
				enableTab.FindFromNameInChild("Tab_Event1").GetComponent<KTUIButton>().disable = false;
				enableTab.FindFromNameInChild("Tab_Event1").FindFromNameInChild("Text").SetObjectColor(GameColor.FixText);
			}

			if( eTabDisplayState == ETabDisplayState.eTab3_Sp || eTabDisplayState == ETabDisplayState.eTab4) {
				enableTab.FindFromNameInChild("Tab_Event2").GetComponent<KTUIButton>().disable = false;
				enableTab.FindFromNameInChild("Tab_Event2").FindFromNameInChild("Text").SetObjectColor(GameColor.FixText);
			}

			if (objSearchPlayerBunner != null) {
				SearchPlayerBunner spf = objSearchPlayerBunner.GetComponent<SearchPlayerBunner>();
				spf.SetPlayerData(null);
			}

            objDetailButton.SetActive(false);
			break;
        }

		UpdateTabFreeMark ();

		RefreshButtonEnable();
		RefreshResouseNum();
		
		SaveSelectSerchID();
	}
	#endregion

	/// <summary>
	/// Opens the player list for nSelectCategory in view-only mode. Its cancel reply is routed by
	/// method name to OnSearchAblePlayerCancel on this object.
	/// </summary>
	private GameObject CreateEnablePlayerWindow( CSearchInfoPlayerData[] playerList )
	{
		SearchInfoOutlineData searchData = GetCategory (nSelectCategory);
		objectEnablePlayerList = GameObject.Instantiate( prefabEnablePlayerList ) as GameObject;
		objectEnablePlayerList.transform.parent = this.transform;
		SearchAblePlayer searchablePlayerList = objectEnablePlayerList.GetComponent< SearchAblePlayer>();
		searchablePlayerList.objectReciever = gameObject;
		searchablePlayerList.methodCanceled = "OnSearchAblePlayerCancel";
		searchablePlayerList.isAutoFinish = false;
		searchablePlayerList.isShowOnly    = true;
		searchablePlayerList.isFlashOnPush = false;
		searchablePlayerList.SetPlayerList( playerList );
		searchablePlayerList.SetSearchInfoOutlineData( searchData );
		GameObjectExtension.Open( objectEnablePlayerList);
		return objectEnablePlayerList;
	}
	
	/// <summary>
	/// Closes the list; the reference is kept and replaced the next time the list opens.
	/// </summary>
	private void OnSearchAblePlayerCancel()
	{
		if( objectEnablePlayerList != null )
		{
			objectEnablePlayerList.Close();
		}
	}

	private void DoPlayerInfo()
	{
		StartCoroutine( SendPlayerInfo());
	}

	/// <summary>
	/// Shows the page dots for the tab: every dot up to nSearchNum goes to its off state, then the
	/// one at the centre's list position goes on, e.g. entry 2 of 4 lights the third dot. Tabs with
	/// one scout are skipped, and array lengths are checked before each access.
	/// </summary>
	public void RefreshSearchPointParam()
	{
		if(nSearchNum <= 1) return;

		int searchNum = GetSearchIndex();
		
		// 表示されているオブジェクトを探して
		int i;
		for( i = 0 ; i < nSearchNum ; i++ ){
			
			if(( objSearch_Point != null ) && ( i < objSearch_Point.Length ))
			{
				objSearch_Point[i].SetActive( true );
			}

			if(( objSearch_Point_On != null ) && ( i < objSearch_Point_On.Length ))
			{
				objSearch_Point_On[i].SetActive( false );
			}
		}

		if(( objSearch_Point != null ) && ( searchNum < objSearch_Point.Length ))
		{
			objSearch_Point[searchNum].SetActive( false );
		}

		if(( objSearch_Point_On != null ) && ( searchNum < objSearch_Point_On.Length ))
		{
			objSearch_Point_On[searchNum].SetActive( true );
		}

	}

	/// <summary>
	/// Saves the centre ID for the three list tabs, or 0 on the free tab, unless a tutorial scout
	/// exists. CreateSearch reads this value back on the next visit.
	/// </summary>
	public void SaveSelectSerchID()
	{
		if( bTutorial ) return;

		switch( tabState )
		{
		case ETabState.eEvent1:
			ClientSettingData.Instance.nSelectSearchID = nSearchID[ nSelectSearchIndex ];
			break;
		case ETabState.eEvent2:
			ClientSettingData.Instance.nSelectSearchID = nSearchID[ nSelectSearchIndex ];
			break;
		case ETabState.ePremium:
			ClientSettingData.Instance.nSelectSearchID = nSearchID[ nSelectSearchIndex ];
			break;
		case ETabState.eFree:
			ClientSettingData.Instance.nSelectSearchID = 0;
			break;
		}
		
		ClientSettingData.Instance.Save();
	}

	/// <summary>
	/// Saves the selection whenever the scene changes, so the next visit opens on the same scout.
	/// </summary>
	public override ChangeSceneResult OnChangeScene()
	{
		SaveSelectSerchID();
		return ChangeSceneResult.OK;
	}

	public override string GetHelpMessage()
	{
		return StringExtension.Localize("武将のスカウトを行うことができます。同一の武将が重複してスカウトされる場合があります。");
	}

	/// <summary>
	/// Maps a scout type to its tab; tutorial and any unknown type go to premium.
	/// </summary>
	private ETabState GetTabStateFromSearchType( E_SEARCH_TYPE type )
	{
		switch( type )
		{
		case E_SEARCH_TYPE.SEARCH_TYPE_PREMIUM:
		case E_SEARCH_TYPE.SEARCH_TYPE_TUTORIAL:
			return ETabState.ePremium;
		case E_SEARCH_TYPE.SEARCH_TYPE_EVENT:
			return ETabState.eEvent1;
		case E_SEARCH_TYPE.SEARCH_TYPE_SPECIAL:
			return ETabState.eEvent2;
		case E_SEARCH_TYPE.SEARCH_TYPE_FREE:
			return ETabState.eFree;
		default:
			return ETabState.ePremium;
		}
	}

	// 残り時間の表示文字列
	private string FormatRemainTime( float fTime )
	{
		// Clamps seconds to int range before the tiers; int.MaxValue falls in the last tier and
		// gives an empty string.
		string strTime = null;
		int nTime = int.MaxValue;
		if( fTime < int.MaxValue )
		{
			nTime = (int)fTime;
		}

		// Tiers by seconds: under 60 shows ending soon; under 3600 shows minutes (900 → 15); under
		// 36000 shows hours and minutes (5000 → 83 minutes → 1 h 23 m); under 86400 shows hours
		// (50000 → 13); under 604800 shows days and hours (200000 → 55 h → 2 d 7 h); under
		// 31536000 shows days (1000000 → 11); anything longer shows nothing.
		if( nTime < 60 )
		{
			strTime = StringExtension.Localize("まもなく終了");
		}
		else if( nTime < 3600 )
		{
			nTime /= 60;
			strTime = string.Format(StringExtension.Localize("あと{0}分"), nTime);
		}
		else if( nTime < 36000 )
		{
			nTime /= 60;
			strTime = string.Format(StringExtension.Localize("あと{0}時間{1}分"), nTime / 60, nTime % 60);
		}
		else if( nTime < 86400 )
		{
			nTime /= 3600;
			strTime = string.Format(StringExtension.Localize("あと{0}時間"), nTime);
		}
		else if( nTime < 604800 )
		{
			nTime /= 3600;
			strTime = string.Format(StringExtension.Localize("あと{0}日{1}時間"), nTime / 24, nTime % 24);
		}
		else if( nTime < 31536000 )
		{
			nTime /= 86400;
			strTime = string.Format(StringExtension.Localize("あと{0}日"), nTime);
		}
		else
		{
			strTime = string.Empty;
		}
		return strTime;
	}

	// イベントタブに無料スカウトがあるときのマーク表示
	private void UpdateTabFreeMark()
	{
		// Shows the free mark on the event or special tab when the free-scout list holds a
		// searchable free-kind scout of that type. Tabs missing from the current layout are
		// skipped.
		GameObject enableTab = GetEnableTab();
		if( enableTab != null )
		{
			bool bEvent1Free = false;
			bool bEvent2Free = false;
			if( GameWorkData.Instance.isShowFreeSearch )
			{
				foreach( SearchInfoOutlineData data in GameWorkData.Instance.freeSearchInfo )
				{
					if( data.bCanSearch && data.nResourceKind == SearchResourceKindFree )
					{
						if( data.nKind == (int)E_SEARCH_TYPE.SEARCH_TYPE_EVENT )
						{
							bEvent1Free = true;
						}
						else if( data.nKind == (int)E_SEARCH_TYPE.SEARCH_TYPE_SPECIAL )
						{
							bEvent2Free = true;
						}
					}
				}
			}

			GameObject tabEvent1 = enableTab.FindFromNameInChild("Tab_Event1");
			if( tabEvent1 != null )
			{
				tabEvent1.FindFromNameInChild("MarkParent").SetActive( bEvent1Free );
			}
			GameObject tabEvent2 = enableTab.FindFromNameInChild("Tab_Event2");
			if( tabEvent2 != null )
			{
				tabEvent2.FindFromNameInChild("MarkParent").SetActive( bEvent2Free );
			}
		}
	}

}
