/*
 * Closes its own object when OnPushButton is called with the name Cancel; any other name is
 * ignored.
 */
using UnityEngine;

/// <summary>
/// 報酬受取状況を表示するリスト
/// </summary>
public class ReceiveRewardList : ExMonoBehaviour
{
	#region UIObject
	public	GameObject	objList	= null ;
	#endregion
	
	public void OnPushButton ( string name )
	{
		if ( name == "Cancel" ) {
			this.gameObject.Close();
		}
	}
}
