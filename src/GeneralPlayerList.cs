/*
 * A selection dialog over an array of SortSetting.Item entries. It runs in single-choice or
 * multi-choice mode depending on which SetItems overload is called. The base SelectDlgBase reads
 * its content through GetItemNum and GetItemData and its highlight state through isSelected, all
 * backed by listItems and selectedIds. SetItems must run before the first update, because the
 * first OnUpdate marks the preselected entries. In single mode a pick sends the item's m_nID
 * through methodSelected and can close the dialog when closeOnSelect is set.
 */
using UnityEngine;

public class GeneralPlayerList : SelectDlgBase<SortSettingItem, SortSetting.Item>
{
	public GameObject largeItem;
	public bool closeOnSelect = false;

	/// <summary>
	/// Decides whether OnSelectedItem closes the dialog. RefreshSelection clears it around
	/// SetSelectItem, so applying the preselection cannot close the dialog.
	/// </summary>
	private bool innerClose;
	private bool bRefreshed;

	private SortSetting.Item[] listItems;
	private int[] selectedIds;

	public GameObject objTitle;
	public GameObject objSingle;	// 単体選択時
	public GameObject objMulti;	// 複数選択時

	[HideInInspector]
	public string Title
	{
		set
		{
			GameObjectExtension.ChangeText(gameObject.FindFromNameInChildWithCache("Title", ref objTitle), value);
		}
	}

	[HideInInspector]
	public bool useLarge
	{
		set
		{
			// Has an effect only when largeItem is assigned: it swaps in the large item prefab and
			// shows one item per line.
			if (value && largeItem != null)
			{
				objectItem = largeItem;
				listUI.lineItems = 1;
			}
		}
	}

	public GeneralPlayerList()
	{
		methodSelected = "OnSelectList";
		methodCanceled = "OnCancelSelectList";
	}

	public void SetItems(SortSetting.Item[] items, int selectedId)
	{
		listItems = items;
		// A single id is wrapped in a one-element array, so isSelected works the same way in both
		// modes.
		selectedIds = new int[1];
		selectedIds[0] = selectedId;

		if (objSingle != null && objMulti != null)
		{
			objSingle.SetActive(true);
			objMulti.SetActive(false);
		}
	}

	public void SetItems(SortSetting.Item[] items, int[] selectedIds)
	{
		listItems = items;
		this.selectedIds = selectedIds;
		// Only this overload sets multiSelect; the single-id overload leaves it as it is.
		multiSelect = true;

		if (objSingle != null && objMulti != null)
		{
			objSingle.SetActive(false);
			objMulti.SetActive(true);
		}
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		mustDecide = true;
	}

	protected override int GetItemNum()
	{
		return listItems.Length;
	}

	protected override SortSetting.Item GetItemData(int nID)
	{
		return listItems[nID];
	}

	#region MonoBehaviour
	protected override void OnStart()
	{
		base.OnStart();
		innerClose = closeOnSelect;
		bRefreshed = false;
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		// The preselection is applied once, on the first update rather than in OnStart.
		if (!bRefreshed)
		{
			RefreshSelection();
			bRefreshed = true;
		}
	}
	#endregion

	private void RefreshSelection()
	{
		if (!multiSelect)
		{
			// When no item's m_nID equals selectedIds[0], nothing is marked as selected.
			for (int i = 0; i < GetItemNum(); ++i)
			{
				if (GetItemData(i).m_nID == selectedIds[0])
				{
					innerClose = false;
					SetSelectItem(i);
					innerClose = closeOnSelect;
					break;
				}
			}
		}
		else
		{
			UpdateSelectedStatus();
		}
	}

	protected override bool isSelected(SortSetting.Item item)
	{
		return selectedIds.IsContains<int>(item.m_nID);
	}

	protected override void OnSelectedItem(SortSetting.Item item)
	{
		if (!multiSelect)
		{
			// Replaces the whole selection with the picked id, so isSelected matches only this
			// item.
			selectedIds = new int[] { item.m_nID };
			if (objectReciever != null)
			{
				objectReciever.SendMessage(methodSelected, item.m_nID, SendMessageOptions.DontRequireReceiver);
			}
			if (innerClose)
			{
				gameObject.Close();
			}
		}
	}

	protected override void OnPushButtonOthers(string name)
	{
		if (name == "Deselect")
		{
			// Empties the selection, so isSelected returns false for every item once the status is
			// redrawn.
			selectedIds = new int[0];
			UpdateSelectedStatus();
		}
	}
}
