/*
 * Displays an event ranking for a normal event, a rank match, or a group ranking event, identified
 * by nRankingID. The rankingData, rankInfo and group manager properties read shared stores on
 * GameWorkData.Instance. OnStart sets the banner, switches to group mode when rankInfo says so,
 * and calls UpdateRanking. That method hides both list viewports and starts UpdateRankingInside,
 * which fetches data, builds the self score text, decides the not-joined state, picks which list
 * to show and sets the paging buttons. The coroutine finally sets nShowFrame, and OnUpdate shows
 * the viewports one frame later. GetRankingReward claims rewards over the network and updates the
 * reward markers.
 */
using UnityEngine;
using System.Collections;

public class RankingRoot : ExMonoBehaviour
{
	// 取得するランキング数
	public const int MAX_TOP_RANKING = 100;


	// Object
	public EventBannerIcon eventBanner = null;
	public GameObject objSelfScore = null;
	public GameObject objNotJoin = null;
	public RankingSelect rankingSelect = null;
	public GameObject objRankingTab = null;
	public KTUIButton buttonTabSelf = null;
	public KTUIButton buttonTabTop = null;
	public KTUIButton buttonPrev = null;
	public KTUIButton buttonNext = null;


	// public members
	[HideInInspector]
	public bool isFinishRanking;			//終了したイベントのランキング時はtrue.現在開催中はfalse.

	/// <summary>
	/// Set true once UpdateRankingInside has finished a fetch; it is never reset in this class.
	/// </summary>
	[HideInInspector]
	public bool isGetData;
	
	// state
	[HideInInspector]
	public bool isSelfRanking = true;
	/// <summary>
	/// Zero-based offset of the first row in the top view; it is sent to GetRanking as nStartRank +
	/// 1.
	/// </summary>
	int nStartRank = 0;
	/// <summary>
	/// Frame countdown, set to 1 after a list update and to 0 when a new update starts; OnUpdate
	/// reveals the viewports when it runs out.
	/// </summary>
	int nShowFrame = 0;


	/// <summary>
	/// When true, rankingData reads the single rank match store, and the banner and last rank come
	/// from the rank match event.
	/// </summary>
	[HideInInspector]
	public bool isRankMatch = false;
	[HideInInspector]
	public int nRankingID = 0;
	/// <summary>
	/// On first access an empty RankingData is added under nRankingID, so reading never fails on a
	/// missing key, and that entry stays in GameWorkData afterwards.
	/// </summary>
	public RankingData rankingData
	{
		get
		{
			if (isRankMatch)
			{
				return GameWorkData.Instance.rankMatchRankingData;
			}
			if (!GameWorkData.Instance.rankingData.ContainsKey(nRankingID))
			{
				GameWorkData.Instance.rankingData.Add(nRankingID, new RankingData());
			}
			return GameWorkData.Instance.rankingData[nRankingID];
		}
	}

	/// <summary>
	/// Returns null when the info list is missing or has no entry with this nRankingID; null items
	/// in the array are skipped.
	/// </summary>
	public RankingInfo rankInfo
	{
		get
		{
			if (GameWorkData.Instance.rankingInfoList == null)
			{
				return null;
			}
			return System.Array.Find(GameWorkData.Instance.rankingInfoList, (x) => x != null && x.rankingID == nRankingID);
		}
	}

	//============================================================================
	//個撃破ランキング
	public GameObject objRankingList;
	public GameObject objGroupRankingList;
	public GroupRankingSelect scriptGroupRankingSelect;
	public GameObject objRewardCollectParent;
	public GameObject objRewardCollectDeadline;
	/// <summary>
	/// Unlike rankingData, this returns null instead of creating an entry when the ID is absent.
	/// </summary>
	public GroupRankingManager groupRankingManager
	{
		get
		{
			if (GameWorkData.Instance.groupRankingManager.ContainsKey(nRankingID))
			{
				return GameWorkData.Instance.groupRankingManager[nRankingID];
			}
			return null;
		}
	}

