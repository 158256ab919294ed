/*
 * Camera-based dungeon-clear scene that publishes itself as Instance, re-enables input on start
 * and passes any button push to the game controller; on scene change it sends the battle result
 * and saves game data.
 */
using UnityEngine;

public class DungeonClearMain : CameraBase
{
	public static DungeonClearMain Instance { get; private set; }

	protected override void OnAwake()
	{
		base.OnAwake();

		this.Hook_ChangeScene();
		Instance = this;
	}

	protected override void OnStart()
	{
		base.OnStart();
		
		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
	}
	
	public void OnPushButton()
	{
		GameController.Instance.SceneReply_DungeonClear_Next();
	}

    public override ChangeSceneResult OnChangeScene()
    {
        // The dead-player UIDs are copied to an array before the clear calls below run; with no
        // evaluation or no deaths, null is sent instead.
        ulong[] deadInfo = null;
        if(GameWorkData.Instance.battleEvaluation != null && GameWorkData.Instance.battleEvaluation.deadPlayerUIDs.Count > 0)
        {
            deadInfo = GameWorkData.Instance.battleEvaluation.deadPlayerUIDs.ToArray();
        }

        GameWorkData.Instance.ClearBattleData(false);
        StartCoroutine(GameWorkData.Instance.SendClearBattleResultData(deadInfo, false, false));

        GameWorkData.Instance.ClearBattleWorkData();

        return ChangeSceneResult_SaveGameData(true);
    }
}
