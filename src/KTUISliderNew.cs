/*
 * A horizontal slider: each update turns the value into a 0–1 ratio that sets the bar's width and
 * the cursor's x offset. Mouse down, slide and up turn the pointer's local x back into a value.
 * Changes reach messageReciever through SendMessage with this object's name, as OnChangeValue
 * while dragging and as OnChangeValueEnd on release.
 */
using UnityEngine;

public class KTUISliderNew : ExMonoBehaviour
{
	public GameObject messageReciever = null;

	public Sprite spriteFrame;
	public Sprite spriteBar;
	public Sprite spriteCursor;

	public GameObject objFrame;
	public KTUIRectSprite objBar;
	public GameObject objCursor;

	public float minValue = 0.0f;
	public float maxValue = 100.0f;

	public float step = 0;

	public float valueDirect = 50.0f;
	/// <summary>
	/// When step is above 0.0001, reads round to the nearest multiple of step. For example, step 5
	/// and valueDirect 47 give Round(9.4) = 9, so 45. Writes store the raw value.
	/// </summary>
	public float value
	{
		get
		{
			if(step > 0.0001f)
			{
				float r = Mathf.Round(valueDirect / step);
				return r * step;
			}
			return valueDirect;
		}
		set
		{
			valueDirect = value;
		}
	}

	override protected void OnUpdate()
	{
		base.OnUpdate();

		UpdateValue();
	}

	public void UpdateValue()
	{
		if(maxValue > minValue)
		{
			float r = (value - minValue) / (maxValue - minValue);
			if(r < 0)		r = 0;
			else if(r > 1)	r = 1;
			// The bar mesh is rebuilt only when the ratio differs from the current bar width. When
			// maxValue is below minValue nothing is updated.
			if(objBar.rect.width != r)
			{
				objBar.rect = new Rect(0, 0, r, 1);
				objBar.UpdateMesh(false);
			}
			// The cursor's x runs from minus half to plus half of the frame width scaled by 0.01,
			// centred at 0. A 200-pixel frame at ratio 0.25 gives -0.5.
			objCursor.transform.localPosition = new Vector3(spriteFrame.rect.width * 0.01f * (r - 0.5f), 0, 0);
		}
		else if(maxValue == minValue)
		{
			objBar.rect = new Rect(0, 0, 1, 1);
			objBar.UpdateMesh(false);
			objCursor.transform.localPosition = new Vector3(spriteFrame.rect.width * 0.01f * (0.5f), 0, 0);
		}
	}

	public override void OnMouseEvent_MouseDown(MouseManager_EventParam p)
	{
		Process(p.posGlobal);
	}
	public override void OnMouseEvent_MouseUp(bool isThis, MouseManager_EventParam p)
	{
		if(isThis)
		{
			Process(p.posGlobal);
			if (messageReciever != null)
			{
				messageReciever.SendMessage("OnChangeValueEnd", gameObject.name, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	public void OnSliding(MouseManager_EventParam p)
	{
		Process(p.posGlobal);
	}

	private void Process(Vector3 posGlobal)
	{
		CameraBase camera = gameObject.GetCameraBase();
		if(camera != null)
		{
			Vector3 posLocal = camera.GlobalPixel2Pos(posGlobal);
			posLocal = transform.InverseTransformPoint(posLocal);
			float x = posLocal.x;

			// This reverses the cursor placement. With a 200-pixel frame, local x 0.5 gives 0.5 /
			// 2 + 0.5 = 0.75, which is 75 on a 0–100 range. Positions past either end clamp to the
			// limits.
			float r = x / ((float)spriteFrame.rect.width * 0.01f) + 0.5f;
			if(r < 0)		r = 0;
			else if(r > 1)	r = 1;

			float newValue = minValue + (maxValue - minValue) * r;
			if(value != newValue)
			{
				value = newValue;
				UpdateValue();
				if (messageReciever != null)
				{
					messageReciever.SendMessage("OnChangeValue", gameObject.name, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