	public GroupRankingManager dailyGroupRankingManager
	{
		get
		{
			if (GameWorkData.Instance.dailyGroupRankingManager.ContainsKey(nRankingID))
			{
				return GameWorkData.Instance.dailyGroupRankingManager[nRankingID];
			}
			return null;
		}
	}
	/// <summary>
	/// Used only in group mode: false shows the ranking between groups (Tab_Self), true shows the
	/// ranking inside the own group (Tab_Top).
	/// </summary>
	private bool bIsOwnGroupRanking = false;
	private bool bIsGroupRankingEvent = false;
	//============================================================================

	public GameObject objPages = null;
	public GameObject prefabReceiveRewardList = null;
	[HideInInspector]
	public EventDungeonDataOne eventDungeonData = null;
	public GameObject objRewardCollected;


	protected override void OnAwake()
	{
		base.OnAwake();

		// Points both child list scripts at this root if they are not already linked to it.
		if (rankingSelect != null && rankingSelect.rootScript != this)
		{
			rankingSelect.rootScript = this;
		}
		if (scriptGroupRankingSelect != null && scriptGroupRankingSelect.rootScript != this)
		{
			scriptGroupRankingSelect.rootScript = this;
		}

		Hook_HelpMessage();
	}
	protected override void OnStart()
	{
		base.OnStart();

		// Both page buttons stay disabled until the first fetch finishes and UpdateRankingInside
		// recalculates them.
		buttonPrev.disable = true;
		buttonNext.disable = true;

		if (GameWorkData.Instance != null)
		{
			if (isRankMatch)
			{
				eventBanner.resourceID = GameWorkData.Instance.rankMatchEvent.nBannerID;
			}
			else if (( GameWorkData.Instance.rankingInfoList != null ) && (rankInfo != null))
			{
				eventBanner.resourceID = rankInfo.bannerID;
			}
		}

		// Group mode renames both tabs and forces isSelfRanking to false, so the not-joined test
		// in the final else branch never applies to group events.
		if (rankInfo != null && rankInfo.IsGroupRanking())
		{
			bIsGroupRankingEvent = true;
			buttonTabSelf.textObject.ChangeText("軍勢ランキング");
			buttonTabTop.textObject.ChangeText("軍勢内ランキング");
			isSelfRanking = false;
		}

		UpdateRanking();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		// The countdown starts at 1 after a list update, so the viewports reappear on the next
		// OnUpdate, one frame after the lists were filled.
		if (nShowFrame > 0)
		{
			nShowFrame--;
			if (nShowFrame <= 0)
			{
				rankingSelect.listUI.objectViewport.SetActive(true);
				scriptGroupRankingSelect.listUI.objectViewport.SetActive(true);
			}
		}
	}

	public void OnPushButton(string name)
	{
		if (name == "Cancel")
		{
			// Destroys the whole window immediately, without a close call.
			UnityEngine.GameObject.Destroy((UnityEngine.Object)gameObject);
		}
		else if (name == "Tab_Self")
		{
			//個撃破の場合 Top->Self なら更新
			if (bIsGroupRankingEvent)
			{
				// In group mode the Self tab switches back to the between-groups view instead of
				// changing isSelfRanking.
				if (bIsOwnGroupRanking)
				{
					bIsOwnGroupRanking = false;
					UpdateRanking();
					nStartRank = 0;
				}
			}
			else if (!isSelfRanking)
			{
				isSelfRanking = true;
				UpdateRanking();
				nStartRank = 0;
			}
		}
		else if (name == "Tab_Top")
		{
			if (bIsGroupRankingEvent)
			{
				if (!bIsOwnGroupRanking)
				{
					bIsOwnGroupRanking = true;
					UpdateRanking();
					nStartRank = 0;
				}
			}
			else if (isSelfRanking)
			{
				isSelfRanking = false;
				UpdateRanking();
				nStartRank = 0;
			}
		}
		else if (name == "Page_Next")
		{
			// Paging works only in the top view. With MAX_TOP_RANKING 100, the guard stops
			// advancing once nStartRank reaches 80.
			if (isSelfRanking == false)
			{
				if (nStartRank < (MAX_TOP_RANKING - 20))
				{
					nStartRank = GameMath.MoveValue(nStartRank, MAX_TOP_RANKING - 20, 20);
					UpdateRanking();
				}
			}
		}
		else if (name == "Page_Prev")
		{
			if (isSelfRanking == false)
			{
				// Going back is allowed only from an offset above 0, the first page.
				if (nStartRank > 0)
				{
					nStartRank = GameMath.MoveValue(nStartRank, 0, 20);
					UpdateRanking();
				}
			}
		}
		else if (name == "RewardCollect")
		{
			StartCoroutine(GetRankingReward());
		}
	}

