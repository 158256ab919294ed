/*
 * Runs a text input popup with a send button and a cancel button. The send button stays disabled
 * until OnMsgUpdate reports non-empty text. Pressing send copies the edit box text into strMsg
 * before exiting, and any exit sets isSelect, which callers can poll to learn that the popup has
 * finished.
 */
using UnityEngine;

public class InputPopup : KTUIWindowBase {
    /// <summary>
    /// Set to true only in OnExit, whether the popup closed by sending, cancelling or going back.
    /// </summary>
    public volatile bool isSelect = false;
    public string strDecide = string.Empty;
    public string strCancel = string.Empty;

    private GameObject objPartsRoot = null;

    public GameObject parent {
        get;
        set;
    }
    public string title {
        get;
        set;
    }
    public string strMsg {
        get;
        set;
    }

    protected override void OnStart() {
        base.OnStart();

        objPartsRoot = gameObject.FindFromNameInChild("WindowRoot");

        strDecide = StringExtension.Localize("送信");
        strCancel = StringExtension.Localize("中止");

        // A null title leaves the prefab's title text unchanged.
        if (title != null) {
            objPartsRoot.FindFromNameInChild("Title").ChangeText(title);
        }
        objPartsRoot.FindFromNameInChild("Decide").FindTextObject().ChangeText(strDecide);
        objPartsRoot.FindFromNameInChild("Cancel").FindTextObject().ChangeText(strCancel);
        objPartsRoot.FindFromNameInChild("Decide").GetComponent<KTUIButton>().process_text = true;
        objPartsRoot.FindFromNameInChild("Decide").GetComponent<KTUIButton>().enable = false;

        objPartsRoot.Open(SE_ID.Default);
    }

    public void OnMsgUpdate(string text) {
        // An empty string disables send again.
        if(text.Length > 0){
            objPartsRoot.FindFromNameInChild("Decide").GetComponent<KTUIButton>().enable = true;
        }
        else{
            objPartsRoot.FindFromNameInChild("Decide").GetComponent<KTUIButton>().enable = false;
        }
    }

    protected override void OnExit() {
        isSelect = true;
        gameObject.CloseDirect(objPartsRoot);
    }

    public void OnPushButton(string name) {
        if (name == "Decide"){
            // Only Decide writes strMsg. Cancel and Back leave it at its previous value.
            strMsg = objPartsRoot.FindFromNameInChild("InputBox").GetComponent<KTUIEditBox>().text;
            Exit();
        }
        if (name == "Cancel"){
            Exit();
        }
        if (name == "Back") {
            Exit();
        }
    }
}
