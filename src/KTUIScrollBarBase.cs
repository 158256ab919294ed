/*
 * The track button of a scroll bar. Holding it sends OnScrollPage to the receiver repeatedly. Once
 * the press point is over the knob, it switches to knob-drag mode and forwards slide events to the
 * KTUIScrollBarKnob on the scroll bar's objBar. knobDragTrigger holds that mode and is reset on
 * each mouse down.
 */
using UnityEngine;

public class KTUIScrollBarBase : KTUIButton
{
	public Vector3 pushPosGlobal;

	public float fInitialScrollIntervalTime = 0.05f;

	public float fScrollIntervalTime = 0.05f;

	private bool knobDragTrigger;

	private float fWaitTime;

	public override void OnMouseEvent_MouseDown(MouseManager_EventParam p)
	{
		this.knobDragTrigger = false;
		// The first repeat waits fInitialScrollIntervalTime; later repeats wait
		// fScrollIntervalTime.
		this.fWaitTime = this.fInitialScrollIntervalTime;
		this.pushPosGlobal = p.posGlobal.Duplicate();
		base.OnMouseEvent_MouseDown(p);
	}

	protected override void OnMouseEvent_SlideStart(MouseManager_EventParam p)
	{
		if (this.messageReciever != null)
		{
			if (this.knobDragTrigger)
			{
				base.OnMouseEvent_SlideStart(p);
				this.messageReciever.gameObject.GetComponent<KTUIScrollBar>().objBar.GetComponent<KTUIScrollBarKnob>().SendMessage("OnSlideStart", p);
			}
			else
			{
				Vector3 p2 = CameraExtension.GlobalPixel2Pos(base.gameObject.GetCamera(), this.pushPosGlobal);
				// A slide that starts on the knob only arms drag mode here; events are forwarded
				// from the next slide event on.
				if (this.messageReciever.gameObject.GetComponent<KTUIScrollBar>().IsOnKnob(p2))
				{
					p.device.ResetMove();
					this.knobDragTrigger = true;
				}
			}
		}
	}

	protected override void OnMouseEvent_SlideEnd(MouseManager_EventParam p)
	{
		if (this.messageReciever != null)
		{
			if (this.knobDragTrigger)
			{
				base.OnMouseEvent_SlideEnd(p);
				this.messageReciever.gameObject.GetComponent<KTUIScrollBar>().objBar.GetComponent<KTUIScrollBarKnob>().SendMessage("OnSlideEnd", p);
			}
			else
			{
				Vector3 p2 = CameraExtension.GlobalPixel2Pos(base.gameObject.GetCamera(), this.pushPosGlobal);
				if (this.messageReciever.gameObject.GetComponent<KTUIScrollBar>().IsOnKnob(p2))
				{
					this.knobDragTrigger = true;
				}
			}
		}
	}

	protected override void OnMouseEvent_Sliding(MouseManager_EventParam p)
	{
		if (this.messageReciever != null)
		{
			if (this.knobDragTrigger)
			{
				base.OnMouseEvent_Sliding(p);
				this.messageReciever.gameObject.GetComponent<KTUIScrollBar>().objBar.GetComponent<KTUIScrollBarKnob>().SendMessage("OnSliding", p);
			}
			else
			{
				// While not dragging, the press point follows the pointer, so the knob test and
				// later page repeats use its current position.
				this.pushPosGlobal = p.posGlobal.Duplicate();
				Vector3 p2 = CameraExtension.GlobalPixel2Pos(base.gameObject.GetCamera(), this.pushPosGlobal);
				if (this.messageReciever.gameObject.GetComponent<KTUIScrollBar>().IsOnKnob(p2))
				{
					p.device.ResetMove();
					this.knobDragTrigger = true;
				}
			}
		}
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		if (this.isMousePush && !this.knobDragTrigger)
		{
			// Fires when the remaining wait fits within this frame. For example, 0.05 with
			// deltaTime 0.02 goes 0.05, 0.03, 0.01 and fires on the third held frame.
			if (this.fWaitTime <= Time.deltaTime)
			{
				if (this.messageReciever != null)
				{
					Vector3 p = CameraExtension.GlobalPixel2Pos(base.gameObject.GetCamera(), this.pushPosGlobal);
					if (this.messageReciever.gameObject.GetComponent<KTUIScrollBar>().IsOnKnob(p))
					{
						this.knobDragTrigger = true;
					}
					else
					{
						this.messageReciever.SendMessage("OnScrollPage", base.name);
					}
				}
				this.fWaitTime = this.fScrollIntervalTime;
			}
			else
			{
				this.fWaitTime -= Time.deltaTime;
			}
			// The light animation runs only while the track is held and the knob is not being
			// dragged.
			this.lightAnimeCycle = 0.1f;
			this.lightAnimePower = 0.5f;
		}
		else
		{
			this.lightAnimeCycle = 0f;
			this.lightAnimePower = 0f;
		}
	}
}