	public void UpdateRanking()
	{
		// A pending reveal is cancelled, and both viewports and the not-joined label are hidden,
		// so old rows are not visible while the new data loads.
		nShowFrame = 0;
		objNotJoin.SetActive(false);
		rankingSelect.listUI.objectViewport.SetActive(false);
		scriptGroupRankingSelect.listUI.objectViewport.SetActive(false);
		StartCoroutine(UpdateRankingInside());
	}
	private IEnumerator UpdateRankingInside()
	{
		if (bIsGroupRankingEvent)
		{
			// In both modes the active tab's button is disabled and drawn Dark, and the other tab
			// is enabled with FixText.
			buttonTabSelf.enable = bIsOwnGroupRanking;
			buttonTabSelf.textObject.SetObjectColor(!bIsOwnGroupRanking ? GameColor.Dark : GameColor.FixText);
			buttonTabTop.enable = !bIsOwnGroupRanking;
			buttonTabTop.textObject.SetObjectColor(bIsOwnGroupRanking ? GameColor.Dark : GameColor.FixText);
		}
		else
		{
			buttonTabSelf.enable = !isSelfRanking;
			buttonTabSelf.textObject.SetObjectColor(isSelfRanking ? GameColor.Dark : GameColor.FixText);
			buttonTabTop.enable = isSelfRanking;
			buttonTabTop.textObject.SetObjectColor(!isSelfRanking ? GameColor.Dark : GameColor.FixText);
		}

		if (bIsGroupRankingEvent && !bIsOwnGroupRanking)
		{
			// The between-groups view refreshes group data; only for a finished event is the
			// personal ranking also fetched from rank 1, supplying the self rank and collected
			// flag used below.
			yield return StartCoroutine(GameWorkData.Instance.UpdateGroupRankingData(nRankingID, false));
			if (isFinishRanking)
			{
				yield return StartCoroutine(rankingData.GetRanking(true, 1, isFinishRanking, isRankMatch, nRankingID));
			}
		}
		else
		{
			// Fetches from a 1-based rank, for example from rank 21 when nStartRank is 20.
			yield return StartCoroutine(rankingData.GetRanking(isSelfRanking, nStartRank + 1, isFinishRanking, isRankMatch, nRankingID));
		}

		isGetData = true;

		string strObjScore = string.Empty;
		if (bIsGroupRankingEvent)
		{
			if (groupRankingManager != null)
			{
				GroupRankingDataOne data = groupRankingManager.GetGroupOwn();
				if (data != null)
				{
					strObjScore += "所属軍勢："+data.name;

					//順位を表示.
					if (!isFinishRanking)
					{
						if (bIsOwnGroupRanking)
						{
							string strTmp = string.Empty;
							// A self rank beyond lastRank gets the out-of-range label; for
							// example, with lastRank 1000, rank 1200 gets the label while rank
							// 1000 is shown as a number.
							if (rankInfo.lastRank < rankingData.nSelfRank)// 圏外
							{
								strTmp = "圏外";
							}
							else
							{
								strTmp = string.Format("{0}位",rankingData.nSelfRank);
							}
							strObjScore += string.Format("\n個人順位（Pt）：{0}（{1}Pt）".Localize(), strTmp, rankingData.nSelfScore);
						}
						else
						{
							if (dailyGroupRankingManager != null)
							{
								GroupRankingDataOne dailyData = dailyGroupRankingManager.GetGroupOwn();
								// The previous day's rank is added only when it is positive.
								if ((dailyData != null) && (dailyData.rank > 0))
								{
									strObjScore += string.Format("\n前日順位：{0}位".Localize(), dailyData.rank);
								}
							}
						}
					}
					else
					{
						if (bIsOwnGroupRanking)
						{
							string strTmp = string.Empty;
							if (rankInfo.lastRank < rankingData.nSelfRank)// 圏外
							{
								strTmp = "圏外";
							}
							else
							{
								strTmp = string.Format("{0}位",rankingData.nSelfRank);
							}
							strObjScore += string.Format("\n最終順位：{0}".Localize(), strTmp);
						}
					}
				}
			}
		}
		else
		{
			// strObjScore is still empty here, so no leading newline is added.
			strObjScore += (strObjScore == string.Empty) ? string.Empty : "\n";
			strObjScore += string.Format("個人Pt：{0}Pt".Localize(), rankingData.nSelfScore.ToString("N0"));
			if (rankingData.nSelfRank > 0)
			{
				// The display cutoff comes from the rank match event or from rankInfo, depending
				// on isRankMatch.
				int rankingLastRank = (!isRankMatch) ? rankInfo.lastRank : GameWorkData.Instance.rankMatchEvent.nLastRanking;
				string strGroupName = string.Empty;
				if (( rankInfo != null ) && bIsGroupRankingEvent)
				{
					GroupRankingDataOne temporaryOwnGroupRanking = GameWorkData.Instance.groupRankingManager[nRankingID].GetGroupOwn();
					if (temporaryOwnGroupRanking != null)
					{
						strGroupName = temporaryOwnGroupRanking.name + "内".Localize();
					}
				}
				strObjScore += (strObjScore == string.Empty) ? string.Empty : "\n";
				strObjScore += strGroupName + string.Format("個人順位：{0}".Localize(), RankingData.GetRankString(rankingData.nSelfRank, rankingLastRank, true));
			}
			else
			{
				strObjScore += (strObjScore == string.Empty) ? string.Empty : "\n";
				strObjScore += "ランキング未参加".Localize();
			}
		}
		objSelfScore.ChangeText(strObjScore);


		//==============================================================================
		bool bIsNotJoin = false;
		// A group event with player_group_id 0 counts as not joined. Outside the display period it
		// shows the tallying text instead. Otherwise only a self view without a positive rank
		// counts as not joined.
		if (rankInfo != null && bIsGroupRankingEvent && GameWorkData.Instance.groupRankingManager[nRankingID].player_group_id == 0)
		{
			bIsNotJoin = true;				//参加していないので 「ランキング未参加」を表示.
		}
		else if (rankInfo != null && bIsGroupRankingEvent && !rankInfo.isShowRank)
		{
			bIsNotJoin = true;				//表示期間外なので集計中.
			objNotJoin.ChangeText("ランキング集計中");
		}
		else
		{
			bIsNotJoin = isSelfRanking && (rankingData.nSelfRank <= 0);
		}
		objNotJoin.SetActive(bIsNotJoin);


		//=====================================================================
		//個撃破で未参加ならTop/Self Tabを消す.
		if (rankInfo != null && bIsGroupRankingEvent)
		{
			if (bIsNotJoin)
			{
				// The tab row is hidden for a group event the player has not joined, and nothing
				// in this class shows it again.
				objRankingTab.SetActive(false);
			}
		}
		//=====================================================================

		if (bIsGroupRankingEvent && !bIsNotJoin && !bIsOwnGroupRanking)
		{
			//個人撃破ランキング順位リスト.
			scriptGroupRankingSelect.UpdateList();
			// The group list is used only for the between-groups view of a joined group event, and
			// the page buttons are hidden there.
			objRankingList.SetActive(false);
			objGroupRankingList.SetActive(true);
			objPages.SetActive(false);


			//報酬獲得ボタンの表示.
			if (isFinishRanking && rankingData.isCollectedRankingReward == false && rankingData.nSelfRank >= 1)
			{
				// The claim button appears only for a finished ranking that is not yet collected
				// and has a self rank of at least 1; the deadline text is built from showEndTime.
				objRewardCollected.SetActive(false);
				objRewardCollectParent.SetActive(true);
				objRewardCollectDeadline.ChangeText(string.Format("受取期限：{0}({1}) {2}まで".Localize(),
																	OtherExtension.ToDateString(rankInfo.showEndTime),
																	GameFuncs.GetDayOfWeekString(rankInfo.showEndTime),
																	OtherExtension.ToTimeString(rankInfo.showEndTime)));
			}
			else
			{
				objRewardCollectParent.SetActive(false);
				// The collected marker appears only when the ranking is finished and already
				// collected.
				objRewardCollected.SetActive(isFinishRanking && rankingData.isCollectedRankingReward);
			}
		}
		else
		{
			// Every other case uses the standard paged list with both reward widgets hidden.
			rankingSelect.UpdateList();
			objRankingList.SetActive(true);
			objGroupRankingList.SetActive(false);
			objPages.SetActive(true);
			objRewardCollectParent.SetActive(false);
			objRewardCollected.SetActive(false);
		}

		nShowFrame = 1;
		// In the self view both page buttons are off. In the top view Prev needs an offset above 0
		// and Next needs an offset below 80.
		if( isSelfRanking )
		{
			buttonPrev.enable = false;
			buttonNext.enable = false;
		}
		else
		{
			buttonPrev.enable = ( nStartRank > 0 );
			buttonNext.enable = ( nStartRank < ( MAX_TOP_RANKING - 20 ) );
		}
	}

