/*
 * Runs an options panel: on awake it shows only the enabled variable options, packs them into
 * preset positions and picks the normal or extended window from the option count. On start it
 * copies ClientSettingData into the sliders and switches. Slider and switch messages arrive by
 * name in OnChangeValue, which applies volume and some settings at once. Save writes every widget
 * back into ClientSettingData and then either sends the settings to the server, rolling some
 * values back if that fails, or saves them locally. With isAutoSave set, destroying the panel
 * starts Save.
 */
using UnityEngine;
using System.Collections;
using System;

public class MenuOptionRoot : ExMonoBehaviour
{
	public bool isAutoSave = false;
	public KTUISliderNew sliderBGMVolume = null;
	public KTUISliderNew sliderSEVolume = null;
	public KTUISwitchButton buttonBattleSpeed = null;
	public KTUISwitchButton buttonBattleRace = null;
	public KTUISwitchButton buttonBattleNum = null;
	public KTUISwitchButton buttonFPS = null;
	public KTUISwitchButton buttonRakutenReward = null;
	public KTUISwitchButton buttonFullscreen = null;
	public KTUISwitchButton buttonOptimizeList = null;
	public GameObject objNormalWindow = null;
	public GameObject objExtendedWindow = null;

	public GameObject objWindow
	{
		get
		{
			if(!bWindowExtended) return objNormalWindow;
			else return objExtendedWindow;
		}
	}

	private enum eVariableOptions
	{
		FPS				= 0,
		RakutenReward	,
		Fullscreen		,
		OptimizedList	,
	}

	private const int nStaticOptions = 3; // static選択肢の数
	/// <summary>
	/// The window is extended when the three fixed options plus the enabled variable ones reach
	/// five. FPS and Fullscreen are always enabled, so after OnAwake nAdditionals is at least 2,
	/// and 3 + 2 = 5 selects the extended window. Before OnAwake, nAdditionals is 0 and this reads
	/// false.
	/// </summary>
	public bool bWindowExtended { get{ return (nStaticOptions + nAdditionals) >= nNeedExtendThreshold; } }
	private const int nNeedExtendThreshold = 5; // これ以上選択肢が増えたらウィンドウを拡張
	private int nAdditionals;
	public Vector3[] vec3VariablePos = null;
	public GameObject[] objVariableOptions = null;

	/// <summary>
	/// Decides which variable options are shown: the reward option follows NetConf, and
	/// OptimizedList always returns false.
	/// </summary>
	private bool IsEnableVariableOption(eVariableOptions option)
	{
		switch(option)
		{
		case eVariableOptions.FPS:				return true;
		case eVariableOptions.RakutenReward:	return NetConf.IsRakutenRewardOpen;
		case eVariableOptions.Fullscreen:		return true;
		case eVariableOptions.OptimizedList:	return false;
		}
		return false;
	}

	override protected void OnAwake()
	{
		base.OnAwake();

		nAdditionals = 0;
		// objVariableOptions is indexed by enum value, so it needs one entry per option. Enabled
		// options take the vec3VariablePos slots in enum order, and only the first three are
		// moved, so a fourth enabled option would keep its prefab position.
		foreach(eVariableOptions option in Enum.GetValues(typeof(eVariableOptions)))
		{
			bool bEnable = IsEnableVariableOption(option);
			objVariableOptions[(int)option].SetActive(bEnable);
			if(bEnable && nAdditionals < 3) objVariableOptions[(int)option].transform.localPosition = vec3VariablePos[nAdditionals++];
		}

		// Depends on the nAdditionals just counted, so objWindow and bWindowExtended only give the
		// shown window after OnAwake.
		objNormalWindow.SetActive(!bWindowExtended);
		objExtendedWindow.SetActive(bWindowExtended);
	}

