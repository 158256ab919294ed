/*
 * Two-level list for serial codes. A category list reads
 * GameWorkData.Instance.issueSerialCategoryData, and a serial list shows the issueSerialData
 * entries filtered to one category ID. Each serial row switches between a pending look with its
 * deadline and a cleared look with its code, depending on whether the serial string is empty. Both
 * dialogs send selection and cancellation to the same method name, so the receiver must handle a
 * result with no item.
 */
using UnityEngine;

public class MenuIssueSerialCategoryItem : SelectDlgItemBase<IssueSerialCategoryData>
{
	public GameObject objName;
	public GameObject objTime;

	protected override void OnChangeItemData()
	{
		if (objName != null)
		{
			objName.ChangeText(itemData.name);
		}
		if (objTime != null)
		{
			objTime.ChangeText(string.Format(StringExtension.Localize("確認期間：{0} {1}まで"), itemData.end_date.ToDateString(), itemData.end_date.ToTimeString()));
		}
	}
}

public class MenuIssueSerialCategorySelect: SelectDlgBase<MenuIssueSerialCategoryItem, IssueSerialCategoryData>
{
	public MenuIssueSerialCategorySelect()
	{
		this.methodSelected = "OnSelectCategory";
		this.methodCanceled = "OnSelectCategory";
	}

	protected override int GetItemNum()
	{
		if (GameWorkData.Instance.issueSerialCategoryData != null)
		{
			return GameWorkData.Instance.issueSerialCategoryData.Length;
		}
		return 0;
	}

	protected override IssueSerialCategoryData GetItemData(int nID)
	{
		if (GameWorkData.Instance.issueSerialCategoryData != null)
		{
			return GameWorkData.Instance.issueSerialCategoryData[nID];
		}
		return null;
	}
}

public class MenuIssueSerialItem : SelectDlgItemBase<MenuIssueSerialSelect.Item>
{
	public GameObject objCondition;
	public GameObject objNormalFrame;
	public GameObject objClearFrame;
	public GameObject objSerial;
	public GameObject objMission;
	public GameObject objTime;

	protected override void OnChangeItemData()
	{
		// An empty serial string marks a mission not yet cleared, which shows the normal frame and
		// the deadline. Any non-empty string shows the clear frame and the code itself.
		bool bSerial = (itemData.serialData.serial != string.Empty);
		if (objMission != null)
		{
			objMission.ChangeText(StringExtension.Localize("ミッション") + itemData.nMissionID.ToString());
		}
		if (objCondition != null)
		{
			objCondition.ChangeText(itemData.serialData.condition);
		}
		if (objNormalFrame != null)
		{
			objNormalFrame.SetActive(!bSerial);
		}
		if (objClearFrame != null)
		{
			objClearFrame.SetActive(bSerial);
		}
		if (bSerial && objSerial != null)
		{
			objSerial.ChangeText(itemData.serialData.serial);
			objSerial.SetActive(true);
		}
		if (!bSerial && objTime != null)
		{
			objTime.ChangeText(string.Format(StringExtension.Localize("達成期間：{0} {1}まで"), itemData.serialData.end_date.ToDateString(), itemData.serialData.end_date.ToTimeString()));
		}
	}
}

public class MenuIssueSerialSelect : SelectDlgBase<MenuIssueSerialItem, MenuIssueSerialSelect.Item>
{
	/// <summary>
	/// 0 means no category is chosen; GetItemNum and GetItemData then give an empty list, so real
	/// IDs must be positive.
	/// </summary>
	private int categoryID = 0;

	public MenuIssueSerialSelect()
	{
		this.methodSelected = "OnSelectSerial";
		this.methodCanceled = "OnSelectSerial";
	}

	public void SetCategoryID(int id)
	{
		categoryID = id;
		// The list is rebuilt at once so its rows follow the new category.
		UpdateList ();
	}

	protected override int GetItemNum()
	{
		if ((categoryID > 0) && (GameWorkData.Instance.issueSerialData != null))
		{
			return GameWorkData.Instance.issueSerialData.FilterByCategoryID(categoryID).Length;
		}
		return 0;
	}

	protected override Item GetItemData(int nID)
	{
		if ((categoryID > 0) && (GameWorkData.Instance.issueSerialData != null))
		{
			Item info = new Item();
			// The category filter runs again for each row, and nID indexes that filtered result.
			// The mission number is 1-based, so the third row shows mission 3.
			info.serialData = GameWorkData.Instance.issueSerialData.FilterByCategoryID(categoryID)[nID];
			info.nMissionID = nID + 1;
			return info;
		}
		return null;
	}

	protected override bool isEnabled(Item item, out string text)
	{
		text = null;
		// Only rows with a serial code can be chosen, which matches the clear-frame case in
		// MenuIssueSerialItem.
		return (item.serialData.serial != string.Empty);
	}

	public class Item
	{
		public IssueSerialData serialData;
		public int nMissionID;

		public Item()
		{
			serialData = null;
			nMissionID = 0;
		}
	}
}
