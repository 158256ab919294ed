/*
 * On mouse-down, creates a help balloon under the input plane at this object's position plus
 * posOffset, fills it with dispText, and passes the balloon to the pressing device through
 * TransfarRecieveObject.
 */
using UnityEngine;

public class BaloonHelpCollider : ExMonoBehaviour
{

	public Vector3		posOffset	=	Vector3.zero	;
	public	string		dispText	=	string.Empty	;

	public override void OnMouseEvent_MouseDown(MouseManager_EventParam p)
	{
		GameObject	objBaloonHelpPrefab = (GameObject)UnityEngine.Object.Instantiate( SpriteCorrecter.GetPrefab(SpriteCorrecter.Prefab.BaloonHelp) );

		objBaloonHelpPrefab.transform.parent	=	MouseManager.Instance.inputPlane.transform ;
		Vector3		newPos = transform.position + posOffset;

		CameraBase	camera = gameObject.GetCameraBase() ;
		if( camera != null  )
		{
			// Without a camera the world position is used unconverted; either way z is then forced
			// to 1.
			newPos	=	MouseManager.Instance.ConvPos( camera, newPos) ;
		}
		newPos.z = 1 ;	
		objBaloonHelpPrefab.transform.position	=	newPos ;

		BaloonHelp	baloonHelp = ((BaloonHelp)objBaloonHelpPrefab.GetComponent(typeof(BaloonHelp))) as BaloonHelp;
		if(	baloonHelp	!=	null	)
		{
			baloonHelp.text	=	dispText ;
		}
		p.device.TransfarRecieveObject(	objBaloonHelpPrefab ) ;
	}
}