	override protected void OnStart()
	{
		base.OnStart();

		sliderBGMVolume .value = (float)ClientSettingData.Instance.unBGMVolume / 100.0f;
		sliderSEVolume  .value = (float)ClientSettingData.Instance.unSEVolume / 100.0f;
		buttonBattleSpeed.isOn = ClientSettingData.Instance.isBattleSpeedUp;
		buttonBattleSpeed.UpdatePos(true);
		buttonBattleRace.isOn = ClientSettingData.Instance.isBattleShowEnemyRace;
		buttonBattleRace.UpdatePos(true);
		buttonBattleNum.isOn = ClientSettingData.Instance.isBattleShowBattleNum;
		buttonBattleNum.UpdatePos(true);
		buttonFPS       .isOn = ClientSettingData.Instance.isFPS_High;
		buttonRakutenReward.isOn = ClientSettingData.Instance.isRakutenRewardOn;
		buttonFullscreen	.isOn = ClientSettingData.Instance.isFullscreen;
		buttonOptimizeList	.isOn = ClientSettingData.Instance.isOptimizedList;
	}

	override protected void OnDestroyCalled()
	{
		//一応。サーバ通信中に他画面にいかないように制御してるが、閉じるボタンでまわりのやつを鍵盤ロックしないようそちらで制御しない
		if(isAutoSave)
		{
			// Save runs on GameController because coroutines started on this object stop when it
			// is destroyed.
			GameController.Instance.StartCoroutine(Save());
		}
		base.OnDestroyCalled();
	}

	private uint oldBGM = 0;
	private uint oldSE = 0;
	private bool oldSpeedUp = false;
	private bool oldEnemyRace = false;
	private bool oldBattleNum = false;
	[HideInInspector]
	public bool saveSuccess = true;
	public IEnumerator Save()
	{
		// Earlier values are kept only on the server path, since only that path rolls back.
		if (ClientSettingData.isSaveToDB)
		{
			oldBGM = ClientSettingData.Instance.unBGMVolume;
			oldSE = ClientSettingData.Instance.unSEVolume;
			oldSpeedUp = ClientSettingData.Instance.isBattleSpeedUp;
			oldEnemyRace = ClientSettingData.Instance.isBattleShowEnemyRace;
			oldBattleNum = ClientSettingData.Instance.isBattleShowBattleNum;
		}
		// The uint cast truncates, so a slider value of 0.755 becomes 75.
		ClientSettingData.Instance.unBGMVolume = (uint)(sliderBGMVolume.value * 100);
		ClientSettingData.Instance.unSEVolume  = (uint)(sliderSEVolume .value * 100);
		ClientSettingData.Instance.isFPS_High  = buttonFPS.isOn;
		ClientSettingData.Instance.isRakutenRewardOn  = buttonRakutenReward.isOn;
		ClientSettingData.Instance.isBattleSpeedUp = buttonBattleSpeed.isOn;
		ClientSettingData.Instance.isBattleShowEnemyRace = buttonBattleRace.isOn;
		ClientSettingData.Instance.isBattleShowBattleNum = buttonBattleNum.isOn;
		ClientSettingData.Instance.isFullscreen			= buttonFullscreen.isOn;
		ClientSettingData.Instance.isOptimizedList		= buttonOptimizeList.isOn;
		if (ClientSettingData.isSaveToDB)
		{
			ClientSettingData.Instance.isSettingChanged = true;
			AsyncProcess process = new AsyncProcess(
			new AsyncProcess_Network<NetworkSendData_SetClientSettings, NetworkRecieveData>(
			new NetworkSendData_SetClientSettings())
			);

			yield return process.WaitEnd();

			if (process.isSuccess)
			{
				ClientSettingData.Instance.Save();
				saveSuccess = true;
			}
			else
			{
				// On failure only the two volumes and the three battle values are restored. The
				// FPS, reward, fullscreen and list flags keep the new values, and nothing is
				// written locally.
				ClientSettingData.Instance.unBGMVolume = oldBGM;
				ClientSettingData.Instance.unSEVolume = oldSE;
				ClientSettingData.Instance.isBattleSpeedUp = oldSpeedUp;
				ClientSettingData.Instance.isBattleShowEnemyRace = oldEnemyRace;
				ClientSettingData.Instance.isBattleShowBattleNum = oldBattleNum;
				saveSuccess = false;
			}
		}
		else
		{
			ClientSettingData.Instance.Save();
		}

		yield break;
	}

