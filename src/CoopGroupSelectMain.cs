/*
 * Drives the co-op event group selection dialog on top of SelectDlgBase. It lists the event's
 * groups that are in battle, keeps the point labels and the create/reward buttons in step with the
 * shared CoopEventData in GameWorkData, and runs button actions as coroutines. OnStart picks the
 * result view when the event is valid but its battle is not, and the list view otherwise. OnUpdate
 * then polls points, the create button and pause recovery every frame. Group creation and reward
 * claims each send an AsyncProcess network request and merge the reply into GameData and the event
 * data before touching the UI.
 */
using System;
using System.Collections;
using UnityEngine;

public class CoopGroupSelectMain : SelectDlgBase<CoopGroupSelectItem, CoopEventGroupData>
{
	public enum Mode
	{
		Normal
	}

	protected enum SortType
	{
		None,
		Id,
		Rank,
		GroupNum,
		Time
	}

	public GameObject prefabPointReward;

	/// <summary>
	/// Label for the current co-op points, rewritten by UpdateCoopPoint.
	/// </summary>
	public GameObject objPointParam;

	public GameObject objPointParamTotal;

	public GameObject objResult;

	public GameObject objList;

	public GameObject objRewardButton;

	public GameObject objCreateButton;

	public GameObject objTextResultParam;

	public GameObject objTextResult;

	/// <summary>
	/// Instance created by ShowEffect and passed to the reward message so the effect plays
	/// alongside it.
	/// </summary>
	private GameObject objEffectCongrats;

	public GameObject PrefabEffectCongrats;

	public AudioClip SE_Congrats;

	/// <summary>
	/// Cached copies of the point values last written to the labels, so UpdateCoopPoint can skip
	/// text writes inside its change check.
	/// </summary>
	public int nPointParam;

	public int nPointParamTotal;

	/// <summary>
	/// Looked up lazily on the first UpdateCreateButtonDisable call, so GetComponent does not run
	/// every frame.
	/// </summary>
	private KTUIButton scriptCreateButton;

	/// <summary>
	/// Static, so one settings object is shared by every instance of this dialog and outlives any
	/// single one; it is created by GetSettings or ResetSettings.
	/// </summary>
	private static SelectDlgBase<CoopGroupSelectItem, CoopEventGroupData>.SelectDlgSettings __Settings;

	public Mode mode
	{
		get;
		private set;
	}

	/// <summary>
	/// Creates the shared settings with their defaults on first use.
	/// </summary>
	public override SelectDlgBase<CoopGroupSelectItem, CoopEventGroupData>.SelectDlgSettings GetSettings()
	{
		if (__Settings == null)
		{
			ResetSettings();
		}
		return __Settings;
	}

	/// <summary>
	/// Defaults are sort type 1, narrow type 15 and no reverse. An existing object is overwritten
	/// in place, so anything already holding it sees the reset.
	/// </summary>
	public static void ResetSettings()
	{
		if (__Settings == null)
		{
			__Settings = new SelectDlgBase<CoopGroupSelectItem, CoopEventGroupData>.SelectDlgSettings();
		}
		__Settings.nSortType = 1;
		__Settings.nNarrowType = 15;
		__Settings.isReverseSort = false;
	}

	/// <summary>
	/// Needs __Settings to exist already, through GetSettings or ResetSettings. It also refreshes
	/// the sort button label to match the new values.
	/// </summary>
	private void SetSettingsInside(int sortType, int narrowType, bool bReverseSort)
	{
		__Settings.nSortType = sortType;
		__Settings.nNarrowType = narrowType;
		__Settings.isReverseSort = bReverseSort;
		SetSortButtonText();
	}

	/// <summary>
	/// A stored sort type of -1 gets the same defaults as ResetSettings. The change is made to the
	/// ClientSettingData entry in place, and __Settings is left untouched.
	/// </summary>
	public void SetSettings(ClientSettingData.E_SORT_KIND eSort)
	{
		ClientSettingData.SortSetting sortSetting = ClientSettingData.Instance.GetSortSetting(eSort);
		if (sortSetting != null && sortSetting.nSortType == -1)
		{
			sortSetting.nSortType = 1;
			sortSetting.nNarrowType = 15;
			sortSetting.isReverseSort = false;
		}
	}

	protected override void SortSettingSave(int nSortType, int nNarrowType, bool isReverseSort)
	{
		ClientSettingData.SortSetting sortSet = new ClientSettingData.SortSetting();
		sortSet.nSortType = nSortType;
		sortSet.nNarrowType = nNarrowType;
		sortSet.isReverseSort = isReverseSort;
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		Hook_HelpMessage();
	}

