/*
 * Shows a window with two buttons that each fetch a legal notice text from the server and display
 * it in a view-only Messagelist. The store icon is hidden while the window is open and shown again
 * on Cancel.
 */
using System.Collections;
using UnityEngine;

public class ImportantRules : KTUIWindowBase {
    public Prefab prefabMessagelist;

    public GameObject prefabWebView { get { return SpriteCorrecter.GetPrefab(SpriteCorrecter.Prefab.WebView); } }

    /// <summary>
    /// The button labels are localized at start, and the window opens with the default sound
    /// effect.
    /// </summary>
    protected override void OnStart() {
        base.OnStart();
        GameObject objEx = gameObject.FindFromNameInChild("Button_Law1");
        objEx.FindTextObject().ChangeText(StringExtension.Localize("資金決済法の表示"));

        objEx = gameObject.FindFromNameInChild("Button_Law2");
        objEx.FindTextObject().ChangeText(StringExtension.Localize("特定商取引に関する法律に基づく表示"));

        gameObject.Open(SE_ID.Default);
        SonyNpCommerce.HideStoreIcon();
    }

    public void OnPushButton(string name) {
        if (name == "Button_Law1") {
            StartCoroutine(ShowLaw1Message(true));
            return;
        }
        if (name == "Button_Law2") {
            StartCoroutine(ShowLaw2Message(true));
            return;
        }
        if (name == "Cancel") {
            Exit();
            SonyNpCommerce.ShowStoreIcon();
        }
    }

    /// <summary>
    /// Requests message 2 and waits for it. On success the static Messagelist fields are set before
    /// Instantiate, because Messagelist.Start reads them. On failure, error code 99999 or 0 shows a
    /// localized retry message, and any other code goes through the title-return error flow.
    /// </summary>
    private IEnumerator ShowLaw1Message(bool isShowOnly = false) {
        AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetMessage, NetworkReceiveData_GetMessage>(new NetworkSendData_GetMessage(2)));
        yield return process.WaitEnd();

        if (process.isSuccess) {
            var result = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetMessage>;
            Messagelist.bViewOnly = isShowOnly;
            Messagelist.szMessage = result.recieveData.text;
            var obj = Instantiate((GameObject)prefabMessagelist);
            Messagelist messageList = obj.GetComponent<Messagelist>();
            if (messageList != null) {
                // Messagelist destroys itself on a button press only when objReciever is set, so
                // this assignment is what lets the close button dismiss it.
                messageList.objReciever = gameObject;
            }
        } else if (process.m_nErrorCode == 99999 ||
                   process.m_nErrorCode == 0) {
            KTUIRoot.Message(StringExtension.Localize("資金決済法が読み込めませんでした。\n通信環境が良い場所で、お試しください。"), null, null, SE_ID.Default);
        } else {
            GameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode, true);
        }
        yield break;
    }
    /// <summary>
    /// Same flow as ShowLaw1Message, but it requests message 3 and shows its own failure text.
    /// </summary>
    private IEnumerator ShowLaw2Message(bool isShowOnly = false) {
        AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetMessage, NetworkReceiveData_GetMessage>(new NetworkSendData_GetMessage(3)));
        yield return process.WaitEnd();

        if (process.isSuccess) {
            var result = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetMessage>;
            Messagelist.bViewOnly = isShowOnly;
            Messagelist.szMessage = result.recieveData.text;
            var obj = Instantiate((GameObject)prefabMessagelist);
            Messagelist messageList = obj.GetComponent<Messagelist>();
            if (messageList != null) {
                messageList.objReciever = gameObject;
            }
        } else if (process.m_nErrorCode == 99999 ||
                   process.m_nErrorCode == 0) {
            KTUIRoot.Message(StringExtension.Localize("特定商取引が読み込めませんでした。\n通信環境が良い場所で、お試しください。"), null, null, SE_ID.Default);
        } else {
            GameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode, true);
        }
        yield break;
    }
}
