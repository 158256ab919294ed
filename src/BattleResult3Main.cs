/*
 * Camera-based scene that re-enables scene-switch-blocked input on start and asks the game
 * controller to go to the title when Button_Close is pushed.
 */
using UnityEngine;

public class BattleResult3Main : CameraBase
{
    protected override void OnStart()
    {
        base.OnStart();

        MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
    }
    public void OnPushButton(string name)
    {
        if (name == "Button_Close")
        {
            GameController.Instance.SceneReply_GotoTitle();
        }
    }
}
