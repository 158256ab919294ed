/*
 * Holds the client's local preferences (volumes, frame rate, battle display options, debug
 * toggles, per-list sort and filter choices, shop tab selections) as a lazily created singleton.
 * CreateInstance builds defaults through Init and then overlays any bytes stored under
 * "ClientSetting" through SetSaveData. Save goes through GetSaveData with a writer, and RWInside
 * lists every stored field in one fixed order for both reading and writing. Sort entries are
 * indexed directly by E_SORT_KIND value. Filter and equipment entries are indexed by a kind's
 * position in PlayerSortKind, PlayerSortKind2 or EquipSortKind. SetSortSetting, SetFilterSetting
 * and SetTabSetting raise isSettingChanged when they store something.
 */
using System;
using System.Collections;
using UnityEngine;

public class ClientSettingData : SavedBaseData
{
	/** 音量 */
	public uint unBGMVolume { get; set; }
	public uint unSEVolume { get; set; }
	/** 処理落ち／FPS設定 */
	//FPS(30):false
	//FPS(60):true
	public bool isFPS_High = false;
	public bool isPrevConsumableSet;
	/** 表示一覧の設定 */
	private SortSetting[] sortSetting;
	/// <summary>
	/// Parallel to PlayerSortKind: entry i holds the filter for PlayerSortKind[i]. filterSetting2
	/// and equipSetting follow PlayerSortKind2 and EquipSortKind the same way.
	/// </summary>
	private FilterSetting[] filterSetting;
	/** バトルの倍速設定 */
	public bool isBattleSpeedUp { get; set; }
	/** バトルの敵種族表示設定 */
	public bool isBattleShowEnemyRace = true;
	/** バトルの戦闘時間表示設定 */
	public bool isBattleShowBattleNum = true;
	public bool isBattleDebug { get; set; }//デバッグ表示
	public uint unAutoSpeed { get; set; }//AI進行速度
	public uint unWaitSpeed { get; set; }//入力待機時間
	/** フルスクリーン設定 */
	public bool isFullscreen
	{
		get
		{
			// Reads Unity's live screen state rather than a stored field, so saving records
			// whatever mode the screen is in at that moment.
			return UnityEngine.Screen.fullScreen;
		}

		set
		{
			// The status bar is switched before the screen mode: hidden when going fullscreen,
			// visible otherwise. Loading in RWInside goes through this setter, so a loaded value
			// takes effect at once.
			ApplicationChrome.statusBarState = value ? ApplicationChrome.States.Hidden : ApplicationChrome.States.Visible;
			UnityEngine.Screen.fullScreen = value;
		}
	}
	/** 修行：必ず成功をONにする */
	public bool isTrainingBigSuccess { get; set; }
	public bool isRakutenRewardOn = true;
	private FilterSetting2[] filterSetting2;
	private EquipFilterSetting[] equipSetting;
	public bool isNetworkDebug { get; set;}
	public bool isDebugDungeonSelect;//Debug:ダンジョンのFloor選択
	public bool isDebugReadLocalResource;	// リソースをローカルから読み込むかどうか
	public int nEmergencyReportID_Direction { get; set; }//緊急メンテナンスポップアップID(ディレクション側で制御のため特殊)
	public int nLicenseAgreeID { get; set; }//ライセンス表記OK用ID
	public int nSelectSearchID { get; set; }// 検索で選択したオブジェクトのID
	public int nConsumableSelectTab { get; set; }// 道具選択ポップアップで選択しているタブ
	public bool bMultiWeaponList { get; set; }
	public bool bMultiWeaponSell { get; set; }
	public bool bRankMatchNotifications { get; set; }//ランクマッチ通知設定(ローカル通知)
	public DateTime dLastShopVisitTime{ get; set; }
	public bool bMultiPlayerChange{ get; set; }// 編成を複数画面から一括で行うかどうか
	public int nLastGachaInspectID{ get; set; }//ガチャ解析時使用する最後に引いたガチャID
	public DateTime dLastForceEventMsgTime{ get; set; }
	public bool isGachaSellMode{ get; set; }//ガチャ結果からの直接売却するかどうか
	public bool isOptimizedList{ get; set; }//最適化表示をするかどうか

