/*
 * Shows a battle-time status window for one BattlePlayerData. OnStart fills named child objects
 * with the actor's name, power, level, cost, HP, attack, speed, bonus values, skill, equipment and
 * passives, then colors stats against their base values and fades and opens the window. SetParam
 * and SetColor look each child up by name and keep it in the ref field they are given. Button
 * callbacks open detail prefabs or item status windows, and OnExit closes those, the fade and
 * parentList. Side swipes are forwarded to parentList, while SetMoveDestination and OnUpdate slide
 * WindowParent and destroy the window when it stops at a non-zero destination.
 */
using UnityEngine;
using System.Collections;

public class PlayerStatusBattle : KTUIWindowBase
{
	/// <summary>
	/// Copied to the fade only when one is created, so it has no effect while noFade is set.
	/// </summary>
	public bool fadeIsAbsoluteTime;

	/// <summary>
	/// Created in OnStart unless noFade is set; FadeStart in OnStart and FadeEnd in OnExit are
	/// guarded by the same flag.
	/// </summary>
	KTUIFade fade = null;
	public GameObject messageReciever;
	public GameObject PrefabJobDetail;
	public GameObject PrefabPassiveDetail;

	public GameObject objDebugButtons;
	public GameObject objWeaponBtn;

	/// <summary>
	/// Holds the most recently opened job or passive detail window so that OnExit can close it.
	/// </summary>
	GameObject objDetail;

	public GameObject objWindowParent;
	public GameObject objFace;
	public GameObject objIconJob;

	public GameObject objBattleStatusNormal;
	public GameObject objBattleStatusEffect;

	public GameObject objInfoWindow;
	public GameObject objName;
	public GameObject objRubi;
	public GameObject objParamFamily;
	public GameObject objPowerBonus;
	public GameObject objEnlightenBonus;
	public GameObject objNameJob;
	public GameObject objParamLv;
	public GameObject objParamLvSlash;
	public GameObject objParamLvMax;
	public GameObject objParamCost;
	public GameObject objTitleCost;
	public GameObject objTitleExp;
	public GameObject objParamHp;
	public GameObject objParamHpMax;
	public GameObject objParamAttack;
	public GameObject objParamSpeed;
	public GameObject objParam_ReisoHP;
	public GameObject objParam_ReisoStr;
	public GameObject objParam_ReisoSpd;
	public GameObject objParamSkill;
	public GameObject objParamSkillExplain;
	public GameObject objItemIcon;
	public GameObject objItemIconS1;
	public GameObject objItemIconS2;

	public GameObject[] objParam_Passive;
	public GameObject[] objParam_EnlightenPassive;

	public GameObject[] aObjIconJobXY = new GameObject[9];
	/// <summary>
	/// Indexed by rank - 1, so the four slots hold ranks 1 to 4; nRare must stay in that range.
	/// </summary>
	public GameObject[] aObjDecRank = new GameObject[4];

	/// <summary>
	/// When false, OnExit turns off every child renderer of WindowParent before closing it.
	/// </summary>
	bool bRender = true;

	/// <summary>
	/// Must be assigned before OnStart runs, because OnStart reads it on its first lines without a
	/// null check.
	/// </summary>
	public BattlePlayerData playerData { get; set; }
    /// <summary>
    /// Font used for bonus values of 10 or more; txtCharacter7 is used for 1 to 9.
    /// </summary>
    public Texture2D txtCharacter7;
    public Texture2D txtCharacter8;

	public bool isNoAnime;

	public bool noFade;

