/*
 * Shows one reward either as an item icon in a frame or as a player frame. rewardData is a view of
 * the base itemData, and OnChangeItemData reads it. The first positive reward field, in a fixed
 * order, decides which parts are active and which icon is used. SetColor tints every part at once.
 */
using UnityEngine;

public class EmergencyReportReward_SS : SelectDlgItemBase<ConstEmergencyReportReward> 
{
	public GameObject objectPlayer;
	public GameObject objectItemFrame;
	public GameObject objectItemIcon;
		
	public ConstEmergencyReportReward rewardData
	{
		get
		{
			return itemData;
		}
		set
		{
			itemData = value;
		}
	}

	/// <summary>
	/// Starts with no reward; with null data OnChangeItemData hides the frame, the icon and the
	/// player.
	/// </summary>
	void Awake()
	{		
		AwakeBase();
		rewardData = null;
	}
		
	// Use this for initialization
	void Start()
	{
	}
	void Update()
	{
	}

	protected override void OnChangeItemData()
	{
		if (rewardData != null)
		{
			// The fixed reward kinds use fixed icon ids, while consumables take their icon id from
			// the consumable's nKind.
			if (rewardData.nSearchTicket > 0)
			{
				ItemIcon itemIcon = objectItemIcon.GetComponent<ItemIcon>();
				itemIcon.iconID = 95;
				objectItemFrame.SetActive(true);
				objectItemIcon.SetActive(true);
				objectPlayer.SetActive(false);
			}
			else if (rewardData.nPreciosStones > 0)
			{
				ItemIcon itemIcon = objectItemIcon.GetComponent<ItemIcon>();
				itemIcon.iconID = 92;
				objectItemFrame.SetActive(true);
				objectItemIcon.SetActive(true);
				objectPlayer.SetActive(false);
			}
			else if (rewardData.nEmployTicket > 0)
			{
				ItemIcon itemIcon = objectItemIcon.GetComponent<ItemIcon>();
				itemIcon.iconID = 93;
				objectItemFrame.SetActive(true);
				objectItemIcon.SetActive(true);
				objectPlayer.SetActive(false);
			}
			else if (rewardData.nCredit > 0)
			{
				ItemIcon itemIcon = objectItemIcon.GetComponent<ItemIcon>();
				itemIcon.iconID = 91;
				objectItemFrame.SetActive(true);
				objectItemIcon.SetActive(true);
				objectPlayer.SetActive(false);
			}
			else if (rewardData.nConsumables > 0)
			{
				ItemIcon itemIcon = objectItemIcon.GetComponent<ItemIcon>();
				itemIcon.iconID = ConstData.Instance.consumablesData[rewardData.nConsumables].nKind;
				objectItemFrame.SetActive(true);
				objectItemIcon.SetActive(true);
				objectPlayer.SetActive(false);
			}
			else if (rewardData.nPlayerNum > 0)
			{
				// Player rewards show the month's featured player with the selection and disable
				// overlays turned off. When that id is 0 or less, the player object keeps its
				// earlier state while the frame and icon are hidden.
				int dropPlayerId = ConstData.Instance.emergencyReportDropPlayer[GameData.Instance.emergencyReportData.StartDate.Month].nDropPlayer;
				if(dropPlayerId > 0)
				{
					PlayerFrameSN comp = objectPlayer.GetComponent<PlayerFrameSN>();
					objectPlayer.SetActive(true);	
			
					PlayerData playerData = new PlayerData();
					playerData.playerData = ConstData.Instance.playerData[dropPlayerId];
					comp.SetBattleRewardItemParts(true);
					comp.playerData = playerData;				
					comp.SetLevel(false); 
					comp.objSelectedText.SetActive(false);
					comp.objSelected.SetActive(false);
					comp.objDisableText.SetActive(false);
					comp.objDisabler.SetActive(false);
				}
				objectItemFrame.SetActive(false);
				objectItemIcon.SetActive(false);
			}
		}
		else
		{
			objectItemFrame.SetActive(false);
			objectItemIcon.SetActive(false);
			objectPlayer.SetActive(false);
		}
	}
	
	/// <summary>
	/// Tints all three parts, whether they are active or not.
	/// </summary>
	public void SetColor(Color color)
	{
		objectItemFrame.SetObjectColor(color);
		objectItemIcon.SetObjectColor(color);
		objectPlayer.SetObjectColor(color);
	}
}
