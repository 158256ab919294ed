/*
 * Each frame feeds touch input to the shared input plane. Per-finger devices are released, moved
 * or created by finger id, and then multi-touch is processed. With no touches, all devices are
 * released.
 */
using UnityEngine;

public class MouseManager_MousePlane : ExMonoBehaviour {

    public Camera cam;
    public Texture2D cursorTexture;
    public Vector2 cursorHotspot = new Vector2(0, 0);

	#region MonoBehaviour
	protected override void OnUpdate()
	{
		base.OnUpdate();

		int max = Input.touchCount;
		if( max > 0 )
		{
			// Touch順は up -> move -> down
			for( int type = 0 ; type < 3 ; ++type )
			{
				// The touches are walked in three passes. Pass 0 releases ended and canceled
				// fingers, pass 1 moves the rest that are neither new nor finished, and pass 2
				// creates devices for new ones. Every release is therefore handled before any
				// device is created this frame.
				for( int i = 0 ; i < max ; ++i )
				{
					Touch touch = Input.GetTouch( i );
					switch (touch.phase)
					{
						case TouchPhase.Began:
							if( type == 2 )
							{
								MouseManager_InputPlane.Instance.CreatePointDevice( touch.fingerId, ConvMousePosition(touch.position) );
							}
							break;
						case TouchPhase.Ended:
							if( type == 0 )
							{
								MouseManager_InputPlane.Instance.ReleasePointDevice ( touch.fingerId, false );
							}
							break;
						case TouchPhase.Canceled:
							if( type == 0 )
							{
                                MouseManager_InputPlane.Instance.ReleasePointDevice(touch.fingerId, true);
							}
							break;						
						// The default case covers the Moved and Stationary phases.
						default:
							if( type == 1 )
							{
								MouseManager_InputPlane.Instance.MovePointDevice( touch.fingerId, ConvMousePosition(touch.position) );
							}
							break;
					}
				}
			}
			MouseManager_InputPlane.Instance.ProcessMultiTouch();
		}
		else {
			 MouseManager_InputPlane.Instance.ReleaserAllDevice();
		}
		
	}
	#endregion
	
	/// <summary>
	/// Passes the touch position through unchanged, in global pixels.
	/// </summary>
	Vector3 ConvMousePosition( Vector3 posGlobal )
	{
		return posGlobal;
	}
	
}
