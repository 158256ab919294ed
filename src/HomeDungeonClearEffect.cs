/*
 * Plays a timed unlock sequence for a dungeon category. The Init coroutine loads the category's
 * two stills and two effect prefabs. OnUpdate then advances a chain of phases driven by elapsed
 * time until the player clicks through the final message. BGM is muted in OnStart and restored
 * when the message's sound phase ends. The phases share a time-slicing helper and once-only flags
 * declared at the end of the class; after the last phase returns false, the display is hidden and
 * isFinish is raised. category must be set before OnStart, since both OnStart and Init read it.
 */
using UnityEngine;
using System.Collections;

public class HomeDungeonClearEffect : ExMonoBehaviour
{
	public ConstDungeonCategory category{get;set;}

	public GameObject objDispParent;
	public SpriteRenderer srStillClear;
	public SpriteRenderer srStillPrev;
	public SpriteRenderer srStillWhite;
	public KTUISimpleColor whiteOut;
	public GameObject objEffectParent;
	public GameObject objWindow;
	public KTUIDrawFont windowText;
	public AudioClip se;
	public AudioClip se2;
	public AudioClip seJingle;

	[HideInInspector]
	public bool isFinish = false;

	float fTime;
	GameObject objEffectStart;
	GameObject objEffectLight;
	EffectShuriken effectLight;
	bool isStart = false;

	// Use this for initialization
	protected override void OnStart()
	{
		base.OnStart();
		SoundManager.Instance.MuteBGM(true, 0.0f);
		StartCoroutine(this.Init());

		this.windowText.Text = string.Format("{0}を解放しました！",category.name);
	}

	public static void PreRead(ConstDungeonCategory c)
	{
	}

	IEnumerator Init()
	{
		// The same still ID is requested with the second argument false, then true. These fill the
		// before image and the cleared and white images; each wait loop yields one frame per
		// check.
		var read = DungeonStillReader.Instance.Get(category.nMapStillID, false);
		while(read.isFinish == false)
		{
			yield return null;
		}
		srStillPrev.sprite = read.resource;

		read = DungeonStillReader.Instance.Get(category.nMapStillID, true);
		while(read.isFinish == false)
		{
			yield return null;
		}
		srStillClear.sprite = read.resource;
		srStillWhite.sprite = read.resource;

		var readEf = SpriteEffectReader.Instance.Get("Eff_UI_Halo");
		while(readEf.isFinish == false)
		{
			yield return null;
		}
		objEffectLight = readEf.resource;

		readEf = SpriteEffectReader.Instance.Get("Eff_UI_MissionStart1");
		while(readEf.isFinish == false)
		{
			yield return null;
		}
		objEffectStart = readEf.resource;

		// OnUpdate does nothing until every resource wait above has completed.
		this.isStart = true;
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		if(this.isStart && this.isFinish == false)
		{
			this.objDispParent.SetActive(true);
			this.fTime += GameMath.DeltaTime();
			// Each frame replays the chain from total elapsed time. Each finished phase subtracts
			// its length from t and passes on, so the || stops at the phase currently running. For
			// fTime 2.3, the start phase leaves 1.8, the wait leaves 0.3, and the white-out
			// returns true at rate 0.1.
			var t = this.fTime;

			if(Update_Start(ref t, 0.5f)
				|| Update_Wait(ref t, 1.5f)
				|| Update_WhiteOut(ref t, 3.0f)
				|| Update_Wait(ref t, 0.35f)
				|| Update_WhiteOutEnd(ref t, 1.5f)
				|| Update_Wait(ref t, 1.0f)
				|| ShowMessage(ref t, 0.35f)
				|| ShowMessageSE(ref t, 2.5f)
				|| ShowMessageWait(ref t, 0.01f)
			)
			{

			}
			else
			{
				this.objDispParent.SetActive(false);
				this.isFinish = true;
			}
		}
	}
    public override void OnMouseEvent_MouseDown(MouseManager_EventParam p)
    {
        if (this.isShowMessage_Start2)
        {
            this.isShowMessage_Finish = true;
        }
    }
	/// <summary>
	/// When t is past this phase, returns false and subtracts fLength; otherwise it rewrites t as
	/// 0..1 progress and returns true. A t exactly equal to fLength counts as finished.
	/// </summary>
	bool GetRate(ref float t, out float fRate, float fLength)
	{
		fRate = 0.0f;
		if(t >= fLength)
		{
			t -= fLength;
			return false;
		}
		fRate = t = t / fLength;
		return true;
	}

	bool Update_Wait(ref float t, float fLength)
	{
		float fRate;
		return GetRate(ref t, out fRate, fLength);
	}

	bool Update_Start(ref float t, float fLength)
	{
		// Finished phases are re-entered every frame, so once-only flags keep start sounds, effect
		// spawns and final values from repeating.
		if(isUpdate_Start_Start == false)
		{
			SoundManager.Instance.PlaySE(seJingle, 1.0f);
			this.isUpdate_Start_Start = true;
		}
		float fRate;
		if(GetRate(ref t, out fRate, fLength) == false)
		{
			if(isUpdate_Start_Finish == false)
			{
				this.srStillPrev.transform.localScale = Vector3.one;
				this.isUpdate_Start_Finish = true;
			}
			return false;
		}
		var scale = AnimationShow.GetScale(fRate);
		this.srStillPrev.transform.localScale = new Vector3(scale.x, scale.y, 1.0f);
		return true;
	}

