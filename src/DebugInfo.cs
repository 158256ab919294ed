/*
 * Camera subclass for the debug display that reports itself as not a normal camera; its static
 * Draw and Log do nothing.
 */
using UnityEngine;

//デバック用表示のスクリプト
public class DebugInfo : CameraBase
{
	
	protected override void OnStart()
	{
		base.OnStart();
	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate();
	}
	protected override bool IsNormalCamera()
	{
		return false;
	}
	
	// デバック用
	public static void Draw(string text)
	{
	}
	public static void Log(string text)
	{
	}
}
