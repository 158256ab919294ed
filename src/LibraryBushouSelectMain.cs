/*
 * Builds a paged library list of player entries from ConstData and opens a detail view for a
 * pressed frame. Collected entries show as full frames and uncollected ones as placeholders.
 * SetData filters and sorts the master array into AllPlayerList, records the collected entries in
 * DummyPlayerList and PlayerPageIndex, and lays out either page dots or a page-number text before
 * calling SetPage. SetPage fills UI_List with the entries of nCurrentPage. The arrows, PageSelect
 * and detail swipes each change nCurrentPage and then call SetPage. A hidden debug toggle lists
 * every valid entry and ignores the filters and collection flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LibraryBushouSelectMain : MonoBehaviour
{
	public KTUIListBox UI_List;

	public GameObject objUIListButton;

	public GameObject objDebugButton;

	public GameObject objText_GetNum;

	public ConstPlayerData DummyPlayerData;

	/// <summary>
	/// When true, SetData skips the sort-ID, platform and owned-only filters, keeps master-array
	/// order, and treats every entry as collected.
	/// </summary>
	private bool bDebugAllDisp;

	/// <summary>
	/// Detail view opened by DispDetail; while it is non-null no second one can be opened, until
	/// OnPlayerStatusExit clears it.
	/// </summary>
	private PlayerStatusList playerStatus;

	private const int NUM_PER_PAGE = 100;

	/// <summary>
	/// One pair per page: index 0 is the off dot and index 1 the on dot, both cloned from the
	/// sample objects in SetData.
	/// </summary>
	private GameObject[][] objSwitches;

	/// <summary>
	/// Page count, ceil(count / NUM_PER_PAGE): 250 entries give 3 pages, 0 entries give 0.
	/// </summary>
	private int nPages;

	private int nCurrentPage;

	public GameObject objPagerGroup;

	public GameObject objSwitchOnSample;

	public GameObject objSwitchOffSample;

	public GameObject objLeftButton;

	public GameObject objRightButton;

	public GameObject objPageNum;

	public GameObject objPageSelect;

	private PageSelect scriptPage;

	/// <summary>
	/// Only the entries shown as collected, in list order; handed to the detail view so it can
	/// swipe between them.
	/// </summary>
	public List<ConstPlayerData> DummyPlayerList = new List<ConstPlayerData>();

	/// <summary>
	/// Maps a position in DummyPlayerList to the page of AllPlayerList on which that entry appears.
	/// </summary>
	private Dictionary<int, int> PlayerPageIndex = new Dictionary<int, int>();

	/// <summary>
	/// Filtered and sorted entries, collected or not; each page is a slice of this list.
	/// </summary>
	private List<ConstPlayerData> AllPlayerList = new List<ConstPlayerData>();

	/// <summary>
	/// Above this page count the dots give way to a page-number text.
	/// </summary>
	private int nMaxSwitchPage = 99;

	public GameObject objMessageReciever { get; set; }

	protected int nPageStartIndex
	{
		get
		{
			return this.nCurrentPage * NUM_PER_PAGE;
		}
	}

	/// <summary>
	/// Exclusive end of the current page, clipped to the list size: with 250 entries page 2 ends at
	/// 250, not 300.
	/// </summary>
	protected int nPageEndIndex
	{
		get
		{
			return Math.Min((this.nCurrentPage + 1) * NUM_PER_PAGE, this.AllPlayerList.Count);
		}
	}

	private bool bUseSwitches
	{
		get
		{
			return this.nPages <= this.nMaxSwitchPage;
		}
	}

	private void OnDestroy()
	{
	}

	private void Start()
	{
		// SetData must run first because it computes nPages, which PageSelect needs below.
		this.SetData();
		this.objDebugButton.SetActive(false);
		if (this.objPageSelect != null)
		{
			this.scriptPage = this.objPageSelect.GetComponent<PageSelect>();
			// PageSelect counts pages from 1, this class from 0.
			this.scriptPage.nPage = this.nCurrentPage + 1;
			this.scriptPage.nMaxPage = this.nPages;
		}
	}

	private void Update()
	{
	}

	public void OnPushButton(string name)
	{
		// Names are split on '_': "Frame_<id>" opens details and "Button_Debug" toggles the debug
		// view; the arrow buttons are matched by full name.
		if (name.SplitName(0, '_') == "Frame")
		{
			this.DispDetail(name);
		}
		else if (name.SplitName(0, '_') == "Button")
		{
			if (name.SplitName(1, '_') == "Debug")
			{
				if (this.bDebugAllDisp)
				{
					this.bDebugAllDisp = false;
				}
				else
				{
					this.bDebugAllDisp = true;
				}
				// Back to the first page before rebuilding, since the new list may have fewer
				// pages than the current index.
				this.nCurrentPage = 0;
				this.SetData();
				if (this.objPageSelect != null && this.scriptPage != null)
				{
					// Pushes the new page and page count to PageSelect.
					this.scriptPage.nPage = this.nCurrentPage + 1;
					this.scriptPage.nMaxPage = this.nPages;
					this.scriptPage.ChangePage();
				}
			}
		}
		else if (name == "LeftButton")
		{
			this.PrevPage();
		}
		else if (name == "RightButton")
		{
			this.NextPage();
		}
	}

	protected void ChangePage()
	{
		// Converts PageSelect's 1-based page back to the 0-based index.
		this.nCurrentPage = this.scriptPage.nPage - 1;
		SetPage();
	}

	protected void PrevPage()
	{
		// Wraps around: with 3 pages, going back from page 0 lands on page 2.
		this.nCurrentPage = ((this.nCurrentPage - 1 >= 0) ? (this.nCurrentPage - 1) : (this.nPages - 1));
		SetPage();
	}

	protected void NextPage()
	{
		// Wraps to page 0 after the last page.
		this.nCurrentPage = ((this.nCurrentPage + 1 < this.nPages) ? (this.nCurrentPage + 1) : 0);
		SetPage();
	}

	protected void GoToPage(int page)
	{
		// Ignores the current page and out-of-range values, so nothing is rebuilt when the page
		// would not change.
		if (page != this.nCurrentPage && page >= 0 && page < this.nPages)
		{
			this.nCurrentPage = page;
			this.SetPage();
		}
	}

	public void OnPushButtonLong(string name)
	{
		// A long press on a frame acts like a short press.
		if (name.SplitName(0, '_') == "Frame")
		{
			this.DispDetail(name);
		}
	}

	public void OnPlayerStatusExit()
	{
		this.playerStatus = null;
	}

	private void DispDetail(string name)
	{
		if (this.playerStatus != null)
		{
			return;
		}
		// Reads the id from the second '_' part of the frame name, as set in SetPage, and uses it
		// as an index into ConstData's player array.
		int nID = name.SplitNameInt(1, '_');
		if (nID >= 0)
		{
			this.DummyPlayerData = ConstData.Instance.playerData[nID];
			// The detail view receives the whole collected list together with the chosen entry.
			this.playerStatus = KTUIRoot.PlayerStatusList(this.DummyPlayerList.ToArray(), this.DummyPlayerData, false, true, 4, base.gameObject, -1, true);
		}
	}

	private void SetData()
	{
		// All four collections are cleared so a rebuild after the debug toggle starts from
		// nothing.
		this.UI_List.DeleteAllItems();
		this.AllPlayerList.Clear();
		this.DummyPlayerList.Clear();
		this.PlayerPageIndex.Clear();
		int nDataNum = ConstData.Instance.playerData.Length;
		for (int i = 0; i < nDataNum; i++)
		{
			if (!(ConstData.Instance.playerData[i] == null))
			{
				if (ConstData.Instance.playerData[i].isValid())
				{
					if (!this.bDebugAllDisp)
					{
						if (ConstData.Instance.playerData[i].nSortID <= 0)
						{
							continue;
						}
						if (ConstData.Instance.playerData[i].nShowPlatform == 1)
						{
							continue;
						}
						// Entries marked show-only-when-owned stay hidden until their collection
						// flag, looked up here by array index, is set.
						if (ConstData.Instance.playerData[i].isShowOnlyHave && !GameData.Instance.collectionPlayerFlags.isSet(i))
						{
							continue;
						}
					}
					this.AllPlayerList.Add(ConstData.Instance.playerData[i]);
				}
			}
		}
		if (!this.bDebugAllDisp)
		{
			// Ascending by nSortID; the subtraction cannot overflow because every kept nSortID is
			// positive here. Debug mode keeps master-array order.
			this.AllPlayerList.Sort((ConstPlayerData a, ConstPlayerData b) => a.nSortID - b.nSortID);
		}
		int count = this.AllPlayerList.Count;
		int nGetNum = 0;
		// Only collected entries, or all in debug mode, get a DummyPlayerList slot, but j is still
		// the position in AllPlayerList. The page recorded is therefore the one SetPage shows the
		// entry on: collected entries at positions 5 and 120 give keys 0 and 1 mapped to pages 0
		// and 1.
		for (int j = 0; j < count; j++)
		{
			ConstPlayerData constPlayerData = this.AllPlayerList[j];
			int id = constPlayerData.id;
			if (GameData.Instance.collectionPlayerFlags.isSet(id) || this.bDebugAllDisp)
			{
				// The divisor must stay NUM_PER_PAGE, or detail swipes will jump to
				// the wrong page.
				this.PlayerPageIndex.Add(nGetNum++, Mathf.FloorToInt((float)j / NUM_PER_PAGE));
				this.DummyPlayerList.Add(constPlayerData);
			}
		}
		if (this.objText_GetNum != null)
		{
			// Shows the collected count over the listed count, for example 37/250.
			string msg = "登録数".Localize() + " " + nGetNum + "/" + count;
			this.objText_GetNum.ChangeText(msg);
		}
		// The pager parts are found by name under this object and cached in the serialized fields.
		GameObject desired_switch_on = base.gameObject.FindFromNameInChildWithCache("Point_On", ref this.objSwitchOnSample, int.MaxValue);
		GameObject desired_switch_off = base.gameObject.FindFromNameInChildWithCache("Point_Off", ref this.objSwitchOffSample, int.MaxValue);
		GameObject desired_left_button = base.gameObject.FindFromNameInChildWithCache("LeftButton", ref this.objLeftButton, int.MaxValue);
		GameObject desired_right_button = base.gameObject.FindFromNameInChildWithCache("RightButton", ref this.objRightButton, int.MaxValue);
		this.nPages = Mathf.CeilToInt((float)count / NUM_PER_PAGE);
		if (this.bUseSwitches)
		{
			// Dots from an earlier build are destroyed before new ones are made.
			if (this.objSwitches != null)
			{
				foreach (GameObject[] pageSwitches in this.objSwitches)
				{
					foreach (GameObject obj in pageSwitches)
					{
						UnityEngine.Object.Destroy(obj);
					}
				}
			}
			if (desired_switch_on != null && desired_switch_off != null)
			{
				this.objSwitches = new GameObject[this.nPages][];
				float widthFromBounds = desired_switch_on.GetComponent<SpriteRenderer>().bounds.size.x;
				// Centres the row of dots on x = 0: with width w and 3 pages the dots sit at -w, 0
				// and w.
				float fPosX = -widthFromBounds / 2f * (float)(this.nPages - 1);
				// Left arrow one width before the first dot, but never closer to the centre than
				// -2w; with 3 pages both give -2w, with 1 page -w loses to -2w.
				float fArrowX = Math.Min(fPosX - widthFromBounds, widthFromBounds * -2f);
				GameObject objPager = base.gameObject.FindFromNameInChildWithCache("PagerParts", ref this.objPagerGroup, int.MaxValue);
				// The samples are active only while cloning so the clones start active, and are
				// hidden again afterwards.
				desired_switch_on.SetActive(true);
				desired_switch_off.SetActive(true);
				for (int k = 0; k < this.nPages; k++)
				{
					this.objSwitches[k] = new GameObject[2];
					this.objSwitches[k][0] = UnityEngine.Object.Instantiate<GameObject>(desired_switch_off, new Vector3(fPosX, desired_switch_off.transform.localPosition.y, desired_switch_off.transform.localPosition.z), desired_switch_off.transform.localRotation);
					this.objSwitches[k][1] = UnityEngine.Object.Instantiate<GameObject>(desired_switch_on, new Vector3(fPosX, desired_switch_on.transform.localPosition.y, desired_switch_on.transform.localPosition.z), desired_switch_on.transform.localRotation);
					// Passing false keeps the computed position as the local position under
					// PagerParts.
					this.objSwitches[k][0].transform.SetParent(objPager.transform, false);
					this.objSwitches[k][1].transform.SetParent(objPager.transform, false);
					fPosX += widthFromBounds;
				}
				desired_switch_on.SetActive(false);
				desired_switch_off.SetActive(false);
				if (desired_left_button)
				{
					desired_left_button.transform.localPosition = new Vector3(fArrowX, desired_left_button.transform.localPosition.y, desired_left_button.transform.localPosition.z);
				}
				// After the loop fPosX is one width past the last dot, so the right arrow mirrors
				// the left one, again at least two widths from centre.
				fArrowX = Math.Max(fPosX, widthFromBounds * 2f);
				if (desired_right_button)
				{
					desired_right_button.transform.localPosition = new Vector3(fArrowX, desired_right_button.transform.localPosition.y, desired_right_button.transform.localPosition.z);
				}
				if (this.objPageNum)
				{
					this.objPageNum.SetActive(false);
				}
			}
		}
		else
		{
			// Beyond nMaxSwitchPage pages a "page/total" text replaces the dots and the arrows sit
			// at fixed positions.
			this.objPageNum.SetActive(true);
			this.objPageNum.ChangeText((this.nCurrentPage + 1) + "/" + this.nPages);
			if (desired_switch_on)
			{
				desired_switch_on.SetActive(false);
			}
			if (desired_switch_off)
			{
				desired_switch_off.SetActive(false);
			}
			if (desired_left_button)
			{
				desired_left_button.transform.localPosition = new Vector3(-0.8f, desired_left_button.transform.localPosition.y, desired_left_button.transform.localPosition.z);
			}
			if (desired_right_button)
			{
				desired_right_button.transform.localPosition = new Vector3(0.8f, desired_right_button.transform.localPosition.y, desired_right_button.transform.localPosition.z);
			}
		}
		// SetPage also refreshes the dots or the page text for the current page.
		this.SetPage();
	}

	private void RefreshPageSwitches()
	{
		// In dot mode only the current page shows its on dot; every other page shows its off dot.
		if (this.bUseSwitches)
		{
			for (int i = 0; i < this.nPages; i++)
			{
				if (i == this.nCurrentPage)
				{
					this.objSwitches[i][0].SetActive(false);
					this.objSwitches[i][1].SetActive(true);
				}
				else
				{
					this.objSwitches[i][0].SetActive(true);
					this.objSwitches[i][1].SetActive(false);
				}
			}
		}
		else
		{
			this.objPageNum.ChangeText((this.nCurrentPage + 1) + "/" + this.nPages);
		}
	}

	private void SetPage()
	{
		this.UI_List.DeleteAllItems();
		int nPageStartIndex = this.nPageStartIndex;
		// Takes up to 100 entries: with 250 entries, page 2 is GetRange(200, 50).
		List<ConstPlayerData> list = this.AllPlayerList.GetRange(nPageStartIndex, Math.Min(NUM_PER_PAGE, this.AllPlayerList.Count - nPageStartIndex));
		int count = list.Count;
		for (int i = 0; i < count; i++)
		{
			// Default press sound, switched to the error sound for placeholders.
			SE_ID se_id = SE_ID.Default;
			GameObject objItem = UnityEngine.Object.Instantiate<GameObject>(this.objUIListButton, new Vector3(0f, 0f, 0f), Quaternion.identity);
			PlayerFrameSN scriptFrame = objItem.GetComponent<PlayerFrameSN>();
			if (scriptFrame != null)
			{
				ConstPlayerData constPlayerData = list[i];
				int id = constPlayerData.id;
				// Collected entries get a real frame named "Frame_<id>", the form OnPushButton and
				// DispDetail parse.
				if (GameData.Instance.collectionPlayerFlags.isSet(id) || this.bDebugAllDisp)
				{
					objItem.name = "Frame_" + id;
					PlayerData playerData = new PlayerData();
					playerData.playerData = constPlayerData;
					scriptFrame.SetLibraryParts(true);
					scriptFrame.playerData = playerData;
				}
				else
				{
					// Uncollected entries show the empty placeholder and carry no player data.
					scriptFrame.playerData = null;
					scriptFrame.objFrame.SetActive(false);
					scriptFrame.objFrameNone.SetActive(true);
					se_id = SE_ID.ButtonError;
				}
				scriptFrame.UpdateItem();
				// Library frames never show the selected or disabled overlays.
				scriptFrame.objDisabler.SetActive(false);
				scriptFrame.objSelected.SetActive(false);
				scriptFrame.objSelectedText.SetActive(false);
				scriptFrame.objDisableText.SetActive(false);
			}
			KTUIListButton kTUIListButton = objItem.GetComponent<KTUIListButton>();
			// A prefab without a list button has its plain button swapped for one; the press sound
			// chosen above is applied only to such added buttons.
			if (kTUIListButton == null)
			{
				KTUIButton component2 = objItem.GetComponent<KTUIButton>();
				if (component2 != null)
				{
					UnityEngine.Object.Destroy(component2);
				}
				kTUIListButton = objItem.AddComponent<KTUIListButton>();
				kTUIListButton.se_ButtonDown = se_id;
			}
			// Long touch lets a held press reach OnPushButtonLong.
			kTUIListButton.mouseProcessType = MouseProcessType.LongTouch;
			kTUIListButton.messageReciever = base.gameObject;
			if (kTUIListButton != null)
			{
				kTUIListButton.messageReciever = base.gameObject;
			}
			this.UI_List.AddListItem(objItem);
		}
		this.UI_List.ScrollToTop();
		this.RefreshPageSwitches();
	}

	private static int CompareBySortID(ConstPlayerData a, ConstPlayerData b)
	{
		// Ascending by nSortID, the same order as the sort lambda in SetData.
		return a.nSortID - b.nSortID;
	}

	protected void OnPlayerStatusSwipe(bool isRight)
	{
		if (this.playerStatus != null)
		{
			// activeIndex is a position in DummyPlayerList, which PlayerPageIndex maps to a list
			// page, so the list behind the detail view follows the swipe.
			int page = this.PlayerPageIndex[this.playerStatus.activeIndex];
			if (page != this.nCurrentPage)
			{
				this.GoToPage(page);
			}
		}
	}
}