	protected override void OnStart()
	{
		base.OnStart();
		// Example: event valid but battle no longer valid gives the result view with the reward
		// button. Otherwise the create button shows unless a reward is still waiting, in which
		// case the reward button shows.
		UpdateCoopPoint();
		if (!rEventData.isValidBattle() && rEventData.isValid())
		{
			ModeSetResult();
			ButtonChenge(false);
		}
		else
		{
			ButtonChenge(!rEventData.bNeedRewardReceive);
			UpdateList();
		}
	}

	/// <summary>
	/// Polls the shared event data every frame instead of waiting for notifications.
	/// </summary>
	protected override void OnUpdate()
	{
		base.OnUpdate();
		UpdateCoopPoint();
		UpdateCreateButtonDisable();
		UpdateListRecoverFromPause();
	}

	protected override int GetItemNum()
	{
		return rEventData.cGroupData.Length;
	}

	/// <summary>
	/// nID indexes cGroupData directly and must lie in 0 to GetItemNum() - 1.
	/// </summary>
	protected override CoopEventGroupData GetItemData(int nID)
	{
		return rEventData.cGroupData[nID];
	}

	/// <summary>
	/// Only non-null groups whose bBattle is true are listed; the rest are dropped before display.
	/// </summary>
	protected override bool isAdd(CoopEventGroupData groupData)
	{
		if (groupData == null || (groupData != null && !groupData.bBattle))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Every listed group can be selected, with no reason text.
	/// </summary>
	protected override bool isEnabled(CoopEventGroupData groupData, out string text)
	{
		text = null;
		return true;
	}

	protected override void OnAddItem()
	{
		base.OnAddItem();
	}

	protected override int GetItemSortScore(CoopEventGroupData groupData)
	{
		int result = 0;
		return result;
	}

	protected override int GetItemSortResult(CoopEventGroupData groupData, CoopEventGroupData groupDataComp)
	{
		int result = 0;
		return result;
	}

	protected override void OnDetail(CoopEventGroupData groupData)
	{
	}

	/// <summary>
	/// Checked in the same order as OnStart: ended event first, then a pending reward, then the
	/// default selection prompt.
	/// </summary>
	public override string GetHelpMessage()
	{
		if (!rEventData.isValidBattle() && rEventData.isValid())
		{
			return "討伐戦は終了しました".Localize();
		}
		if (rEventData.bNeedRewardReceive)
		{
			return "討伐隊の報酬を受け取ってください".Localize();
		}
		return "参加する討伐隊を選択してください 自ら討伐隊を結成することもできます".Localize();
	}

	public void InitSortSettings()
	{
	}

	public void InitModeSetting()
	{
		ResetSettings();
	}

	protected override void OnPushButtonOthers(string name)
	{
	}

	/// <summary>
	/// Dispatches on the pressed button's name; unknown names do nothing.
	/// </summary>
	protected override IEnumerator OnPushButtonOthersCoroutine(string name)
	{
		if (name == "Button_CreateGroup")
		{
			// Without consumable data for the event, the press does nothing at all.
			ConstConsumablesData cItemData = rEventData.GetUseItemData();
			if (cItemData == null)
			{
				yield break;
			}
			KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
			yesNo = new KTUIYesNo.Blocked();
			// With no items in stock, only an explanatory message is shown and no request is sent.
			if (rEventData.GetUseItemDataNum() <= 0)
			{
				yield return StartCoroutine(yesNo.Message(string.Format("討伐隊を結成するには、\n{0}が1必要です".Localize(), cItemData.name)));
				yield break;
			}
			// The confirmation shows the item name twice and the current item count.
			yield return StartCoroutine(yesNo.YesNo(string.Format("\n\n討伐隊を結成します。\n\n{0}を1消費しますがよろしいですか？\n(現在の{1}数：\n{2})".Localize(), cItemData.name, cItemData.name, rEventData.GetUseItemDataNum())));
			if (!yesNo.isYes)
			{
				yield break;
			}
			// On success the returned game data is merged first, then the event data if present.
			// objectReciever is told to enter the battle, and no error occurs if nothing handles
			// that message.
			AsyncProcess coopEventGroupEntryProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_CoopEventGroupEntry, NetworkReceiveData_CoopEventGroupEntry>(new NetworkSendData_CoopEventGroupEntry(0)));
			yield return coopEventGroupEntryProcess.WaitEnd();
			if (coopEventGroupEntryProcess.isSuccess)
			{
				AsyncProcess_ResultData_Network<NetworkReceiveData_CoopEventGroupEntry> data = coopEventGroupEntryProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_CoopEventGroupEntry>;
				GameData.Instance.RecieveData(data.recieveData.gd);
				if (data.recieveData.ced != null)
				{
					GameWorkData.Instance.dataCoopEvent.RecieveData(data.recieveData.ced);
				}
				objectReciever.SendMessage("OnEnterCoopEventBattle", true, SendMessageOptions.DontRequireReceiver);
			}
			else if (rEventData.IsErrorCoopEvent(coopEventGroupEntryProcess.m_nErrorCode))
			{
				// Event-specific error codes go to the event's own handler. Any other code is
				// shown in a failure message with its number.
				yield return rEventData.ErrorCoopEventFunc(coopEventGroupEntryProcess.m_nErrorCode, objectReciever);
			}
			else
			{
				yield return StartCoroutine(yesNo.Message(string.Format("討伐隊の結成に失敗しました\nエラーコード：{0}".Localize(), coopEventGroupEntryProcess.m_nErrorCode)));
			}
		}
		else if (name == "EventBanner")
		{
			WebViewWindow.Open(WebAddress.News(rEventData.nBannerID, 0));
		}
		else if (name == "Button_Point")
		{
			// Started rather than yielded, so this coroutine ends at once while the fetch runs on
			// its own.
			StartCoroutine(GetDataPointReward());
		}
		else if (name == "Button_RewardGet")
		{
			KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
			yesNo = new KTUIYesNo.Blocked();
			AsyncProcess coopEventGetRewardProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_CoopEventGetReward, NetworkReceiveData_CoopEventGetReward>(new NetworkSendData_CoopEventGetReward()));
			yield return coopEventGetRewardProcess.WaitEnd();
			if (coopEventGetRewardProcess.isSuccess)
			{
				AsyncProcess_ResultData_Network<NetworkReceiveData_CoopEventGetReward> data = coopEventGetRewardProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_CoopEventGetReward>;
				if (data.recieveData.ced != null)
				{
					GameWorkData.Instance.dataCoopEvent.RecieveData(data.recieveData.ced);
				}
				// The congratulation effect and sound play only for a battle result.
				if (data.recieveData.btl)
				{
					ShowEffect();
				}
				// Title choice: btl false gives the participation title; btl true with sc true
				// gives the success title; btl true with sc false gives the completion title.
				string strTitle = ((!data.recieveData.btl) ? "参加賞".Localize() : ((!data.recieveData.sc) ? "任務完了".Localize() : "任務成功".Localize()));
				// The bonus line appears only when pba is positive. For example, pba 0 gives an
				// empty string.
				string strBonus = ((data.recieveData.pba <= 0) ? string.Empty : string.Format("超級討伐報酬\n永楽銭{0}\n".Localize(), data.recieveData.pba.ToString()));
				// For a battle result the amount shown is pb + crp, for example 100 + 50 = 150,
				// followed by the bonus line. Otherwise only pb is shown.
				string message = ((!data.recieveData.btl) ? string.Format("{0}\n永楽銭{1}\nを獲得しました！\n".Localize(), strTitle, data.recieveData.pb) : string.Format("{0}\n\n{1}報酬\n永楽銭{2}\n{3}を獲得しました！".Localize(), strTitle, strTitle, data.recieveData.pb + data.recieveData.crp, strBonus));
				yield return StartCoroutine(yesNo.MessageWithEffect(message, null, false, objEffectCongrats));
				// After a claim, the create button returns if the event data now allows creating a
				// group. The list is rebuilt only while the battle is still valid.
				ButtonChenge(GameWorkData.Instance.dataCoopEvent.isCreateGroup());
				if (rEventData.isValidBattle())
				{
					UpdateList();
				}
			}
			else if (rEventData.IsErrorCoopEvent(coopEventGetRewardProcess.m_nErrorCode))
			{
				yield return rEventData.ErrorCoopEventFunc(coopEventGetRewardProcess.m_nErrorCode, objectReciever);
			}
			else
			{
				yield return StartCoroutine(yesNo.Message(string.Format("報酬の受け取りに失敗しました\nエラーコード：{0}".Localize(), coopEventGetRewardProcess.m_nErrorCode)));
			}
		}
	}

	protected override void OnCanceled()
	{
		// Cancelling is handed back to objectReciever as a CancelDungeonMap button press.
		objectReciever.SendMessage("OnPushButton", "CancelDungeonMap", SendMessageOptions.DontRequireReceiver);
	}

	protected override void OnAddItemFinish()
	{
		// The placeholder text is shown only when the list ended up empty.
		if (nItemNum > 0)
		{
			gameObject.FindFromNameInChild("ListText").SetActive(false);
		}
		else
		{
			gameObject.FindFromNameInChild("ListText").SetActive(true);
		}
	}

	/// <summary>
	/// Runs every frame from OnUpdate. The labels are only written inside the change check against
	/// the cached fields.
	/// </summary>
	protected void UpdateCoopPoint()
	{
		if (nPointParam != rEventData.nCoopPoint || nPointParam != rEventData.nCoopPointTotal)
		{
			nPointParam = rEventData.nCoopPoint;
			nPointParamTotal = rEventData.nCoopPointTotal;
			objPointParam.ChangeText(nPointParam.ToString());
			objPointParamTotal.ChangeText(nPointParamTotal.ToString());
		}
	}

	protected void UpdateListRecoverFromPause()
	{
		// Rebuilds the list once after recovery from a pause, then clears the flag so the rebuild
		// does not repeat every frame.
		if (rEventData.isValidBattle() && rEventData.bRecoverFromPause)
		{
			UpdateList();
			rEventData.bRecoverFromPause = false;
		}
	}

	/// <summary>
	/// Fetches co-op point reward data, merges the game data and opens the reward window. The
	/// current total point is set on the new window and it is switched into co-op reward mode. Any
	/// failure goes to the title screen with the error code.
	/// </summary>
	private IEnumerator GetDataPointReward()
	{
		AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetPointRewardData, NetworkReceiveData_GetPointRewardData>(new NetworkSendData_GetPointRewardData(NetworkSendData_GetPointRewardData.ePointRewardType.ePointRewardType_CoopEvent, 0)));
		yield return asyncProcess.WaitEnd();
		if (asyncProcess.isSuccess)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_GetPointRewardData> data = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetPointRewardData>;
			GameData.Instance.RecieveData(data.recieveData.gd);
			GameObject objPointReward = UnityEngine.Object.Instantiate(prefabPointReward);
			PointRewardRoot scriptPointReward = objPointReward.GetComponent<PointRewardRoot>();
			scriptPointReward.nNowScore = data.recieveData.nNowTotalPoint;
			scriptPointReward.EnableEventCoopRewardMode();
		}
		else
		{
			GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
		}
	}

	/// <summary>
	/// Every read goes straight to the shared event data, so values are always current.
	/// </summary>
	protected CoopEventData rEventData
	{
		get
		{
			return GameWorkData.Instance.dataCoopEvent;
		}
	}

	/// <summary>
	/// Shows exactly one of the two buttons. The reward button is enabled only when the event is
	/// valid, bCreate is false and a reward is pending. The create button is enabled only when
	/// group creation is allowed and bCreate is true.
	/// </summary>
	public void ButtonChenge(bool bCreate)
	{
		objRewardButton.SetActive(!bCreate);
		objCreateButton.SetActive(bCreate);
		KTUIButton scriptButton = objRewardButton.GetComponent<KTUIButton>();
		scriptButton.disable = true;
		if (GameWorkData.Instance.dataCoopEvent.isValid())
		{
			scriptButton.disable = bCreate || !rEventData.bNeedRewardReceive;
		}
		scriptButton = objCreateButton.GetComponent<KTUIButton>();
		scriptButton.disable = true;
		if (GameWorkData.Instance.dataCoopEvent.isCreateGroup())
		{
			scriptButton.disable = !bCreate;
		}
	}

	/// <summary>
	/// Only ever disables the create button when creation is not allowed; enabling it again is left
	/// to ButtonChenge.
	/// </summary>
	public void UpdateCreateButtonDisable()
	{
		if (scriptCreateButton == null)
		{
			scriptCreateButton = objCreateButton.GetComponent<KTUIButton>();
		}
		if (!GameWorkData.Instance.dataCoopEvent.isCreateGroup())
		{
			scriptCreateButton.disable = true;
		}
	}

	public void ModeSetBattle()
	{
		objResult.SetActive(false);
		objList.SetActive(true);
		objRewardButton.SetActive(false);
		objCreateButton.SetActive(true);
	}

	public void ModeSetResult()
	{
		// Switches to the result view: the list is hidden and the reward button replaces the
		// create button.
		objResult.SetActive(true);
		objList.SetActive(false);
		objRewardButton.SetActive(true);
		objCreateButton.SetActive(false);
		// The kill total is zero-padded to eight digits, so 1234 becomes 00001234.
		objTextResultParam.ChangeText(string.Format("{0}", rEventData.nBossKillCountTotal.ToString("D8")));
		// The message includes the event name and the end of the reward period formatted by
		// ToJPTimeString.
		objTextResult.ChangeText(string.Format("{0}は終了しました。\n永楽銭の有効期間は\n{1}までとなります。".Localize(), rEventData.sEventName, rEventData.dEndDateReward.Display.ToJPTimeString()));
	}

	private void ShowEffect()
	{
		// Creates the effect at a fixed position and a 0.01 scale, then plays the congratulation
		// sound.
		objEffectCongrats = UnityEngine.Object.Instantiate(PrefabEffectCongrats);
		objEffectCongrats.transform.localPosition = new Vector3(0f, 5f, 1f);
		objEffectCongrats.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
		SoundManager.Instance.PlaySE(SE_Congrats);
	}
}
