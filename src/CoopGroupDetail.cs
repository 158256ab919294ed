/*
 * Shows the detail window for the first group in the cooperative event data: its ID, member count,
 * progress toward two clear targets, boss HP when a boss is present, event point totals and a
 * remaining-time countdown. OnStart opens the root object, stores the current whole second of game
 * time, then fills the countdown with Refresh and the other values with ParamSet. OnUpdate calls
 * Refresh again each time the whole-second game time moves past the stored value, so the timer
 * changes every second while ParamSet's values stay as set until it is called again. The "Back"
 * button closes the window with Exit.
 */
using UnityEngine;

/// <summary>
/// 討伐隊詳細
/// </summary>
public class CoopGroupDetail : KTUIWindowBase
{
	// public 変数
	public GameObject objRoot;
	public GameObject messageReciever;

	//表示オブジェクト
	public GameObject objName;
	public GameObject objMemberNum;
	public GameObject objTime;
	public GameObject objMissionParam1;
	public GameObject objMissionParam2;
	public GameObject objDefaultState;
	public GameObject objBossState;
	public GameObject objBossHPbar;
	public GameObject objBossHPParam;
	public GameObject objPointTitle;
	public GameObject objPointNum;
	public GameObject objPointTotalNum;
	/// <summary>
	/// Last whole second of Time.time at which the timer was refreshed; Refresh also uses it as the
	/// current time in its remaining-time formula.
	/// </summary>
	private int nSecond;

	protected override void OnAwake()
	{
		base.OnAwake();
		Hook_HelpMessage();
	}
	protected override void OnStart()
	{
		base.OnStart();
		objRoot.Open();
		// Set before Refresh so that the first countdown is computed from the start time.
		nSecond = (int)Time.time ;
		Refresh();
		ParamSet();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		// Truncating to int makes the body run at most once per whole second; for example, going
		// from 12.3 to 12.9 does nothing, and reaching 13.0 refreshes.
		if(nSecond < (int)Time.time )
		{
			nSecond = (int)Time.time;
			Refresh();
		}
	}
	public void OnPushButton(string name)
	{
		
		switch (name)
		{
		case "Back":
			Exit();
			break;
		}
	}
	/**
	 * パラメータセット
	 */
	public void ParamSet()
	{
		// Every read uses cGroupData[0], so an empty cGroupData throws here.
		objName.ChangeText(string.Format(StringExtension.Localize("第{0}討伐隊"), GameWorkData.Instance.dataCoopEvent.cGroupData[0].nID));
		objMemberNum.ChangeText(string.Format("{0}/{1}", GameWorkData.Instance.dataCoopEvent.cGroupData[0].nMemberNum, GameWorkData.Instance.dataCoopEvent.nMaxGroupMember));
		objMissionParam1.ChangeText(string.Format("{0}/{1}", GameWorkData.Instance.dataCoopEvent.cGroupData[0].nCoopPoint, GameWorkData.Instance.dataCoopEvent.nClearCoopPoint));
		objMissionParam2.ChangeText(string.Format("{0}/{1}", GameWorkData.Instance.dataCoopEvent.cGroupData[0].nBosskillCount, GameWorkData.Instance.dataCoopEvent.nClearBossCount));
		// The default view is shown and the boss view hidden first, so the boss check below is the
		// only thing that switches them.
		objDefaultState.SetActive(true);
		objBossState.SetActive(false);
		//Boss
		if(GameWorkData.Instance.dataCoopEvent.cGroupData[0].bBoss == true)
		{
			objDefaultState.SetActive(false);
			objBossState.SetActive(true);
			//HPバー
			KTUIBar temp1 = objBossHPbar.GetComponent<KTUIBar>();
			// The rate stays 1 (full bar) when max HP is 0 or less, which avoids dividing by zero,
			// and is capped at 1; for example, 120/100 gives 1.0.
			float fRate = 1.0f;
			if(GameWorkData.Instance.dataCoopEvent.cGroupData[0].nBossMaxHp > 0)
			{
				fRate = (float)GameWorkData.Instance.dataCoopEvent.cGroupData[0].nBossHp / (float)GameWorkData.Instance.dataCoopEvent.cGroupData[0].nBossMaxHp;
			}
			if(fRate > 1.0f) fRate = 1.0f;
			temp1.rate = fRate;
			//数値
			objBossHPParam.ChangeText(string.Format("{0}/{1}", GameWorkData.Instance.dataCoopEvent.cGroupData[0].nBossHp, GameWorkData.Instance.dataCoopEvent.cGroupData[0].nBossMaxHp));
		}
		//イベント道中討伐ポイント
		objPointNum.ChangeText(GameWorkData.Instance.dataCoopEvent.nCoopPoint.ToString());
		objPointTotalNum.ChangeText(GameWorkData.Instance.dataCoopEvent.nCoopPointTotal.ToString());


	}
	/**
	 * 参照更新
	 */
	public void Refresh()
	{
		// Remaining seconds are nBattleTime minus elapsed time, where elapsed is nPastTime +
		// (nSecond − nGroupClientCountStartedTime); for example, 3600 − (600 + 150 − 100) = 2950.
		int nSpendSecond = GameWorkData.Instance.dataCoopEvent.nBattleTime -
			(GameWorkData.Instance.dataCoopEvent.cGroupData[0].nPastTime + nSecond - GameWorkData.Instance.dataCoopEvent.nGroupClientCountStartedTime);//経過時間
		if(nSpendSecond >= 0)
		{
			// Splits the result into hours n3, minutes n2 and seconds n1, each printed as two
			// digits; 2950 gives 0, 49, 10, shown as "00:49:10".
			int n3 = nSpendSecond / 3600;
			int n2 = (nSpendSecond % 3600) / 60;
			int n1 = nSpendSecond % 60;
			objTime.ChangeText(string.Format("{0}{1}:{2}{3}:{4}{5}", n3 / 10, n3 % 10, n2 / 10, n2 % 10, n1 / 10, n1 % 10));
		}else
		{
			// A negative remaining time is shown as 00:00:00.
			objTime.ChangeText(string.Format("{0}{1}:{2}{3}:{4}{5}", 0, 0, 0, 0, 0, 0));
		}
	}
	public override string GetHelpMessage()
	{
		string temp = string.Format(StringExtension.Localize("第{0}討伐隊の討伐状況です。Mission1、Mission2いずれかを達成すると討伐成功となります"),
			GameWorkData.Instance.dataCoopEvent.cGroupData[0].nID.ToString());
		// When a boss is present, the boss text replaces the group text entirely.
		if(GameWorkData.Instance.dataCoopEvent.cGroupData[0].bBoss)
		{
			temp = string.Format(StringExtension.Localize("超級幽魔が出現しています。超級幽魔出現中にMission1を達成した場合、超級幽魔討伐まで討伐作戦は維持されます"));
		}
		return temp;
	}
}
