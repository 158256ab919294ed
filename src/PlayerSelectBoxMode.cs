/*
 * Player list inside the party formation screen, built on the generic selection dialog and steered
 * by a PlayerSelectMain it calls back into. On start and on Activate it loads sort and filter
 * choices from ClientSettingData into a static settings object, choosing the expedition or the
 * formation key from GameWorkData. isAdd and GetItemSortResult read that object, and sort or
 * filter changes made in the dialog are written back under the same key and saved. Enablement,
 * extra-row decisions, details and exit are passed to PlayerSelectMain. Paging uses the base
 * pager, or a separate page-select object when one is assigned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerSelectBoxMode : SelectDlgBase<PlayerFrameSN_ListItem, PlayerData>
{
	////////////////////////////////////////
	// メンバー変数宣言

	public PlayerSelectMain playerSelectMain;

	/////////////////////////////
	// 基本パーツ類

	// Selection
	private new static SelectDlgBase<PlayerFrameSN_ListItem, PlayerData>.SelectDlgSettings __Settings = null;

	/// <summary>
	/// Localized deselect label, read once in the constructor and written into the deselect row by
	/// OnAddItem_Add.
	/// </summary>
	private string szDeselectText;

	// pager_group.prefabにネストしているページ切り替え用ゲームオブジェクト.
	// 100件以上表示する時に利用する.
	public GameObject objPageSelect;

	public PlayerSelectBoxMode()
	{
		// Callback names for a pick and for a cancel are handed over as strings.
		methodSelected = "OnSelectPlayer";
		methodCanceled = "OnCancelSelectPlayer";
		IsPlayerSortFilter = true;

		szDeselectText = StringExtension.Localize("(はずす)");
	}

	////////////////////////////////////////
	// overrideメソッド

	protected override void OnAwake()
	{
		// パーティーセレクト内BOXでは200件表示にしておく.
		ItemsPerPage = ItemsPerPage <= 0 ? 200 : ItemsPerPage;
		// ItemsPerPage falls back to 200 only when it is not already positive, and it is set
		// before base.OnAwake runs.
		base.OnAwake();

		// The shared settings get their defaults here; OnStart then overwrites them from the saved
		// settings.
		ResetSettings();
	}

	public new void OnDestroy()
	{
		base.OnDestroy();
	}

	protected override void OnStart()
	{
		if(GameWorkData.Instance.isExpeditionFormation == true)
		{
			// Expedition formation and normal formation keep separate saved sort and filter
			// settings.
			SetSettings(ClientSettingData.E_SORT_KIND.eExpeditionChangePlayer);
		}
		else
		{
			SetSettings(ClientSettingData.E_SORT_KIND.eFormationPlayerChange);
		}

		// ページ切り替え用ゲームオブジェクトと付随するコンポーネントを取得.
		if (objPageSelect)
		{
			// When a page-select object is assigned, paging switches to it and its PageSelect
			// component is kept for RefreshPageSelect; both are set before base.OnStart.
			this.isUsePagerSelect = true;
			this.scriptPage = objPageSelect.GetComponent<PageSelect>();
		}

		base.OnStart();
	}

	// アイテムの追加完了
	protected override void OnAddItemFinish()
	{
		// The new item count goes to PlayerSelectMain before the finish hook runs.
		playerSelectMain.RefreshParams(nItemNum);
		UpdateListItemFinish();
	}

	// ソートタイプ変更時の処理
	protected override void OnSetSortType()
	{
		// The parameter view is re-activated only while PlayerSelectMain's bFirstSwitch is set.
		if(playerSelectMain.bFirstSwitch == true) {
			playerSelectMain.objParamsMode.Activate();
		}
	}

	// 全てのリストアイテムの有効化状態の更新完了
	protected override void UpdateListItemEnableStatusAllFinish()
	{
		UpdateListItemFinish();
	}

	// アイテム選択
	protected override bool OnSelected(SelectDlgBase<PlayerFrameSN_ListItem, PlayerData>.Result result)
	{
		// Picking a player exits PlayerSelectMain, and true is returned for every pick.
		playerSelectMain.Exit();
		return true;
	}

	// 設定の取得
	public override SelectDlgBase<PlayerFrameSN_ListItem, PlayerData>.SelectDlgSettings GetSettings()
	{
		if (__Settings == null)
		{
			ResetSettings();
		}
		return __Settings;
	}

	// 設定のリセット
	public new static void ResetSettings()
	{
		if (__Settings == null)
		{
			__Settings = new SelectDlgBase<PlayerFrameSN_ListItem, PlayerData>.SelectDlgSettings();
		}

		// Defaults are sort type 2, job mask 15 and ascending order; filter fields are not touched
		// here.
		__Settings.nSortType = 2;
		__Settings.nNarrowType = 15;
		__Settings.isReverseSort = false;
	}

	private void SetSettingsInside(int sortType, int narrowType, bool bReverseSort) {
		// Writes straight to the static settings, so ResetSettings or GetSettings must have
		// created them first.
		__Settings.nSortType = sortType;
		__Settings.nNarrowType = narrowType;
		__Settings.isReverseSort = bReverseSort;
	}

	private void SetFilterInside(
		int nRarities,
		BitArray baPowers,
		int nPassiveID,
		int nLevelRange,
		int nSex,
		int nCompat
	) {
		__Settings.nRarities = nRarities;
		__Settings.baPowers = baPowers;
		__Settings.bPowerSet = false;

		// bPowerSet becomes true only if a released power's ID is set in baPowers; bits for
		// unreleased powers alone leave the power filter off.
		var powerList = ConstPowerListData.GetReleasedList();
		foreach (var power in powerList)
		{
			if (__Settings.baPowers[power.id])
			{
				__Settings.bPowerSet = true;
				break;
			}
		}

		__Settings.nPassiveID = nPassiveID;
		__Settings.nLevelRange = nLevelRange;
		__Settings.nSex = nSex;
		__Settings.nCompat = nCompat;
	}

	public void SetSettings(ClientSettingData.E_SORT_KIND eSort) {
		// While a script runs nothing is loaded, and the sort button text is not refreshed either.
		if (ScriptController.Instance.IsRunScript()) {
			return;
		}
		var sortSetting = ClientSettingData.Instance.GetSortSetting(eSort);
		if(sortSetting != null) {
			// nSortType -1 marks a stored setting that was never filled. Defaults are written into
			// that stored object itself before use, with job mask 31 instead of 15 only when
			// common jobs are open and a common job filter exists.
			if (sortSetting.nSortType == -1) {
				sortSetting.nSortType = 2;
				sortSetting.nNarrowType = (!NetConf.IsCommonJobOpen || !HaveCommonJobFilter)
					? 15
					: 31;
				sortSetting.isReverseSort = false;
			}
			SetSettingsInside(
				sortSetting.nSortType,
				sortSetting.nNarrowType,
				sortSetting.isReverseSort
			);
		}

		// Filter settings load independently; if none is stored, the current filter values stay as
		// they are.
		var filterSetting = ClientSettingData.Instance.GetFilterSetting(eSort);
		if(filterSetting != null) {
			SetFilterInside(
				filterSetting.nRarities,
				filterSetting.baPowers,
				filterSetting.nPassiveID,
				filterSetting.nLevelRange,
				filterSetting.nSex,
				filterSetting.nCompat
			);
		}

		// ソート表示文字を更新する.
		SetSortButtonText();
	}

	protected override void SortSettingSave(int nSortType, int nNarrowType, bool isReverseSort) {
		var sortSetting = new ClientSettingData.SortSetting();
		sortSetting.nSortType = nSortType;
		sortSetting.nNarrowType = nNarrowType;
		sortSetting.isReverseSort = isReverseSort;

		// Only ChangePlayer mode stores the sort, but Save runs in every mode.
		switch (playerSelectMain.mode)
		{
			case PlayerSelectMain.Mode.ChangePlayer:
				if(GameWorkData.Instance.isExpeditionFormation == true) {
					ClientSettingData.Instance.SetSortSetting(ClientSettingData.E_SORT_KIND.eExpeditionChangePlayer, sortSetting);
				}
				else {
					ClientSettingData.Instance.SetSortSetting(ClientSettingData.E_SORT_KIND.eFormationPlayerChange, sortSetting);
				}
				break;
		}
		ClientSettingData.Instance.Save();
	}

	protected override void FilterSettingSave(
		int nRarities,
		BitArray baPowers,
		int nPassiveID,
		int nLevelRange,
		int nSex,
		int nCompat
		) {
		var filterSetting = new ClientSettingData.FilterSetting();
		filterSetting.nRarities = nRarities;
		filterSetting.baPowers = baPowers;
		filterSetting.nPassiveID = nPassiveID;
		filterSetting.nLevelRange = nLevelRange;
		filterSetting.nSex = nSex;
		filterSetting.nCompat = nCompat;

		// Filters follow the same rule as sorts: only ChangePlayer mode stores them, under the
		// expedition or formation key.
		switch (playerSelectMain.mode)
		{
			case PlayerSelectMain.Mode.ChangePlayer:
				if(GameWorkData.Instance.isExpeditionFormation == true) {
					ClientSettingData.Instance.SetFilterSetting(ClientSettingData.E_SORT_KIND.eExpeditionChangePlayer, filterSetting);
				}
				else {
					ClientSettingData.Instance.SetFilterSetting(ClientSettingData.E_SORT_KIND.eFormationPlayerChange, filterSetting);
				}
				break;
		}
		ClientSettingData.Instance.Save();

		// After a filter change the parameter view is re-activated while bFirstSwitch is set, as
		// OnSetSortType does.
		if(playerSelectMain.bFirstSwitch == true) {
			playerSelectMain.objParamsMode.Activate();
		}
	}

	public void InitSortInfo(Dictionary<PlayerSelectMain.SortType, string> sortInfo)
	{
		foreach (var info in sortInfo)
		{
			// Keys are PlayerSelectMain.SortType values stored as ints, matching how
			// GetItemSortResult casts nSortType back.
			sortTypeInfo.Add(new SortTypeInfo((int)info.Key, info.Value));
		}
		// Resetting afterwards puts the sort type back to its default.
		ResetSettings();
	}

	public void Activate()
	{
		if(GameWorkData.Instance.isExpeditionFormation == true)
		{
			SetSettings(ClientSettingData.E_SORT_KIND.eExpeditionChangePlayer);
		}
		else
		{
			SetSettings(ClientSettingData.E_SORT_KIND.eFormationPlayerChange);
		}

		// Settings are reloaded first, so the rebuilt list and page switches use the saved
		// choices.
		UpdateList();
		RefreshPageSwitches();
	}

	// フィルタリング処理
	protected override bool isAdd(PlayerData item)
	{
		if (item != null)
		{
			var settings = GetSettings();

			// 選択されたジョブカテゴリのフィルタリング
			if (((1 << item.job.nType - 1) & settings.nNarrowType) == 0)
			{
				return false;
			}

			// 選択されたレアリティのフィルタリング
			if (settings.nRarities > 0 && (((1 << item.nRare - 1) & settings.nRarities) == 0)) {
				return false;
			}

			// 指定された組織名でフィルタリング
			if (settings.bPowerSet)
			{
				// baPowers is indexed by the player's power ID.
				if (!settings.baPowers[item.nPower]) {
					return false;
				}
			}

			// 指定されたパッシブIDでフィルタリング
			if (settings.nPassiveID > 0)
			{
				var isHaveFindPassive = false;
				// Looks through passive slots 0 to 4, skipping empty ones (ID 0 or less); the
				// player stays only if one slot matches nPassiveID.
				for (var i = 0; i < 5; i++) {
					if (item.passive[i].id <= 0) {
						continue;
					}
					if (item.passive[i].id == settings.nPassiveID) {
						isHaveFindPassive = true;
						break;
					}
				}

				if (!isHaveFindPassive) {
					return false;
				}
			}

			// 指定されたレベルレンジでフィルタリング
			if (settings.nLevelRange > 0)
			{
				// Levels fall into bands of ten. Level 25 gives (25-1)/10 = 2 and is tested
				// against bit 1 << 2 = 4 of nLevelRange; levels 1 to 10 form band 0.
				var levelRange = (item.nLevel - 1) / 10;

				levelRange = 1 << levelRange;
				if ((levelRange & settings.nLevelRange) == 0) {
					return false;
				}
			}

			// 指定された性別でフィルタリング
			if (settings.nSex > 0)
			{
				// nSex 1 hides female players and 2 hides male players; any other positive value
				// hides none.
				if (settings.nSex == 1 && item.isFemale) {
					return false;
				}
				else if (settings.nSex == 2 && item.isMale) {
					return false;
				}
			}

		}

		return true;
	}

	protected override bool isEnabled(PlayerData player, out string text)
	{
		// The enable state and its reason text both come from PlayerSelectMain.
		return playerSelectMain.CheckIsEnabled(player, out text);
	}

	protected override bool isItemAdd(PlayerData player)
	{
		return playerSelectMain.CheckIsItemAdd(player);
	}

	protected override int GetItemNum()
	{
		return GameData.Instance.playerData.Length;
	}

	protected override PlayerData GetItemData(int nID)
	{
		return GameData.Instance.playerData[nID];
	}

	// リストに追加
	protected override void OnAddItem()
	{
		// 「プレイヤー情報一覧を表示するモード」なら追加。
		if (playerSelectMain.CheckHasParamPlayer())
		{
			// A data-less row with ID -1 comes first when PlayerSelectMain has a parameter player.
			// OnAddItem_Add shows it as the deselect row, and OnPlayerStatusSwipe allows for its
			// slot.
			AddItem(-1, null);
		}

		// フィルタが有効/表示するモードなら追加
		if (IsFilterOn() == true) {
			// The filter-clear row is added only while a filter is on, before the regular players.
			AddFilterClearItem();
		}

		// 共通設定の追加
		base.OnAddItem();
	}

	// 詳細
	protected override void OnDetail(PlayerData player)
	{
		// The current sorted list is passed along with the chosen player.
		playerSelectMain.OnDetail(player, sortedItemList);
	}

	// リストのソートの処理
	protected override int GetItemSortResult(PlayerData player, PlayerData playerComp)
	{
		var ret = 0;

		// Battle data is built for both players on every comparison and is used by the HP, Attack
		// and Speed keys.
		var battlePlayer = new BattlePlayerData(player, new PlayerPosID());
		var battlePlayerComp = new BattlePlayerData(playerComp, new PlayerPosID());

		switch ((PlayerSelectMain.SortType)GetSettings().nSortType) {
		case PlayerSelectMain.SortType.Favorite:
			// Protected players compare greater than unprotected ones.
			if (player.isProtect && !playerComp.isProtect) {
				ret = 1;
			}
			else if (!player.isProtect && playerComp.isProtect) {
				ret = -1;
			}
			break;
		case PlayerSelectMain.SortType.GetTime:
			// A later date compares greater; equal dates leave ret at 0 for the ID tie-break.
			if (player.date > playerComp.date) {
				ret = 1;
			}
			else if (player.date < playerComp.date) {
				ret = -1;
			}
			break;
		case PlayerSelectMain.SortType.Level:
			// Numeric keys return the raw difference, whose sign gives the order.
			ret = (int)(player.nLevel - playerComp.nLevel);
			break;
		case PlayerSelectMain.SortType.Cost:
			ret = (int)(player.nCost - playerComp.nCost);
			break;
		case PlayerSelectMain.SortType.Rarity:
			ret = (int)(player.nRare - playerComp.nRare);
			break;
		case PlayerSelectMain.SortType.Job:
			ret = (int)(player.nJob - playerComp.nJob);
			break;
		case PlayerSelectMain.SortType.HP:
			if (battlePlayer == null || battlePlayerComp == null) {
				ret = (int)(battlePlayer.nMaxHP - playerComp.nMaxHP);
			}
			else {
				ret = (int)(battlePlayer.GetMaxHP() - battlePlayerComp.GetMaxHP());
			}
			break;
		case PlayerSelectMain.SortType.Attack:
			if (battlePlayer == null || battlePlayerComp == null) {
				ret = (int)(player.nAttack - playerComp.nAttack);
			}
			else {
				ret = (int)(battlePlayer.GetAttack() - battlePlayerComp.GetAttack());
			}
			break;
		case PlayerSelectMain.SortType.Speed:
			if (battlePlayer == null || battlePlayerComp == null) {
				ret = (int)(player.nSpeed - playerComp.nSpeed);
			}
			else {
				ret = (int)(battlePlayer.GetBattleSpeed() - battlePlayerComp.GetBattleSpeed());
			}
			break;
		case PlayerSelectMain.SortType.Power:
			// Powers are ordered by nSortID when both have powerList entries, and otherwise by raw
			// power ID.
			if (ConstData.Instance.powerList[player.nPower] != null && ConstData.Instance.powerList[playerComp.nPower] != null)
				ret = ConstData.Instance.powerList[player.nPower].nSortID - ConstData.Instance.powerList[playerComp.nPower].nSortID;
			else
				ret = (int)player.nPower - (int)playerComp.nPower;
			break;
		case PlayerSelectMain.SortType.Enlighten:
			ret = (int)(player.nEnlighten - playerComp.nEnlighten);
			break;
		case PlayerSelectMain.SortType.Passive1:
			// Passive keys compare the ID in one slot: slots 0 to 2 for Passive1 to Passive3, and
			// slot 3 for PassiveEnlighten.
			ret = (int)(player.passive[0].id - playerComp.passive[0].id);
			break;
		case PlayerSelectMain.SortType.Passive2:
			ret = (int)(player.passive[1].id - playerComp.passive[1].id);
			break;
		case PlayerSelectMain.SortType.Passive3:
			ret = (int)(player.passive[2].id - playerComp.passive[2].id);
			break;
		case PlayerSelectMain.SortType.PassiveEnlighten:
			ret = (int)(player.passive[3].id - playerComp.passive[3].id);
			break;
		}

		// 同ランクならユニークIDで比較
		if (ret == 0)
		{
			// Ties on the chosen key fall back to the difference of player IDs.
			ret = (int)(player.id - playerComp.id);
		}

		return ret;
	}

	////////////////////////////////////////

	public void SetOnlySelectID(int nPlayerID)
	{
		// The last matching list index is stored, not the player ID; with no match, nOnlySelectID
		// keeps its old value.
		for (var i = 0; i < GetItemNum(); i++) {
			var playerData = GetItemData(i);
			if (playerData == null) {
				continue;
			}
			if (playerData.id != nPlayerID) {
				continue;
			}
			nOnlySelectID = i;
		}
	}

	////////////////////////////////////////
	// callback

	public void OnPlayerProtectSet()
	{
		// After a protect change, both the rows and their enable states are refreshed.
		UpdateListItem();
		UpdateEnableStatus();
	}

	////////////////////////////////////////
	// テンプレートメソッド

	protected void UpdateListItemFinish()
	{

	}

	protected override void OnAddItem_Add(GameObject objItem, PlayerFrameSN_ListItem script)
	{
		if ((objItem != null) && (script != null)) {
			// The sort type is copied to the row only when nSortType is a defined
			// PlayerSelectSMain.SortType value.
			if (Enum.IsDefined(typeof(PlayerSelectSMain.SortType), __Settings.nSortType)) {
				script.sortType = (PlayerSelectSMain.SortType)__Settings.nSortType;
			}
		}

		// チェックを初期化しておく.
		script.bHasDeselectText = false;
		// Both flags are cleared first, so only the branch below that finds a text component sets
		// one.
		script.bHasFilterText = false;

		// 「はずす」、「解除」ボタン表示用のアイテムの場合は所定のテキストを表示させる.
		if (script.playerData == null) {
			// 「解除」表示用のアイテムを表示.
			if (objItem.name=="FilterClear") {

				// フィルター解除文字を表示.
				var objFilterText = script.gameObject.FindFromNameInChild("FilterText", int.MaxValue);
				// Rows without player data are the extra rows. The FilterText child is searched at
				// any depth, and bHasFilterText is set only if it holds a KTUIDrawFont.
				if (objFilterText != null) {
					objFilterText.SetActive(true);
					var text = objFilterText.GetComponentInChildren<KTUIDrawFont>(true);
					if (text) {
						script.bHasFilterText = true;
					}
				}
			}
			// 「はずす」表示用のアイテムを表示
			else {
				// 「はずす」文字を表示.
				var objDeCommonText = script.gameObject.FindFromNameInChild("DeselectText", int.MaxValue);
				// Any data-less row not named FilterClear is the deselect row and gets the label
				// read in the constructor.
				if (objDeCommonText != null) {
					objDeCommonText.SetActive(true);
					var text = objDeCommonText.GetComponentInChildren<KTUIDrawFont>(true);
					if (text) {
						text.Text = szDeselectText;

						script.bHasDeselectText = true;
					}
				}
			}
		}
	}

	public void OnPlayerStatusSwipe(bool isRight, PlayerStatusList playerStatus) {

		if (playerStatus == null) {
			return;
		}

		if (!IsUsePager) {
			return;
		}

		// The page window runs from nPageStartIndex up to but not including nPageEndIndex. With
		// the extra ID -1 row present, both ends move down by one, the start no lower than 0; for
		// example, 200 and 400 become 199 and 399, so activeIndex 399 turns the page.
		var maxIndex = nPageEndIndex;
		var minIndex = nPageStartIndex;

		if (playerSelectMain.CheckHasParamPlayer()) {
			maxIndex -= 1;
			if (minIndex > 0) {
				minIndex -= 1;
			}
		}

		if (playerStatus.activeIndex >= maxIndex || playerStatus.activeIndex < minIndex) {
			// A right swipe goes back a page and a left swipe goes forward.
			if (isRight) {
				PrevPage();
			}
			else {
				NextPage();
			}
		}
	}

	// スマホ用ページャボタンを利用するかどうか.
	protected override bool IsUsePagerWithSelect() {
		// Both the object and its PageSelect component must be present.
		return (this.objPageSelect != null) && (this.scriptPage != null);
	}

	// スマホ用ページャの更新.
	protected override void RefreshPageSelect() {

		// 100件ページの場合は用意しているページから割り当てていく.
		objPagerGroup.SetActive(false);
		// The standard pager group is hidden while the page-select object is shown.
		objPageSelect.SetActive(true);

		// 必要情報の算出.
		scriptPage.nMaxPage = nPages;
		// PageSelect counts from 1 and nCurrentPage from 0, clamped to nPages: nCurrentPage 2
		// gives page 3, or 2 if nPages is 2.
		scriptPage.nPage = nCurrentPage + 1;
		if (scriptPage.nPage > nPages) scriptPage.nPage = nPages;
		scriptPage.ChangePage();
	}

	// スマホ用ページャの解除.
	protected override void RemovePageSelect() {

		// 100件切り替え用UIオブジェクトを切っていく.
		if (objPageSelect) objPageSelect.SetActive(false);

	}

}
