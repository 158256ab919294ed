/*
 * Sends pointer events on its object to parentScript by SendMessage. Taps become OnTap. Flicks,
 * and slide releases that moved, become OnSideSwipe when GetAngleID(4) returns 1 or 3, with
 * isRight true for 1. Nothing is sent while parentScript is unset.
 */
using UnityEngine;

public class SideSwiperAttachment : ExMonoBehaviour {

	public ExMonoBehaviour parentScript;
	
	public override MouseProcessType GetMouseProcessType(){ 
		return MouseProcessType.All;
	}	
	
	void OnTap (MouseManager_EventParam param) {
		if (parentScript == null) {
			return;
		}
		parentScript.SendMessage("OnTap", SendMessageOptions.DontRequireReceiver);
	}

	void OnFlick (MouseManager_EventParam param) {
		if (parentScript == null) {
			return;
		}
		int dir = param.device.GetAngleID(4);
		if (dir == 1 || dir == 3) {
			parentScript.SendMessage("OnSideSwipe", dir == 1, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnSlideEnd (MouseManager_EventParam param) {
		if (parentScript == null) {
			return;
		}
		// A slide that ends without movement sends nothing.
		if (param.isMove) {
			int dir = param.device.GetAngleID(4);
			if (dir == 1 || dir == 3) {
				parentScript.SendMessage("OnSideSwipe", dir == 1, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
