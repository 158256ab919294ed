/*
 * Plays a keyframed sprite animation, with one AnimationSpriteData track per channel plus an
 * AnimationEventData list for timed events. Tracks are filled through SetAnime's text format or
 * through AddKeyFrame and AddEvent, and fTimeLength follows the latest key time across all tracks.
 * Each update fires the events that became due, then applies the tracks to values captured in
 * OnStart. Position and rotation tracks are added as offsets; scale and color tracks are
 * multiplied in. When the time passes fTimeLength, the object notifies objSendMessage and destroys
 * itself. A mouse down jumps ahead to the next SkipFrame event.
 */
using UnityEngine;

// アニメーションで使うスプライトを制御する
public class AnimationSprite : AnimationBase
{
	/// <summary>
	/// These values index animationData, and Num is the array length. SetAnime uses Invalid to mean
	/// the entry sets no channel.
	/// </summary>
	public enum KeyFrameType
	{
		Invalid	= -1,
		PositionX,
		PositionY,
		Rotate,
		ColorR,
		ColorG,
		ColorB,
		ColorA,
		ScaleX,
		ScaleY,

		Num
	}
	private AnimationSpriteData[] animationData	= new AnimationSpriteData[(int)KeyFrameType.Num];
	private AnimationEventData eventData;
	private float fTimeLength;
	private Vector3 posOrg;
	private Vector3 rotOrg;
	private Vector3 scaleOrg;
	private Color colorOrg;
	private SpriteRenderer spriteRenderer;

	public GameObject objSendMessage { get; set; }

	private bool isFirst	= true;

	public AnimationSprite()
	{
		objSendMessage	= null;
		// Reset creates the tracks and event list here, so keys can be added before OnStart runs.
		Reset();
	}

	// Initialization
	protected override void OnStart()
	{
		base.OnStart();

		spriteRenderer	= GetComponent<Renderer>() as SpriteRenderer;

		// The world position and world rotation are the base, while scale is captured as local
		// scale.
		posOrg		= new Vector3(transform.position.x, transform.position.y, transform.position.z);
		rotOrg		= new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z);
		scaleOrg	= new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
		colorOrg	= GameObjectExtension.GetObjectColor(gameObject).Duplicate();

