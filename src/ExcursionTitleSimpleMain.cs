/*
 * Scene controller that registers its help message on wake, unlocks key input when the scene
 * starts, and on the Back button returns to the excursion subject scene.
 */
using UnityEngine;

public class ExcursionTitleSimpleMain : SceneMainBase
{
    override protected void OnAwake()
    {
        base.OnAwake();
        Hook_HelpMessage();
    }

    override protected void OnStart()
    {
        base.OnStart();

        // シーン開始時点でボタンの有効無効状態を確定（状態変化をさせない）
        MouseManager_InputPlane.Instance.EnableKey();
    }

    override protected void OnUpdate()
    {
        base.OnUpdate();
    }

    public void OnPushButton(string name)
    {
        if (name == "Back")
        {
            GameController.Instance.SceneReply_GoExcursionSubject();
        }
    }

    public override string GetHelpMessage()
    {
        return "キャンペーン中のゲームを遊ぶことができます。".Localize();
    }
}
