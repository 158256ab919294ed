/*
 * Drives a horizontal slider whose cursor component stores a rate that the value property maps
 * onto valueRange. InitSlider runs on awake. It sets the cursor's x limits from the slider or
 * frame rect, makes sure a mouse collider exists, and rebuilds optional separator sprites and
 * value labels under a UIParent child. Setting value only clamps and stores it. UpdateValue
 * applies it to the cursor on the next start or update, then calls OnChangeValue, which refreshes
 * the value text and notifies messageReciever.
 */
using System;
using UnityEngine;

public class KTUISlider : ExMonoBehaviour
{
	public GameObject frameObject;

	public GameObject cursorObject;

	public GameObject rectSlider;

	public GameObject valueDispObject;

	/// <summary>
	/// Number of equal intervals. Marks sit at i / divideNum for i from 0 to divideNum.
	/// </summary>
	public int divideNum;

	public bool isDispDivide;

	public bool isDispValue;

	public int valueDispLength;

	public Font dispValueFont;

	public FontType valueDispFont;

	public Material dispValueFontMaterial;

	public Vector2 valueRange = new Vector2(-1f, 1f);

	/// <summary>
	/// Total width, in rate units, of the snapping window around each mark.
	/// </summary>
	public float magnetRange;

	public Sprite spriteSeparator;

	public float dispValueSize = 0.05f;

	public Vector2 scaleSeperator = new Vector2(1f, 1f);

	/// <summary>
	/// Pending clamped value, applied to the cursor by UpdateValue while isChangeValue is set.
	/// </summary>
	private float __valueSet;

	private bool isChangeValue;

	private Rect rectCursor;

	private string strFormatFloat = string.Empty;

	private KTUISliderCursor cursorScript;

	public GameObject messageReciever;

	private bool isCreateColl;

	/// <summary>
	/// Maps the cursor rate onto the range, so a range of -1 to 1 with rate 0.75 gives 0.5. A value
	/// set through the setter shows up here only after UpdateValue has run.
	/// </summary>
	public float value
	{
		get
		{
			return this.cursorScript.rate * (this.valueRange.y - this.valueRange.x) + this.valueRange.x;
		}
		set
		{
			this.__valueSet = GameMath.MinMax(value, this.valueRange.x, this.valueRange.y);
			this.isChangeValue = true;
		}
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		this.InitSlider();
	}

	protected override void OnStart()
	{
		base.OnStart();
		this.UpdateValue();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		this.UpdateValue();
	}

