/*
 * Exposes the most recently awakened instance through Instance, set in OnAwake and cleared in
 * OnDestroyCalled, and can tell components on its own GameObject that the status screen has
 * closed.
 */
using UnityEngine;

/// <summary>
/// アイテムリスト更新処理
/// </summary>
public class PCBrowserRefreshItemList : ExMonoBehaviour
{
    public static PCBrowserRefreshItemList Instance { get; private set; }

    protected override void OnAwake()
    {
        base.OnAwake();
        Instance = this;
    }

    protected override void OnStart()
    {
        base.OnStart();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
    }
	/// <summary>
	/// ステータス画面が閉じた時にデータ送信完了をシーンに通知(現在はアイテム画面のみ使用)
	/// </summary>
	void CallSceneItemRefreshFunc()
	{
		// SendMessage reaches every component on this GameObject that has an OnPlayerStatusExit
		// method; DontRequireReceiver means no error when none has one.
		gameObject.SendMessage("OnPlayerStatusExit", SendMessageOptions.DontRequireReceiver);
	}
	
	
    /// <summary>
    /// Sets Instance to null whichever instance is destroyed, then lets the base finish.
    /// </summary>
    protected override void OnDestroyCalled()
    {
        // 参照クリア
        Instance = null;
        base.OnDestroyCalled();
    }
}
