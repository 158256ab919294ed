/*
 * Scene controller that hooks scene-change handling on awake and, once started, re-enables the
 * input that was disabled for the scene switch.
 */
using UnityEngine;

public class BattleResult1Main : SceneMainBase
{
    protected override void OnAwake()
    {
        base.OnAwake();
        Hook_ChangeScene();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
    }

    protected override void OnStart()
    {
        base.OnStart();

        MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);

    }
}
