/*
 * Shows the end-of-report screen. OnStart labels the report type, finds the reward level reached
 * from the clear count and fills a progress bar toward the next level. StartButton checks roster
 * space and item capacity for the rewards that level grants, claims the reward over the network,
 * then calls OnStartButtonNext. isEndReward makes OnStartButtonNext two-phase: the first call
 * opens the receive screen, and the second, sent back by that screen, closes it and tells
 * objectReciever to cancel. Button_Detail opens a reward list whose cancel callback clears
 * objEmergencyReportRewardUI.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class EmergencyReportEnd : ExMonoBehaviour
{
	//! 報酬一覧UI
	public GameObject objectEmergencyReportReward = null;
	private GameObject objEmergencyReportRewardUI = null;

	//! 報酬受取UI
	public GameObject objectEmergencyReportRewardReceive = null;
	private GameObject objEmergencyReportRewardReceiveUI = null;

	/// <summary>
	/// Set on the first OnStartButtonNext call, so the second call closes this screen instead of
	/// opening the receive UI again.
	/// </summary>
	private bool isEndReward = false;
	/// <summary>
	/// Result of the last ReceiveEmergencyReportReward run, read by OnPushButton after that
	/// coroutine finishes.
	/// </summary>
	private bool isReceiveSuccess = false;

	/// <summary>
	/// Receives "CancelEmergencyReportEnd" through SendMessage when this screen should close, both
	/// from Back and at the end of the reward flow.
	/// </summary>
	public GameObject objectReciever { get; set; }

	protected override void OnAwake()
	{
		base.OnAwake();
		Hook_HelpMessage();
	}

	protected override void OnStart()
	{
		base.OnStart();

		string[] aStrType = {
			"大量の経験値入手チャンス！".Localize(),
			"大量のクレジット入手チャンス！".Localize(),
			"大量の功績入手チャンス！".Localize(),
		};
		// Type indexes the three strings in order, so it must be 0, 1 or 2.
		gameObject.FindFromNameInChild("Info1_String2").ChangeText(aStrType[ GameData.Instance.emergencyReportData.Type ]);

		int nLevel = 0;
		int nNeedCount = 0;
		// Finds the reached level: the first entry whose required clear count exceeds
		// TotalClearCount, minus one. A zero requirement past index 0 marks the end of the table.
		// If the loop never breaks, nLevel ends at the last row and nNeedCount stays 0.
		for (int lp = 0; lp < ConstData.Instance.emergencyReportLevel.Length; ++lp)
		{
			if (ConstData.Instance.emergencyReportLevel[lp] != null)
			{
				if (lp != 0 && ConstData.Instance.emergencyReportLevel[lp].nNeedClearCount == 0)
				{
					nLevel = lp - 1;	// 配列添字からレベルにする
					break;
				}

				if (GameData.Instance.emergencyReportData.TotalClearCount < ConstData.Instance.emergencyReportLevel[lp].nNeedClearCount)
				{
					nLevel = lp - 1;	// 配列添字からレベルにする
					nNeedCount = ConstData.Instance.emergencyReportLevel[lp].nNeedClearCount;
					break;
				}
				nLevel = lp;
			}
		}
		gameObject.FindFromNameInChild("RewardLevel_Param").ChangeText(nLevel.ToString());

		// Start of the current level's range. If nLevel is -1 because the count is below row 0's
		// requirement, no index matches and this stays 0.
		int nStartClear = 0;
		for (int lp = 0; lp < ConstData.Instance.emergencyReportLevel.Length; ++lp)
		{
			if (lp == nLevel)
			{
				nStartClear = ConstData.Instance.emergencyReportLevel[lp].nNeedClearCount;
				break;
			}
		}

		//	クリア回数
		int nRange = nNeedCount - nStartClear;
		int nNow = GameData.Instance.emergencyReportData.TotalClearCount - nStartClear;
		KTUIBar pkBar = gameObject.FindFromNameInChild("ClearCountBar").GetComponent<KTUIBar>();
		float rate = 1.0f;
		if (nRange > 0)
			rate = (float)nNow / (float)nRange;
		if (rate > 1.0f)
			rate = 1;
		pkBar.rate = rate;
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

	}

	//　報酬一覧の作成
	GameObject CreateEmergencyReortRewardList()
	{
		GameObject pkObject = Instantiate(objectEmergencyReportReward) as GameObject;
		// 親を設定
		pkObject.transform.parent = gameObject.transform;

		EmergencyReportRewardListMain pkMain = pkObject.GetComponent<EmergencyReportRewardListMain>();
		// The list calls this method by name on this object when cancelled. That closes the list
		// and clears objEmergencyReportRewardUI, so Button_Detail can open it again.
		pkMain.methodCanceled = "OnCancelEmergencyReportRewardList";
		pkMain.objectReciever = gameObject;
		pkMain.multiSelect = false;
		pkMain.SetMode_SelectReward();

		GameObjectExtension.Open(pkObject, SE_ID.Default);

		return pkObject;
	}

	// 報酬受取画面の作成
	GameObject CreateEmergencyReportRewardReceiveUI()
	{
		// Unlike the reward list, this is not parented here. Its Cancel button sends
		// OnStartButtonNext back to this object, which closes it.
		GameObject pkObject = Instantiate(objectEmergencyReportRewardReceive) as GameObject;
		EmergencyReportRewardReceive pkMain = pkObject.GetComponent<EmergencyReportRewardReceive>();
		pkMain.objMessageReciever = gameObject;

		GameObjectExtension.Open(pkObject, SE_ID.Default);

		return pkObject;
	}
	/// <summary>
	/// Claims the reward for the current report ID. On failure it shows an error popup and returns
	/// without touching GameData; the caller checks isReceiveSuccess afterwards.
	/// </summary>
	IEnumerator ReceiveEmergencyReportReward()
	{
		isReceiveSuccess = false;
		AsyncProcess pkAsyncProcess = null;
		pkAsyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_ReceiveEmergencyReportReward, NetworkRecieveData_ReceiveEmergencyReportReward>(
			new NetworkSendData_ReceiveEmergencyReportReward(GameData.Instance.emergencyReportData.ID)
			));
		yield return pkAsyncProcess.WaitEnd();
		if (pkAsyncProcess.isSuccess == false)
		{
			KTUIRoot.Message(
				"緊急報告報酬の取得に失敗しました。".Localize(),
				null,
				null,
				SE_ID.ButtonError);

			yield break;
		}
		// Only read on success; index 0 is the single network request queued above.
		AsyncProcess_ResultData_Network<NetworkRecieveData_ReceiveEmergencyReportReward> pkResult = pkAsyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_ReceiveEmergencyReportReward>;

		GameData.Instance.RecieveData(pkResult.recieveData.gd);
		isReceiveSuccess = true;
	}

	/// <summary>
	/// Runs the same level search as OnStart, then scans the reward table to report whether any
	/// reward reached at that level grants players or consumables. The flags are only ever set to
	/// true, so callers pass them in as false.
	/// </summary>
	public void IsRewardPlayerAndItem(ref bool bPlayer, ref bool bItem)
	{
		int nLevel = 0;
		for (int lp = 0; lp < ConstData.Instance.emergencyReportLevel.Length; ++lp)
		{
			if (ConstData.Instance.emergencyReportLevel[lp] != null)
			{
				if (lp != 0 && ConstData.Instance.emergencyReportLevel[lp].nNeedClearCount == 0)
				{
					nLevel = lp - 1;	// 配列添字からレベルにする
					break;
				}

				if (GameData.Instance.emergencyReportData.TotalClearCount < ConstData.Instance.emergencyReportLevel[lp].nNeedClearCount)
				{
					nLevel = lp - 1;	// 配列添字からレベルにする
					break;
				}
				nLevel = lp;
			}
		}

		for (int lp = 0; lp < ConstData.Instance.emergencyReportReward.Length; ++lp)
		{
			ConstEmergencyReportReward pkReward = ConstData.Instance.emergencyReportReward[lp];
			if (pkReward == null)
				continue;

			// Rewards with nDiscoverFlag set count only when DiscoveryUserFlag is 1. A reward with
			// players sets only bPlayer, even if it also lists consumables.
			if (nLevel >= pkReward.nLevel)		// この報酬はレベルで当たった
			{
				if (pkReward.nDiscoverFlag != 0)		// 続報
				{
					if (GameData.Instance.emergencyReportData.DiscoveryUserFlag == 1)
					{
						if (pkReward.nPlayerNum > 0)
						{
							bPlayer = true;
						}
						else if (pkReward.nConsumablesNum > 0 && pkReward.nConsumables > 0)
						{
							bItem = true;
						}
					}
				}
				else
				{
					if (pkReward.nPlayerNum > 0)
					{
						bPlayer = true;
					}
					else if (pkReward.nConsumablesNum > 0 && pkReward.nConsumables > 0)
					{
						bItem = true;
					}
				}
			}

			// Both flags are set, so the rest of the table cannot change the result.
			if (bPlayer && bItem) 
				break;
		}
	}

	public IEnumerator OnPushButton(string name)
	{
		if (name == "StartButton")
		{
			bool bPalsyer = false;
			bool bItem = false ;

			IsRewardPlayerAndItem(ref bPalsyer, ref bItem);

			HomeMain.ConfirmResult pkResult = new HomeMain.ConfirmResult();

			// Player rewards need GeneralExpandCheck to pass, and item rewards need ConfirmItemNum
			// to leave isOK true. The network claim is sent only when both pass.
			if (bPalsyer)
			{
				pkResult.isOK = GameController.Instance.GeneralExpandCheck();
			}
			else
			{
				pkResult.isOK = true;
			}

			if (pkResult.isOK)
			{
				if (bItem)
				{
					yield return StartCoroutine(HomeMain.Instance.ConfirmItemNum(pkResult));
				}
				else
				{
					pkResult.isOK = true;
				}
			}

			if (pkResult.isOK)
			{
				// 報酬をサーバーに送る
				yield return StartCoroutine(ReceiveEmergencyReportReward());

				// The receive screen opens only after a successful claim; on failure the
				// coroutine's popup is the only feedback.
				if (isReceiveSuccess)
					OnStartButtonNext();
			}
		}
		else if (name == "Back")
		{
			objectReciever.SendMessage("OnPushButton", "CancelEmergencyReportEnd");
		}
		else if (name == "Button_Detail")
		{
			// Prevents a second list from opening while one is shown.
			if (objEmergencyReportRewardUI == null == true)
			{
				objEmergencyReportRewardUI = CreateEmergencyReortRewardList();
			}
		}
		yield break;
	}

	public void OnCancelEmergencyReportRewardList()
	{
		if (objEmergencyReportRewardUI != null == true)
		{
			GameObjectExtension.Close(objEmergencyReportRewardUI, null);
			objEmergencyReportRewardUI = null;
		}
	}

	public void OnStartButtonNext()
	{
		// On the second call, this closes the receive screen that sent OnStartButtonNext.
		if(objEmergencyReportRewardReceiveUI != null == true)
		{
			GameObjectExtension.Close(objEmergencyReportRewardReceiveUI, null);
			objEmergencyReportRewardReceiveUI = null;
		}
		if(isEndReward == false)
		{
			isEndReward = true;
			objEmergencyReportRewardReceiveUI = CreateEmergencyReportRewardReceiveUI();
		}
		else
		{
			objectReciever.SendMessage("OnPushButton", "CancelEmergencyReportEnd");
		}
	}



	public override string GetHelpMessage()
	{
		// The tab-joined text is localized as one string.
		return (
			"緊急報告が終了しました。" + "\t" +
			"「報酬受取」を選択してください。" + "\t"
		).Localize();
	}
}