	public static bool isSaveToDB
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Positions in this array are the indexes into filterSetting, and saved filter entries are
	/// matched by position, so new kinds belong at the end. When the list is longer than a saved
	/// array, RWInside pads it.
	/// </summary>
	private static readonly E_SORT_KIND[] PlayerSortKind =
	{
		E_SORT_KIND.eFormationPlayerChange,
		E_SORT_KIND.eShowHavePlayer,
		E_SORT_KIND.ePlayerLevelup,
		E_SORT_KIND.ePlayerSuccession,
		E_SORT_KIND.eSellPlayer,
		E_SORT_KIND.eSelectLeaderPlayer,
		E_SORT_KIND.eSelectClassChangePlayer,
		E_SORT_KIND.ePlayerLevelupFood,
		E_SORT_KIND.ePlayerSuccessionMaterial,
		E_SORT_KIND.ePlayerSuccessionAssist,
		E_SORT_KIND.eSelectFriendReinforcement,
		E_SORT_KIND.ePlayerEnlighten,
		E_SORT_KIND.ePlayerEnlightenMaterial,
		E_SORT_KIND.eForceEntryPlayer,
		E_SORT_KIND.eSelectOthersReinforcement,
		E_SORT_KIND.eSelectNPCReinforcement,
		E_SORT_KIND.ePlayerResetPlayer,
		E_SORT_KIND.eReisoBasePlayer,
		E_SORT_KIND.eExpeditionChangePlayer,
		E_SORT_KIND.ePromoteFoodPlayer,
		E_SORT_KIND.ePlayerHighEnlighten,
		E_SORT_KIND.ePlayerHighEnlightenMaterial,
	};
	public static bool isPlayerSort(E_SORT_KIND kind)
	{
		return PlayerSortKind.IsContains(kind);
	}
	
	/// <summary>
	/// Only eSkillUpgradeDungeon uses FilterSetting2, and it sits at index 0 of filterSetting2.
	/// </summary>
	private static readonly E_SORT_KIND[] PlayerSortKind2 =
	{
		E_SORT_KIND.eSkillUpgradeDungeon,//スキル強化スポンサー召喚
	};
	public static bool isPlayerSort2(E_SORT_KIND kind)
	{
		return PlayerSortKind2.IsContains(kind);
	}
	
	
	/// <summary>
	/// A kind's position here selects the equipSetting entry that carries its weapon category; for
	/// example, eListEquip is position 2.
	/// </summary>
	private static readonly E_SORT_KIND[] EquipSortKind =
	{
		E_SORT_KIND.eSengokuEquip,
		E_SORT_KIND.eSelectStrengthenSengokuEquip,
		E_SORT_KIND.eListEquip,
		E_SORT_KIND.eBuyEquip,
		E_SORT_KIND.eSellEquip,
	};
	public static bool isEquipSort(E_SORT_KIND kind)
	{
		return EquipSortKind.IsContains(kind);
	}
	
	/** タブの表示設定 */
	private int[] tabSetting{ get; set; }

	/// <summary>
	/// Stays null until CreateInstance runs while GameController.Instance exists.
	/// </summary>
	private static ClientSettingData __Instance = null;
	
	public static ClientSettingData Instance
	{
		get
		{
			// Every access retries creation, so Instance returns null only while
			// GameController.Instance is null.
			CreateInstance();
			return __Instance;
		}
	}

	public ClientSettingData()
	{
		Init();
	}
	
	public static void CreateInstance()
	{
		// An existing instance is never reloaded. Without GameController there is no local storage
		// to read, so creation waits for a later access.
		if( __Instance == null && GameController.Instance != null )
		{
			__Instance = new ClientSettingData();
			__Instance.Init();
			
			// ロード
			byte[] buffer = GameController.Instance.ReadLocalData( "ClientSetting" );
			
			// No stored bytes leaves the Init defaults as they are.
			if(buffer != null)
			{
				// ロードWarning
				__Instance.SetSaveData( buffer );
			}
		}
	}

