/*
 * Drives the reinforcement-selection dialog, listing candidate players from one of three tabs
 * (friends, others, NPCs) held in GameWorkData. The mode, chosen by InitModeSetting or a tab
 * button, picks the candidate array, the saved sort and filter settings, and the key under which
 * changes are saved back to ClientSettingData. Sort, narrow and filter values live in one static
 * settings object shared by every instance. isAdd reads it to filter entries and GetItemSortResult
 * reads it to order them. Unless isNeedFriend is set, a null placeholder row lets the player
 * proceed without a reinforcement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendSelectMain : SelectDlgBase<FriendSelectItem, FriendData>
{
	public enum Mode
	{
		None,
		SelectFriend,
		SelectOther,
		SelectNPC
	}

	public enum SortType
	{
		None,
		Id,
		Level,
		Cost,
		Rarity,
		Job,
		HP,
		Attack,
		Speed,
		Power
	}

	public UnityEngine.GameObject objSort;

	public bool isNeedFriend;

	/// <summary>
	/// Filled by ChangeTab in the order Tab_Friend, Tab_Other, Tab_NPC.
	/// </summary>
	public UnityEngine.GameObject[] aObjTabs = new UnityEngine.GameObject[3];

	/// <summary>
	/// Static, so it outlives any one dialog instance; InitModeSetting resets it before saved
	/// values are loaded.
	/// </summary>
	private static SelectDlgBase<FriendSelectItem, FriendData>.SelectDlgSettings __Settings;

	public FriendSelectMain()
	{
		this.mode = FriendSelectMain.Mode.None;
		this.methodSelected = "OnSelectItem";
		this.methodCanceled = "OnCancelSelectItem";
		base.IsPlayerSortFilter = true;
	}

	public FriendSelectMain.Mode mode
	{
		get;
		private set;
	}

	public override SelectDlgBase<FriendSelectItem, FriendData>.SelectDlgSettings GetSettings()
	{
		if (FriendSelectMain.__Settings == null)
		{
			FriendSelectMain.ResetSettings();
		}
		return FriendSelectMain.__Settings;
	}

	/// <summary>
	/// Defaults are sort by Job (value 5), a narrow mask of 15 so job types 1 to 4 pass isAdd, and
	/// no reverse. Existing fields are overwritten in place, so holders of the object see the
	/// reset.
	/// </summary>
	public static void ResetSettings()
	{
		if (FriendSelectMain.__Settings == null)
		{
			FriendSelectMain.__Settings = new SelectDlgBase<FriendSelectItem, FriendData>.SelectDlgSettings();
		}
		FriendSelectMain.__Settings.nSortType = 5;
		FriendSelectMain.__Settings.nNarrowType = 15;
		FriendSelectMain.__Settings.isReverseSort = false;
	}

	/// <summary>
	/// Writes straight to __Settings, so GetSettings or ResetSettings must have created it first.
	/// </summary>
	private void SetSettingsInside(int sortType, int narrowType, bool bReverseSort)
	{
		FriendSelectMain.__Settings.nSortType = sortType;
		FriendSelectMain.__Settings.nNarrowType = narrowType;
		FriendSelectMain.__Settings.isReverseSort = bReverseSort;
	}

	private void SetFilterInside(int nRarities, BitArray baPowers, int nPassiveID, int nLevelRange, int nSex)
	{
		FriendSelectMain.__Settings.nRarities = nRarities;
		FriendSelectMain.__Settings.baPowers = baPowers;
		// bPowerSet becomes true only if some released power's bit is set. With none set, isAdd
		// skips the power filter rather than excluding every entry.
		FriendSelectMain.__Settings.bPowerSet = false;
		ConstPowerListData[] releasedList = ConstPowerListData.GetReleasedList();
		foreach (ConstPowerListData current in releasedList)
		{
			if (FriendSelectMain.__Settings.baPowers[current.id])
			{
				FriendSelectMain.__Settings.bPowerSet = true;
				break;
			}
		}
		FriendSelectMain.__Settings.nPassiveID = nPassiveID;
		FriendSelectMain.__Settings.nLevelRange = nLevelRange;
		FriendSelectMain.__Settings.nSex = nSex;
	}

	public void SetSettings(ClientSettingData.E_SORT_KIND eSort)
	{
		ClientSettingData.SortSetting sortSetting = ClientSettingData.Instance.GetSortSetting(eSort);
		if (sortSetting != null)
		{
			// -1 marks a sort setting that was never chosen; the defaults are written into the
			// returned object itself before use.
			if (sortSetting.nSortType == -1)
			{
				sortSetting.nSortType = 5;
				sortSetting.nNarrowType = 15;
				sortSetting.isReverseSort = false;
			}
			this.SetSettingsInside(sortSetting.nSortType, sortSetting.nNarrowType, sortSetting.isReverseSort);
		}
		ClientSettingData.FilterSetting filterSetting = ClientSettingData.Instance.GetFilterSetting(eSort);
		if (filterSetting != null)
		{
			this.SetFilterInside(filterSetting.nRarities, filterSetting.baPowers, filterSetting.nPassiveID, filterSetting.nLevelRange, filterSetting.nSex);
		}
		this.SetSortButtonText();
	}

	/// <summary>
	/// Maps the current mode to its ClientSettingData key. Mode.None yields eINVALID, and saves
	/// then go to that key.
	/// </summary>
	private ClientSettingData.E_SORT_KIND eSortKind
	{
		get
		{
			switch (this.mode)
			{
			case FriendSelectMain.Mode.SelectFriend:
				return ClientSettingData.E_SORT_KIND.eSelectFriendReinforcement;
			case FriendSelectMain.Mode.SelectOther:
				return ClientSettingData.E_SORT_KIND.eSelectOthersReinforcement;
			case FriendSelectMain.Mode.SelectNPC:
				return ClientSettingData.E_SORT_KIND.eSelectNPCReinforcement;
			}
			return ClientSettingData.E_SORT_KIND.eINVALID;
		}
	}

	/// <summary>
	/// Persists at once under the current tab's key, so each tab keeps its own sort.
	/// </summary>
	protected override void SortSettingSave(int nSortType, int nNarrowType, bool isReverseSort)
	{
		ClientSettingData.SortSetting sortSetting = new ClientSettingData.SortSetting();
		sortSetting.nSortType = nSortType;
		sortSetting.nNarrowType = nNarrowType;
		sortSetting.isReverseSort = isReverseSort;
		ClientSettingData.Instance.SetSortSetting(this.eSortKind, sortSetting);
		ClientSettingData.Instance.Save();
	}

	protected override void FilterSettingSave(int nRarities, BitArray baPowers, int nPassiveID, int nLevelRange, int nSex, int nCompat)
	{
		ClientSettingData.FilterSetting filterSetting = new ClientSettingData.FilterSetting();
		filterSetting.nRarities = nRarities;
		filterSetting.baPowers = baPowers;
		filterSetting.nPassiveID = nPassiveID;
		filterSetting.nLevelRange = nLevelRange;
		filterSetting.nSex = nSex;
		filterSetting.nCompat = nCompat;
		ClientSettingData.Instance.SetFilterSetting(this.eSortKind, filterSetting);
		ClientSettingData.Instance.Save();
	}

	protected override void OnStart()
	{
		// Set before base.OnStart runs; the list is then built for whichever mode InitModeSetting
		// or a tab chose.
		base.bNullItemTop = false;
		base.OnStart();
		this.UpdateList();
	}

	protected void ChangeTab(string name)
	{
		string[] tabNames = new string[]
		{
			"Tab_Friend",
			"Tab_Other",
			"Tab_NPC"
		};
		ClientSettingData.E_SORT_KIND[] sortKinds = new ClientSettingData.E_SORT_KIND[]
		{
			ClientSettingData.E_SORT_KIND.eSelectFriendReinforcement,
			ClientSettingData.E_SORT_KIND.eSelectOthersReinforcement,
			ClientSettingData.E_SORT_KIND.eSelectNPCReinforcement
		};
		// An unknown name skips loading settings, and the loop below then marks every tab
		// unselected.
		int nTab = Array.IndexOf<string>(tabNames, name);
		if (nTab >= 0)
		{
			GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, "Sort", ref this.objSort, int.MaxValue);
			this.objSort.SetActive(true);
			this.SetSettings(sortKinds[nTab]);
		}
		for (int i = 0; i < tabNames.Length; i++)
		{
			GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, tabNames[i], ref this.aObjTabs[i], int.MaxValue);
			// The active tab is switched on but disabled so it can't be pressed again, and its
			// label is darkened.
			if (tabNames[i] == name)
			{
				this.aObjTabs[i].GetComponent<KTUIButton>().on = true;
				this.aObjTabs[i].GetComponent<KTUIButton>().enable = false;
				GameObjectExtension.SetObjectColor(this.aObjTabs[i].GetComponent<KTUIButton>().textObject, GameColor.Dark);
			}
			else
			{
				this.aObjTabs[i].GetComponent<KTUIButton>().on = false;
				this.aObjTabs[i].GetComponent<KTUIButton>().enable = true;
				GameObjectExtension.SetObjectColor(this.aObjTabs[i].GetComponent<KTUIButton>().textObject, GameColor.FixText);
			}
		}
	}

	public void SetMode_SelectFriend()
	{
		// Mode is set first because GetItemNum, GetItemData and isAdd read it while UpdateList
		// rebuilds the rows.
		this.mode = FriendSelectMain.Mode.SelectFriend;
		this.ChangeTab("Tab_Friend");
		this.UpdateList();
	}

	public void SetMode_SelectOther()
	{
		this.mode = FriendSelectMain.Mode.SelectOther;
		this.ChangeTab("Tab_Other");
		this.UpdateList();
	}

	public void SetMode_SelectNPC()
	{
		this.mode = FriendSelectMain.Mode.SelectNPC;
		this.ChangeTab("Tab_NPC");
		this.UpdateList();
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		base.Hook_HelpMessage();
	}

	/// <summary>
	/// Mode.None yields an empty list.
	/// </summary>
	protected override int GetItemNum()
	{
		switch (this.mode)
		{
		case FriendSelectMain.Mode.SelectFriend:
			return GameWorkData.Instance.friendDataCandidate.Length;
		case FriendSelectMain.Mode.SelectOther:
			return GameWorkData.Instance.otherDataCandidate.Length;
		case FriendSelectMain.Mode.SelectNPC:
			return GameWorkData.Instance.npcDataCandidate.Length;
		}
		return 0;
	}

	protected override FriendData GetItemData(int nID)
	{
		switch (this.mode)
		{
		case FriendSelectMain.Mode.SelectFriend:
			return GameWorkData.Instance.friendDataCandidate[nID];
		case FriendSelectMain.Mode.SelectOther:
			return GameWorkData.Instance.otherDataCandidate[nID];
		case FriendSelectMain.Mode.SelectNPC:
			return GameWorkData.Instance.npcDataCandidate[nID];
		}
		return null;
	}

	/// <summary>
	/// The three mode branches apply the same checks. Null entries (the no-reinforcement row) and
	/// hidden entries always pass. Otherwise the leader must match every active filter: the job bit
	/// in nNarrowType, rarity, power, passive, level band and sex.
	/// </summary>
	protected override bool isAdd(FriendData friendData)
	{
		FriendSelectMain.Mode mode = this.mode;
		if (mode == FriendSelectMain.Mode.SelectFriend)
		{
			if (friendData == null)
			{
				return true;
			}
			if (!friendData.bIsHide)
			{
				SelectDlgBase<FriendSelectItem, FriendData>.SelectDlgSettings settings = this.GetSettings();
				// Subtraction binds tighter than the shift, so job nType 3 gives 1 << 2 = 4. This
				// check has no zero guard, so a narrow mask of 0 rejects every visible entry.
				int nBit = 1 << friendData.leader.job.nType - 1;
				if ((nBit & settings.nNarrowType) == 0)
				{
					return false;
				}
				// nRarities 0 turns the rarity filter off; rarity 3 needs the bit with value 4.
				if (settings.nRarities > 0)
				{
					nBit = 1 << friendData.leader.nRare - 1;
					if ((nBit & settings.nRarities) == 0)
					{
						return false;
					}
				}
				if (settings.bPowerSet && !settings.baPowers[friendData.leader.nPower])
				{
					return false;
				}
				if (settings.nPassiveID > 0)
				{
					bool bHasPassive = false;
					// Checks the leader's first five passive slots; a match in any one of them
					// passes.
					for (int i = 0; i < 5; i++)
					{
						if (friendData.leader.passive[i].id > 0 && friendData.leader.passive[i].id == settings.nPassiveID)
						{
							bHasPassive = true;
							break;
						}
					}
					if (!bHasPassive)
					{
						return false;
					}
				}
				if (settings.nLevelRange > 0)
				{
					// Levels fall into bands of ten. Levels 1 to 10 map to bit 0, and level 25
					// gives 24/10 = 2, the bit with value 4.
					int n = (friendData.leader.nLevel - 1) / 10;
					n = 1 << n;
					if ((n & settings.nLevelRange) == 0)
					{
						return false;
					}
				}
				// nSex 1 drops female leaders and 2 drops male leaders; other positive values drop
				// none.
				if (settings.nSex > 0 && ((settings.nSex == 1 && friendData.leader.isFemale) || (settings.nSex == 2 && friendData.leader.isMale)))
				{
					return false;
				}
			}
			return true;
		}
		if (mode == FriendSelectMain.Mode.SelectOther)
		{
			if (friendData == null)
			{
				return true;
			}
			if (!friendData.bIsHide)
			{
				SelectDlgBase<FriendSelectItem, FriendData>.SelectDlgSettings settings = this.GetSettings();
				int nBit = 1 << friendData.leader.job.nType - 1;
				if ((nBit & settings.nNarrowType) == 0)
				{
					return false;
				}
				if (settings.nRarities > 0)
				{
					nBit = 1 << friendData.leader.nRare - 1;
					if ((nBit & settings.nRarities) == 0)
					{
						return false;
					}
				}
				if (settings.bPowerSet && !settings.baPowers[friendData.leader.nPower])
				{
					return false;
				}
				if (settings.nPassiveID > 0)
				{
					bool bHasPassive = false;
					for (int i = 0; i < 5; i++)
					{
						if (friendData.leader.passive[i].id > 0 && friendData.leader.passive[i].id == settings.nPassiveID)
						{
							bHasPassive = true;
							break;
						}
					}
					if (!bHasPassive)
					{
						return false;
					}
				}
				if (settings.nLevelRange > 0)
				{
					int n = (friendData.leader.nLevel - 1) / 10;
					n = 1 << n;
					if ((n & settings.nLevelRange) == 0)
					{
						return false;
					}
				}
				if (settings.nSex > 0 && ((settings.nSex == 1 && friendData.leader.isFemale) || (settings.nSex == 2 && friendData.leader.isMale)))
				{
					return false;
				}
			}
			return true;
		}
		if (mode == FriendSelectMain.Mode.SelectNPC)
		{
			if (friendData == null)
			{
				return true;
			}
			if (!friendData.bIsHide)
			{
				SelectDlgBase<FriendSelectItem, FriendData>.SelectDlgSettings settings = this.GetSettings();
				int nBit = 1 << friendData.leader.job.nType - 1;
				if ((nBit & settings.nNarrowType) == 0)
				{
					return false;
				}
				if (settings.nRarities > 0)
				{
					nBit = 1 << friendData.leader.nRare - 1;
					if ((nBit & settings.nRarities) == 0)
					{
						return false;
					}
				}
				if (settings.bPowerSet && !settings.baPowers[friendData.leader.nPower])
				{
					return false;
				}
				if (settings.nPassiveID > 0)
				{
					bool bHasPassive = false;
					for (int i = 0; i < 5; i++)
					{
						if (friendData.leader.passive[i].id > 0 && friendData.leader.passive[i].id == settings.nPassiveID)
						{
							bHasPassive = true;
							break;
						}
					}
					if (!bHasPassive)
					{
						return false;
					}
				}
				if (settings.nLevelRange > 0)
				{
					int n = (friendData.leader.nLevel - 1) / 10;
					n = 1 << n;
					if ((n & settings.nLevelRange) == 0)
					{
						return false;
					}
				}
				if (settings.nSex > 0 && ((settings.nSex == 1 && friendData.leader.isFemale) || (settings.nSex == 2 && friendData.leader.isMale)))
				{
					return false;
				}
			}
			return true;
		}
		return true;
	}

	/// <summary>
	/// Every mode enables every entry, with no reason text.
	/// </summary>
	protected override bool isEnabled(FriendData friendData, out string text)
	{
		text = null;
		FriendSelectMain.Mode mode = this.mode;
		if (mode == FriendSelectMain.Mode.SelectFriend)
		{
			return true;
		}
		if (mode == FriendSelectMain.Mode.SelectOther)
		{
			return true;
		}
		if (mode == FriendSelectMain.Mode.SelectNPC)
		{
			return true;
		}
		return true;
	}

	protected override void OnAddItem()
	{
		FriendSelectMain.Mode mode = this.mode;
		// The placeholder uses index -1 and null data; isAdd accepts null, so the row survives
		// filtering.
		if ((mode == FriendSelectMain.Mode.SelectFriend || mode == FriendSelectMain.Mode.SelectOther || mode == FriendSelectMain.Mode.SelectNPC) && !this.isNeedFriend)
		{
			base.AddItem(-1, null, "援軍なしで出撃".Localize());
		}
		base.OnAddItem();
	}

	protected override int GetItemSortScore(FriendData friendData)
	{
		int nScore = 0;
		FriendSelectMain.Mode mode = this.mode;
		if (mode == FriendSelectMain.Mode.SelectFriend || mode == FriendSelectMain.Mode.SelectOther || mode == FriendSelectMain.Mode.SelectNPC)
		{
			// Packs job, rarity, level and id into one number, with a lower job type ranking
			// higher. For example, job 2, rarity 3, level 50 and id 120 give 80,000,000 +
			// 3,000,000 + 500,000 + 9,880 = 83,509,880.
			nScore += 100000000 - friendData.leader.job.nType * 10000000;
			nScore += friendData.leader.nRare * 1000000;
			nScore += friendData.leader.nLevel * 10000;
			nScore += 10000 - friendData.leader.id;
		}
		return nScore;
	}

	protected override int GetItemSortResult(FriendData friendData, FriendData friendDataComp)
	{
		int nResult = 0;
		BattlePlayerData battlePlayerData = null;
		BattlePlayerData battlePlayerData2 = null;
		// Id, None and unknown sort types leave nResult at 0, so only the fallback keys decide the
		// order.
		switch ((FriendSelectMain.SortType)this.GetSettings().nSortType)
		{
		case FriendSelectMain.SortType.Level:
			nResult = friendData.leader.nLevel - friendDataComp.leader.nLevel;
			break;
		case FriendSelectMain.SortType.Cost:
			nResult = friendData.leader.nCost - friendDataComp.leader.nCost;
			break;
		case FriendSelectMain.SortType.Rarity:
			nResult = friendData.leader.nRare - friendDataComp.leader.nRare;
			break;
		case FriendSelectMain.SortType.Job:
			nResult = friendData.leader.nJob - friendDataComp.leader.nJob;
			break;
		case FriendSelectMain.SortType.HP:
			// HP, Attack and Speed build temporary battle data for both leaders on every
			// comparison so that derived stats are compared.
			battlePlayerData = new BattlePlayerData(friendData.leader, default(PlayerPosID), true, false, BattleActorData.ActorType.Normal);
			battlePlayerData2 = new BattlePlayerData(friendDataComp.leader, default(PlayerPosID), true, false, BattleActorData.ActorType.Normal);
			nResult = battlePlayerData.nMaxHP - battlePlayerData2.nMaxHP;
			break;
		case FriendSelectMain.SortType.Attack:
			battlePlayerData = new BattlePlayerData(friendData.leader, default(PlayerPosID), true, false, BattleActorData.ActorType.Normal);
			battlePlayerData2 = new BattlePlayerData(friendDataComp.leader, default(PlayerPosID), true, false, BattleActorData.ActorType.Normal);
			nResult = battlePlayerData.GetAttack(false) - battlePlayerData2.GetAttack(false);
			break;
		case FriendSelectMain.SortType.Speed:
			battlePlayerData = new BattlePlayerData(friendData.leader, default(PlayerPosID), true, false, BattleActorData.ActorType.Normal);
			battlePlayerData2 = new BattlePlayerData(friendDataComp.leader, default(PlayerPosID), true, false, BattleActorData.ActorType.Normal);
			nResult = battlePlayerData.GetBattleSpeed(null) - battlePlayerData2.GetBattleSpeed(null);
			break;
		case FriendSelectMain.SortType.Power:
			// Power order follows the constant table's nSortID when both powers have entries, and
			// the raw power index otherwise.
			if (ConstData.Instance.powerList[friendData.leader.nPower] != null && ConstData.Instance.powerList[friendDataComp.leader.nPower] != null)
			{
				nResult = ConstData.Instance.powerList[friendData.leader.nPower].nSortID - ConstData.Instance.powerList[friendDataComp.leader.nPower].nSortID;
			}
			else
			{
				nResult = friendData.leader.nPower - friendDataComp.leader.nPower;
			}
			break;
		}
		// Ties fall back to the packed score, then to uniqueID with the operands reversed.
		if (nResult == 0)
		{
			nResult = this.GetItemSortScore(friendData) - this.GetItemSortScore(friendDataComp);
		}
		if (nResult == 0)
		{
			nResult = (int)friendDataComp.leader.uniqueID - (int)friendData.leader.uniqueID;
		}
		return nResult;
	}

	protected override void OnDetail(FriendData friendData)
	{
		// Hidden entries open nothing. The status list receives every visible leader in the
		// current sorted order, with the tapped leader passed separately.
		if (!friendData.bIsHide)
		{
			List<PlayerData> list = new List<PlayerData>();
			for (int i = 0; i < this.sortedItemList.Length; i++)
			{
				if (this.sortedItemList[i] != null && this.sortedItemList[i].leader != null && !this.sortedItemList[i].bIsHide)
				{
					list.Add(this.sortedItemList[i].leader);
				}
			}
			KTUIRoot.PlayerStatusList(list.ToArray(), friendData.leader, false, true, 3, null, -1, false, false);
		}
	}

	public override string GetHelpMessage()
	{
		return "一緒に出撃する援軍を選択してください。".Localize();
	}

	public void InitSortSettings()
	{
		// The ids are SortType values (Level, Rarity, Job, HP, Attack, Speed, Power); Cost and Id
		// are not offered.
		this.sortTypeInfo.Add(new SelectDlgBase<FriendSelectItem, FriendData>.SortTypeInfo(2, "Lv".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<FriendSelectItem, FriendData>.SortTypeInfo(4, "レアリティ".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<FriendSelectItem, FriendData>.SortTypeInfo(5, "職業".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<FriendSelectItem, FriendData>.SortTypeInfo(6, "生命力".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<FriendSelectItem, FriendData>.SortTypeInfo(7, "攻撃力".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<FriendSelectItem, FriendData>.SortTypeInfo(8, "敏捷性".Localize()));
		this.sortTypeInfo.Add(new SelectDlgBase<FriendSelectItem, FriendData>.SortTypeInfo(9, "所属".Localize()));
	}

	public void InitModeSetting()
	{
		// Reads element 0 of each candidate array, so each array needs at least one slot. The
		// opening tab is the first of friends, others and NPCs whose first slot is filled, with
		// NPCs as the fallback.
		FriendSelectMain.ResetSettings();
		if (GameWorkData.Instance.npcDataCandidate[0] != null)
		{
			GameObjectExtension.FindFromNameInChild(base.gameObject, "NPCMark", 2147483647).SetActive(true);
		}
		if (GameWorkData.Instance.friendDataCandidate[0] != null)
		{
			GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, "Sort", ref this.objSort, 2147483647);
			this.objSort.SetActive(true);
			this.mode = FriendSelectMain.Mode.SelectFriend;
			this.ChangeTab("Tab_Friend");
		}
		else if (GameWorkData.Instance.otherDataCandidate[0] != null)
		{
			this.mode = FriendSelectMain.Mode.SelectOther;
			this.ChangeTab("Tab_Other");
		}
		else
		{
			this.mode = FriendSelectMain.Mode.SelectNPC;
			this.ChangeTab("Tab_NPC");
		}
	}

	protected override void OnPushButtonOthers(string name)
	{
		if (name == "Tab_Friend")
		{
			this.SetMode_SelectFriend();
		}
		else if (name == "Tab_Other")
		{
			this.SetMode_SelectOther();
		}
		else if (name == "Tab_NPC")
		{
			this.SetMode_SelectNPC();
		}
	}

	protected override void OnAddItem_Add(UnityEngine.GameObject objItem, FriendSelectItem script)
	{
		if (objItem != null && script != null)
		{
			// Passes the current sort type to each new row so its player frame shows the matching
			// stat.
			script.sortType = (FriendSelectMain.SortType)FriendSelectMain.__Settings.nSortType;
		}
	}
}
