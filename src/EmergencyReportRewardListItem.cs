/*
 * Fills one row of the reward list from a reward entry. The icon child gets the same entry, and
 * the name and amount come from the first positive reward field in a fixed order. The row is
 * greyed when its level is above the level that the total clear count has reached. An empty row
 * hides the icon and the texts, and shows emptyString only when one is set.
 */
using UnityEngine;

public class EmergencyReportRewardListItem : SelectDlgItemBase<ConstEmergencyReportReward> 
{
	public GameObject objectIcon;
	private EmergencyReportReward_SS rewardSS = null;

	public GameObject objectItemName;
	public GameObject objectItemNum;
	public GameObject objectItemLevel;
	public GameObject objectItemLevel_Param;
	public GameObject objectItemDiscoverFlag;


	
	void Update()
	{
	}
	
	protected override void OnChangeItemData()
	{
		// Null data marks an empty row.
		if( itemData == null ) 
		{
            objectIcon.SetActive(false);
			if(emptyString != null)
			{
				objectItemName.ChangeText(emptyString);
				objectItemName.GetComponent<Renderer>().enabled = true;
			}
			else
			{
				objectItemName.GetComponent<Renderer>().enabled = false;
			}

			objectItemNum.GetComponent<Renderer>().enabled = false;
			objectItemLevel.GetComponent<Renderer>().enabled = false;
			objectItemLevel_Param.GetComponent<Renderer>().enabled = false;
		}
		else
		{
			rewardSS = objectIcon.GetComponent<EmergencyReportReward_SS>();
			rewardSS.rewardData = itemData;

			// Only the first positive field is shown, checked in this order: search tickets,
			// stones, employ tickets, credit, consumables and players. An entry with several
			// positive fields shows only the first.
			if (itemData.nSearchTicket > 0)
			{
				objectItemName.ChangeText(string.Format("名将紹介状".Localize()));

				objectItemNum.ChangeText(itemData.nSearchTicket.ToString("N0"));
			}
			else if (itemData.nPreciosStones > 0)
			{
				objectItemName.ChangeText(string.Format("貴石".Localize()));

				objectItemNum.ChangeText(itemData.nPreciosStones.ToString("N0"));
			}
			else if (itemData.nEmployTicket > 0)
			{
				objectItemName.ChangeText(string.Format("勾玉".Localize()));
				
				objectItemNum.ChangeText(itemData.nEmployTicket.ToString("N0"));
			}
			else if (itemData.nCredit > 0)
			{
				objectItemName.ChangeText(string.Format("クレジット".Localize()));
				
				objectItemNum.ChangeText(itemData.nCredit.ToString("N0"));
			}
			else if (itemData.nConsumables > 0)
			{
				objectItemName.ChangeText(ConstData.Instance.consumablesData[itemData.nConsumables].name);
				objectItemNum.ChangeText(string.Format("{0}", itemData.nConsumablesNum));
			}
			else if (itemData.nPlayerNum > 0)
			{
				// Player rewards use the featured player for the report's start month; when that
				// id is 0 or less, the name text keeps what it showed before.
				int dropPlayerId = ConstData.Instance.emergencyReportDropPlayer[GameData.Instance.emergencyReportData.StartDate.Month].nDropPlayer;
				if(dropPlayerId > 0)
				{
					objectItemName.ChangeText(ConstData.Instance.playerData[dropPlayerId].name);
				}
				objectItemNum.ChangeText(string.Format("{0}", itemData.nPlayerNum));
			}
			objectItemName.GetComponent<Renderer>().enabled = true;
			
			objectItemNum.GetComponent<Renderer>().enabled = true;
			objectItemLevel.GetComponent<Renderer>().enabled = true;
			objectItemLevel_Param.ChangeText(itemData.nLevel.ToString());
			objectItemLevel_Param.GetComponent<Renderer>().enabled = true;

			// The flag is set in both branches, so it always matches the current entry.
			if (itemData.nDiscoverFlag != 0)
			{
				objectItemDiscoverFlag.SetActive(true);
			}
			else
			{
				objectItemDiscoverFlag.SetActive(false);
			}
			
			// 現在の報酬対象クリア回数冊を算出
			int		currentLevel = 0;
			// The same level walk as in EmergencyReport, but without the next-level count: needs
			// of 0, 100 and 300 with a total of 150 give level 1.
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
			
			// Rows turn grey for locked rewards and are set back for unlocked ones, so a reused
			// row shows the state of its current reward.
			if(itemData.nLevel > currentLevel)
			{
				objectItemName.SetObjectColor(Color.gray);
				objectItemNum.SetObjectColor(Color.gray);
				objectItemLevel.SetObjectColor(Color.gray);
				objectItemLevel_Param.SetObjectColor(Color.gray);
				objectItemDiscoverFlag.SetObjectColor(Color.gray);
			}
			else
			{
				objectItemName.SetObjectColor(Color.white);
				objectItemNum.SetObjectColor(Color.white);
				objectItemLevel.SetObjectColor(Color.white);
				objectItemLevel_Param.SetObjectColor(Color.white);
				objectItemDiscoverFlag.SetObjectColor(Color.white);
			}
		}
	}
}