	/// <summary>
	/// Restores defaults and reallocates the sort, filter and tab arrays, so a FilterSetting a
	/// caller got earlier is no longer the stored one. RWInside also calls this when loading
	/// throws.
	/// </summary>
	public void Init()
	{
		unBGMVolume = 50;
		unSEVolume = 50;

		isFPS_High = false;
		isRakutenRewardOn = true;
		
		unAutoSpeed = 0;
		unWaitSpeed = 0;
		isBattleSpeedUp = false;
		isBattleShowEnemyRace = true;
		isBattleShowBattleNum = true;
		
		// Sized by NUM_SORT_KIND so each value from eFormationPlayerChange (0) to
		// eSkillUpgradeDungeon has its own slot. NUM_SORT_KIND has to stay the last enum member.
		sortSetting = new SortSetting[(int)E_SORT_KIND.NUM_SORT_KIND];
		filterSetting = new FilterSetting[PlayerSortKind.Length];
		filterSetting2 = new FilterSetting2[PlayerSortKind2.Length];
		equipSetting = new EquipFilterSetting[EquipSortKind.Length];
		tabSetting = new int[(int)E_TAB_KIND.NUM_TAB_KIND];
		// The arrays above start full of nulls: InitSortSetting fills them, and InitTabSetting
		// sets each tab to -1.
		InitSortSetting();
		InitTabSetting();
		
		// ゲームとは関係ないのでデフォルトにはしない
		isBattleDebug = false;
		isTrainingBigSuccess = false;
		// サーバのFirewall確認用
		isNetworkDebug = false;
		isDebugDungeonSelect = false;
		isDebugReadLocalResource = false;
		
		nEmergencyReportID_Direction = 0;
		nLicenseAgreeID = 0;
		
		// Defaults to -1, while the other IDs here default to 0.
		nSelectSearchID = -1;
		nConsumableSelectTab = 0;
		nLastGachaInspectID = 0;
		
		bMultiWeaponList = false;
		bMultiWeaponSell = false;
		bRankMatchNotifications = false;
		// Both timestamps start at DateTime.MinValue and are saved as text in RWInside.
		dLastShopVisitTime = DateTime.MinValue;
		
		bMultiPlayerChange = false;

		isGachaSellMode = false;
		isOptimizedList = false;

		dLastForceEventMsgTime = DateTime.MinValue;
		
		nItemFilter = 0;
		nBuyFilter = 0;
		nSellFilter = 0;
		
		isBattleSellMode = false;
		isJewelMultiMode = false;
		
		isPrevConsumableSet = false;
	}
	
	// 並び順設定の初期化
	public void InitSortSetting()
	{
		// Only null slots are filled, so entries already loaded keep their values. RWInside relies
		// on this after growing sortSetting or filterSetting.
		int i = 0;

		// 表示設定読み込み初期化
		for(i = 0; i < (int)E_SORT_KIND.NUM_SORT_KIND; ++i)
		{
			if(sortSetting[i] == null)
			{
				sortSetting[i] = new SortSetting();
			}
		}

		// 絞込設定読み込み初期化
		for(i = 0; i < filterSetting.Length; ++i)
		{
			if(filterSetting[i] == null)
			{
				filterSetting[i] = new FilterSetting();
			}
		}
		
		// 絞込設定2読み込み初期化
		for(i = 0; i < filterSetting2.Length; ++i)
		{
			if(filterSetting2[i] == null)
			{
				filterSetting2[i] = new FilterSetting2();
			}
		}
		
		// 装備絞込設定読み込み初期化
		for(i = 0; i < equipSetting.Length; ++i)
		{
			if(equipSetting[i] == null)
			{
				equipSetting[i] = new EquipFilterSetting();
			}
		}
	}

	// タブ設定の初期化
	public void InitTabSetting()
	{
		int i = 0;

		// 初期化
		for(i = 0; i < (int)E_TAB_KIND.NUM_TAB_KIND; ++i)
		{
			// -1 is the value for a tab with nothing stored, and GetTabSetting also returns it for
			// out-of-range kinds.
			tabSetting[i] = -1;
		}
	}

	// 並び順の設定取得
	public SortSetting GetSortSetting(E_SORT_KIND eSortKind)
	{
		// Rejects eINVALID (-1) and anything from NUM_SORT_KIND up, returning null.
		if((int)eSortKind > -1 && (int)eSortKind < (int)E_SORT_KIND.NUM_SORT_KIND)
		{
			// A fresh copy is returned, so changing it alters nothing stored until it is passed
			// back to SetSortSetting.
			SortSetting setting = new SortSetting();
			setting.nSortType = sortSetting[(int)eSortKind].nSortType;
			setting.nNarrowType = sortSetting[(int)eSortKind].nNarrowType;
			setting.isReverseSort = sortSetting[(int)eSortKind].isReverseSort;
			//追記
			if (isEquipSort(eSortKind))
			{
				// SortSetting does not persist nWeaponCategory, so for equipment kinds it comes
				// from equipSetting at the kind's EquipSortKind position; for example, eSellEquip
				// maps to equipSetting[4].
				int idx = Array.FindIndex(EquipSortKind, x => x == eSortKind);
				
				if (idx >= 0)
				{
					setting.nWeaponCategory = equipSetting[idx].nWeaponCategory;
				}
			}

			return setting;
		}

		return null;
	}