	bool Update_WhiteOut(ref float t, float fLength)
	{
		if(isUpdate_WhiteOut_Start == false)
		{
			SoundManager.Instance.PlaySE(se);
			if(this.objEffectLight != null)
			{
				var obj = UnityEngine.Object.Instantiate(this.objEffectLight) as GameObject;
				obj.ToChildObject(this.objEffectParent);
				obj.transform.localPosition = Vector3.zero;
				effectLight = obj.AddComponent<EffectShuriken>();
			}
			if(this.objEffectStart != null)
			{
				var obj = UnityEngine.Object.Instantiate(this.objEffectStart) as GameObject;
				obj.ToChildObject(this.objEffectParent);
				obj.transform.localPosition = Vector3.zero;
				obj.AddComponent<EffectShuriken>();
			}
			this.isUpdate_WhiteOut_Start = true;
		}
		float fRate;
		if(GetRate(ref t, out fRate, fLength) == false)
		{
			if(isUpdate_WhiteOut_Finish == false)
			{
				srStillWhite.color = Color.white;
				srStillClear.color = Color.white;
				whiteOut.color = Color.white;
				this.isUpdate_WhiteOut_Finish = true;
			}
			return false;
		}
		srStillWhite.color = new Color(1.0f, 1.0f, 1.0f, fRate);
		// Raising the rate to the fourth power keeps the full-screen overlay faint until late; at
		// rate 0.5 its alpha is 0.0625 while the white still is at 0.5.
		whiteOut.color = new Color(1.0f, 1.0f, 1.0f, Mathf.Pow(fRate, 4.0f));
		return true;
	}

	bool Update_WhiteOutEnd(ref float t, float fLength)
	{
		if(isUpdate_WhiteOutEnd_Start == false)
		{
			if(this.effectLight != null)
			{
				this.effectLight.Stop();
			}
			this.isUpdate_WhiteOutEnd_Start = true;
		}
		float fRate;
		if(GetRate(ref t, out fRate, fLength) == false)
		{
			if(isUpdate_WhiteOutEnd_Finish == false)
			{
				this.srStillWhite.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
				this.whiteOut.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
				this.isUpdate_WhiteOutEnd_Finish = true;
			}
			return false;
		}
		srStillWhite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f - fRate);
		this.whiteOut.color = new Color(1.0f, 1.0f, 1.0f, 1.0f - fRate);
		return true;
	}

	bool ShowMessage(ref float t, float fLength)
	{
		if(isShowMessage_Start == false)
		{
			SoundManager.Instance.PlaySE(se2);
			isShowMessage_Start = true;
		}
		float fRate;
		if(GetRate(ref t, out fRate, fLength) == false)
		{
			objWindow.transform.localScale = Vector3.one;
			return false;
		}
		var scale = AnimationShow.GetScale(fRate);
		objWindow.transform.localScale = new Vector3(scale.x, scale.y, 1.0f);
		return true;
	}

	bool ShowMessageSE(ref float t, float fLength)
	{
		float fRate;
		if(GetRate(ref t, out fRate, fLength) == false)
		{
			if(isShowMessage_End == false)
			{
				SoundManager.Instance.MuteBGM(false, 0.0f);
				isShowMessage_End = true;
				// Enables the mouse handler, so from here a mouse down sets isShowMessage_Finish.
				this.isShowMessage_Start2 = true;
			}
			return false;
		}
		return true;
	}

	float fShowMessageLengthAdd = 0.0f;
	bool ShowMessageWait(ref float t, float fLength)
	{
		float fRate;
		// Until a click arrives, the time past the current length is added to
		// fShowMessageLengthAdd and t is zeroed, so this phase keeps returning true and the window
		// stays up. After the click, the next frame finds elapsed time past the extended length,
		// plays the dialog sound once and ends the chain.
		if(GetRate(ref t, out fRate, fLength + this.fShowMessageLengthAdd) == false)
		{
			if(this.isShowMessage_Finish == false)
			{
				this.fShowMessageLengthAdd += t;
				t = 0.0f;
				return true;
			}

			if(isShowMessage_End2 == false)
			{
				SoundManager.Instance.PlaySE(SE_ID.Global_Dialog);
				isShowMessage_End2 = true;
			}
			return false;
		}
		return true;
	}

	bool isUpdate_Start_Start = false;
	bool isUpdate_Start_Finish = false;
	bool isUpdate_WhiteOut_Start = false;
	bool isUpdate_WhiteOut_Finish = false;
	bool isUpdate_WhiteOutEnd_Start = false;
	bool isUpdate_WhiteOutEnd_Finish = false;
	bool isShowMessage_Start = false;
	bool isShowMessage_Start2 = false;
	bool isShowMessage_End = false;
	bool isShowMessage_End2 = false;
	bool isShowMessage_Finish = false;
}
