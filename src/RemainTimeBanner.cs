/*
 * Countdown banner. Each frame OnUpdate calls UpdateRemainTime. When enabled by SetTimeEnd, it
 * reads the remaining seconds from the stored NetworkDateTime. Only when the whole-second value
 * changes does it reformat the text and show or hide objBase, depending on whether the formatted
 * text is empty. When disabled, it clears the text and hides the base every frame.
 */
using UnityEngine;

public class RemainTimeBanner : ExMonoBehaviour
{
    /// <summary>
    /// 残り時間
    /// </summary>
    public GameObject objRemainTime;

    /// <summary>
    /// 外枠
    /// </summary>
    public GameObject objBase;

    /// <summary>
    /// 時間切れを使用するフラグ
    /// </summary>
    public bool isUseRemainTime;

    /// <summary>
    /// ネットワークタイム
    /// </summary>
    NetworkDateTime networkDataTimeTimeEnd = null;

    /// <summary>
    /// 残り時間（秒数）
    /// </summary>
    public int iBeforeTime = -100;
    

    /// <summary>
    /// 開始時
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();

    }

    /// <summary>
    /// 開始時
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
    }

    /// <summary>
    /// 更新時
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();

        // 時間更新
        UpdateRemainTime();
    }

    /// <summary>
    /// 残り時間取得
    /// </summary>
    float GetRemainTime()
    {
        // No end time gives -1.
        if (networkDataTimeTimeEnd == null)
            return -1.0f;

        return (float)networkDataTimeTimeEnd.GetRemainTime();
    }

    /// <summary>
    /// 残り時間更新
    /// </summary>
    void UpdateRemainTime()
    {
        if (isUseRemainTime)
        {
            // 残り時間取得
            float time = GetRemainTime();
            // The cast truncates toward zero, so 12.7 becomes 12 and the text is redrawn at most
            // once per whole-second change.
            int iTime = (int)time;

            if (iTime == iBeforeTime)
            {
                // 時間が変わっていない
                return;
            }

            // 時間文字列作成
            string txt = GameFuncs.FormatRemainTime(time, false);

            // テキストを変更する
            objRemainTime.ChangeText(txt);

            // 時間切れ
            if (txt == string.Empty)
            {
                // 非表示
                objBase.SetActive(false);
            }
            else
            {
                objBase.SetActive(true);
            }
            iBeforeTime = iTime;
        }
        else
        {
            // テキストを変更する
            objRemainTime.ChangeText(string.Empty);

            // 非表示
            objBase.SetActive(false);
        }
    }
    
    /// <summary>
    /// 時間切れがあるか
    /// </summary>
    public void SetTimeEnd(bool _isUseRemainTime, NetworkDateTime _networkDataTime)
    {
        isUseRemainTime = _isUseRemainTime;
        // iBeforeTime is not reset, so a new end time shows only when its whole-second value
        // differs from the last one drawn.
        networkDataTimeTimeEnd = _networkDataTime;
    }
}
