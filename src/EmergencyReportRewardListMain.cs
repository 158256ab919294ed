/*
 * Supplies the reward list dialog with entries from the constant reward table, but only while mode
 * is SelectReward; any other mode reports no items. Through these overrides the base dialog gets
 * the count and the entry for each index, filters with isAdd, marks rows enabled with isEnabled
 * and orders them with GetItemSortResult. Sort settings live in one static object shared by every
 * instance, so SetMode_SelectReward resets them before it applies its own.
 */
using UnityEngine;

public class EmergencyReportRewardListMain : SelectDlgBase<EmergencyReportRewardListItem, ConstEmergencyReportReward>
{
    protected enum SortType
    {
        None = 0,
        Default = (1 << 0),
    }

    public enum Mode
    {
        None = 0,
        SelectReward = (1 << 0),
    }

    /// <summary>
    /// Stays None until SetMode_SelectReward is called, which EmergencyReport does right after it
    /// creates the dialog.
    /// </summary>
    public Mode mode { get; private set; }

    /// <summary>
    /// Static, so the settings outlive a single dialog and are shared by all instances; they are
    /// created on first use.
    /// </summary>
    private static SelectDlgSettings __Settings;

    public EmergencyReportRewardListMain()
    {
        mode = Mode.None;

        methodSelected = "OnSelectItem";
        methodCanceled = "OnCancelSelectItem";
    }

    public override SelectDlgSettings GetSettings()
    {
        if (__Settings == null)
            ResetSettings();
        return __Settings;
    }

    /// <summary>
    /// Creates the settings if needed and resets only the sort type; the narrow type and reverse
    /// flag keep their earlier values.
    /// </summary>
    public static void ResetSettings()
    {
        if (__Settings == null)
            __Settings = new SelectDlgSettings();

        __Settings.nSortType = (int)SortType.Default;
    }

    /// <summary>
    /// Needs __Settings to exist, so here it runs only after ResetSettings; it also refreshes the
    /// sort button text.
    /// </summary>
    void SetSettingsInside(int sortType, int narrowType, bool bReverseSort)
    {
        __Settings.nSortType = sortType;
        __Settings.nNarrowType = narrowType;
        __Settings.isReverseSort = bReverseSort;
        SetSortButtonText();
    }

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    public void SetMode_SelectReward()
    {
        mode = Mode.SelectReward;
        ResetSettings();
        SetSettingsInside((int)SortType.Default, -1, false);
    }

    protected override int GetItemNum()
    {
        switch (mode)
        {
            case Mode.SelectReward:
                return ConstData.Instance.emergencyReportReward.Length;
        }
        return 0;
    }
    protected override ConstEmergencyReportReward GetItemData(int nID)
    {
        switch (mode)
        {
            case Mode.SelectReward:
                return ConstData.Instance.emergencyReportReward[nID];
        }
        return null;
    }

    /// <summary>
    /// Hides entries that grant nothing, where every amount and id field is zero or less. It also
    /// hides flagged discovery entries while the report's DiscoveryUserFlag is 0. Null entries pass
    /// this filter.
    /// </summary>
    protected override bool isAdd(ConstEmergencyReportReward emergencyReportReward)
    {
        switch (mode)
        {
            case Mode.SelectReward:
            {
				if (emergencyReportReward != null)
				{
					if ((emergencyReportReward.nPlayerNum <= 0)
						&& (emergencyReportReward.nConsumablesNum <= 0)
						&& (emergencyReportReward.nConsumables <= 0)
						&& (emergencyReportReward.nCredit <= 0)
						&& (emergencyReportReward.nEmployTicket <= 0)
						&& (emergencyReportReward.nPreciosStones <= 0)
						&& (emergencyReportReward.nSearchTicket <= 0))
					{
						return false;
					}
					if ((emergencyReportReward.nDiscoverFlag != 0)
						&& (GameData.Instance.emergencyReportData.DiscoveryUserFlag == 0))
					{
						return false;
					}
				}
                return true;
            }
        }
        return true;
    }

    /// <summary>
    /// Disables rewards above the reached level, using the same walk as EmergencyReport; text stays
    /// null, so no reason is given.
    /// </summary>
    protected override bool isEnabled(ConstEmergencyReportReward emergencyReportReward, out string text)
    {
        text = null;
        switch (mode)
        {
            case Mode.SelectReward:
                {
                    int		currentLevel = 0;
                    for (int i = 0; i < ConstData.Instance.emergencyReportLevel.Length; ++i)
                    {
                        if (ConstData.Instance.emergencyReportLevel[i] != null)
                        {
                            if (i != 0 && ConstData.Instance.emergencyReportLevel[i].nNeedClearCount == 0)
                            {
                                // 特殊処理
                                currentLevel = i - 1;
                                break;
                            }
                            if (GameData.Instance.emergencyReportData.TotalClearCount < ConstData.Instance.emergencyReportLevel[i].nNeedClearCount)
                            {
                                currentLevel = i - 1;
                                break;
                            }
                            currentLevel = i;
                        }
                    }
                    if (emergencyReportReward.nLevel > currentLevel)
                    {
                        return false;
                    }
                    return true;
                }
        }

        return true;
    }

    protected override void OnAddItem()
    {
        switch (mode)
        {
            case Mode.SelectReward:
                break;
        }

        base.OnAddItem();
    }

    /// <summary>
    /// Returns the second entry's nSort minus the first's; for 5 and 3 the result is 3 - 5 = -2,
    /// which sorts by nSort the reverse of a plain ascending compare.
    /// </summary>
    protected override int GetItemSortResult(ConstEmergencyReportReward emergencyReportReward, ConstEmergencyReportReward emergencyReportRewardComp)
    {
        return emergencyReportRewardComp.nSort - emergencyReportReward.nSort;
    }

    /// <summary>
    /// Consumables open item details, and player rewards open details for the month's featured
    /// player; other reward kinds open nothing.
    /// </summary>
    protected override void OnDetail(ConstEmergencyReportReward emergencyReportReward)
    {
        if (emergencyReportReward.nConsumables > 0)
        {
            var itemID = emergencyReportReward.nConsumables;
            if (itemID > 0)
            {
                KTUIRoot.ItemStatusConstData(ConstData.Instance.consumablesData[itemID], null, false);
            }
        }
        else if (emergencyReportReward.nPlayerNum > 0)
		{
            int dropPlayerId = ConstData.Instance.emergencyReportDropPlayer[GameData.Instance.emergencyReportData.StartDate.Month].nDropPlayer;
            if (dropPlayerId > 0)
            {
                KTUIRoot.PlayerStatus(ConstData.Instance.playerData[dropPlayerId]);
            }
		}
    }
}
