/*
 * A Yes/No dialog with an extra Recover button. At start it fills three labels and places the two
 * sub-labels side by side, measured from the first sub-label's x at wake-up. Pressing Recover
 * notifies a receiver once, records the choice and closes the dialog.
 */
using UnityEngine;

public class KTUIRecoverEnergyYesNo : KTUIYesNo
{
	public KTUIButton buttonRecover;

	public KTUIDrawFont textRecover;

	public KTUIDrawFont textRecoverSub;

	public KTUIDrawFont textRecoverSub2;

	public Color colorRecoverSub2 = GameColor.PlusValue;

	private Vector3 objectStrRecoverSubLocalPos = new Vector3(0f, 0f, 0f);

	public string textsub
	{
		get;
		set;
	}

	public string strRecoverButton
	{
		get;
		set;
	}

	public string strRecoverSubButton
	{
		get;
		set;
	}

	public string strRecoverSub2Button
	{
		get;
		set;
	}

	public KTUIRecoverEnergyYesNo()
	{
		this.strRecoverButton = "Recover";
		this.strRecoverSubButton = "RecoverSub";
		this.strRecoverSub2Button = "RecoverSub2";
	}

	protected override void OnAwake()
	{
		// Cached before base.OnAwake so that OnStart always offsets from the position held at
		// wake-up, not from a position it moved earlier.
		if (null != this.textRecoverSub)
		{
			this.objectStrRecoverSubLocalPos = this.textRecoverSub.transform.localPosition;
		}
		base.OnAwake();
	}

	protected override void OnStart()
	{
		base.OnStart();
		if (this.textRecover != null && this.textRecoverSub != null)
		{
			GameObjectExtension.ChangeText(this.textRecover.gameObject, this.strRecoverButton);
			GameObjectExtension.ChangeText(this.textRecoverSub.gameObject, this.strRecoverSubButton);
			GameObjectExtension.ChangeText(this.textRecoverSub2.gameObject, this.strRecoverSub2Button);
			GameObjectExtension.SetObjectColor(this.textRecoverSub2.gameObject, this.colorRecoverSub2);
			KTUIDrawFont fontSub = this.textRecoverSub.gameObject.GetComponent<KTUIDrawFont>();
			KTUIDrawFont fontSub2 = this.textRecoverSub2.gameObject.GetComponent<KTUIDrawFont>();
			// Both meshes are rebuilt after the text change and before m_fStringWidth is read for
			// the layout.
			fontSub.UpdateMesh(false, false);
			fontSub2.UpdateMesh(false, false);
			float fWidth = fontSub.m_fStringWidth + fontSub2.m_fStringWidth;
			// Example: widths 100 and 60 with scale 0.01 give W = 160. The Sub offset is
			// (100-160)*0.01*0.5 = -0.3 and the Sub2 offset is (60-160)*0.01*0.5*-1 = +0.5, both
			// from the cached x. So Sub moves left by half of Sub2's width and Sub2 moves right by
			// half of Sub's width.
			float fOffsetSub = (fontSub.m_fStringWidth - fWidth) * fontSub.transform.lossyScale.x * 0.5f;
			float fOffsetSub2 = (fontSub2.m_fStringWidth - fWidth) * fontSub.transform.lossyScale.x * 0.5f * -1f;
			this.textRecoverSub.transform.localPosition = new Vector3(this.objectStrRecoverSubLocalPos.x + fOffsetSub, this.textRecoverSub.transform.localPosition.y, this.textRecoverSub.transform.localPosition.z);
			this.textRecoverSub2.transform.localPosition = new Vector3(this.objectStrRecoverSubLocalPos.x + fOffsetSub2, this.textRecoverSub2.transform.localPosition.y, this.textRecoverSub2.transform.localPosition.z);
		}
	}

	protected override void OnPushButtonSub(string name)
	{
		if (name == "Recover")
		{
			// isSendMessage makes the message go at most once, even on repeated presses.
			if (this.recieveObject != null && this.otherMethod != null && !this.isSendMessage)
			{
				this.recieveObject.SendMessage(this.otherMethod);
			}
			if (this.resultReciever != null)
			{
				// Records the choice as the third option: not Yes, but Other, and selected.
				this.resultReciever.isYes = false;
				this.resultReciever.isOther = true;
				this.resultReciever.isSelect = true;
			}
			this.isSendMessage = true;
			this.Exit();
		}
	}
}
