/*
 * Runs a dialog for finding player records, either by hiragana reading or by power. The tab
 * choice, job filter bits and selected power are static, so they carry over to the next instance
 * of the dialog. Button_Search validates the name input, then builds a filtered list from
 * activeLeaderIDs if set or from the released player list otherwise. It hands that list to a
 * PlayerNameListSelectMain, new from playerNameList or the existing playerListObj, and closes. The
 * power list is filled in Awake with this object as its receiver.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class PlayerNameFilter : MonoBehaviour {

	public GameObject objTabs;
	public GameObject NameSearchGroup;
	public GameObject PowerSearchGroup;

	public GameObject playerNameList;
	public GameObject parent;
	public GameObject playerListObj;

	enum ETabState : int {
		eName,
		ePower,
	}
	static ETabState tabState = ETabState.eName;

	/// <summary>
	/// Job filter bits: bit i set means job i+1 is included; 0 means no job filtering.
	/// </summary>
	static int narrowType = 0;

	[HideInInspector]
	public static int selectedPower = 1;

	/// <summary>
	/// When non-null, the search runs only over these IDs instead of the released list;
	/// PlayerTweetSearch fills it from a network response.
	/// </summary>
	[HideInInspector]
	public static int[] activeLeaderIDs;

	public GameObject[] objJobIcons;

	public KTUIButton buttonTabName;
	public KTUIButton buttonTabPower;

	public GameObject objTabNameText;
	public GameObject objTabPowerText;

	// Use this for initialization
	void Awake () {
		GeneralPlayerList glist = PowerSearchGroup.GetComponent<GeneralPlayerList>();
		glist.SetItems(CreatePowerList(),selectedPower);
		glist.objectReciever = gameObject;
	}

	// Use this for initialization
	void Start () {

		// An empty inspector array is replaced so the cached lookups below have four slots to
		// fill.
		if(objJobIcons.Length == 0) {
			objJobIcons = new GameObject[4];
		}

		for(int i = 0;i < 4;i++) {
			// e.g. narrowType 5 (binary 101) lights Icon1 and Icon3 and greys Icon2 and Icon4.
			if(narrowType != 0 && (1 << i & narrowType) > 0) {
				gameObject.FindFromNameInChildWithCache("Icon" + (i + 1).ToString(),ref objJobIcons[i]).SetObjectColor(Color.white );
			} else {
				gameObject.FindFromNameInChildWithCache("Icon" + (i + 1).ToString(),ref objJobIcons[i]).SetObjectColor(SortSetting.DisableColor);
			}
		}

		SetTab();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetTab() {
		// Assigned references are used directly; unassigned ones are found by name under objTabs.
		// The active tab's button is disabled and its text darkened, and the other tab is
		// re-enabled.
		switch(tabState) {
		case ETabState.eName:
			NameSearchGroup.SetActive(true);
			PowerSearchGroup.SetActive(false);

			if(buttonTabName) {
				buttonTabName.disable = true;
			} else {
				objTabs.FindFromNameInChild("Tab_Name").GetComponent<KTUIButton>().disable = true;
			}

			if(objTabNameText) {
				objTabNameText.SetObjectColor(GameColor.Dark);
			} else {
				objTabs.FindFromNameInChild("Tab_Name").FindFromNameInChild("Text").SetObjectColor(GameColor.Dark);
			}

			if(buttonTabPower) {
				buttonTabPower.disable = false;
			} else {
				objTabs.FindFromNameInChild("Tab_Power").GetComponent<KTUIButton>().disable = false;
			}

			if(objTabPowerText) {
				objTabPowerText.SetObjectColor(GameColor.FixText);
			} else {
				objTabs.FindFromNameInChild("Tab_Power").FindFromNameInChild("Text").SetObjectColor(GameColor.FixText);
			}
			break;
		case ETabState.ePower:
			NameSearchGroup.SetActive(false);
			PowerSearchGroup.SetActive(true);


			if(buttonTabName) {
				buttonTabName.disable = false;
			} else {
				objTabs.FindFromNameInChild("Tab_Name").GetComponent<KTUIButton>().disable = false;
			}

			if(objTabNameText) {
				objTabNameText.SetObjectColor(GameColor.FixText);
			} else {
				objTabs.FindFromNameInChild("Tab_Name").FindFromNameInChild("Text").SetObjectColor(GameColor.FixText);
			}

			if(buttonTabPower) {
				buttonTabPower.disable = true;
			} else {
				objTabs.FindFromNameInChild("Tab_Power").GetComponent<KTUIButton>().disable = true;
			}

			if(objTabPowerText) {
				objTabPowerText.SetObjectColor(GameColor.Dark);
			} else {
				objTabs.FindFromNameInChild("Tab_Power").FindFromNameInChild("Text").SetObjectColor(GameColor.Dark);
			}
			break;
		}
	}

	// Method called when pushing a button
	public void OnPushButton(string name){

		if ("Cancel" == name) {
			//Close
			gameObject.Close();
		}

		if(name == "Tab_Name") {
			tabState = ETabState.eName;
			SetTab();
		}

		if(name == "Tab_Power") {
			tabState = ETabState.ePower;
			SetTab();
		}

		// For names like JobIcon3, the one character after the prefix is parsed as the job number,
		// which must be 1–4 to index objJobIcons; the press toggles that job's bit and icon color.
		if(name.Length >= 7 && name.Substring(0,7) == "JobIcon") {
			int job = int.Parse(name.Substring(7,1));
			// Subtraction binds tighter than shift and shift tighter than &, so this reads (1 <<
			// (job-1)) & narrowType.
			if((1 << job - 1 & narrowType) > 0) {
				gameObject.FindFromNameInChildWithCache("Icon" + job.ToString(),ref objJobIcons[job - 1]).SetObjectColor(SortSetting.DisableColor);
				narrowType &= ~(1 << job - 1);
			} else {
				gameObject.FindFromNameInChildWithCache("Icon" + job.ToString(),ref objJobIcons[job - 1]).SetObjectColor(Color.white );
				narrowType |= (1 << job - 1);
			}
		}

		if ("Button_Search" == name) {

			// An empty name is rejected here first because the regex below also matches the empty
			// string.
			if(tabState == ETabState.eName && NameSearchGroup.GetComponent<KTUIEditBox>().text.Length <= 0) {
				KTUIYesNo.Blocked yn = new KTUIYesNo.Blocked();
				StartCoroutine(yn.Message("武将名が入力されていません。\nひらがなで入力してください。".Localize()));
				return;
			}
			
			// Only characters in the range あ through ん pass; spaces, katakana and kanji fail.
			if(tabState == ETabState.eName && !Regex.IsMatch(NameSearchGroup.GetComponent<KTUIEditBox>().text,"^[あ-ん]*$")) {
				KTUIYesNo.Blocked yn = new KTUIYesNo.Blocked();
				StartCoroutine(yn.Message("ひらがなで入力してください。".Localize()));
				return;
			}


			ConstPlayerData[] list = SearchPlayerList();
			if(list.Length > 0) {
				GameObject listObj;
				// If playerListObj is null, a new list window is created and opened; otherwise the
				// existing one is refilled.
				if(playerListObj == null) {
					listObj = Instantiate(playerNameList) as GameObject;
					listObj.Open();
				} else {
					listObj = playerListObj;
				}
				//// リストを更新するために
				var refresh = listObj.GetComponent<PlayerNameListSelectMain>();
				refresh.MakePlayerNameList(list);
				refresh.parent = parent;
				// The dialog closes only when results exist; with no matches it stays open after
				// the message.
				gameObject.Close();
			} else {
				KTUIYesNo.Blocked yn = new KTUIYesNo.Blocked();
				StartCoroutine(yn.Message("条件を満たす武将が見つかりませんでした。".Localize()));
			}
		}
	}
	//Method called when pushing a long time button
	public void OnPushButtonLong(string name){

	}

	public void OnSelectPowerList(int power) {
		selectedPower = power;
	}

	SortSetting.Item[] CreatePowerList() {
		List<SortSetting.Item> list = new List<SortSetting.Item>();
		foreach(ConstPowerListData data in ConstPowerListData.GetReleasedList()) {
			list.Add(new SortSetting.Item(data.id,data.name));
		}

		return list.ToArray();
	}

	/// <summary>
	/// Applies the job mask, then either the reading substring test (spaces removed from rubi) or
	/// the power equality test, depending on the tab. Both branches filter the same way and differ
	/// only in the source list.
	/// </summary>
	ConstPlayerData[] SearchPlayerList() {
		var list = new List<ConstPlayerData>();

		if (activeLeaderIDs != null) {
			
			foreach(var id in activeLeaderIDs) {
				
				// IDs that give a null entry are skipped.
				ConstPlayerData data = ConstData.Instance.playerData[id];
				
				if(data == null) {
					continue;
				}
				
				//New Filter
				if(narrowType > 0 && ((data.GetJobAsNarrowByte() & narrowType) == 0)) {
					continue;
				}

				if(tabState == ETabState.eName && !(data.rubi.Replace(" ", "")).Contains(NameSearchGroup.GetComponent<KTUIEditBox>().text)) {
					continue;
				}
				
				if(tabState == ETabState.ePower && data.nPowerID != selectedPower) {
					continue;
				}
				
				list.Add(data);
			}
		} else {
			
			foreach(ConstPlayerData data in ConstPlayerData.GetReleasedList(true)) {

				//New Filter
				if(narrowType > 0 && ((data.GetJobAsNarrowByte() & narrowType) == 0)) {
					continue;
				}

				if(tabState == ETabState.eName && !(data.rubi.Replace(" ", "")).Contains(NameSearchGroup.GetComponent<KTUIEditBox>().text)) {
					continue;
				}
				
				if(tabState == ETabState.ePower && data.nPowerID != selectedPower) {
					continue;
				}
				
				list.Add(data);
			}
		}
		
		return list.ToArray();		
	}

}
