/*
 * Exposes the most recently awakened instance through Instance, set in OnAwake and cleared in
 * OnDestroyCalled; the update hooks only call the base.
 */
using UnityEngine;

/// <summary>
/// シーン更新処理<bre>
/// データの更新後など、一部の画面を最新の状態にしたいときに使用する。
/// </summary>
public class PCBrowserRefreshScene : ExMonoBehaviour
{
    /// <summary>
    /// このクラスのインスタンス
    /// </summary>
    public static PCBrowserRefreshScene Instance { get; private set; }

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
    /// Clears Instance before the base teardown, whichever instance is being destroyed.
    /// </summary>
    protected override void OnDestroyCalled()
    {
        // 参照クリア
        Instance = null;
        base.OnDestroyCalled();
    }
}
