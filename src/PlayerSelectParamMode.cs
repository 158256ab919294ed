/*
 * A player-selection list dialog built on SelectDlgBase. It filters, sorts and pages GameData's
 * players for the formation and expedition player-change screens, and leaves selection, detail
 * display and enable checks to playerSelectMain. Sort and filter state live in one static
 * SelectDlgSettings shared by every instance. ResetSettings fills in defaults, SetSettings
 * overwrites them from ClientSettingData for the current screen, and SortSettingSave and
 * FilterSettingSave write changes back and save them. isAdd applies the filters as bitmasks,
 * GetItemSortResult compares two players by the chosen sort type and breaks ties by id, and the
 * pager overrides switch to a PageSelect component when objPageSelect is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// プレイヤー選択ダイアログ
public class PlayerSelectParamMode : SelectDlgBase<PlayerFrameN, PlayerData>
{
	/// <summary>
	/// Must be assigned, because most overrides use it without a null check.
	/// </summary>
	public PlayerSelectMain playerSelectMain;

	/// 設定データ
	private static SelectDlgSettings __Settings = null;
	/// <summary>
	/// Optional. When set, OnStart turns on page-selector mode and takes its PageSelect component.
	/// </summary>
	public GameObject objPageSelect;

	/// メソッド初期化
	public PlayerSelectParamMode()
	{
		// インスペクタでの指定を優先するものなのでフィールドでの直接代入は絶対にダメ
		methodSelected = "OnSelectPlayer";
		methodCanceled = "OnCancelSelectPlayer";
		IsPlayerSortFilter = true;
	}

	/// 初期化
	protected override void OnAwake()
	{
        // Falls back to 200 items per page when nothing positive is set in the inspector.
        ItemsPerPage = ItemsPerPage <= 0 ? 200 : ItemsPerPage;

		base.OnAwake();
		// Puts the static sort fields back to defaults on every Awake; saved choices return only
		// through SetSettings in OnStart or Activate.
		ResetSettings();        
    }

	/// 終了
	public void OnDestroy()
	{
		base.OnDestroy();
	}

	/// 初期化
	protected override void OnStart()
	{
		// 設定
		if (GameWorkData.Instance.isExpeditionFormation)
			SetSettings(ClientSettingData.E_SORT_KIND.eExpeditionChangePlayer);
		else
			SetSettings(ClientSettingData.E_SORT_KIND.eFormationPlayerChange);

		if( objPageSelect )
		{
			isUsePagerSelect = true;
			scriptPage = objPageSelect.GetComponent<PageSelect>( );
		}

			// The base start runs only after the settings and the pager mode are in place.
			base.OnStart();
	}


	/// 項目追加終わりイベント
	protected override void OnAddItemFinish()
	{
		// Passes the item count once the list has been filled.
		playerSelectMain.RefreshParams(nItemNum);
		UpdateListItemFinish();
    }

	/// ソート切り替え時
	protected override void OnSetSortType()
	{
		// The mode box is refreshed only once playerSelectMain has made its first switch.
		if(playerSelectMain.bFirstSwitch)
		{
			playerSelectMain.objBoxMode.Activate();		// モードボックスを反映
		}
    }

	/// 項目比較をして表示状態を更新
	/// @note 重たい処理なので項目追加、表示状態変更だけ行い、再生成を行わない
	protected override void UpdateListItemEnableStatusAllFinish()
	{
		UpdateListItemFinish();
	}


	/// 選択結果
	protected override bool OnSelected(Result result)
	{
		// Closes the selection screen and reports the selection as handled.
		playerSelectMain.Exit();
		return (true);
	}
	
	/// 設定データを取得
	public override SelectDlgSettings GetSettings()
	{
		// Created lazily, so GetSettings never returns null.
		if(__Settings == null)
		{
			ResetSettings();
		}
		return (__Settings);
	}
	
	/// 設定をリセット
	public static void ResetSettings()
	{
		if(__Settings == null)
		{
			// Created once and reused. Later calls reset only the sort type, job mask and reverse
			// flag; the rarity, power, passive, level, sex and compat filters keep their values. A
			// mask of 15 sets bits 0 to 3, which isAdd reads as job types 1 to 4.
			__Settings = new SelectDlgSettings();
		}
		
		// 初期値（ソートタイプは手持ち数が異なる場所では役に立たない上、動的に設定できない）
		__Settings.nSortType = 2;
		__Settings.nNarrowType = 15;					// 戦士・魔法・僧侶
		__Settings.isReverseSort = false;
	}

	/// ソート＆絞込みの設定
	private void SetSettingsInside(int sortType, int narrowType, bool bReverseSort)
	{
		// __Settings must already exist; the ResetSettings call in OnAwake ensures this.
		__Settings.nSortType   = sortType;
		__Settings.nNarrowType = narrowType;
		__Settings.isReverseSort = bReverseSort;
	}

	/// ソート＆絞込みの設定
	///  I18N 仕様変更によるパワー複数選択
	private void SetFilterInside(int nRarities, System.Collections.BitArray baPowers, int nPassiveID, int nLevelRange, int nSex, int nCompat)
	{
        __Settings.nRarities   = nRarities;
		// Stores the caller's BitArray itself rather than a copy.
		__Settings.baPowers    = baPowers;

		__Settings.bPowerSet = false;
		// bPowerSet becomes true only if the bit of some released power is set. With every bit
		// clear, isAdd skips the power filter and shows all powers.
		foreach( ConstPowerListData _ConstPowerListData in ConstPowerListData.GetReleasedList() )
		{
			if( __Settings.baPowers[_ConstPowerListData.id] == true )
			{
				__Settings.bPowerSet = true;
				break;
			}
		}

        __Settings.nPassiveID  = nPassiveID;
        __Settings.nLevelRange = nLevelRange;
		__Settings.nSex = nSex;
		__Settings.nCompat = nCompat;
	}

	/// #0005動的に設定
	///（場所ごとに設定を切り替えるのは本当は危険だが、呼び出しミスに備えてエラーにはしない）
	public void SetSettings(ClientSettingData.E_SORT_KIND eSort)
	{
		// Returns before SetSortButtonText, so the current settings stay as they are while a
		// script runs.
		if (ScriptController.Instance.IsRunScript())
		{
			//シナリオ実行中はソートしない
			return;
		}

		ClientSettingData.SortSetting clientSortSetting = ClientSettingData.Instance.GetSortSetting(eSort);
		if(clientSortSetting != null)
		{
			// A sort type of -1 marks a setting never saved; defaults are written into the client
			// setting itself. 31 adds a fifth job bit when common jobs are open and this dialog
			// has that filter.
			if(clientSortSetting.nSortType == -1)
			{
				clientSortSetting.nSortType = 2;
				clientSortSetting.nNarrowType = (NetConf.IsCommonJobOpen && HaveCommonJobFilter ) ? 31 : 15;							// 戦士・魔法・僧侶
				clientSortSetting.isReverseSort = false;
			}
			SetSettingsInside(clientSortSetting.nSortType, clientSortSetting.nNarrowType, clientSortSetting.isReverseSort);
		}
		// Applied only when a filter was saved; otherwise the filter fields stay unchanged.
		ClientSettingData.FilterSetting clientFilterSetting = ClientSettingData.Instance.GetFilterSetting(eSort);
		if(clientFilterSetting != null)
		{
			SetFilterInside(clientFilterSetting.nRarities, clientFilterSetting.baPowers, clientFilterSetting.nPassiveID, clientFilterSetting.nLevelRange, clientFilterSetting.nSex, clientFilterSetting.nCompat);
		}
		SetSortButtonText();
	}

	/// ソート設定を保存のイベント
	protected override void SortSettingSave(int nSortType, int nNarrowType, bool isReverseSort)
	{
		ClientSettingData.SortSetting setting = new ClientSettingData.SortSetting();
		
		setting.nSortType = nSortType;
		setting.nNarrowType = nNarrowType;
		setting.isReverseSort = isReverseSort;

		// Only ChangePlayer mode records the setting, chosen by expedition or formation; other
		// modes still call Save with nothing changed.
		PlayerSelectMain.Mode mode = this.playerSelectMain.mode;
		switch(mode)
		{
			case PlayerSelectMain.Mode.ChangePlayer:
			{
				if (GameWorkData.Instance.isExpeditionFormation)
					ClientSettingData.Instance.SetSortSetting(ClientSettingData.E_SORT_KIND.eExpeditionChangePlayer,		setting);
				else
					ClientSettingData.Instance.SetSortSetting(ClientSettingData.E_SORT_KIND.eFormationPlayerChange,		setting);
				break;
			}
		}
		
		ClientSettingData.Instance.Save();
	}


	/// フィルタ設定を保存のイベント
	protected override void FilterSettingSave(int nRarities, System.Collections.BitArray baPowers, int nPassiveID, int nLevelRange, int nSex, int nCompat)
	{
		ClientSettingData.FilterSetting setting = new ClientSettingData.FilterSetting();
		
		setting.nRarities = nRarities;
		setting.baPowers = baPowers;
		setting.nPassiveID = nPassiveID;
		setting.nLevelRange = nLevelRange;
		setting.nSex = nSex;
		setting.nCompat = nCompat;

		switch(this.playerSelectMain.mode)
		{
			case PlayerSelectMain.Mode.ChangePlayer:
			{
				if (GameWorkData.Instance.isExpeditionFormation)
					ClientSettingData.Instance.SetFilterSetting(ClientSettingData.E_SORT_KIND.eExpeditionChangePlayer,		setting);
				else
					ClientSettingData.Instance.SetFilterSetting(ClientSettingData.E_SORT_KIND.eFormationPlayerChange,		setting);
				break;
			}
		}
		
		ClientSettingData.Instance.Save();

		// As in OnSetSortType, the mode box is refreshed only after the first switch.
		if(playerSelectMain.bFirstSwitch)
		{
			playerSelectMain.objBoxMode.Activate();		// モードボックスを反映
		}
	}

	/// パラメータリスト情報初期化
	public void InitSortInfo(Dictionary<PlayerSelectMain.SortType, string> sortInfo)
	{
		foreach(KeyValuePair<PlayerSelectMain.SortType, string> v in sortInfo)
		{
			// The SortType enum value is used as the integer sort id.
			sortTypeInfo.Add(new SortTypeInfo((int)v.Key, v.Value));
		}

		ResetSettings();
	}

    
	/// 外部からのアクティベート
	public void Activate()
	{
		// 設定
		if (GameWorkData.Instance.isExpeditionFormation)
			SetSettings(ClientSettingData.E_SORT_KIND.eExpeditionChangePlayer);
		else
			SetSettings(ClientSettingData.E_SORT_KIND.eFormationPlayerChange);

		/// 選択ダイアログを開いた時にリストが破棄されている場合
		UpdateList();

		// Page switches are refreshed after the list has been rebuilt.
		RefreshPageSwitches( );
    }

	/// リストに追加できる対象か検索
	protected override bool isAdd(PlayerData item)
	{
		// A null item always passes the filters.
		if(item != null)
		{
			// Job and rarity masks count from 1: job type n passes when bit n-1 is set. Example:
			// job 3 tests 4 against 15 and passes. A rarity mask of 0 turns that filter off.
			SelectDlgSettings settings = GetSettings();
			
			// ジョブ絞込み
			if (((1 << (item.job.nType - 1)) & settings.nNarrowType) == 0) 
			{
				return false;
			}
			
			// 覚醒回数絞込み
			if (settings.nRarities > 0 && ((1 << (item.nRare - 1)) & settings.nRarities) == 0)
			{
				return false;
			}
			
			// パワー絞込み
			if (settings.bPowerSet == true && settings.baPowers[item.nPower] == false )
			{// 今のパワーが選択されていないなら除外
				return false;
			}

			// パッシブスキル絞込み
			if (settings.nPassiveID > 0)
			{
				// Only the first five passive slots are searched for the chosen ID.
				bool bFind = false;
				for (int i = 0; i < 5; ++i)
				{
					if (item.passive[i].id > 0 && item.passive[i].id == settings.nPassiveID)
					{
						bFind = true;
						break;
					}
				}
				if( !bFind)
				{
					return false;
				}
			}
			//レベル絞込み
			if (settings.nLevelRange > 0)
			{	
				// Levels are grouped in bands of ten. Levels 1 to 10 map to bit 0; level 25 gives
				// (25-1)/10 = 2, bit value 4.
				int level = (item.nLevel - 1) / 10;
				int nBit = 1 << level;
				if ( ( nBit & settings.nLevelRange ) == 0)
				{
					return false;
				}
			}
			//性別絞込み
			if (settings.nSex > 0)
			{
				// nSex 1 hides female players and 2 hides male players.
				if (settings.nSex == 1 && item.isFemale ||
					settings.nSex == 2 && item.isMale)
				{
					return false;
				}
			}
			return true;
		}
		return true;
	}

	/// 選択が可能か
	protected override bool isEnabled(PlayerData player, out string text)
	{
		return (playerSelectMain.CheckIsEnabled(player, out text));
	}

	/// これ以上項目を追加できないか
	protected override bool isItemAdd(PlayerData player)
	{
		return (playerSelectMain.CheckIsItemAdd(player));
	}

	/// アイテムの数の取得
	protected override int GetItemNum()
	{
		// Item IDs are indexes into GameData's player array.
		return GameData.Instance.playerData.Length;
	}
	
	/// データの取得
	protected override PlayerData GetItemData(int nID)
	{
		return GameData.Instance.playerData[nID];
	}

	/// 項目追加
	protected override void OnAddItem()
	{
        // A placeholder row with ID -1 is added when playerSelectMain has a param player, and a
        // filter-clear row is added when any filter is on; both come before the base adds the
        // players.
        if (playerSelectMain.CheckHasParamPlayer() == true)
		{
			AddItem(-1, null, null);
		}
		if (IsFilterOn(false) == true)
		{
			AddFilterClearItem(null);
		}

        base.OnAddItem();
	}


	/// 詳細を表示
	protected override void OnDetail(PlayerData player)
	{
		playerSelectMain.OnDetail(player, sortedItemList, false);
	}



	/// 比較
	protected override int GetItemSortResult(PlayerData player, PlayerData playerComp)
	{
		// A positive result means player's value is higher, e.g. level 30 against 25 gives 5. Ties
		// fall back to the id difference, so players with distinct ids never compare equal.
		int nResult = 0;
		// Battle data is built for both players on every comparison; the HP, attack and speed
		// sorts use it.
		BattlePlayerData battlePlayer = new BattlePlayerData(player, new PlayerPosID(), false, false, BattleActorData.ActorType.Normal);
		BattlePlayerData battlePlayerComp = new BattlePlayerData(playerComp, new PlayerPosID(), false, false, BattleActorData.ActorType.Normal);
		switch((PlayerSelectMain.SortType)GetSettings().nSortType)
		{
			case PlayerSelectMain.SortType.Favorite:
				// A protected (favourite) player compares as greater than an unprotected one.
				if(player.isProtect && !playerComp.isProtect)
				{
					nResult = 1;
				}
				else
				if(!player.isProtect && playerComp.isProtect)
				{
					nResult = -1;
				}
				break;
				
			case PlayerSelectMain.SortType.GetTime:
				if(player.date > playerComp.date)
				{
					nResult = 1;
				}
				else
				if(player.date < playerComp.date)
				{
					nResult = -1;
				}
				break;
		
			case PlayerSelectMain.SortType.Level:
				nResult = player.nLevel - playerComp.nLevel;
				break;
				
			case PlayerSelectMain.SortType.Cost:
				nResult = player.nCost - playerComp.nCost;
				break;
				
			case PlayerSelectMain.SortType.Rarity:
				nResult = player.nRare - playerComp.nRare;
				break;

			case PlayerSelectMain.SortType.Job:
				nResult = player.nJob - playerComp.nJob;
				break;
				
			case PlayerSelectMain.SortType.HP:
				if (battlePlayer == null || battlePlayerComp == null)
				{
					nResult = battlePlayer.nMaxHP - playerComp.nMaxHP;
				}
				else
				{
					nResult = battlePlayer.GetMaxHP() - battlePlayerComp.GetMaxHP();
				}
				break;
				
			case PlayerSelectMain.SortType.Attack:
				if (battlePlayer == null || battlePlayerComp == null)
				{
					nResult = player.nAttack - playerComp.nAttack;
				}
				else
				{
					nResult = battlePlayer.GetAttack(false)- battlePlayerComp.GetAttack(false);
				}
				break;

			case PlayerSelectMain.SortType.Speed:
				if (battlePlayer == null || battlePlayerComp == null)
				{
					nResult = player.nSpeed - playerComp.nSpeed;
				}
				else
				{
					nResult = battlePlayer.GetBattleSpeed() - battlePlayerComp.GetBattleSpeed();
				}
				break;
				
			case PlayerSelectMain.SortType.Power:
				// Compares the power list's sort IDs when both entries exist, and the raw power
				// values otherwise.
				if (ConstData.Instance.powerList[player.nPower] != null && ConstData.Instance.powerList[playerComp.nPower] != null)
				{
					nResult = ConstData.Instance.powerList[player.nPower].nSortID - ConstData.Instance.powerList[playerComp.nPower].nSortID;
				}
				else
				{
					nResult = player.nPower - playerComp.nPower;
				}
				break;
				
			case PlayerSelectMain.SortType.Enlighten:
				nResult = player.nEnlighten - playerComp.nEnlighten;
				break;

			case PlayerSelectMain.SortType.Passive1:
				// The passive sorts compare the IDs in slots 0 to 3.
				nResult = player.passive[0].id - playerComp.passive[0].id;
				break;

			case PlayerSelectMain.SortType.Passive2:
				nResult = player.passive[1].id - playerComp.passive[1].id;
				break;

			case PlayerSelectMain.SortType.Passive3:
				nResult = player.passive[2].id - playerComp.passive[2].id;
				break;

			case PlayerSelectMain.SortType.PassiveEnlighten:
				nResult = player.passive[3].id - playerComp.passive[3].id;
				break;
			}

		if(nResult == 0)
		{
			nResult = player.id - playerComp.id;
		}
		return nResult;
	}

	/// IDを指定して強制選択
	public void SetOnlySelectID(int nPlayerID)
	{
		// Scans every player and stores the matching list index, not the ID. The last match wins;
		// with no match, nOnlySelectID is left unchanged.
		for(int i = 0; i < GetItemNum(); i++)
		{
			PlayerData player = GetItemData(i);
			if(player != null)
			{
				if(player.id == nPlayerID)
				{
					nOnlySelectID = i;
				}
			}
		}
	}

	/// プレイヤーお気に入り設定があった。リストを更新する
	public void OnPlayerProtectSet()
	{
		// Rebuilds the items and then their enabled states so the favourite change shows.
		UpdateListItem(null);
		UpdateEnableStatus();
	}

	/// リストの表示完了
	protected	void	UpdateListItemFinish( )
	{
	}

	/// ステータス画面スワイプ完了
	/// componentからのイベントになる
	public void OnPlayerStatusSwipe(bool isRight, PlayerStatusList playerStatus)
	{
		if( playerStatus == null )
		{
			return;
		}
		// Swipes turn pages only when the pager is in use.
		if( IsUsePager == false ){
			return;
		}

		// スワイプされたとき表示対象かチェックして  
		int	nDispIndexMax = nPageEndIndex;
		int nDispIndexMin = nPageStartIndex;
		// The placeholder row takes one slot on the page, so the visible player range shifts down
		// by one. Example: 20 to 40 becomes 19 to 39; a start of 0 stays 0.
		if( playerSelectMain.CheckHasParamPlayer() == true )
		{
			nDispIndexMax -- ;
			if( nDispIndexMin > 0 )
			{
				nDispIndexMin -- ;
			}
		}


		// When the swiped-to player is off the current page, a right swipe goes to the previous
		// page and a left swipe to the next.
		if(	playerStatus.activeIndex >= nDispIndexMax ||
			playerStatus.activeIndex < nDispIndexMin 
			)
		{
			// 表示対象外のとき、前のページ次のページに移動する
			if(isRight)
			{
				PrevPage( );
			}
			else
			{
				NextPage( );
			}
		}
	}

	/// ページャー有効
	protected	override	bool	IsUsePagerWithSelect( )
	{
		return( objPageSelect != null && scriptPage != null );
	}


	/// ページセレクタの初期化 / 切り替え
	protected	override	void	RefreshPageSelect( )
	{
		// Hides the base pager group in favour of the page selector.
		objPagerGroup.SetActive( false );
		objPageSelect.SetActive( true );
		scriptPage.nMaxPage = nPages;
		// nCurrentPage counts from 0 while the selector counts from 1, e.g. page 2 shows as 3; the
		// value is clamped to nPages.
		scriptPage.nPage = nCurrentPage+1;
		if( scriptPage.nPage > nPages )
		{
			scriptPage.nPage = nPages;
		}
		scriptPage.ChangePage( );
	}

	protected	override	void	RemovePageSelect( )
	{
		// Checked because objPageSelect is optional.
		if( objPageSelect )
		{
			objPageSelect.SetActive( false );
		}
	}

}
