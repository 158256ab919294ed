/*
 * Drives the dungeon sub-map screen: on start it lays out a strip of bottom buttons from the
 * current category and event, and each frame it shows or hides the co-op emergency boss animation,
 * button and energy cost. Button presses arrive in OnPushButton by object name, and the names
 * match the ones AddBottomButton assigns. Those presses start coroutines for ranking, point
 * rewards, raid reset, formation, force-event exchange and retreat, most of which apply server
 * results to GameData or GameWorkData. The category must be set before OnStart, and eventDungeon
 * should be set before rankingInfo is first read. Closing the map and selecting stages are
 * forwarded to objMessageReciever through SendMessage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// サブマップ表示シーンのルート
/// </summary>
public class HomeDungeonSubMapRoot : HomeUIRoot
{
    /// <summary>
    /// 戻るボタン
    /// </summary>
    public GameObject backButton;

    /// <summary>
    /// 母艦となるスクリプト
    /// </summary>
    public HomeDungeonSubMap_Map mapScript;

    /// <summary>
    /// イベント時のバナー表示領域
    /// </summary>
    public GameObject eventBannerParent;

    /// <summary>
    /// 画面下部に並ぶボタン群
    /// </summary>
    public KTUIButton[] bottomButtons;

    /// <summary>
    /// ランキング用プレハブ
    /// </summary>
    public GameObject prefabRanking;
    
    /// <summary>
    /// ポイント報酬表示プレハブ
    /// </summary>
    public GameObject prefabPointReward;

	/// <summary>
	/// ダンジョンイベント報酬表示プレハブ
	/// </summary>
	public GameObject prefabDungeonEventReward;

    /// <summary>
    /// 下部ボタン個数
    /// </summary>
    private int nBottomButtons = 0;


    /// <summary>
    /// 協力共闘イベント詳細プレハブ
    /// </summary>
    public GameObject prefabCoopEventDetail = null;

    /// <summary>
    /// 救援要請登用プレハブ
    /// </summary>
    public GameObject prefabCoopEventRescue = null;

	/// <summary>
	/// 緊急要請演出管理
	/// </summary>
	private bool					m_isEmergencyAnime;

	/// <summary>
	/// 緊急要請アニメ管理
	/// </summary>
	private GameObject				objEmergencyAnime;

    /// <summary>
    /// Parent under which every emergency animation instance is placed through ToChildObject. The
    /// looping instance from OnUpdate and the intro instance both go here at local position zero.
    /// </summary>
    public GameObject objEmergencyReportParent;

    /// <summary>
    /// 緊急要請アニメプレハブ
    /// </summary>
    public GameObject prefabEmergencyAnime;

	/// <summary>
	/// 緊急要請ボタン
	/// </summary>
	public KTUIButton				buttonEmergencyReport;

	/// <summary>
	/// 緊急要請アニメ管理
	/// </summary>
	public GameObject				objPartsPower;

	/// <summary>
	/// 緊急要請用パワーパラム
	/// </summary>
	public GameObject				objPowerParam;

	/// <summary>
	/// 緊急要請ボタン必要パワー
	/// </summary>
	public int						nNeedEnergy;

	/// <summary>
	/// 緊急要請出現SE
	/// </summary>
	public AudioClip seEmergency;

    /// <summary>
    /// 地獄詳細表示プレハブ
    /// </summary>
    public GameObject prefabHellCondition;

    /// <summary>
    /// 地獄交換表示プレハブ
    /// </summary>
    public GameObject prefabForceEventTicketExchange;

    /// <summary>
    /// 最強決定戦（地獄）検証お知らせ番号
    /// </summary>
    private const int nForceEventInfoID = 200242;

    /// <summary>
    /// カテゴリ情報
    /// </summary>
    public ConstDungeonCategory category { get; set; }

    /// <summary>
    /// イベント情報
    /// </summary>
    public EventDungeonDataOne eventDungeon { get; set; }

    /// <summary>
    /// メッセージ通知先のゲームオブジェクト
    /// </summary>
    public GameObject objMessageReciever { get; set; }

    /// <summary>
    /// このダンジョンとフィルタに該当するランキングを返す
    /// </summary>
    public RankingInfo rankingInfo
    {
        // Lazy lookup. Only a non-null match is cached, so while nothing matches, every read scans
        // rankingInfoList again. Once a match is cached it is never searched again, which is why
        // IsRanking re-checks isValid on each call.
        get
        {
            // With no eventDungeon there is nothing to match against, so the getter returns null
            // and does not search.
            if (__rankingInfo == null && eventDungeon != null)
            {
                // 条件に一致するか探索
                __rankingInfo = System.Array.Find(
                    GameWorkData.Instance.rankingInfoList,
                    (x) => {
                        // Array.Find returns the first entry that is valid and whose
                        // eventDungeonID set contains this event's ID. It returns null when there
                        // is no such entry.
                        return x.isValid() &&
                                (x.eventDungeonID.IsContains(eventDungeon.nEventID));
                    });
            }

            // This getter does not check rankingInfoList for null itself. IsRanking checks it
            // before reading this property.
            return __rankingInfo;
        }
    }
    /// <summary>
    /// Backing cache for rankingInfo. Null means either not searched yet or no match found so far.
    /// </summary>
    private RankingInfo __rankingInfo = null;

    #region overrideメソッド

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void OnAwake()
    {
        // The base initialisation runs before the help-message hook is installed. GetHelpMessage
        // below supplies the text that the hook shows.
        base.OnAwake();

        // メッセージ処理のフック
        Hook_HelpMessage();
    }

    /// <summary>
    /// スタート
    /// </summary>
    protected override void OnStart()
    {
        // The back button gets a HomeUI_MoveObj added at runtime. Its rate and start-offset values
        // are set directly after the component is added.
        base.OnStart();

        // 戻るボタンマークを移動で上から落す
        HomeUI_MoveObj moveObj
            = this.backButton.AddComponent<HomeUI_MoveObj>();
        // The start and end rates are fractions passed to HomeUI_MoveObj as they are. Their
        // meaning lies in that component.
        moveObj.startRate = 0.35f;
        moveObj.endRate = 0.7f;
        // Start offset of (-1.5, 0) for the move. The component decides how it uses this offset.
        moveObj.posFrom = new Vector2(-1.5f, 0.0f);

		// バナーが設定されていればアクティブにする
        if (this.eventDungeon != null && this.eventDungeon.bannerID > 0 || 
            this.category != null && this.category.isForceEvent)
        {
            // && binds tighter than ||. The banner shows when the event has a bannerID above zero,
            // or when the category is a force event. A force event with no eventDungeon still
            // shows it, and OnPushButton then opens the constant notice ID instead of a bannerID.
            this.eventBannerParent.SetActive(true);
        }
        else
        {
            this.eventBannerParent.SetActive(false);
        }

        // カテゴリをマップに通知
        this.mapScript.category = this.category;

        // 下部ボタンを更新する
        UpdateBottomButton();

		// 緊急要請ボス出現演出
		m_isEmergencyAnime = IsCoopEventBossAnime();
		// m_isEmergencyAnime is set from the boss-effect flag just before this call, so the intro
		// plays at most once per screen entry. The call also clears that flag, so a later entry
		// does not replay the intro.
		ShowNewContents_EmergencyReportAnime();
    }

    /// <summary>
    /// アップデート
    /// </summary>
    protected override void OnUpdate()
    {
        // Runs every frame and keeps the emergency button, the energy display and the looping
        // animation in step with the co-op boss state.
        base.OnUpdate();

        // 協力ボスかどうかを調べ、非表示にするか判定
        bool isCoop = IsCoopEventBoss();
		// isCoop uses the bBoss flag of group 0, not bBossEffect. The looping display therefore
		// follows whether the boss is present, while the intro follows whether its effect has been
		// seen.
		if(isCoop)
		{
			// The looping animation is created only once, and only when the intro is not running.
			// After the intro ends, objEmergencyAnime still holds the intro instance, so no second
			// copy is made.
			if(objEmergencyAnime == null && m_isEmergencyAnime == false)
			{
				// Instantiated under objEmergencyReportParent, scaled to 0.01 on x and y, and
				// played in Loop mode right away.
				objEmergencyAnime = GameObject.Instantiate(prefabEmergencyAnime) as GameObject;
				objEmergencyAnime.ToChildObject(objEmergencyReportParent);
				objEmergencyAnime.transform.localPosition = Vector3.zero;
				objEmergencyAnime.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
				EffectSpriteStudio script = objEmergencyAnime.AddComponent<EffectSpriteStudio>();
				script.Play(EffectSpriteStudio.AnimationType.Loop);

				// 消費部品設定
				if(GameWorkData.Instance.dataCoopEvent.nBossDungeonDetailID > 0)
				{
					// dungeonDetail is indexed by the boss detail ID. The cost text and
					// nNeedEnergy are replaced only when that stage is playable in WorldType.Auto.
					// Otherwise nNeedEnergy keeps its earlier or Inspector value.
					if(ConstData.Instance.dungeonDetail[ GameWorkData.Instance.dataCoopEvent.nBossDungeonDetailID ].isPlayable(WorldType.Auto))
					{
						objPowerParam.ChangeText(ConstData.Instance.dungeonDetail[GameWorkData.Instance.dataCoopEvent.nBossDungeonDetailID].nNeedEnergy.ToString());
						nNeedEnergy = ConstData.Instance.dungeonDetail[GameWorkData.Instance.dataCoopEvent.nBossDungeonDetailID].nNeedEnergy;
					}
				}
			}

			// While the intro is still running, the button and the power parts are hidden on every
			// frame. They reappear once ShowNewContents_EmergencyReport sets m_isEmergencyAnime to
			// false.
			buttonEmergencyReport.gameObject.SetActive(!m_isEmergencyAnime);
			objPartsPower.SetActive(!m_isEmergencyAnime);

			// The cost turns red only when the player has strictly less energy than needed. For
			// example, a need of 30 with 20 owned shows red, while a need of 30 with 30 owned
			// shows white.
			if(this.nNeedEnergy > GameData.Instance.selfData.nEnergy)
			{
				objPowerParam.SetObjectColor(Color.red);
			}
			else
			{
				objPowerParam.SetObjectColor(Color.white);
			}
		}
		else
		{
			// When the boss is gone or this is not a co-op map, the looping instance is destroyed
			// and the reference is cleared. That lets a later boss appearance create a fresh one.
			if(objEmergencyAnime != null)
			{
				GameObject.Destroy(objEmergencyAnime);
				objEmergencyAnime = null;
			}
			// Hidden on every frame in the non-boss case, so the button cannot be pressed while
			// there is no boss to select.
			buttonEmergencyReport.gameObject.SetActive(false);
			objPartsPower.SetActive(false);
		}
    }

	/// <summary>
	/// 新機能お知らせ表示
	/// </summary>
	/// <returns></returns>
	bool ShowNewContents_EmergencyReportAnime()
	{
		// Runs only when IsCoopEventBossAnime was true at start. The flag is cleared before the
		// intro coroutine starts, so leaving mid-intro still counts as seen.
		if(m_isEmergencyAnime)
		{
			// サーバにアニメ確認済みの通知をする
			CoopEventBossAnimeEnd();
			// 爆発音
			StartCoroutine(ShowNewContents_EmergencyReport());
			// 消費部品設定
			if(GameWorkData.Instance.dataCoopEvent.nBossDungeonDetailID > 0)
			{
				if(ConstData.Instance.dungeonDetail[ GameWorkData.Instance.dataCoopEvent.nBossDungeonDetailID ].isPlayable(WorldType.Auto))
				{
					objPowerParam.ChangeText(ConstData.Instance.dungeonDetail[GameWorkData.Instance.dataCoopEvent.nBossDungeonDetailID].nNeedEnergy.ToString());
					nNeedEnergy = ConstData.Instance.dungeonDetail[GameWorkData.Instance.dataCoopEvent.nBossDungeonDetailID].nNeedEnergy;
				}
			}
			// Returns whether the intro was started. OnStart does not use the return value.
			return true;
		}
		return false;
	}

	/// <summary>
	/// 緊急要請出現演出表示
	/// </summary>
	/// <returns></returns>
    private IEnumerator ShowNewContents_EmergencyReport()
	{
		// Any existing animation instance is destroyed before the intro instance replaces it, so
		// only one instance at a time sits under the parent.
		buttonEmergencyReport.gameObject.SetActive(true);
		// アニメ消す
		if(objEmergencyAnime != null)
		{
			GameObject.Destroy(objEmergencyAnime);
			objEmergencyAnime = null;
		}

		// アニメ表示
		objEmergencyAnime = GameObject.Instantiate(prefabEmergencyAnime) as GameObject;
		objEmergencyAnime.ToChildObject(objEmergencyReportParent);
		objEmergencyAnime.transform.localPosition = Vector3.zero;
		objEmergencyAnime.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
		EffectSpriteStudio script = objEmergencyAnime.AddComponent<EffectSpriteStudio>();

        // A sorting layer offset of 100 is set on the intro instance only. The looping instance
        // created in OnUpdate keeps the default.
        script.nSortingLayerOffset = 100;
        // 爆発音
        SoundManager.Instance.PlaySE(seEmergency, 1.0f);

        // エフェクトが出切るまで待ってからYesNoが出る
        while (!script.isLooping)
		{
			// Waits one frame at a time until the effect reports that it is looping. The sound
			// plays before this wait begins.
			yield return null;
		}

		// Cleared before the blocking message is shown. From the next frame, OnUpdate shows the
		// button and energy cost and does not create a second animation, because objEmergencyAnime
		// is still set.
		m_isEmergencyAnime = false;

		KTUIYesNo.Blocked msg = new KTUIYesNo.Blocked();
		// Waits until the blocking message is dismissed, then refreshes the common menu.
		yield return StartCoroutine(msg.Message(string.Format(StringExtension.Localize("超級幽魔が確認されました！\n討伐に向かいましょう！\n"))));

		// マップ情報更新
		CommonMenu.Instance.Refresh();
	}

    /// <summary>
    /// 下部ボタンの生成
    /// クエスト後はカウントが増えているので再生成が必要
    /// </summary>
    private void UpdateBottomButton()
    {
        // Resets the slot counter and hides every slot. Buttons from an earlier build, such as
        // before a raid reset, do not linger.
        nBottomButtons = 0;
        foreach (var btn in this.bottomButtons)
        {
            btn.gameObject.SetActive(false);
        }

        // Slots fill in the order of the checks below. For example, a raid map whose ranking is
        // shown gets PointReward, Ranking, ResetRaid and Formation in slots 0 to 3.
        if (IsShowDungeonEventReward())
        {
			AddBottomButton("DungeonEventReward", StringExtension.Localize("周回報酬"));
		}

        // ランキングが該当していれば、
        if (IsRanking(false))
        {
            // ポイント報酬確認ボタン
            AddBottomButton("PointReward", StringExtension.Localize("Pt報酬"));
        }

        // ランキングが該当していれば、
        if (IsRanking())
        {
            // ランキングボタンを追加
            AddBottomButton("Ranking", StringExtension.Localize("ランキング"));
        }

        // レイドマップならば、
        if (IsRaid())
        {
            // リセットボタン
            KTUIButton btnReset = AddBottomButton("ResetRaid", StringExtension.Localize("リセット"));
            // ResetRaid is enabled only when eventWorkData exists and reports at least one cleared
            // stage. With no work data it stays disabled.
            bool bEnable = false;
            if (GameData.Instance.eventWorkData != null)
                bEnable = GameData.Instance.eventWorkData.GetClearedStageNum() > 0;
            // AddBottomButton returns null when all slots are taken. bottomButtons therefore needs
            // enough slots for every button that is added before this reset button.
            btnReset.enable = bEnable;

            // 編成を加える
            AddBottomButton("Formation", StringExtension.Localize("編成"));
            // Set as soon as a raid map is shown, not only when Formation is pressed.
            GameWorkData.Instance.isEventFormation = true;
        }
        
        // 共闘マップならば、
        if ( IsCoopEvent() )
        {
            // 累積報酬を加える
            AddBottomButton("PointRewardCoopEvent", StringExtension.Localize("累積報酬"));

            // 討伐状況を加える
            AddBottomButton("CoopEventInfo", StringExtension.Localize("討伐状況"));
        }

        // 最強決定戦だった場合
        if (category.isForceEvent)
        {
            // 最強交換所を加える
            AddBottomButton("ForceExchange", StringExtension.Localize("交換所"));

            // 撤退ボタンを加える
            KTUIButton btnRetreat = this.AddBottomButton("ForceRetreat", StringExtension.Localize("全軍撤退"));
            // Enabled only when forceEventData exists and its current dungeon ID equals this
            // category's ID. For example, category 12 with a current ID of 12 is enabled, while a
            // current ID of 15 is disabled.
            btnRetreat.enable = GameData.Instance.forceEventData != null &&
                GameData.Instance.forceEventData.nCurrentDungeonID == this.category.id;

            // カテゴリ内に地獄設定されているか確認
            foreach (ConstDungeonSub sub in category.GetSubList())
            {
                // One hell-valid sub-dungeon is enough. The break keeps ForceCondition from being
                // added more than once.
                if (sub.IsHellConditionValid(WorldType.Auto))
                {
                    AddBottomButton("ForceCondition", StringExtension.Localize("出撃条件"));
                    break;
                }
            }

            // 最強決定戦編成ボタンを追加
            btnRetreat = AddBottomButton("ForceFormation", StringExtension.Localize("編成"));
            // The btnRetreat variable is reused here for the ForceFormation button, which uses the
            // same current-dungeon check as retreat.
            btnRetreat.enable = GameData.Instance.forceEventData != null &&
                GameData.Instance.forceEventData.nCurrentDungeonID == category.id;

            // 最強イベント編成フラグ
            GameWorkData.Instance.isForceEventFormation = true;
        }
    }

    /// <summary>
    /// 下部ボタンにボタンを指定の位置に追加する
    /// </summary>
    /// <param name="name">ゲームオブジェクトの名前</param>
    /// <param name="text">ボタンテキスト</param>
    /// <returns>生成されたボタンのスクリプト</returns>
    private KTUIButton AddBottomButton(string name, string text)
    {
        KTUIButton script = null;

        // Extra requests beyond the array length are ignored, and the method returns null for
        // them.
        if (this.nBottomButtons < this.bottomButtons.Length)
        {
            script = this.bottomButtons[this.nBottomButtons];

            // 各種設定
            script.SetButtonText(text);
            script.gameObject.name = name;

            // アクティブにする
            script.gameObject.SetActive(true);

            this.nBottomButtons++;
        }

        // Returns the slot that was configured, or null when the slots are full. The GameObject
        // name set above is the string that OnPushButton compares against.
        return script;
    }

    /// <summary>
    /// 現在のダンジョンがレイド対応であるかを調べる
    /// </summary>
    /// <returns>レイドであればtrue</returns>
    private bool IsRaid()
    {
        // True if any sub-dungeon is a raid. An empty sub list gives false.
        foreach (ConstDungeonSub sub in this.category.GetSubList())
        {
            if (sub.isRaidDungeon == true)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 協力共闘のダンジョンイベントかで判定
    /// </summary>
    /// <returns>現在プレイ可能な協力共闘のダンジョンになっているか</returns>
    private bool IsCoopEvent()
    {
        // Each of these guards returns false before any member of the co-op data or eventDungeon
        // is dereferenced.
        if (GameWorkData.Instance == null) return false;
        if (GameWorkData.Instance.dataCoopEvent == null) return false;
        if (eventDungeon == null) return false;

        // All four must hold: the co-op data is valid, its event ID matches, its nNormalDungeon
        // matches, and the dungeon type is CoopEvent.
        if ( GameWorkData.Instance.dataCoopEvent.isValid() &&
             GameWorkData.Instance.dataCoopEvent.nDungeonEventID == eventDungeon.nEventID &&
             GameWorkData.Instance.dataCoopEvent.nNormalDungeon == eventDungeon.nNormalDungeon &&
             eventDungeon.dungeonType == EventDungeonDataOne.DungeonType.CoopEvent )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 共闘のダンジョンイベントならば、 ボスを呼び出してよいかを確認する
    /// </summary>
    /// <returns>ボスを呼び出してよいか</returns>
    private bool IsCoopEventBoss() 
    {
        // Only group 0 is inspected. Short-circuit evaluation stops before cGroupData[0] is read
        // when IsCoopEvent is false, or before bBoss is read when group 0 is null.
        return
            IsCoopEvent() && 
            GameWorkData.Instance.dataCoopEvent.cGroupData[0] != null &&
            GameWorkData.Instance.dataCoopEvent.cGroupData[0].bBoss;
    }

	/// <summary>
	/// 共闘のダンジョンイベントかつ、ボス出現演出があるかを確認する
	/// </summary>
	/// <returns>ボスを呼び出してよいか</returns>
	private bool IsCoopEventBossAnime() 
	{
		// Same guards as IsCoopEventBoss, but this reads bBossEffect, the flag that
		// CoopEventBossAnimeEnd clears.
		return
			IsCoopEvent() && 
			GameWorkData.Instance.dataCoopEvent.cGroupData[0] != null &&
			GameWorkData.Instance.dataCoopEvent.cGroupData[0].bBossEffect;
	}

	/// <summary>
	/// ボス出現演出を見たことを記録する
	/// </summary>
	private void CoopEventBossAnimeEnd()
	{
		// Only the local flag in group 0 is cleared. Afterwards IsCoopEventBossAnime returns false
		// until the data is replaced.
		if(IsCoopEvent() && GameWorkData.Instance.dataCoopEvent.cGroupData[0] != null)
		{
			GameWorkData.Instance.dataCoopEvent.cGroupData[0].bBossEffect = false;
		}
	}

    /// <summary>
    /// ランキングデータ取得
    /// イベントダンジョンに対して既存のランキング情報をフィルタ込みで取得する
    /// </summary>
    /// <param name="isShowCheck">表示可能か含めたチェック。falseで表示チェックを付与しない</param>
    /// <returns>イベントランキング情報</returns>
    private bool IsRanking(bool isShowCheck = true)
    {
        if (GameWorkData.Instance == null) return false;
        if (GameWorkData.Instance.rankingInfoList == null) return false;
        // rankingInfoList is checked first, so the rankingInfo getter never searches a null array.
        // The cached entry is re-validated on every call.
        if (rankingInfo == null || (!rankingInfo.isValid())) return false;

        // With isShowCheck false, any valid match passes. With true, the match must also be a
        // group ranking or have isShowRank set.
        return (!isShowCheck ||
                rankingInfo.IsGroupRanking() ||
                rankingInfo.isShowRank);
    }

    /// <summary>
    /// 現在のカテゴリでイベント報酬表示が可能かを調べる
    /// </summary>
    /// <returns></returns>
    private bool IsShowDungeonEventReward()
    {
		if(GameWorkData.Instance == null) return false;
		if (GameWorkData.Instance.dungeonEventReward == null) return false;

        // Asks the reward data whether it has an entry linked to this category ID through the
        // DungeonMap connection type.
        return GameWorkData.Instance.dungeonEventReward.TypeIDExists(
            DungeonEventRewardData.ConnectType.DungeonMap, category.id);
    }

    #endregion

	#region onClickイベントから呼ばれるメソッド

	/// <summary>
	/// 指定のボタンが押されたら動作する
	/// </summary>
	/// <returns></returns>
	public IEnumerator OnPushButton(string name)
    {
        // Dispatches on the button's GameObject name. A name that no branch handles does nothing.
        if (name == "Back")
        {
            this.objMessageReciever.SendMessage("OnPushButton", "CancelDungeonMap", SendMessageOptions.DontRequireReceiver);
        }
        else if (name == "EventBanner")
        {
            // A force-event category always opens the notice for nForceEventInfoID. Any other case
            // reads eventDungeon.bannerID.
            WebViewWindow.Open(
                WebAddress.News(
                    this.category != null && this.category.isForceEvent ?
                        nForceEventInfoID : this.eventDungeon.bannerID));
        }
		else if (name == "Ranking")
		{
			// Uses the relaxed check, so the window can still open when the ranking exists but is
			// not marked for display.
			if (IsRanking(false))
			{
				// 自分が参加していなければチーム参加通信
				if(rankingInfo.IsGroupRanking())
				{
					// Fetches group ranking data first. A player group ID of 0 afterwards counts
					// as an error and leads to the title.
					yield return StartCoroutine(GameWorkData.Instance.UpdateGroupRankingData(rankingInfo.rankingID));

					// ここで再度所属チームが存在するかをチェックする
					if(GameWorkData.Instance.groupRankingManager[rankingInfo.rankingID].player_group_id == 0)
					{
						// This call is not followed by a break, so the method goes on and opens
						// the ranking window below.
						GameController.Instance.SceneReply_Error_GotoTitle(E_ERROR.UNKNOWN, true);
					}
				}

				// ランキングウィンドウを開く
				GameObject objRanking = GameObject.Instantiate(prefabRanking) as GameObject;
				RankingRoot script = objRanking.GetComponent<RankingRoot>();
				script.isFinishRanking = false;
				script.nRankingID = rankingInfo.rankingID;
			}
		}
		else if (name == "PointReward")
		{
			// 自分が参加していなければチーム参加通信
			if(IsRanking(false) && rankingInfo.IsGroupRanking())
			{
				// Same group-ranking refresh and membership check as the Ranking branch, done
				// before requesting point rewards.
				yield return StartCoroutine(GameWorkData.Instance.UpdateGroupRankingData(rankingInfo.rankingID));
					
				// ここで再度所属チームが存在するかをチェックする
				if(GameWorkData.Instance.groupRankingManager[rankingInfo.rankingID].player_group_id == 0)
				{
					GameController.Instance.SceneReply_Error_GotoTitle(E_ERROR.UNKNOWN, true);
				}
			}

			// The reward request is started but not awaited, so OnPushButton ends before the
			// reward window appears.
			if(IsRanking(false))
			{
				StartCoroutine(this.GetDataPointReward());
			}
        }
        else if (name == "ResetRaid")
        {
            if (IsRaid())
            {
                // Asks for confirmation and waits for the answer. Nothing is sent unless isYes is
                // true.
                KTUIYesNo.Blocked yesno
                    = new KTUIYesNo.Blocked();
                
                yield return StartCoroutine(
                    yesno.YesNo(
                        StringExtension.Localize("攻略状況をリセットします。\nよろしいですか？")));

                // The reset request carries no parameters. The server response contains the new
                // progress data.
                if (yesno.isYes)
                {
                    // 通信でリセット
                    AsyncProcess asyncProcess
                        = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_EventWorkCommand_ResetRaid, NetworkRecieveData_EventWorkCommand>(new NetworkSendData_EventWorkCommand_ResetRaid()));
                    yield return asyncProcess.WaitEnd();

                    // On success the progress data is applied first, because the map refresh and
                    // UpdateBottomButton both read the updated state.
                    if (asyncProcess.isSuccess)
                    {
                        AsyncProcess_ResultData_Network<NetworkRecieveData_EventWorkCommand> result
                            = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_EventWorkCommand>;

                        // 進行データの受け取り
                        GameData.Instance.RecieveData(result.recieveData.gd);

                        // ４導入当初、最初の編成が未設定でしたので、
                        // ここで設定しなおしています。
                        if (result.recieveData.gd.slf != null)
                        {
                            // The selected event formation is overwritten only with a positive
                            // value from the response. A value of 0 or below keeps the local one.
                            if (result.recieveData.gd.slf.sef > 0)
                            {
                                GameData.Instance.selfData.nSelectedEventFormation = result.recieveData.gd.slf.sef;
                            }
                        }

                        // マップにリフレッシュしてもらう
                        this.mapScript.Reflesh();
                        // Rebuilding the buttons recomputes the ResetRaid enabled state from the
                        // new cleared-stage count.
                        UpdateBottomButton();

                        KTUIRoot.Message(StringExtension.Localize("攻略状況をリセットしました。"));
                    }
                    else
                    {
                        // Any reset failure goes to the title screen with the request's error
                        // code.
                        GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
                    }
                }
            }
        }
		else if (name == "DungeonEventReward")
		{
			// Both the Instantiate result and GetComponent are null-checked before the filter is
			// set.
			GameObject objScene = GameObject.Instantiate(this.prefabDungeonEventReward) as GameObject;
			if(objScene)
			{
				HomeDungeonEventRewardRoot script = objScene.GetComponent<HomeDungeonEventRewardRoot>();
				if(script)
				{
					// The filter type value 1 is passed to the reward screen together with this
					// category's ID.
					script.nFilterType = 1;
					script.nFilterParam = category.id;
				}
			}
		}
        else if (name == "Formation")
        {
            // レイドマップの編成なので、
            // レイドの編成位置フラグをたてて編成に遷移
            GameWorkData.Instance.isEventFormation = true;
            // Everything that formation needs after the scene change is stored in GameWorkData
            // temp fields first: category, event ID, event data and the override world type.
            GameWorkData.Instance.bRaidMapFormation = true;
            GameWorkData.Instance.nTempSelectedCategory = this.category.id;
            GameWorkData.Instance.nTempSelectedEventID = this.eventDungeon.nEventID;
            GameWorkData.Instance.TempSelectedEventData = eventDungeon;
			// The world type is taken from ClientUserData's temporary override at the moment the
			// button is pressed.
			GameWorkData.Instance.eTempSelectedTempWorldType = ClientUserData.Instance.GetTempOverrideWorldType(); 
			GameController.Instance.SceneReply_SetupCorps_Formation();
        }
		else if (name == "PointRewardCoopEvent")
		{
			// The same request as PointReward. GetDataPointReward picks the co-op reward type
			// because IsCoopEvent is true on this map.
			StartCoroutine(this.GetDataPointReward());
		}
        else if (name == "CoopEventInfo")
        {
            // Reloads co-op data before reading group 0, so the three outcomes below reflect the
            // server state.
            yield return StartCoroutine(GameWorkData.Instance.dataCoopEvent.RequestCoopEventData(this.objMessageReciever));

            // There are three outcomes. If the group is no longer battling, a message is shown and
            // then the end event is sent. If there is no group, the end event is sent at once.
            // Otherwise the detail window opens and reports back to this object.
            if (GameWorkData.Instance.dataCoopEvent.cGroupData[0] != null &&
                GameWorkData.Instance.dataCoopEvent.cGroupData[0].bBattle == false)
            {
                KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
                yield return GameController.Instance.StartCoroutine( yesNo.Message( string.Format(StringExtension.Localize("討伐隊は作戦終了しました"))));

                // 消してしまう
                this.objMessageReciever.SendMessage("CoopEventEndEvent", SendMessageOptions.DontRequireReceiver);
            }
            else if (GameWorkData.Instance.dataCoopEvent.cGroupData[0] == null)
            {
                // 有効なデータがもう存在しないので、消してしまう
                this.objMessageReciever.SendMessage("CoopEventEndEvent", SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                // 通信終了後に開く
                GameObject objDetail = GameObject.Instantiate( this.prefabCoopEventDetail ) as GameObject;
                CoopGroupDetail detailScript = objDetail.GetComponent<CoopGroupDetail>();
                detailScript.messageReciever = this.gameObject;
            }
        }
		else if (name == "Button_EmergencyReport")
		{
			// Same refresh and first two outcomes as CoopEventInfo. A group that is still battling
			// but has no boss falls through every branch and does nothing.
			yield return StartCoroutine(GameWorkData.Instance.dataCoopEvent.RequestCoopEventData(this.objMessageReciever));
			if (GameWorkData.Instance.dataCoopEvent.cGroupData[0] != null &&
			    GameWorkData.Instance.dataCoopEvent.cGroupData[0].bBattle == false)
			{

				KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
				yield return GameController.Instance.StartCoroutine( yesNo.Message( string.Format(StringExtension.Localize("討伐隊は作戦終了しました"))));
				
				// 消してしまう
				this.objMessageReciever.SendMessage("CoopEventEndEvent", SendMessageOptions.DontRequireReceiver);
			}
			else if (GameWorkData.Instance.dataCoopEvent.cGroupData[0] == null)
			{
				// 有効なデータがもう存在しないので、消してしまう
				this.objMessageReciever.SendMessage("CoopEventEndEvent", SendMessageOptions.DontRequireReceiver);
			}
			else if(IsCoopEventBoss())
			{
				// The boss-stage flag is set before OnSelectStage is sent, so whoever handles the
				// selection can tell it came from the emergency button.
				GameWorkData.Instance.dataCoopEvent.bTempSelectBossStage = true;
				objMessageReciever.SendMessage("OnSelectStage", GameWorkData.Instance.dataCoopEvent.nBossDungeonDetailID, SendMessageOptions.DontRequireReceiver);
			}
		}
        else if (name == "ForceFormation")
        {
            // 最強決定戦マップの編成なので、
            // 編成位置フラグをたてて編成に遷移
            GameWorkData.Instance.isForceEventFormation = true;
            // Clearing selectedDungeon makes formation ignore the force event's current progress
            // position.
            GameWorkData.Instance.bForceMapFormation = true;

            // 最強イベントの現在進度を無視しているので変更をかける
            if (GameData.Instance.forceEventData != null)
            {
                GameData.Instance.forceEventData.selectedDungeon = null;
            }
            GameWorkData.Instance.nTempSelectedCategory = this.category.id;
			GameWorkData.Instance.eTempSelectedTempWorldType = ClientUserData.Instance.GetTempOverrideWorldType(); 
            GameController.Instance.SceneReply_SetupCorps_Formation();
        }
        else if (name == "ForceCondition")
        {
            // 地獄表示リスト
            GameObject list = this.gameObject.CreateChildObject("hellDetailList");
            // A child object named hellDetailList is created under this object to host the detail
            // list.
            HellConditionDetailList script = list.AddComponent<HellConditionDetailList>();
            script.prefabSingleDetail = prefabHellCondition;

            // リスト作成
            List<ConstDungeonSub> cList = new List<ConstDungeonSub>();
            foreach (ConstDungeonSub sub in category.GetSubList())
            {
                cList.Add(sub);
            }
            // Every sub-dungeon in the category is passed, not only those with a valid hell
            // condition.
            script.dungeonList = cList.ToArray();

        }
        else if (name == "ForceRetreat")
        {
            // Started without yield, so OnPushButton returns right away while the confirmation
            // runs on its own.
            StartCoroutine(ForceEventRetreat());
        }
        else if (name == "ForceExchange")
        {
            StartCoroutine(OpenForceEventExchange());
        }

    }

    /// <summary>
    /// 地獄交換所を見に行く通信
    /// </summary>
    /// <returns></returns>
    public IEnumerator OpenForceEventExchange()
    {
        // The request is always built with the arguments (0, 1).
        AsyncProcess asyncProcess
            = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_ForceEventTicketExchange, NetworkReceiveData_ForceEventTicketExchange>(
                new NetworkSendData_ForceEventTicketExchange(0, 1)));

        yield return asyncProcess.WaitEnd();

        if (asyncProcess.isSuccess)
        {
            AsyncProcess_ResultData_Network<NetworkReceiveData_ForceEventTicketExchange> result
                = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_ForceEventTicketExchange>;

            // The progress data and the exchange list are each applied only when present in the
            // response.
            if (result.recieveData.gd != null)
            {
                // 進行データの受け取り
                GameData.Instance.RecieveData(result.recieveData.gd);
            }

            if (result.recieveData.ed != null)
            {
                // 交換リスト更新
                GameWorkData.Instance.forceTicketExchangeList = new ForceEventExchangeData[result.recieveData.ed.Length];
                // A new array sized to the response is allocated, then filled through RecieveData.
                GameWorkData.Instance.forceTicketExchangeList.RecieveData(result.recieveData.ed);
            }
        }

        // This check runs whether or not the request succeeded. A non-empty list cached from an
        // earlier success still opens the exchange after a failed request.
        if (GameWorkData.Instance.forceTicketExchangeList != null &&
            GameWorkData.Instance.forceTicketExchangeList.Length > 0)
        {

            GameObject objScene = GameObject.Instantiate(this.prefabForceEventTicketExchange) as GameObject;
            if (objScene)
            {
                // The failure message shows asyncProcess.m_nErrorCode whenever the list is null or
                // empty, even when the request itself succeeded.
                objScene.Open();
            }
        }
        else
        {
            KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
            yield return StartCoroutine(yesNo.Message(
                string.Format(StringExtension.Localize("交換対象の取得に失敗しました。\nエラーコード：{0}"),
                asyncProcess.m_nErrorCode)));
        }
    }

    /// <summary>
    /// 撤退通信を行う
    /// </summary>
    /// <returns></returns>
    public IEnumerator ForceEventRetreat()
    {
        // 元へ戻る
        KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();

        // Wording depends on whether consumable entry 169 exists. When it does, its name is
        // inserted into the message.
        string message = string.Empty;
        if (ConstData.Instance.consumablesData[169] != null)
        {
            message = string.Format(StringExtension.Localize("全軍を撤退させます。\n\n再挑戦するには無償挑戦権、\n貴石、または{0}を\n消費する必要がありますが、\nよろしいですか？"),
                    ConstData.Instance.consumablesData[169].name);
        }
        else
        {
            message = StringExtension.Localize("全軍を撤退させます。\n\n再挑戦するには無償挑戦権、\nまたは貴石を\n消費する必要がありますが、\nよろしいですか？");
        }

        // The dialog coroutine is started without yield. Instead, isSelect is polled on every
        // frame until the player chooses.
        StartCoroutine(yesNo.YesNo(message));
        while (yesNo.isSelect == false)
        {
            yield return null;
        }

        // Declining ends the coroutine without any request.
        if (yesNo.isYes)
        {
            // 撤退通信
            AsyncProcess asyncProcess
                = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_ForceEventRetreatAll, NetworkReceiveData_ForceEventRetreatAll>(
                    new NetworkSendData_ForceEventRetreatAll()));

            yield return asyncProcess.WaitEnd();

            if (asyncProcess.isSuccess)
            {
                AsyncProcess_ResultData_Network<NetworkReceiveData_ForceEventRetreatAll> result
                    = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_ForceEventRetreatAll>;

                // 進行データの受け取り
                GameData.Instance.RecieveData(result.recieveData.gd);

                // 閉じる命令
                objMessageReciever.SendMessage("OnPushButton", "CancelDungeonMap", SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                // A new dialog instance is used for the error, because the first one has already
                // been answered.
                yesNo = new KTUIYesNo.Blocked();
                yield return StartCoroutine(yesNo.Message(
                    string.Format(StringExtension.Localize("全軍撤退が失敗しました。\nエラーコード：{0}"), asyncProcess.m_nErrorCode)));
            }
        }
    }
	#endregion

    #region 子オブジェクトから呼ばれるメソッド

    /// <summary>
    /// サブダンジョンが選択されたときに子スクリプトから呼ばれる
    /// </summary>
    /// <param name="sub">選択されたサブダンジョン</param>
    public void OnSelectedSubDungeon(ConstDungeonSub sub)
    {
        // Input is ignored while keys are disabled, so no sound plays and nothing is forwarded.
        if (this.IsDisableKey() == false)
        {
            SoundManager.Instance.PlaySE(SE_ID.ID_Start);
            this.objMessageReciever.SendMessage("OnSelectDungeonSub", sub, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// ポイント報酬表示取得通信
    /// </summary>
	/// <returns></returns>
    private IEnumerator GetDataPointReward()
    {
        // The reward type is CoopEvent on a co-op map and Normal otherwise. The ranking ID is 0
        // when there is no ranking match, as on a co-op map without a ranking.
        AsyncProcess asyncProcess
                    = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetPointRewardData, NetworkReceiveData_GetPointRewardData>(
                            new NetworkSendData_GetPointRewardData(
                                (!this.IsCoopEvent()) 
                                ? NetworkSendData_GetPointRewardData.ePointRewardType.ePointRewardType_Normal
                                : NetworkSendData_GetPointRewardData.ePointRewardType.ePointRewardType_CoopEvent, (this.rankingInfo != null) ? this.rankingInfo.rankingID : 0)));

        // The window is built only after the response arrives. Its score comes from
        // nNowTotalPoint.
        yield return asyncProcess.WaitEnd();

        if (asyncProcess.isSuccess)
        {
            AsyncProcess_ResultData_Network<NetworkReceiveData_GetPointRewardData> result
                = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetPointRewardData>;

            // 所持データの反映
            GameData.Instance.RecieveData(result.recieveData.gd);

            // 表示
            GameObject obj = GameObject.Instantiate(this.prefabPointReward) as GameObject;
            PointRewardRoot script = obj.GetComponent<PointRewardRoot>();
            // The ranking ID is set only when there is a match. Co-op mode is switched on after
            // the basic fields are set.
            script.nNowScore = result.recieveData.nNowTotalPoint;
            if (rankingInfo != null)
            {
                script.nRankingID = rankingInfo.rankingID;
            }

            if (IsCoopEvent())
            {
                script.EnableEventCoopRewardMode();
            }
        }
        else
        {
            // A failed reward request goes to the title screen with the request's error code.
            GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode, true);
        }
    }

    #endregion
    #region HELP表示

    /// <summary>
    /// BackKey操作時のHELP表示メッセージをこの画面用に変更する
    /// </summary>
    /// <returns>HELPで表示するメッセージ</returns>
    public override string GetHelpMessage()
    {
        // この画面で常設のメッセージ
        string strMessage =
           StringExtension.Localize("出撃するエリアを地図から選択してください。");

        // 共闘のボスが出現している場合、
        if (IsCoopEventBoss())
        {
            // Only an active co-op boss changes the help text. Every other case keeps the standard
            // area-selection message.
            strMessage = StringExtension.Localize("超級幽魔が出現中です。出撃するエリアを選択してください。");
        }

        return strMessage;
    }
    #endregion
}
