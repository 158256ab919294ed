/*
 * Forwards a press of the button named "Skip" to the receiver's OnPushButton, doing nothing when
 * no receiver is set.
 */
using UnityEngine;

public class ScriptSkipButton : MonoBehaviour {
	public GameObject	objReciever;

	/** ボタンが押されたときに呼ばれる.
		@param	name	オブジェクト名
	 */
	public void OnPushButton( string name )
	{
		if( name == "Skip" ) {
			if( objReciever != null ) {
				objReciever.SendMessage( "OnPushButton", name, SendMessageOptions.DontRequireReceiver );
			}
		}
	}
}
