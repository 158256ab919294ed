/*
 * Runs the detail screen of a ranked match event. On awake and on each OnUpdate it reads the
 * shared rank match record in GameWorkData and derives a session phase from it. From that phase it
 * refreshes the rank sprites, scores, ranking images or text, session times, the countdown and the
 * button states. While the record is not valid it fetches event data over the network, and
 * bUpdating keeps a second fetch from starting. Once the event end time passes it shows a message
 * and sends a leave message to objectReciever. OnPushButton handles button presses by name, sends
 * entry, cancel, result and reward requests, writes the replies into the shared GameWorkData and
 * GameData records, and opens prefab or overlay windows; the next refresh then shows the changed
 * state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RankMatchEventDetail : ExMonoBehaviour
{
    /// <summary>
    /// Yields the shared rank match record only while its isValid check passes, otherwise null.
    /// OnAwake and OnUpdate call the refresh methods only from branches that passed that same check
    /// first.
    /// </summary>
    protected RankMatchData rEventData
    {
        get
        {
            if (GameWorkData.Instance.rankMatchEvent.isValid())
            {
                return GameWorkData.Instance.rankMatchEvent;
            }

            return null;
        }
    }

    /// <summary>
    /// Phases that CurrentStatus derives, from before entry opens to after every session is over.
    /// The shown code uses them only in equality tests and switches, never in ordering comparisons.
    /// </summary>
    protected enum RankMatchStatus
    {
        Pending,
        EntryPeriod,
        Entered,
        Matching,
        Battle,
        FinalWait,
        Finish
    }

    /// <summary>
    /// The checks run in priority order. An entered current session means Battle. Otherwise the
    /// next session decides between Matching, Entered, EntryPeriod and Pending. A current session
    /// with no next one means FinalWait, and no session at all means Finish. Example: a current
    /// session the user did not enter, plus a next session in Entry status, gives EntryPeriod
    /// rather than Battle or FinalWait.
    /// </summary>
    protected RankMatchStatus CurrentStatus
    {
        get
        {
            if (rEventData.rCurrentSession != null && rEventData.rCurrentSession.bEntered)
            {
                return RankMatchStatus.Battle;
            }
            else if (rEventData.rNextSession != null)
            {
                // Matching is tested before bEntered, so an entered user whose next session is
                // being matched reports Matching. UpdateButtons tells the two apart again by
                // bEntered.
                if (rEventData.rNextSession.Status == RankMatchSessionData.SessionStatus.Matching)
                {
                    return RankMatchStatus.Matching;
                }
                else if (rEventData.rNextSession.bEntered)
                {
                    return RankMatchStatus.Entered;
                }
                else if (rEventData.rNextSession.Status == RankMatchSessionData.SessionStatus.Entry)
                {
                    return RankMatchStatus.EntryPeriod;
                }
                else
                {
                    return RankMatchStatus.Pending;
                }
            }
            else if (rEventData.rCurrentSession != null)
            {
                // Reached only when the current session exists but the user is not in it and no
                // later session is scheduled.
                return RankMatchStatus.FinalWait;
            }
            else
            {
                return RankMatchStatus.Finish;
            }
        }
    }

    // Object
    public GameObject eventBannerParent;
    /// <summary>
    /// The renderer on this object must be a SpriteRenderer, because UpdateUserInfo casts it and
    /// replaces the sprite with the one for nUserRank.
    /// </summary>
    public GameObject objRankParam;
    /// <summary>
    /// Same sprite handling as objRankParam, but UpdateGroupInfo sets it from nUserTopRank.
    /// </summary>
    public GameObject objTopRankParam;
    /// <summary>
    /// UpdateSessionInfo writes the remaining entry count nUserEntries here.
    /// </summary>
    public GameObject objEntryParam;

    public GameObject objSessionStatus;
    public GameObject objSessionTime;
    public GameObject objSessionTimeTitle;
    public GameObject objSessionRemainingTime;
    public GameObject objSessionRemainingTimeTitle;

    public KTUIButton btnUserInfo;
    public GameObject objScore;
    public GameObject objRanking;
    public GameObject objRankingTitle;
    /// <summary>
    /// Per-place images, where index i stands for place i + 1. Null entries are skipped by the
    /// loops that choose which image to show.
    /// </summary>
    public GameObject[] objRankingImage;

    public KTUIButton btnGroupInfo;
    public GameObject objSessionScore;
    public GameObject objSessionRanking;
    public GameObject objSessionRankingTitle;
    /// <summary>
    /// Per-place images for the group ranking, indexed the same way as objRankingImage, with null
    /// entries skipped.
    /// </summary>
    public GameObject[] objSessionRankingImage;

    public KTUIButton btnEntry;
    public KTUIButton btnSessions;
    public KTUIButton btnRewards;
    public KTUIButton btnReceiveReward;
    public KTUIButton btnDungeon;

    /// <summary>
    /// These prefabs are instantiated on button presses. The session select and group select
    /// windows are parented to this object's parent and shown through overlayUIRoot.
    /// </summary>
    public GameObject prefabSessionSelect;
    public GameObject prefabRewards;
    public GameObject prefabGroupSelect;
    public GameObject prefabRanking;
    public GameObject prefabSessionResult;

    /// <summary>
    /// EntryYesNo instantiates this prefab and expects it to carry a RankMatchEntryYesNo component.
    /// </summary>
    public GameObject prefabEntryYesNo;

    public GameObject objectReciever;   //!< メッセージを受け取るオブジェクト
    public HomeOverlayUIRoot overlayUIRoot;     //!< オーバーレイUIのルートオブジェクト

    /// <summary>
    /// Set just before ReceiveEventInfo starts. While it is set, OnAwake and OnUpdate start no
    /// further fetch. Only the path through ReceiveEventInfo that reaches its end clears it; the
    /// early exits leave it set.
    /// </summary>
    bool bUpdating = false;
    /// <summary>
    /// Latches the first time the end date passes, so EndEvent runs only once.
    /// </summary>
    bool bEndMsg = false;

    protected override void OnAwake()
    {
        base.OnAwake();

        Hook_HelpMessage();

        // The banner is shown only for a positive banner ID. OnPushButton applies the same test
        // before opening the "EventBanner" page.
        if (rEventData != null && rEventData.nBannerID > 0)
        {
            eventBannerParent.SetActive(true);
        }
        else
        {
            eventBannerParent.SetActive(false);
        }

        // With valid data the screen is filled at once; otherwise a fetch is started and the
        // displays stay as they are until later updates.
        if (GameWorkData.Instance.rankMatchEvent.isValid())
        {
            UpdateUserInfo();
            UpdateGroupInfo();
            UpdateSessionInfo();
            UpdateButtons();
        }
        else if (!bUpdating)
        {
            bUpdating = true;
            StartCoroutine(ReceiveEventInfo());
        }
    }

    /// <summary>
    /// Holds the session result window once OnPushButton opens it. While it is non-null,
    /// UpdateUserInfo and UpdateGroupInfo return early and keep showing the values set before the
    /// result was fetched.
    /// </summary>
    private GameObject objSessionResult = null;

    protected override void OnUpdate()
    {
        base.OnUpdate();
        // The end check reads the shared record directly rather than rEventData and compares the
        // Actual end date with the local clock. After bEndMsg is set this branch no longer
        // matches, so later calls fall through to the refresh or fetch branches.
        if (GameWorkData.Instance.rankMatchEvent.dEndDate.Actual < DateTime.Now && !bEndMsg)
        {
            bEndMsg = true;
            StartCoroutine(EndEvent());
        }
        else if (GameWorkData.Instance.rankMatchEvent.isValid())
        {
            UpdateUserInfo();
            UpdateGroupInfo();
            UpdateSessionInfo();
            UpdateButtons();
        }
        else if (!bUpdating)
        {
            bUpdating = true;
            StartCoroutine(ReceiveEventInfo());
        }
    }

    /// <summary>
    /// Requests event dungeon data and spreads the reply over several shared records: rank match
    /// data, the event dungeon, the ranking list, data passed through GameData and the dungeon
    /// event reward. If the request fails, or the rank match record is still not valid afterwards,
    /// it sends OnCancelEventDungeon to objectReciever and stops.
    /// </summary>
    protected IEnumerator ReceiveEventInfo()
    {
        AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetEventDungeon, NetworkReceiveData_GetEventDungeon>(new NetworkSendData_GetEventDungeon()));
        yield return asyncProcess.WaitEnd();

        // 結果の取得
        if (asyncProcess.isSuccess == true)
        {
            AsyncProcess_ResultData_Network<NetworkReceiveData_GetEventDungeon> resultData = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetEventDungeon>;

            // rmd is applied only when present, so a reply without it is judged by the isValid
            // check below on the record already held.
            if (resultData.recieveData.rmd != null)
            {
                GameWorkData.Instance.rankMatchEvent.RecieveData(resultData.recieveData.rmd);
            }

            if (!GameWorkData.Instance.rankMatchEvent.isValid())
            {
                objectReciever.SendMessage("OnCancelEventDungeon", SendMessageOptions.DontRequireReceiver);
                yield break;
            }

            // The event dungeon and reward records are replaced with fresh objects before they are
            // filled. rankingInfoList takes the return value of its own RecieveData, and only when
            // rkil is present.
            GameWorkData.Instance.eventDungeon = new EventDungeonData();
            GameWorkData.Instance.eventDungeon.RecieveData(resultData.recieveData.dd);

            if (resultData.recieveData.rkil != null)
            {
                GameWorkData.Instance.rankingInfoList = GameWorkData.Instance.rankingInfoList.RecieveData(resultData.recieveData.rkil);
            }

            // A new NetworkData with only ded assigned is built and handed to
            // GameData.Instance.RecieveData.
            GameData.NetworkData d = new GameData.NetworkData();
            d.ded = resultData.recieveData.ded;
            GameData.Instance.RecieveData(d);

            // イベントの取得
            GameWorkData.Instance.dungeonEventReward = new DungeonEventRewardData();
            GameWorkData.Instance.dungeonEventReward.RecieveData(resultData.recieveData.der);
        }
        // エラー表示して、前の画面に戻る
        else
        {
            // 接続エラー
            KTUIYesNo.Blocked blocked = new KTUIYesNo.Blocked();

            // The error message is waited on, so the cancel message goes out only after the player
            // dismisses it.
            yield return StartCoroutine(blocked.Message(string.Format("イベント情報を更新できませんでした。\nエラーコード：{0}".Localize(), asyncProcess.m_nErrorCode)));
            objectReciever.SendMessage("OnCancelEventDungeon", SendMessageOptions.DontRequireReceiver);
            yield break;
        }

        bUpdating = false;
    }

    /// <summary>
    /// Shows the end notice, waits for it to be dismissed, then tells objectReciever to leave the
    /// event screen.
    /// </summary>
    protected IEnumerator EndEvent()
    {
        KTUIYesNo.Blocked blocked = new KTUIYesNo.Blocked();

        yield return StartCoroutine(blocked.Message("イベントは終了しました。".Localize()));
        objectReciever.SendMessage("OnCancelEventDungeon", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Shows the user's rank sprite, total score and overall ranking. Places from 1 to
    /// objRankingImage.Length use an image with the title; any other value uses text from
    /// RankingData.GetRankString. Example: with three images and nRanking 2, only index 1 is shown
    /// and the text is hidden. With nRanking 0 or 4, every image is hidden and the text is shown.
    /// </summary>
    protected void UpdateUserInfo()
    {
        if (objSessionResult != null)
        {
            return;
        }

        SpriteRenderer spriteRenderer = objRankParam.GetComponent<Renderer>() as SpriteRenderer;
        spriteRenderer.sprite = SpriteCorrecter.GetRankMatchRankSprite(rEventData.nUserRank);

        objScore.ChangeText(rEventData.nScore.ToString());

        // Every image is hidden first, before the branches below decide which one, if any, to
        // show.
        foreach (GameObject obj in objRankingImage)
        {
            obj.SetActive(false);
        }

        if (rEventData.nRanking > 0 && rEventData.nRanking <= objRankingImage.Length)
        {
            for (int i = 0; i < objRankingImage.Length; i++)
            {
                if (objRankingImage[i] == null)
                    continue;

                if (i == rEventData.nRanking - 1)
                {
                    objRankingImage[i].SetActive(true);
                }
                else
                {
                    objRankingImage[i].SetActive(false);
                }
            }

            objRankingTitle.SetActive(true);
            objRanking.SetActive(false);
        }
        else
        {
            for (int i = 0; i < objRankingImage.Length; i++)
            {
                if (objRankingImage[i] == null)
                    continue;

                objRankingImage[i].SetActive(false);
            }

            bool bNoDisplayRank = false;
            // GetRankString receives nRanking and nLastRanking. Its out flag decides whether the
            // ranking title is shown next to the text.
            string sRank = RankingData.GetRankString(rEventData.nRanking, rEventData.nLastRanking, false, out bNoDisplayRank, true);
            objRanking.ChangeText(sRank);

            objRankingTitle.SetActive(bNoDisplayRank);
            objRanking.SetActive(true);
        }
    }

    /// <summary>
    /// Always updates the top rank sprite. The group score and ranking are filled only when
    /// rGroupData belongs to the pending or the current session; otherwise "-" placeholders are
    /// shown.
    /// </summary>
    protected void UpdateGroupInfo()
    {
        if (objSessionResult != null)
        {
            return;
        }

        SpriteRenderer spriteRenderer = objTopRankParam.GetComponent<Renderer>() as SpriteRenderer;
        spriteRenderer.sprite = SpriteCorrecter.GetRankMatchRankSprite(rEventData.nUserTopRank);

        // Group data counts only if its session ID matches the pending or the current session.
        // Example: group data for session 5, a current session 6 and no pending session show
        // placeholders. OnPushButton repeats this exact test for the team button.
        if (rEventData.rGroupData == null ||
            (
                (rEventData.rPendingSession == null || rEventData.rGroupData.nSessionID != rEventData.rPendingSession.nSessionID) &&
                (rEventData.rCurrentSession == null || rEventData.rGroupData.nSessionID != rEventData.rCurrentSession.nSessionID)
            ))
        {
            objSessionScore.ChangeText("-".Localize());
            objSessionRanking.ChangeText("-".Localize());
            objSessionRanking.SetActive(true);

            for (int i = 0; i < objSessionRankingImage.Length; i++)
            {
                if (objSessionRankingImage[i] == null)
                    continue;

                objSessionRankingImage[i].SetActive(false);
            }
        }
        else
        {
            // The user's own entry is found by its bIsSelf flag, while the ranking is looked up by
            // the user ID parsed from NetConf.UserID as an int.
            RankMatchOpponentData data = Array.Find(rEventData.rGroupData.arOpponentData, x => x.bIsSelf);
            objSessionScore.ChangeText(data.nScore.ToString());
            int nRanking = rEventData.rGroupData.GetRanking(int.Parse(NetConf.UserID));

            if (nRanking > 0 && nRanking <= objSessionRankingImage.Length)
            {
                for (int i = 0; i < objSessionRankingImage.Length; i++)
                {
                    if (objSessionRankingImage[i] == null)
                        continue;

                    if (i == nRanking - 1)
                    {
                        objSessionRankingImage[i].SetActive(true);
                    }

                    else
                    {
                        objSessionRankingImage[i].SetActive(false);
                    }
                }

                objSessionRankingTitle.SetActive(true);
                objSessionRanking.SetActive(false);
            }

            else
            {
                for (int i = 0; i < objSessionRankingImage.Length; i++)
                {
                    if (objSessionRankingImage[i] == null)
                        continue;

                    objSessionRankingImage[i].SetActive(false);
                }

                bool bNoDisplayRank = false;
                // The text path passes the number of opponents as the second argument, where
                // UpdateUserInfo passes nLastRanking.
                string sRank = RankingData.GetRankString(nRanking, rEventData.rGroupData.arOpponentData.Length, false, out bNoDisplayRank, true);
                objSessionRanking.ChangeText(sRank);
                objSessionRankingTitle.SetActive(bNoDisplayRank);
                objSessionRanking.SetActive(true);
            }
        }
    }

    protected void UpdateSessionInfo()
    {
        // The entry count is updated even while objSessionResult is set, unlike the user and group
        // displays.
        objEntryParam.ChangeText(rEventData.nUserEntries.ToString());

        string strOpenInfo = string.Empty;

        string strRemainingInfo = string.Empty;
        objSessionStatus.ChangeText(sStatusText);

        // Every status other than Finish is chosen by CurrentStatus only when the session returned
        // by rDisplaySession exists, so the dereferences below have a session to read.
        if (CurrentStatus != RankMatchStatus.Finish)
        {
            // The shown window runs from the Display start time to that time plus nBattleTime
            // minutes. Example: a start of 20:00 with nBattleTime 30 shows a window ending at
            // 20:30, formatted by the date extension methods.
            DateTime dOpenTime = rDisplaySession.dStartTime.Display;
            DateTime dEndTime = rDisplaySession.dStartTime.Display.AddMinutes((double)rEventData.nBattleTime);
            strOpenInfo = string.Format("{0}～{1}".Localize(), dOpenTime.ToYearlessShortString(), dEndTime.ToTimeString());

            objSessionTimeTitle.SetActive(true);
            objSessionTime.ChangeText(strOpenInfo);

            // The countdown uses the Actual start time, not the Display time, measured against the
            // local clock.
            dOpenTime = rDisplaySession.dStartTime.Actual;
            dEndTime = rDisplaySession.dStartTime.Actual.AddMinutes((double)rEventData.nBattleTime);

            TimeSpan tsRemaining = new TimeSpan();
            string sRemainTitle = string.Empty;
            // Countdown targets: Battle and FinalWait count to the battle end, Entered and
            // Matching to the start, EntryPeriod to the start minus nMatchingTime, and Pending to
            // the start minus nEntryTime. Example: a start at 20:00 with nEntryTime 60 and
            // nMatchingTime 10 counts Pending down to 19:00 and EntryPeriod down to 19:50.
            switch (CurrentStatus)
            {
                case RankMatchStatus.Battle:
                case RankMatchStatus.FinalWait:
                    tsRemaining = dEndTime - DateTime.Now;

                    sRemainTitle = "作戦終了まで：".Localize();
                    break;
                case RankMatchStatus.Entered:
                case RankMatchStatus.Matching:
                    tsRemaining = dOpenTime - DateTime.Now;

                    sRemainTitle = "作戦開始まで：".Localize();
                    break;
                case RankMatchStatus.EntryPeriod:
                    tsRemaining = dOpenTime.AddMinutes(-rEventData.nMatchingTime) - DateTime.Now;

                    sRemainTitle = "受付終了まで：".Localize();
                    break;
                case RankMatchStatus.Pending:
                    tsRemaining = dOpenTime.AddMinutes(-rEventData.nEntryTime) - DateTime.Now;

                    sRemainTitle = "受付開始まで：".Localize();
                    break;
            }

            // Every status that reaches this branch sets a title in the switch above, so the
            // hiding branch below runs only for a status without a case.
            if (sRemainTitle != string.Empty)
            {
                objSessionRemainingTimeTitle.SetActive(true);
                objSessionRemainingTime.SetActive(true);

                objSessionRemainingTimeTitle.ChangeText(sRemainTitle);

                // The hour part comes from TotalHours, so 25 hours left shows as
                // "25:00:00". A time already past gives negative parts.
                strRemainingInfo = string.Format("{0}:{1}:{2}".Localize(), ((int)tsRemaining.TotalHours).ToString("00"), tsRemaining.Minutes.ToString("00"), tsRemaining.Seconds.ToString("00"));
                objSessionRemainingTime.ChangeText(strRemainingInfo);
            }

            else
            {
                objSessionRemainingTimeTitle.SetActive(false);
                objSessionRemainingTime.SetActive(false);
            }
        }
        // 終了済み
        else
        {
            objSessionTime.ChangeText("-".Localize());
            objSessionRemainingTimeTitle.SetActive(false);
            objSessionRemainingTime.SetActive(false);
        }
    }


    /// <summary>
    /// A pending session takes precedence over the status, offering to check that session's result.
    /// Otherwise each status shows exactly one of the entry, dungeon or reward buttons and hides
    /// the other two. The sessions, rewards, group and ranking buttons are never touched here.
    /// </summary>
    protected void UpdateButtons()
    {
        if (rEventData.rPendingSession != null)
        {
            btnEntry.gameObject.SetActive(false);
            btnDungeon.gameObject.SetActive(false);
            btnReceiveReward.gameObject.SetActive(true);
            // The button text carries the pending session's nDisplayID, the same number the
            // confirmation dialogs show.
            btnReceiveReward.SetButtonText(string.Format("第{0}戦の結果を確認".Localize(), rEventData.rPendingSession.nDisplayID));
            btnReceiveReward.disable = false;
        }
        else
        {
            switch (CurrentStatus)
            {
                case RankMatchStatus.Battle:
                    btnDungeon.gameObject.SetActive(true);
                    btnDungeon.SetButtonText("戦闘開始".Localize());
                    btnDungeon.disable = false;

                    btnEntry.gameObject.SetActive(false);
                    btnReceiveReward.gameObject.SetActive(false);
                    break;
                case RankMatchStatus.Matching:
                    btnDungeon.gameObject.SetActive(true);
                    // Matching covers both entered and unentered users, so the disabled button's
                    // text depends on bEntered.
                    btnDungeon.SetButtonText(rEventData.rNextSession.bEntered ? "待機中".Localize() : "エントリー受付時間外".Localize());
                    btnDungeon.disable = true;

                    btnEntry.gameObject.SetActive(false);
                    btnReceiveReward.gameObject.SetActive(false);
                    break;
                case RankMatchStatus.Entered:
                    btnEntry.gameObject.SetActive(true);
                    btnEntry.SetButtonText("エントリーをキャンセル".Localize());
                    btnEntry.disable = false;

                    btnDungeon.gameObject.SetActive(false);
                    btnReceiveReward.gameObject.SetActive(false);
                    break;
                case RankMatchStatus.EntryPeriod:
                    btnEntry.gameObject.SetActive(true);
                    btnEntry.SetButtonText("エントリー受付".Localize());
                    // Entry is offered but disabled when no entries remain, for example when
                    // nUserEntries is 0.
                    btnEntry.disable = (rEventData.nUserEntries == 0);

                    btnDungeon.gameObject.SetActive(false);
                    btnReceiveReward.gameObject.SetActive(false);
                    break;
                case RankMatchStatus.Pending:
                    btnEntry.gameObject.SetActive(true);
                    btnEntry.SetButtonText("エントリー受付時間外".Localize());
                    btnEntry.disable = true;

                    btnDungeon.gameObject.SetActive(false);
                    btnReceiveReward.gameObject.SetActive(false);
                    break;
                case RankMatchStatus.FinalWait:
                    btnEntry.gameObject.SetActive(false);
                    btnDungeon.gameObject.SetActive(false);
                    btnReceiveReward.gameObject.SetActive(true);
                    btnReceiveReward.SetButtonText("待機中".Localize());
                    btnReceiveReward.disable = true;
                    break;
                case RankMatchStatus.Finish:
                    btnEntry.gameObject.SetActive(false);
                    btnDungeon.gameObject.SetActive(false);
                    btnReceiveReward.gameObject.SetActive(true);
                    // A reward exists only when the score is nonzero and the ranking is from 1 to
                    // nLastRanking. Example: score 1200, ranking 40 and nLastRanking 100, not yet
                    // received, shows the overall rank reward text, enabled. A ranking of 150
                    // shows the completion text, disabled. The disable test below is the exact
                    // negation of this test, plus bRewardReceived.
                    btnReceiveReward.SetButtonText((rEventData.nScore != 0 && rEventData.nRanking != 0 && rEventData.nRanking <= rEventData.nLastRanking) ?
                                                        (rEventData.bRewardReceived ? "報酬受取済み".Localize() : "総合順位報酬受取".Localize()) : "作戦完了".Localize());
                    btnReceiveReward.disable = (rEventData.nScore == 0 || rEventData.nRanking == 0 || rEventData.nRanking > rEventData.nLastRanking || rEventData.bRewardReceived);
                    break;
            }
        }
    }

    /// <summary>
    /// Status text for the session status label. Pending and FinalWait share the same text.
    /// </summary>
    protected string sStatusText
    {
        get
        {
            switch (CurrentStatus)
            {
                case RankMatchStatus.Battle:
                    return "作戦行動中".Localize();
                case RankMatchStatus.Entered:
                    return "エントリー済み・待機".Localize();
                case RankMatchStatus.Matching:
                    return "チーム編成".Localize();
                case RankMatchStatus.EntryPeriod:
                    return "エントリー受付中".Localize();
                case RankMatchStatus.Pending:
                    return "エントリー時間外".Localize();
                case RankMatchStatus.FinalWait:
                    return "エントリー時間外".Localize();
                case RankMatchStatus.Finish:
                    return "全作戦終了".Localize();
                default:
                    return string.Empty;
            }
        }
    }

    /// <summary>
    /// Selects the session whose times are displayed: the current one during Battle and FinalWait,
    /// the next one during the four entry phases, and none after Finish.
    /// </summary>
    protected RankMatchSessionData rDisplaySession
    {
        get
        {
            switch (CurrentStatus)
            {
                case RankMatchStatus.Battle:
                case RankMatchStatus.FinalWait:
                    return rEventData.rCurrentSession;
                case RankMatchStatus.Pending:
                case RankMatchStatus.EntryPeriod:
                case RankMatchStatus.Entered:
                case RankMatchStatus.Matching:
                    return rEventData.rNextSession;
                case RankMatchStatus.Finish:
                    return null;
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Instantiates the entry confirmation dialog with the next session's number and its Display
    /// time window, and registers blocked as the result receiver. It then yields one frame at a
    /// time until the dialog sets isSelect. The caller reads blocked.isYes afterwards.
    /// </summary>
    public IEnumerator EntryYesNo(KTUIYesNo.Blocked blocked)
    {
        DateTime dStartTime = rEventData.rNextSession.dStartTime.Display;
        DateTime dEndTime = rEventData.rNextSession.dStartTime.Display.AddMinutes((double)GameWorkData.Instance.rankMatchEvent.nBattleTime);

        // Cleared before the dialog is created, so the wait loop below ends only once the dialog
        // reports a choice.
        blocked.isSelect = false;
        GameObject objYesNo = Instantiate(prefabEntryYesNo) as GameObject;
        RankMatchEntryYesNo rmemYesNo = objYesNo.GetComponent<RankMatchEntryYesNo>();
        rmemYesNo.text = string.Format("第{0}戦に参加します。\nよろしいですか？\n\n作戦時間\n{1}～{2}".Localize(), rEventData.rNextSession.nDisplayID, dStartTime.ToYearlessShortString(), dEndTime.ToTimeString());
        rmemYesNo.recieveObject = this.gameObject;
        rmemYesNo.yesMethod = null;
        rmemYesNo.noMethod = null;
        rmemYesNo.se_Open = SE_ID.Default;
        rmemYesNo.activeButton = KTUIYesNo.ButtonID.Yes;
        rmemYesNo.resultReciever = blocked;

        while (!blocked.isSelect) yield return null;
    }

    /// <summary>
    /// Schedules a local notification of the session start type at the next session's Actual start
    /// time.
    /// </summary>
    public void SetNotification()
    {
        LocalNotification.SendNotification(LocalNotification.eNotificationType.RankMatchSessionStart, rEventData.rNextSession.dStartTime.Actual, "信長201X".Localize(), "【迎撃戦】エントリーした作戦が開始しました。".Localize());
    }

    /// <summary>
    /// Clears any pending notification of the session start type. It runs after a successful entry
    /// cancellation.
    /// </summary>
    public void CancelNotification()
    {
        LocalNotification.ClearNotification(LocalNotification.eNotificationType.RankMatchSessionStart);
    }

    /// <summary>
    /// Dispatches a press by the pressed GameObject's name and ignores it while the overlay is
    /// animating. Each button branch checks that its button reference is set before comparing
    /// names. Network branches wait for the reply. On success they write the data into the shared
    /// records, which the next OnUpdate refresh shows; on failure they show the error code in a
    /// message.
    /// </summary>
    protected IEnumerator OnPushButton(string name)
    {
        if (overlayUIRoot != null && overlayUIRoot.isAnime()) yield break;

        if (name == "EventBanner")
        {
            if (rEventData != null && rEventData.nBannerID > 0)
            {
                // ブラウザを開く
                WebViewWindow.Open(WebAddress.News(rEventData.nBannerID));
            }
        }
        // 戻る
        else if (name == "Back")
        {
            objectReciever.SendMessage("OnCancelDungeonDetail", SendMessageOptions.DontRequireReceiver);
        }
        // エントリー変更
        else if (btnEntry != null && name == btnEntry.name)
        {
            // エントリー
            if (CurrentStatus == RankMatchStatus.EntryPeriod)
            {
                KTUIYesNo.Blocked blocked = new KTUIYesNo.Blocked();
                yield return StartCoroutine(EntryYesNo(blocked));
                if (blocked.isYes)
                {
                    // rDisplaySession is read after the dialog closes, so it reflects the status
                    // at that moment; during EntryPeriod it is the next session.
                    AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_RankMatchEntry, NetworkReceiveData_RankMatchEntry>(new NetworkSendData_RankMatchEntry(rDisplaySession.nSessionID, false)));
                    yield return asyncProcess.WaitEnd();

                    if (asyncProcess.isSuccess)
                    {
                        AsyncProcess_ResultData_Network<NetworkReceiveData_RankMatchEntry> resultData2 = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_RankMatchEntry>;

                        GameWorkData.Instance.rankMatchEvent.RecieveData(resultData2.recieveData.rmd);
                    }

                    // エラー
                    else
                    {
                        blocked = new KTUIYesNo.Blocked();
                        yield return StartCoroutine(blocked.Message(string.Format("作戦への参加が失敗しました。\nエラーコード：{0}".Localize(), asyncProcess.m_nErrorCode)));
                    }
                }
            }
            // キャンセル
            else if (CurrentStatus == RankMatchStatus.Entered)
            {
                KTUIYesNo.Blocked blocked = new KTUIYesNo.Blocked();
                yield return StartCoroutine(blocked.YesNo(string.Format("第{0}戦へのエントリーを\nキャンセルします。\nよろしいですか？\n\n※残りエントリー回数は、エントリー前の回数に戻ります".Localize(), rEventData.rNextSession.nDisplayID), null,
                    KTUIYesNo.ButtonID.Yes));

                if (blocked.isYes)
                {
                    AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_RankMatchEntry, NetworkReceiveData_RankMatchEntry>(new NetworkSendData_RankMatchEntry(rDisplaySession.nSessionID, true)));
                    yield return asyncProcess.WaitEnd();

                    if (asyncProcess.isSuccess)
                    {
                        AsyncProcess_ResultData_Network<NetworkReceiveData_RankMatchEntry> resultData = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_RankMatchEntry>;

                        GameWorkData.Instance.rankMatchEvent.RecieveData(resultData.recieveData.rmd);

                        // Only a successful cancellation clears the scheduled start notification.
                        CancelNotification();
                    }

                    // エラー
                    else
                    {
                        blocked = new KTUIYesNo.Blocked();
                        yield return StartCoroutine(blocked.Message(string.Format("作戦への参加キャンセルが失敗しました。\nエラーコード：{0}".Localize(), asyncProcess.m_nErrorCode)));
                    }
                }
            }
        }
        // バトル開始
        else if (btnDungeon != null && name == btnDungeon.name)
        {
            // Checked again at press time, so battle is entered only while the status is still
            // Battle.
            if (CurrentStatus == RankMatchStatus.Battle)
            {
                objectReciever.SendMessage("OnEnterRankMatchBattle", SendMessageOptions.DontRequireReceiver);
            }
        }
        // 作戦
        else if (btnSessions != null && name == btnSessions.name)
        {
            // The session table is parented to this object's parent and opened through
            // overlayUIRoot. The receiver and overlay references are passed on first.
            GameObject objSelect = Instantiate(prefabSessionSelect) as GameObject;

            objSelect.transform.parent = this.gameObject.transform.parent;

            RankMatchSessionSelectRoot rSelect = objSelect.GetComponent<RankMatchSessionSelectRoot>();

            rSelect.objectReciever = objectReciever;
            rSelect.overlayUIRoot = overlayUIRoot;

            overlayUIRoot.OpenUI(objSelect, "作戦表".Localize(), true, false);
        }
        // 報酬一覧
        else if (btnRewards != null && name == btnRewards.name)
        {
            // Requests point reward data of the rank match type, with 0 as the second argument.
            AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetPointRewardData, NetworkReceiveData_GetPointRewardData>(new NetworkSendData_GetPointRewardData(NetworkSendData_GetPointRewardData.ePointRewardType.ePointRewardType_RankMatch, 0)));
            yield return asyncProcess.WaitEnd();

            // 結果の取得
            if (asyncProcess.isSuccess)
            {
                AsyncProcess_ResultData_Network<NetworkReceiveData_GetPointRewardData> resultData = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetPointRewardData>;

                GameData.Instance.RecieveData(resultData.recieveData.gd);

                GameObject objRewards = Instantiate(prefabRewards) as GameObject;
                RankMatchRewardRoot vroList = objRewards.GetComponent<RankMatchRewardRoot>();
                // The reward window gets the current total points from the reply.
                vroList.nNowScore = resultData.recieveData.nNowTotalPoint;
            }
            // エラー
            else
            {
                KTUIYesNo.Blocked blocked = new KTUIYesNo.Blocked();
                yield return StartCoroutine(blocked.Message(string.Format("報酬情報の取得が失敗しました。\nエラーコード：{0}".Localize(), asyncProcess.m_nErrorCode)));
            }
        }
        // チーム
        else if (btnGroupInfo != null && name == btnGroupInfo.name)
        {
            // Same session match test as in UpdateGroupInfo, so the team button acts only when
            // team values are on screen.
            bool groupInfoEnabled = !(rEventData.rGroupData == null ||
                (
                    (rEventData.rPendingSession == null || rEventData.rGroupData.nSessionID != rEventData.rPendingSession.nSessionID) &&
                    (rEventData.rCurrentSession == null || rEventData.rGroupData.nSessionID != rEventData.rCurrentSession.nSessionID)
                ));

            if (groupInfoEnabled)
            {
                // With no current session the press does nothing, even when the group data matches
                // the pending session.
                if (rEventData.rCurrentSession != null)
                {
                    // server get group data
                    AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_RankMatchGetSession, NetworkReceiveData_RankMatchGetSession>(new NetworkSendData_RankMatchGetSession(rEventData.rCurrentSession.nSessionID)));
                    yield return asyncProcess.WaitEnd();

                    // success
                    if (asyncProcess.isSuccess)
                    {
                        AsyncProcess_ResultData_Network<NetworkReceiveData_RankMatchGetSession> resultData = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_RankMatchGetSession>;
                        // Both rGroupData and rDisplayGroupData are refreshed from the reply
                        // before the group window opens.
                        GameWorkData.Instance.rankMatchEvent.rGroupData.RecieveData(resultData.recieveData.grd);
                        GameWorkData.Instance.rankMatchEvent.rDisplayGroupData.RecieveData(resultData.recieveData.grd);
                        OpenGroupInfo();
                    }
                    // error
                    else
                    {
                        KTUIYesNo.Blocked blocked = new KTUIYesNo.Blocked();
                        yield return StartCoroutine(blocked.Message(string.Format("チーム情報の取得が失敗しました。\nエラーコード：{0}".Localize(), asyncProcess.m_nErrorCode)));
                    }
                }
            }
        }
        // ランキング
        else if (btnUserInfo != null && name == btnUserInfo.name)
        {
            // Opens the ranking window, set for a rank match ranking that has not finished.
            GameObject obj = Instantiate(prefabRanking) as GameObject;
            RankingRoot root = obj.GetComponent<RankingRoot>();

            root.isFinishRanking = false;
            root.isRankMatch = true;
        }
        // 集計前の報酬受取または作戦終了後の報酬受取
        else if (btnReceiveReward != null && name == btnReceiveReward.name)
        {
            // 集計前の報酬受取
            if (rEventData.rPendingSession != null)
            {
                // The pending session is captured before the request, because the reply is fed
                // into the event data below. The result window receives this captured reference.
                RankMatchSessionData pendingSession = rEventData.rPendingSession;

                AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_RankMatchGetSessionResult, NetworkReceiveData_RankMatchGetSessionResult>(new NetworkSendData_RankMatchGetSessionResult(pendingSession.nSessionID)));
                yield return asyncProcess.WaitEnd();

                // 成功
                if (asyncProcess.isSuccess)
                {
                    AsyncProcess_ResultData_Network<NetworkReceiveData_RankMatchGetSessionResult> resultData = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_RankMatchGetSessionResult>;

                    // データ更新
                    GameData.Instance.RecieveData(resultData.recieveData.gd);

                    GameWorkData.Instance.rankMatchEvent.RecieveData(resultData.recieveData.rmd);
                    GameWorkData.Instance.rankMatchEvent.rDisplayGroupData.RecieveData(resultData.recieveData.grp);

                    // The status is computed again after the update. If all sessions are over, the
                    // user's rank is copied into the player data.
                    if (CurrentStatus == RankMatchStatus.Finish)
                    {
                        GameData.Instance.selfData.nRankMatchRank = rEventData.nUserRank;
                    }

                    // From here on UpdateUserInfo and UpdateGroupInfo return early, because this
                    // class never sets objSessionResult back to null.
                    objSessionResult = Instantiate(prefabSessionResult) as GameObject;

                    objSessionResult.GetComponent<RankMatchSessionResult>().rSession = pendingSession;
                }
                // エラー
                else
                {
                    KTUIYesNo.Blocked blocked = new KTUIYesNo.Blocked();
                    yield return StartCoroutine(blocked.Message(string.Format("結果の取得が失敗しました。\nエラーコード：{0}".Localize(), asyncProcess.m_nErrorCode)));
                }
            }
            // 作戦終了後の報酬受取
            else if (CurrentStatus == RankMatchStatus.Finish)
            {
                KTUIYesNo.Blocked blocked = new KTUIYesNo.Blocked();
                yield return StartCoroutine(blocked.YesNo("報酬はギフトに配布されます\nよろしいですか？".Localize(), null, KTUIYesNo.ButtonID.Yes));

                if (blocked.isYes)
                {
                    AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_RankMatchGetReward, NetworkRecieveData_GetData>(new NetworkSendData_RankMatchGetReward()));
                    yield return asyncProcess.WaitEnd();

                    // 取得成功
                    if (asyncProcess.isSuccess)
                    {
                        AsyncProcess_ResultData_Network<NetworkRecieveData_GetData> data = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetData>;
                        GameData.Instance.RecieveData(data.recieveData.gd);

                        // Set locally so that the next UpdateButtons shows the received text and
                        // disables the button, and the gift display is refreshed.
                        rEventData.bRewardReceived = true;
                        HomeMain.Instance.UpdateGift();

                        blocked = new KTUIYesNo.Blocked();
                        yield return StartCoroutine(blocked.Message("報酬はギフトに配布されました。".Localize()));
                    }
                    else
                    // error
                    {
                        blocked = new KTUIYesNo.Blocked();
                        yield return StartCoroutine(blocked.Message(string.Format("報酬の受取が失敗しました。\nエラーコード：{0}".Localize(), asyncProcess.m_nErrorCode)));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Opens the team window under this object's parent at local position zero, titled with the
    /// event name and marked as not opened from the session table.
    /// </summary>
    protected void OpenGroupInfo()
    {
        GameObject obj = Instantiate(prefabGroupSelect) as GameObject;

        obj.transform.parent = this.gameObject.transform.parent;

        RankMatchGroupSelect rGroup = obj.GetComponent<RankMatchGroupSelect>();

        rGroup.objectReciever = objectReciever;
        rGroup.overlayUIRoot = overlayUIRoot;
        rGroup.bFromSessionSelect = false;

        obj.transform.localPosition = Vector3.zero;

        overlayUIRoot.OpenUI(obj, GameWorkData.Instance.rankMatchEvent.sEventName, true, false);
    }

    /// <summary>
    /// Uses the event name in the help text when it is non-empty, and falls back to generic event
    /// detail text otherwise.
    /// </summary>
    public override string GetHelpMessage()
    {
        if (rEventData.sEventName.Length > 0)
        {
            return string.Format("「{0}」のイベント詳細です。".Localize(), rEventData.sEventName);
        }

        return "迎撃戦イベントの詳細です。".Localize();
    }
}
