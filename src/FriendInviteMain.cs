/*
 * Friend invitation scene. On start it builds a share message from the player's invitation code
 * and the two store addresses, URL-escapes it, and fills the icon, code and remaining-invite
 * labels. OnPushButton is a coroutine that handles Back, code entry, clipboard copy and three
 * share buttons. Code entry checks the length, sends the code to the server, and on success merges
 * the returned game data into GameData. The panel shown, code input or base window, follows
 * inviteData.bInvited and switches after a successful entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendInviteMain : SceneMainBase
{
    public GameObject objIcon;
    public GameObject objCode;
    public GameObject objInvitedNum;
    public GameObject objCodeInput;
    public GameObject objBaseWindow;
    public GameObject objExplain;

    public GameObject objMail;
    public GameObject objTwitter;
    public GameObject objLine;

    public GameObject objInputBox;
    public GameObject objCommonGroup;
    public GameObject objSocialButton;
    public GameObject objButtonCopy;

    /// <summary>
    /// Filled in OnStart and read by the share handlers, so they stay empty until the scene has
    /// started.
    /// </summary>
    protected string strInviteMsg = string.Empty;
    protected string strInviteTitle = string.Empty;
    protected string strInviteMsgForMail = string.Empty;
    protected string strInviteTitleForMail = string.Empty;
    protected string urlIOS = "https://itunes.apple.com/jp/app/idYOUR_APP_ID";
    protected string urlAndroid = "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_NAME";

    override protected void OnAwake()
    {
        base.OnAwake();
        Hook_HelpMessage();
    }

    override protected void OnStart()
    {
        base.OnStart();

        // The placeholders take the invitation code, then the iOS and Android store addresses, and
        // are filled in below.
        strInviteMsg = "『信長の野望 201X』を一緒に楽しもう！\n招待コードを入力すると、攻略に役立つ貴石がもらえるよ！\n招待コード：{0}\niOS版：{1}\nAndroid版：{2}".Localize();
        strInviteTitle = "『信長の野望 201X』を一緒に楽しもう！".Localize();

        // シーン開始時点でボタンの有効無効状態を確定（状態変化をさせない）
        MouseManager_InputPlane.Instance.EnableKey();

        strInviteMsg = string.Format(strInviteMsg, GameData.Instance.inviteData.strInvitationCode, urlIOS, urlAndroid);
        // Escaped once here so that each share URL below can embed the text as it is.
        strInviteMsg = GameFuncs.EscapeURL(strInviteMsg);
        strInviteTitle = GameFuncs.EscapeURL(strInviteTitle);

        // Kept as separate copies because the mail handler rewrites its own copies in place.
        strInviteMsgForMail = strInviteMsg;
        strInviteTitleForMail = strInviteTitle;


        gameObject.FindFromNameInChildWithCache("Icon", ref objIcon).GetComponent<ItemIcon>().iconID = 92;
        gameObject.FindFromNameInChildWithCache("Code", ref objCode).ChangeText(GameData.Instance.inviteData.strInvitationCode);
        gameObject.FindFromNameInChildWithCache("InvitedNum", ref objInvitedNum).ChangeText(
            string.Format("あと{0}人招待できます", GameData.Instance.inviteData.nCanInvite)
            );

        // An already-invited player sees the base window instead of the code input; the
        // explanation text is the same either way.
        if (GameData.Instance.inviteData.bInvited)
        {
            gameObject.FindFromNameInChildWithCache("CodeInput", ref objCodeInput).SetActive(false);
            gameObject.FindFromNameInChildWithCache("BaseWindow", ref objBaseWindow).SetActive(true);
            gameObject.FindFromNameInChildWithCache("Explain", ref objExplain).ChangeText("友達を招待して、\nお互いに貴石を１０個ゲット！".Localize());
        }
        else
        {
            gameObject.FindFromNameInChildWithCache("CodeInput", ref objCodeInput).SetActive(true);
            gameObject.FindFromNameInChildWithCache("BaseWindow", ref objBaseWindow).SetActive(false);
            gameObject.FindFromNameInChildWithCache("Explain", ref objExplain).ChangeText("友達を招待して、\nお互いに貴石を１０個ゲット！".Localize());
        }
    }

    /// <summary>
    /// The names are tested one after another, and each block runs only for its own name. Code
    /// entry can suspend across yields while waiting on a dialog or the network.
    /// </summary>
    public IEnumerator OnPushButton(string name)
    {
        if (name == "Back")
        {
            GameController.Instance.SceneReply_FriendInvite_Cancel();
        }

        if (name == "Button_Input")
        {
            Debug.Log("Button press");
            string strCode = gameObject.FindFromNameInChildWithCache("InputBox", ref objInputBox).GetComponent<KTUIEditBox>().text;

            // A code must be exactly 8 characters. Any other length shows a blocking error and
            // ends the coroutine without a network call.
            if (strCode.Length != 8)
            {
                // 長さエラー
                KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
                string confirm = "コードは８桁です。\n確認の上、再度お試しください。".Localize();
                yesNo.isErrorSE = true;
                yield return StartCoroutine(yesNo.Message(confirm));
                yield break;
            }

            AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_InviteCode, NetworkReceiveData_InviteCode>(
                new NetworkSendData_InviteCode(strCode)      // inviteKeyを送信
                ));

            yield return process.WaitEnd();

            // On success the returned game data is merged, the reward is announced and the panel
            // switches to the base window. On failure only an invalid-code message appears and the
            // input stays shown.
            if (process.isSuccess)
            {
                NetworkReceiveData_InviteCode recievedData
                    = (process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_InviteCode>).recieveData;
                GameData.Instance.RecieveData(recievedData.gd);
                KTUIRoot.Message("貴石" + 10 + "個を入手しました。\nギフトを確認してください。".Localize());
                gameObject.FindFromNameInChildWithCache("CodeInput", ref objCodeInput).SetActive(false);
                gameObject.FindFromNameInChildWithCache("BaseWindow", ref objBaseWindow).SetActive(true);
                gameObject.FindFromNameInChildWithCache("Explain", ref objExplain).ChangeText("友達を招待して、\nお互いに貴石を１０個ゲット！".Localize());
                yield break;
            }
            else
            {
                KTUIRoot.Message("無効なコードです。".Localize());
            }
        }

        if(name == "Button_Copy")
        {
            // Only the raw code goes to the clipboard, not the share message.
            UniClipboard.value = GameData.Instance.inviteData.strInvitationCode;
        }

        if (name == "Button_Line")
        {
            // The already escaped message is inserted directly into the messaging app's URL
            // scheme.
            string strLine = "line://msg/text/{0}";
            strLine = string.Format(strLine, strInviteMsg);
            Application.OpenURL(strLine);
        }

        if (name == "Button_Mail")
        {
            string strMail = "mailto:?subject={0}&body={1}";
            // Every '+' in the escaped text becomes %20 for the mail URL. The result is stored
            // back, so later presses find nothing left to replace.
            strInviteMsgForMail = strInviteMsgForMail.Replace("+", "%20");
            strInviteTitleForMail = strInviteTitleForMail.Replace("+", "%20");
            strMail = string.Format(strMail, strInviteTitleForMail, strInviteMsgForMail);
            Application.OpenURL(strMail);
        }

        if (name == "Button_Twitter")
        {
            string strTwitter = "https://twitter.com/intent/tweet?text={0}";
            strTwitter = string.Format(strTwitter, strInviteMsg);
            Application.OpenURL(strTwitter);
        }
    }

    public override string GetHelpMessage()
    {
        return "友達を招待することができます。\t招待コードが入力されると、互いに貴石を獲得できます。\t".Localize();
    }
}