	// タブの設定取得
	public int GetTabSetting(E_TAB_KIND eTabKind)
	{
		if((int)eTabKind > -1 && (int)eTabKind < (int)E_TAB_KIND.NUM_TAB_KIND)
		{
			return tabSetting[(int)eTabKind];
		}
		
		return -1;
	}

	// 絞り込みの設定取得
	public FilterSetting GetFilterSetting(E_SORT_KIND eSortKind)
	{
		// Player kinds get the stored FilterSetting itself, so edits to it change the saved filter
		// directly without raising isSettingChanged.
		if(isPlayerSort(eSortKind))
		{
			int idx = Array.FindIndex(PlayerSortKind, x => x == eSortKind);

			if(idx >= 0)
			{
				return filterSetting[idx];
			}
		}
		
		// PlayerSortKind2 kinds are stored as FilterSetting2, so a new FilterSetting is built from
		// that entry. The copy shares the same baPowers BitArray.
		if(isPlayerSort2(eSortKind))
		{
			int idx = Array.FindIndex(PlayerSortKind2, x => x == eSortKind);
			
			if(idx >= 0)
			{
				FilterSetting setting = new FilterSetting();
				setting.nRarities = filterSetting2[idx].nRarities;
				setting.baPowers = filterSetting2[idx].baPowers;
				setting.nPassiveID = filterSetting2[idx].nPassiveID;
				setting.nLevelRange = filterSetting2[idx].nLevelRange;
				setting.nSex= filterSetting2[idx].nSex;
				setting.nCompat = filterSetting2[idx].nCompat;
				return setting;
			}
		}

		// Kinds in neither list, such as eSelectWeapon, have no filter and get null.
		return null;
	}
	
	// 並び順の設定変更
	public void SetSortSetting(E_SORT_KIND eSortKind, SortSetting sortsetting)
	{
		// Out-of-range kinds are ignored and leave isSettingChanged alone. A null sortsetting for
		// a valid kind throws on the first copy.
		if((int)eSortKind > -1 && (int)eSortKind < (int)E_SORT_KIND.NUM_SORT_KIND)
		{
			sortSetting[(int)eSortKind].nSortType = sortsetting.nSortType;
			sortSetting[(int)eSortKind].nNarrowType = sortsetting.nNarrowType;
			sortSetting[(int)eSortKind].isReverseSort = sortsetting.isReverseSort;
			//追記
			if (isEquipSort(eSortKind))
			{
				int idx = Array.FindIndex(EquipSortKind, x => x == eSortKind);
				
				if (idx >= 0)
				{
					// Keeps the weapon category where it is saved, because SortSetting.RWInside
					// does not write it.
					equipSetting[idx].nWeaponCategory = sortsetting.nWeaponCategory;
				}
			}

			// フラグを管理しておく
			isSettingChanged = true;
		}
	}

	// 絞り込みの設定変更
	public void SetFilterSetting(E_SORT_KIND eSortKind, FilterSetting filter)
	{
		// Both lists are checked, but no kind appears in both, so at most one branch stores.
		bool isFilterSetting = isPlayerSort(eSortKind);
		if(isFilterSetting)
		{
			int idx = Array.FindIndex(PlayerSortKind, x => x == eSortKind);

			if(idx >= 0)
			{
				filterSetting[idx].nRarities = filter.nRarities;
				// baPowers is assigned by reference, so later changes to the caller's BitArray
				// also reach the stored filter.
				filterSetting[idx].baPowers = filter.baPowers;
				filterSetting[idx].nPassiveID = filter.nPassiveID;
				filterSetting[idx].nLevelRange = filter.nLevelRange;
				filterSetting[idx].nSex = filter.nSex;
				filterSetting[idx].nCompat = filter.nCompat;
				
				// フラグを管理しておく
				isSettingChanged = true;
			}
		}
		
		isFilterSetting = isPlayerSort2(eSortKind);
		if(isFilterSetting)
		{
			int idx = Array.FindIndex(PlayerSortKind2, x => x == eSortKind);
		
			if(idx >= 0)
			{
				filterSetting2[idx].nRarities = filter.nRarities;
				filterSetting2[idx].baPowers = filter.baPowers;
				filterSetting2[idx].nPassiveID = filter.nPassiveID;
				filterSetting2[idx].nLevelRange = filter.nLevelRange;
				filterSetting2[idx].nSex = filter.nSex;
				filterSetting2[idx].nCompat = filter.nCompat;
				
				// フラグを管理しておく
				isSettingChanged = true;
			}
		}
	}

