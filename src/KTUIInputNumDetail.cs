/*
 * Shows a numeric entry dialog with digit keys, plus and minus, min and max, a slider, and decide
 * or cancel. A caller can create a Blocked, start its InputNum or InputID coroutine and wait until
 * the dialog sets isSelect, then read isDecide and nNum. A caller can also set recieveObject and
 * method names to receive a Result through SendMessage. isSendMessage stops a second decide or
 * cancel from sending another message, and both of them call Exit.
 */
using UnityEngine;

public class KTUIInputNumDetail : KTUIWindowBase
{
	public class Blocked
	{
		public int nNum;

		public bool isDecide;

		/// <summary>
		/// Polled every frame by InputNum and InputID, and written last in OnPushButton, after nNum
		/// and isDecide.
		/// </summary>
		public volatile bool isSelect;

		public Blocked()
		{
			nNum = 0;
			isDecide = false;
			isSelect = false;
		}

		public System.Collections.IEnumerator InputNum(int nMin, int nMax, int nDefault = int.MinValue, GameObject parent = null)
		{
			// The default is clamped into range. With the int.MinValue default, the dialog opens
			// at nMin.
			if (nDefault < nMin)
			{
				nDefault = nMin;
			}
			else if (nDefault > nMax)
			{
				nDefault = nMax;
			}
			isSelect = false;
			KTUIInputNumDetail inputNum = KTUIRoot.InputNumDetail(null, nMin, nMax, nDefault);
			if (parent != null)
			{
				inputNum.gameObject.ToChildObjectNCTrans(parent);
			}
			inputNum.resultReciever = this;
			// Ends only once the dialog sets isSelect on decide or cancel. Back button and forced
			// close both go through cancel.
			while (!isSelect)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Works like InputNum, but switches the dialog to ID mode. The sign button is hidden and
		/// typed values are capped at nMax.
		/// </summary>
		public System.Collections.IEnumerator InputID(int nMin, int nMax, int nDefault = int.MinValue, GameObject parent = null)
		{
			if (nDefault < nMin)
			{
				nDefault = nMin;
			}
			else if (nDefault > nMax)
			{
				nDefault = nMax;
			}
			isSelect = false;
			KTUIInputNumDetail inputNum = KTUIRoot.InputNumDetail(null, nMin, nMax, nDefault);
			inputNum.InputIDMode();
			if (parent != null)
			{
				inputNum.gameObject.ToChildObjectNCTrans(parent);
			}
			inputNum.resultReciever = this;
			while (!isSelect)
			{
				yield return null;
			}
		}
	}

	public class Result
	{
		public int nNum;

		public bool isDecide;

		public Result(int _nNum, bool _isDecide)
		{
			nNum = _nNum;
			isDecide = _isDecide;
		}
	}

	public GameObject recieveObject { get; set; }

	public string decideMethod { get; set; }

	public string cancelMethod { get; set; }

	public SE_ID se_Open { get; set; }

	public Blocked resultReciever { get; set; }

	[HideInInspector]
	public int nNum;

	[HideInInspector]
	public int nMin;

	[HideInInspector]
	public int nMax;

	[SerializeField]
	private GameObject objPartsRoot;

	[SerializeField]
	private GameObject objNumDisp;

	[SerializeField]
	private KTUISliderNew slider;

	[SerializeField]
	private KTUIButton buttonPlus;

	[SerializeField]
	private KTUIButton buttonMinus;

	[SerializeField]
	private KTUIButton buttonMax;

	[SerializeField]
	private KTUIButton buttonMin;

	[SerializeField]
	private KTUIButton buttonDecide;

	private bool isSendMessage;

	private bool isInputID;

	/// <summary>
	/// When true, the next digit or backspace starts from 0 instead of appending. This means the
	/// opening value, or one set by plus, minus, min or max, is replaced by typing.
	/// </summary>
	private bool isNextReset = true;

	public KTUIInputNumDetail()
	{
		resultReciever = null;
		recieveObject = null;
		decideMethod = null;
		cancelMethod = null;
		se_Open = SE_ID.Default;
		nNum = 0;
		nMin = 0;
		nMax = 100;
		isNextReset = true;
	}

	public void InputIDMode()
	{
		base.gameObject.FindFromNameInChild("Button_PM", int.MaxValue).SetActive(false);
		base.gameObject.FindFromNameInChild("Button_0", int.MaxValue).transform.localPosition = new Vector3(-0.66f, -1.05f, 11f);
		isInputID = true;
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		Hook_BackButton();
		objPartsRoot.SetLayerChildAll(base.gameObject);
	}

	protected override void OnStart()
	{
		base.OnStart();
		if (se_Open != SE_ID.None)
		{
			objPartsRoot.Open(se_Open);
		}
		// The slider range is set before UpdateNum writes slider.value.
		slider.minValue = nMin;
		slider.maxValue = nMax;
		UpdateNum();
	}

