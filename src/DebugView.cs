/*
 * Camera scene that re-enables key input disabled for scene switching, and ignores button presses.
 */
using UnityEngine;

public class DebugView : CameraBase
{
	protected override void OnStart()
	{
		base.OnStart();
		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
	}

	public void OnPushButton(string name)
	{
	}
}