	private void InitSlider()
	{
		this.strFormatFloat = "F" + this.valueDispLength.ToString();
		this.cursorScript = this.cursorObject.GetComponent<KTUISliderCursor>();
		this.cursorScript.sliderScript = this;
		if (this.rectSlider != null)
		{
			this.rectCursor = this.rectSlider.GetRect(false);
		}
		else
		{
			this.rectCursor = this.frameObject.GetRect(false);
		}
		this.cursorScript.fMinPosX = this.rectCursor.xMin;
		this.cursorScript.fMaxPosX = this.rectCursor.xMax;
		// Removes a collider this script added on an earlier call, so that a re-run sizes a fresh
		// one to the current rect.
		if (this.isCreateColl)
		{
			UnityEngine.Object.Destroy(base.GetComponent<MouseCollider>());
			this.isCreateColl = false;
		}
		MouseCollider collider = base.gameObject.GetCollider();
		// A collider already on the object is kept as it is. Only a newly added one is sized to
		// the rect.
		if (collider == null)
		{
			collider = base.gameObject.AddComponent<MouseCollider>();
			this.isCreateColl = true;
			collider.size = new Vector2(this.rectCursor.width, this.rectCursor.height);
			collider.center = new Vector2(this.rectCursor.center.x, this.rectCursor.center.y);
		}
		// Destroys previously generated marks so that repeated initialisation does not stack
		// copies.
		GameObject objOldParent = base.gameObject.FindFromNameInChild("UIParent", int.MaxValue);
		if (null != objOldParent)
		{
			UnityEngine.Object.Destroy(objOldParent);
		}
		if (this.isDispDivide && 1 < this.divideNum)
		{
			GameObject objParent = new GameObject("UIParent");
			objParent.transform.parent = base.transform;
			objParent.transform.localPosition = Vector3.zero;
			objParent.transform.localScale = Vector3.one;
			// With divideNum 4, marks fall at 0, 0.25, 0.5, 0.75 and 1. Separators go only on the
			// three inner marks, and labels go on all five, reading -1, -0.5, 0, 0.5 and 1 for a
			// range of -1 to 1.
			for (int i = 0; i < this.divideNum + 1; i++)
			{
				float d = (float)i / (float)this.divideNum;
				float fPosX = this.rectCursor.xMin + d * this.rectCursor.width;
				if (null != this.spriteSeparator && i != 0 && i != this.divideNum)
				{
					GameObject objSeparator = new GameObject("Separator");
					objSeparator.transform.parent = objParent.transform;
					objSeparator.transform.localPosition = new Vector3(fPosX, 0f, 0f);
					objSeparator.transform.localScale = new Vector3(this.scaleSeperator.x, this.scaleSeperator.y, 1f);
					SpriteRenderer spriteRenderer = objSeparator.AddComponent<SpriteRenderer>();
					spriteRenderer.sprite = this.spriteSeparator;
					spriteRenderer.color = Color.white;
				}
				if (this.isDispValue && null != this.dispValueFontMaterial && null != this.dispValueFont)
				{
					GameObject objValue = new GameObject("SeparatorValue");
					objValue.transform.parent = objParent.transform;
					objValue.transform.localPosition = new Vector3(fPosX, this.rectCursor.yMax, 0f);
					objValue.AddComponent<MeshFilter>();
					MeshRenderer meshRenderer = objValue.AddComponent<MeshRenderer>();
					meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
					meshRenderer.receiveShadows = false;
					meshRenderer.material = null;
					KTUIDrawFont kTUIDrawFont = objValue.AddComponent<KTUIDrawFont>();
					kTUIDrawFont.eFontType = this.valueDispFont;
					kTUIDrawFont.eAnchor = TextAnchor.LowerCenter;
					kTUIDrawFont.eAlignment = TextAlignment.Left;
					kTUIDrawFont.Text = (d * (this.valueRange.y - this.valueRange.x) + this.valueRange.x).ToString(this.strFormatFloat);
					kTUIDrawFont.cTextColor = Color.white;
				}
			}
		}
		this.OnChangeValue();
	}

	private void UpdateValue()
	{
		if (this.isChangeValue)
		{
			// Inverse of the getter, so 0.5 in a range of -1 to 1 gives rate 0.75.
			this.cursorScript.rate = (this.__valueSet - this.valueRange.x) / (this.valueRange.y - this.valueRange.x);
			this.isChangeValue = false;
			this.OnChangeValue();
		}
	}

	public float GetMagnetRate(float fRate)
	{
		if (0 < this.divideNum)
		{
			for (int i = 0; i < this.divideNum + 1; i++)
			{
				float fMarkRate = (float)i / (float)this.divideNum;
				// The first mark whose window contains the rate wins. With divideNum 4 and
				// magnetRange 0.1, 0.27 snaps to 0.25. With divideNum 0, the rate is returned
				// unchanged.
				if (fRate > fMarkRate - this.magnetRange * 0.5f && fRate < fMarkRate + this.magnetRange * 0.5f)
				{
					fRate = fMarkRate;
					break;
				}
			}
		}
		return fRate;
	}

	public override GameObject GetMouseProcessObject()
	{
		return this.cursorObject;
	}

	public void OnChangeValue()
	{
		if (this.valueDispObject != null)
		{
			this.valueDispObject.ChangeText(this.value.ToString(this.strFormatFloat));
		}
		if (this.messageReciever != null)
		{
			// Passes this slider's object name so that one receiver can tell sliders apart.
			// DontRequireReceiver avoids an error when no handler exists.
			this.messageReciever.SendMessage("OnChangeValue", base.name, SendMessageOptions.DontRequireReceiver);
		}
	}
}