	/// <summary>
	/// name is the sending widget's GameObject name, passed by the slider's SendMessage, so these
	/// strings must match the object names in the scene. Volume, FPS and several flags apply at
	/// once, while the three battle switches are written here only with isAutoSave and otherwise
	/// wait for Save.
	/// </summary>
	public void OnChangeValue(string name)
	{
		if(name == "Slider_BGM")
		{
			if(sliderBGMVolume != null)
			{
				// 音量を反映。
				SoundManager.Instance.SetBGMVolume(sliderBGMVolume.value);
				ClientSettingData.Instance.isSettingChanged = true;
			}
		}
		else if(name == "Slider_SE")
		{
			if(sliderSEVolume != null)
			{
				SoundManager.Instance.SetSEVolume(sliderSEVolume.value);
				ClientSettingData.Instance.isSettingChanged = true;
			}
		}
		else if(name == "FPS")
		{
			if(buttonFPS != null)
			{
				ClientSettingData.ChangeFPS(buttonFPS.isOn);
				ClientSettingData.Instance.isSettingChanged = true;
			}
		}
		else if(name == "RakutenReward")
		{
			if(buttonRakutenReward != null)
			{
				ClientSettingData.Instance.isRakutenRewardOn = buttonRakutenReward.isOn;
				ClientSettingData.Instance.isSettingChanged = true;
			}
		}
		else if(name == "BattleSpeed")
		{
			if(isAutoSave)
			{
				ClientSettingData.Instance.isBattleSpeedUp = buttonBattleSpeed.isOn;
				ClientSettingData.Instance.isSettingChanged = true;
			}
		}
		else if(name == "BattleRace")
		{
			if(isAutoSave)
			{
				ClientSettingData.Instance.isBattleShowEnemyRace = buttonBattleRace.isOn;
				ClientSettingData.Instance.isSettingChanged = true;
			}
		}
		else if(name == "BattleNum")
		{
			if(isAutoSave)
			{
				ClientSettingData.Instance.isBattleShowBattleNum = buttonBattleNum.isOn;
				ClientSettingData.Instance.isSettingChanged = true;
			}
		}
		else if(name == "Fullscreen")
		{
			if(buttonFullscreen != null)
			{
				ClientSettingData.Instance.isFullscreen = buttonFullscreen.isOn;
				ClientSettingData.Instance.isSettingChanged = true;
			}
		}
		else if(name == "OptimizeList")
		{
			if(buttonOptimizeList != null)
			{
				ClientSettingData.Instance.isOptimizedList = buttonOptimizeList.isOn;
				ClientSettingData.Instance.isSettingChanged = true;
			}
		}
	}

	/// <summary>
	/// Sent on release: for the SE slider it applies the volume and plays a sample sound at the new
	/// level.
	/// </summary>
	public void OnChangeValueEnd(string name)
	{
		if(name == "Slider_SE" && sliderSEVolume != null)
		{
			SoundManager.Instance.SetSEVolume(sliderSEVolume.value);
			SoundManager.Instance.PlaySE(SE_ID.ButtonOK_Large);
		}
	}

	/// <summary>
	/// Adapts the panel for battle: it hides the window and the fullscreen and list options, and
	/// turns on isAutoSave so that destroying the panel saves.
	/// </summary>
	public void SetForBattle()
	{
		if(objWindow  != null)
			objWindow.SetActive(false);
		if(IsEnableVariableOption(eVariableOptions.Fullscreen) && (int)eVariableOptions.Fullscreen < objVariableOptions.Length && objVariableOptions[(int)eVariableOptions.Fullscreen] != null)
			objVariableOptions[(int)eVariableOptions.Fullscreen].SetActive(false);

		objVariableOptions[(int)eVariableOptions.OptimizedList].SetActive(false);

		isAutoSave = true;
	}
}
