/*
 * Window that shows a URL in an embedded WebViewObject on Android and iOS; on other platforms only
 * the window itself appears. The static objShowingWebViewWindow holds the most recently started
 * window, and only that window clears it on destroy. Page messages go to the static Action, which
 * opens link: targets in the external browser and hands backup: payloads to
 * GameController.RecieveDeviceChange. Open instantiates the prefab and sets url before OnStart
 * loads it.
 */
using UnityEngine;
using System;



public class WebViewWindow : KTUIWindowBase
{
    // 寄付授受ダイアログで表示されたちゅきのダイアログを保存しておく（外部連携時の用）
    public static GameObject objShowingWebViewWindow;

    // WebView
    WebViewObject webViewObject = null;
    GameObject objWebView = null;

    public string url = "http://www.portal.example/201x/";


    // 開始
    protected override void OnAwake()
    {
        //基底開始
        base.OnAwake();
        Hook_HelpMessage();
    }

    // 開始時
    protected override void OnStart()
    {

        //基底開始
        base.OnStart();

        // The most recently started window overwrites any earlier one.
        objShowingWebViewWindow = gameObject; // 外部連携時用


        // 有効なプラットフォーム
        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // WebView初期化
            objWebView = new GameObject("WebViewObject");
            objWebView.transform.parent = gameObject.transform;
            webViewObject = objWebView.AddComponent<WebViewObject>();
            // The callback captures this window's gameObject, which Action destroys after a
            // successful backup.
            webViewObject.Init(
                (string msg) => 
                {
                    WebViewWindow.Action(gameObject, msg);
                }
            );

            // The margins are offset by the camera viewport's top-left corner; Dot scales 640-wide
            // layout sizes, so a Screen.width of 1280 gives Dot(10) = 20 and a bottom margin of
            // Dot(120) = 240.
            Rect rect = CameraMain.GetCameraRect(new Rect(0.0f, 0.0f, 1.0f, 1.0f));
            int left = (int)(rect.xMin * Screen.width);
            int top = (int)(rect.yMin * Screen.height);
            webViewObject.LoadURL(url);
            webViewObject.SetMargins(Dot(10) + left, Dot(10) + top, Dot(10) + left, Dot(120) + top);
            webViewObject.SetVisibility(true);
        }
    }

    // OnDestroy時に呼び出される
    protected override void OnDestroyCalled()
    {
        if (objShowingWebViewWindow == gameObject)
        {
            objShowingWebViewWindow = null;
        }
        base.OnDestroyCalled();
    }

    // ドットに変換する
    private int Dot(int nSize)
    {
        // Multiplies before dividing in integers; for example, 10 * 1080 / 640 = 16, truncated
        // from 16.875.
        return nSize * Screen.width / 640;
    }

    /// <summary>
    /// ボタンプッシュイベント
    /// </summary>
    public void OnPushButton(string name)
    {
        // 閉じる
        if (name == "Cancel")
        {
            // WebViewの削除
            if (webViewObject)
            {
                // The web view is hidden before its object is destroyed.
                webViewObject.SetVisibility( false );
            }
            if (objWebView)
            {
                // 一回消してみる
                Destroy(objWebView);
            }

            // ウィンドウの削除
            Destroy(gameObject);
        }
    }

    // ヘルプメッセージ取得
    public override string GetHelpMessage()
    {
        //説明を表示
        return "".Localize();
    }

    // 遷移
    // 攻略サイト
    public static void Action(GameObject objWebView, string action)
    {
        // ログ
        bool isBackup = action != null && action.StartsWith("backup:", StringComparison.Ordinal);
        // The backup: payload is replaced with asterisks in the log.
        Debug.Log("WebView_Action = " + (isBackup ? "backup:***" : action));

        // Length > 5 requires at least one character after the prefix.
        if (action.Length > (5) && action.Substring(0, 5) == "link:")
        {
            // ブラウザで開く
            Application.OpenURL(action.Substring(5));
        }
        else if (action.Length > (7) && action.Substring(0, 7) == "backup:")
        {
            // 連携実行
            if (GameController.Instance.RecieveDeviceChange(action.Substring(7)))
            {
                // 連携に成功した場合、外部連携ウィンドウを閉じる
                Destroy(objWebView);
                KTUIRoot.Message("連携が完了しました。", null, null); 
            }
        }
    }

    // 開く
    public static void Open(string url, GameObject parent = null, bool isMixiOpen = false)
    {
        GameObject objPrefab = SpriteCorrecter.GetPrefab(SpriteCorrecter.Prefab.WebView);
        GameObject objWebViewWindow = GameObject.Instantiate(objPrefab) as GameObject;
        if (parent != null) { objWebViewWindow.transform.parent = parent.transform; }
        WebViewWindow webViewWindow = objWebViewWindow.GetComponent<WebViewWindow>();
        // url is set right after Instantiate and before Start runs, so OnStart loads the new
        // address.
        webViewWindow.url = url;
    }
}
