/*
 * Shows how credit and employ-ticket counts changed, then raises bEnd once a start delay has
 * passed. OnStart writes the before and after numbers into child texts and starts the after-value
 * blink; when the ticket count is unchanged, its row is hidden and the credit row is re-centred.
 * OnUpdate moves a small state machine from START to END, and the owner polls bEnd to learn the
 * frame is finished.
 */
using UnityEngine;

public class SuccessionFailureFrame : AnimationBase
{
	// パラメータ
	protected float			fStartDelay = 1.0f;
	
	// 飛び出し時間
	protected float			fFlyOutTime = 0.5f;
	// 帰るまでの時間
	protected float			fFlyInTime = 0.3f;
	
	// 衝撃波
	protected float			fImpactTime = 0.1f;
	
	// 飛び出し倍率
	protected Vector3		vFlyoutScale = new Vector3(5, 5, 1.0f);
	
	// 衝撃波移動倍率
	protected Vector3		vImpactMove = new Vector3(0.2f, 0.2f, 0.0f);

	/// <summary>
	/// These before and after values are read only in OnStart, so they must be set before it runs.
	/// </summary>
	public int nBeforeCredit;
	public int nAfterCredit;
	public int nBeforeEmployTicket;
	public int nAfterEmployTicket;
	
	/// <summary>
	/// Set while in END and never cleared here.
	/// </summary>
	public bool	bEnd;
	
	// 状態
	public enum E_STATE
	{
		START = 0,
		FLYOUT,			// 飛び出し
		FLYIN,			// 戻る
		IMPACT,			// 衝撃波
		
		END,			// 終わり
		
	}
	protected E_STATE		eState;

	public GameObject		objCredit;
	public GameObject		objCreditBeforeText;
	public GameObject		objCreditAfterText;
	public GameObject		objEmployTicket;
	public GameObject		objEmployTicketBeforeText;
	public GameObject		objEmployTicketAfterText;
	
	protected override void OnStart()
	{
		base.OnStart();
		
		// References already assigned are kept and only null ones are found by child name; the
		// credit texts are searched under objCredit, so objCredit must resolve first.
		if(objCredit == null) objCredit = gameObject.FindFromNameInChild("Credit", int.MaxValue);
		if(objCreditBeforeText == null) objCreditBeforeText = objCredit.FindFromNameInChild("BeforeText", int.MaxValue);
		objCreditBeforeText.FindTextObject().ChangeText(nBeforeCredit.ToString());
		if(objCreditAfterText == null) objCreditAfterText = objCredit.FindFromNameInChild("AfterText", int.MaxValue);
		objCreditAfterText.FindTextObject().ChangeText(nAfterCredit.ToString());
		objCreditAfterText.GetComponentInChildren<AnimationColorBlink>().Show(true);
		// A drop in credit switches the after-value blink to the minus colour; an equal or higher
		// value keeps the blink's own colour.
		if (nAfterCredit < nBeforeCredit)
			objCreditAfterText.GetComponentInChildren<AnimationColorBlink>().colorBlink = GameColor.MinusValue;
		if(objEmployTicket == null) objEmployTicket = gameObject.FindFromNameInChild("EmployTicket", int.MaxValue);
		// With an unchanged ticket count the ticket row is hidden and the credit row moves to the
		// vertical midpoint of the two rows; e.g. credit at y 40 and ticket at y -40 puts credit
		// at 0.
		if (nBeforeEmployTicket != nAfterEmployTicket)
		{
            if (objEmployTicketBeforeText == null) objEmployTicketBeforeText = objEmployTicket.FindFromNameInChild("BeforeText", int.MaxValue);
            objEmployTicketBeforeText.FindTextObject().ChangeText(nBeforeEmployTicket.ToString());
            if (objEmployTicketAfterText == null) objEmployTicketAfterText = objEmployTicket.FindFromNameInChild("AfterText", int.MaxValue);
            objEmployTicketAfterText.FindTextObject().ChangeText(nAfterEmployTicket.ToString());
			objEmployTicketAfterText.GetComponentInChildren<AnimationColorBlink>().Show(true);
		}
		else
		{
			objEmployTicket.SetActive(false);
			objCredit.transform.localPosition = new Vector3(objCredit.transform.localPosition.x,
															(objCredit.transform.localPosition.y + objEmployTicket.transform.localPosition.y) * 0.5f,
															objCredit.transform.localPosition.z);
		}
	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate();
		float fTime = UpdateBase();

		switch(eState)
		{
			// 開始
		case E_STATE.START:
			// The time is reset on leaving START; bEnd is only set on the following update, when
			// END is handled.
			if(fTime > fStartDelay)
			{
				animationTime.Reset();
				eState = E_STATE.END;
			}
			break;
			
			// 終了
		case E_STATE.END:
			bEnd = true;
			
			break;			
		}
		
	}
}
