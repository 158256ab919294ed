/*
 * A test scene whose only working button is Back, which calls GameController's corps-enlighten
 * cancel reply. The player callbacks either refresh the PlayerSelectSGrid list or do nothing.
 */
using UnityEngine;

public class DebugKK : SceneMainBase
{
	protected	GameObject					objParent;

	protected override void	OnStart()
	{
		base.OnStart();
		
		MouseManager_InputPlane.Instance.EnableKey( MouseManager_InputPlane.KeyDisableReason.SwitchScene );
		objParent = GameObject.Instantiate(new GameObject("Parent")) as GameObject;
		// Parented under this scene object, so it is destroyed along with it.
		objParent.transform.parent = transform;
	}

	protected override void OnAwake() 
	{
		base.OnAwake();
		Hook_HelpMessage();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
	}

	public void OnSelectedItem( PlayerData player )
	{
	}

	public void OnDetail( PlayerData player )
	{
	}

	public void OnPushButton( string name )
	{
		Debug.Log( "In KK " + name );
		switch ( name )
		{
		case "Back":
			GameController.Instance.SceneReply_SetupCorpsEnlighten_Cancel();
			break;
		}
	}
	
	public override string GetHelpMessage(){ return "Testing".Localize(); }
	public void OnPlayerProtectSet()
	{
		// Finds the grid by child name on each call rather than caching it.
		gameObject.FindFromNameInChild( "PlayerSelectSGrid" ).GetComponent<PlayerSelectSGrid>().StatusUpdateRefreshList();
	}
	public void OnPlayerChangeEquip()
	{

	}
	public void OnPlayerStatusExit()
	{

	}
};