    protected override void OnStart()
    {
		base.OnStart();

		// Shared counter reused by the equipment loop and both passive loops.
		int index = 0;

		// レイヤーを設定する
		gameObject.SetLayerChildAll( gameObject, 0 );

		// フェード
		if ( !noFade ) {
			fade = this.CreateFade ( 100f );
		}

		if (fade != null && fadeIsAbsoluteTime)
		{
			fade.isAbsoluteTime = fadeIsAbsoluteTime;
		}

		// Only switched on here and never switched off, so the prefab's own active state applies
		// when the flag is off.
		if (DebugData.Instance.isDebugBattleMenu)
		{
			objDebugButtons.SetActive(true);
		}

		string name = playerData.playerData.name;
		string rubi = playerData.playerData.rubi;

		SetParam("Name", name, ref objName);
		SetParam("Rubi", rubi, ref objRubi);

		// 超人情報
		if (playerData.playerData.nPower == 0)
		{
			// An nPower of 0 clears the text. Otherwise the power name is shown, and for
			// non-friends with a positive buff a bonus line is added, e.g. a buff of 10 gives
			// "<power>+10%".
			SetParam("Param_Family", "", ref objParamFamily);

		}
		else
		{
			SetParam("Param_Family", playerData.playerData.szPower, ref objParamFamily);
			if (!playerData.isFriend && GameData.Instance.powerBuffData[playerData.playerData.nPower] > 0)
			{
				SetParam("Power_Bonus", playerData.playerData.szPower + "+" + GameData.Instance.powerBuffData[playerData.playerData.nPower] + "%", ref objPowerBonus);
			}

		}

		if (playerData.playerData.nEnlighten > 0)
		{
			// nEnlighten is scaled by 0.01 and printed with one decimal place, e.g. 250 becomes
			// "+2.5%" after the localized prefix.
			SetParam("Enlighten_Bonus", "開眼+".Localize() + string.Format("{0:F1}", playerData.playerData.nEnlighten * 0.01f) + "%", ref objEnlightenBonus);
		}
		
		// 顔アイコン
		gameObject.FindFromNameInChildWithCache("Face", ref objFace);
		FaceIcon faceIcon = objFace.GetComponent<FaceIcon>();
		faceIcon.faceID = playerData.playerData.nFaceID;
		faceIcon.isLarge = true;

		// 枠
		int rank = ConstData.Instance.playerData[playerData.playerData.id].nRare;
		string name2 = "DecRank" + rank.ToString();
		gameObject.FindFromNameInChildWithCache(name2, ref aObjDecRank[rank - 1]);
		aObjDecRank[rank - 1].SetActive(true);
		if ( !playerData.isSpy ) {
			aObjDecRank[rank - 1].FindFromNameInChild( "Rare" ).SetActive( true );
		}

		// 職アイコン
		int jobIcon = ConstData.Instance.jobData[playerData.playerData.nJob].nIconID;
		gameObject.FindFromNameInChildWithCache("Icon_Job", ref objIconJob);
		SpriteRenderer jobSprite = objIconJob.GetComponent<SpriteRenderer>();
		// A job icon id of 0 or less clears the sprite instead of loading one.
		if (jobIcon > 0)
		{
			jobSprite.sprite = SpriteCorrecter.GetJobIcon(jobIcon, false );
		}
		else
		{
			jobSprite.sprite = null;
		}

		SetParam("Name_Job", ConstData.Instance.jobData[playerData.playerData.nJob].GetRankName(playerData.playerData.nJobRank), ref objNameJob);
		
		// Param_Lv
		if (!playerData.isNormalActor)
		{
			// Non-normal actors show only the level, with the slash and the max blanked. Normal
			// actors also get the max level, and the slash keeps its prefab text.
			SetParam("Param_Lv", playerData.GetLevel().ToString(), ref objParamLv);
			SetParam("Param_LvSlash", "", ref objParamLvSlash);
			SetParam("Param_LvMax", "", ref objParamLvMax);
		}
		else
		{
			SetParam("Param_Lv", playerData.GetLevel().ToString(), ref objParamLv);
			SetParam("Param_LvMax", playerData.playerData.nMaxLevel.ToString(), ref objParamLvMax);
		}

		// コスト
		if (playerData.isNormalActor)
		{
			// Only normal actors show cost. Others blank the cost title, the cost value and the
			// exp title.
			SetParam("Param_Cost", playerData.playerData.nCost, ref objParamCost);
		}
		else
		{
			SetParam("Title_Cost", "", ref objTitleCost);
			SetParam("Param_Cost", "", ref objParamCost);
			SetParam("Title_Exp", "", ref objTitleExp);
		}

		SetParam("Param_Hp", playerData.GetHP().ToString(), ref objParamHp);
		SetParam("Param_HpMax", playerData.GetMaxHP().ToString(), ref objParamHpMax);
		SetParam("Param_Attack", playerData.GetAttack(false), ref objParamAttack);

		if (playerData.playerData.nReisoHP > 0)
		{
			// A positive bonus is shown as "+N" and a non-positive one is blanked. For example, 12
			// gives "+12" in txtCharacter8 and 5 gives "+5" in txtCharacter7; the same rule
			// repeats for attack and speed.
			SetParam("Reiso_Hp", "+" + playerData.playerData.nReisoHP, ref objParam_ReisoHP);

			if (playerData.playerData.nReisoHP >= 10)
			{
				objParam_ReisoHP.GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter8;
			}
			else
			{
				objParam_ReisoHP.GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter7;
			}
		}
		else
		{
			SetParam("Reiso_Hp", "", ref objParam_ReisoHP);
		}
		if (playerData.playerData.nReisoStr > 0)
		{
			SetParam("Reiso_Attack", "+" + playerData.playerData.nReisoStr, ref objParam_ReisoStr);

			if (playerData.playerData.nReisoStr >= 10)
			{
				objParam_ReisoStr.GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter8;
			}
			else
			{
				objParam_ReisoStr.GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter7;
			}
		}
		else
		{
			SetParam("Reiso_Attack", "", ref objParam_ReisoStr);
		}
		if (playerData.playerData.nReisoSpd > 0)
		{
			SetParam("Reiso_Speed", "+" + playerData.playerData.nReisoSpd, ref objParam_ReisoSpd);

			if (playerData.playerData.nReisoSpd >= 10)
			{
				objParam_ReisoSpd.GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter8;
			}
			else
			{
				objParam_ReisoSpd.GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter7;
			}
		}
		else
		{
			SetParam("Reiso_Speed", "", ref objParam_ReisoSpd);
		}

		// Battle speed is computed against the whole party when a parentList exists, otherwise
		// against playerData.ToArray1(); UpdateParamColor passes the same argument, so the color
		// matches the shown value.
		SetParam("Param_Speed", playerData.GetBattleSpeed(parentList == null ? playerData.ToArray1() : parentList.playerList), ref objParamSpeed);

		if (playerData.playerData.skill != null)
		{
			SetParam("Param_Skill", playerData.playerData.skill.name, ref objParamSkill);
			SetParam("Param_SkillExplain", playerData.playerData.skill.explain, ref objParamSkillExplain);
		}
		else
		{
			// With no skill, a localized placeholder name and an empty explanation are shown.
			SetParam("Param_Skill", "－－－".Localize(), ref objParamSkill);
			SetParam("Param_SkillExplain", "", ref objParamSkillExplain);
		}

		// Recolors HP, attack, speed, cost and skill by comparing the computed values with the
		// stored base values.
		UpdateParamColor();

		gameObject.FindFromNameInChildWithCache("InfoWindow", ref objInfoWindow);

		// Added at runtime to the info window on every start and linked back to this window.
		SideSwiperAttachment sideSwiperAttachment = objInfoWindow.AddComponent<SideSwiperAttachment>();
		sideSwiperAttachment.parentScript = this;

		// 武器アイコン
		gameObject.FindFromNameInChildWithCache("ItemIcon", ref objItemIcon);
		ItemIcon itemIcon = objItemIcon.FindFromNameInChild("Icon").GetComponent<ItemIcon>();

		// With no weapon, the placeholder text and empty frame are shown and the button is
		// disabled. Otherwise the icon id is set and the equipped art replaces the placeholder.
		if (playerData.weapon == null)
		{
			objItemIcon.FindFromNameInChild("WeaponStr").SetActive(true);
			objItemIcon.FindFromNameInChild("BackFrameItem").SetActive(true);
			objItemIcon.GetComponent<KTUIButton>().disable = true;
		}
		else
		{
			itemIcon.iconID = playerData.weapon.iconID;

			objItemIcon.FindFromNameInChild("WeaponGroundwork").SetActive(true);
			objItemIcon.FindFromNameInChild("Image_EquipButton").SetActive(false);
			objItemIcon.FindFromNameInChild("WeaponStr").SetActive(false);
		}

		// 戦国アイテム
		for (index = 0; index < 2; index++)
		{
			GameObject objITemIconS = null;

			switch (index)
			{
				case 0:
					objITemIconS = gameObject.FindFromNameInChildWithCache("ItemIconS1", ref objItemIconS1);
					break;

				case 1:
					objITemIconS = gameObject.FindFromNameInChildWithCache("ItemIconS2", ref objItemIconS2);
					break;

				default:
					objITemIconS = gameObject.FindFromNameInChild("ItemIconS" + (index + 1).ToString());
					break;
			}

			ItemIcon itemIconS = objITemIconS.FindFromNameInChild("Icon").GetComponent<ItemIcon>();

			if (index == 0)
			{
				if (playerData.playerData.equipedSWeapon1 == null)
				{
					objITemIconS.FindFromNameInChild("SengokuStr1").SetActive(true);
					objITemIconS.FindFromNameInChild("BackFrameItem").SetActive(true);
					objITemIconS.GetComponent<KTUIButton>().disable = true;
				}
				else
				{
					itemIconS.iconID = playerData.playerData.equipedSWeapon1.iconID;

					objITemIconS.FindFromNameInChild("WeaponGroundwork").SetActive(true);
					objITemIconS.FindFromNameInChild("Image_EquipButton").SetActive(false);
					objITemIconS.FindFromNameInChild("SengokuStr1").SetActive(false);
				}
			}
			else
			{
				if (playerData.playerData.equipedSWeapon2 == null)
				{
					objITemIconS.FindFromNameInChild("SengokuStr2").SetActive(true);
					objITemIconS.FindFromNameInChild("BackFrameItem").SetActive(true);
					objITemIconS.GetComponent<KTUIButton>().disable = true;
				}
				else
				{
					itemIconS.iconID = playerData.playerData.equipedSWeapon2.iconID;

					objITemIconS.FindFromNameInChild("WeaponGroundwork").SetActive(true);
					objITemIconS.FindFromNameInChild("Image_EquipButton").SetActive(false);
					objITemIconS.FindFromNameInChild("SengokuStr2").SetActive(false);
				}
			}
		}
		// アルテマ
		if( objParam_Passive != null ) {
			// Up to three rows, limited by the array length. A filled slot shows its passive name,
			// a slot at or past nMaxPassive shows "-", and an open empty slot shows the name of
			// passiveSkill[0]. For example, nMaxPassive 2 with only slot 0 filled gives name,
			// default name, "-".
			for( index=0; index<3 && index<objParam_Passive.Length; index++ ) {
				if ( index < objParam_Passive.Length && playerData.playerData.passive[index] != null && playerData.playerData.passive[index].id != 0 ) {
					SetParam( "Param_Passive" + (index+1).ToString(), playerData.playerData.passive[index].name, ref objParam_Passive[index] );
				} else if ( playerData.playerData.nMaxPassive <= index ) {
					SetParam( "Param_Passive" + (index+1).ToString(), "-".Localize(), ref objParam_Passive[index] );
				} else {
					var data = ConstData.Instance.passiveSkill[0];
					SetParam( "Param_Passive" + (index+1).ToString(), data.name, ref objParam_Passive[index] );
				}
				// Each row is white when isEnablePassive(index, 0) holds and grey otherwise,
				// whatever text it shows.
				if ( playerData.playerData.isEnablePassive( index, 0 ) ) {
					SetColor( "Param_Passive" + (index+1).ToString(), Color.white, ref objParam_Passive[index] );
				} else {
					SetColor( "Param_Passive" + (index+1).ToString(), Color.grey, ref objParam_Passive[index] );
				}
			}
		}
		if( objParam_EnlightenPassive != null ) {
			for( index=0; index<2; index++ ) {
				// Enlighten passives live in passive slots 3 and 4, checked against the array
				// length. A filled slot is shown in PlusValue color, and an empty or missing one
				// shows the localized empty text in grey.
				int enlightenIndex = index + 3;
				if ( enlightenIndex < playerData.playerData.passive.Length && playerData.playerData.passive [enlightenIndex] != null && playerData.playerData.passive [enlightenIndex].id != 0 ) {
					SetParam( "Param_E_Passive" + (index+1).ToString(), playerData.playerData.passive [enlightenIndex].name, ref objParam_EnlightenPassive[index] );
					SetColor( "Param_E_Passive" + (index+1).ToString(), GameColor.PlusValue, ref objParam_EnlightenPassive[index] );
				} else {
					SetParam( "Param_E_Passive" + (index+1).ToString(), "なし".Localize(), ref objParam_EnlightenPassive[index] );
					SetColor( "Param_E_Passive" + (index+1).ToString(), Color.grey, ref objParam_EnlightenPassive[index] );
				}
			}
		}
		// フェードイン
		if ( !noFade ) {
			// Started after every field is filled, so the fade-in never reveals half-set text.
			fade.FadeStart();
		}

		// ウィンドウ出現
		if (!isNoAnime)
		{
			gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent);
			objWindowParent.Open(SE_ID.Default);
		}

