/*
 * A selection-list item for one cooperative-event group, bound through DataGroup to the base item
 * data. OnChangeItemData writes the name and member count once data is set and the event data is
 * valid. Update refreshes the remaining hours:minutes once per whole second and disables the
 * item's button when 600 seconds or less remain or time has run out.
 */
using UnityEngine;

/// <summary>
/// 討伐隊
/// </summary>
public class CoopGroupSelectItem : SelectDlgItemBase<CoopEventGroupData>
{
	public CoopEventGroupData DataGroup
	{
		get { return itemData; }
		set { itemData = value; }
	}

	public GameObject objName;					// 討伐隊名
	public GameObject objMemberNum;				// 参加人数
	public GameObject objTime;					// 残り時間
	private int nSecond;

	//UnitySystem
	void Awake()
	{
		AwakeBase();
		DataGroup = null;
	}
	void Start()
	{
		// Starting 60 seconds behind makes the first Update refresh straight away.
		nSecond = (int)Time.time - 60;
	}
	void Update()
	{
		if(nSecond < (int)Time.time)
		{
			nSecond = (int)Time.time;
			Refresh();
		}
	}
	protected override void OnChangeItemData()
	{
		if(DataGroup != null && GameWorkData.Instance.dataCoopEvent.isValid())
		{
			objName.ChangeText(string.Format("第{0}討伐隊", DataGroup.nID));
			objMemberNum.ChangeText(string.Format("参加人数{0}/{1}", DataGroup.nMemberNum, GameWorkData.Instance.dataCoopEvent.nMaxGroupMember));
		}
	}
	public void Refresh()
	{
		// Same remaining-time formula as the detail window, but it uses this item's group;
		// DataGroup must be assigned before the first Update, because Awake leaves it null.
		int nSpendSecond = GameWorkData.Instance.dataCoopEvent.nBattleTime -
			(DataGroup.nPastTime + nSecond - GameWorkData.Instance.dataCoopEvent.nGroupClientCountStartedTime);//経過時間
		if(nSpendSecond >= 0)
		{
			int n3 = nSpendSecond / 3600;
			int n2 = (nSpendSecond % 3600) / 60;
			objTime.ChangeText(string.Format("{0}{1}:{2}{3}", n3 / 10, n3 % 10, n2 / 10, n2 % 10));

			// The button is disabled here and never re-enabled by this class.
			if(nSpendSecond <= 600)
			{
				KTUIButton temp = gameObject.GetComponent<KTUIButton>();
				temp.SetButtonDisableOnly();
			}
		}else
		{
			objTime.ChangeText(string.Format("{0}{1}:{2}{3}", 0, 0, 0, 0));
			KTUIButton temp = gameObject.GetComponent<KTUIButton>();
			temp.SetButtonDisableOnly();
		}
	}
	
}
