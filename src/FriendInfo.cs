/*
 * Shows a popup for one friend entry: OnStart fills the face, name, level, last-login age, status
 * text and button labels from friendData, and the layout depends on the friend status, eMode and
 * the chat restriction. Child buttons report pushes to OnPushButton, which picks an action by
 * button name and status. Each action is a coroutine that confirms with a blocking dialog, sends a
 * network friend command, feeds the returned gd into GameData, shows the outcome, notifies parent
 * by SendMessage and exits. Horizontal swipes slide this window off while a new FriendInfo for the
 * neighbouring friendDataList entry slides in; OnUpdate moves both, and the one leaving destroys
 * itself on arrival. friendData, parent and eMode must be set before OnStart, because it reads
 * them immediately.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FriendInfo : KTUIWindowBase
{
    /// <summary>
    /// Must hold a KTUIEditBox; SendMessage reads its text when a FRIEND-status Accept is pushed.
    /// </summary>
    public GameObject inputBox;
    /// <summary>
    /// Prefab instantiated in OnStart to take the place of the placeholder child named Face.
    /// </summary>
    public GameObject playerFace;

    /// <summary>
    /// BATTLE shows the fade, hides Back, keeps Decline as a cancel for non-friends, and sends
    /// parent OnStartButtonNext instead of a list refresh.
    /// </summary>
    public E_MODE eMode = E_MODE.NORMAL;
    KTUIFade fade;

    public enum E_MODE
    {
        NORMAL,
        BATTLE,
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        // The fade is created in every mode so OnStart and OnExit can reference it, but only
        // BATTLE mode starts and ends it.
        fade = this.CreateFade(100);
        fade.isAbsoluteTime = true;
    }

    /// <summary>
    /// Entry shown by this window; OnStart, the button handlers and NextFriend all read it.
    /// </summary>
    public FriendData friendData
    {
        get;
        set;
    }
    /// <summary>
    /// Receives OnFriendListRemake, OnFriendListRefresh or OnStartButtonNext after an action, and
    /// is handed on to windows created by swipes.
    /// </summary>
    public GameObject parent
    {
        get;
        set;
    }

    protected override void OnStart()
    {
        base.OnStart();

		if(eMode == FriendInfo.E_MODE.BATTLE)
		{
			fade.FadeStart();
		}
		
        // A swiper is added at runtime on each start and given this window as its parentScript.
        SideSwiperAttachment swiper = gameObject.FindFromNameInChild("InfoWindow").AddComponent<SideSwiperAttachment>();
        swiper.parentScript = this;

        // With noAnime set, WindowParent is shown without its open animation.
        if (!noAnime)
        {
            gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent).Open();
        }
        // The placeholder Face child is replaced: the new face copies its transform, then the
        // placeholder is destroyed.
        GameObject face = GameObject.Instantiate(playerFace);
        var faceForm = gameObject.FindFromNameInChildWithCache("Face", ref objFace);
        face.CloneTransform(faceForm);
        GameObject.Destroy(faceForm);
        face.GetComponent<PlayerFrameSN>().isNotInList = true;
        face.GetComponent<PlayerFrameSN>().isFriend = true;
        face.GetComponent<PlayerFrameSN>().SetBaseParts(true);
        face.GetComponent<PlayerFrameSN>().playerData = friendData.leader;
        // Pushes on the face's button are delivered to this window's OnPushButton.
        face.GetComponent<KTUIButton>().messageReciever = this.gameObject;

        gameObject.FindFromNameInChildWithCache("Name", ref objName).ChangeText(friendData.name);
        var level = gameObject.FindFromNameInChildWithCache("Level", ref objLevel);
        int levelDup = friendData.nLevel;
        level.ChangeText(levelDup.ToString());


        string stamp = string.Empty;

        // nLastLogin is treated as seconds and truncated by integer division: under an hour shows
        // minutes, under a day hours, otherwise days. For example, 5400 gives 5400/60/60 = 1 hour,
        // 90000 gives 1 day, and anything under 60 gives 0 minutes.
        if (friendData.nLastLogin < 60 * 60)
        {
            int nNumber = friendData.nLastLogin / 60;
            stamp = nNumber + "分前".Localize();
        }
        else if (friendData.nLastLogin < 60 * 60 * 24)
        {
            int nNumber = friendData.nLastLogin / 60 / 60;
            stamp = nNumber + "時間前".Localize();
        }
        else
        {
            int nNumber = friendData.nLastLogin / 60 / 60 / 24;
            stamp = nNumber + "日前".Localize();
        }

        gameObject.FindFromNameInChildWithCache("LastLogin", ref objLastLogin).ChangeText("最終プレイ：".Localize() + stamp);

        // Each status sets the status label and relabels or hides Accept and Decline; a status
        // with no case keeps the prefab's labels.
        switch (friendData.eStatus)
        {
            case E_FRIEND_STATUS.PENDING:
                {
                    gameObject.FindFromNameInChildWithCache("Status", ref objStatus).ChangeText("未承認".Localize());
                    gameObject.FindFromNameInChildWithCache("Button_Accept", ref objButtonAccept).FindTextObject().ChangeText("承認".Localize());
                    gameObject.FindFromNameInChildWithCache("Button_Decline", ref objButtonDecline).FindTextObject().ChangeText("拒否".Localize());
                }
                break;
            case E_FRIEND_STATUS.FRIEND:
                {
                    gameObject.FindFromNameInChildWithCache("Status", ref objStatus).ChangeText("".Localize());
                    // With chat restricted, the message input and Accept are hidden and Decline is
                    // moved to world x = 0, so that it stands alone as the only action button.
                    if (GameController.Instance.m_isChatRestriction == false)
                    {
                        gameObject.FindFromNameInChildWithCache("Button_Accept", ref objButtonAccept).FindTextObject().ChangeText("メッセージ送信".Localize());
                    }
                    else
                    {
                        var obj = gameObject.FindFromNameInChild("InputBox");
                        if (obj != null)
                            obj.SetActive(false);
                        gameObject.FindFromNameInChildWithCache("Button_Accept", ref objButtonAccept).SetActive(false);
                        var buttonDeclinePos = gameObject.FindFromNameInChildWithCache("Button_Decline", ref objButtonDecline).transform.position;

                        buttonDeclinePos.x = 0;
                        gameObject.FindFromNameInChildWithCache("Button_Decline", ref objButtonDecline).transform.position = buttonDeclinePos;
                    }
                    gameObject.FindFromNameInChildWithCache("Button_Decline", ref objButtonDecline).FindTextObject().ChangeText("友人解除".Localize());
                }
                break;
            case E_FRIEND_STATUS.REQUEST:
                {
                    gameObject.FindFromNameInChildWithCache("Status", ref objStatus).ChangeText("申請中".Localize());
                    gameObject.FindFromNameInChildWithCache("Button_Accept", ref objButtonAccept).SetActive(false);
                    gameObject.FindFromNameInChildWithCache("Button_Decline", ref objButtonDecline).FindTextObject().ChangeText("取り下げる".Localize());
                }
                break;
            // Neither of these statuses is a friendship, so Accept becomes an application button
            // with a warning prompt; Decline stays visible as a cancel only in BATTLE mode.
            case E_FRIEND_STATUS.INVALID:
            case E_FRIEND_STATUS.OTHER_FRIEND_MARGIN:
                {
	                gameObject.FindFromNameInChildWithCache("Status", ref objStatus).ChangeText(string.Empty);
                    gameObject.FindFromNameInChildWithCache("Button_Accept", ref objButtonAccept).FindTextObject().ChangeText("申請".Localize());
                    gameObject.FindFromNameInChildWithCache("Warning", ref objWarning).ChangeText("このプレイヤーに友人の申請を行いますか？".Localize());
                    if (eMode == E_MODE.BATTLE)
                    {
                        gameObject.FindFromNameInChildWithCache("Button_Decline", ref objButtonDecline).FindTextObject().ChangeText("中止".Localize());
                    }
                    else
                    {
                        gameObject.FindFromNameInChildWithCache("Button_Decline", ref objButtonDecline).SetActive(false);
                    }
                }
                break;
        }

        if (eMode == E_MODE.BATTLE)
        {
            // In BATTLE mode the Back object is hidden, so leaving goes through the dialog
            // buttons.
            gameObject.FindFromNameInChildWithCache("Back", ref objBack).SetActive(false);
        }
        else
        {
            // The child is named Button_Cancle, the same spelling OnPushButton checks; renaming
            // one requires renaming the other.
            gameObject.FindFromNameInChildWithCache("Button_Cancle", ref objButtonCancel).FindTextObject().ChangeText("Close".Localize());
        }
    }

    /// <summary>
    /// When true, OnStart skips the open animation on WindowParent.
    /// </summary>
    public bool noAnime;
    /// <summary>
    /// Cache slots passed by ref to FindFromNameInChildWithCache in OnStart and OnExit.
    /// </summary>
    public GameObject objWindowParent;
    public GameObject objFace;
    public GameObject objName;
    public GameObject objTitleLevel;
    public GameObject objLevel;
    public GameObject objLastLogin;
    public GameObject objStatus;
    public GameObject objButtonAccept;
    public GameObject objButtonDecline;
    public GameObject objWarning;
    public GameObject objButtonCancel;
    public GameObject objBack;
    public GameObject objPSNHeader;
    public GameObject objPSN;

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // slideLock counts down by frame time; OnSideSwipe accepts a swipe only once it is at or
        // below zero.
        if (slideLock > 0)
        {
            slideLock -= GameMath.DeltaTime();
        }

        // WindowParent moves 50 units per second of frame time toward destX and is clamped on
        // arrival; at DeltaTime 0.02 it moves 1 unit per frame.
        if (swipeDir != MoveState.None)
        {
            GameObject obj = gameObject.FindFromNameInChild("WindowParent");
            float newX = 0;
            switch (swipeDir)
            {
                case MoveState.Right:
                    newX = obj.transform.localPosition.x + GameMath.DeltaTime() * 50f;
                    if (newX >= destX)
                    {
                        newX = destX;
                        swipeDir = MoveState.None;
                    }
                    obj.transform.localPosition = new Vector3(newX, obj.transform.localPosition.y, obj.transform.localPosition.z);
                    break;
                case MoveState.Left:
                    newX = obj.transform.localPosition.x - GameMath.DeltaTime() * 50f;
                    if (newX <= destX)
                    {
                        newX = destX;
                        swipeDir = MoveState.None;
                    }
                    obj.transform.localPosition = new Vector3(newX, obj.transform.localPosition.y, obj.transform.localPosition.z);
                    break;
            }

            // On arrival, a window whose destination is off-centre is the one leaving, so it
            // destroys itself at once; the incoming window stops at 0 and stays.
            if (swipeDir == MoveState.None)
            {
                if (destX != 0)
                {
                    DestroyImmediate(this.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Picks the action from the pushing object's name and the current friend status; each name
    /// check is independent.
    /// </summary>
    public void OnPushButton(string name)
    {
        if (name == "Button_Decline")
        {
            switch (friendData.eStatus)
            {
                case E_FRIEND_STATUS.FRIEND:
                case E_FRIEND_STATUS.REQUEST:
                // Removing a friend, rejecting a pending application and withdrawing a sent
                // request all go through the same remove path, which changes only the texts by
                // status.
                case E_FRIEND_STATUS.PENDING:
                    RemoveFriend(friendData);
                    break;
                case E_FRIEND_STATUS.INVALID:
                case E_FRIEND_STATUS.OTHER_FRIEND_MARGIN:
                    NotApplyFriend();
                    break;
            }
        }

        if (name == "Button_Accept")
        {
            switch (friendData.eStatus)
            {
                case E_FRIEND_STATUS.FRIEND:
                    StartCoroutine(SendMessage(friendData));
                    break;
                case E_FRIEND_STATUS.INVALID:
                case E_FRIEND_STATUS.OTHER_FRIEND_MARGIN:
                    ApplyFriend(friendData);
                    break;
                case E_FRIEND_STATUS.PENDING:
                    AcceptFriend(friendData);
                    break;
                // Accept is hidden for REQUEST in OnStart, so this case has nothing to do.
                case E_FRIEND_STATUS.REQUEST:
                    break;
            }
        }

        if (name == "Face")
        {
            // Opens the status view for the friend's leader character.
            KTUIRoot.PlayerStatus(friendData.leader, false, true, 3, null);
        }

        if (name == "Back" || name == "Button_Cancle")
        {
            Exit();
        }
    }

    /// <summary>
    /// Null or empty input sends nothing. On success the returned game data is applied, a
    /// confirmation is shown and the window exits; on failure an error dialog is shown and the
    /// window stays open.
    /// </summary>
    public IEnumerator SendMessage(FriendData friendData)
    {
        KTUIEditBox input = inputBox.GetComponent<KTUIEditBox>();
        if (input.text != null && input.text.Length > 0)
        {
            AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_SendMessage, NetworkReceiveData_SendMessage>(
                new NetworkSendData_SendMessage(friendData.user_id, input.text)));

            yield return process.WaitEnd();

            if (process.isSuccess)
            {
                var data = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_SendMessage>;

                GameData.Instance.RecieveData(data.recieveData.gd);

                KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
                string confirm = "メッセージを送信しました。".Localize();

                yield return StartCoroutine(yesNo.Message(confirm));

                Exit();
            }
            else
            {
                KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
                yesNo.isErrorSE = true;
                string confirm = "送信に失敗しました。".Localize();

                yield return StartCoroutine(yesNo.Message(confirm));

                if (!yesNo.isYes)
                {
                    yield break;
                }

            }
        }
    }

    /// <summary>
    /// Each wrapper starts its coroutine on this component, so the flow stops if this window's
    /// GameObject is destroyed.
    /// </summary>
    public void RemoveFriend(FriendData friendData)
    {
        StartCoroutine(SendRemoveFriend(friendData));
    }

    public void AcceptFriend(FriendData friendData)
    {
        StartCoroutine(SendAcceptFriend(friendData));
    }

    public void ApplyFriend(FriendData friendData)
    {
        StartCoroutine(SendApplyFriend(friendData));
    }

    /// <summary>
    /// In BATTLE mode, declining the application advances the parent's flow without closing this
    /// window; otherwise the window closes.
    /// </summary>
    public void NotApplyFriend()
    {
        if (eMode == E_MODE.BATTLE)
        {
            parent.SendMessage("OnStartButtonNext", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            Exit();
        }
    }

    /// <summary>
    /// Confirmation and result texts depend on the status: PENDING rejects, REQUEST withdraws,
    /// anything else removes the friendship, but all three send the same Remove command.
    /// </summary>
    private IEnumerator SendRemoveFriend(FriendData friendData)
    {
        KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
        string confirm = "友人設定を解除します。\n\n本当によろしいですか？".Localize();

        if (friendData.eStatus == E_FRIEND_STATUS.PENDING)
        {
            confirm = "友人申請を拒否します。\n\n本当によろしいですか？".Localize();
        }
        else if (friendData.eStatus == E_FRIEND_STATUS.REQUEST)
        {
            confirm = "友人申請を取り下げます。\n\n本当によろしいですか？".Localize();
        }

        yield return StartCoroutine(yesNo.YesNo(confirm, null, KTUIYesNo.ButtonID.Yes));
        // Answering no ends the coroutine before anything is sent.
        if (!yesNo.isYes)
        {
            yield break;
        }

        AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_FriendCommand_Remove, NetworkReceiveData_FriendCommand>(
            new NetworkSendData_FriendCommand_Remove(friendData.user_id)));

        yield return process.WaitEnd();

        if (process.isSuccess)
        {
            var data = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_FriendCommand>;

            GameData.Instance.RecieveData(data.recieveData.gd);

            confirm = friendData.nameWith("と".Localize()) + "友人設定を解除しました。".Localize();

            if (friendData.eStatus == E_FRIEND_STATUS.PENDING)
            {
                confirm = friendData.nameWith("の".Localize()) + "友人申請を拒否しました。".Localize();
            }
            else if (friendData.eStatus == E_FRIEND_STATUS.REQUEST)
            {
                confirm = friendData.nameWith("への".Localize()) + "友人申請を取り下げました。".Localize();
            }

            yield return StartCoroutine(yesNo.Message(confirm));

            // Removal asks parent to remake its list, while accept and apply only ask for a
            // refresh.
            parent.SendMessage("OnFriendListRemake", SendMessageOptions.DontRequireReceiver);

            Exit();

        }
        else
        {
            yesNo.isErrorSE = true;
            var data = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_FriendCommand>;

            // Error code 35 selects its own message, and every other code gets the generic failure
            // text; the window stays open after either.
            if (data.errorCode == 35)
            {
                confirm = "相手が見つかりませんでした。".Localize();
            }
            else
            {
                confirm = "操作に失敗しました。".Localize();
            }


            yield return StartCoroutine(yesNo.Message(confirm));

        }
    }

    /// <summary>
    /// Confirms, sends Accept, and on success refreshes parent's list and exits. On failure, codes
    /// 38 and 39 each select their own friend-limit message, any other code the generic one.
    /// </summary>
    private IEnumerator SendAcceptFriend(FriendData friendData)
    {
        KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
        string confirm = "友人申請を承認しますか？".Localize();

        yield return StartCoroutine(yesNo.YesNo(confirm, null, KTUIYesNo.ButtonID.Yes));
        if (!yesNo.isYes)
        {
            yield break;
        }

        AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_FriendCommand_Accept, NetworkReceiveData_FriendCommand>(
            new NetworkSendData_FriendCommand_Accept(friendData.user_id))
        );


        yield return process.WaitEnd();

        if (process.isSuccess)
        {

            var data = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_FriendCommand>;

            GameData.Instance.RecieveData(data.recieveData.gd);

            confirm = friendData.nameWith("と".Localize()) + "友人になりました。".Localize();

            yield return StartCoroutine(yesNo.Message(confirm));

            parent.SendMessage("OnFriendListRefresh", SendMessageOptions.DontRequireReceiver);

            Exit();

        }
        else
        {
            yesNo.isErrorSE = true;
            var data = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_FriendCommand>;

            if (data.errorCode == 38)
            {
                confirm = "友人枠が上限に達しています。".Localize();
            }
            else if (data.errorCode == 39)
            {
                confirm = "友人枠が友人と申請で上限に達しています。".Localize();
            }
            else
            {
                confirm = "操作に失敗しました。".Localize();
            }


            yield return StartCoroutine(yesNo.Message(confirm));

        }
    }

    /// <summary>
    /// Confirms, then sends a friend Request. On success it exits after sending OnStartButtonNext
    /// in BATTLE mode or OnFriendListRefresh otherwise. On failure, codes 38, 39, 23, 34, 43 and 45
    /// each select their own message and any other code gets the generic text.
    /// </summary>
    public IEnumerator SendApplyFriend(FriendData friendData)
    {
        KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
        string confirm = "友人申請をしますか？".Localize();

        yield return StartCoroutine(yesNo.YesNo(confirm, null, KTUIYesNo.ButtonID.Yes));
        if (!yesNo.isYes)
        {
            yield break;
        }

        AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_FriendCommand_Request, NetworkReceiveData_FriendCommand>(
            new NetworkSendData_FriendCommand_Request(friendData.user_id, false)
        ));

        yield return process.WaitEnd();

        if (process.isSuccess)
        {

            var data = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_FriendCommand>;

            GameData.Instance.RecieveData(data.recieveData.gd);

            confirm = friendData.nameWith("に".Localize()) + "友人申請をしました。".Localize();

            yield return StartCoroutine(yesNo.Message(confirm));

            if (eMode == E_MODE.BATTLE)
            {
                parent.SendMessage("OnStartButtonNext", SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                parent.SendMessage("OnFriendListRefresh", SendMessageOptions.DontRequireReceiver);
            }

            Exit();

        }
        else
        {
            yesNo.isErrorSE = true;
            var data = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_FriendCommand>;

            if (data.errorCode == 38)
            {
                confirm = "友人枠が上限に達しています。".Localize();
            }
            else if (data.errorCode == 39)
            {
                confirm = "友人枠が友人と申請で上限に達しています。".Localize();
            }
            else if (data.errorCode == 23)
            {
                confirm = "相手の友人枠が上限に達しています。".Localize();
            }
            else if (data.errorCode == 34)
            {
                confirm = "すでに相手から、友人申請を受けています。".Localize();
            }
            else if (data.errorCode == 43)
            {
                confirm = "ブラックリストに登録しているため申請できません。".Localize();
            }
            else if (data.errorCode == 45)
            {
                confirm = "ブラックリストに登録されているため申請できません。".Localize();
            }
            else
            {
                confirm = "操作に失敗しました。".Localize();
            }


            yield return StartCoroutine(yesNo.Message(confirm));

        }
    }

    /// <summary>
    /// Entries browsed by swiping; null slots are skipped, and the list is passed on to each new
    /// window.
    /// </summary>
    public FriendData[] friendDataList;

    /// <summary>
    /// Returns null when the list has fewer than two entries or the current entry isn't in it.
    /// isRight false steps to the next index and isRight true to the previous, wrapping at both
    /// ends: with length 3 and the current index 2, isRight false goes 3 → 0. Null slots are
    /// skipped, so if every other slot is null the loop returns to the current entry.
    /// </summary>
    public FriendData NextFriend(bool isRight)
    {
        if (friendDataList == null || friendDataList.Length <= 1)
            return null;

        int nowID = friendDataList.Find(this.friendData);
        if (nowID < 0)
            return null;

        do
        {
            nowID += isRight == false ? 1 : -1;
            if (nowID >= friendDataList.Length)
                nowID = 0;
            if (nowID < 0)
                nowID = friendDataList.Length - 1;
        }
        while (friendDataList[nowID] == null);


        return friendDataList[nowID];
    }

    public void OnSideSwipe(bool isRight)
    {
        FriendData next = NextFriend(isRight);

        // The slide width is 1% of wxScreen: at 1280 it is 12.8. With isRight false this window
        // heads to -12.8 while the new one starts at +12.8 and slides to 0, taking 12.8/50 = 0.256
        // s; isRight true mirrors this.
        if (slideLock <= 0 && next != null)
        {
            float moveWidth = CameraMain.Instance.wxScreen * 0.01f;
            SetMoveDestination(isRight == false ? -moveWidth : moveWidth);

            FriendInfo newWindow = KTUIRoot.FriendInfo(next, parent, eMode, friendDataList, true);
            newWindow.Reposition(isRight == false ? moveWidth : -moveWidth);
            newWindow.SetMoveDestination(0);

            SoundManager.Instance.PlaySE(SE_ID.Global_Flick);
        }
    }

    /// <summary>
    /// Slide state read by OnUpdate; set by SetMoveDestination and cleared to None on arrival.
    /// </summary>
    MoveState swipeDir = MoveState.None;
    float destX = 0;

    /// <summary>
    /// Direction in which WindowParent's local x changes during a slide.
    /// </summary>
    public enum MoveState
    {
        None = 0,
        Right = 1,
        Left = 2,
    }

    /// <summary>
    /// Swipe cooldown in seconds of frame time; a positive value blocks OnSideSwipe.
    /// </summary>
    float slideLock = 0;

    /// <summary>
    /// Sets only the local x of WindowParent and keeps y and z; used to place a new window
    /// off-screen before it slides in.
    /// </summary>
    public void Reposition(float x)
    {
        this.gameObject.FindFromNameInChild("WindowParent").transform.localPosition = new Vector3(
            x,
            this.gameObject.FindFromNameInChild("WindowParent").transform.localPosition.y,
            this.gameObject.FindFromNameInChild("WindowParent").transform.localPosition.z
            );
    }

    /// <summary>
    /// The direction comes from comparing the current x with the target. If they are already equal,
    /// swipeDir is None, so OnUpdate neither moves the window nor destroys it, even when the target
    /// is off-centre.
    /// </summary>
    public void SetMoveDestination(float x)
    {
        destX = x;
        float curX = this.gameObject.FindFromNameInChild("WindowParent").transform.localPosition.x;
        if (curX > destX)
        {
            swipeDir = MoveState.Left;
        }
        else if (curX < destX)
        {
            swipeDir = MoveState.Right;
        }
        else
        {
            swipeDir = MoveState.None;
        }
    }

    protected override void OnExit()
    {
        // Closes WindowParent without its close animation, and in BATTLE mode ends the fade
        // started in OnStart.
        this.gameObject.CloseDirect(this.gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent));
		
		if(eMode == FriendInfo.E_MODE.BATTLE)
		{
			fade.FadeEnd();
		}
    }
}
