/*
 * Lists the dungeon details of one dungeon or event for selection, building one item per entry of
 * m_cDetailEnumerable and ordering them by sortID. The event ID is taken from the static override
 * when it is positive, otherwise from the instance value. That ID drives the banner, the ranking
 * lookup, the round-reward check and which bottom buttons appear. In OnAwake the buttons fill a
 * fixed pool in order, and the list viewport shrinks when any are shown; assigning dungeonSub can
 * shrink it further for the hell-condition panel. Presses other than list items arrive by
 * GameObject name in OnPushButtonOthers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 日常クエスト選択.
/// </summary>
public class HomeDungeonDetailSelect : SelectDlgBase<HomeDungeonDetailSelectItem, HomeDungeonDetailSelectItem.ItemData >
{
	/// <summary>
	/// Shared by every instance: when above zero it wins over the per-instance value, e.g. static 7
	/// with instance 3 reads as 7, while static 0 reads as 3.
	/// </summary>
	public static int m_nEventID_Static;
	/// <summary>
	/// AddAllItem casts each element to ConstDungeonDetail, so this must hold details of that type
	/// before the list is filled.
	/// </summary>
	public IEnumerable m_cDetailEnumerable = null;

	public HomeDungeonDetailSelect()
	{
		// Handler names for the select and cancel callbacks held by the base dialog.
		methodSelected = "OnSelectDungeonDetail";
		methodCanceled = "OnCancelDungeonDetail";
	}

	private ConstDungeonSub __dungeonSub;
	public ConstDungeonSub dungeonSub
	{
		get
		{
			return this.__dungeonSub;
		}
		// A non-null value applies the hell-condition layout at once; null is stored without
		// touching the layout. Each non-null assignment with a valid hell condition adds the
		// viewport offsets again.
		set
		{
			this.__dungeonSub = value;
			if(this.__dungeonSub!=null)
			{
				OnSetDungeonSub();
			}
		}
	}

	private int __m_nEventID;
	public int m_nEventID
	{
		get
		{
			return m_nEventID_Static <= 0 ? __m_nEventID : m_nEventID_Static;
		}
		set
		{
			this.__m_nEventID = value;
		}
	}

	/// <summary>
	/// イベント情報.
	/// </summary>
	public EventDungeonDataOne eventDungeon
	{
		get
		{
			// Returns null when there is no positive event ID or the work data or its event table
			// is missing, so callers check for null before reading bannerID.
			if (this.m_nEventID > 0 && GameWorkData.Instance != null && GameWorkData.Instance.eventDungeon != null)
			{
				return GameWorkData.Instance.eventDungeon.GetData(this.m_nEventID);
			}
			return null;
		}
	}

	/// <summary>
	/// イベント用バナー.
	/// </summary>
	public GameObject eventBannerParent;

	/// <summary>
	/// ランキング表示ボタン.
	/// </summary>
	public KTUIButton[] bottomButtons;
	/// <summary>
	/// ランキングプレハブ.
	/// </summary>
	public GameObject prefabRanking;
	/// <summary>
	/// 報酬確認プレハブ.
	/// </summary>
	public GameObject prefabPointReward;
	/// <summary>
	/// 使用中のボタンの数.
	/// </summary>
	private int nBottomButtons = 0;

	/// <summary>
	/// ランキング情報(NetWork.DungeonListを含むGameWorkDataインスタンスが作成された直後に正しい情報が格納されるので、ここではNULLチェックしていません)
	/// </summary>
	private RankingInfo __rankingInfo;
	public RankingInfo rankingInfo
	{
		get
		{
			// The lookup runs lazily and caches the first valid entry whose eventDungeonID list
			// contains this event ID. A null result is not cached, so the search repeats on each
			// read until a match appears. rankingInfoList is not null-checked here; IsRanking
			// checks it before reading this property.
			if (this.__rankingInfo == null && m_nEventID > 0)
			{
				this.__rankingInfo = Array.Find<RankingInfo>(GameWorkData.Instance.rankingInfoList, (RankingInfo x) =>
				{
					return x.isValid() == true && ValueExtension.IsContains<int>(x.eventDungeonID, m_nEventID);
				});
			}

			return this.__rankingInfo;
		}
	}

	[ HideInInspector ] public EventDungeonDataOne.DungeonType dungeonType;

	// 地獄化条件表示
	public GameObject prefabHellConditionDetail;

	public HomeDungeonSelectNew_HellCondition hellCondition;

	public GameObject bottomButtonParent;

	/// <summary>
	/// 周回報酬プレハブ
	/// </summary>
	public GameObject prefabDungeonEventReward;

	/// <summary>
	/// 周回報酬が設定されているか.
	/// </summary>
	/// <returns></returns>
	private bool IsShowDungeonEventReward()
	{
		if (GameWorkData.Instance == null)
		{
			return false;
		}
		if (GameWorkData.Instance.dungeonEventReward == null)
		{
			return false;
		}

		// True only when the reward table has an entry of connect type EventDungeonDetail for this
		// event ID.
		return GameWorkData.Instance.dungeonEventReward.TypeIDExists(DungeonEventRewardData.ConnectType.EventDungeonDetail, this.m_nEventID);
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();
		this.Hook_HelpMessage();

		// The buttons must be laid out before the viewport adjustment below, which depends on
		// nBottomButtons.
		this.UpdateBottomButton();

		if (this.nBottomButtons > 0)
		{
			// Makes room for the button row: the list origin moves up 0.4 and its height shrinks
			// by 0.8.
			this.listUI.viewportOffsetPos  += new Vector2(0.0f ,  0.4f);
			this.listUI.viewportOffsetSize += new Vector2(0.0f , -0.8f);
		}
		if (eventDungeon != null && eventDungeon.bannerID > 0)
		{
			eventBannerParent.SetActive(true);
		}
		else
		{
			eventBannerParent.SetActive(false);
		}
	}

	void OnSetDungeonSub()
	{
		hellCondition.dungeonData = dungeonSub;
		// hellCondition receives the data either way, but the panel appears only for a valid
		// condition. In that case the viewport moves up 0.58 and loses 1.16 of height, and the
		// button row moves up 1.16 to stay clear of the panel.
		if (dungeonSub.IsHellConditionValid(WorldType.Auto))
		{
			hellCondition.gameObject.SetActive(true);
			this.listUI.viewportOffsetPos  += new Vector2(0.0f ,  0.58f);
			this.listUI.viewportOffsetSize += new Vector2(0.0f , -0.58f * 2.0f);
			bottomButtonParent.transform.localPosition += new Vector3(0, 0.58f*2, 0);
		}
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		this.UpdateEnableStatus();
	}

	protected override void AddAllItem()
	{
		// IDs at or past the end of the dungeonEvent table leave cEvent null, so no clear-based
		// filtering happens.
		ConstDungeonEvent cEvent = this.m_nEventID >= ConstData.Instance.dungeonEvent.Length ? null : ConstData.Instance.dungeonEvent[this.m_nEventID];

		foreach (ConstDungeonDetail data in m_cDetailEnumerable)
		{
			// For one-time events, details that are already cleared are left out of the list
			// entirely.
			if (cEvent != null && cEvent.isOnce && GameData.Instance.dungeonClearFlags.IsDungeonClear(data.id))
			{
				continue;
			}

			// The second argument marks the item as a daily dungeon.
			this.AddItem(data.id, new HomeDungeonDetailSelectItem.ItemData(data, dungeonType == EventDungeonDataOne.DungeonType.Daily), null);
		}
	}

	protected override HomeDungeonDetailSelectItem.ItemData GetItemData(int nID)
	{
		// ID 0 and IDs outside the table give null, so index 0 of dungeonDetail never becomes an
		// item.
		if (nID > 0 && nID < ConstData.Instance.dungeonDetail.Length)
		{
			return new HomeDungeonDetailSelectItem.ItemData(ConstData.Instance.dungeonDetail[nID], dungeonType == EventDungeonDataOne.DungeonType.Daily);
		}
		else
		{
			return null;
		}
	}

	protected override int GetItemSortScore(HomeDungeonDetailSelectItem.ItemData item)
	{
		return item.dungeonDetail.sortID;
	}

	protected override int GetItemSortResult(HomeDungeonDetailSelectItem.ItemData item, HomeDungeonDetailSelectItem.ItemData itemComp)
	{
		// Sorts ascending by sortID: sortID 3 compared with 5 gives -2, which puts the first item
		// ahead.
		return item.dungeonDetail.sortID - itemComp.dungeonDetail.sortID;
	}

	/// <summary>
	/// アイテム以外で戻された処理はここに記述。
	/// </summary>
	/// <param name="name"></param>
	protected override void OnPushButtonOthers(string name)
	{
		// The name compared here is the GameObject name that AddBottomButton assigns to the
		// pressed button.
		if(name == "EventBanner")
		{
			if (eventDungeon != null &&
			    eventDungeon.bannerID > 0)
			{
				WebViewWindow.Open(WebAddress.News(eventDungeon.bannerID));
			}
		}
		// ランキング表示
		else if (name == "Ranking")
		{
			// Ranking also needs the isShowRank flag, while the point reward below only needs a
			// valid ranking.
			if (this.IsRanking(true))
			{
				GameObject obj = GameObject.Instantiate(this.prefabRanking) as GameObject;
				RankingRoot scr = obj.GetComponent<RankingRoot>();
				scr.isFinishRanking = false;
				scr.nRankingID = this.rankingInfo.rankingID;
			}
		}
		// ポイント報酬
		else if (name == "PointReward")
		{
			if (this.IsRanking(false))
			{
				StartCoroutine(this.GetDataPointReward());
			}
		}
		else if( name == "HelpHellCondition" )
		{
			// 地獄化条件表示
			GameObject obj = GameObject.Instantiate(this.prefabHellConditionDetail) as GameObject;
			// Places the detail window at z = 1.
			obj.transform.localPosition = new Vector3(0.0f, 0.0f, 1.0f);
			HellConditionDetail scr = obj.GetComponent<HellConditionDetail>();
			if (null != scr)
			{
				scr.dungeonData = dungeonSub;
			}

			obj.Open(SE_ID.Default);

		}
		else if (name == "DungeonEventReward")
		{
			GameObject obj = GameObject.Instantiate(prefabDungeonEventReward) as GameObject;
			if (obj)
			{
				var scr = obj.GetComponent<HomeDungeonEventRewardRoot>();
				if (scr)
				{
					scr.nFilterType = 2;
					scr.nFilterParam = this.m_nEventID;
				}
			}
		}
	}

	/// <summary>
	/// ポイント報酬を取得する.
	/// </summary>
	/// <returns>The data point reward.</returns>
	private IEnumerator GetDataPointReward()
	{
		// Requests normal-type point reward data for the current ranking ID, then waits for the
		// network task to end.
		AsyncProcess cTask = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetPointRewardData, NetworkReceiveData_GetPointRewardData>(
			new NetworkSendData_GetPointRewardData(NetworkSendData_GetPointRewardData.ePointRewardType.ePointRewardType_Normal, this.rankingInfo.rankingID)));
		yield return cTask.WaitEnd();
		
		if (cTask.isSuccess == true)
		{
			// 成功
			var resultData = cTask.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetPointRewardData>;
			// The received game data is applied before the reward window is created with the
			// returned total points.
			GameData.Instance.RecieveData(resultData.recieveData.gd);

			GameObject obj = GameObject.Instantiate(this.prefabPointReward) as GameObject;
			PointRewardRoot scr = obj.GetComponent<PointRewardRoot>();
			scr.nNowScore = resultData.recieveData.nNowTotalPoint;
			scr.nRankingID = this.rankingInfo.rankingID;
		}
		else
		{
			// Any failure sends the player back to the title with the task's error code.
			GameController.Instance.SceneReply_Error_GotoTitle(cTask.m_nErrorCode);
		}
	}

	/// <summary>
	/// 使用するボタンを更新する.
	/// </summary>
	private void UpdateBottomButton()
	{
		// Resets the counter and hides the whole pool, so a rerun starts again from slot 0.
		this.nBottomButtons = 0;
		// 初期化
		for (int i = 0; i < this.bottomButtons.Length; ++i)
		{
			this.bottomButtons[i].gameObject.SetActive(false);
		}

		// The order of these checks sets the slot order: with all three shown, slot 0 is the round
		// reward, slot 1 Pt and slot 2 Ranking.
		if (this.IsShowDungeonEventReward())
		{
			this.AddBottomButton("DungeonEventReward", "周回報酬".Localize());
		}

		if (this.IsRanking(false))
		{
			this.AddBottomButton("PointReward", "Pt報酬".Localize());
		}
		if (this.IsRanking(true))
		{
			this.AddBottomButton("Ranking", "ランキング".Localize());
		}
	}

	/// <summary>
	/// IDをもとにボタンを追加する.
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="text">Text.</param>
	/// <returns></returns>
	private KTUIButton AddBottomButton(string name, string text)
	{
		KTUIButton button = null;
		// When the pool is full the request is dropped, null is returned and the counter stays
		// unchanged.
		if (this.nBottomButtons < this.bottomButtons.Length)
		{
			button = this.bottomButtons[this.nBottomButtons];
			button.SetButtonText(text);
			// Renaming the object is how OnPushButtonOthers tells which action was pressed.
			button.gameObject.name = name;
			button.gameObject.SetActive(true);
			++this.nBottomButtons;
		}
		return button;
	}

	/// <summary>
	/// ランキングが有効かどうか.
	/// </summary>
	/// <returns><c>true</c>, if ranking was ised, <c>false</c> otherwise.</returns>
	/// <param name="isShowCheck">Is show check.</param>
	private bool IsRanking(bool isShowCheck = true)
	{
		if (GameWorkData.Instance == null)
		{
			return false;
		}
		if (GameWorkData.Instance.rankingInfoList == null)
		{
			return false;
		}

		if (rankingInfo == null || rankingInfo.isValid() == false)
		{
			return false;
		}

		// With isShowCheck true the ranking must also be flagged for display; with false a valid
		// ranking is enough.
		return (isShowCheck == true) ? rankingInfo.isShowRank : true;
	}

	protected override bool isEnabled(HomeDungeonDetailSelectItem.ItemData item, out string text)
	{
		text = null;

		// Only skill dungeons are restricted. A no-repeat detail that is already cleared, or one
		// whose nNeedClear1 prerequisite is not cleared, is disabled. text stays null in every
		// case.
		if (isSkillDungeon)
		{
			if (item.dungeonDetail.isNoRepeat && GameData.Instance.dungeonClearFlags.IsDungeonClear(item.dungeonDetail.id))
			{
				return false;
			}
			if (GameData.Instance.dungeonClearFlags.IsDungeonClear(item.dungeonDetail.nNeedClear1) == false)
			{
				return false;
			}
		}

		return true;
	}

	[HideInInspector] public bool isSkillDungeon = false;

	public override string GetHelpMessage()
	{
		return "出撃するダンジョンを選択してください。".Localize();
	}
}

public class HomeDungeonSelectNew_HellCondition : MonoBehaviour
{
	public GameObject[] conditionObj;

	public ConstDungeonSub dungeonData { get; set; }

	void Start()
	{
		// dungeonData must be assigned before Start, as OnSetDungeonSub does.
		for (int i = 0; i < conditionObj.Length; i++)
		{
			string conditionStr = string.Empty;
			// Slots beyond the condition array, or with a condition of 0 or less, get an empty
			// string, which clears any earlier text.
			if (i < dungeonData.hellCondition.Length && dungeonData.hellCondition[i].condition > 0)
			{
				conditionStr = dungeonData.hellCondition[i].GetCondisionString();
			}
			conditionObj[i].ChangeText(conditionStr);
		}
	}
}