		// The renderer is hidden until the first update turns it on.
		GetComponent<Renderer>().enabled	= false;
	}

	// Update
	protected override void OnUpdate()
	{
		base.OnUpdate();

		float fNowTime	= UpdateBase();

		if(isFirst == true)
		{
			GetComponent<Renderer>().enabled	= true;
			isFirst								= false;
		}

		// イベント
		AnimationEventKeyFrame[] keyFrame	= eventData.Get(fNowTime);
		// Get returns each due event only once. If a frame step or a skip covers several events,
		// all of them fire together here.
		if(keyFrame != null)
		{
			for(int i = 0; i < keyFrame.Length; i++)
			{
				switch(keyFrame[i].eventType)
				{
				case AnimationEventType.KeyDisable:
					// eventParam 0 removes the MouseCollider. Any other value adds one when none
					// exists and a sprite is set, sized to the sprite rect in pixels × 0.01.
					MouseCollider collider	= gameObject.GetCollider();
					if(keyFrame[i].eventParam == 0)
					{
						if(collider != null)
						{
							Destroy(collider);
							collider	= null;
						}
					}
					else
					{
						if(collider == null)
						{
							if(spriteRenderer != null && spriteRenderer.sprite != null)
							{
								collider	= gameObject.AddComponent<MouseCollider>();
								collider.size.x	= spriteRenderer.sprite.rect.width * 0.01f;
								collider.size.y	= spriteRenderer.sprite.rect.height * 0.01f;
							}
						}
					}
					break;
				// Reaching a SkipFrame event does nothing. It only matters as the jump target for
				// a mouse down.
				case AnimationEventType.SkipFrame:
					break;
				case AnimationEventType.Disp:
					if(keyFrame[i].eventParam == 0)
					{
						GetComponent<Renderer>().enabled	= false;
					}
					else
					{
						GetComponent<Renderer>().enabled	= true;
					}
					break;
				}
			}
		}

		// 終了
		if(fNowTime > fTimeLength)
		{
			// The message carries the object's name. DontRequireReceiver avoids an error when no
			// handler exists. The check is strictly greater, so the pose at fTimeLength is applied
			// before the object ends.
			if(objSendMessage != null)
			{
				objSendMessage.SendMessage("OnEndAnimation", gameObject.name, SendMessageOptions.DontRequireReceiver);
			}

			DestroyThis(false);
		}
		else
		{
			// アニメーション
			transform.position			= new Vector3(posOrg.x + animationData[(int)KeyFrameType.PositionX].Get(fNowTime, 0.0f),
													posOrg.y + animationData[(int)KeyFrameType.PositionY].Get(fNowTime, 0.0f),
													posOrg.z);
			// A track with no keys returns the default given, 0 for offsets and 1 for multipliers,
			// so unused channels keep their captured values.
			transform.eulerAngles		= new Vector3(rotOrg.x, rotOrg.y, rotOrg.z + animationData[(int)KeyFrameType.Rotate].Get(fNowTime, 0.0f));
			// Z方向のスケールは変更しない
			transform.localScale	= new Vector3(scaleOrg.x * animationData[(int)KeyFrameType.ScaleX].Get(fNowTime, 1.0f), scaleOrg.y * animationData[(int)KeyFrameType.ScaleY].Get(fNowTime, 1.0f), scaleOrg.z);
			gameObject.SetObjectColor(new Color(colorOrg.r * animationData[(int)KeyFrameType.ColorR].Get(fNowTime, 1.0f),
											colorOrg.g * animationData[(int)KeyFrameType.ColorG].Get(fNowTime, 1.0f),
											colorOrg.b * animationData[(int)KeyFrameType.ColorB].Get(fNowTime, 1.0f),
											colorOrg.a * animationData[(int)KeyFrameType.ColorA].Get(fNowTime, 1.0f)));
		}
	}

	/// <summary>
	/// Reset replaces every track and the event list with new empty ones and clears the timer and
	/// the length.
	/// </summary>
	public void Reset()
	{
		for(int i = 0; i < (int)KeyFrameType.Num; i++)
		{
			animationData[i]	= new AnimationSpriteData();
		}
		eventData				= new AnimationEventData();
		animationTime.Reset();
		fTimeLength				= 0.0f;
	}

	// アニメデータ設定
	public void SetAnime(string data)
	{
		// Entries are separated by commas and take the form "NAME:time:value" or
		// "EV:time:Type[:param]", for example "PX:0:0,PX:0.5:1.2,EV:0.5:Disp:0". Entries with
		// fewer than three parts are skipped.
		string[] dataSplit	= data.Split(',');
		foreach(string oneKeyData in dataSplit)
		{
			string[] param	= oneKeyData.Split(':');
			if(param.Length >= 3)
			{
				if(param[0] == "EV")
				{
					// イベント
					AnimationEventType type		= AnimationEventType.None;

					// Invariant culture makes "0.5" parse the same in every locale.
					float time					= float.Parse(param[1].Trim(), System.Globalization.CultureInfo.InvariantCulture);
					if(param[2] == "KeyDisable")			type	= AnimationEventType.KeyDisable;
					else if(param[2] == "SkipFrame")		type	= AnimationEventType.SkipFrame;
					else if(param[2] == "Disp")				type	= AnimationEventType.Disp;

					// Event names other than KeyDisable, SkipFrame and Disp are dropped.
					if(type != AnimationEventType.None)
					{
						int wk		= 0;
						if(param.Length >= 4)
						{
							wk	= int.Parse(param[3].Trim());
						}
						eventData.Add(time, type, wk);
					}
				}
				else
				{
					// キーフレーム
					KeyFrameType type1	= KeyFrameType.Invalid;
					// "S" writes one value to both scale axes, and "COL" writes it to R, G and B
					// but not A. Unknown names leave all three types Invalid, so nothing is
					// stored.
					KeyFrameType type2	= KeyFrameType.Invalid;
					KeyFrameType type3	= KeyFrameType.Invalid;

					if(param[0] == "PX")		type1	= KeyFrameType.PositionX;
					else if(param[0] == "PY")	type1	= KeyFrameType.PositionY;

					else if(param[0] == "ROT")	type1	= KeyFrameType.Rotate;

					else if(param[0] == "SX")	type1	= KeyFrameType.ScaleX;
					else if(param[0] == "SY")	type1	= KeyFrameType.ScaleY;
					else if(param[0] == "S")
					{
						type1	= KeyFrameType.ScaleX;
						type2	= KeyFrameType.ScaleY;
					}

					else if(param[0] == "R")	type1	= KeyFrameType.ColorR;
					else if(param[0] == "G")	type1	= KeyFrameType.ColorG;
					else if(param[0] == "B")	type1	= KeyFrameType.ColorB;
					else if(param[0] == "A")	type1	= KeyFrameType.ColorA;
					else if(param[0] == "COL")
					{
						type1	= KeyFrameType.ColorR;
						type2	= KeyFrameType.ColorG;
						type3	= KeyFrameType.ColorB;
					}

					// Time and value are parsed even for unknown names, so a malformed number
					// throws in either case.
					float time	= float.Parse(param[1].Trim(), System.Globalization.CultureInfo.InvariantCulture);
					float val	= float.Parse(param[2].Trim(), System.Globalization.CultureInfo.InvariantCulture);
					if(type1 != KeyFrameType.Invalid)
					{
						animationData[(int)type1].Add(time, val);
					}
					if(type2 != KeyFrameType.Invalid)
					{
						animationData[(int)type2].Add(time, val);
					}
					if(type3 != KeyFrameType.Invalid)
					{
						animationData[(int)type3].Add(time, val);
					}
				}
			}
		}

		// The keys are added to any existing ones, then every track is sorted and the length is
		// recomputed from all tracks.
		fTimeLength	= 0.0f;
		for(int i = 0; i < (int)KeyFrameType.Num; i++)
		{
			animationData[i].Sort();
			float wk	= animationData[i].GetTimeLength();
			if(fTimeLength < wk)
			{
				fTimeLength	= wk;
			}
		}
		eventData.Sort();
	}

	/// <summary>
	/// The list is sorted again after each event is added, which also moves the event cursor back
	/// to the start.
	/// </summary>
	public void AddEvent(AnimationEventType eventType, float fTime, int param = 0)
	{
		eventData.Add(fTime, eventType, param);
		eventData.Sort();
	}

	/// <summary>
	/// The length can only grow here, taking the last key time of this track.
	/// </summary>
	public void AddKeyFrame(KeyFrameType keyType, float fTime, float fValue)
	{
		animationData[(int)keyType].Add(fTime, fValue);
		animationData[(int)keyType].Sort();
		float wk	= animationData[(int)keyType].GetTimeLength();
		if(fTimeLength < wk)
		{
			fTimeLength	= wk;
		}
	}

	public void AddKeyFrame_Pos(float fTime, Vector2 pos)
	{
		AddKeyFrame(KeyFrameType.PositionX, fTime, pos.x);
		AddKeyFrame(KeyFrameType.PositionY, fTime, pos.y);
	}

	public void AddKeyFrame_Scale(float fTime, Vector2 scale)
	{
		AddKeyFrame(KeyFrameType.ScaleX, fTime, scale.x);
		AddKeyFrame(KeyFrameType.ScaleY, fTime, scale.y);
	}

	/// <summary>
	/// Unlike AddKeyFrame_Color, this leaves the alpha track untouched.
	/// </summary>
	public void AddKeyFrame_ColorRGB(float fTime, Color color)
	{
		AddKeyFrame(KeyFrameType.ColorR, fTime, color.r);
		AddKeyFrame(KeyFrameType.ColorG, fTime, color.g);
		AddKeyFrame(KeyFrameType.ColorB, fTime, color.b);
	}

	public void AddKeyFrame_Color(float fTime, Color color)
	{
		AddKeyFrame(KeyFrameType.ColorR, fTime, color.r);
		AddKeyFrame(KeyFrameType.ColorG, fTime, color.g);
		AddKeyFrame(KeyFrameType.ColorB, fTime, color.b);
		AddKeyFrame(KeyFrameType.ColorA, fTime, color.a);
	}

	/// <summary>
	/// If the next SkipFrame event lies ahead, the animation time jumps to it and the Skip flag is
	/// set. The events in between then come out of Get in one batch, so a skipped Disp or
	/// KeyDisable still takes effect. When no such event exists, GetNextEventTime returns -1 and
	/// nothing happens.
	/// </summary>
	public override void OnMouseEvent_MouseDown(MouseManager_EventParam p)
	{
		// 次に SkipFrame が来たら、そこまで飛ばす
		float fTime	= eventData.GetNextEventTime(AnimationEventType.SkipFrame);
		if(fTime > animationTime.fNowTime)
		{
			animationTime.fTime	= fTime;

			animationTime.SetFlag(AnimationTime.Flag.Skip);
		}
	}
}