	//-----------------------------------------------------------------
	public override string GetHelpMessage()
	{
		if (isFinishRanking)
		{
			return "終了したイベントのランキング結果です。".Localize();
		}
		else
		{
			return "現在のランキングです。".Localize();
		}
	}
	//報酬受け取りを行うら
	private IEnumerator GetRankingReward()
	{
		// Sends the claim request for nRankingID and waits until the network call ends.
		AsyncProcess asyncProccess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetRankingReward, NetworkReceiveData_GetRankingReward>(new NetworkSendData_GetRankingReward(nRankingID)));
		yield return asyncProccess.WaitEnd();

		if (asyncProccess.isSuccess)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_GetRankingReward> resultData = asyncProccess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetRankingReward>;

			// Game data is updated from the response before UpdateGift runs, so the gift display
			// reads the new values.
			GameData.Instance.RecieveData(resultData.recieveData.gd); //RecieveData() によってGiftData の更新が行われる.
			HomeMain.Instance.UpdateGift();

			//メッセージ.
			RankingRewardData[] rewards = new RankingRewardData[resultData.recieveData.ri.Length];
			for (int i = 0; i < rewards.Length; i++)
			{
				rewards[i] = new RankingRewardData();
				rewards[i].RecieveData(resultData.recieveData.ri[i]);
			}

			GameObject objReceiveRewardList = GameObject.Instantiate(prefabReceiveRewardList) as GameObject;
			ReceiveRewardList script = objReceiveRewardList.GetComponent<ReceiveRewardList>();
			KTUIDisplayList displayList = script.objList.GetComponent<KTUIDisplayList>(); 
			displayList.Set(rewards);

			// The local flag is set so that later UpdateRanking calls show the collected marker
			// instead of the claim button.
			objRewardCollectParent.SetActive(false);
			objRewardCollected.SetActive(true);
			rankingData.isCollectedRankingReward = true;
		}
		else
		{
			// On failure the error code is passed on and the game returns to the title.
			GameController.Instance.SceneReply_Error_GotoTitle(asyncProccess.m_nErrorCode, true);
		}

		yield break;
	}
}
