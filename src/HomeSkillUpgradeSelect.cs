/*
 * Drives a selection dialog of skill-upgrade events, each tied to one player character. Saved sort
 * and filter choices are loaded into a lazily created settings object on awake. That object is
 * then read by isAdd to filter the list and by GetItemSortResult to order it. isEnabled greys out
 * entries that are already upgraded or whose conditions are unmet. On start, if a skill dungeon
 * was just cleared and all of its dungeons are now done, a face message announces the upgrade and
 * then opens that player's skill detail.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HomeSkillUpgradeSelect : SelectDlgBase<HomeSkillUpgradeSelectItem, ConstSkillUpgradeEvent>
{
	/// <summary>
	/// These method names are handed to the base dialog as the selection and cancel callbacks.
	/// </summary>
	public HomeSkillUpgradeSelect()
	{
		base.methodSelected = "OnSelectSkillUpgrade";
		base.methodCanceled = "OnCancelSkillUpgrade";
	}

	public override SelectDlgBase<HomeSkillUpgradeSelectItem, ConstSkillUpgradeEvent>.SelectDlgSettings GetSettings()
	{
		// Settings are created on first use, so callers never see null even before OnAwake runs.
		if (this.__Settings == null)
		{
			this.ResetSettings();
		}
		return this.__Settings;
	}

	/// <summary>
	/// Restores only sort type and job mask; isReverseSort and the filter fields keep whatever they
	/// held. Mask 15 sets the four low bits, so job types 1 to 4 pass the check in isAdd.
	/// </summary>
	protected void ResetSettings()
	{
		if (this.__Settings == null)
		{
			this.__Settings = new SelectDlgBase<HomeSkillUpgradeSelectItem, ConstSkillUpgradeEvent>.SelectDlgSettings();
		}
		this.__Settings.nSortType = 0;
		this.__Settings.nNarrowType = 15;
	}

	private void SetSettingsInside(int sortType, int narrowType, bool bReverseSort)
	{
		this.__Settings.nSortType = sortType;
		this.__Settings.nNarrowType = narrowType;
		this.__Settings.isReverseSort = bReverseSort;
	}

	/// <summary>
	/// bPowerSet becomes true only when at least one released power's bit is set, so an all-false
	/// array disables power filtering in isAdd rather than hiding every entry.
	/// </summary>
	private void SetFilterInside(int nRarities, BitArray baPowers, int nPassiveID, int nLevelRange, int nSex, int nCompat)
	{
		this.__Settings.nRarities = nRarities;
		this.__Settings.baPowers = baPowers;
		this.__Settings.bPowerSet = false;
		this.__Settings.nLevelRange = nLevelRange;
		this.__Settings.nSex = nSex;
		this.__Settings.nCompat = nCompat;
		foreach (ConstPowerListData constPowerListData in ConstPowerListData.GetReleasedList())
		{
			if (this.__Settings.baPowers[constPowerListData.id])
			{
				this.__Settings.bPowerSet = true;
				break;
			}
		}
		this.__Settings.nPassiveID = nPassiveID;
	}

	/// <summary>
	/// Every save and load in this dialog uses this one sort kind, so it shares persisted settings
	/// with nothing else.
	/// </summary>
	private ClientSettingData.E_SORT_KIND eSortKind
	{
		get
		{
			return ClientSettingData.E_SORT_KIND.eSkillUpgradeDungeon;
		}
	}

	/// <summary>
	/// Each change is written to the client settings and saved at once.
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

	/// <summary>
	/// Does nothing while a script is running, leaving the current settings in place.
	/// </summary>
	public void SetSettings(ClientSettingData.E_SORT_KIND eSort)
	{
		if (ScriptController.Instance.IsRunScript())
		{
			return;
		}
		ClientSettingData.SortSetting sortSetting = ClientSettingData.Instance.GetSortSetting(eSort);
		if (sortSetting != null)
		{
			// A sort type of -1 marks an unset record; it is replaced with the defaults but with
			// reverse sorting on, unlike ResetSettings.
			if (sortSetting.nSortType == -1)
			{
				sortSetting.nSortType = 0;
				sortSetting.nNarrowType = 15;
				sortSetting.isReverseSort = true;
			}
			this.SetSettingsInside(sortSetting.nSortType, sortSetting.nNarrowType, sortSetting.isReverseSort);
		}
		ClientSettingData.FilterSetting filterSetting = ClientSettingData.Instance.GetFilterSetting(eSort);
		if (filterSetting != null)
		{
			this.SetFilterInside(filterSetting.nRarities, filterSetting.baPowers, filterSetting.nPassiveID, filterSetting.nLevelRange, filterSetting.nSex, filterSetting.nCompat);
		}
		// The sort button label is refreshed to match whichever settings ended up loaded.
		base.SetSortButtonText();
	}

	/// <summary>
	/// The ids 0, 1 and 2 match the SortType values that GetItemSortResult switches on.
	/// </summary>
	protected void InitSortSettings()
	{
		base.sortTypeInfo.Add(new SelectDlgBase<HomeSkillUpgradeSelectItem, ConstSkillUpgradeEvent>.SortTypeInfo(0, StringExtension.Localize("デフォルト")));
		base.sortTypeInfo.Add(new SelectDlgBase<HomeSkillUpgradeSelectItem, ConstSkillUpgradeEvent>.SortTypeInfo(1, StringExtension.Localize("名前")));
		base.sortTypeInfo.Add(new SelectDlgBase<HomeSkillUpgradeSelectItem, ConstSkillUpgradeEvent>.SortTypeInfo(2, StringExtension.Localize("職業")));
		base.SetSortButtonText();
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		this.Hook_HelpMessage();
		this.InitSortSettings();
		// Defaults are applied before SetSettings, so any part with no saved record falls back to
		// them.
		this.ResetSettings();
		this.SetSettings(this.eSortKind);
	}

	protected override void OnStart()
	{
		base.OnStart();
		// The cleared-dungeon record is consumed only when the event is fully cleared; otherwise
		// it stays for a later start.
		if (GameWorkData.Instance.skillDungeonCleared != null)
		{
			ConstSkillUpgradeEvent constSkillUpgradeEvent = ConstData.Instance.skillUpgrade[GameWorkData.Instance.skillDungeonCleared.nSkillDungeon];
			if (constSkillUpgradeEvent != null)
			{
				bool isAllCleared = true;
				// The dungeon list ends at the first 0 id; every id before it must be cleared.
				for (int i = 0; i < constSkillUpgradeEvent.nDungeonID.Length; i++)
				{
					if (constSkillUpgradeEvent.nDungeonID[i] == 0)
					{
						break;
					}
					if (!GameData.Instance.dungeonClearFlags_Normal.IsDungeonClear(constSkillUpgradeEvent.nDungeonID[i]))
					{
						isAllCleared = false;
						break;
					}
				}
				if (isAllCleared)
				{
					PlayerData playerData = new PlayerData();
					ConstPlayerData constPlayerData = ConstData.Instance.playerData[constSkillUpgradeEvent.nPlayerID];
					playerData.playerData = constPlayerData;
					// The coroutine runs on GameController rather than this component, so it does
					// not depend on this dialog staying alive.
					GameController.Instance.StartCoroutine(this.ShowSkillUpReport(playerData));
					GameWorkData.Instance.skillDungeonCleared = null;
				}
			}
		}
	}

	/// <summary>
	/// Waits each frame until the face message reports it has finished, closes it, then opens the
	/// player's status list. The button-press message that follows switches it to the skill detail;
	/// DontRequireReceiver means nothing is raised if no receiver handles it.
	/// </summary>
	private IEnumerator ShowSkillUpReport(PlayerData player)
	{
		GameObject objKaoMessage = UnityEngine.Object.Instantiate<GameObject>(this.prefabKaoMessage);
		objKaoMessage.GetComponent<KaoMessage>().SetKaoMessage(player, player.name + StringExtension.Localize("の\nスキルが強化されました！"));
		objKaoMessage.Open(SE_ID.Default);
		while (!objKaoMessage.GetComponent<KaoMessage>().isFinish)
		{
			yield return null;
		}
		objKaoMessage.Close(null);
		PlayerStatusList playerStatusList = KTUIRoot.PlayerStatusList(null, player, false, false, 0, null, -1, false, false);
		playerStatusList.playerStatus.SendMessage("OnPushButton", "Button_Detail_Skill", SendMessageOptions.DontRequireReceiver);
		yield break;
	}

	protected override void OnDestroyCalled()
	{
		base.OnDestroyCalled();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		base.UpdateEnableStatus();
	}

	protected override int GetItemNum()
	{
		return ConstSkillUpgradeEvent.GetActiveDungeonNumber();
	}

	protected override ConstSkillUpgradeEvent GetItemData(int nOrgID)
	{
		// List positions start at 0 while the event table is read one slot higher: position 0 maps
		// to skillUpgrade[1].
		if (ConstData.Instance.skillUpgrade[nOrgID + 1] == null)
		{
			return null;
		}
		return ConstData.Instance.skillUpgrade[nOrgID + 1];
	}

	protected override int GetItemSortScore(ConstSkillUpgradeEvent item)
	{
		// Entries with no id or no player score 0; the rest score by their id.
		if (item.id == 0 || item.nPlayerID == 0)
		{
			return 0;
		}
		return item.id;
	}

	/// <summary>
	/// Orders by three tiers in turn: cleared state, then whether every condition is met, then the
	/// chosen sort type. isReverseSort flips only the first two tiers; the final comparison ignores
	/// it.
	/// </summary>
	protected override int GetItemSortResult(ConstSkillUpgradeEvent item, ConstSkillUpgradeEvent itemComp)
	{
		ConstPlayerData constPlayerData = ConstData.Instance.playerData[item.nPlayerID];
		ConstPlayerData constPlayerDataComp = ConstData.Instance.playerData[itemComp.nPlayerID];
		bool isCleared = true;
		bool isClearedComp = true;
		int i;
		// Here zero and negative dungeon ids are skipped rather than ending the scan, so a gap
		// does not hide later dungeons.
		for (i = 0; i < item.nDungeonID.Length; i++)
		{
			if (item.nDungeonID[i] > 0 && !GameData.Instance.dungeonClearFlags_Normal.IsDungeonClear(item.nDungeonID[i]))
			{
				isCleared = false;
				break;
			}
		}
		int j;
		for (j = 0; j < itemComp.nDungeonID.Length; j++)
		{
			if (itemComp.nDungeonID[j] > 0 && !GameData.Instance.dungeonClearFlags_Normal.IsDungeonClear(itemComp.nDungeonID[j]))
			{
				isClearedComp = false;
				break;
			}
		}
		// Without reversal a cleared entry compares as -1 against an uncleared one, and reversal
		// turns that into 1.
		if (isCleared && !isClearedComp)
		{
			if (this.GetSettings().isReverseSort)
			{
				return 1;
			}
			return -1;
		}
		else if (!isCleared && isClearedComp)
		{
			if (this.GetSettings().isReverseSort)
			{
				return -1;
			}
			return 1;
		}
		else
		{
			bool isConditionOk = true;
			bool isConditionOkComp = true;
			for (int k = 0; k < item.nCondition.Length; k++)
			{
				if (!ConstSkillUpgradeEvent.CheckConditionOk(item.nPlayerID, item.nCondition[k], item.nParam[k]))
				{
					isConditionOk = false;
					break;
				}
			}
			for (int l = 0; l < itemComp.nCondition.Length; l++)
			{
				if (!ConstSkillUpgradeEvent.CheckConditionOk(itemComp.nPlayerID, itemComp.nCondition[l], itemComp.nParam[l]))
				{
					isConditionOkComp = false;
					break;
				}
			}
			// The condition tier runs the other way: a met entry gives 1 without reversal and -1
			// with it.
			if (isConditionOk && !isConditionOkComp)
			{
				if (this.GetSettings().isReverseSort)
				{
					return -1;
				}
				return 1;
			}
			else if (!isConditionOk && isConditionOkComp)
			{
				if (this.GetSettings().isReverseSort)
				{
					return 1;
				}
				return -1;
			}
			else
			{
				switch ((HomeSkillUpgradeSelect.SortType)this.GetSettings().nSortType)
				{
				case HomeSkillUpgradeSelect.SortType.Default:
					// Ascending by event id; ids 3 and 7 give 3-7 = -4.
					return item.id - itemComp.id;
				case HomeSkillUpgradeSelect.SortType.Name:
					return constPlayerData.name.CompareTo(constPlayerDataComp.name);
				case HomeSkillUpgradeSelect.SortType.Job:
					return constPlayerData.nJobID - constPlayerDataComp.nJobID;
				}
				// Any other sort type orders by descending event id.
				return itemComp.id - item.id;
			}
		}
	}

	/// <summary>
	/// Runs the current filters in order and rejects on the first miss; a null item is always kept.
	/// </summary>
	protected override bool isAdd(ConstSkillUpgradeEvent item)
	{
		if (item != null)
		{
			PlayerData playerData = new PlayerData();
			ConstPlayerData constPlayerData = ConstData.Instance.playerData[item.nPlayerID];
			playerData.playerData = constPlayerData;
			SelectDlgBase<HomeSkillUpgradeSelectItem, ConstSkillUpgradeEvent>.SelectDlgSettings settings = this.GetSettings();
			// The job type picks one bit: type 3 gives 1<<2 = 4, and 4 & 15 keeps the entry under
			// the default mask.
			if ((1 << playerData.job.nType - 1 & settings.nNarrowType) == 0)
			{
				return false;
			}
			// A rarity mask of 0 means no rarity filter; otherwise rarity r must have bit r-1 set.
			if (settings.nRarities > 0 && (1 << playerData.nRare - 1 & settings.nRarities) == 0)
			{
				return false;
			}
			if (settings.bPowerSet && !settings.baPowers[playerData.nPower])
			{
				return false;
			}
			if (settings.nPassiveID > 0)
			{
				bool hasPassive = false;
				// All five passive slots are searched for the filtered passive id.
				for (int i = 0; i < 5; i++)
				{
					if (playerData.passive[i].id > 0 && playerData.passive[i].id == settings.nPassiveID)
					{
						hasPassive = true;
						break;
					}
				}
				if (!hasPassive)
				{
					return false;
				}
			}
			if (settings.nLevelRange > 0)
			{
				// Levels fall into ten-level bands: level 25 gives (25-1)/10 = 2, so bit 4 of the
				// range mask must be set, and levels 1 to 10 use bit 1.
				int levelBit = (playerData.nLevel - 1) / 10;
				levelBit = 1 << levelBit;
				if ((levelBit & settings.nLevelRange) == 0)
				{
					return false;
				}
			}
			if (settings.nSex > 0)
			{
				// Sex filter 1 drops females, 2 drops males, and any other positive value keeps
				// everyone.
				if (settings.nSex == 1)
				{
					if (playerData.isFemale)
					{
						return false;
					}
				}
				else if (settings.nSex == 2 && playerData.isMale)
				{
					return false;
				}
			}
			return true;
		}
		return true;
	}

	/// <summary>
	/// Already-cleared events are disabled with a localized label; events with an unmet condition
	/// are disabled with no label.
	/// </summary>
	protected override bool isEnabled(ConstSkillUpgradeEvent item, out string text)
	{
		text = null;
		bool isCleared = true;
		for (int i = 0; i < item.nDungeonID.Length; i++)
		{
			if (item.nDungeonID[i] > 0 && !GameData.Instance.dungeonClearFlags_Normal.IsDungeonClear(item.nDungeonID[i]))
			{
				isCleared = false;
				break;
			}
		}
		if (isCleared)
		{
			text = StringExtension.Localize("強化済み");
			return false;
		}
		for (int j = 0; j < item.nCondition.Length; j++)
		{
			if (!ConstSkillUpgradeEvent.CheckConditionOk(item.nPlayerID, item.nCondition[j], item.nParam[j]))
			{
				return false;
			}
		}
		return true;
	}

	public override string GetHelpMessage()
	{
		return StringExtension.Localize("武将を選択してください。");
	}

	/// <summary>
	/// Face message prefab spawned by ShowSkillUpReport.
	/// </summary>
	public GameObject prefabKaoMessage;

	private SelectDlgBase<HomeSkillUpgradeSelectItem, ConstSkillUpgradeEvent>.SelectDlgSettings __Settings;

	/// <summary>
	/// Values must stay in step with the ids registered in InitSortSettings.
	/// </summary>
	public enum SortType
	{
		Default,
		Name,
		Job
	}
}
