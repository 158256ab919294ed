/*
 * Runs the settings menu, which spreads its switches over pages of six, then a text-preview page
 * and, in assault battles, an order page. OnAwake gathers the switch objects, places the enabled
 * optional ones and counts the pages. OnStart loads ClientSettingData into the controls, and
 * OnUpdate types out the preview text and advances it at the saved speeds. Some control changes
 * apply live, and each finished change runs Save, which writes the controls back and, when
 * isSaveToDB is set, sends them to the server, restoring earlier values if the send fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PageOption : ExMonoBehaviour
{
	/// <summary>
	/// 設定メニュー起動時にセーブするかどうか
	/// </summary>
	public bool isAutoSave = true;

	public GameObject objOption;
	public GameObject objStory;
	public GameObject objOrder;
	public GameObject objMessage;
	public KTUISliderNew sliderAutoBar;
	public KTUISliderNew sliderWaitBar;
	public KTUISliderNew sliderBGMVolume;
	public KTUISliderNew sliderSEVolume;
	public KTUISwitchButton buttonBattleSpeed;
	public KTUISwitchButton buttonBattleRace;
	public KTUISwitchButton buttonBattleNum;
	public KTUISwitchButton buttonFPS;
	public KTUISwitchButton buttonRakutenReward;
	public KTUISwitchButton buttonFullscreen;
	public KTUISwitchButton buttonOptimizeList;
	public GameObject[] objVariableOptions;

	public GameObject pager;

	/// <summary>イベント襲撃かどうか</summary>
	bool bIsAssault;

	/// <summary>
	/// Current page, 1-based; ChangePage wraps it into 1 to nMaxPage.
	/// </summary>
	int nPage = 1;
	/// <summary>
	/// The default of two is one switch page plus the preview page. OnAwake adds pages for more
	/// than six switches and one for the assault order page.
	/// </summary>
	int nMaxPage = 2;

	/// <summary>
	/// Cell coordinates for three rows and two columns, six switches per page; see the placement in
	/// OnAwake.
	/// </summary>
	float[] anRowY = new float[] { -0.21f, -1.25f, -2.29f };
	float[] anColX = new float[] { -1.55f, 1.55f };
	/// <summary>
	/// The two preview messages alternate, chosen by nMsg, which flips to the other index each time
	/// one is shown.
	/// </summary>
	string[] szMsg = new string[] {
		StringExtension.Localize("テキスト表示確認用のメッセージです。\nこちらの表示を確認して、オートプレイや\nテキストスピードを調整してください。"),
		StringExtension.Localize("スライドバーを動かすと、オートプレイや\nテキストスピードを変更できます。")
	};
	int nMsg = 0;

	/// <summary>
	/// fTime is the scaled typing time since the current preview message started, and nPrevLength
	/// is the character count last written to dispLength.
	/// </summary>
	float fTime;
	int nPrevLength;

	// 一番下の文章が表示されてから次の文章が切り替わるまでの時間
	float fAutoScrollTime;

	/// <summary>
	/// Switch parents in display order: the three battle switches first, then each enabled variable
	/// option. Page p shows entries (p-1)*6 to (p-1)*6+5.
	/// </summary>
	List<GameObject> listSwitches = new List<GameObject>();

	/// <summary>
	/// 選択可能な可変設定
	/// </summary>
	enum eVariableOptions : int
	{
		FPS = 0,
		RakutenReward,
		Fullscreen,
		OptimizedList,
	}

	/// <summary>
	/// 可変設定の可用性
	/// </summary>
	bool IsEnableVariableOption( eVariableOptions option )
	{
		// FPS and Fullscreen are always offered; the reward option follows the NetConf flag, and
		// the list optimisation appears only once the tutorial is finished.
		switch ( option )
		{
			case eVariableOptions.FPS:
				return true;
			case eVariableOptions.RakutenReward:
				return NetConf.IsRakutenRewardOpen;
			case eVariableOptions.Fullscreen:
				return true;
			case eVariableOptions.OptimizedList:
				{
					if ( ProgressManager.IsTutorialFinished() )
					{
						return true;
					}
				}
				return false;
		}
		return false;
	}

	protected override void OnAwake()
	{
		base.OnAwake();

		listSwitches.Add(objOption.FindFromNameInChild("BattleSpeedParent", int.MaxValue));
		listSwitches.Add(objOption.FindFromNameInChild("BattleRaceParent", int.MaxValue));
		listSwitches.Add(objOption.FindFromNameInChild("BattleNumParent", int.MaxValue));

		{
			int nOptn = 0;
			// Disabled options are hidden and left out of listSwitches, so later options close the
			// gap. The nth enabled option takes list slot 3+n, and modulo 6 gives its cell: n=0
			// gives cell 3 (right column, middle row), and n=3 gives cell 0 (left column, top row
			// of the next page).
			foreach ( eVariableOptions option in Enum.GetValues( typeof( eVariableOptions ) ) )
			{
				bool isEnable = IsEnableVariableOption( option );
				objVariableOptions[ (int)option ].SetActive( isEnable );
				if ( isEnable )
				{
					listSwitches.Add( objVariableOptions[ (int)option ] );
					// ３行の上から位置を決めていく。
					int index = (3 + nOptn) % 6;
					Vector3 pos = new Vector3(anColX[index % 2], anRowY[index / 2]);
					objVariableOptions[ (int)option ].transform.localPosition = pos;
					++nOptn;
				}
			}
		}



		// Switch pages are the switch count divided by six, rounded up, plus one preview page: 7
		// switches give 6/6+2 = 3 pages. Six or fewer keep the default of 2.
		if (listSwitches.Count > 6)
		{
			nMaxPage = ((listSwitches.Count - 1) / 6) + 2;
		}

		// The order page goes after the preview page, which makes the preview the second-to-last
		// page.
		if (GameWorkData.Instance.isAssaultFormation == true
			&& GameWorkData.Instance.stage != null
			&& GameWorkData.Instance.stage.assaultEvent == true)
		{
			nMaxPage++;
		}

		// The pager has four dots. Dots past nMaxPage are hidden, and every lit dot is cleared
		// before ChangePage lights the current one.
		for (int i = 1; i <= 4; i++)
		{
			bool isEnablePager = (i <= nMaxPage);
			pager.FindFromNameInChild("Point_Off" + i, int.MaxValue).SetActive(isEnablePager);
			pager.FindFromNameInChild("Point_On" + i, int.MaxValue).SetActive(false);
		}

		// bIsAssault is set only by SetForBattle, so this first layout uses the non-assault page
		// roles.
		ChangePage(nPage);

	}

	protected override void OnStart()
	{
		base.OnStart();

		// バーの設定
		sliderBGMVolume.value = ClientSettingData.Instance.unBGMVolume / 100.0f;
		sliderSEVolume.value = ClientSettingData.Instance.unSEVolume / 100.0f;
		buttonBattleSpeed.isOn = ClientSettingData.Instance.isBattleSpeedUp;
		buttonBattleSpeed.UpdatePos(true);
		buttonBattleRace.isOn = ClientSettingData.Instance.isBattleShowEnemyRace;
		buttonBattleRace.UpdatePos(true);
		buttonBattleNum.isOn = ClientSettingData.Instance.isBattleShowBattleNum;
		buttonBattleNum.UpdatePos(true);
		buttonFPS.isOn = ClientSettingData.Instance.isFPS_High;
		buttonRakutenReward.isOn = ClientSettingData.Instance.isRakutenRewardOn;
		buttonFullscreen.isOn = ClientSettingData.Instance.isFullscreen;
		buttonOptimizeList.isOn = ClientSettingData.Instance.isOptimizedList;


		sliderAutoBar.value = ClientSettingData.Instance.unAutoSpeed / 100.0f;
		sliderWaitBar.value = ClientSettingData.Instance.unWaitSpeed / 100.0f;

		// Seconds a fully shown message stays before the next one: auto speed 0 gives 5.1 s, 50
		// gives 2.6 s and 100 gives 0.1 s.
		fAutoScrollTime = (5.0f - (ClientSettingData.Instance.unAutoSpeed / 20.0f)) + 0.1f;

		// A dispLength of 0 hides the new text so that OnUpdate types it out from the first
		// character.
		objMessage.FindFromNameInChild("Text", int.MaxValue).GetComponent<KTUIDrawFont>().dispLength = 0;
		objMessage.FindFromNameInChild("Text", int.MaxValue).ChangeText(szMsg[nMsg]);
		nMsg = (nMsg + 1) % 2;


		// オーダー情報の更新
		if (GameWorkData.Instance.stage != null && GameWorkData.Instance.stage.assaultEvent == true)
			UpdateAssaultParam();

	}


	/// <summary>
	/// Fills the four order rows from the assault event's order IDs with name, points and
	/// current/required progress. Name and progress are coloured PlusValue once an order is cleared
	/// and NormalText otherwise.
	/// </summary>
	public void UpdateAssaultParam()
	{
		for (int i = 0; i < 4; i++)
		{
			ConstAssaultOrder co = ConstData.Instance.assaultOrder[GameWorkData.Instance.dataAssaultEvent.dbAssaultData.OrderID(i)];

			objOrder.FindFromNameInChild("Order_" + i, int.MaxValue).FindFromNameInChild("TextName", int.MaxValue).ChangeText(co.name);
			objOrder.FindFromNameInChild("Order_" + i, int.MaxValue).FindFromNameInChild("Point", int.MaxValue).ChangeText(string.Format(StringExtension.Localize("達成で{0}点"), co.nDropNum));
			objOrder.FindFromNameInChild("Order_" + i, int.MaxValue).FindFromNameInChild("Num", int.MaxValue).ChangeText(co.getCurrent(true) + "/" + co.getRequired());

			if (co.isClear(true))
			{
				objOrder.FindFromNameInChild("Order_" + i, int.MaxValue).FindFromNameInChild("TextName", int.MaxValue).SetObjectColor(GameColor.PlusValue);
				objOrder.FindFromNameInChild("Order_" + i, int.MaxValue).FindFromNameInChild("Num", int.MaxValue).SetObjectColor(GameColor.PlusValue);
			}
			else
			{
				objOrder.FindFromNameInChild("Order_" + i, int.MaxValue).FindFromNameInChild("TextName", int.MaxValue).SetObjectColor(GameColor.NormalText);
				objOrder.FindFromNameInChild("Order_" + i, int.MaxValue).FindFromNameInChild("Num", int.MaxValue).SetObjectColor(GameColor.NormalText);
			}
		}
	}

	protected override void OnDestroyCalled()
	{
		// The save coroutine runs on GameController, because Unity stops a behaviour's coroutines
		// once its object is destroyed. If GameController.Instance is null, nothing is saved here.
		if (this.isAutoSave &&
			GameController.Instance != null
			)
		{
			GameController.Instance.StartCoroutine(Save());
		}
		base.OnDestroyCalled();
	}

	public void LastPage()
	{
		// Switches to the extended window and jumps to the final page: the preview page outside
		// assault battles, the order page in them.
		gameObject.FindFromNameInChild("Window", int.MaxValue).SetActive(false);
		gameObject.FindFromNameInChild("WindowExtend", int.MaxValue).SetActive(true);

		ChangePage(nMaxPage);
	}

	public void ChangePage(int page)
	{
		nPage = page;
		// Out-of-range pages wrap: 0 becomes nMaxPage and nMaxPage+1 becomes 1, which lets the
		// arrow buttons cycle.
		if (nPage > nMaxPage)
		{
			nPage = 1;
		}
		else if (nPage < 1)
		{
			nPage = nMaxPage;
		}

		for (int i = 1; i <= nMaxPage; i++)
		{
			bool isEnablePager = (i == nPage);
			pager.FindFromNameInChild("Point_Off" + i, int.MaxValue).SetActive(!isEnablePager);
			pager.FindFromNameInChild("Point_On" + i, int.MaxValue).SetActive(isEnablePager);
		}

		// Outside assault battles the last page is the preview, and earlier pages each show a
		// slice of the switch list.
		if (bIsAssault == false)
		{
			if (nPage == nMaxPage)
			{
				objOption.SetActive(false);
				objStory.SetActive(true);
			}
			else
			{
				objOption.SetActive(true);
				objStory.SetActive(false);

				for (int i = 0; i < listSwitches.Count; i++)
				{
					// i行目のi*6から(i+1)*6の範囲を有効化
					int nTop = (nPage - 1) * 6;
					int nBtm = nTop + 6;
					if (i >= nTop && i < nBtm)
					{
						listSwitches[i].SetActive(true);
					}
					else
					{
						listSwitches[i].SetActive(false);
					}
				}
			}
		}
		else
		{
			// In assault battles the last page is the order list and the one before it is the
			// preview.
			if (nPage == nMaxPage)
			{
				objOption.SetActive(false);
				objStory.SetActive(false);
				objOrder.SetActive(true);
			}
			else if (nPage + 1 == nMaxPage)
			{
				objOption.SetActive(false);
				objStory.SetActive(true);
				objOrder.SetActive(false);
			}
			else
			{
				objOption.SetActive(true);
				objStory.SetActive(false);
				objOrder.SetActive(false);

				for (int i = 0; i < listSwitches.Count; i++)
				{
					// i行目のi*6から(i+1)*6の範囲を有効化
					int nTop = (nPage - 1) * 6;
					int nBtm = nTop + 6;
					if (i >= nTop && i < nBtm)
					{
						listSwitches[i].SetActive(true);
					}
					else
					{
						listSwitches[i].SetActive(false);
					}
				}
			}
		}
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		// The typing preview runs only while the preview page is showing.
		if ((bIsAssault == false && nPage == nMaxPage)
			|| (bIsAssault == true && nPage + 1 == nMaxPage)
			)
		{
			int nLenFull = objMessage.FindFromNameInChild("Text", int.MaxValue).GetComponent<KTUIDrawFont>().totalLength;
			if (ClientSettingData.Instance.unWaitSpeed < 100)
			{
				// The speed factor is wait/50 + 1, so wait 0 types 20 characters per second and
				// wait 50 types 40.
				fTime += Time.deltaTime * (ClientSettingData.Instance.unWaitSpeed / 50.0f + 1);
			}

			int nLength = (int)(fTime * 20.0f);
			if (nLength >= nLenFull)
			{
				nLength = nLenFull;
			}
			// A wait speed of 100 or more shows the whole message at once.
			if (ClientSettingData.Instance.unWaitSpeed >= 100)
			{
				nLength = nLenFull;
			}

			// dispLength is written only when the count grows, not on every frame.
			if (nLength > nPrevLength)
			{
				objMessage.FindFromNameInChild("Text", int.MaxValue).GetComponent<KTUIDrawFont>().dispLength = nLength;
				nPrevLength = nLength;
			}

			// Advancing needs an auto speed above 0 and a fully shown message. When the timer runs
			// out, the other message starts typing from the beginning.
			if (ClientSettingData.Instance.unAutoSpeed > 0 && nPrevLength == nLenFull)
			{
				fAutoScrollTime -= Time.deltaTime;
				if (fAutoScrollTime < 0.0f)
				{
					fAutoScrollTime = (5.0f - (ClientSettingData.Instance.unAutoSpeed / 20.0f)) + 0.1f;

					// 文字送り
					objMessage.FindFromNameInChild("Text", int.MaxValue).GetComponent<KTUIDrawFont>().dispLength = 0;
					objMessage.FindFromNameInChild("Text", int.MaxValue).ChangeText(szMsg[nMsg]);
					nMsg = (nMsg + 1) % 2;
					fTime = 0;
					nPrevLength = 0;

				}
			}
		}
	}

	/// <summary>
	/// セーブする
	/// </summary>
	public IEnumerator Save()
	{
		// Values are copied before being overwritten so that a failed send can restore them. Only
		// these seven are copied, so the FPS, reward, fullscreen and list settings written below
		// stay changed after a failure.
		if (ClientSettingData.isSaveToDB)
		{
			this.oldBGM = ClientSettingData.Instance.unBGMVolume;
			this.oldSE = ClientSettingData.Instance.unSEVolume;
			this.oldSpeedUp = ClientSettingData.Instance.isBattleSpeedUp;
			this.oldEnemyRace = ClientSettingData.Instance.isBattleShowEnemyRace;
			this.oldBattleNum = ClientSettingData.Instance.isBattleShowBattleNum;
			this.oldAuto = ClientSettingData.Instance.unAutoSpeed;
			this.oldWait = ClientSettingData.Instance.unWaitSpeed;
		}

		// ユーザーデータを書き換え
		ClientSettingData.Instance.unBGMVolume = (uint)(sliderBGMVolume.value * 100 + 0.5f);
		ClientSettingData.Instance.unSEVolume = (uint)(sliderSEVolume.value * 100 + 0.5f);
		ClientSettingData.Instance.isFPS_High = buttonFPS.isOn;
		ClientSettingData.Instance.isRakutenRewardOn = buttonRakutenReward.isOn;
		ClientSettingData.Instance.isBattleSpeedUp = buttonBattleSpeed.isOn;
		ClientSettingData.Instance.isBattleShowEnemyRace = buttonBattleRace.isOn;
		ClientSettingData.Instance.isBattleShowBattleNum = buttonBattleNum.isOn;
		ClientSettingData.Instance.isFullscreen = buttonFullscreen.isOn;
		ClientSettingData.Instance.isOptimizedList = buttonOptimizeList.isOn;
		ClientSettingData.Instance.unAutoSpeed = (uint)(sliderAutoBar.value * 100 + 0.5f);
		ClientSettingData.Instance.unWaitSpeed = (uint)(sliderWaitBar.value * 100 + 0.5f);

		// 送る
		if (ClientSettingData.isSaveToDB)
		{
			ClientSettingData.Instance.isSettingChanged = true;

			// Sends the settings to the server and waits; only on success is the local copy saved.
			AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_SetClientSettings, NetworkRecieveData>(new NetworkSendData_SetClientSettings()));
			yield return asyncProcess.WaitEnd();

			if (asyncProcess.isSuccess)
			{
				ClientSettingData.Instance.Save();
				this.saveSuccess = true;
			}
			else
			{
				// On failure the in-memory settings go back to the copy taken above, and nothing
				// is stored locally.
				ClientSettingData.Instance.unBGMVolume = this.oldBGM;
				ClientSettingData.Instance.unSEVolume = this.oldSE;
				ClientSettingData.Instance.isBattleSpeedUp = this.oldSpeedUp;
				ClientSettingData.Instance.isBattleShowEnemyRace = this.oldEnemyRace;
				ClientSettingData.Instance.isBattleShowBattleNum = this.oldBattleNum;
				ClientSettingData.Instance.unAutoSpeed = this.oldAuto;
				ClientSettingData.Instance.unWaitSpeed = this.oldWait;
				this.saveSuccess = false;
			}
		}
		else
		{
			// Without server saving, the settings are stored only locally.
			ClientSettingData.Instance.Save();
		}
	}


	public void OnChangeValue(string name)
	{
		// Volumes and FPS take effect at once, and the three battle switches are copied only when
		// isAutoSave is set. The auto and wait sliders only mark a change; their values reach
		// ClientSettingData through Save.
		if (name == "Slider_Auto")
		{
			if (sliderAutoBar != null)
			{
				ClientSettingData.Instance.isSettingChanged = true;
			}
		}
		else if (name == "Slider_Wait")
		{
			if (sliderWaitBar != null)
			{
				ClientSettingData.Instance.isSettingChanged = true;
			}
		}
		else if (name == "Slider_BGM")
		{
			if (sliderBGMVolume != null)
			{
				SoundManager.Instance.SetBGMVolume(sliderBGMVolume.value);
				ClientSettingData.Instance.isSettingChanged = true;
			}
		}
		else if (name == "Slider_SE")
		{
			if (sliderSEVolume != null)
			{
				SoundManager.Instance.SetSEVolume(sliderSEVolume.value);
				ClientSettingData.Instance.isSettingChanged = true;
			}
		}
		else if (name == "FPS")
		{
			if (buttonFPS != null)
			{
				ClientSettingData.ChangeFPS(buttonFPS.isOn);
				ClientSettingData.Instance.isSettingChanged = true;
			}

		}
		else if (name == "RakutenReward")
		{
			if (buttonRakutenReward != null)
			{
				ClientSettingData.Instance.isRakutenRewardOn = buttonRakutenReward.isOn;
				ClientSettingData.Instance.isSettingChanged = true;
			}
		}
		else if (name == "BattleSpeed")
		{
			if (isAutoSave)
			{
				ClientSettingData.Instance.isBattleSpeedUp = buttonBattleSpeed.isOn;
				ClientSettingData.Instance.isSettingChanged = true;
			}
		}
		else if (name == "BattleRace")
		{
			if (isAutoSave)
			{
				ClientSettingData.Instance.isBattleShowEnemyRace = buttonBattleRace.isOn;
				ClientSettingData.Instance.isSettingChanged = true;
			}
		}
		else if (name == "BattleNum")
		{
			if (isAutoSave)
			{
				ClientSettingData.Instance.isBattleShowBattleNum = buttonBattleNum.isOn;
				ClientSettingData.Instance.isSettingChanged = true;
			}

		}
		else if (name == "Fullscreen")
		{
			if (buttonFullscreen != null)
			{
				ClientSettingData.Instance.isFullscreen = buttonFullscreen.isOn;
				ClientSettingData.Instance.isSettingChanged = true;
			}
		}
		else if (name == "OptimizeList")
		{
			if (buttonOptimizeList != null)
			{
				ClientSettingData.Instance.isOptimizedList = buttonOptimizeList.isOn;
				ClientSettingData.Instance.isSettingChanged = true;
			}
		}
	}

	public void OnChangeValueEnd(string name)
	{
		// 保存
		StartCoroutine(Save());

		// Save has already written the new slider values by this point, so the timer reset below
		// uses the new auto speed.
		if (name == "Slider_Wait")
		{
			// テキストスピードが変わった場合、オートスクロールのタイミングをリセットして、
			// 現在表示されているテキストからまた奥に行くようにしておく。

			fAutoScrollTime = (5.0f - (ClientSettingData.Instance.unAutoSpeed / 20.0f)) + 0.1f;
			objMessage.FindFromNameInChild("Text", int.MaxValue).GetComponent<KTUIDrawFont>().dispLength = 0;
			objMessage.FindFromNameInChild("Text", int.MaxValue).ChangeText(szMsg[nMsg]);
			nMsg = (nMsg + 1) % 2;
			fTime = 0;
			nPrevLength = 0;
		}
		else if (name == "Slider_SE" && sliderSEVolume != null)
		{
			SoundManager.Instance.SetSEVolume(sliderSEVolume.value);
			// ストレステスト向けの修正
			// ストレスフリーテストの時にクリック音を鳴らさないように抑止フラグを立てているが、
			// このメニューを聞く前に音無しに入れているために同時に消えているようだ。
			// ストレステストが正常になると、文句がなくなったのか、このPlayし直しはいらないかもしれないが、念のため音有り扱いにしておこう。
			// (たまに音が鳴らなかったとか。)
			SoundManager.Instance.PlaySE( SE_ID.ButtonOK_Large, 1.0f, false, 0f );
		}
	}

	/// <summary>
	/// ボタンの押下判定
	/// </summary>
	/// <param name="name">ボタン名</param>
	public void OnPushButton(string name)
	{
		switch (name)
		{
			case "Back":
				{
					// Back drops the references that ScriptObjectMain and BattleCeremony keep to
					// this menu before closing and destroying it.
					if (ScriptObjectMain.Instance != null && ScriptObjectMain.Instance.m_objStoryOption != null)
					{
						ScriptObjectMain.Instance.m_objStoryOption = null;
					}
					if (HomeMain.Instance != null && HomeMain.Instance.objBattleCeremony != null
						&& HomeMain.Instance.objBattleCeremony.GetComponent<BattleCeremony>().m_objStoryOption != null)
					{
						HomeMain.Instance.objBattleCeremony.GetComponent<BattleCeremony>().m_objStoryOption = null;
					}
					gameObject.Close(null);
					Destroy(gameObject);
				}
				break;

			case "LeftButton":
				{
					// ページ変更
					nPage--;
					// ChangePage wraps, so going left from page 1 lands on the last page.
					ChangePage(nPage);
				}
				break;

			case "RightButton":
				{
					// ページ変更
					nPage++;
					// Going right from the last page lands on page 1.
					ChangePage(nPage);
				}
				break;
		}
	}

	/// <summary>
	/// ゲーム中用の設定に変更する
	/// </summary>
	public void SetForBattle()
	{
		// Only marks the assault layout; the visible page changes to it on the next ChangePage
		// call.
		if (GameWorkData.Instance.stage != null && GameWorkData.Instance.stage.assaultEvent == true)
			bIsAssault = true;


		gameObject.FindFromNameInChild("Window", int.MaxValue).SetActive(false);
		gameObject.FindFromNameInChild("WindowExtend", int.MaxValue).SetActive(true);

		// The Close button is hidden for in-battle use.
		gameObject.FindFromNameInChild("Close", int.MaxValue).SetActive(false);
	}

	#region 値保持
	/// <summary>
	/// Copy made by Save so that a failed server send can restore these settings.
	/// </summary>
	uint oldBGM;
	uint oldSE;
	bool oldSpeedUp;
	bool oldEnemyRace;
	bool oldBattleNum;
	uint oldAuto;
	uint oldWait;
	/// <summary>
	/// Result of the last server send; it starts true and turns false after a failed send.
	/// </summary>
	[HideInInspector]
	public bool saveSuccess = true;
	#endregion
}
