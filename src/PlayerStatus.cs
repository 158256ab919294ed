/*
 * Displays one character's status window, lets the player change its equipment and protect state,
 * and slides between characters in a list. OnStart fills every label, icon, passive slot and the
 * exp bar from playerData, then picks a panel layout from the mode. OnUpdate runs three things
 * each frame: the sliding of the library and weapon panels, the sideways slide of the whole
 * window, and any queued weapon selection once the opening animation is gone. Equipment and
 * protect edits are kept locally against snapshots taken in OnStart. They are only sent to the
 * server by SendPlayerProtect and then SendChangeEquip, on Back or before a side swipe. Results
 * are reported to messageReciever through SendMessage.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Overrides the KTUIWindowBase hooks OnAwake, OnStart, OnUpdate, OnExit and OnDestroyCalled.
/// Button presses arrive by name through OnPushButton, OnPushButtonImmediate and OnPushButtonLong.
/// </summary>
public class PlayerStatus : KTUIWindowBase
{
	// Kind

	public enum Mode
	{
		/// <summary>
		/// Stored as a plain int through the mode property and compared as (int)Mode values, so the
		/// order of these members fixes their numbers.
		/// </summary>
		BushouLibrary,
		Equip,
		BushouShow,
		Friend,
		/// <summary>
		/// Strict library mode shows base data only. It uses nMaxHP, nAttack and nSpeed instead of
		/// the equipment-adjusted getters, hides the reiso and power bonuses, and greys every
		/// passive unless the character is a mentor.
		/// </summary>
		BushouLibraryStrict,
	}

	public enum Protect_Disable_kind
	{
		None,
		Selected,
		NotHave,
	}

	// Variable

	public GameObject messageReciever;

	/// <summary>
	/// Set to false by the Change button, so OnExit turns off all renderers under WindowParent
	/// before closing.
	/// </summary>
	private bool bRender = true;

	/// <summary>
	/// Must be set before OnStart, which reads it without a null check. The wrapped PlayerData
	/// holds the stored stats, and this wrapper supplies weapon and the computed GetMaxHP,
	/// GetAttack and GetBattleSpeed.
	/// </summary>
	public BattlePlayerData playerData { get; set; }

	private Mode __mode { get; set; }
	/// <summary>
	/// The setter casts any int straight to Mode with no range check, so out-of-range values match
	/// none of the layout branches in OnStart.
	/// </summary>
	public int mode { get{ return (int)__mode; } set{ __mode = (Mode)value; } }

	/// <summary>
	/// Both flags start at the stored isProtect value; the Rock button flips only the after flag,
	/// and a request is sent only while the two differ, so toggling twice sends nothing.
	/// </summary>
	private bool bBeforeProtectState  = false;
	private bool bAfterProtectState   = false;

	/// <summary>
	/// When false, OnStart hides Button_Rock, a Rock press shows a message instead of toggling, and
	/// the flag is passed on to the item status list.
	/// </summary>
	public bool isEnableProtect = true;
	/// <summary>
	/// When true, OnStart skips the open animation, so openAnimation stays null and queued
	/// selections in OnUpdate can run at once.
	/// </summary>
	public bool isNoAnime = false;
	/// <summary>
	/// When false, equipped items are drawn as empty slots and long presses open no item detail.
	/// </summary>
	public bool isShowFriendEquipItem = true;

	public bool isLargeFaceEnable = false;

	public GameObject PrefabJobDetail;
	public GameObject PrefabPassiveDetail;
	public GameObject PrefabSkillDetail;

	/// <summary>
	/// OnPushButton compares every unmatched button name with this object's name, so it has to be
	/// assigned for those presses.
	/// </summary>
	public GameObject objSearchButton = null;

	/// <summary>
	/// Only the most recently opened detail window is kept here, and it is the one OnExit closes.
	/// </summary>
	private GameObject objDetail = null;

	/// <summary>
	/// Decided once in OnStart; when true it overrides the mode layout and keeps passive colouring
	/// active in strict mode.
	/// </summary>
	private bool bIsMentorBushou = false;

	/// <summary>
	/// Non-null while a selection dialog is open; the Change* methods check it so only one dialog
	/// opens at a time, and the select and cancel callbacks clear it.
	/// </summary>
	private WeaponSelectMain scriptItemSelect;

	// 移動状態
	private PlayerStatus.MoveState moveState = MoveState.None;
	/// <summary>
	/// Used twice: moveState drives the panel slide in OnUpdate, and swipeDir drives the
	/// whole-window slide in SlideUpdate.
	/// </summary>
	public enum MoveState
	{
		None,
		Right,
		Left,
	};

	/// <summary>
	/// Set when an item is taken from another character. isChangeEquip then reports a change even
	/// if this character's own slots end up as they began.
	/// </summary>
	private bool bRemoveEquip = false;
	/// <summary>
	/// Snapshots are taken in OnStart only for slots drawn as equipped. isChangeEquip compares them
	/// by reference with the current slots.
	/// </summary>
	private EquipItemData.Weapon beforeWeapon = null;
	private EquipItemData.SengokuEquip beforeSWeapon1 = null;
	private EquipItemData.SengokuEquip beforeSWeapon2 = null;

	/// <summary>
	/// Set by CoutionWindowNumOver; OnExit then sends ClearWindowNumOver to the receiver.
	/// </summary>
	public bool bCoutionWindowNumOver = false;

	/// <summary>
	/// Slide targets for the panels: the library slides toward posRight.x and the weapon base
	/// toward posLeft.x, and BushouShow starts the library at posRight.
	/// </summary>
	public GameObject posLeft = null;
	public GameObject posRight = null;

	/// <summary>
	/// Set only by ChangeEquip and cleared by OnSelectWeapon or OnCanceledWeapon. While it is true,
	/// reading parentList builds a new list.
	/// </summary>
	bool bChangingWeapon = false;

	private PlayerStatusList __parentList = null;
	/// <summary>
	/// Every read goes through this getter. When no list was assigned and a weapon selection is
	/// under way, it builds a PlayerStatusList from this window's fields, links it back and
	/// initialises it. Otherwise it returns whatever was assigned, which may be null.
	/// </summary>
	public PlayerStatusList parentList{
		get
		{
			if ( __parentList == null && bChangingWeapon )
			{
				__parentList                = new PlayerStatusList();
				__parentList.playerData     = playerData;
				__parentList.playerList     = null;
				__parentList.isNoAnime      = isNoAnime;
				__parentList.isEnableProtect = null;
				__parentList.messageReciever = this.messageReciever;
				__parentList.mode           = (int)this.mode;
				__parentList.isLargeFaceEnable = isLargeFaceEnable;

				// The back link is set before Init so the list can refer to this window while it
				// initialises.
				__parentList.playerStatus = this;

				__parentList.Init();
			}

			return __parentList;
		}
		set{ __parentList = value; }
	}

	/// <summary>
	/// Inverted into the info window's KTUIDetectOutputTap.isFade.
	/// </summary>
	public bool noFade = false;

	/// <summary>
	/// Direction and target x of the window slide, both set by SetMoveDestination and consumed by
	/// SlideUpdate.
	/// </summary>
	PlayerStatus.MoveState swipeDir = MoveState.None;
	float destX = 0;

	/// <summary>
	/// OnPushButtonImmediate sets slideLock to this value and SlideUpdate counts it down by frame
	/// time. OnSideSwipe is ignored until it reaches zero, so a tap that started on a button is not
	/// also taken as a swipe.
	/// </summary>
	const float SwipeLockTime = 0.7f;
	float slideLock = 0;

	/// <summary>
	/// The GameObject fields below are handed by ref to FindFromNameInChildWithCache as the cache
	/// slot for the child of the matching name.
	/// </summary>
	public GameObject objLargeFaceView;
	public KTUIButton buttonFaceIcon;
	public GameObject objLargeFaceEnableIcon;

	public GameObject objName;
	public GameObject objRubi;
	public GameObject objParam_Family;
	public GameObject objPower_Bonus;
	public GameObject objEnlighten_Bonus;
	public GameObject objPlayerFace;
	public GameObject objFace;
	public GameObject[] objDecRank;
	public GameObject objIcon_Job;
	public GameObject objName_Job;
	public GameObject objParam_Lv;
	public GameObject objParam_LvSlash;
	public GameObject objParam_LvMax;
	public GameObject objParam_Cost;
	public GameObject objParam_Hp;
	public GameObject objParam_HpMax;
	public GameObject objParam_Attack;
	public GameObject objParam_Speed;
	public GameObject objParam_Skill;
	public GameObject objParam_ReisoHP;
	public GameObject objParam_ReisoStr;
	public GameObject objParam_ReisoSpd;
	public GameObject objItemIcon;
	public GameObject objItemIconS1;
	public GameObject objItemIconS2;
	public GameObject[] objParam_Passive;
	public GameObject[] objParam_EnlightenPassive;
	public GameObject objParam_Library;
	public GameObject objExpBar;
	public AnimationShow openAnimation;
	public Texture2D txtCharacter7;
	public Texture2D txtCharacter8;
	public GameObject objInfoWindowF;
	public GameObject objBushouLibraryButton;
	public GameObject objNormalButton;
	public GameObject objInfoWindow;
	public GameObject objButton_Rock;
	public GameObject objRockImage;
	public GameObject objLibrary;
	public GameObject objWeaponBase;
	public GameObject objRightArrowButton;
	public GameObject objLeftArrowButton;
	public GameObject objWindowParent;
	public GameObject objEnlightenPassive;
	public GameObject objSubButtonEnlightenPassive;

	/// <summary>
	/// A selection queued here waits until openAnimation is null. OnUpdate then starts the
	/// coroutine named by pendingMethod and clears both fields.
	/// </summary>
	public SelectDlgBase<WeaponFrame, EquipItemData>.Result pendingResult;
	public string pendingMethod = string.Empty;

	// ====================================================================
	// 内部機能
	// ====================================================================

	protected override void OnAwake()
	{
		base.OnAwake();
	}
	/// <summary>
	/// True once the protect toggle differs from the state the window opened with.
	/// </summary>
	public bool isProtectChanged
	{
		get{ return bBeforeProtectState != bAfterProtectState; }
	}

	/// <summary>
	/// Fills the whole window once; every step reads playerData.playerData, so both must be set
	/// beforehand.
	/// </summary>
	protected override void OnStart()
	{
		base.OnStart();

		// The large face button is enabled only when the caller allows it and the character has a
		// large face.
		if( isLargeFaceEnable && playerData.playerData.isLargeFace )
		{
			buttonFaceIcon.enable = true;
			objLargeFaceEnableIcon.SetActive( true );
		}

		// 導師武将か判別
		if( playerData.playerData.isEnablePassive( 0, 0 ) && playerData.playerData.passive[ 0 ].flag > 0 ||
			playerData.playerData.nPower == 47 )
		{
			// The && binds tighter than ||. So a character counts as a mentor when passive 0 is
			// enabled at level 0 with a positive flag, or when nPower equals 47.
			bIsMentorBushou = true;
		}
		// Both flags start equal, so the protect state is never sent unless the player toggles it.
		bBeforeProtectState = playerData.playerData.isProtect;
		bAfterProtectState  = bBeforeProtectState;

		GameObjectExtension.SetLayerChildAll( gameObject, gameObject, 0 );

		SetParam( "Name", ref objName, playerData.playerData.name );
		SetParam( "Rubi", ref objRubi, playerData.playerData.rubi );
		// A zero nPower leaves the family blank. Otherwise the family name is shown, plus a
		// "name+N%" bonus for non-friends outside strict mode whose powerBuffData entry is
		// positive.
		if( 0 == playerData.playerData.nPower )
			SetParam( "Param_Family", ref objParam_Family, string.Empty );
		else
		{
			SetParam( "Param_Family", ref objParam_Family, playerData.playerData.szPower );
			if( !playerData.isFriend && GameData.Instance.powerBuffData[ playerData.playerData.nPower ] > 0 && mode != (int)Mode.BushouLibraryStrict )
				SetParam( "Power_Bonus", ref objPower_Bonus, playerData.playerData.szPower + "+" + GameData.Instance.powerBuffData[ playerData.playerData.nPower ] + "%" );
		}
		// nEnlighten is scaled by 0.01 and printed with one decimal; for example, 150 becomes
		// "1.5" and the label ends in "1.5%". Zero or less leaves the label untouched.
		if( playerData.playerData.nEnlighten > 0 )
			SetParam( "Enlighten_Bonus", ref objEnlighten_Bonus, StringExtension.Localize("開眼+") + string.Format("{0:F1}", playerData.playerData.nEnlighten * 0.01f) + "%");

		// 顔画像
		GameObject objPlayerFaceFrame = GameObjectExtension.FindFromNameInChildWithCache( gameObject, "PlayerFace", ref objPlayerFace, int.MaxValue );
		// The face frame is located first so the rank decorations below can be searched inside it.
		FaceIcon face = GameObjectExtension.FindFromNameInChildWithCache( objPlayerFaceFrame, "Face", ref objFace, int.MaxValue ).GetComponent<FaceIcon>();
		face.faceID = playerData.playerData.nFaceID;
		face.isLarge = true;

		// With an array of four or more entries, rarity is used as a 1-based index, so nRare 3
		// activates objDecRank[2]. Otherwise the child "DecRank3" under the face frame is searched
		// for by name; in both cases its "Rare" child is also shown.
		if( objDecRank != null && objDecRank.Length >= 4 )
		{
			int nRare = ConstData.Instance.playerData[ playerData.playerData.id ].nRare;
			objDecRank[nRare - 1].SetActive(true);
			GameObjectExtension.FindFromNameInChild( objDecRank[nRare - 1], "Rare", int.MaxValue ).SetActive(true);
		}
		else
		{
			int nRare = ConstData.Instance.playerData[ playerData.playerData.id ].nRare;
			string objStr = "DecRank" + nRare;
			GameObjectExtension.FindFromNameInChild( objPlayerFaceFrame, objStr, int.MaxValue ).SetActive(true);
			GameObjectExtension.FindFromNameInChild( GameObjectExtension.FindFromNameInChild( objPlayerFaceFrame, objStr, int.MaxValue ), "Rare", int.MaxValue ).SetActive(true);
		}


		// 職アイコン
		int nJobIconID = ConstData.Instance.jobData[ playerData.playerData.nJob ].nIconID;
		GameObject objJobIcon = GameObjectExtension.FindFromNameInChildWithCache( gameObject, "Icon_Job", ref objIcon_Job, int.MaxValue );
		SpriteRenderer rendererJobIcon = objJobIcon.GetComponent<SpriteRenderer>();
		// An icon id of zero or less clears the sprite instead of loading one.
		if( nJobIconID > 0 )
			rendererJobIcon.sprite = SpriteCorrecter.GetJobIcon(nJobIconID);
		else
			rendererJobIcon.sprite = null;
		SetParam( "Name_Job", ref objName_Job, ConstData.Instance.jobData[ playerData.playerData.nJob ].GetRankName(playerData.playerData.nJobRank) );

		// Lv
		int level = ( __mode == Mode.BushouLibraryStrict ||
				playerData.playerData.nStartingLevel <= 0 ) ? playerData.GetLevel() : playerData.playerData.nStartingLevel;
		// In strict mode, or when no positive starting value exists, the live level and nMaxLevel
		// are shown; otherwise nStartingLevel and nStartingMaxLevel are. For example, a starting
		// level of 30 shows 30. The chosen level is also used later to decide which passives are
		// lit.
		int maxLevel = ( __mode == Mode.BushouLibraryStrict ||
				playerData.playerData.nStartingMaxLevel <= 0 ) ? playerData.playerData.nMaxLevel : playerData.playerData.nStartingMaxLevel;
		SetParam( "Param_Lv",	 ref objParam_Lv,	 level );
		SetParam( "Param_LvMax", ref objParam_LvMax, maxLevel );

		// Baseline cost for UpdateWeaponCheange, which notifies the receiver only when the cost
		// moves away from it.
		nBeforeCost    = playerData.playerData.nCost;
		SetParam( "Param_Cost",	 ref objParam_Cost,	 playerData.playerData.nCost  );

		// Must run before the getters below so they include the current equipment effects.
		playerData.RefreshEquipEffectParam();

		// Both the HP and max HP labels show the maximum; strict mode uses the stored value and
		// other modes use the equipment-adjusted getter.
		SetParam( "Param_Hp",	 ref objParam_Hp,	 ( mode == (int)Mode.BushouLibraryStrict ) ?
				playerData.playerData.nMaxHP  : playerData.GetMaxHP() );
		SetParam( "Param_HpMax", ref objParam_HpMax, ( mode == (int)Mode.BushouLibraryStrict ) ?
				playerData.playerData.nMaxHP  : playerData.GetMaxHP() );
		SetParam( "Param_Attack", ref objParam_Attack, ( mode == (int)Mode.BushouLibraryStrict ) ?
				playerData.playerData.nAttack : playerData.GetAttack());
		SetParam( "Param_Speed", ref objParam_Speed, ( mode == (int)Mode.BushouLibraryStrict ) ?
				playerData.playerData.nSpeed  : playerData.GetBattleSpeed());

		// Reiso bonuses are shown as "+N" outside strict mode. Values of 10 or more switch to the
		// txtCharacter8 font texture, so 12 shows "+12" in that texture, and 7 shows "+7" in
		// txtCharacter7. A zero bonus or strict mode blanks the label.
		if( mode != (int)Mode.BushouLibraryStrict && playerData.playerData.nReisoHP > 0 )
		{
			SetParam( "Reiso_Hp",  ref objParam_ReisoHP, "+" + playerData.playerData.nReisoHP );
			if( playerData.playerData.nReisoHP >= 10 )
				objParam_ReisoHP.GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter8;
			else
				objParam_ReisoHP.GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter7;
		}
		else
		{
			SetParam( "Reiso_Hp",  ref objParam_ReisoHP, string.Empty );
		}
		if( mode != (int)Mode.BushouLibraryStrict && playerData.playerData.nReisoStr > 0 )
		{
			SetParam( "Reiso_Attack",  ref objParam_ReisoStr, "+" + playerData.playerData.nReisoStr );
			if( playerData.playerData.nReisoStr >= 10 )
				objParam_ReisoStr.GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter8;
			else
				objParam_ReisoStr.GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter7;
		}
		else
		{
			SetParam( "Reiso_Attack",  ref objParam_ReisoStr, string.Empty );
		}
		if( mode != (int)Mode.BushouLibraryStrict && playerData.playerData.nReisoSpd > 0 )
		{
			SetParam( "Reiso_Speed",  ref objParam_ReisoSpd, "+" + playerData.playerData.nReisoSpd );
			if( playerData.playerData.nReisoSpd >= 10 )
				objParam_ReisoSpd.GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter8;
			else
				objParam_ReisoSpd.GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter7;
		}
		else
		{
			SetParam( "Reiso_Speed",  ref objParam_ReisoSpd, string.Empty );
		}

		SetParam( "Param_Skill", ref objParam_Skill, playerData.playerData.skill.name );

		// Runs after the values are written so each stat is coloured against its base.
		UpdateParamColor();

		//	武器アイコン
		GameObject objItemIconFrame = GameObjectExtension.FindFromNameInChildWithCache( gameObject, "ItemIcon", ref objItemIcon, int.MaxValue );
		ItemIcon iconWeapon = GameObjectExtension.FindFromNameInChild( objItemIconFrame, "Icon", int.MaxValue ).GetComponent<ItemIcon>();
		// An empty slot, or a hidden friend's item, shows the WeaponStr text; Friend mode also
		// shows the groundwork and hides the equip button. An equipped weapon sets the icon and
		// becomes the beforeWeapon snapshot.
		if(playerData.weapon == null || !isShowFriendEquipItem)
		{
			GameObjectExtension.FindFromNameInChild( objItemIconFrame, "WeaponStr", int.MaxValue ).SetActive(true);
			if(mode == (int)Mode.Friend)
			{
				GameObjectExtension.FindFromNameInChild( objItemIconFrame, "WeaponGroundwork", int.MaxValue ).SetActive(true);
				GameObjectExtension.FindFromNameInChild( objItemIconFrame, "Image_EquipButton", int.MaxValue ).SetActive(false);
			}
		}
		else
		{
			iconWeapon.iconID = playerData.weapon.iconID;
			GameObjectExtension.FindFromNameInChild( objItemIconFrame, "Image_EquipButton", int.MaxValue ).SetActive(false);
			GameObjectExtension.FindFromNameInChild( objItemIconFrame, "BackFrameItem", int.MaxValue ).SetActive(true);
			GameObjectExtension.FindFromNameInChild( objItemIconFrame, "WeaponStr", int.MaxValue ).SetActive(false);

			beforeWeapon = playerData.weapon;
		}
		// Outside Equip mode the slot button is disabled and its WeaponStr text hidden, overriding
		// the step above.
		if(isEquip() == false)
		{
			objItemIconFrame.GetComponent<KTUIButton>().disable = true;
			GameObjectExtension.FindFromNameInChild( objItemIconFrame, "WeaponStr", int.MaxValue ).SetActive(false);
		}

		// 戦国装備1,2アイコン
		for( int i = 0 ; i < 2 ; i++ )
		{
			// Pass 0 handles sengoku slot 1 and pass 1 handles slot 2, each following the
			// weapon-slot rules above and recording its snapshot when equipped.
			GameObject objSItemIconFrame = null;

			switch(i)
			{
			case 0: objSItemIconFrame =  GameObjectExtension.FindFromNameInChildWithCache( gameObject, "ItemIconS1", ref objItemIconS1, int.MaxValue ); break;
			case 1: objSItemIconFrame =  GameObjectExtension.FindFromNameInChildWithCache( gameObject, "ItemIconS2", ref objItemIconS2, int.MaxValue ); break;
			default: objSItemIconFrame = GameObjectExtension.FindFromNameInChild( gameObject, "ItemIconS" + (i+1), int.MaxValue ); break;
			}

			ItemIcon iconSWeapon = GameObjectExtension.FindFromNameInChild( objSItemIconFrame, "Icon", int.MaxValue ).GetComponent<ItemIcon>();
			if(i == 0)
			{
				if(playerData.playerData.equipedSWeapon1 == null || !isShowFriendEquipItem)
				{
					GameObjectExtension.FindFromNameInChild( objSItemIconFrame, "SengokuStr1", int.MaxValue ).SetActive(true);
					if(mode == (int)Mode.Friend)
					{
						GameObjectExtension.FindFromNameInChild( objSItemIconFrame, "WeaponGroundwork", int.MaxValue ).SetActive(true);
						GameObjectExtension.FindFromNameInChild( objSItemIconFrame, "Image_EquipButton", int.MaxValue ).SetActive(false);
					}
				}
				else
				{
					iconSWeapon.iconID = playerData.playerData.equipedSWeapon1.iconID;
					GameObjectExtension.FindFromNameInChild( objSItemIconFrame, "Image_EquipButton", int.MaxValue ).SetActive(false);
					GameObjectExtension.FindFromNameInChild( objSItemIconFrame, "BackFrameItem", int.MaxValue ).SetActive(true);
					GameObjectExtension.FindFromNameInChild( objSItemIconFrame, "SengokuStr1", int.MaxValue ).SetActive(false);

					beforeSWeapon1 = playerData.playerData.equipedSWeapon1;
				}
			}
			else
			{
				if(playerData.playerData.equipedSWeapon2 == null || !isShowFriendEquipItem)
				{
					GameObjectExtension.FindFromNameInChild( objSItemIconFrame, "SengokuStr2", int.MaxValue ).SetActive(true);
					if(mode == (int)Mode.Friend)
					{
						GameObjectExtension.FindFromNameInChild( objSItemIconFrame, "WeaponGroundwork", int.MaxValue ).SetActive(true);
						GameObjectExtension.FindFromNameInChild( objSItemIconFrame, "Image_EquipButton", int.MaxValue ).SetActive(false);
					}
				}
				else
				{
					iconSWeapon.iconID = playerData.playerData.equipedSWeapon2.iconID;
					GameObjectExtension.FindFromNameInChild( objSItemIconFrame, "Image_EquipButton", int.MaxValue ).SetActive(false);
					GameObjectExtension.FindFromNameInChild( objSItemIconFrame, "BackFrameItem", int.MaxValue ).SetActive(true);
					GameObjectExtension.FindFromNameInChild( objSItemIconFrame, "SengokuStr2", int.MaxValue ).SetActive(false);

					beforeSWeapon2 = playerData.playerData.equipedSWeapon2;
				}
			}
			// As with the weapon slot, slots outside Equip mode are disabled and their label
			// hidden.
			if(isEquip() == false)
			{
				objSItemIconFrame.GetComponent<KTUIButton>().disable = true;
				GameObjectExtension.FindFromNameInChild( objSItemIconFrame, "SengokuStr" + (i+1), int.MaxValue ).SetActive(false);
			}
		}

		// 人事スキル
		if( objParam_Passive != null )
		{
			// Three normal passive slots get text in this order: the named skill if the slot has a
			// non-zero id, "-" when the index is at or past nMaxPassive, and otherwise the name of
			// passiveSkill[0]. For example, with nMaxPassive 2, an empty third slot shows "-".
			for( int i = 0; i < 3; ++i )
			{
				// 通常
				if(i < objParam_Passive.Length && playerData.playerData.passive[i] != null && playerData.playerData.passive[i].id != 0)
				{
					SetParam( "Param_Passive"+(i+1),
							ref objParam_Passive[ i ],
							playerData.playerData.passive[i].name);
				}
				else if(playerData.playerData.nMaxPassive <= i)
				{
					SetParam( "Param_Passive"+(i+1),
							ref objParam_Passive[ i ],
							StringExtension.Localize("-"));
				}
				else
				{
					ConstPassiveSkill data = ConstData.Instance.passiveSkill[0];

					SetParam( "Param_Passive"+(i+1),
							ref objParam_Passive[ i ],
							data.name );
				}
				// グレーアウト
				if( bIsMentorBushou || mode != (int)Mode.BushouLibraryStrict )
				{
					// A slot is lit white only if isEnablePassive accepts it at the level chosen
					// above, so raising the shown level can light more slots. In strict mode,
					// characters that are not mentors get every slot grey.
					if( playerData.playerData.isEnablePassive( i, level ) )
						SetColor( "Param_Passive"+(i+1),
							ref objParam_Passive[ i ],
							Color.white );
					else
						SetColor( "Param_Passive"+(i+1),
							ref objParam_Passive[ i ],
							Color.grey );
				}
				else
				{
					SetColor( "Param_Passive"+(i+1),
						ref objParam_Passive[ i ],
						Color.grey );
				}
			}
		}
		if( objParam_EnlightenPassive != null )
		{
			// The enlightened passives live at passive indices 3 and 4; a set slot shows its name
			// in PlusValue colour. An empty slot shows grey "-" for a mentor and grey "なし"
			// otherwise.
			for( int i = 0; i < 2; ++i )
			{
				// 通常
				int pasIndex = i + 3;
				if(pasIndex < playerData.playerData.passive.Length &&
					playerData.playerData.passive[pasIndex] != null && playerData.playerData.passive[pasIndex].id != 0)
				{
					SetParam( "Param_E_Passive"+(i+1),
							ref objParam_EnlightenPassive[ i ],
							playerData.playerData.passive[pasIndex].name);
					SetColor( "Param_E_Passive"+(i+1),
						ref objParam_EnlightenPassive[ i ],
						GameColor.PlusValue );
				}
				else if(bIsMentorBushou)
				{
					SetParam( "Param_E_Passive"+(i+1),
							ref objParam_EnlightenPassive[ i ],
							StringExtension.Localize("-"));
					SetColor( "Param_E_Passive"+(i+1),
						ref objParam_EnlightenPassive[ i ],
						Color.grey );
				}
				else
				{
					SetParam( "Param_E_Passive"+(i+1),
							ref objParam_EnlightenPassive[ i ],
							StringExtension.Localize("なし"));
					SetColor( "Param_E_Passive"+(i+1),
						ref objParam_EnlightenPassive[ i ],
						Color.grey );
				}
			}
		}
		// 経験値バー
		KTUIBar barLV = GameObjectExtension.FindFromNameInChildWithCache( gameObject, "ExpBar", ref objExpBar, int.MaxValue ).GetComponent<KTUIBar>();

		float rateLV = 0;
		// Fill is the current exp over the threshold for the current level row, capped at 1; for
		// example, 450 of 600 gives 0.75.
		rateLV = playerData.playerData.nExp / (float)ConstData.Instance.playerLevel[playerData.playerData.nLevel].unExp;
		if( rateLV > 1 )
			rateLV = 1;

		barLV.rate = rateLV;
			
		// 表示
		GameObject infoWindow = null;
		// The mentor check comes first, so a mentor gets the library layout whatever the mode is.
		if( bIsMentorBushou )
		{
			GameObjectExtension.FindFromNameInChildWithCache( gameObject, "BushouLibraryButton", ref objBushouLibraryButton, int.MaxValue ).SetActive(true);

			infoWindow = GameObjectExtension.FindFromNameInChildWithCache( gameObject, "InfoWindowF", ref objInfoWindowF, int.MaxValue );

			GameObjectExtension.FindFromNameInChildWithCache( gameObject, "WeaponBase", ref objWeaponBase, int.MaxValue ).SetActive(false);

			GameObjectExtension.FindFromNameInChildWithCache( gameObject, "BushouLibrary", ref objLibrary, int.MaxValue ).SetActive(true);
			// Literal backslash-n pairs in the stored explanation become real line breaks.
			SetParam( "Param_Library", ref objParam_Library, playerData.playerData.strExplanation.Replace( "\\n", "\n" ) );

			// 導師表示の際はスキル変更ができない
			objEnlightenPassive.SetActive( false );
			// Skill changes are unavailable in the mentor view, so the enlighten panel and its sub
			// button are hidden.
			objSubButtonEnlightenPassive.SetActive( false );
		}
		else if(mode == (int)Mode.Equip)
		{
			GameObjectExtension.FindFromNameInChildWithCache( gameObject, "NormalButton", ref objNormalButton, int.MaxValue ).SetActive(true);

			infoWindow = GameObjectExtension.FindFromNameInChildWithCache( gameObject, "InfoWindowF", ref objInfoWindowF, int.MaxValue );
		}
		else if(mode == (int)Mode.BushouLibrary || mode == (int)Mode.BushouLibraryStrict)
		{
			GameObjectExtension.FindFromNameInChildWithCache( gameObject, "BushouLibraryButton", ref objBushouLibraryButton, int.MaxValue ).SetActive(true);

			infoWindow = GameObjectExtension.FindFromNameInChildWithCache( gameObject, "InfoWindowF", ref objInfoWindowF, int.MaxValue );

			GameObjectExtension.FindFromNameInChildWithCache( gameObject, "WeaponBase", ref objWeaponBase, int.MaxValue ).SetActive(false);

			GameObjectExtension.FindFromNameInChildWithCache( gameObject, "BushouLibrary", ref objLibrary, int.MaxValue ).SetActive(true);

			// 武将表示の際もスキル変更ができない
			objEnlightenPassive.SetActive( false );
			objSubButtonEnlightenPassive.SetActive( false );

			SetParam( "Param_Library", ref objParam_Library, playerData.playerData.strExplanation.Replace( "\\n", "\n" ) );
		}
		else if(mode == (int)Mode.BushouShow)
		{
			GameObjectExtension.FindFromNameInChildWithCache( gameObject, "BushouLibraryButton", ref objBushouLibraryButton, int.MaxValue ).SetActive(true);

			infoWindow = GameObjectExtension.FindFromNameInChildWithCache( gameObject, "InfoWindowF", ref objInfoWindowF, int.MaxValue );

			GameObjectExtension.FindFromNameInChildWithCache( gameObject, "WeaponBase", ref objWeaponBase, int.MaxValue ).SetActive(true);

			GameObjectExtension.FindFromNameInChildWithCache( gameObject, "RightArrowButton", ref objRightArrowButton, int.MaxValue ).SetActive(true);
			
			SetParam( "Param_Library", ref objParam_Library, playerData.playerData.strExplanation.Replace( "\\n", "\n" ) );

			// BushouShow opens with the weapon base on screen and the library parked at posRight;
			// the right arrow slides it in.
			GameObjectExtension.FindFromNameInChildWithCache( gameObject, "BushouLibrary", ref objLibrary, int.MaxValue ).transform.localPosition = posRight.transform.localPosition;
		
		}
		else if(mode == (int)Mode.Friend)
		{
			GameObjectExtension.FindFromNameInChildWithCache( gameObject, "NormalButton", ref objNormalButton, int.MaxValue ).SetActive(true);

			infoWindow = GameObjectExtension.FindFromNameInChildWithCache( gameObject, "InfoWindowF", ref objInfoWindowF, int.MaxValue );
		}

		if( null != infoWindow )
		{
			// Fade on the info window is the inverse of noFade.
			infoWindow.GetComponent<KTUIDetectOutputTap>().isFade = !noFade;

			// The swipe detector is attached only when a parent list exists, which is the only
			// case where side swipes have somewhere to go.
			if( parentList != null )
			{
				SideSwiperAttachment swiper = infoWindow.AddComponent<SideSwiperAttachment>();
				swiper.parentScript = this;
			}

			infoWindow.SetActive(true);
		}

		// The lock icons reflect the stored state; TogleRockButton redraws them from the after
		// flag.
		objRockImage = GameObjectExtension.FindFromNameInChildWithCache( gameObject, "RockImage", ref objRockImage, int.MaxValue );
		GameObjectExtension.FindFromNameInChild( objRockImage, "Open", int.MaxValue ).SetActive( !bBeforeProtectState );
		GameObjectExtension.FindFromNameInChild( objRockImage, "Rock", int.MaxValue ).SetActive(  bBeforeProtectState );
		
		if( !isEnableProtect )
			GameObjectExtension.FindFromNameInChildWithCache( gameObject, "Button_Rock", ref objButton_Rock, int.MaxValue ).SetActive(false);

		// OnUpdate holds queued selections until this field becomes null.
		if( !isNoAnime )
			openAnimation = GameObjectExtension.Open( GameObjectExtension.FindFromNameInChildWithCache( gameObject, "WindowParent", ref objWindowParent, int.MaxValue ), SE_ID.Default );

		// The search button stays visible only when the collaboration flag and the character's own
		// search flag are both set.
		if( !NetConf.IsYahooCollab || !ConstData.Instance.playerData[ playerData.playerData.id ].bShowYahooSearch )
			objSearchButton.SetActive( false );
	}

	/// <summary>
	/// Runs every frame: it advances the panel slide, then the window slide, then any queued
	/// selection.
	/// </summary>
	protected override void OnUpdate()
	{
		base.OnUpdate();

		float nWork = 0;

		bool isFinishR = true;
		bool isFinishL = true;

		// 生成に必要な処理をここから
		objLibrary    = GameObjectExtension.FindFromNameInChildWithCache( gameObject, "BushouLibrary", ref objLibrary, int.MaxValue );
		objWeaponBase = GameObjectExtension.FindFromNameInChildWithCache( gameObject, "WeaponBase",    ref objWeaponBase, int.MaxValue );

		// Both panels move 20 units per second of frame time; for example, a 0.05 s frame moves
		// them 1 unit. Despite their names, the isFinish flags turn false once a panel reaches its
		// clamp. When both have reached it, the opposite arrow returns, the state goes back to
		// None, and the panel that left the screen is hidden.
		switch(moveState)
		{
		case MoveState.Left:
	    		nWork = GameMath.DeltaTime() * 20.0f;
    			nWork = objLibrary.transform.localPosition.x + nWork;
			// Left moves both panels to larger x: the library stops at posRight.x and the weapon
			// base at 0.
			if(nWork >= posRight.transform.localPosition.x)
			{
				nWork   = posRight.transform.localPosition.x;
				isFinishR = false;
			}
			objLibrary.transform.localPosition = new Vector3(nWork, objLibrary.transform.localPosition.y, objLibrary.transform.localPosition.z);

	    		nWork = GameMath.DeltaTime() * 20.0f;
    			nWork = objWeaponBase.transform.localPosition.x + nWork;
			if(nWork >= 0)
			{
				nWork = 0;
				isFinishL = false;
			}
			objWeaponBase.transform.localPosition = new Vector3(nWork, objWeaponBase.transform.localPosition.y, objWeaponBase.transform.localPosition.z);

			if(isFinishR == false && isFinishL == false)
			{
				if(objRightArrowButton == null)
					objRightArrowButton = GameObjectExtension.FindFromNameInChildWithCache( gameObject, "RightArrowButton", ref objRightArrowButton, int.MaxValue );
				objRightArrowButton.SetActive(true);
				moveState = MoveState.None;
				objLibrary.SetActive(false);
			}
			break;
		case MoveState.Right:
	    		nWork = GameMath.DeltaTime() * 20.0f;
    			nWork = objLibrary.transform.localPosition.x - nWork;
			// Right is the mirror case: the library stops at 0 and the weapon base at posLeft.x.
			if(nWork <= 0)
			{
				nWork   = 0;
				isFinishR = false;
			}
			objLibrary.transform.localPosition = new Vector3(nWork, objLibrary.transform.localPosition.y, objLibrary.transform.localPosition.z);

	    		nWork = GameMath.DeltaTime() * 20.0f;
    			nWork = objWeaponBase.transform.localPosition.x - nWork;
			if(nWork <= posLeft.transform.localPosition.x)
			{
				nWork = posLeft.transform.localPosition.x;
				isFinishL = false;
			}
			objWeaponBase.transform.localPosition = new Vector3(nWork, objWeaponBase.transform.localPosition.y, objWeaponBase.transform.localPosition.z);

			if(isFinishR == false && isFinishL == false)
			{
				if(objLeftArrowButton == null)
					objLeftArrowButton = GameObjectExtension.FindFromNameInChildWithCache( gameObject, "LeftArrowButton", ref objLeftArrowButton, int.MaxValue );
				objLeftArrowButton.SetActive(true);
				moveState = MoveState.None;
				objWeaponBase.SetActive(false);
			}
			break;
		default:
			break;
		}

		// 横移動
		if( null != parentList ) {
			// The window slide only runs when this window belongs to a list.
			SlideUpdate();
		}

		// 演出競合防止中
		if( openAnimation == null && pendingResult != null && pendingMethod != string.Empty )
		{
			// Dispatch is by exact method name; an unknown name starts nothing, but both fields
			// are still cleared below.
			switch( pendingMethod )
			{
			case "OnSelectWeapon":
				StartCoroutine( OnSelectWeapon( pendingResult ) );
				break;
			case "OnSelectSWeapon1":
				StartCoroutine( OnSelectSWeapon1( pendingResult ) );
				break;
			case "OnSelectSWeapon2":
				StartCoroutine( OnSelectSWeapon2( pendingResult ) );
				break;
			}

			pendingResult = null;
			pendingMethod = string.Empty;
		}
	}

	/// <summary>
	/// The swipe lock counts down here, so it only expires while this window has a parent list.
	/// </summary>
	private void SlideUpdate()
	{
		if( slideLock > 0 )
		{
			slideLock -= GameMath.DeltaTime();
		}

		if( swipeDir != MoveState.None )
		{
			// WindowParent is found lazily the first time a slide runs.
			if( objWindowParent == null ) {
				objWindowParent = GameObjectExtension.FindFromNameInChild( gameObject, "WindowParent", int.MaxValue );
			}

			switch( swipeDir )
			{
			// The window moves 50 units per second toward destX and snaps to it on arrival, which
			// also ends the slide; for example, going from 0 to -100 takes 2 seconds.
			case MoveState.Right:
				float x = objWindowParent.transform.localPosition.x;
				x += GameMath.DeltaTime() * 50;
				if ( x >= destX )
				{
					x = destX;
					swipeDir = MoveState.None;
				}

				objWindowParent.transform.localPosition = new Vector3(x, objWindowParent.transform.localPosition.y, objWindowParent.transform.localPosition.z);
				break;
			case MoveState.Left:
				x = objWindowParent.transform.localPosition.x;
				x -= GameMath.DeltaTime() * 50;
				if ( x <= destX)
				{
					x = destX;
					swipeDir = MoveState.None;
				}

				objWindowParent.transform.localPosition = new Vector3(x, objWindowParent.transform.localPosition.y, objWindowParent.transform.localPosition.z);
				break;
			}

			// Arrival at any destination other than 0 destroys this window at once, so off-centre
			// targets retire it while a target of 0 keeps it.
			if( swipeDir == MoveState.None && destX != 0)
			{
				DestroyImmediate(gameObject);
			}
		}
	}

	// ============================================================
	// 保護状態切替
	// ============================================================
	/// <summary>
	/// 保護状態の切替ボタンを押すと呼ばれる
	/// </summary>
	private void TogleRockButton()
	{
		// 現在の保護状態を入れ替える
		bAfterProtectState = ! bAfterProtectState;

		// 保護状態を表示
		GameObjectExtension.SetLayerChildAll( gameObject, gameObject, 0 );
		// Only the local flag and icons change here; the server is updated later by
		// SendPlayerProtect.
		objRockImage = GameObjectExtension.FindFromNameInChildWithCache( gameObject, "RockImage", ref objRockImage, int.MaxValue );
		GameObjectExtension.FindFromNameInChild( objRockImage, "Open", int.MaxValue ).SetActive( !bAfterProtectState );
		GameObjectExtension.FindFromNameInChild( objRockImage, "Rock", int.MaxValue ).SetActive(  bAfterProtectState );
	}

	// ====================================================================
	// 表示
	// ====================================================================

	// -----------------------------------------------------
	// パラメータ設定
	// -----------------------------------------------------
		
	private void SetParam( string name, ref GameObject cache, int nValue )
	{
		// The int overload writes the value's ToString, so 120 becomes "120".
		GameObjectExtension.ChangeText( GameObjectExtension.FindFromNameInChildWithCache( gameObject, name, ref cache, int.MaxValue ), nValue.ToString() );
	}
	private void SetParam( string name, ref GameObject cache, string value )
	{
		GameObjectExtension.ChangeText( GameObjectExtension.FindFromNameInChildWithCache( gameObject, name, ref cache, int.MaxValue ), value );
	}
	private void SetColor( string name, ref GameObject cache, Color color )
	{
		GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChildWithCache( gameObject, name, ref cache, int.MaxValue ), color );
	}
	
	/// <summary>
	/// These overloads search by name on every call instead of keeping a cache field.
	/// </summary>
	private void SetParam( string name, int nValue )
	{
		GameObjectExtension.ChangeText( GameObjectExtension.FindFromNameInChild( gameObject, name, int.MaxValue ), nValue.ToString() );
	}
	
	private void SetParam( string name, string value )
	{
		GameObjectExtension.ChangeText( GameObjectExtension.FindFromNameInChild( gameObject, name, int.MaxValue ), value );
	}
	private void SetColor( string name, Color color )
	{
		GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChild( gameObject, name, int.MaxValue ), color );
	}

	private bool isChange()
	{
		return false;
	}
	private bool isRemove()
	{
		return false;
	}
	/// <summary>
	/// Equipment editing, the Equip button and the slot buttons are live only in Equip mode.
	/// </summary>
	private bool isEquip()
	{
		return mode == (int)Mode.Equip;
	}

	/// <summary>
	/// Reset to true by PlayerSlideRoutine; a failed protect or equipment request sets it false, so
	/// the slide does not go on.
	/// </summary>
	private bool sendSuccess = true;

	public IEnumerator OnPushButton( string name )
	{
		// While a script runs, and only when isChange reports true, every button except Change is
		// ignored, and Change waits for the script's wait to end.
		if( ScriptController.Instance.IsRunScript() && isChange() )
		{
			if( name != "Change" )
				yield break;
			if( !ScriptController.Instance.IsWaitEnd() )
				yield break;
		}

		if (name == "Back")
		{
			// 直前戻りボタン
			if( openAnimation != null )
				yield break;

			// Back is ignored while the opening animation is still set. Otherwise it sends protect
			// first and then equipment, each waiting for its reply, and exits afterwards.
			yield return StartCoroutine( SendPlayerProtect() );

			yield return StartCoroutine( SendChangeEquip() );

			Exit();
		}
		else if (name == "Change" && isChange())
		{
			// リストボタン
			if (messageReciever != null) messageReciever.SendMessage("OnPlayerMenu_Change", playerData, SendMessageOptions.DontRequireReceiver);
			// The receiver gets this character; the window then hides its renderers on exit
			// because bRender is false.
			bRender = false;
			Exit();
		}
		else if (name == "Remove" && isRemove())
		{
			// リストボタン
			if (messageReciever != null) messageReciever.SendMessage("OnPlayerMenu_Remove", SendMessageOptions.DontRequireReceiver);
			Exit();
		}
		else if (name == "Equip" && isEquip())
		{
			// 決定
			if (messageReciever != null) messageReciever.SendMessage("OnPlayerMenu_EquipDecide", playerData, SendMessageOptions.DontRequireReceiver);
			Exit();
		}
		else if (name == "ItemIcon" && isEquip())
		{
			// 武装
			ChangeEquip(playerData.playerData);
			// The selection dialog opens first, then the receiver is told a window-count caution
			// applies.
			CoutionWindowNumOver();
		}
		else if (name == "ItemIconS1" && isEquip())
		{
			// 戦国装備1
			ChangeSEquip1(playerData.playerData);
			CoutionWindowNumOver();
		}
		else if (name == "ItemIconS2" && isEquip())
		{
			// 戦国装備2
			ChangeSEquip2(playerData.playerData);
			CoutionWindowNumOver();
		}
		else if (name == "Button_Rock")
		{
			// 保護状態の切替
			if( isEnableProtect )
				TogleRockButton();
			else
				KTUIRoot.Message( StringExtension.Localize("武将が選択されているため\n保護状態を変更することができません") );
		}
		else if (name == "Button_Detail_Job")
		{
			// 詳細（職）
			if(PrefabJobDetail != null && playerData != null)
			{
				// Each press creates a new detail window and overwrites objDetail, so only the
				// newest one is closed on exit.
				objDetail = (GameObject)(Instantiate(PrefabJobDetail));
				JobDetail detail = objDetail.GetComponent<JobDetail>();
				detail.playerData = playerData;
				detail.messageReciever = this.gameObject;
			}
		}
		else if (name == "Button_Detail_Passive")
		{
			// 詳細（人事）
			if(PrefabPassiveDetail != null && playerData != null)
			{
				objDetail = (GameObject)(Instantiate(PrefabPassiveDetail));
				PassiveDetail detail = objDetail.GetComponent<PassiveDetail>();
				detail.playerData = playerData;
				detail.messageReciever = this.gameObject;
				// Strict mode disables everything for characters that are not mentors. The shown
				// level follows OnStart: a mentor outside strict mode with starting level 30 sees
				// level 30, and everyone else sees GetLevel.
				detail.bDisableAll = (mode == (int)Mode.BushouLibraryStrict && !bIsMentorBushou);
				detail.bIsEnlightenPassive = false;
				if( mode == (int)Mode.BushouLibraryStrict ){
					detail.nDisplayLevelOverride = playerData.GetLevel();
				}else{
					detail.nDisplayLevelOverride = ( bIsMentorBushou && playerData.playerData.nStartingLevel > 0 ) ?
							playerData.playerData.nStartingLevel : playerData.GetLevel();
				}
			}
		}
		else if (name == "Button_Detail_EnlightenPassive")
		{
			// 開眼詳細
			if(PrefabPassiveDetail != null && playerData != null)
			{
				objDetail = (GameObject)(Instantiate(PrefabPassiveDetail));
				PassiveDetail detail = objDetail.GetComponent<PassiveDetail>();
				detail.playerData = playerData;
				detail.messageReciever = this.gameObject;
				detail.bDisableAll = (mode == (int)Mode.BushouLibraryStrict && !bIsMentorBushou);
				detail.bIsEnlightenPassive = true;
				if( mode == (int)Mode.BushouLibraryStrict ){
					detail.nDisplayLevelOverride = playerData.GetLevel();
				}else{
					detail.nDisplayLevelOverride = ( bIsMentorBushou && playerData.playerData.nStartingLevel > 0 ) ? 
							playerData.playerData.nStartingLevel : playerData.GetLevel();
				}
			}
		}
		else if (name == "Button_Detail_Skill")
		{
			// 詳細（技）
			if(PrefabSkillDetail != null && playerData != null)
			{
				objDetail = (GameObject)(Instantiate(PrefabSkillDetail));
				SkillDetail detail = objDetail.GetComponent<SkillDetail>();
				detail.playerData = playerData;
				detail.messageReciever = this.gameObject;
			}
		}
		else if( name == "LeftArrowButton")
		{
			// Arrows act only in BushouShow. Each hides itself, sets the panel that must slide in
			// to active, and hands the motion to OnUpdate.
			if(mode == (int)Mode.BushouShow){
				GameObjectExtension.FindFromNameInChildWithCache( gameObject, "LeftArrowButton", ref objLeftArrowButton, int.MaxValue ).SetActive(false);
				moveState = MoveState.Left;
				GameObjectExtension.FindFromNameInChildWithCache( gameObject, "WeaponBase", ref objWeaponBase, int.MaxValue ).SetActive(true);
			}
		}
		else if( name == "RightArrowButton")
		{
			if(mode == (int)Mode.BushouShow){
				GameObjectExtension.FindFromNameInChildWithCache( gameObject, "RightArrowButton", ref objRightArrowButton, int.MaxValue ).SetActive(false);
				moveState = MoveState.Right;
				GameObjectExtension.FindFromNameInChildWithCache( gameObject, "BushouLibrary", ref objLibrary, int.MaxValue ).SetActive(true);
			}
		}
		else if( name == "PlayerFace" )
		{
			// The static isOpen flag stops a second large face view from opening.
			if( playerData.playerData.isLargeFace && false == LargeFaceView.isOpen )
			{
				GameObject largeFaceViewObj = (GameObject)Instantiate( objLargeFaceView );
				LargeFaceView largeFaceView = largeFaceViewObj.GetComponent<LargeFaceView>();
				largeFaceView.faceId = playerData.playerData.nFaceID;
			}
		}
		else if (name == objSearchButton.name)
		{
			YahooTweetSearch.Search( playerData.playerData.name );
		}
	}

	/// <summary>
	/// Any immediate press arms the swipe lock.
	/// </summary>
	public void OnPushButtonImmediate( string name )
	{
		slideLock = SwipeLockTime;
	}

	/// <summary>
	/// A long press opens the item status list for the pressed slot; the fourth argument is the
	/// focused item. Only the weapon slot passes this object as the receiver and raises the count
	/// caution.
	/// </summary>
	public void OnPushButtonLong( string name )
	{
		if( name == "ItemIcon")
		{
			// 武装
			if(playerData.weapon != null && isShowFriendEquipItem)
			{
				KTUIRoot.ItemStatusList( playerData.weapon, playerData.playerData.equipedSWeapon1, playerData.playerData.equipedSWeapon2, playerData.weapon, isEnableProtect, this.gameObject );
				CoutionWindowNumOver();
			}
		}
		else if( name == "ItemIconS1")
		{
			// 戦国装備1
			if(playerData.playerData.equipedSWeapon1 != null && isShowFriendEquipItem)
			{
				KTUIRoot.ItemStatusList( playerData.weapon, playerData.playerData.equipedSWeapon1, playerData.playerData.equipedSWeapon2, playerData.playerData.equipedSWeapon1, isEnableProtect );
			}
		}
		else if( name == "ItemIconS2")
		{
			// 戦国装備2
			if(playerData.playerData.equipedSWeapon2 != null && isShowFriendEquipItem)
			{
				KTUIRoot.ItemStatusList( playerData.weapon, playerData.playerData.equipedSWeapon1, playerData.playerData.equipedSWeapon2, playerData.playerData.equipedSWeapon2, isEnableProtect );
			}
		}
	}

	// -----------------------------------------------------
	// 入力
	// -----------------------------------------------------
	public IEnumerator SendPlayerProtect()
	{
		// Nothing is sent unless the toggle differs from the opening state.
		if( bBeforeProtectState != bAfterProtectState )
		{
			// 通信開始 => 武将保護
			NetworkSendData_ProtectPlayer send = new NetworkSendData_ProtectPlayer( playerData.playerData.uniqueID, bAfterProtectState );
			AsyncProcess process = new AsyncProcess( new AsyncProcess_Network<NetworkSendData_ProtectPlayer,NetworkReceiveData_Protect>( send ) );
			// The coroutine waits here until the network process ends.
			yield return process.WaitEnd();
			// 通信成功
			if ( process.isSuccess )
			{
				// 現在の保護状態を反映
				playerData.playerData.isProtect = bAfterProtectState;

				// メッセージを送る
				if (messageReciever != null) messageReciever.SendMessage("OnPlayerProtectSet", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				// On failure the stored flag is left as it was and the game is sent to the title
				// error path.
				sendSuccess = false;
				// 通信失敗 => エラー表示で戻る
				GameController.Instance.SceneReply_Error_GotoTitle( process.m_nErrorCode );
			}
		}
	}

	/// <summary>
	/// Reports a change when an item was taken from another character or any slot no longer holds
	/// the same object it held when the window opened.
	/// </summary>
	public bool isChangeEquip()
	{
		bool isChange = bRemoveEquip;

		if( playerData.weapon != beforeWeapon ||
			playerData.playerData.equipedSWeapon1 != beforeSWeapon1 ||
			playerData.playerData.equipedSWeapon2 != beforeSWeapon2 )
		{
			isChange = true;
		}

		return isChange;
	}

	public IEnumerator SendChangeEquip()
	{
		if( isChangeEquip() )
		{
			// 通信開始 => 装備変更
			NetworkSendData_ChangeEquip_EquipData send = new NetworkSendData_ChangeEquip_EquipData();
			AsyncProcess process = new AsyncProcess( new AsyncProcess_Network<NetworkSendData_ChangeEquip_EquipData,NetworkRecieveData_ChangeEquip>( send ) );
			yield return process.WaitEnd();
			// 通信成功
			if ( process.isSuccess )
			{
				// Read
				AsyncProcess_ResultData_Network<NetworkRecieveData_ChangeEquip> rev = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_ChangeEquip>;
				// The returned data is applied to GameData before the receiver is told. The
				// pending equipment changes are cleared afterwards.
				GameData.Instance.RecieveData( rev.recieveData.gd );

				// メッセージを送る
				if (messageReciever != null) messageReciever.SendMessage("OnPlayerChangeEquip", SendMessageOptions.DontRequireReceiver);

				GameData.Instance.ClearChangeEquip();
			}
			else
			{
				// As with protect, a failure sends the game to the title error path and blocks a
				// pending slide.
				sendSuccess = false;
				// 通信失敗 => エラー表示で戻る
				GameController.Instance.SceneReply_Error_GotoTitle( process.m_nErrorCode );
			}
		}
	}

	/// <summary>
	/// Closes the detail window, notifies the receiver, closes the parent list, and finally closes
	/// this window.
	/// </summary>
	protected override void OnExit()
	{
		if( null != objDetail )
		{
			objDetail.Close();
			objDetail = null;
		}

		if( null != messageReciever )
		{
			// Exit is only announced to the receiver for a standalone window; when a list exists,
			// the list is closed instead.
			if ( parentList == null )
			{
				messageReciever.SendMessage("OnPlayerStatusExit", SendMessageOptions.DontRequireReceiver);
			}

			if ( bCoutionWindowNumOver )
			{
				messageReciever.SendMessage("ClearWindowNumOver", SendMessageOptions.DontRequireReceiver);
			}
		}
		if( parentList != null ){
			parentList.Close();
			parentList = null;
		}

		if ( bRender == false )
		{
			GameObjectExtension.EnableRendererChildAll( GameObjectExtension.FindFromNameInChildWithCache( gameObject, "WindowParent", ref objWindowParent, int.MaxValue ), false );
		}

		GameObjectExtension.CloseDirect( gameObject, GameObjectExtension.FindFromNameInChildWithCache( gameObject, "WindowParent", ref objWindowParent, int.MaxValue ) );
	}

	/// <summary>
	/// Also closes the list when the object is destroyed directly, as SlideUpdate does; the field
	/// is nulled so the list is not closed twice.
	/// </summary>
	protected override void OnDestroyCalled()
	{
		if ( parentList != null )
		{
			parentList.Close();
			parentList = null;
		}
		base.OnDestroyCalled();
	}

// -------------------------------------------------------
// 編成用処理
// -------------------------------------------------------
	// 武装選択
	private void ChangeEquip( PlayerData player ){
		// Callback names are passed as strings, so renaming OnSelectWeapon or OnCanceledWeapon
		// breaks the link. Only this path raises bChangingWeapon.
		if (scriptItemSelect == null){
			scriptItemSelect = KTUIRoot.WeaponSelect( this.gameObject, null );
			scriptItemSelect.methodSelected = "OnSelectWeapon";
			scriptItemSelect.methodCanceled = "OnCanceledWeapon";
			scriptItemSelect.multiSelect = false;
			scriptItemSelect.SetMode_SelectEquipWeapon(player, player.equipedWeapon);
			bChangingWeapon = true;
		}
	}

	//	戦国装備1武装選択
	private void ChangeSEquip1( PlayerData player ){
		if (scriptItemSelect == null){
			scriptItemSelect = KTUIRoot.WeaponSelect( this.gameObject, null );
			scriptItemSelect.methodSelected = "OnSelectSWeapon1";
			scriptItemSelect.methodCanceled = "OnCanceledSWeapon";
			scriptItemSelect.multiSelect = false;
			// The last argument is true for slot 1 and false in ChangeSEquip2 for slot 2.
			scriptItemSelect.SetMode_SelectEquipSWeapon(player, player.equipedSWeapon1, true);
		}
	}
	
	//	戦国装備2武装選択
	private void ChangeSEquip2( PlayerData player ){
		if (scriptItemSelect == null){
			scriptItemSelect = KTUIRoot.WeaponSelect( this.gameObject, null );
			scriptItemSelect.methodSelected = "OnSelectSWeapon2";
			scriptItemSelect.methodCanceled = "OnCanceledSWeapon";
			scriptItemSelect.multiSelect = false;
			scriptItemSelect.SetMode_SelectEquipSWeapon(player, player.equipedSWeapon2, false);
		}
	}

	//	 選択した武器情報
	public IEnumerator OnSelectWeapon( SelectDlgBase<WeaponFrame, EquipItemData>.Result result ){
		// A null item removes the weapon, and an item that is not a Weapon is ignored. A weapon
		// worn by another character needs a yes/no answer, with Yes as the default. On yes it is
		// taken from that character, bRemoveEquip is set, and it is equipped here.
		if( playerData != null )
		{
			PlayerData playerDataEquip = playerData.playerData;

			if( playerDataEquip != null )
			{
				if ( result.item != null )
				{
					EquipItemData.Weapon weapon = result.item as EquipItemData.Weapon;
					if( weapon != null )
					{
						// 装備されてるか
						PlayerData equipedPlayer = GameData.Instance.playerData.GetEquipedData( weapon );

						bool isOK = true;

						if( equipedPlayer != null )
						{
							KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
							// The coroutine blocks here until the player answers.
							yield return StartCoroutine( yesNo.YesNo( string.Format( StringExtension.Localize("{0} は、\n{1}が装備しています。\n{2}につけかえます。\nよろしいですか？") ,
								weapon.name, equipedPlayer.name, playerDataEquip.name ), null, KTUIYesNo.ButtonID.Yes ) );
							isOK = yesNo.isYes;
						}

						if( isOK == true )
						{
							// 外す
							if( equipedPlayer != null )
							{
								// 現在の装備を外す(いったん結果に反映させない)
								equipedPlayer.EraseEquip( weapon );
								bRemoveEquip = true;
							}

							// 次の装備を入れる
							playerDataEquip.equipedWeapon   = result.item as EquipItemData.Weapon;
						}
					}
				}
				else
				{
					// 武装をはずす
					playerDataEquip.equipedWeapon = null;
				}
				
				// Stats are recomputed before UpdateWeaponCheange reads them.
				playerData.RefreshEquipEffectParam();
			}
		}

		// 状態
		bChangingWeapon = false;
		// The selector reference is dropped so the slots can open a new dialog, and WindowParent
		// is reactivated afterwards.
		scriptItemSelect = null;
		// ステータスに反映
		UpdateWeaponCheange();
		
		GameObjectExtension.FindFromNameInChildWithCache( gameObject, "WindowParent", ref objWindowParent, int.MaxValue ).SetActive(true);
	}

	//	 選択した戦国装備武器情報
	public IEnumerator OnSelectSWeapon1( SelectDlgBase<WeaponFrame, EquipItemData>.Result result ){
		// Same flow as OnSelectWeapon for sengoku slot 1; it does not touch bChangingWeapon.
		if( playerData != null )
		{
			PlayerData playerDataEquip = playerData.playerData;

			if( playerDataEquip != null )
			{
				if ( result.item != null )
				{
					EquipItemData.SengokuEquip sweapon = result.item as EquipItemData.SengokuEquip;
					if( sweapon != null )
					{
						// 装備されてるか
						PlayerData equipedPlayer = GameData.Instance.playerData.GetEquipedData( sweapon );

						bool isOK = true;

						if( equipedPlayer != null )
						{
							KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
							yield return StartCoroutine( yesNo.YesNo( string.Format( StringExtension.Localize("{0} は、\n{1}が装備しています。\n{2}につけかえます。\nよろしいですか？") ,
								sweapon.name, equipedPlayer.name, playerDataEquip.name ), null, KTUIYesNo.ButtonID.Yes ) );
							isOK = yesNo.isYes;
						}

						if( isOK == true )
						{
							// 外す
							if( equipedPlayer != null )
							{
								// 現在の装備を外す(いったん結果に反映させない)
								equipedPlayer.EraseEquipSWeapon1( sweapon );
								bRemoveEquip = true;
							}

							// 次の装備を入れる
							playerDataEquip.equipedSWeapon1 = result.item as EquipItemData.SengokuEquip;
						}
					}
				}
				else
				{
					// 戦国装備1をはずす
					playerDataEquip.equipedSWeapon1 = null;
				}
				
				playerData.RefreshEquipEffectParam();
			}
		}

		scriptItemSelect = null;
		// ステータスに反映
		UpdateWeaponCheange();
		
		GameObjectExtension.FindFromNameInChildWithCache( gameObject, "WindowParent", ref objWindowParent, int.MaxValue ).SetActive(true);
	}

	//	 選択した戦国装備武器情報
	public IEnumerator OnSelectSWeapon2( SelectDlgBase<WeaponFrame, EquipItemData>.Result result ){
		// Same flow for sengoku slot 2, removing the item from another character's slot 2.
		if( playerData != null )
		{
			PlayerData playerDataEquip = playerData.playerData;

			if( playerDataEquip != null )
			{
				if ( result.item != null )
				{
					EquipItemData.SengokuEquip sweapon = result.item as EquipItemData.SengokuEquip;
					if( sweapon != null )
					{
						// 装備されてるか
						PlayerData equipedPlayer = GameData.Instance.playerData.GetEquipedData( sweapon );

						bool isOK = true;

						if( equipedPlayer != null )
						{
							KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
							yield return StartCoroutine( yesNo.YesNo( string.Format( StringExtension.Localize("{0} は、\n{1}が装備しています。\n{2}につけかえます。\nよろしいですか？") ,
								sweapon.name, equipedPlayer.name, playerDataEquip.name ), null, KTUIYesNo.ButtonID.Yes ) );
							isOK = yesNo.isYes;
						}

						if( isOK == true )
						{
							// 外す
							if( equipedPlayer != null )
							{
								// 現在の装備を外す(いったん結果に反映させない)
								equipedPlayer.EraseEquipSWeapon2( sweapon );
								bRemoveEquip = true;
							}

							// 次の装備を入れる
							playerDataEquip.equipedSWeapon2 = result.item as EquipItemData.SengokuEquip;
						}
					}
				}
				else
				{
					// 戦国装備2をはずす
					playerDataEquip.equipedSWeapon2 = null;
				}
				
				playerData.RefreshEquipEffectParam();
			}
		}

		scriptItemSelect = null;
		// ステータスに反映
		UpdateWeaponCheange();
		
		GameObjectExtension.FindFromNameInChildWithCache( gameObject, "WindowParent", ref objWindowParent, int.MaxValue ).SetActive(true);
	}

	// 武装選択キャンセル
	private void OnCanceledWeapon(){
		// Cancelling leaves the equipment unchanged, frees the selector slot and shows the window
		// again.
		scriptItemSelect = null;
		bChangingWeapon = false;

		GameObjectExtension.FindFromNameInChildWithCache( gameObject, "WindowParent", ref objWindowParent, int.MaxValue ).SetActive(true);
	}

	// 戦国装備武装選択キャンセル
	private void OnCanceledSWeapon(){
		scriptItemSelect = null;

		GameObjectExtension.FindFromNameInChildWithCache( gameObject, "WindowParent", ref objWindowParent, int.MaxValue ).SetActive(true);
	}
		
	// 変更された際にパラメータを表示
	private void UpdateParamColor()
	{
		// Each stat is coloured by comparing the shown value with the stored base. For example,
		// base HP 1000 shown as 1120 is PlusValue, 900 is MinusValue, and equal is NormalText. In
		// strict mode the shown value is the base, so it is always NormalText.
		int nValue = ( mode == (int)Mode.BushouLibraryStrict ) ?
				playerData.playerData.nMaxHP : playerData.GetMaxHP();
		if( nValue > playerData.playerData.nMaxHP )
		{
			SetColor("Param_Hp", ref objParam_Hp, GameColor.PlusValue);
			SetColor("Param_HpMax", ref objParam_HpMax, GameColor.PlusValue);
		}
		else if( nValue < playerData.playerData.nMaxHP )
		{
			SetColor("Param_Hp", ref objParam_Hp, GameColor.MinusValue);
			SetColor("Param_HpMax", ref objParam_HpMax, GameColor.MinusValue);
		}
		else if( nValue == playerData.playerData.nMaxHP )
		{
			SetColor("Param_Hp", ref objParam_Hp, GameColor.NormalText);
			SetColor("Param_HpMax", ref objParam_HpMax, GameColor.NormalText);
		}

		nValue = ( mode == (int)Mode.BushouLibraryStrict ) ?
				playerData.playerData.nAttack : playerData.GetAttack();
		if( nValue > playerData.playerData.nAttack )
		{
			SetColor("Param_Attack", ref objParam_Attack, GameColor.PlusValue);
		}
		else if( nValue < playerData.playerData.nAttack )
		{
			SetColor("Param_Attack", ref objParam_Attack, GameColor.MinusValue);
		}
		else if( nValue == playerData.playerData.nAttack )
		{
			SetColor("Param_Attack", ref objParam_Attack, GameColor.NormalText);
		}

		nValue = ( mode == (int)Mode.BushouLibraryStrict ) ?
				playerData.playerData.nSpeed : playerData.GetBattleSpeed();
		if( nValue > playerData.playerData.nSpeed )
		{
			SetColor("Param_Speed", ref objParam_Speed, GameColor.PlusValue);
		}
		else if( nValue < playerData.playerData.nSpeed )
		{
			SetColor("Param_Speed", ref objParam_Speed, GameColor.MinusValue);
		}
		else if( nValue == playerData.playerData.nSpeed )
		{
			SetColor("Param_Speed", ref objParam_Speed, GameColor.NormalText);
		}

		// コスト
		if( playerData.playerData.nCost > playerData.playerData.nCostBase )
		{
			SetColor("Param_Cost", ref objParam_Cost, GameColor.PlusValue);
		}
		else if( playerData.playerData.nCost < playerData.playerData.nCostBase )
		{
			SetColor("Param_Cost", ref objParam_Cost, GameColor.MinusValue);
		}
		else if( playerData.playerData.nCost == playerData.playerData.nCostBase )
		{
			SetColor("Param_Cost", ref objParam_Cost, GameColor.NormalText);
		}

		// スキル
		if( playerData.playerData.isBasicSkill ){
			SetColor("Param_Skill", ref objParam_Skill, Color.white);
		}
		else
		{
			SetColor("Param_Skill", ref objParam_Skill, GameColor.PlusValue);
		}
	}
	
	// 装備変更時にパラメータを更新する
	private void UpdateWeaponCheange()
	{
		// Always uses the equipment-adjusted getters, whatever the mode.
		SetParam( "Param_Hp",	 ref objParam_Hp, playerData.GetMaxHP() );
		SetParam( "Param_HpMax",		 ref objParam_HpMax, playerData.GetMaxHP() );
		SetParam( "Param_Attack",		 ref objParam_Attack, playerData.GetAttack());
		SetParam( "Param_Speed",		 ref objParam_Speed, playerData.GetBattleSpeed());
		SetParam( "Param_Cost",		 ref objParam_Cost, playerData.playerData.nCost);

		// 武装アイコン
		GameObject objItemIconFrame = GameObjectExtension.FindFromNameInChildWithCache( gameObject, "ItemIcon", ref objItemIcon, int.MaxValue );
		ItemIcon iconWeapon = GameObjectExtension.FindFromNameInChild( objItemIconFrame, "Icon", int.MaxValue ).GetComponent<ItemIcon>();

		// Unlike OnStart, an empty slot here also resets the icon id to 0 and shows the equip
		// button again.
		if(playerData.weapon == null)
		{
			iconWeapon.iconID = 0;
			GameObjectExtension.FindFromNameInChild( objItemIconFrame, "WeaponStr", int.MaxValue ).SetActive(true);
			GameObjectExtension.FindFromNameInChild( objItemIconFrame, "Image_EquipButton", int.MaxValue ).SetActive(true);
			GameObjectExtension.FindFromNameInChild( objItemIconFrame, "BackFrameItem", int.MaxValue ).SetActive(false);
		}
		else
		{
			iconWeapon.iconID = playerData.weapon.iconID;
			GameObjectExtension.FindFromNameInChild( objItemIconFrame, "Image_EquipButton", int.MaxValue ).SetActive(false);
			GameObjectExtension.FindFromNameInChild( objItemIconFrame, "BackFrameItem", int.MaxValue ).SetActive(true);
			GameObjectExtension.FindFromNameInChild( objItemIconFrame, "WeaponStr", int.MaxValue ).SetActive(false);
		}
		
		// 戦国装備1,2アイコン
		for( int i = 0 ; i < 2 ; i++ )
		{
			GameObject objSItemIconFrame = null;

			switch(i)
			{
			case 0: objSItemIconFrame =  GameObjectExtension.FindFromNameInChildWithCache( gameObject, "ItemIconS1", ref objItemIconS1, int.MaxValue ); break;
			case 1: objSItemIconFrame =  GameObjectExtension.FindFromNameInChildWithCache( gameObject, "ItemIconS2", ref objItemIconS2, int.MaxValue ); break;
			default: objSItemIconFrame = GameObjectExtension.FindFromNameInChild( gameObject, "ItemIconS" + (i+1), int.MaxValue ); break;
			}
			ItemIcon iconSWeapon = GameObjectExtension.FindFromNameInChild( objSItemIconFrame, "Icon", int.MaxValue ).GetComponent<ItemIcon>();
			if(i == 0)
			{
				if(playerData.playerData.equipedSWeapon1 == null)
				{
					iconSWeapon.iconID = 0;
					GameObjectExtension.FindFromNameInChild( objSItemIconFrame, "SengokuStr1", int.MaxValue ).SetActive(true);
					GameObjectExtension.FindFromNameInChild( objSItemIconFrame, "Image_EquipButton", int.MaxValue ).SetActive(true);
					GameObjectExtension.FindFromNameInChild( objSItemIconFrame, "BackFrameItem", int.MaxValue ).SetActive(false);
				}
				else
				{
					iconSWeapon.iconID = playerData.playerData.equipedSWeapon1.iconID;
					GameObjectExtension.FindFromNameInChild( objSItemIconFrame, "Image_EquipButton", int.MaxValue ).SetActive(false);
					GameObjectExtension.FindFromNameInChild( objSItemIconFrame, "BackFrameItem", int.MaxValue ).SetActive(true);
					GameObjectExtension.FindFromNameInChild( objSItemIconFrame, "SengokuStr1", int.MaxValue ).SetActive(false);
				}
			}
			else
			{
				if(playerData.playerData.equipedSWeapon2 == null)
				{
					iconSWeapon.iconID = 0;
					GameObjectExtension.FindFromNameInChild( objSItemIconFrame, "SengokuStr2", int.MaxValue ).SetActive(true);
					GameObjectExtension.FindFromNameInChild( objSItemIconFrame, "Image_EquipButton", int.MaxValue ).SetActive(true);
					GameObjectExtension.FindFromNameInChild( objSItemIconFrame, "BackFrameItem", int.MaxValue ).SetActive(false);
				}
				else
				{
					iconSWeapon.iconID = playerData.playerData.equipedSWeapon2.iconID;
					GameObjectExtension.FindFromNameInChild( objSItemIconFrame, "Image_EquipButton", int.MaxValue ).SetActive(false);
					GameObjectExtension.FindFromNameInChild( objSItemIconFrame, "BackFrameItem", int.MaxValue ).SetActive(true);
					GameObjectExtension.FindFromNameInChild( objSItemIconFrame, "SengokuStr2", int.MaxValue ).SetActive(false);
				}
			}
		}
		
		UpdateParamColor();

		if( messageReciever != null )
		{
			// The receiver hears of a weapon change only when the cost moves; for example, 12 to
			// 14 sends once and makes 14 the new baseline.
			if( nBeforeCost != playerData.playerData.nCost )
			{
				nBeforeCost = playerData.playerData.nCost;
				SetParam( "Param_Cost",		 ref objParam_Cost, playerData.playerData.nCost);
				messageReciever.SendMessage("OnPlayerWeaponCheange", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/// <summary>
	/// Initialised in OnStart and updated only when a cost change is reported.
	/// </summary>
	int nBeforeCost = 0;

	public void CoutionWindowNumOver()
	{
		// The flag is raised only when there is a receiver to notify, which keeps OnExit's
		// ClearWindowNumOver paired with this message.
		if( null != messageReciever )
		{
			bCoutionWindowNumOver = true;
			messageReciever.SendMessage("CoutionWindowNumOver", SendMessageOptions.DontRequireReceiver);		
		}
	}

	// -----------------------------------------------------
	// 画面スライド動作
	// -----------------------------------------------------
	public void Reposition(float x)
	{
		// Jumps WindowParent to x at once, keeping y and z, with no animation.
		GameObjectExtension.FindFromNameInChildWithCache( gameObject, "WindowParent", ref objWindowParent, int.MaxValue ).transform.localPosition = new Vector3( x, GameObjectExtension.FindFromNameInChildWithCache( gameObject, "WindowParent", ref objWindowParent, int.MaxValue ).transform.localPosition.y, GameObjectExtension.FindFromNameInChildWithCache( gameObject, "WindowParent", ref objWindowParent, int.MaxValue ).transform.localPosition.z);
	}

	/// <summary>
	/// The direction comes from the current x. An equal position gives None, so SlideUpdate neither
	/// moves nor destroys the window.
	/// </summary>
	public void SetMoveDestination(float x)
	{
		destX = x;

		float offX = GameObjectExtension.FindFromNameInChildWithCache( gameObject, "WindowParent", ref objWindowParent, int.MaxValue ).transform.localPosition.x;
		if ( offX > destX)
		{
			swipeDir = MoveState.Left;
		}
		else if ( offX < destX)
		{
			swipeDir = MoveState.Right;
		}
		else
		{
			swipeDir = MoveState.None;
		}
	}

	public void OnSideSwipe( bool isRight )
	{
		// A swipe starts only when the lock has expired, a list exists, no slide is running, and
		// the list has more than one character.
		if( slideLock <= 0 && parentList != null && swipeDir == MoveState.None && parentList.playerList.Length > 1 )
		{
			StartCoroutine( PlayerSlideRoutine( isRight ) );
			// SE再生
			SoundManager.Instance.PlaySE( SE_ID.Global_Flick );
		}
	}

	public IEnumerator PlayerSlideRoutine( bool isRight )
	{
		// Pending protect and equipment edits are sent before leaving this character. The list is
		// asked to slide only if both requests succeeded or were not needed.
		sendSuccess = true;
		yield return StartCoroutine( SendPlayerProtect() );
		yield return StartCoroutine( SendChangeEquip() );

		if( sendSuccess )
		{
			parentList.OnPlayerSlideEnd( isRight );
		}
	}
}
