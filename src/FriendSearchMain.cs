/*
 * Runs the scene where the player enters another player's search code, looks that player up on the
 * server and sends them a friend request. OnStart shows the player's own code and may prefill the
 * input from a URL parameter. The search button starts SearchFriend, which accepts a plain number
 * or a code from YahooTweetSearch.EncryptSearchID, fills the result page through SetFriendInfo and
 * slides to page 1. The decide button runs ApplyFriend, which reads the friendData and
 * isYahooSearch left by the last search. MoveParent only sets a target and speed, and OnUpdate
 * moves the window parent toward them each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendSearchMain : SceneMainBase
{
    /// <summary>
    /// Page indices used by MoveParent; SEARCH is page 0 at x = 0 and RESULT is page 1, one screen
    /// width to the left.
    /// </summary>
    public enum E_PAGE
    {
        SEARCH,
        RESULT
    }

    public GameObject inputBox;
    public GameObject playerNameSearch;

    /// <summary>
    /// Page shown or being slid to; Back goes down one page from here, or leaves the scene on page
    /// 0.
    /// </summary>
    private int nCurrentPage;
    /// <summary>
    /// Result of the last successful search; the friend button, the status popup and ApplyFriend
    /// all read it.
    /// </summary>
    private FriendData friendData;

    private GameObject objParent;

    /// <summary>
    /// Target local x for objParent and the speed in units per second, both set by MoveParent and
    /// applied every frame by OnUpdate.
    /// </summary>
    private float fMoveTo;
    private float fSpeed;

    /// <summary>
    /// True when the last search code was an encoded code and not a plain number; ApplyFriend sends
    /// it with the request.
    /// </summary>
    private bool isYahooSearch;

    /// <summary>
    /// ////////////////キャッシュ////////////////
    /// </summary>
    public GameObject objWindowParent;
    public GameObject objMyIDParam;
    public GameObject objInputText;
    public GameObject objTweetSearchGroup;
    public GameObject objInput;
    public GameObject objFriendButton;
    public GameObject objParamFriendID;
    public GameObject objFriendApply;
    public GameObject objFriendApplyDecide;
    public GameObject objResultExplain;
    public GameObject objButtonCopy;

    protected override void OnAwake()
    {
        base.OnAwake();

        Hook_HelpMessage();
    }

    // Use this for initialization
    protected override void OnStart()
    {
        base.OnStart();

        // Turns key input back on for the SwitchScene reason now that this scene has started.
        MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
        // Keeps the window parent in objParent, which MoveParent, OnUpdate and SetFriendInfo all
        // use, so OnUpdate depends on this having run.
        objParent = gameObject.FindFromNameInChildWithCache("WindowParent",ref objWindowParent);

        //自分のID
        gameObject.FindFromNameInChildWithCache("MyID_Param", ref objMyIDParam).ChangeText(GameData.Instance.selfData.nSearchID.ToString());

        // tweetからの
        if (GameController.urlParams.ContainsKey("frd"))
        {
            // A "frd" URL parameter prefills the code box; removing it afterwards means it is used
            // only once and not reapplied when the scene opens again.
            gameObject.FindFromNameInChildWithCache("InputText",ref objInputText).ChangeText(GameController.urlParams["frd"]);

            GameController.urlParams.Remove("frd");
        }

        // Outside the collaboration build the tweet search group is hidden and the input is moved
        // up one unit to fill the space.
        if(NetConf.IsYahooCollab == false)
        {
            gameObject.FindFromNameInChildWithCache("TweetSearchGroup", ref objTweetSearchGroup).SetActive(false);

            GameObject input = gameObject.FindFromNameInChildWithCache("Input", ref objInput);
            input.transform.localPosition = new Vector3(input.transform.localPosition.x, input.transform.localPosition.y + 1.0f, input.transform.localPosition.z);
        }

    }



    // Update is called once per frame
    protected override void OnUpdate()
    {
        base.OnUpdate();

        // Moves at most fSpeed * deltaTime per frame along x only, so the slide stops exactly at
        // fMoveTo.
        objParent.transform.localPosition = Vector3.MoveTowards(objParent.transform.localPosition, new Vector3(fMoveTo, objParent.transform.localPosition.y, objParent.transform.localPosition.z), fSpeed * Time.deltaTime);
    }

    /// <summary>
    /// Each name is tested on its own, and the handler is called with the pressed button's name.
    /// </summary>
    public void OnPushButton(string name)
    {
        if (name == "Back")
        {
            if (nCurrentPage > 0)
            {
                MoveParent(nCurrentPage - 1);
            }
            else
            {
                GameController.Instance.SceneReply_FriendSearch_Cancel();
            }
        }

        if (name == "Button_Copy")
        {
            UniClipboard.value = GameData.Instance.selfData.nSearchID.ToString();
        }

        if (name == "Button_Search")
        {
            // An empty box gets a prompt here, so SearchFriend is never started with empty text
            // from this button.
            if (inputBox.GetComponent<KTUIEditBox>().text == string.Empty)
            {
                KTUIRoot.Message("友人の検索コードを入力してください".Localize());
                return;
            }

            StartCoroutine(SearchFriend());
        }

        if (name == "FriendButton")
        {
            ShowPlayerStatus();
        }

        if (name == "FriendApply_Decide")
        {
            // Sends the request for the player from the last successful search.
            StartCoroutine(ApplyFriend(friendData));
        }

        if (name == "FriendApply_Back")
        {
            // Returns to the search page without sending anything.
            MoveParent(0);
        }

        if (name == "Button_TweetSearch")
        {
            Instantiate(playerNameSearch);
        }
    }

    public void OnPushButtonLong(string name)
    {
        if (name == "FriendButton")
        {
            ShowPlayerStatus();
        }
    }

    private void ShowPlayerStatus()
    {
        KTUIRoot.PlayerStatus(friendData.leader);
    }

    /// <summary>
    /// Parses the input into a user ID, asks the server for that user and on success shows the
    /// result page. Text that is not a number is first passed to DecryptSearchID; if the text comes
    /// back changed, it was an encoded code. Text that still will not parse as a ulong ends the
    /// coroutine silently, with no message.
    /// </summary>
    protected IEnumerator SearchFriend()
    {
        ulong uid = 0;

        string inputText = inputBox.GetComponent<KTUIEditBox>().text;
        isYahooSearch = false;
        if (inputText != string.Empty)
        {
            if (inputText.isNumber() == false)
            {
                string decryptText = YahooTweetSearch.DecryptSearchID(inputText);
                // DecryptSearchID returns its input unchanged when it cannot decode it, so a
                // changed string is how an encoded code is recognised.
                if (decryptText != inputText)
                {
                    isYahooSearch = true;
                    inputText = decryptText;
                }
            }

            try
            {
                uid = ulong.Parse(inputText);
            }
            catch (Exception e)
            {
				Debug.Log(e);
				// 変な表示になるので、エラーメッセージを削除
                yield break;
            }
        }

        AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_FriendCommand_Search, NetworkReceiveData_FriendCommand>(new NetworkSendData_FriendCommand_Search(uid)));

        yield return process.WaitEnd();
        if (process.isSuccess == true)
        {
            AsyncProcess_ResultData_Network<NetworkReceiveData_FriendCommand> netwaorkResultData = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_FriendCommand>;

            // Applies the general game data from the reply before the friend list is read below,
            // so the status matching uses the updated list.
            GameData.Instance.RecieveData(netwaorkResultData.recieveData.gd);

            // An empty or missing user list means no match; the flag is cleared so a later request
            // is not marked as coming from an encoded code.
            if (netwaorkResultData.recieveData.fl == null || netwaorkResultData.recieveData.fl.Length == 0)
            {
                KTUIRoot.Message("該当する検索コードが見つかりません。".Localize());
                isYahooSearch = false;
                yield break;
            }

            friendData = new FriendData();
            friendData.RecieveData(netwaorkResultData.recieveData.fl[0]);
            // Copies the relationship status from any local friend entry with the same user ID, so
            // SetFriendInfo can tell whether a request is still possible. Null entries are
            // skipped.
            foreach (FriendData f in GameData.Instance.friendData)
            {
                if (f == null)
                    continue;
                if (f.user_id == friendData.user_id)
                {
                    friendData.eStatus = f.eStatus;
                }
            }
            SetFriendInfo(friendData);

            MoveParent(1);
        }
    }

    // 検索された、友人の情報をセットする
    protected void SetFriendInfo(FriendData friendData)
    {
        // プレイヤー情報
        objParent.FindFromNameInChildWithCache("FriendButton",ref objFriendButton).GetComponent<FriendButton>().friendData = friendData;
        // The FriendButton gets its data first and is then refreshed to redraw with it.
        objParent.FindFromNameInChildWithCache("FriendButton",ref objFriendButton).GetComponent<FriendButton>().Refresh();

        // 検索コート
        objParent.FindFromNameInChildWithCache("Param_FriendID",ref objParamFriendID).ChangeText("検索コード: " + friendData.user_id.ToString());

        // 友達申請可能か?
        if (friendData.eStatus == E_FRIEND_STATUS.INVALID || friendData.eStatus == E_FRIEND_STATUS.OTHER_FRIEND_MARGIN)
        {
            objParent.FindFromNameInChildWithCache("FriendApply", ref objFriendApply).SetActive(true);
            objParent.FindFromNameInChildWithCache("Result_Explain", ref objResultExplain).ChangeText("このプレイヤーに友人の申請を行いますか？".Localize());
        }
        else
        {
            objParent.FindFromNameInChildWithCache("FriendApply", ref objFriendApply).SetActive(false);
            objParent.FindFromNameInChildWithCache("Result_Explain", ref objResultExplain).ChangeText("".Localize());
        }

        // Runs after the status check and overrides its explanation. A full friend list, or
        // friends plus pending requests reaching nFriendLimit, disables the decide button and
        // shows the matching reason.
        if (GameData.Instance.friendData.GetFriendNum() >= GameData.Instance.selfData.nFriendLimit)
        {
            objParent.FindFromNameInChildWithCache("FriendApply_Decide", ref objFriendApplyDecide).GetComponent<KTUIButton>().disable = true;
            objParent.FindFromNameInChildWithCache("Result_Explain", ref objResultExplain).ChangeText("友人枠が上限に達しています。".Localize());
        }
        else if (GameData.Instance.friendData.GetFriendAndRequestNum() >= GameData.Instance.selfData.nFriendLimit)
        {
            objParent.FindFromNameInChildWithCache("FriendApply_Decide", ref objFriendApplyDecide).GetComponent<KTUIButton>().disable = true;
            objParent.FindFromNameInChildWithCache("Result_Explain", ref objResultExplain).ChangeText("友人枠が友人と申請で上限に達しています。".Localize());
        }
    }


    // OnPushで、parentを移動
    protected void MoveParent(int nPage)
    {
        nCurrentPage = nPage;

        fMoveTo = -(CameraMain.Instance.wxScreen * 0.01f) * nPage;

        fSpeed = Mathf.Abs(fMoveTo - objParent.transform.localPosition.x) / 0.2f;
    }


    
    /// <summary>
    /// Sends a friend request for the given user, with the encoded-code flag, and waits for the
    /// blocking message to be closed. Success applies the returned game data and goes back to page
    /// 0. Failure plays the error sound and stays on the result page.
    /// </summary>
    private IEnumerator ApplyFriend(FriendData friendData)
    {
        AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_FriendCommand_Request, NetworkReceiveData_FriendCommand>(new NetworkSendData_FriendCommand_Request(friendData.user_id,isYahooSearch)));

        yield return process.WaitEnd();

        KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
        // 成功の場合
        if (process.isSuccess)
        {
            AsyncProcess_ResultData_Network<NetworkReceiveData_FriendCommand> netwaorkResultData = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_FriendCommand>;

            GameData.Instance.RecieveData(netwaorkResultData.recieveData.gd);

            string confirm = friendData.nameWith("に".Localize()) + "友人申請をしました。".Localize();
            yield return StartCoroutine(yesNo.Message(confirm));
            MoveParent(0);
        }
        // 失敗の場合
        else
        {
            yesNo.isErrorSE = true;
            AsyncProcess_ResultData_Network<NetworkReceiveData_FriendCommand> netwaorkResultData = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_FriendCommand>;

            string confirm = "申請失敗しました。".Localize();
            // Server error codes 23, 34, 43 and 45 get their own messages; any other code keeps
            // the general failure text.
            if (netwaorkResultData.errorCode == 23)
            {
                confirm = "相手の友人枠が上限に達しています。".Localize();
            }else if(netwaorkResultData.errorCode == 34)
            {
                confirm = "すでに相手から、友人申請を受けています。".Localize();
            }
            else if (netwaorkResultData.errorCode == 43)
            {
                confirm = "ブラックリストに登録しているため申請できません。".Localize();
            }
            else if(netwaorkResultData.errorCode == 45)
            {
                confirm = "ブラックリストに登録されているため申請できません。".Localize();
            }

            yield return StartCoroutine(yesNo.Message(confirm));
        }
    }

    /// <summary>
    /// Help text for this scene; OnAwake registers the help hook through Hook_HelpMessage.
    /// </summary>
    public override string GetHelpMessage()
    {
        return "他のプレイヤーの検索コードを入力し、申請を送ることができます。".Localize();
    }
}
