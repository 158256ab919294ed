/*
 * Drives the collaboration title screen. On start it turns key input back on after the scene
 * switch disabled it. "Back" returns to the mission top scene, and the help text describes the
 * screen.
 */
using UnityEngine;

public class CollaboMissionTitleMain: SceneMainBase
{
	protected override void OnAwake()
	{
		base.OnAwake();
		Hook_HelpMessage();
	}

	protected override void OnStart()
	{
		base.OnStart();

		MouseManager_InputPlane.Instance.EnableKey( MouseManager_InputPlane.KeyDisableReason.SwitchScene );
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
	}

	//-----------------------------
	//		ボタン処理.
	//-----------------------------
	public void OnPushButton( string name )
	{
		if( name == "Back" ){
			GameController.Instance.SceneReply_GoCollaboMissionTop();
		}
	}
		
	public override string GetHelpMessage()
	{
		return "コラボ中のゲームを遊ぶことができます。".Localize();
	}
}
