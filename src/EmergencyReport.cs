/*
 * Drives the emergency report panel: on start it fills in the report type text, the reward level
 * reached from the total clear count, a progress bar toward the next level, that level's reward
 * icon and three player faces, then recomputes the remaining time once per whole second of game
 * time. The countdown combines nSecond, taken from Time.time, with a start value kept in
 * GameWorkData, so OnStart must set nSecond before the first Refresh. Button presses open a status
 * list for a pressed face, forward start and back to objectReciever, and open at most one reward
 * list, which reports back through OnCancelEmergencyReportRewardList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EmergencyReport : ExMonoBehaviour 
{
	public  GameObject        objectEmergencyReportReward;
	/// <summary>
	/// Reward list dialog that is open, or null; Button_Detail opens a new list only while this is
	/// null, and the cancel handler clears it.
	/// </summary>
	private GameObject        objEmergencyReportRewardUI = null;
	/// <summary>
	/// Whole seconds of Time.time at the last refresh; OnUpdate compares against it so Refresh runs
	/// at most once per second.
	/// </summary>
	private int                nSecond;

	public GameObject objectReciever { get; set; }

	public GameObject objStartButton = null;
	public GameObject objRestTimeParam = null;
	public GameObject objPlayerName = null;
	public GameObject[] aObjPlayerFace;

	protected override void OnAwake()
	{
		base.OnAwake();
		Hook_HelpMessage();
	}
	// Use this for initialization
	protected override void OnStart()
	{
		base.OnStart();
		
		// Must be set before Refresh, which uses it to work out the elapsed time.
		nSecond = (int)Time.time;

		this.Refresh();
		// 1番報酬を受け取っていたら
		if (GameData.Instance.selfData.nClearEmergencyReportID == GameData.Instance.emergencyReportData.ID)
		{
			this.gameObject.FindFromNameInChild("Info1_String1").SetActive(true);
		}
		
		// 緊急報告のタイプ表示更新
		string[] emergencyReportTypeTextTable = new string[]{"大量の経験値入手チャンス！".Localize(),
												   "大量のクレジット入手チャンス！".Localize(),
												   "大量の功績入手チャンス！".Localize()};
		
		GameObject emergencyReportType = this.gameObject.FindFromNameInChild("Info1_String2");
		// The report Type indexes this three-entry table directly, so only values 0 to 2 have a
		// text.
		emergencyReportType.ChangeText(emergencyReportTypeTextTable[GameData.Instance.emergencyReportData.Type]);
		
		// 現在の報酬対象クリア回数冊を算出
		int		currentLevel = 0;
		int		nextLevelClearCount = 0;
		// Walks the level table until a level needs more clears than the total, leaving
		// currentLevel at the last level reached. Example: needs of 0, 100 and 300 with a total of
		// 150 stop at index 2, giving currentLevel 1 and nextLevelClearCount 300. A zero need past
		// index 0 ends the table early, and if nothing stops the walk nextLevelClearCount stays 0.
		for (int i = 0; i < ConstData.Instance.emergencyReportLevel.Length; ++i)
		{
			if (ConstData.Instance.emergencyReportLevel[i] != null)
			{
				if (i != 0 && ConstData.Instance.emergencyReportLevel[i].nNeedClearCount == 0)
				{
					// 特殊処理
					currentLevel = i - 1;
					break;
				}
				if (GameData.Instance.emergencyReportData.TotalClearCount < ConstData.Instance.emergencyReportLevel[i].nNeedClearCount)
				{
					currentLevel = i - 1;
					nextLevelClearCount = ConstData.Instance.emergencyReportLevel[i].nNeedClearCount;
					break;
				}
				currentLevel = i;
			}
		}
		
		GameObject rewardLevel = this.gameObject.FindFromNameInChild("RewardLevel_Param");
		rewardLevel.ChangeText(currentLevel.ToString());
		
		// バーの表示更新
		int		preClearCount = 0;
		// Only the entry at currentLevel is read; its need is where the bar starts.
		for (int i = 0; i < ConstData.Instance.emergencyReportLevel.Length; ++i)
		{
			if (i == currentLevel)
			{
				preClearCount = ConstData.Instance.emergencyReportLevel[i].nNeedClearCount;
				break;
			}
		}
		// With the example above, max is 300 - 100 = 200 and current is 150 - 100 = 50, so the bar
		// shows 0.25. When nextLevelClearCount stayed 0, max is not positive and the bar stays
		// full.
		int max = nextLevelClearCount - preClearCount;
		int current = GameData.Instance.emergencyReportData.TotalClearCount - preClearCount;
		
		GameObject clearCountBarObject = this.gameObject.FindFromNameInChild("ClearCountBar");
		KTUIBar clearCountBar = clearCountBarObject.GetComponent<KTUIBar>();
		float rate = 1.0f;
		if (max > 0)
			rate = (float)current / (float)max;
		if (rate > 1.0f)
			rate = 1.0f;
		clearCountBar.rate = rate;

		// 配布武将更新
		if (ConstData.Instance.emergencyReportReward[(currentLevel + 2)*2] != null)
		{
			GameObject playerReward = this.gameObject.FindFromNameInChild("EmergencyReportReward_SS");
			EmergencyReportReward_SS playerComp = playerReward.GetComponent<EmergencyReportReward_SS>();
			playerComp.rewardData = ConstData.Instance.emergencyReportReward[(currentLevel + 2)*2];
		}
		
		// おすすめプレイヤーを
		int dropPlayerId = ConstData.Instance.emergencyReportDropPlayer[GameData.Instance.emergencyReportData.StartDate.Month].nDropPlayer;

		if (dropPlayerId > 0)
		{
			GameObject playerName = this.gameObject.FindFromNameInChildWithCache("PlayerName", ref objPlayerName);
			playerName.ChangeText(ConstData.Instance.playerData[dropPlayerId].name);
		}
		if (dropPlayerId > 0)
		{
			// The cached lookup fills this array slot, which the following lines then read.
			this.gameObject.FindFromNameInChildWithCache("PlayerFace1", ref aObjPlayerFace[0]);
			PlayerFace comp = aObjPlayerFace[0].GetComponent<PlayerFace>();	
			aObjPlayerFace[0].SetActive(true);	
			PlayerData playerData = new PlayerData();
			playerData.playerData = ConstData.Instance.playerData[dropPlayerId];
			comp.playerData = playerData;
		}
		{
			// The second and third faces show fixed players at their starting level, with the
			// first passive marked fixed.
			this.gameObject.FindFromNameInChildWithCache("PlayerFace2", ref aObjPlayerFace[1]);
			PlayerFace comp = aObjPlayerFace[1].GetComponent<PlayerFace>();
			aObjPlayerFace[1].SetActive(true);
			PlayerData playerData = new PlayerData();
			int playerID = 213;//	長秀
			playerData.playerData = ConstData.Instance.playerData[playerID];
			playerData.nLevel = ConstData.Instance.playerData[playerID].nStartingLevel;
			playerData.isFixPassive[0] = true;
			comp.playerData = playerData;
		}
		{
			this.gameObject.FindFromNameInChildWithCache("PlayerFace3", ref aObjPlayerFace[2]);
			PlayerFace comp = aObjPlayerFace[2].GetComponent<PlayerFace>();
			aObjPlayerFace[2].SetActive(true);
			PlayerData playerData = new PlayerData();
			int playerID = 212;//	藤子
			playerData.playerData = ConstData.Instance.playerData[playerID];
			playerData.nLevel = ConstData.Instance.playerData[playerID].nStartingLevel;
			playerData.isFixPassive[0] = true;
			comp.playerData = playerData;
		}
	}

	public void Refresh()
	{
		// Remaining time is Second minus elapsed time, and elapsed time is Started plus the local
		// seconds since the client count started. Example: Second 7200, Started 3000, nSecond 500
		// and a client start of 400 give 7200 - 3100 = 4100.
		int nRestTime = GameData.Instance.emergencyReportData.Second - (GameData.Instance.emergencyReportData.Started + nSecond - GameWorkData.Instance.nEmergencyReportClientCountStarted);
		if (0 <= nRestTime)
		{
			// 終了時刻プレイヤー情報更新
		
			int hour = nRestTime / 3600;
			int min = (nRestTime % 3600) / 60;
			int sec = nRestTime % 60;
		
			{
				GameObject restTime = this.gameObject.FindFromNameInChildWithCache("RestTime_Param", ref objRestTimeParam);
			
				// Each field is padded to two digits by printing its tens and units separately, so
				// 4100 seconds shows as 01:08:20.
				restTime.ChangeText(string.Format("{0}{1}:{2}{3}:{4}{5}", hour / 10, hour % 10, min / 10, min % 10, sec / 10, sec % 10));
			}
		}
		else
		{
			// ボタン停止
			this.gameObject.FindFromNameInChildWithCache("StartButton", ref objStartButton);
			// Once the remaining time is negative, every refresh disables the start button through
			// the cached lookup.
			KTUIButton comp = objStartButton.GetComponent<KTUIButton>();
			comp.SetButtonDisableOnly();
		}
	}

	// Update is called once per frame
	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		// Time.time is scaled time, so the countdown pauses whenever the time scale is zero.
		if(nSecond < (int)Time.time )
		{
			nSecond = (int)Time.time;
			Refresh();
		}
	}
	/// <summary>
	/// Builds the reward list under this object in single-select reward mode; its cancel message
	/// comes back to this object's OnCancelEmergencyReportRewardList.
	/// </summary>
	private GameObject CreateEmergencyReortRewardList()
	{
		GameObject createdObject = Instantiate(objectEmergencyReportReward) as GameObject;
		createdObject.transform.parent = gameObject.transform;

		EmergencyReportRewardListMain selectDlg = createdObject.GetComponent<EmergencyReportRewardListMain>();
		selectDlg.methodCanceled = "OnCancelEmergencyReportRewardList";
		selectDlg.objectReciever = gameObject;
		selectDlg.multiSelect = false;
		selectDlg.SetMode_SelectReward();
		createdObject.Open();
		return createdObject;
	}

	private void ShowPlayerStatus(string name)
	{
		int i;
		PlayerData selectedData = null;
		List<PlayerData> players = new List<PlayerData>();
		// Collects each face that has player data so the status list can page through them, and
		// picks the face whose name matches; any other button name matches none, and nothing is
		// shown.
		for (i = 1; i <= 3; ++i)
		{
			this.gameObject.FindFromNameInChildWithCache("PlayerFace" + i, ref aObjPlayerFace[i - 1]);
			PlayerFace comp = aObjPlayerFace[i - 1].GetComponent<PlayerFace>();	
			if(comp.playerData != null)
			{
				players.Add(comp.playerData);
				if(name == string.Format("PlayerFace{0}", i))
				{
					selectedData = comp.playerData;
				}
			}
		}
		if(selectedData != null)
		{
			KTUIRoot.PlayerStatusList(players.ToArray(),
									selectedData,
									false,
									true,
									0,
									null,
									-1);
		}
	}
	
	public void OnPushButton(string name)
	{
		// Every press tries the face lookup first; for names that are not faces it does nothing.
		ShowPlayerStatus(name);
		if (name == "StartButton") 
		{
			objectReciever.SendMessage("OnSelectEmergencyReportDungeon");
		}
		else if (name == "Back")
		{
			objectReciever.SendMessage("OnPushButton", "CancelEmergencyReport");
		}
		else if (name == "Button_Detail")
		{
			if (objEmergencyReportRewardUI == null)
			{
				objEmergencyReportRewardUI = CreateEmergencyReortRewardList();
			}
		}	
	}

	public void OnCancelEmergencyReportRewardList()
	{
		if (objEmergencyReportRewardUI != null)
		{
			// Clearing the field lets Button_Detail open a new list later.
			objEmergencyReportRewardUI.Close();
			objEmergencyReportRewardUI = null;
		}
	}

	public void OnPushButtonLong(string name)
	{
		ShowPlayerStatus(name);
	}

	public override string GetHelpMessage()
	{
		string message = "緊急報告発生中。☆４武将や突破武将の入手チャンス！\tプレイヤー全員のクリア回数に応じて、報酬が変動します。\t".Localize();
		return message;
	}
}
