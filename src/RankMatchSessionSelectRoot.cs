/*
 * Runs a session list screen with three tabs, Pending, Entered and All, each backed by its own
 * list object. On awake it hooks the help message, applies the default All tab, and shows the
 * remaining entry count when the rank match event is valid. OnUpdate then waits for overlayUIRoot
 * to be assigned and copies it and objectReciever into each list's RankMatchSessionSelect. Tab
 * presses change tabState and re-run SetTab. The Back button builds an event detail view from a
 * prefab and opens it through the overlay.
 */
using UnityEngine;

public class RankMatchSessionSelectRoot : ExMonoBehaviour
{
	/// <summary>
	/// SetTab handles every value; All is the initial state set on tabState below.
	/// </summary>
	public enum ETabState
	{
		Pending,
		Entered,
		All,
	}


	// Prefab
	public GameObject prefabEventDetail = null;

	// Object
	public GameObject objRestNum = null;
	public KTUIButton tabPending = null;
	public KTUIButton tabEntered = null;
	public KTUIButton tabAll = null;
	public GameObject objPendingList = null;
	public GameObject objEnteredList = null;
	public GameObject objAllList = null;

	/// <summary>
	/// Both references are passed on to the child lists and to the event detail view; OnUpdate does
	/// nothing until overlayUIRoot is non-null.
	/// </summary>
	public GameObject objectReciever = null; //root
	public HomeOverlayUIRoot overlayUIRoot = null;

	// state
	private bool rootSet = false;
	protected System.Collections.Generic.List<RankMatchSessionData> currList = new System.Collections.Generic.List<RankMatchSessionData>();
	public ETabState tabState = ETabState.All;
	
	
	protected override void OnAwake()
	{
		base.OnAwake();

		Hook_HelpMessage();
		rootSet = false;
		SetTab();

		// The text is changed only when the event is valid: it shows the entry count when a next
		// session exists and is cleared otherwise. An invalid event leaves the text as it was.
		if (GameWorkData.Instance.rankMatchEvent.isValid())
		{
			if (GameWorkData.Instance.rankMatchEvent.rNextSession != null)
			{
				objRestNum.ChangeText(string.Format("エントリー残数 {0}回".Localize(), GameWorkData.Instance.rankMatchEvent.nUserEntries.ToString()));
			}
			else
			{
				objRestNum.ChangeText(string.Empty);
			}
		}
	}
	protected override void OnUpdate()
	{
		base.OnUpdate();

		// Example: if objEnteredList has no RankMatchSessionSelect, rootSet returns to false, and
		// on the next frame all three lists are assigned again. Lists that are null are skipped
		// and do not block completion.
		if (rootSet == false)
		{
			if (overlayUIRoot != null)
			{
				// Optimistically marked done; any assigned list without the component below sets
				// it back to false.
				rootSet = true;

				if (objPendingList)
				{
					RankMatchSessionSelect script = objPendingList.GetComponent<RankMatchSessionSelect>();
					if (script)
					{
						script.objectReciever = objectReciever;
						script.overlayUIRoot = overlayUIRoot;
					}
					else
					{
						rootSet = false;
					}
				}
				if (objEnteredList)
				{
					RankMatchSessionSelect script = objEnteredList.GetComponent<RankMatchSessionSelect>();
					if (script)
					{
						script.objectReciever = objectReciever;
						script.overlayUIRoot = overlayUIRoot;
					}
					else
					{
						rootSet = false;
					}
				}
				if (objAllList)
				{
					RankMatchSessionSelect script = objAllList.GetComponent<RankMatchSessionSelect>();
					if (script)
					{
						script.objectReciever = objectReciever;
						script.overlayUIRoot = overlayUIRoot;
					}
					else
					{
						rootSet = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// The selected tab's button is disabled with Dark text, the others are enabled with FixText,
	/// and only its list object is active. Every reference is null-checked, so unassigned objects
	/// are skipped.
	/// </summary>
	public void SetTab()
	{
		switch(tabState)
		{
			case ETabState.Pending:
				{
					if (tabPending)
					{
						tabPending.disable = true;
						tabPending.SetButtonTextColor(GameColor.Dark);
					}
					if (tabEntered)
					{
						tabEntered.disable = false;
						tabEntered.SetButtonTextColor(GameColor.FixText);
					}
					if (tabAll)
					{
						tabAll.disable = false;
						tabAll.SetButtonTextColor(GameColor.FixText);
					}
					if (objPendingList)
					{
						objPendingList.SetActive(true);
					}
					if (objEnteredList)
					{
						objEnteredList.SetActive(false);
					}
					if (objAllList)
					{
						objAllList.SetActive(false);
					}
				}
				break;

			case ETabState.Entered:
				{
					if (tabPending)
					{
						tabPending.disable = false;
						tabPending.SetButtonTextColor(GameColor.FixText);
					}
					if (tabEntered)
					{
						tabEntered.disable = true;
						tabEntered.SetButtonTextColor(GameColor.Dark);
					}
					if (tabAll)
					{
						tabAll.disable = false;
						tabAll.SetButtonTextColor(GameColor.FixText);
					}
					if (objPendingList)
					{
						objPendingList.SetActive(false);
					}
					if (objEnteredList)
					{
						objEnteredList.SetActive(true);
					}
					if (objAllList)
					{
						objAllList.SetActive(false);
					}
				}
				break;

			case ETabState.All:
				{
					if (tabPending)
					{
						tabPending.disable = false;
						tabPending.SetButtonTextColor(GameColor.FixText);
					}
					if (tabEntered)
					{
						tabEntered.disable = false;
						tabEntered.SetButtonTextColor(GameColor.FixText);
					}
					if (tabAll)
					{
						tabAll.disable = true;
						tabAll.SetButtonTextColor(GameColor.Dark);
					}
					if (objPendingList)
					{
						objPendingList.SetActive(false);
					}
					if (objEnteredList)
					{
						objEnteredList.SetActive(false);
					}
					if (objAllList)
					{
						objAllList.SetActive(true);
					}
				}
				break;
		}
	}
	/// <summary>
	/// The Back check and the tab checks are separate ifs, so every test runs for each press.
	/// </summary>
	protected void OnPushButton(string name)
	{
		if (name == "Back")
		{
			// The detail view becomes a sibling of this object under the same parent and receives
			// the same receiver and overlay. Its position is reset before the overlay opens it,
			// titled with the event name. This object is not closed here.
			GameObject objEventDetail = GameObject.Instantiate(prefabEventDetail) as GameObject;
			objEventDetail.transform.parent = gameObject.transform.parent;

			RankMatchEventDetail script = objEventDetail.GetComponent<RankMatchEventDetail>();
			script.objectReciever = objectReciever;
			script.overlayUIRoot = overlayUIRoot;
			objEventDetail.transform.localPosition = Vector3.zero;

			overlayUIRoot.OpenUI(objEventDetail, GameWorkData.Instance.rankMatchEvent.sEventName, false, false);
		}


		// Tabs are matched by their button's GameObject name, so the pressed button must report
		// its own object name.
		if (tabPending != null && name == tabPending.name)
		{
			tabState = ETabState.Pending;
			SetTab();
		}
		if (tabEntered != null && name == tabEntered.name)
		{
			tabState = ETabState.Entered;
			SetTab();
		}
		if (tabAll != null && name == tabAll.name)
		{
			tabState = ETabState.All;
			SetTab();
		}
	}
	public override string GetHelpMessage()
	{
		return "結果を確認したい作戦を選択してください。".Localize();
	}
}
