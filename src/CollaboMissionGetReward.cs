/*
 * Shows the reward dialog for a collaboration mission subject: on Start it fills the item icon and
 * player face from the subject, then writes a localized gift message into the explanation text,
 * and "Back" closes it.
 */
using UnityEngine;

public class CollaboMissionGetReward : MonoBehaviour
{
	public CollaboMissionSubjectPairDataOne subject{ get; set; }
	
	public GameObject	objExplain;
	public GameObject	objRewardNum;
	public GameObject	objPlayerFacePos;
	public GameObject	prefabPlayerFace;
	
	public ItemIcon		itemIcon;

	
	//--------------------------------------------------
	
	void Start()
	{
		string name;
		int nRewardNum;
		string unit;
		CollaboMissionSubjectDetail.SetRewardInfo( subject , itemIcon , objPlayerFacePos , prefabPlayerFace , null , out name , out nRewardNum , out unit );
		
		string comment;
		// A positive count adds the amount, with thousands separators from "N0", and the unit
		// after the name; otherwise only the name is shown.
		if( nRewardNum > 0 )
		{
			comment = string.Format( StringExtension.Localize("{0} {1}{2}を\nギフトに配布しました。") , name , nRewardNum.ToString("N0") , unit );
		}
		else
		{
			comment = string.Format( StringExtension.Localize("{0}を\nギフトに配布しました。") , name );
		}

		objExplain.ChangeText( comment );
	}
	
	public void OnPushButton( string name )
	{
		if( name == "Back" )
		{
			gameObject.Close();
		}
	}
}
