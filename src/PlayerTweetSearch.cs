/*
 * Collects search criteria (player, power, job, level range and passive skill) and passes them to
 * YahooTweetSearch.SearchLeader on Button_Search. Each criterion is picked in its own window:
 * filter dialog, GeneralPlayerList or AutoCompleteList. That window calls the matching OnSelect
 * method here, and zero is shown as the all option. Choosing a player fixes power and job from
 * that player and locks their buttons through playerChosen until the player button clears it.
 * PlayerSearch first fetches the active leader list, so the filter dialog searches only those IDs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerTweetSearch : MonoBehaviour {

	public GameObject objFilter;
	
	public GameObject playerSearchButton;
	public PlayerNameButton playerNameButton;

	public GameObject powerText;
	public GameObject powerList;

	public GameObject levelText;
	public GameObject levelList;

	public GameObject passiveText;
	public GameObject passiveSearcher;

	/// <summary>
	/// Every selection starts at 0, which the lists present as the all entry.
	/// </summary>
	private int selectedPlayer = 0, selectedPower = 0, selectedLevel = 0, selectedPassive = 0;
	private int selectedJob = 0;

	public GameObject objPowerButton;

	public GameObject[] objJobIcons;
	public GameObject[] objIcons;

	private bool __playerChosen = false;
	/// <summary>
	/// Setting this disables or enables the power button and all four job buttons together; true
	/// locks them.
	/// </summary>
	private bool playerChosen {
		get {
			return __playerChosen;
		}
		set {
			
			__playerChosen = value;
			
			gameObject.FindFromNameInChildWithCache("PowerButton",ref objPowerButton).GetComponent<KTUIButton>().disable = value;
			
			gameObject.FindFromNameInChildWithCache("JobIcon1",ref objJobIcons[0]).GetComponent<KTUIButton>().disable = value;
			gameObject.FindFromNameInChildWithCache("JobIcon2",ref objJobIcons[1]).GetComponent<KTUIButton>().disable = value;
			gameObject.FindFromNameInChildWithCache("JobIcon3",ref objJobIcons[2]).GetComponent<KTUIButton>().disable = value;
			gameObject.FindFromNameInChildWithCache("JobIcon4",ref objJobIcons[3]).GetComponent<KTUIButton>().disable = value;
		}
	}

	// Use this for initialization
	void Awake () {

		Debug.Log(NetConf.Instance.SSL_URL);
	}

	// Use this for initialization
	void Start () {

		// Empty inspector arrays get four slots so the cached name lookups can store what they
		// find.
		if(objJobIcons.Length == 0) {
			objJobIcons = new GameObject[4];
		}

		if(objIcons.Length == 0) {
			objIcons = new GameObject[4];
		}

		RefreshJobIcons();

		gameObject.Open();

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	// Method called when pushing a button
	public IEnumerator OnPushButton(string name){

		if ("Cancel" == name) {
			//Close
			gameObject.Close();
		}

		if ("Button_Search" == name) {

			YahooTweetSearch.SearchLeader(selectedPlayer,selectedPower,selectedJob,selectedLevel,selectedPassive);
			gameObject.Close();
		}

		if (name == "PlayerSearch") {

			AsyncProcess asyncActiveLeader = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetData_ActiveLeaderList,NetworkRecieveData_GetData>(new NetworkSendData_GetData_ActiveLeaderList()));

			yield return asyncActiveLeader.WaitEnd();

			// If the request fails, activeLeaderIDs keeps its earlier value and the filter dialog
			// still opens.
			if(asyncActiveLeader.isSuccess) {
				var res_getLeader = asyncActiveLeader.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetData>;
				GameData.NetworkData networkData = res_getLeader.recieveData.gd;
				PlayerNameFilter.activeLeaderIDs = networkData.all;
			}

			GameObject filter = GameObject.Instantiate(objFilter);

			var script = filter.GetComponent<PlayerNameFilter>();
			script.parent = gameObject;
			filter.Open();
		}

		// Clears the chosen player along with the job and power it set, unlocks their buttons, and
		// creates a filter dialog with this object as parent.
		if(name == "PlayerNameButton") {
			playerNameButton.gameObject.SetActive(false);
			playerSearchButton.SetActive(true);
			playerChosen = false;
			selectedPlayer = 0;
			selectedJob = 0;
			OnSelectPowerList(0);
			RefreshJobIcons();
			GameObject filter = GameObject.Instantiate(objFilter);
			var script = filter.GetComponent<PlayerNameFilter>();
			script.parent = gameObject;
		}

		if(name == "PowerButton") {
			GameObject alist = Instantiate(powerList) as GameObject;
			GeneralPlayerList gl = alist.GetComponent<GeneralPlayerList>();
			gl.SetItems(CreatePowerList(),selectedPower);
			gl.objectReciever = gameObject;
			gl.methodSelected = "OnSelectPowerList";
			gl.Title = "所属選択".Localize();
			gl.closeOnSelect = true;
			alist.Open();
		}

		if(name == "LevelButton") {
			GameObject llist = Instantiate(levelList) as GameObject;
			GeneralPlayerList lgl = llist.GetComponent<GeneralPlayerList>();
			lgl.SetItems(CreateLevelList(),selectedLevel);
			lgl.objectReciever = gameObject;
			lgl.useLarge = true;
			lgl.methodSelected = "OnSelectLevelList";
			lgl.Title = "レベル選択".Localize();
			lgl.closeOnSelect = true;
			llist.Open();
		}

		if(name == "PassiveButton") {
			GameObject slist = Instantiate(passiveSearcher) as GameObject;
			AutoCompleteList script = slist.GetComponent<AutoCompleteList>();
			script.itemList = CreatePassiveList();
			script.objMessageReciever = gameObject;
			script.messageMethod = "OnSelectPassive";
			script.Title = "特性検索".Localize();
		}

		if(name.Contains("JobIcon")) {
			// Reads the digit after the seven-character JobIcon prefix; pressing the already
			// selected job clears it to 0.
			int job = int.Parse(name.Substring(7,1));

			selectedJob = (selectedJob == job) ? 0 : job;

			RefreshJobIcons();

		}
	}

	//Method called when pushing a long time button
	public void OnPushButtonLong(string name){

	}

	public void RefreshJobIcons() {
		for(int i = 1;i <= 4;i++) {
			if(i == selectedJob) {
				gameObject.FindFromNameInChildWithCache("Icon" + i.ToString(),ref objIcons[i - 1]).SetObjectColor(Color.white);
			} else {
				gameObject.FindFromNameInChildWithCache("Icon" + i.ToString(),ref objIcons[i - 1]).SetObjectColor(SortSetting.DisableColor);
			}
		}
	}

	public void OnPlayerSelect(ConstPlayerData playerData) {
		playerNameButton.playerData = playerData;
		playerNameButton.Refresh();
		playerNameButton.gameObject.SetActive(true);
		playerSearchButton.SetActive(false);
		selectedPlayer = playerData.id;
		selectedPower = playerData.nPowerID;
		powerText.ChangeText(ConstData.Instance.powerList[selectedPower].name);
		// Job IDs map to icons in blocks of 50: 0–49 gives 1, 50–99 gives 2, and 120 / 50 + 1 = 3.
		selectedJob = playerData.nJobID / 50 + 1;
		RefreshJobIcons();
		playerChosen = true;
	}

	SortSetting.Item[] CreatePowerList() {
		List<SortSetting.Item> list = new List<SortSetting.Item>();
		list.Add(new SortSetting.Item(0,"全て".Localize()));
		foreach(ConstPowerListData data in ConstPowerListData.GetReleasedList()) {
			list.Add(new SortSetting.Item(data.id,data.name));
		}

		return list.ToArray();
	}

	public void OnSelectPowerList(int power) {
		selectedPower = power;

		if(selectedPower > 0) {
			powerText.ChangeText(ConstData.Instance.powerList[selectedPower].name);
		} else {
			powerText.ChangeText("全て".Localize());
		}
	}

	SortSetting.Item[] CreateLevelList() {
		List<SortSetting.Item> list = new List<SortSetting.Item>();
		list.Add(new SortSetting.Item(0,"全て".Localize()));

		// Adds ten entries with values 10 through 100, each labeled as the range ending there,
		// e.g. 30 is labeled 21～30.
		for(int i = 10;i <= 100;i += 10) {
			list.Add(new SortSetting.Item(i,FormLevelRangeString(i)));
		}

		return list.ToArray();
	}

	string FormLevelRangeString(int level) {
		return (level-9).ToString() + "～" + level.ToString();
	}

	public void OnSelectLevelList(int level) {
		selectedLevel = level;

		if(selectedLevel > 0) {
			levelText.ChangeText(FormLevelRangeString(level));
		} else {
			levelText.ChangeText("全て".Localize());
		}
	}

	AutoCompleteButton.Item[] CreatePassiveList() {
		List<AutoCompleteButton.Item> list = new List<AutoCompleteButton.Item>();
		foreach(ConstPassiveSkill data in ConstPassiveSkill.GetReleasedList(true)) {
			list.Add(new AutoCompleteButton.Item(data.id,data.name,data.rubi));
		}
		
		return list.ToArray();
	}

	public void OnSelectPassive(int id) {
		selectedPassive = id;

		// An id of 0 or less shows the all label instead of a skill name.
		if(selectedPassive > 0) {
			passiveText.ChangeText(ConstData.Instance.passiveSkill[selectedPassive].name);
		} else {
			passiveText.ChangeText("全て".Localize());
		}
	}
}