		if (objWeaponBtn != null)
		{
			// The weapon button appears only when there is a weapon to inspect.
			objWeaponBtn.SetActive(playerData != null && playerData.weapon != null);
		}


		if (objBattleStatusNormal != null)
		{
			// A special effect or charge hides the normal status panel and binds the effect
			// display to this actor, then refreshes it.
			if (playerData.GetExistSpecialEffectFlag() > 0 || playerData.GetCharge() > 0)
			{
				objBattleStatusNormal.SetActive(false);
			}
		}

		if (objBattleStatusEffect != null)
		{
			if (playerData.GetExistSpecialEffectFlag() > 0 || playerData.GetCharge() > 0)
			{
				var dispRoot = objBattleStatusEffect.GetComponent<BattleSpecialEffectDisp_Root>();
				if (dispRoot != null)
				{
					dispRoot.actor = playerData;
					dispRoot.UpdateActor(true);
				}
			}
		}
    }

	/// <summary>
	/// Finds the named child once, caching it in the given ref field, and replaces its text with
	/// the number's decimal string.
	/// </summary>
	void SetParam( string name, int nValue, ref GameObject cache )
	{
		gameObject.FindFromNameInChildWithCache( name, ref cache ).ChangeText( nValue.ToString() );
	}

	void SetParam(string name, string value, ref GameObject cache)
	{
		gameObject.FindFromNameInChildWithCache( name, ref cache ).ChangeText( value );
	}

	/// <summary>
	/// Uses the same cached lookup as SetParam but changes the object's color instead of its text.
	/// </summary>
	void SetColor( string name, Color color, ref GameObject cache )
	{
		gameObject.FindFromNameInChildWithCache( name, ref cache ).SetObjectColor( color );
	}

    public void OnClickFade()
    {
		Exit();
    }

	public void OnTap()
	{
		Exit();
	}

    /// <summary>
    /// Closes the detail window first, then fades out, plays the close sound and closes
    /// WindowParent. parentList is cleared after closing, so OnDestroyCalled does not close it a
    /// second time.
    /// </summary>
    protected override void OnExit()
    {
		if( objDetail != null ) {
			objDetail.Close();
			objDetail = null;
		}
		// フェードアウト
		if ( !noFade ) {
			fade.FadeEnd();
		}
		SoundManager.Instance.PlaySE(SE_ID.Global_Dialog, 1.0f, false, 0.0f );

		// ウィンドウ閉じる
		gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent);
		if( !bRender ) {
			objWindowParent.EnableRendererChildAll( false );
		}
		gameObject.CloseDirect( objWindowParent );

		if ( parentList != null ) {
			parentList.Close();
			parentList = null;
		}
    }

	protected override void OnDestroyCalled()
	{
		// Closes parentList if the window is destroyed without going through OnExit.
		if ( parentList != null ) {
			parentList.Close();
			parentList = null;
		}
		base.OnDestroyCalled();
	}

	protected override void OnUpdate ()
	{
		base.OnUpdate();

		// Counts down in seconds. While it is positive, OnSideSwipe ignores swipes.
		if ( slideLock > 0.0f ) {
			slideLock -= GameMath.DeltaTime();
		}

		// Moves WindowParent 50 units per second toward destX and clamps on arrival. For example,
		// from x = -10 with a 0.1 s frame the window reaches -5, then stops at 0.
		if ( swipeDir != MoveState.None ) {
			gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent);
			float x = 0;
			switch( swipeDir ) {
			case MoveState.Right:
				x = objWindowParent.transform.localPosition.x + GameMath.DeltaTime() * 50;
				if( x >= destX ) {
					x = destX;
					swipeDir = MoveState.None;
				}
				objWindowParent.transform.localPosition = 
					new Vector3( x, objWindowParent.transform.localPosition.y, objWindowParent.transform.localPosition.z );
				break;
			case MoveState.Left:
				x = objWindowParent.transform.localPosition.x - GameMath.DeltaTime() * 50;
				if( x <= destX ) {
					x = destX;
					swipeDir = MoveState.None;
				}
				objWindowParent.transform.localPosition = 
					new Vector3( x, objWindowParent.transform.localPosition.y, objWindowParent.transform.localPosition.z );
				break;
			}
			// Reaching a non-zero destination removes this window at once. Sliding back to 0 keeps
			// it.
			if( swipeDir == MoveState.None && destX != 0.0f ) {
				DestroyImmediate(gameObject);
			}
		}
	}

	void UpdateParamColor()
	{
		// Each stat uses PlusValue when the computed value is above its base, MinusValue when
		// below and NormalText when equal.
		if ( playerData.GetMaxHP() > playerData.playerData.nMaxHP )
		{
			SetColor("Param_Hp", GameColor.PlusValue, ref objParamHp);
			SetColor("Param_HpMax", GameColor.PlusValue, ref objParamHpMax);
		}
		else if (playerData.GetMaxHP() < playerData.playerData.nMaxHP)
		{
			SetColor("Param_Hp", GameColor.MinusValue, ref objParamHp);
			SetColor("Param_HpMax", GameColor.MinusValue, ref objParamHpMax);
		}
		else if (playerData.GetMaxHP() == playerData.playerData.nMaxHP)
		{
			SetColor("Param_Hp", GameColor.NormalText, ref objParamHp);
			SetColor("Param_HpMax", GameColor.NormalText, ref objParamHpMax);
		}

		if (playerData.GetAttack(false) > playerData.playerData.nAttack)
		{
			SetColor("Param_Attack", GameColor.PlusValue, ref objParamAttack);
		}
		else if (playerData.GetAttack(false) < playerData.playerData.nAttack)
		{
			SetColor("Param_Attack", GameColor.MinusValue, ref objParamAttack);
		}
		else if (playerData.GetAttack(false) == playerData.playerData.nAttack)
		{
			SetColor("Param_Attack", GameColor.NormalText, ref objParamAttack);
		}

		if (playerData.GetBattleSpeed(parentList == null ? playerData.ToArray1() : parentList.playerList) > playerData.playerData.nSpeed)
		{
			SetColor("Param_Speed", GameColor.PlusValue, ref objParamSpeed);
		}
		else if (playerData.GetBattleSpeed(parentList == null ? playerData.ToArray1() : parentList.playerList) < playerData.playerData.nSpeed)
		{
			SetColor("Param_Speed", GameColor.MinusValue, ref objParamSpeed);
		}
		else if (playerData.GetBattleSpeed(parentList == null ? playerData.ToArray1() : parentList.playerList) == playerData.playerData.nSpeed)
		{
			SetColor("Param_Speed", GameColor.NormalText, ref objParamSpeed);
		}

		// Cost is compared with nCostBase rather than a computed value.
		if (playerData.playerData.nCost > playerData.playerData.nCostBase)
		{
			SetColor("Param_Cost", GameColor.PlusValue, ref objParamCost);
		}
		else if (playerData.playerData.nCost < playerData.playerData.nCostBase)
		{
			SetColor("Param_Cost", GameColor.MinusValue, ref objParamCost);
		}
		else if (playerData.playerData.nCost == playerData.playerData.nCostBase)
		{
			SetColor("Param_Cost", GameColor.NormalText, ref objParamCost);
		}

		// Basic skills stay white; any other skill is highlighted with PlusValue.
		if (playerData.playerData.isBasicSkill)
		{
			SetColor("Param_Skill", Color.white, ref objParamSkill);
		}
		else
		{
			SetColor("Param_Skill", GameColor.PlusValue, ref objParamSkill);
		}
	}

	public void OnPushButtonImmediate( string name ) {
		// Any button press blocks side swipes for 0.7 seconds, counted down in OnUpdate.
		slideLock = 0.7f;
	}
	/// <summary>
	/// A long press opens the item status for the matching equipment: ItemIconS1 uses sengokuWeapon
	/// and ItemIconS2 uses sengokuArmour.
	/// </summary>
	public void OnPushButtonLong( string name )
	{
		if (name == "ItemIcon")
		{
			if (playerData != null && playerData.weapon != null)
			{
				KTUIRoot.ItemStatus(playerData.weapon, gameObject,false, false);
			}
		}
		else if (name == "ItemIconS1")
		{
			if (playerData != null && playerData.sengokuWeapon != null)
			{
				KTUIRoot.ItemStatus(playerData.sengokuWeapon, gameObject, false, false);
			}
		}
		else if (name == "ItemIconS2")
		{
			if (playerData != null && playerData.sengokuArmour != null)
			{
				KTUIRoot.ItemStatus(playerData.sengokuArmour, gameObject, false, false);
			}
		}
	}

    /// <summary>
    /// A coroutine so that the DebugHP branch can wait for number input. Every other branch
    /// finishes in the same frame.
    /// </summary>
    public IEnumerator OnPushButton( string name )
    {  
		if (name == "Back")
		{
			Exit();
		}
		else if( name == "Button_Detail_Job" ) {
			if( PrefabJobDetail != null && playerData != null ) {
				// 詳細表示
				objDetail = Instantiate( PrefabJobDetail ) as GameObject;
				JobDetail job = objDetail.GetComponent<JobDetail>();
				job.playerData = playerData;
				job.messageReciever = this.gameObject;
			}
		}
		else if( name == "Button_Detail_Passive" ) {
			if( PrefabPassiveDetail != null && playerData != null ) {
				// 詳細表示
				objDetail = Instantiate( PrefabPassiveDetail ) as GameObject;
				PassiveDetail passive = objDetail.GetComponent<PassiveDetail>();
				passive.playerData = playerData;
				passive.messageReciever = this.gameObject;
				passive.bIsEnlightenPassive = false;
			}
		}
		else if( name == "Button_Detail_EnlightenPassive" ) {
			if ( PrefabPassiveDetail != null && playerData != null ) {
				objDetail = Instantiate(PrefabPassiveDetail) as GameObject;
				PassiveDetail passive = objDetail.GetComponent<PassiveDetail>();
				passive.playerData = playerData;
				passive.messageReciever = this.gameObject;
				passive.bIsEnlightenPassive = true;
			}
		}
        else if (name == "DebugHP")
        {
            var inputNum = new KTUIInputNumDetail.Blocked();
            // Input is limited to 0 through the max HP and starts at the current HP. Confirming
            // sets the debug-use flag and the HP and closes the window; cancelling leaves it open.
            yield return StartCoroutine(inputNum.InputNum(0, playerData.GetMaxHP(), playerData.GetHP()));
            if (inputNum.isDecide)
            {
                GameWorkData.Instance.isBattleDebugUse = true;
                playerData.SetHP(inputNum.nNum);

                Exit();
            }
        }
        else if (name == "DebugABD")
        {
			if ( BattleMain.Instance != null ) {
				BattleMain.Instance.DebugSetSpecialEffect ( playerData );
			}

            Exit();
        }
		else if ( objWeaponBtn != null && name == objWeaponBtn.name ) {
			if (playerData != null && playerData.weapon != null)
			{
				KTUIRoot.ItemStatus(playerData.weapon, gameObject, !playerData.isFriend, true);
			}
		}
		else if (name == "ItemIcon")
		{
			if (playerData != null && playerData.weapon != null)
			{
				KTUIRoot.ItemStatus(playerData.weapon, gameObject, false, false);
			}
		}
		else if (name == "ItemIconS1")
		{
			if (playerData != null && playerData.sengokuWeapon != null)
			{
				KTUIRoot.ItemStatus(playerData.sengokuWeapon, gameObject, false, false);
			}
		}
		else if (name == "ItemIconS2")
		{
			if (playerData != null && playerData.sengokuArmour != null)
			{
				KTUIRoot.ItemStatus(playerData.sengokuArmour, gameObject, false, false);
			}
		}
    }

	// 指定位置に再配置
	public void Reposition( float x ) {
		// Snaps the window to x without changing swipeDir, so a slide still in progress keeps
		// going from the new spot.
		gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent);
		objWindowParent.transform.localPosition = 
			new Vector3( x, objWindowParent.transform.localPosition.y, objWindowParent.transform.localPosition.z );
	}

	public void SetMoveDestination( float x ) {
		// The direction comes from the current x, e.g. now 0 and x 300 gives Right. An equal
		// position gives None, so OnUpdate neither moves nor destroys the window even when x is
		// non-zero.
		destX = x;
		gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent);
		float now = objWindowParent.transform.localPosition.x;
		if( now > destX ) {
			swipeDir = MoveState.Left;
		} else if( now < destX ) {
			swipeDir = MoveState.Right;
		} else {
			swipeDir = MoveState.None;
		}
	}
	
	public enum MoveState {
		None,
		Right,
		Left,
	}
	
	/// <summary>
	/// None means the window is not sliding. OnUpdate sets it back to None on arrival.
	/// </summary>
	MoveState swipeDir = MoveState.None;
	float destX = 0.0f;
	
	float slideLock = 0.0f;
	/// <summary>
	/// When set, it supplies the party for speed, receives swipes and is closed together with this
	/// window.
	/// </summary>
	public PlayerStatusBattleList parentList;
	
	public void OnSideSwipe( bool isRight ) {
		// スライド可能
		if( slideLock <= 0.0f && parentList != null ) {
			// アニメーションの移動自体は担当しない
			if( swipeDir == MoveState.None ) {
				// Forwards the swipe only when it is not locked, a list exists and no slide is
				// running, and then plays the flick sound.
				parentList.OnPlayerSlideEnd( isRight );
				SoundManager.Instance.PlaySE( SE_ID.Global_Flick );
			}
		}
	}
}
