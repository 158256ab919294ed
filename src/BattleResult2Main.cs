/*
 * Camera-based scene controller that publishes itself as the static Instance on awake, re-enables
 * scene-switch-blocked input on start, and passes a StartButton push to the game controller's
 * BattleResult1 reply.
 */
using UnityEngine;

public class BattleResult2Main : CameraBase
{
    public static BattleResult2Main Instance
    {
        get;
        private set;
    }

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

    public void OnPushButton(string name)
    {
        if (name == "StartButton")
            GameController.Instance.SceneReply_BattleResult1();
    }

}
