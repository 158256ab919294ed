/*
 * Scene controller that hooks help-message handling on awake, re-enables input that was blocked
 * for the scene switch once started, and answers help requests with a fixed string.
 */
using UnityEngine;


public class BattleGroupSelectMain : SceneMainBase
{
	protected override void OnAwake()
	{
		base.OnAwake();
		
		Hook_HelpMessage();
	}

	protected override void OnStart()
	{
		base.OnStart();
		
		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
	}
	
	public void OnPushButton(string name)
	{
		if(name == "StartButton")
		{
		}
	}
	
	public override string GetHelpMessage()
	{
		return "test";
	}

}
