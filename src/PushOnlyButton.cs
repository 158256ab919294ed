/*
 * Turns presses on this object into OnPushButtonOn and OnPushButtonOff messages to
 * messageReciever, each carrying this object's name.
 */
using UnityEngine;

public class PushOnlyButton : ExMonoBehaviour
{
    #region member variable
    public  GameObject  messageReciever = null;
	protected bool isMousePush  = false ;
    #endregion
    
    #region EventFunction
    public override void OnMouseEvent_MouseDown ( MouseManager_EventParam p )
    {
		isMousePush = true ;
        if ( messageReciever != null )
        {
            messageReciever.SendMessage("OnPushButtonOn", base.name, SendMessageOptions.DontRequireReceiver);
        }
    }
    
    public override void OnMouseEvent_MouseUp ( bool isThis, MouseManager_EventParam p )
    {
		// Off is sent only for a press that began here, whether or not isThis says the release was
		// on this object.
		if (isMousePush && (messageReciever != null)) {
			messageReciever.SendMessage ("OnPushButtonOff", base.name, SendMessageOptions.DontRequireReceiver);
		}
		isMousePush = false ;
	}
    #endregion
}
