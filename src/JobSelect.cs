/*
 * Builds a job selection list for one player: the jobs the player can change to, plus one reset
 * entry. SetMode_ChangeJob stores the player and rebuilds the list. The base class's item hooks
 * then take four entries from GetItemData, filter them with isItemAdd, grey them out through
 * isEnabled and order them with GetItemSortResult. Sort and filter settings live in one static
 * object shared by every instance.
 */
using UnityEngine;

public class JobSelect : SelectDlgBase<JobSelectItem, JobSelectItem.ListData>
{
	public enum Mode
	{
		None,
		ChangeJob
	}

	protected enum SortType
	{
		None,
		Default
	}

	public JobSelect.Mode mode
	{
		get;
		private set;
	}

	private PlayerData modeParam_Player;

	private static SelectDlgBase<JobSelectItem, JobSelectItem.ListData>.SelectDlgSettings __Settings;

	public JobSelect()
	{
		this.mode = JobSelect.Mode.None;
		this.methodSelected = "OnSelectJob";
		this.methodCanceled = "OnCancelSelectJob";
		this.sortTypeInfo.Add(new SelectDlgBase<JobSelectItem, JobSelectItem.ListData>.SortTypeInfo(1, string.Empty.Localize()));
		this.SetSettings();
	}

	/// <summary>
	/// ResetSettings creates the shared settings only when none exist, so values already written
	/// are kept.
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();
		JobSelect.ResetSettings();
	}

	protected override void OnStart()
	{
		base.OnStart();
	}

	protected override void OnAddItemFinish()
	{
	}

	protected override void OnSelectedItem(JobSelectItem.ListData jobSelect)
	{
		this.OnDetail(jobSelect);
	}

	public override SelectDlgBase<JobSelectItem, JobSelectItem.ListData>.SelectDlgSettings GetSettings()
	{
		if (JobSelect.__Settings == null)
		{
			JobSelect.ResetSettings();
		}
		return JobSelect.__Settings;
	}

	public static void ResetSettings()
	{
		if (JobSelect.__Settings == null)
		{
			JobSelect.__Settings = new SelectDlgBase<JobSelectItem, JobSelectItem.ListData>.SelectDlgSettings();
		}
	}

	private void SetSettingsInside(int sortType, int narrowType, bool bReverseSort)
	{
		JobSelect.__Settings.nSortType = sortType;
		JobSelect.__Settings.nNarrowType = narrowType;
		JobSelect.__Settings.isReverseSort = bReverseSort;
	}

	public void SetSettings()
	{
		JobSelect.ResetSettings();
		// Sort type 1 matches the single sort entry added in the constructor.
		this.SetSettingsInside(1, 31, false);
	}

	public void SetMode_ChangeJob(PlayerData player)
	{
		this.mode = JobSelect.Mode.ChangeJob;
		this.modeParam_Player = player;
		// The player must be stored before UpdateList runs, because the item hooks return null or
		// false while it is null.
		this.UpdateList();
		this.isAutoFinish = false;
	}

	protected override bool isSelected(JobSelectItem.ListData jobSelect)
	{
		return false;
	}

	protected override bool isEnabled(JobSelectItem.ListData jobSelect, out string text)
	{
		text = null;
		if (this.modeParam_Player == null)
		{
			return false;
		}
		// Reset entries are always enabled once a player is set; only job entries face the grade,
		// level and credit checks.
		if (!jobSelect.bReset)
		{
			if (ConstData.Instance.jobGrade[jobSelect.nRank] == null)
			{
				return false;
			}
			if (ConstData.Instance.jobGrade[jobSelect.nRank].nEnableLevel > this.modeParam_Player.nLevel)
			{
				return false;
			}
			// The price grows tenfold per rank, so rank 1 costs 100 and rank 3 costs 10000;
			// JobSelectItem shows the same figure.
			int nPrice = (int)(10f * Mathf.Pow(10f, (float)jobSelect.nRank));
			if (GameData.Instance.selfData.nCredit < nPrice)
			{
				return false;
			}
		}
		return true;
	}

	protected override bool isItemAdd(JobSelectItem.ListData jobSelect)
	{
		if (jobSelect == null || this.modeParam_Player == null)
		{
			return false;
		}
		if (jobSelect.nID == 0)
		{
			return false;
		}
		// The reset entry is listed only from job rank 2 up, and job entries only below rank 6; a
		// job entry's nRank is the player's rank plus one.
		if (jobSelect.bReset)
		{
			if (this.modeParam_Player.nJobRank < 2)
			{
				return false;
			}
		}
		else
		{
			if (this.modeParam_Player.nJobRank >= 6)
			{
				return false;
			}
			if (ConstData.Instance.jobGrade[jobSelect.nRank] == null)
			{
				return false;
			}
			if (!ConstData.Instance.jobGrade[jobSelect.nRank].isEnable)
			{
				return false;
			}
		}
		return true;
	}

	protected override int GetItemNum()
	{
		return 4;
	}

	protected override JobSelectItem.ListData GetItemData(int nID)
	{
		JobSelectItem.ListData result = null;
		if (this.modeParam_Player == null)
		{
			return result;
		}
		// IDs 0 to 2 index the list that GetEnableJob returns for the current rank. ID 3, the last
		// of the four from GetItemNum, becomes the reset entry, with rank 1 and bItem telling
		// whether a reset item is held.
		if (nID >= 3)
		{
			result = new JobSelectItem.ListData(ConstData.Instance.jobData[this.modeParam_Player.nJob].nResetJobID, 1, true, GameData.Instance.consumableData.isHaveResetItem(), this.modeParam_Player);
		}
		else
		{
			result = new JobSelectItem.ListData(ConstData.Instance.jobData[this.modeParam_Player.nJob].GetEnableJob(this.modeParam_Player.nJobRank)[nID], this.modeParam_Player.nJobRank + 1, false, false, this.modeParam_Player);
		}
		return result;
	}

	protected override void OnAddItem()
	{
		base.OnAddItem();
	}

	protected override int GetItemSortResult(JobSelectItem.ListData jobSelect, JobSelectItem.ListData jobSelectComp)
	{
		int result = 0;
		// Reset entries compare lower than any other entry; the rest compare by nID in reverse, so
		// 5 against 8 gives 8 - 5 = 3.
		if (jobSelect.bReset)
		{
			return -1;
		}
		if (jobSelectComp.bReset)
		{
			return 1;
		}
		result = jobSelectComp.nID - jobSelect.nID;
		return result;
	}
}
