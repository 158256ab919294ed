/*
 * Shows a scrollable confirmation list of players, equipment and consumables, then reports the
 * user's choice to objReciever. InitializeList stores the three arrays and rebuilds the list, so
 * all three must be non-null before it is called. RefreshList clears the list and adds players
 * first. It then pads blank spaces so the items start after the player rows, and adds equipment,
 * then consumables, before scrolling to the top. Decide and Cancel send okMethod or noMethod and
 * then remove the window.
 */
using UnityEngine;
using System.Collections;

public class BattleRewardSelectYesNo : MonoBehaviour
{
	public GameObject objReciever{
		set ;get ;
	}

	// AttachedObject
	public KTUIListBox UIList;
	public GameObject objText;
	public GameObject objUIListButtonPlayer;
	public GameObject objUIListButtonConsumable;
	public GameObject objUIListButtonEquip;
	public GameObject objDecide;
	public GameObject objCancel;

	// DataObject
	private PlayerData[] playerDataList;
	private EquipItemData[] equipDataList;
	private ConsumableData[] consumeDataList;

	// Methods
	private string okMethod = "OnConfirmRewardSell";
	private string noMethod = "OnCancelRewardSell";
		
	public void InitializeList( PlayerData[] aPlayers , EquipItemData[] aEquip , ConsumableData[] aConsumables )
	{
		playerDataList = aPlayers;
		equipDataList = aEquip;
		consumeDataList = aConsumables;

		RefreshList();
	}

	/// <summary>
	/// Must be run through StartCoroutine; it turns on the Decide button's enable flag after the
	/// given delay.
	/// </summary>
	IEnumerator EnableDecideAfter( float seconds )
	{
		yield return new WaitForSeconds(seconds);
		objDecide.GetComponent<KTUIButton>().enable = true;
	}

	void RefreshList()
	{
		UIList.DeleteAllItems();
		
		foreach( PlayerData player in playerDataList ){
			GameObject obj = Instantiate(objUIListButtonPlayer ,new Vector3(0f,0f,0f) , Quaternion.identity ) as GameObject;
			KTUIListBox.ReplaceButtonWithListButton( obj,this.gameObject);

			// Only players whose instance has a PlayerFrameSN are named, configured and added to
			// the list.
			PlayerFrameSN frame = obj.GetComponent<PlayerFrameSN>();
			if( frame != null ){
				obj.name = "Frame_" + player.uniqueID.ToString();
				frame.playerData = player;
				frame.SetBattleDropItemParts( true );
				frame.objSelectedText.SetActive(false);
				frame.objSelected.SetActive(false);
				frame.objDisableText.SetActive(false);
				frame.objDisabler.SetActive(false);
				UIList.AddListItem(obj);
				
			}
			
		}
		//完全に2列化
		if(playerDataList.Length > 0){
			// Padding count is lineItems minus the remainder, plus one full line. With lineItems 2
			// and 3 players it adds 2-1+2 = 3 spaces. With 4 players the remainder is 0, so the
			// else branch adds 2.
			if(playerDataList.Length % UIList.lineItems > 0){
				for( int i = 0; i < UIList.lineItems - playerDataList.Length % UIList.lineItems + UIList.lineItems; i++ ){
					UIList.AddSpace( 0.2f );
				}
			}else{
				for( int i = 0; i < UIList.lineItems; i++ ){
					UIList.AddSpace( 0.2f );
				}
			}
		}
		// Set after the player section and its padding have been added.
		UIList.itemSpace = -0.2f;

		foreach( EquipItemData equip in equipDataList ){
			GameObject obj = Instantiate(objUIListButtonEquip ,new Vector3(0f,0f,0f) , Quaternion.identity) as GameObject;
			KTUIListBox.ReplaceButtonWithListButton( obj , this.gameObject);
			EquipItemFrame_SS frame = obj.GetComponent<EquipItemFrame_SS>();
			frame.equipItemData = equip;
			UIList.AddListItem(obj);
		}
		foreach( ConsumableData consume in consumeDataList ){
			GameObject obj = Instantiate(objUIListButtonConsumable ,new Vector3(0f,0f,0f) , Quaternion.identity) as GameObject;
			KTUIListBox.ReplaceButtonWithListButton( obj,this.gameObject);
			ConsumableFrame_SS frame = obj.GetComponent<ConsumableFrame_SS>();
			frame.consumableData = consume;
			frame.SetNum(consume.nNum);
			UIList.AddListItem(obj);
		}
		
		// Rebuilding can leave the scroll offset anywhere, so the view is reset to the first row.
		UIList.ScrollToTop();
	}


	public void OnPushButton( string name )
	{
		// Both branches do nothing when objReciever is null, so the window stays open. Decide
		// destroys the object outright, while Cancel uses the Close extension.
		if( name == "Decide" ){
			if( objReciever != null ){
				objReciever.SendMessage( okMethod , SendMessageOptions.DontRequireReceiver );
				GameObject.Destroy(this.gameObject);
			}
		}else if( name == "Cancel" ){
			if( objReciever != null ){
				objReciever.SendMessage( noMethod , SendMessageOptions.DontRequireReceiver );
				gameObject.Close();
			}
		}
	}

}
