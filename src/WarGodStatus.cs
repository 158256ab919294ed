/*
 * Detail window for one war-god record. OnStart fills the name, face, level, trigger timing,
 * chance, use count, effect and lore from warGodData, which must be set before OnStart, and picks
 * the frame and colours from those values. Reading parentList creates a WarGodStatusList if none
 * is stored, so whenever objInfoWindow exists, OnStart attaches a SideSwiperAttachment that drives
 * OnSideSwipe. The list then calls SetMoveDestination, and SlideUpdate moves WindowParent each
 * frame. OnExit and OnDestroyCalled close the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WarGodStatus : KTUIWindowBase
{
	public GameObject messageReciever = null;
	public bool isNoAnime = false;
	public bool bInBattle = false;
	public bool isLargeFaceEnable = false;
	
	private GameObject objDetail = null;

	public GameObject posLeft;
	public GameObject posRight;
	
	public GameObject objFaceFrameNormal;
	public GameObject objFaceFrameSilver;
	public GameObject objFaceFrameGold;
	
	public GameObject objDebugBtn;
	public GameObject objDebugBtnText;
	public GameObject objDebugBtnOn;
	public GameObject objDebugBtnOff;	
	public GameObject objSearchButton;
	
	/// <summary>
	/// Backing field for parentList; the getter fills it on first read by copying warGodData,
	/// isNoAnime and messageReciever, so those must already be set at that point.
	/// </summary>
	private WarGodStatusList __parentList = null;
	public bool noFade = false;
	
	public enum MoveState
	{
		None,
		Right,
		Left,
	};
	/// <summary>
	/// Slide state: swipeDir is the current direction, destX the target local X of WindowParent,
	/// and slideLock a countdown in seconds during which swipes are ignored.
	/// </summary>
	MoveState swipeDir = MoveState.None;
	float destX = 0f;
	float slideLock = 0.0f;
	
	public GameObject objLargeFaceView;
	public KTUIButton buttonFaceIcon;
	public GameObject objLargeFaceEnableIcon;
	
	public GameObject objInfoWindow;
	
	public GameObject objName;
	public GameObject objRubi;
	public GameObject objParam_Level;
	public GameObject objWarGodFace;
	public GameObject objFace;
	public SpriteRenderer objIcon_Type;
	
	public GameObject objName_Type;
	public GameObject objParam_Timing;
	public GameObject objParam_Chance;
	public GameObject objParam_Count;
	public GameObject objParam_Effect;
	public GameObject objParam_Lore;

	public AnimationShow openAnimation;
	
	public GameObject objWindowParent;
	private bool bRender = true;
	
	public WarGodData warGodData{ get; set; }
	
	public WarGodStatusList parentList
	{
		get
		{
			// Reading the property after it was set to null builds a new list, so the getter does
			// not return null.
			if ( __parentList == null )
			{
				__parentList = new WarGodStatusList();
				__parentList.warGodData = warGodData;
				__parentList.warGodList = null;
				__parentList.isNoAnime = isNoAnime;
				__parentList.messageReciever = messageReciever;
				__parentList.warGodStatus = this;
				__parentList.Init();
			}
			return __parentList;
		}
		set
		{
			__parentList = value;
		}
	}
	
	protected override void OnAwake()
	{
		base.OnAwake();
	}
	
	protected override void OnStart()
	{
		base.OnStart();

		// The face button and its marker are only switched on here; when the flag is false they
		// keep the state they already have.
		if(isLargeFaceEnable)
		{
			buttonFaceIcon.enable = true;
			objLargeFaceEnableIcon.SetActive(true);
		}
		// The search button is hidden in battle and whenever the NetConf flag is off.
		if ( NetConf.IsYahooCollab == false || bInBattle == true )
		{
			objSearchButton.SetActive(false);
		}
		
		if ( objInfoWindow != null )
		{
			objInfoWindow.GetComponent<KTUIDetectOutputTap>().isFade = !noFade;
			// This read also creates the list on first use, after which the swipe detector is
			// attached to the info window with this script as its target.
			if ( parentList != null )
			{
				SideSwiperAttachment attachment = objInfoWindow.AddComponent<SideSwiperAttachment>();
				attachment.parentScript = this;
			}
		}
		
		//レイヤ設定
		gameObject.SetLayerChildAll(gameObject, 0);
		
		//パラメータセット
		SetParam("Name", ref objName, warGodData.warGod.name);
		SetParam("Rubi", ref objRubi, warGodData.warGod.rubi);
		;GameObject objFaceParent = gameObject.FindFromNameInChildWithCache("WarGodFace", ref objWarGodFace);
		FaceIcon faceicon = objFaceParent.FindFromNameInChildWithCache("Face", ref objFace).GetComponent<FaceIcon>();
		faceicon.faceID = warGodData.warGod.nImageID;
		faceicon.isLarge = true;
		// Frame tier by level: 20 or more is gold, 10 to 19 is silver and below 10 is normal, so
		// level 15 shows silver. Only one frame is activated here.
		if ( warGodData.nLevel >= 20 )
		{
			objFaceFrameGold.SetActive(true);
		}
		else if ( warGodData.nLevel >= 10 )
		{
			objFaceFrameSilver.SetActive(true);
		}
		else
		{
			objFaceFrameNormal.SetActive(true);
		}
		
		SetParam("Param_Level", ref objParam_Level, warGodData.nLevel + "/" +warGodData.warGod.nMaxLevel);
		// The level text switches to the MinusValue colour once the level reaches the maximum.
		SetColor("Param_Level", ref objParam_Level, warGodData.nLevel >= warGodData.warGod.nMaxLevel ? GameColor.MinusValue : GameColor.NormalText);
		if ( objIcon_Type != null )
		{
			objIcon_Type.color = warGodData.warGod.iconColor;
			SetParam("Param_Type", ref objName_Type, warGodData.warGod.typeText);
		}
		// A timing other than the three listed leaves the timing label unchanged.
		switch ( warGodData.warGod.triggerTiming )
		{
		case ConstWarGodData.TriggerTiming.TurnStart:
			SetParam("Param_Timing", ref objParam_Timing, "ターン開始時".Localize());
			break;
		case ConstWarGodData.TriggerTiming.TurnEnd:
			SetParam("Param_Timing", ref objParam_Timing, "ターン終了時".Localize());
			break;
		case ConstWarGodData.TriggerTiming.BattleEnd:
			SetParam("Param_Timing", ref objParam_Timing, "戦闘終了時".Localize());
			break;
		}
		// The chance is stored in hundredths of a percent. In battle, passive-skill bonuses are
		// added before display, so 2500 plus a 500 bonus prints 30.00%.
		int param_effect = warGodData.nTriggerChance;
		if ( bInBattle == true )
		{
			param_effect += ConstPassiveSkill.GetTotalEffect(BattleData.Instance.playerData.GetPassiveEffectList(PassiveSkillEffectID.IncreaseWarGodChance));
		}
		SetParam("Param_Chance", ref objParam_Chance, (param_effect * 0.01f).ToString("0.00") + "%");
		// The colour compares the base chance, without the bonus, against the template's chance; a
		// higher value shows PlusValue.
		SetColor("Param_Chance", ref objParam_Chance, warGodData.nTriggerChance <= warGodData.warGod.nTriggerChance ? GameColor.NormalText : GameColor.PlusValue);
		// A positive count shows remaining/total, where remaining is the total minus
		// GameWorkData's use count, so 3 uses with 1 spent reads 2/3. A count of zero or less is
		// shown as unlimited.
		if ( warGodData.nTriggerCount > 0 )
		{
			SetParam("Param_Count", ref objParam_Count, string.Format("{0}/{1}".Localize(), warGodData.nTriggerCount - GameWorkData.Instance.nWarGodUseCount, warGodData.nTriggerCount));
			SetColor("Param_Count", ref objParam_Count, warGodData.nTriggerCount <= warGodData.warGod.nTriggerCount ? GameColor.NormalText : GameColor.PlusValue);
		}
		else
		{
			SetParam("Param_Count", ref objParam_Count, "無制限".Localize());
		}
		SetParam("Param_Effect", ref objParam_Effect, warGodData.warGod.effect);
		SetParam("Param_Lore", ref objParam_Lore, warGodData.warGod.lore);
	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate();
		if ( parentList != null )
		{
			SlideUpdate();
		}
	}
	
	private void SlideUpdate()
	{
		// slideLock counts down by frame time; OnSideSwipe only acts once it has reached zero or
		// below.
		if ( slideLock > 0f )
		{
			slideLock -= GameMath.DeltaTime();
		}
		if ( swipeDir != MoveState.None )
		{
			if ( objWindowParent == null )
			{
				objWindowParent = gameObject.FindFromNameInChild("WindowParent");
			}
			// Speed is 50 local units per second, and each step is clamped at destX. For example,
			// moving from x 0 toward 10 at 0.1 s per frame takes two frames.
			float moveSpeed = 50.0f;
			float x = 0f;
			switch ( swipeDir )
			{
				case MoveState.Right:
				{
					x = objWindowParent.transform.localPosition.x + GameMath.DeltaTime() * moveSpeed;
					if ( x >= destX )
					{
						x = destX;
						swipeDir = MoveState.None;
					}
					objWindowParent.transform.localPosition = new Vector3(x , objWindowParent.transform.localPosition.y, objWindowParent.transform.localPosition.z);
					break;
				}
				case MoveState.Left:
				{
					x = objWindowParent.transform.localPosition.x - (GameMath.DeltaTime() * moveSpeed);
					if ( x <= destX )
					{
						x = destX;
						swipeDir = MoveState.None;
					}
					objWindowParent.transform.localPosition = new Vector3(x , objWindowParent.transform.localPosition.y, objWindowParent.transform.localPosition.z);
					break;
				}
			}

			// Arriving at 0 keeps the window; arriving anywhere else means the window slid out, so
			// it is destroyed at once.
			if ( swipeDir == MoveState.None )
			{
				if(destX != 0f)
				{
					GameObject.DestroyImmediate(gameObject);
				}
			}
		}
	}
	
	/// <summary>
	/// Cached overloads store the lookup result in the passed field so later calls skip the child
	/// search; the uncached overloads below search on every call.
	/// </summary>
	void SetParam(string name, ref GameObject cache, int nValue)
	{
		gameObject.FindFromNameInChildWithCache(name, ref cache).ChangeText(nValue.ToString());
	}
	void SetParam(string name, ref GameObject cache, string value)
	{
		gameObject.FindFromNameInChildWithCache(name, ref cache).ChangeText(value);
	}
	void SetColor(string name, ref GameObject cache, Color color)
	{
		gameObject.FindFromNameInChildWithCache(name, ref cache).SetObjectColor(color);
	}
	
	void SetParam(string name, int nValue)
	{
		gameObject.FindFromNameInChild(name).ChangeText(nValue.ToString());
	}
	void SetParam(string name, string value)
	{
		gameObject.FindFromNameInChild(name).ChangeText(value);
	}
	void SetColor(string name, Color color)
	{
		gameObject.FindFromNameInChild(name).SetObjectColor(color);
	}
	
	public IEnumerator OnPushButton(string name)
	{
		if(name == "Back")
		{
			// Back does nothing while openAnimation is assigned.
			if ( openAnimation != null )
			{
				yield break;
			}
		    Exit();
		}
		else if(name == "PlayerFace")
		{
			// Only one large face view is opened at a time, and the clone receives the war-god's
			// image ID.
			if(LargeFaceView.isOpen == false)
			{
				GameObject clone = Instantiate(objLargeFaceView) as GameObject;
				LargeFaceView script = clone.GetComponent<LargeFaceView>();
				script.faceId = warGodData.warGod.nImageID;
			}
		}
		else if ( objDebugBtn != null && name == objDebugBtn.name )
		{
			// Toggles the global debug flag and shows the matching on or off marker and text
			// colour.
			GameWorkData.Instance.isDebugWarGod = !GameWorkData.Instance.isDebugWarGod;
			if ( GameWorkData.Instance.isDebugWarGod == true )
			{
				objDebugBtnOn.SetActive(true);
				objDebugBtnOff.SetActive(false);
				objDebugBtnText.SetObjectColor(GameColor.Dark);	
			}
			else
			{
				objDebugBtnOn.SetActive(false);
				objDebugBtnOff.SetActive(true);
				objDebugBtnText.SetObjectColor(GameColor.NormalText);
			}
		}
		
	else if(name == objSearchButton.name)
	{
		YahooTweetSearch.Search(warGodData.warGod.name);
	}
	else
	{
		yield break;
	}
	}
	
	public void OnPushButtonImmediate(string name)
	{
		// Any immediate press blocks OnSideSwipe for 0.7 s of frame time.
		slideLock = 0.7f;
	}
	
	public void OnPushButtonLong(string name)
	{
	}
	
	protected override void OnExit()
	{
		// Closes any open detail window first.
		if ( objDetail != null )
		{
			objDetail.Close();
			objDetail = null;
		}
		if ( messageReciever != null && parentList == null )
		{
			messageReciever.SendMessage("OnWarGodStatusExit", SendMessageOptions.DontRequireReceiver);
		}
		
		if ( parentList != null )
		{
			parentList.Close();
			parentList = null;
		}
		
		// When bRender is false, the window's renderers are hidden before the close call.
		if ( bRender == false )
		{
			gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent).EnableRendererChildAll(false);
		}
		gameObject.CloseDirect(gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent));
	}
	
	protected override void OnDestroyCalled()
	{
		if ( parentList != null )
		{
			parentList.Close();
			parentList = null;
		}
		base.OnDestroyCalled();
	}
	
	private void UpdateParamColor()
	{
	}
	
	/// <summary>
	/// Moves WindowParent at once to local X, keeping Y and Z, with no slide.
	/// </summary>
	public void Reposition(float x)
	{
		gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent).transform.localPosition = new Vector3(x, gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent).transform.localPosition.y, gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent).transform.localPosition.z);
	}
	
	/// <summary>
	/// Sets the slide target and picks the direction from the current X. Equal positions give no
	/// movement, so SlideUpdate neither moves nor destroys the window.
	/// </summary>
	public void SetMoveDestination(float x)
	{
		destX = x;
		
		float _x = gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent).transform.localPosition.x;
		if ( _x > destX )
		{
			swipeDir = MoveState.Left;
		}
		else if ( _x < destX)
		{
			swipeDir = MoveState.Right;
		}
		else
		{
			swipeDir = MoveState.None;
		}
	}
	
	public void OnSideSwipe(bool isRight)
	{
		// A swipe is ignored while the lock is counting down, while a slide is running, or when
		// the list holds one war-god or fewer; otherwise the list handles the change of entry and
		// a flick sound plays.
		if ( slideLock <= 0f && parentList != null )
		{
			if ( swipeDir == MoveState.None )
			{
				if ( parentList.warGodList.Length > 1 )
				{
					parentList.OnSlideEnd(isRight);
					//SE
					SoundManager.Instance.PlaySE(SE_ID.Global_Flick);
				}
			}
		}
	}
}