	// タブの設定変更
	public void SetTabSetting(E_TAB_KIND eTabKind, int tab)
	{
		if((int)eTabKind > -1 && (int)eTabKind < (int)E_TAB_KIND.NUM_TAB_KIND)
		{
			// Any int is accepted, including -1, the value InitTabSetting uses.
			tabSetting[(int)eTabKind] = tab;
			isSettingChanged = true;
		}
	}

	// 装備アイテム一覧フィルター
	public int nItemFilter { get; set; }
	// 装備アイテム購入フィルター
	public int nBuyFilter { get; set; }
	// 装備アイテム売却フィルター
	public int nSellFilter { get; set; }
	public bool isBattleSellMode { get; set; }
	// ジュエル使用クリアで、一括使用するかどうか
	public bool isJewelMultiMode { get; set; }

	// 設定変更フラグ
	public bool isSettingChanged { get; set; }

	// 保存データの読み書き
	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		// The order of calls below is the stored layout. New fields go at the end, and retired
		// ones stay as placeholders such as dummy so later values still line up.
		try
		{
			// 使用しなくなった項目の読み飛ばし用
			bool dummy = false;

			unBGMVolume = data.RW_MS(unBGMVolume);
			unSEVolume = data.RW_MS(unSEVolume);

			// A null result leaves the array from Init in place. A shorter loaded array was saved
			// when there were fewer sort kinds; it is grown to NUM_SORT_KIND, and only the new
			// null slots get defaults.
			SortSetting[] sorts = data.RW_S<SortSetting>(sortSetting);
			if(sorts != null)
			{
				sortSetting = sorts;
				if(sortSetting.Length < (int)E_SORT_KIND.NUM_SORT_KIND)
				{
					Array.Resize(ref sortSetting, (int)E_SORT_KIND.NUM_SORT_KIND);
					InitSortSetting();
				}
			}

			isBattleSpeedUp = data.RW(isBattleSpeedUp);
			isBattleDebug = data.RW(isBattleDebug);
			isTrainingBigSuccess = data.RW(isTrainingBigSuccess);
			nEmergencyReportID_Direction = data.RW(nEmergencyReportID_Direction);
			nLicenseAgreeID = data.RW_MS(nLicenseAgreeID);
			isNetworkDebug = data.RW(isNetworkDebug);
			nSelectSearchID = data.RW_MS(nSelectSearchID);
			nConsumableSelectTab = data.RW_MS(nConsumableSelectTab);
			isBattleShowEnemyRace = data.RW(isBattleShowEnemyRace);
			isBattleShowBattleNum = data.RW(isBattleShowBattleNum);
			bMultiWeaponList = data.RW(bMultiWeaponList);
			bMultiWeaponSell = data.RW(bMultiWeaponSell);
			isFPS_High = data.RW_MS(isFPS_High);
			// Applied right after the value is handled, so loading changes vSync immediately.
			ChangeFPS(isFPS_High);
			isRakutenRewardOn = data.RW_MS(isRakutenRewardOn);
			bRankMatchNotifications = data.RW_MS(bRankMatchNotifications);
			dummy = data.RW_MS(dummy);

			// The time travels as its ToString text and is parsed back with
			// GameFuncs.DateTimeParse. It is then marked as local, because the default text form
			// carries no kind.
			dLastShopVisitTime = GameFuncs.DateTimeParse(data.RW(dLastShopVisitTime.ToString()), null);
			dLastShopVisitTime = DateTime.SpecifyKind(dLastShopVisitTime, DateTimeKind.Local);

			isDebugDungeonSelect = data.RW_MS(isDebugDungeonSelect);
			isDebugReadLocalResource = data.RW_MS(isDebugReadLocalResource);
			// Goes through the isFullscreen setter, so loading switches the screen and the status
			// bar. When writing, the getter supplies Unity's current state.
			isFullscreen = data.RW_MS(isFullscreen);
			dummy = data.RW_MS(dummy);
			dummy = data.RW_MS(dummy);

			// Unlike sortSetting, a shorter filter array is only padded further down, after its
			// level range and sex values are handled.
			FilterSetting[] filters = data.RW_S<FilterSetting>(filterSetting);
			if(filters != null)
			{
				filterSetting = filters;
			}

			bMultiPlayerChange = data.RW(bMultiPlayerChange);
			unAutoSpeed = data.RW_MS(unAutoSpeed);
			unWaitSpeed = data.RW_MS(unWaitSpeed);

			// タブ数が増えていた場合は不足分を初期値で補う
			int[] tabs = data.RWArray_MS2(tabSetting);
			if(tabs != null)
			{
				tabSetting = tabs;
				if(tabSetting.Length < (int)E_TAB_KIND.NUM_TAB_KIND)
				{
					// For example, a saved [2, 0] with NUM_TAB_KIND now 3 becomes [2, 0, -1].
					int[] extended = new int[(int)E_TAB_KIND.NUM_TAB_KIND];
					for(int i = 0; i < (int)E_TAB_KIND.NUM_TAB_KIND; ++i)
					{
						if(i < tabSetting.Length)
						{
							extended[i] = tabSetting[i];
						}
						else
						{
							extended[i] = -1;
						}
					}
					tabSetting = extended;
				}
			}

			// Level range and sex for the first filter set are stored here rather than inside
			// FilterSetting.RWInside; this loop covers every loaded entry, and any entries missing
			// for the current player sort kinds are then added with defaults.
			for(int k = 0; k < filterSetting.Length; ++k)
			{
				filterSetting[k].nLevelRange = data.RW_MSU(filterSetting[k].nLevelRange);
				filterSetting[k].nSex = data.RW_MSU(filterSetting[k].nSex);
			}
			// For example, a save made with 20 player kinds gets two new entries to reach the
			// current 22, and InitSortSetting fills them.
			if(filterSetting.Length < PlayerSortKind.Length)
			{
				Array.Resize(ref filterSetting, PlayerSortKind.Length);
				InitSortSetting();
			}

			nLastGachaInspectID = data.RW_MS(nLastGachaInspectID);
			isGachaSellMode = data.RW(isGachaSellMode);
			isOptimizedList = data.RW(isOptimizedList);

			dLastForceEventMsgTime = GameFuncs.DateTimeParse(data.RW(dLastForceEventMsgTime.ToString()), null);
			dLastForceEventMsgTime = DateTime.SpecifyKind(dLastForceEventMsgTime, DateTimeKind.Local);

			nItemFilter = data.RW_MS(nItemFilter);
			nBuyFilter = data.RW_MS(nBuyFilter);
			nSellFilter = data.RW_MS(nSellFilter);

			FilterSetting2[] filters2 = data.RW_S<FilterSetting2>(filterSetting2);
			if(filters2 != null)
			{
				filterSetting2 = filters2;
			}

			isBattleSellMode = data.RW(isBattleSellMode);
			isJewelMultiMode = data.RW(isJewelMultiMode);

			EquipFilterSetting[] equips = data.RW_S<EquipFilterSetting>(equipSetting);
			if(equips != null)
			{
				equipSetting = equips;
			}

			// This is the last field in the layout, so the next new setting goes after it.
			isPrevConsumableSet = data.RW(isPrevConsumableSet);
		}
		catch(Exception e)
		{
			// A failure part-way, such as a truncated buffer, also discards values already read,
			// because Init restores the defaults; the method still returns this.
			Debug.Log( "Exception: " + e.Message );
			Init();
		}
		return this;
	}

	// FPS設定の反映
	public static void ChangeFPS(bool isHigh)
	{
		// Unity shows one frame per vSyncCount display refreshes, so on a 60 Hz display 1 gives 60
		// fps and 2 gives 30 fps.
		if(isHigh)
		{
			UnityEngine.QualitySettings.vSyncCount = 1;
		}
		else
		{
			UnityEngine.QualitySettings.vSyncCount = 2;
		}
	}

	// セーブ
	public bool Save()
	{
		if(isSaveToDB)
		{
			isSettingChanged = true;
		}

		// Serialises the shared Instance, not necessarily this object. It returns false if no
		// bytes were produced or the local write fails.
		byte[] buffer = Instance.GetSaveData();
		return buffer != null && GameController.Instance.WriteLocalData( "ClientSetting", buffer );
	}

	public byte[] GetSaveData()
	{
		// The writer collects what RWInside produces, and SaveData mode gives the status version
		// 3.
		DataRW writer = DataRW.CreateWriter();
		RW(writer, new SaveDataRWStatus(SaveDataRWStatus.Mode.SaveData, 0));
		return writer.GetBinary();
	}

	public bool SetSaveData(byte[] buffer)
	{
		// Overwrites this object's fields from buffer, and RWInside falls back to Init defaults if
		// reading throws.
		DataRW reader = DataRW.CreateReader(buffer);
		RW(reader, new SaveDataRWStatus(SaveDataRWStatus.Mode.SaveData, 0));
		return true;
	}

	
	// 並び順の共通設定
	public class SortSetting : SavedBaseStructInterface
	{
		public SortSetting()
		{
			Clear();
		}
		
		public int nSortType { get; set; }//-1で表示させない、-2でムサシ限定で表示させない
		public int nNarrowType { get; set; }//追加絞り込み
		public bool isReverseSort { get; set; }//逆順有無

		/// <summary>
		/// Used for equipment kinds only while passing through GetSortSetting and SetSortSetting;
		/// RWInside below does not store it.
		/// </summary>
		public int nWeaponCategory
		{
			get;
			set;
		}
		
		public void Clear()
		{
			nSortType = -1;//未選択（-1で表示させない、-2でムサシ限定で表示させない）
			nNarrowType = 0;//追加絞り込み
			isReverseSort = false;
			nWeaponCategory = 0;
		}

		public bool RWInside(DataRW data)
		{
			try
			{
				// Three values per entry, in this order. A read failure clears only this entry and
				// still reports true.
				nSortType = data.RW_MS(nSortType);
				nNarrowType = data.RW_MS(nNarrowType);
				isReverseSort = data.RW_MS(isReverseSort);
			}
			catch(Exception e)
			{
				Debug.Log( "Exception: " + e.Message );
				Clear();
			}
			return true;
		}
	} // SortSetting
	
	// 絞り込みの共通設定
	public class FilterSetting : SavedBaseStructInterface
	{
		public FilterSetting()
		{
			Clear();
		}
		
		public int nRarities { get; set; }//レアリティ設定
		
		public BitArray baPowers { get; set; }//128職業
		
		public int nPassiveID { get; set; }//パッシブスキルID
		public int nLevelRange { get; set; }//レベルレンジ
		public int nSex { get; set; }// 性別
		public int nCompat { get; set; }// 相性
		
		public void Clear()
		{
			nRarities = 0;//未選択
			baPowers = new BitArray(128, false);//可変長ビット配列
			nPassiveID = 0;//パッシブスキルID
			nLevelRange = 0;//レベルレンジ
			nSex = 0;// 性別
			nCompat = 0;// 相性
		}
		
		public bool RWInside(DataRW data)
		{
			try
			{
				// Level range and sex are not in this sequence, so nCompat follows nPassiveID
				// directly. A failure resets this entry only.
				nRarities = data.RW_MSU(nRarities);
				baPowers = data.RW(baPowers);
				nPassiveID = data.RW_MSU(nPassiveID);
				nCompat = data.RW_MSU(nCompat);
			}
			catch(Exception e)
			{
				Debug.Log( "Exception: " + e.Message );
				Clear();
			}
			return true;
		}
	} // FilterSetting
	
	// 絞り込みの共通設定2
	public class FilterSetting2 : SavedBaseStructInterface
	{
		public FilterSetting2()
		{
			Clear();
		}
		
		public int nRarities { get; set; }//レアリティ設定
		
		public BitArray baPowers { get; set; }//128職業
		
		public int nPassiveID { get; set; }//パッシブスキルID
		public int nLevelRange { get; set; }//レベルレンジ
		public int nSex { get; set; }// 性別
		public int nCompat { get; set; }// 相性

		public void Clear()
		{
			nRarities = 0;//未選択
			baPowers = new BitArray(128, false);//可変長ビット配列
			nPassiveID = 0;//パッシブスキルID
			nLevelRange = 0;//レベルレンジ
			nSex = 0;// 性別
			nCompat = 0;// 相性
		}
		
		public bool RWInside(DataRW data)
		{
			try
			{
				// All six fields are stored here in declaration order, a different sequence from
				// FilterSetting's.
				nRarities = data.RW_MSU(nRarities);
				baPowers = data.RW(baPowers);
				nPassiveID = data.RW_MSU(nPassiveID);
				nLevelRange = data.RW_MSU(nLevelRange);
				nSex = data.RW_MSU(nSex);
				nCompat = data.RW_MSU(nCompat);
			}
			catch(Exception e)
			{
				Debug.Log( "Exception: " + e.Message );
				Clear();
			}
			return true;
		}
	} // FilterSetting2
	
	// 並び順の装備共通設定
	public class EquipFilterSetting : SavedBaseStructInterface
	{
		public EquipFilterSetting()
		{
			Clear();
		}
		
		public int nWeaponCategory
		{
			get;
			set;
		}
		
		public void Clear()
		{
			nWeaponCategory = 0;
		}
		
		public bool RWInside(DataRW data)
		{
			try
			{
				// One value per entry, and entries line up with EquipSortKind positions.
				nWeaponCategory = data.RW_MSU(nWeaponCategory);
			}
			catch(Exception e)
			{
				Debug.Log( "Exception: " + e.Message );
				Clear();
			}
			return true;
		}
	} // EquipFilterSetting
	
	// 表示変更選択
	// IDはクライアント限定
	public enum E_SORT_KIND
	{
		// 見つからなかったとき使用
		eINVALID = -1,
		
		// 編成画面
		eFormationPlayerChange = 0,		// プレイヤー変更
		/// <summary>
		/// Values from eFormationPlayerChange on are also sortSetting indexes, so inserting a
		/// member shifts every saved sort entry after it.
		/// </summary>
		eShowHavePlayer,	// 所持プレイヤー表示
		
		// プレイヤー画面
		ePlayerLevelup,		// プレイヤー強化
		ePlayerSuccession,	// プレイヤー継承
		eSellPlayer,			// プレイヤー売却
		
		// 合戦画面
		eSelectWeapon,	// 武器選択
		eSengokuEquip,	// 戦国装備選択
		
		//　フレンド
		eSelectFriendPlayer, // フレンド選択
		
		//　選択
		eSelectLeaderPlayer,				// 代表プレイヤー
		eSelectStrengthenSengokuEquip,	// 武器強化
		eSelectClassChangePlayer,		// クラスチェンジ
		
		//強化コスト（複数画面合流の為、前提知識/対応のoperationControl参照推奨）
		ePlayerLevelupFood,		// レベルアップ強化
		
		//継承コスト（複数画面合流の為、前提知識/対応のoperationControl参照推奨）
		ePlayerSuccessionMaterial,	//継承
		ePlayerSuccessionAssist,	//継承アシスト
		eSengokuEquipDifenceItem,	//防具錬成
		
		// 武器一覧.
		eListWeapon,
		
		// 装備一覧.
		eListEquip,
		
		// 道具一覧.
		eListConsumable,
		
		// 道具購入.
		eBuyWeapon,
		
		// 道具購入.
		eBuyEquip,
		
		// 道具購入.
		eBuyConsumable,
		
		// 道具売却.
		eSellWeapon,

		// 道具売却.
		eSellEquip,

		// 道具売却.
		eSellConsumable,

		// 道具選択
		eSelectConsumable,
		
		// カスタマイズ＆経験値選択
		eSelectCustomizeWeapon,
		
		// フレンドから強化選択
		eSelectFriendReinforcement,
		
		// エンライトメント
		ePlayerEnlighten,		// プレイヤーエンライトメント
		ePlayerEnlightenMaterial,	// プレイヤーエンライトメント礼装素材
		
		// フレンド一覧.
		eFriendList,
		
		// スポンサー投資
		eSponsorInvest,
		
		// スポンサー募集中のプレイヤー選択.
		eSponsorSelection,

		// スポンサーを呼んで戦うプレイヤー
		eForceEntryPlayer,

		// フレンドから強化選択
		eSelectOthersReinforcement,
		// フレンドから強化選択
		eSelectNPCReinforcement,

		// 表示変更.
		ePlayerChangeDisplay,
		
		//プレイヤーリセット選択
		ePlayerResetPlayer,
		
		// 戦国武将（3つ編成）
		eWarGodShow,
		
		//　選択
		eWarGodSelect,

		// 礼装復元
		eReisoBasePlayer,
		
		// 遠征変更
		eExpeditionChangePlayer,
		
		// 進化素材変更
		ePromoteFoodPlayer,
		
		// 覚醒
		ePlayerHighEnlighten,		// 覚醒
		ePlayerHighEnlightenMaterial,	// 覚醒素材
		
		// スキル強化
		eSkillUpgradeDungeon,
		
		//　終り.
		NUM_SORT_KIND,
	}

	// タブ
	public enum E_TAB_KIND
	{
		// 見つからなかったとき使用
		eINVALID = -1,

		// ショップ道具一覧
		eItemList = 0,

		// 道具売却
		eItemSell,

		// 道具購入
		eItemBuy,

		// 終り.
		NUM_TAB_KIND,
	}
}
