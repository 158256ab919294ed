/*
 * Drives a sound test scene. Buttons step through BGM pack IDs, a playback delay, SE IDs and
 * effect-sound resource entries, and play or stop them through SoundManager. OnPushButton
 * dispatches on the button name, and each branch that changes a selection refreshes the labels
 * through UpdateBGMInfo or UpdateSEInfo. While either BGM source plays, OnUpdate replaces the BGM
 * label with both sources' play times. Two debug switches are loaded from DebugData on start, then
 * written back and saved when the scene changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DebugSoundMain : SceneMainBase
{
	public GameObject objBGMName;

	public GameObject objBGMDelay;

	public GameObject objSEName;

	public GameObject objEffSEName;

	public KTUISwitchButton buttonEffectDebug;

	public KTUISwitchButton buttonDebugBattleMenu;

	/// <summary>
	/// Starts at Start. Next wraps back to 1 on reaching Num, and Prev wraps from below 1 to 50.
	/// </summary>
	private BGM_PACK_ID bgmID = BGM_PACK_ID.Start;

	/// <summary>
	/// Delay in hundredths of a second. The lowest value is -1, which passes no explicit delay and
	/// shows the loop correction instead.
	/// </summary>
	private int nBGMDelay = -1;

	private SE_ID seID;

	/// <summary>
	/// Index into ConstData.seResource. Navigation keeps it at 1 or above, so entry 0 is never
	/// selected.
	/// </summary>
	private int effSeID = 1;

	protected override void OnAwake()
	{
		base.OnAwake();
		this.Hook_ChangeScene();
	}

	protected override void OnStart()
	{
		base.OnStart();
		SoundManager.Instance.StopBGM(0.25f);
		this.buttonEffectDebug.isOn = DebugData.Instance.isEffectDebug;
		this.buttonEffectDebug.UpdatePos(true);
		this.buttonDebugBattleMenu.isOn = DebugData.Instance.isDebugBattleMenu;
		this.buttonDebugBattleMenu.UpdatePos(true);
		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
		this.UpdateBGMInfo();
		this.UpdateSEInfo();
	}

	/// <summary>
	/// Runs as a coroutine so that EffSE_Play can wait for an asynchronous load. Every other branch
	/// finishes within one step.
	/// </summary>
	public IEnumerator OnPushButton(string name)
	{
		if (name == "BGM_Next")
		{
			int nID = (int)(this.bgmID + 1);
			if (nID >= (int)BGM_PACK_ID.Num)
			{
				nID = 1;
			}
			this.bgmID = (BGM_PACK_ID)nID;
			SoundManager.Instance.StopBGM(0.25f);
			this.UpdateBGMInfo();
		}
		else if (name == "BGM_Prev")
		{
			int nID = (int)(this.bgmID - 1);
			if (nID < 1)
			{
				nID = 50;
			}
			this.bgmID = (BGM_PACK_ID)nID;
			SoundManager.Instance.StopBGM(0.25f);
			this.UpdateBGMInfo();
		}
		else if (name == "BGM_Play")
		{
			string strName = BGMReader.GetName((int)this.bgmID);
			if (strName == null)
			{
				yield break;
			}
			// Converts hundredths to seconds, so 125 becomes 1.25. The -1 setting gives -0.01,
			// which takes the float.MinValue branch.
			float fDelay = (float)this.nBGMDelay * 0.01f;
			if (0f > fDelay)
			{
				SoundManager.Instance.PlayBGM(this.bgmID, float.MinValue);
			}
			else
			{
				SoundManager.Instance.PlayBGM(this.bgmID, fDelay);
			}
		}
		else if (name == "BGM_Stop")
		{
			SoundManager.Instance.StopBGM(0.25f);
		}
		else if (name == "BGM_Delay_Inc")
		{
			this.nBGMDelay++;
			this.UpdateBGMInfo();
		}
		else if (name == "BGM_Delay_Dec")
		{
			this.nBGMDelay--;
			if (this.nBGMDelay < -1)
			{
				this.nBGMDelay = -1;
			}
			this.UpdateBGMInfo();
		}
		else if (name == "SE_Next")
		{
			int nID = (int)(this.seID + 1);
			if (nID >= 70)
			{
				nID = 0;
			}
			this.seID = (SE_ID)nID;
			this.UpdateSEInfo();
		}
		else if (name == "SE_Prev")
		{
			int nID = (int)(this.seID - 1);
			if (nID < 0)
			{
				nID = 69;
			}
			this.seID = (SE_ID)nID;
			this.UpdateSEInfo();
		}
		else if (name == "SE_Play")
		{
			SoundManager.Instance.PlaySE(this.seID, 1f, false, 0f);
		}
		else if (name == "EffSE_Next")
		{
			this.effSeID++;
			// Wraps to 1 when stepping past the array end or onto an empty slot. Only the unbroken
			// run of entries starting at 1 is reachable.
			if (this.effSeID >= ConstData.Instance.seResource.Length || null == ConstData.Instance.seResource[this.effSeID])
			{
				this.effSeID = 1;
			}
			this.UpdateSEInfo();
		}
		else if (name == "EffSE_Prev")
		{
			this.effSeID--;
			if (this.effSeID <= 0)
			{
				this.effSeID = 1;
				// From 1, walks forward while the next slot exists and is filled, so it lands on
				// the last entry of that run. For example, if slots 1 to 5 are filled and 6 is
				// null, it stops at 5.
				while (this.effSeID + 1 < ConstData.Instance.seResource.Length && null != ConstData.Instance.seResource[this.effSeID + 1])
				{
					this.effSeID++;
				}
			}
			this.UpdateSEInfo();
		}
		else if (name == "EffSE_Play")
		{
			ResourceManager<AudioClip, AudioClip>.ResourceReadAsync req = SEReader.Instance.Get(ConstData.Instance.seResource[this.effSeID].filename);
			if (req != null)
			{
				// Yields one frame at a time until the read finishes. Nothing plays if the loaded
				// resource is null.
				while (!req.isFinish)
				{
					yield return null;
				}
				if (null != req.resource)
				{
					SoundManager.Instance.PlaySE(req.resource, 1f, false, 0f);
				}
			}
		}
		else if (name == "Back")
		{
			GameController.Instance.ChangeScene(GameController.GameScene.Menu, false);
		}
		yield break;
	}

	private void UpdateBGMName()
	{
		string str = BGMReader.GetName((int)this.bgmID) ?? " XXX no-data XXX";
		this.objBGMName.ChangeText(((int)this.bgmID).ToString() + ":" + str);
	}

	private void UpdateBGMInfo()
	{
		this.UpdateBGMName();
		// Shows hundredths as seconds with a leading minus, so 125 gives -1.25s. This is replaced
		// below when the delay is -1.
		string str = string.Format("-{0}.{1:D2}s", this.nBGMDelay / 100, this.nBGMDelay % 100);
		if (0 > this.nBGMDelay)
		{
			// At -1, shows this BGM's loop correction with a literal @- prefix.
			str = SoundManager.Instance.GetLoopCorrect(this.bgmID).ToString("@-0.00s");
		}
		this.objBGMDelay.ChangeText(str);
	}

	private void UpdateSEInfo()
	{
		string str = ((int)this.seID).ToString() + ":";
		// Uses the loaded SE's name when its slot is filled, and falls back to the enum name
		// otherwise.
		if (null != SoundManager.Instance.SEData[(int)this.seID])
		{
			str += SoundManager.Instance.SEData[(int)this.seID].name;
		}
		else
		{
			str += this.seID;
		}
		this.objSEName.ChangeText(str);
		str = this.effSeID.ToString() + ":" + ConstData.Instance.seResource[this.effSeID].filename;
		this.objEffSEName.ChangeText(str);
	}

	public override ExMonoBehaviour.ChangeSceneResult OnChangeScene()
	{
		DebugData.Instance.isEffectDebug = this.buttonEffectDebug.isOn;
		DebugData.Instance.isDebugBattleMenu = this.buttonDebugBattleMenu.isOn;
		byte[] saveData = DebugData.Instance.GetSaveData();
		if (saveData != null)
		{
			GameController.Instance.WriteLocalData("DebugSetting", saveData);
		}
		return ExMonoBehaviour.ChangeSceneResult.OK;
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		AudioSource sourceA = SoundManager.Instance.BGM_SOURCES[0];
		AudioSource sourceB = SoundManager.Instance.BGM_SOURCES[1];
		// Shows the plain name again once both sources are silent. Otherwise it shows the ID and
		// both positions, for example 3 12.5 / 00.0.
		if (!sourceA.isPlaying && !sourceB.isPlaying)
		{
			this.UpdateBGMName();
		}
		else
		{
			string str = ((int)this.bgmID).ToString() + " " + sourceA.time.ToString("00.0") + " / " + sourceB.time.ToString("00.0");
			this.objBGMName.ChangeText(str);
		}
	}
}
