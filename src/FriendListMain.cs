/*
 * Friend list scene. On start, and on each OnFriendListRefresh, it shows the current friends plus
 * pending requests against the friend limit. It then has the child FriendListSelectMain rebuild
 * its list. Back leaves through the friend-list cancel reply.
 */
using UnityEngine;

public class FriendListMain : SceneMainBase
{

    /// <summary>
    /// 友達申請できる数
    /// </summary>
    public GameObject objLimitParam;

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

        OnFriendListRefresh();
    }

    public void OnFriendListRefresh()
    {
        int nNowFriendNum = GameData.Instance.friendData.GetFriendAndRequestNum();
        int nLimitNum = GameData.Instance.selfData.nFriendLimit;
        // For example, 12 friends or requests with a limit of 30 shows 12/30.
        gameObject.FindFromNameInChildWithCache("Limit_Param", ref objLimitParam).ChangeText(nNowFriendNum + "/" + nLimitNum);

        // Expects a FriendListSelectMain below this object and looks it up again on every refresh.
        FriendListSelectMain select = this.GetComponentInChildren<FriendListSelectMain>();
        select.MakeFriendList();
    }

    public void OnPushButton(string name)
    {
        if (name == "Back")
        {
            GameController.Instance.SceneReply_FriendList_Cancel();
        }
    }

    public override string GetHelpMessage()
    {
        return "友人の確認や友人申請中のプレイヤーを確認できます。".Localize();
    }
}
