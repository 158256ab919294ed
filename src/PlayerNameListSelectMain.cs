/*
 * Shows a sorted list of player buttons in a KTUIList and forwards the chosen player to `parent`.
 * MakePlayerNameList clears old items, queues each player through AddListButton, then calls
 * FinishAdd. FinishAdd sorts the queue and creates one button per entry. Presses come back to
 * OnPushButton by button name.
 */
using UnityEngine;
using System.Collections;

public class PlayerNameListSelectMain : MonoBehaviour {

	public KTUIList UI_List;
	public GameObject objListUIButton;

	public GameObject parent;

	public GameObject objFilter;

	public GameObject objMessageReciever
	{
		get;
		set;
	}

	private ArrayList addItemList = new ArrayList();

	private class AddItemListItems : System.IComparable {
		public ConstPlayerData playerData;
		public AddItemListItems(ConstPlayerData playerData) {
			this.playerData = playerData;
		}
		
		/// <summary>
		/// Higher nRare sorts first, then rubi ascending: this at rare 5 against rare 3 returns 3-5
		/// = -2, so this comes earlier. A non-item argument makes this compare as greater.
		/// </summary>
		public int CompareTo(object obj) 
		{
			var item = obj as AddItemListItems;
			if( item != null )
			{
				if(this.playerData.nRare == item.playerData.nRare) {
					return string.Compare(this.playerData.rubi, item.playerData.rubi);
				} else {
					return item.playerData.nRare - this.playerData.nRare;
				} 
				
			}
			else
			{
				return(1);
			}
			
		}
	}

	// Use this for initialization
	void Awake () {
	
	}
	
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void AddListButton(ConstPlayerData playerData) {

		addItemList.Add(new AddItemListItems(playerData));
	}
	
	public void FinishAdd( string buttonName ) {

		addItemList.Sort();

		for(int i = 0;i < addItemList.Count;i++) {
			AddItemListItems addItem = addItemList[i] as AddItemListItems;

			GameObject item = Instantiate( objListUIButton, new Vector3( 0, 0, 0 ), Quaternion.identity )as GameObject;
			// Names like PlayerName_0 let OnPushButton find the pressed button by name.
			item.name = buttonName + "_" + i;
			PlayerNameButton button = item.GetComponentInChildren<PlayerNameButton>();
			button.playerData = addItem.playerData;
			
			button.messageReciever = this.gameObject;
			item.GetComponent<KTUIListButton>().messageReciever = this.gameObject;
			UI_List.AddListItem( item );
		}
	}
	
	public void MakePlayerNameList(ConstPlayerData[] playerList) {
		
		ClearList();
		
		foreach(ConstPlayerData playerData in playerList) {

			AddListButton(playerData);
		}

		FinishAdd("PlayerName");
	}
	
	// リスト初期化
	public void ClearList()
	{
		UI_List.DeleteAllItems();
		// The queue is emptied only here, so each MakePlayerNameList rebuilds the list from
		// scratch.
		addItemList = new ArrayList();
	}
	
	// リスト更新
	public void RefreshList()
	{
		UI_List.RefreshAllItems();
	}
	
	// Method called when pushing a button
	public void OnPushButton(string name){

		if ("Cancel" == name) {
			//Close
			gameObject.Close();
		}

		// Opens a new filter dialog with the same parent and closes this list.
		if(name == "Sort") {
			GameObject filter = GameObject.Instantiate(objFilter);
			var filterScript = filter.GetComponent<PlayerNameFilter>();
			filterScript.parent = parent;
			gameObject.Close();
		}
		
		// Any name containing PlayerName matches, including the generated item names; the list
		// closes whether or not the button is found.
		if (name.Contains("PlayerName")) {
			var targetObj = gameObject.FindFromNameInChild(name);
			if(targetObj) {
				ConstPlayerData playerData = targetObj.GetComponentInChildren<PlayerNameButton>().playerData;
				// `parent` must have an OnPlayerSelect method to receive the player through
				// SendMessage.
				parent.SendMessage("OnPlayerSelect",playerData);
			}
			gameObject.Close();
		}
	}
	//Method called when pushing a long time button
	public void OnPushButtonLong(string name){

	}
}
