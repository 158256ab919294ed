/*
 * A number-entry dialog that keeps nNum within nMin and nMax and changes it with plus, minus, min
 * and max buttons. Decide or Cancel delivers the outcome in two ways that can be used together: a
 * SendMessage with a Result to recieveObject, and fields written into a Blocked holder.
 * Blocked.InputNum opens the dialog, registers itself as resultReciever and yields once per frame
 * until isSelect becomes true. The back button and a forced close both go through the Cancel path.
 */
using UnityEngine;
using System.Collections;

public class KTUIInputNum : KTUIWindowBase
{
	[HideInInspector]
	public int nNum;
	[HideInInspector]
	public int nMin;
	[HideInInspector]
	public int nMax;

	[SerializeField] GameObject textObject;
	[SerializeField] GameObject objPartsRoot;
	[SerializeField] GameObject objNumDisp;
	[SerializeField] KTUIButton buttonPlus;
	[SerializeField] KTUIButton buttonMinus;
	[SerializeField] KTUIButton buttonMax;
	[SerializeField] KTUIButton buttonMin;

    public KTUIInputNum()
    {
        resultReciever = null;
        recieveObject = null;
        decideMethod = null;
        cancelMethod = null;

        text = "OK?";
        se_Open = SE_ID.Default;

        nNum = 0;
        nMin = 0;
        nMax = 100;
    }

	public string text{ get; set; }
	public GameObject recieveObject{ get; set; }
	public string decideMethod{ get; set; }
	public string cancelMethod{ get; set; }
	public SE_ID se_Open{ get;set; }
    public Blocked resultReciever { get; set; }

	/// <summary>
	/// Set by the first Decide or Cancel, so later presses do not send a second message.
	/// </summary>
	bool isSendMessage;

	protected override void OnAwake()
	{
		base.OnAwake();
		Hook_BackButton();

		GameObjectExtension.SetLayerChildAll(objPartsRoot, this.gameObject, 0);
	}

	protected override void OnStart()
	{
		base.OnStart();

		if (se_Open != SE_ID.None)
		{
			GameObjectExtension.Open(objPartsRoot, se_Open);
		}
		GameObjectExtension.ChangeText(textObject, text);

        UpdateNum();
    }

	void UpdateNum()
	{
        // All button handlers end here, so every change is clamped; with nMin 1 and nMax 5, a
        // minus press at 1 gives 0, which clamps back to 1.
        nNum = GameMath.MinMax(nNum, nMin, nMax);
		GameObjectExtension.ChangeText(objNumDisp, nNum.ToString());

        // Each button is disabled once its limit is reached, so at nNum equal to nMax both plus
        // and max are greyed out.
        buttonMinus.enable = nNum > nMin;
		buttonMin.enable = nNum > nMin;
		buttonPlus.enable = nNum < nMax;
		buttonMax.enable = nNum < nMax;
    }

	public virtual void OnPushButton(string name)
	{
		if ("Decide" == name)
		{
			if (recieveObject != null && decideMethod != null && !isSendMessage)
			{
				recieveObject.SendMessage(decideMethod, new Result(nNum, true), SendMessageOptions.DontRequireReceiver);
			}
            if (resultReciever != null)
            {
		        resultReciever.nNum = nNum;
                // isSelect is written after the value and decision because it is the flag that
                // ends the waiting loop in Blocked.InputNum.
                resultReciever.isDecide = true;
		        resultReciever.isSelect = true;
		    }
			isSendMessage = true;
			Exit();
		}
		else if ("Cancel" == name)
		{
			if (recieveObject != null && cancelMethod != null && !isSendMessage)
			{
				// A cancel always reports 0 and false, whatever value is showing.
				recieveObject.SendMessage(cancelMethod, new Result(0, false), SendMessageOptions.DontRequireReceiver);
			}
            if (resultReciever != null)
            {
		        // nNum is left unchanged on cancel, so callers must check isDecide before using
		        // it.
		        resultReciever.isDecide = false;
		        resultReciever.isSelect = true;
		    }
			isSendMessage = true;
			Exit();
		}
		else if (buttonMinus.name == name)
		{
			nNum--;
			UpdateNum();
		}
		else if (buttonMin.name == name)
		{
			nNum = nMin;
			UpdateNum();
		}
		else if (buttonPlus.name == name)
		{
			nNum++;
			UpdateNum();
		}
		else if (buttonMax.name == name)
		{
			nNum = nMax;
			UpdateNum();
		}
	}

	public override IEnumerator OnPushBackButton()
	{
		OnPushButton("Cancel");

		SoundManager.Instance.PlaySE(SE_ID.Global_Dialog);
		yield break;
	}

	protected override void OnExit()
	{
		GameObjectExtension.CloseDirect(gameObject, objPartsRoot);
	}

    protected override void OnForceClose()
    {
        // A forced close counts as a cancel, so a waiting Blocked still sees isSelect become true.
        OnPushButton("Cancel");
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

    public class Blocked
    {
        public int nNum;
        public bool isDecide;
        public volatile bool isSelect;

        public Blocked()
        {
            nNum = 0;
            isDecide = false;
            isSelect = false;
        }

        /// <summary>
        /// The dialog's range defaults to 1 through nMax, and it starts at 1 unless nDefault is
        /// given.
        /// </summary>
        public IEnumerator InputNum(string message, int nMax, int nMin = 1, int nDefault = 1, GameObject parent = null)
        {
            // Cleared first so that a reused Blocked waits again instead of returning straight
            // away.
            isSelect = false;
            KTUIInputNum input = KTUIRoot.InputNum(message, null, nMin, nMax, nDefault);
            if (parent != null)
            {
                input.gameObject.ToChildObjectNCTrans(parent);
            }
            input.resultReciever = this;

            while (!isSelect)
            {
                yield return null;
            }
        }
    }
}
