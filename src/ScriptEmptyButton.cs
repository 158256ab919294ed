/*
 * Turns a press of a button named Empty into an OnPushButton message to objReciever. The message
 * carries the action name at index nType of ButtonFuncNames, whose order follows ButtonType.
 */
using UnityEngine;

public class ScriptEmptyButton : MonoBehaviour
{
	public enum ButtonType
	{
		StoryAutoScroll	= 0,
		StoryNoWait,
		StoryHistory,
		StoryOption,
	}

	public GameObject objReciever;
	public string[] ButtonFuncNames = {	"AutoScroll", "NoWait", "TalkHistory", "StoryOption",
												};
	public int nType;

	public void OnPushButton( string name )
	{
		if(name == "Empty")
		{
			if( objReciever != null ){
				objReciever.SendMessage( "OnPushButton", ButtonFuncNames[ nType ],SendMessageOptions.DontRequireReceiver );
			}
		}
	}
}