	private void UpdateNum()
	{
		objNumDisp.ChangeText(nNum.ToString());
		// Decide is enabled only while nNum is within nMin..nMax. A digit or sign change can move
		// nNum outside this range, which disables Decide until the value is corrected.
		buttonMinus.enable = nNum > nMin;
		buttonMin.enable = nNum > nMin;
		buttonPlus.enable = nNum < nMax;
		buttonMax.enable = nNum < nMax;
		buttonDecide.enable = nNum >= nMin && nNum <= nMax;
		slider.value = nNum;
	}

	public virtual void OnPushButton(string name)
	{
		// Decide is ignored while its button is disabled.
		if (name == "Decide" && buttonDecide.enable)
		{
			if (recieveObject != null && decideMethod != null && !isSendMessage)
			{
				recieveObject.SendMessage(decideMethod, new Result(nNum, true), SendMessageOptions.DontRequireReceiver);
			}
			if (resultReciever != null)
			{
				resultReciever.nNum = nNum;
				resultReciever.isDecide = true;
				resultReciever.isSelect = true;
			}
			isSendMessage = true;
			Exit();
		}
		else if (name == "Cancel")
		{
			if (recieveObject != null && cancelMethod != null && !isSendMessage)
			{
				recieveObject.SendMessage(cancelMethod, new Result(0, false), SendMessageOptions.DontRequireReceiver);
			}
			// This is guarded, so a cancel after a decide cannot overwrite isDecide.
			if (resultReciever != null && !isSendMessage)
			{
				resultReciever.isDecide = false;
				resultReciever.isSelect = true;
			}
			isSendMessage = true;
			Exit();
		}
		else if (name == buttonMinus.name)
		{
			nNum--;
			isNextReset = true;
			UpdateNum();
		}
		else if (name == buttonMin.name)
		{
			nNum = nMin;
			isNextReset = true;
			UpdateNum();
		}
		else if (name == buttonPlus.name)
		{
			nNum++;
			isNextReset = true;
			UpdateNum();
		}
		else if (name == buttonMax.name)
		{
			nNum = nMax;
			isNextReset = true;
			UpdateNum();
		}
		else if (name == "Button_1")
		{
			AddDigit(1);
		}
		else if (name == "Button_2")
		{
			AddDigit(2);
		}
		else if (name == "Button_3")
		{
			AddDigit(3);
		}
		else if (name == "Button_4")
		{
			AddDigit(4);
		}
		else if (name == "Button_5")
		{
			AddDigit(5);
		}
		else if (name == "Button_6")
		{
			AddDigit(6);
		}
		else if (name == "Button_7")
		{
			AddDigit(7);
		}
		else if (name == "Button_8")
		{
			AddDigit(8);
		}
		else if (name == "Button_9")
		{
			AddDigit(9);
		}
		else if (name == "Button_0")
		{
			AddDigit(0);
		}
		else if (name == "Button_Clear")
		{
			nNum = 0;
			UpdateNum();
		}
		else if (name == "Button_BS")
		{
			if (isNextReset)
			{
				nNum = 0;
				isNextReset = false;
			}
			// Drops the last digit by integer division, so 123 becomes 12 and -7 becomes 0 because
			// division truncates toward zero.
			nNum /= 10;
			UpdateNum();
		}
		else if (name == "Button_PM")
		{
			nNum = -nNum;
			UpdateNum();
		}
	}

	/// <summary>
	/// Appends a decimal digit and keeps the sign: 12 then 3 gives 123, and -12 then 3 gives -123.
	/// A 0 is replaced by the digit. Once the value has nine digits, further digits are ignored,
	/// which keeps it well below the int limits.
	/// </summary>
	private void AddDigit(int nDigit)
	{
		if (isNextReset)
		{
			nNum = 0;
			isNextReset = false;
		}
		if (nNum == 0)
		{
			nNum = nDigit;
		}
		else if (nNum > 0)
		{
			if (nNum < 99999999)
			{
				nNum *= 10;
				nNum += nDigit;
			}
		}
		else if (nNum > -99999999)
		{
			nNum *= 10;
			nNum -= nDigit;
		}
		// In ID mode, typing past the maximum snaps the value to nMax.
		if (isInputID && nNum > nMax)
		{
			nNum = nMax;
		}
		UpdateNum();
	}

	public override System.Collections.IEnumerator OnPushBackButton()
	{
		// The back button acts as a cancel and also plays a sound.
		OnPushButton("Cancel");
		SoundManager.Instance.PlaySE(SE_ID.Global_Dialog);
		yield break;
	}

	protected override void OnExit()
	{
		base.gameObject.CloseDirect(objPartsRoot);
	}

	protected override void OnForceClose()
	{
		OnPushButton("Cancel");
	}

	public void OnChangeValue(string name)
	{
		// The slider position is rounded to the nearest integer before it is shown.
		nNum = Mathf.RoundToInt(slider.value);
		UpdateNum();
	}
}
