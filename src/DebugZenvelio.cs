/*
 * Camera scene that re-enables key input disabled for scene switching.
 */
using UnityEngine;

public class DebugZenvelio : CameraBase
{
	protected override void OnStart()
	{
		base.OnStart();
		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
	}
}
