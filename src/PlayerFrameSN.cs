/*
 * Drives one player slot in a selection list. When a PlayerData is assigned, OnChangeItemData
 * fills in the level, cost, face, job icon, rarity badge, lock, weapon, class-change marker,
 * expedition bonus arrows and a stat text that depends on the sort type. With no data, the slot
 * either shows a masked boss placeholder (isHide) or is blanked. The Set...Parts methods switch
 * groups of child objects on or off for each screen. EnableRockIcon, sortType and bUseInitialStats
 * are only read when OnChangeItemData runs, so they must be set before the data changes.
 */
using UnityEngine;
public class PlayerFrameSN : SelectDlgItemBase<PlayerData>
{
	/// <summary>
	/// When set, the level label shows nStartingLevel instead of nLevel, but only if the starting
	/// level is positive.
	/// </summary>
	public bool bUseInitialStats;
	public GameObject objFrame;						//	Normalフレーム
	public GameObject objFrameNone;					//	フレームなし
	public GameObject objSubFrame;					//	Subフレーム
	public FaceIcon scriptFace;						//	顔
	public GameObject objFace;						//	顔オブジェクト
	public GameObject objLevel;						//	レベル
	public GameObject objCost;						//	コスト
	public GameObject objRare;						//	レアリティ
	public GameObject objJobIcon;					//	ジョブ
	public GameObject objJobUnder;					// ジョブの下敷き
	public GameObject objRock;						//	ロック
	public GameObject objRockUnder;					// ロック下敷き
	public GameObject objNew;						//	NEW
	public GameObject objWeapon;					//	装備武器
	/// <summary>
	/// If this holds at least four entries, rarity N activates entry N-1. Otherwise children named
	/// DecRank1 to DecRank4 are looked up by name on each refresh.
	/// </summary>
	public GameObject[] objDeckRank;				//	デッキ用、レアリティアイコン（とりあえず、プレイヤーだけ1～4レア分。) 
	public GameObject objText;						//	テキスト。複数プレイヤーを同時に選択する場合、はずすとかに使いたい。
	public GameObject objClassChange;
	public GameObject objSortDetail;				// ソート補助テキスト
	public GameObject objExpeditionBuff;
	public GameObject objExpeditionBuffText;
	public GameObject objPartsEvent;		//	イベントパーツ用オブジェクト

	/// <summary>
	/// Gate for the lock icon, set only through EnableRockIcon; a protected player still shows no
	/// lock while this is false.
	/// </summary>
	protected bool bRockIcon;

	//	はずす
	[HideInInspector]
	public bool				isNotInList;

	//	フレンド
	public bool				isFriend;

	//	ボスステータス情報
	public bool				isHide;
	public bool				bHideExpeditionBuff = false; // 遠征リストではEBuffを見せないように

	//--------------------------------------------------------
	public string	nameEmpty = string.Empty;
	/// <summary>
	/// Typed view of the base class's itemData, so reading it in OnChangeItemData returns what was
	/// assigned.
	/// </summary>
	public PlayerData playerData
	{
		get { return itemData; }
		set { itemData = value; }
	}

	/// <summary>
	/// Chooses which stat OnChangeItemData writes into objSortDetail; sort types that the switch
	/// does not list leave that text hidden.
	/// </summary>
	public PlayerSelectSMain.SortType sortType
	{
		get;
		set;
	}

	void Awake()
	{
		AwakeBase();

		playerData = null;

		nameEmpty = StringExtension.Localize("(はずす)");

	}

	void Start()
	{
		// Slots outside the list hide the frame, the base-class disabler and selection overlays,
		// and the child named Text, which is cached into objText.
		if(isNotInList)
		{
			objFrame.SetActive(false);
			objDisabler.SetActive(false);
			objSelected.SetActive(false);
			GameObjectExtension.FindFromNameInChildWithCache(gameObject, "Text", ref objText).SetActive(false);
		}
	}

	void Update() {
	}

	protected override void OnChangeItemData()
	{
		if(playerData != null)
		{
			// Example: bUseInitialStats true, nStartingLevel 5 and nLevel 20 give "Lv\n5"; with
			// nStartingLevel 0 it falls back to 20.
			int n = bUseInitialStats && (0 < playerData.nStartingLevel) ? playerData.nStartingLevel : playerData.nLevel;
			GameObjectExtension.ChangeText(objLevel, "Lv\n"  + n);
			GameObjectExtension.ChangeText(objCost, "Cost\n" + playerData.nCost);

			scriptFace.faceID = playerData.nFaceID;
			int nJobIconID = ConstData.Instance.jobData[playerData.nJob].nIconID;
			SpriteRenderer scriptJob = objJobIcon.GetComponent<SpriteRenderer>();
			// A job icon ID of zero or less clears the sprite instead of looking one up.
			if(0 < nJobIconID)
			{
				scriptJob.sprite = SpriteCorrecter.GetJobIcon(nJobIconID);
			}
			else
			{
				scriptJob.sprite = null;
			}

			//	レア
			if( objDeckRank != null && objDeckRank.Length >= 4 ) {
				// All four badges are turned off first so only the current rarity stays on; rarity
				// 3 activates objDeckRank[2].
				for( int i = 1; i <= 4; i++ ) {
					objDeckRank[i-1].SetActive(false);
				}
				int rare = ConstData.Instance.playerData[playerData.id].nRare;
				objDeckRank[rare-1].SetActive(true);
			}
			else {
				// Without a wired array, badges are found by child name; for example, rarity 3
				// turns on DecRank3.
				string objName = string.Empty;
				for( int i = 1; i <= 4; i++ ) {
					objName	= "DecRank" + i.ToString();	
					GameObjectExtension.FindFromNameInChild( gameObject, objName ).SetActive(false);
				}
				int rare = ConstData.Instance.playerData[playerData.id].nRare;
				objName = "DecRank" + rare.ToString();
                GameObjectExtension.FindFromNameInChild(gameObject, objName).SetActive(true);
			}

			// The lock needs all three: the player is protected, this is not a friend's unit, and
			// EnableRockIcon(true) was called.
			if(playerData.isProtect && !isFriend && bRockIcon)
			{
				SetRockIcon(true);
			}
			else
			{
				SetRockIcon(false);
			}

			//	ウエポン
			if(objWeapon != null)
			{
				SpriteRenderer scriptWeapon = objWeapon.GetComponent<Renderer>() as SpriteRenderer;
				scriptWeapon.sprite = GetWeaponIcon();
			}

			//-----------
			//	クラスチェンジを可能ならば表示する場合はここから
			bool enableChangeClass = false;
            // The marker is hidden on each refresh and shown only when every nested test passes.
            // The unit must not be a friend's, its job rank must be below 6, and passive slot 0
            // must be not enabled or have flag 0. nPower must not be 47, and the next grade must
            // exist, be enabled and unlock at or below the current level. Example: rank 2 at level
            // 40 checks jobGrade[3].nEnableLevel <= 40.
            if (ProgressManager.IsCorpsClassChangeEnabled() && objClassChange != null)
            {
                objClassChange.SetActive(false);
                if (!isFriend && playerData.nJobRank < 6)
                {
                    if (!playerData.isEnablePassive(0, 0) || playerData.passive[0].flag == 0)
                    {
                        if (playerData.nPower != 47 && ConstData.Instance.jobGrade[playerData.nJobRank + 1] != null && ConstData.Instance.jobGrade[playerData.nJobRank + 1].isEnable && ConstData.Instance.jobGrade[playerData.nJobRank + 1].nEnableLevel <= playerData.nLevel)
                        {
                            objClassChange.SetActive(true);
                            enableChangeClass = true;
                        }
                    }
                }
            }
			//	------　ここまで

			//	遠征ビルドかどうか
			if( GameController.Instance.scene == GameController.GameScene.Home && GameWorkData.Instance.isExpeditionFormation
				&& !bHideExpeditionBuff && playerData.nPower != 47)
			{
				// Counts bonuses for the selected expedition. Matches on instruction IDs 1 and 2
				// add one each. Then either the event power instruction adds one, or, if it is
				// unset, each matching modifier bonus instruction does. Each bonus-character entry
				// with this player's ID adds one more.
				int nBonus = 0;
				if( GameWorkData.Instance.nHome_SelectExpeditionDungeonID > 0 )
				{
					ExpeditionDataOne com_One = null;
					ExpeditionModifierOne com_Mod_One = null;
					foreach( var com_E in GameWorkData.Instance.expedition.expeditions ) {
						if( com_E.nDungeonID == GameWorkData.Instance.nHome_SelectExpeditionDungeonID ) {
							com_One = com_E;
							com_Mod_One = GameWorkData.Instance.expedition.GetModifierByCategory(com_E.nCategory);
							break;
						}
					}
					// If no expedition matches the selected dungeon, or its difficulty ID is not
					// zero, SetExpeditionBonus is not called and the buff objects keep their
					// previous state.
					if( com_One != null ) {
						if( com_One.nDifficultyID == 0 ) {
							if( com_One.nInstructionID1 > 0 && playerData.isMatchExpeditionInstruction(com_One.nInstructionID1) ) {
								++nBonus;
							}
							if( com_One.nInstructionID2 > 0 && playerData.isMatchExpeditionInstruction(com_One.nInstructionID2) ) {
								++nBonus;
							}
							if( com_One.nEventPowerInstruction > 0 ) {
								if( playerData.isMatchExpeditionInstruction(com_One.nEventPowerInstruction) ) {
									++nBonus;
								}
							}
							else if( com_Mod_One != null && com_Mod_One.aBonusInstructions.Length > 0 ) {
								foreach( var com_Instruction in com_Mod_One.aBonusInstructions ) {
									//	ボーナス
									if( playerData.isMatchExpeditionInstruction(com_Instruction) ) {
										++nBonus;
									}
								}
							}
							ExpeditionBonusCharacter[] aBonus = GameWorkData.Instance.expedition.GetBonusCharacterForDungeon(com_One.nDungeonID).ToArray();
							if(aBonus.Length > 0) {
								foreach(var bonus in aBonus) {
									if(bonus.nPlayerID == playerData.id) {
										++nBonus;
									}
								}
							}
							// Example: both instruction IDs match and the player is listed once as
							// a bonus character, giving 3.
							SetExpeditionBonus(nBonus);
						}
					}
				}
			}

			//	ソート補助テキスト
			bool enableSortDetail = false;
			if (objSortDetail != null)
			{
				string text = string.Empty;
				
				// HP, attack and speed come from a battle-side wrapper built with a default
				// position, not from raw PlayerData fields.
				BattlePlayerData data = new BattlePlayerData(playerData, new PlayerPosID(), isFriend);
				
				switch (sortType)
				{
				case PlayerSelectSMain.SortType.Cost:
					text = string.Format("Cost {0}", playerData.nCost);
					break;
					
				case PlayerSelectSMain.SortType.HP:
					text = data.GetMaxHP().ToString();
					break;
					
				case PlayerSelectSMain.SortType.Attack:
					text = data.GetAttack(false).ToString();
					break;
					
				case PlayerSelectSMain.SortType.Speed:
					text = data.GetBattleSpeed().ToString();
					break;
					
				case PlayerSelectSMain.SortType.Enlighten:
					// Example: nEnlighten 250 shows "+2.5%"; zero leaves the text empty, so the
					// label is hidden.
					if (playerData.nEnlighten > 0)
						text = string.Format("+{0:F1}%", playerData.nEnlighten * 0.01f);
					break;

				case PlayerSelectSMain.SortType.Power:
					if( playerData.nPower > 0 )
						text = playerData.szPower;
					break;
				}
				
				// An empty string, from an unlisted sort type or a zero value, hides the label and
				// marks it unused for the switching step below.
				if (text != string.Empty)
				{
					GameObjectExtension.ChangeText(objSortDetail, text);
					objSortDetail.SetActive(true);
					
					enableSortDetail = true;
				}
				else
				{
					objSortDetail.SetActive(false);
				}
			}
			
			//	クラスチェンジとSort補助テキスト境界線
			if(enableChangeClass && enableSortDetail)
			{
				// With both labels active, the sort label's cos animation runs, and each object
				// gets a switcher holding the same two-object list, added if absent.
				AnimationCos scriptAnim = objSortDetail.GetComponent<AnimationCos>();
				if(scriptAnim != null) scriptAnim.enabled = true;
				
				GameObject[] objList = {objClassChange, objSortDetail};
				
				AnimationCosObjectSwitcher script = objClassChange.GetComponent<AnimationCosObjectSwitcher>();
				if(script == null) script = objClassChange.AddComponent<AnimationCosObjectSwitcher>();
				if(script != null) script.SetList(objList);
				
				script = objSortDetail.GetComponent<AnimationCosObjectSwitcher>();
				if(script == null) script = objSortDetail.AddComponent<AnimationCosObjectSwitcher>();
				if(script != null) script.SetList(objList);
			}
			else if(enableChangeClass)
			{
				// Only the class-change label is active, so any switcher left from an earlier
				// refresh is disabled.
				AnimationCosObjectSwitcher scriptObj = objClassChange.GetComponent<AnimationCosObjectSwitcher>();
				if(scriptObj != null) scriptObj.enabled = false;
			}
			else if(enableSortDetail)
			{
				// Only the sort label is active, so its animation and any earlier switcher are
				// turned off.
				AnimationCos scriptAnim = objSortDetail.GetComponent<AnimationCos>();
				if(scriptAnim != null) scriptAnim.enabled = false;
				
				AnimationCosObjectSwitcher scriptObj = objSortDetail.GetComponent<AnimationCosObjectSwitcher>();
				if(scriptObj != null) scriptObj.enabled = false;
			}
			//-----------
		}
		else if(isHide)
		{
			// Hidden boss entry: stats, lock and job are turned off, the face is cleared, and a
			// fixed rarity 2 badge is shown.
			SetLevel(false);
			SetCost(false);
			SetRockIcon(false);
			SetJobIcon(false);

			scriptFace.faceID = 0;

			//	レア
			if( objDeckRank != null && objDeckRank.Length >= 4 ) {
				for( int i = 1; i <= 4; i++ ) {
					objDeckRank[i-1].SetActive(false);
				}
				int rare = 2;
				objDeckRank[rare-1].SetActive(true);
			}
			else {
				string objName = string.Empty;
				for( int i = 1; i <= 4; i++ ) {
					objName	= "DecRank" + i.ToString();	
					GameObjectExtension.FindFromNameInChild( gameObject, objName ).SetActive(false);
				}
				int rare = 2;
				objName = "DecRank" + rare.ToString();
				GameObjectExtension.FindFromNameInChild(gameObject, objName).SetActive(true);
			}
		}
		else
		{
			// Empty slot: texts and face are cleared, the job sprite is removed and the lock
			// object is hidden; the rarity badges keep their last state.
			GameObjectExtension.ChangeText(objLevel, string.Empty);
			GameObjectExtension.ChangeText(objCost, string.Empty);

			scriptFace.faceID = 0;
			SpriteRenderer scriptJob = objJobIcon.GetComponent<SpriteRenderer>();
			scriptJob.sprite = null;
			objRock.SetActive(false);
		}
	}

	private Sprite GetWeaponIcon()
	{
		// The icon choice depends only on whether any weapon is equipped, not on which one.
		bool enableWeapon = false;
		if(playerData != null && playerData.equipedWeapon != null)
			enableWeapon = true;

		return SpriteCorrecter.GetBattleWeaponIcon(enableWeapon);
	}

	public void ChangeNormalFrame()
	{
		//	レア時の追加オブジェクトがあれば、使用されないため、非表示にする。
		if(objRare != null)
			objRare.SetActive(false);

		if(objFrame != null)
		{
			objFrame.SetActive(true);
			// Also enables the frame's renderer, since an active object whose renderer is disabled
			// still does not draw.
			objFrame.GetComponent<UnityEngine.Renderer>().enabled = true;
		}

		if(objSubFrame != null)
			objSubFrame.SetActive(false);

	}


	public void ChangeSubFrame()
	{
		//	レア時の追加オブジェクトがあれば、使用されないため、非表示にする。
		if(objRare != null)
			objRare.SetActive(false);
		
		if(objFrame != null)
			objFrame.SetActive(false);
		if(objSubFrame != null)
			objSubFrame.SetActive(true);
	}
	public void SetFace(bool isEnable)
	{
		if(objFace != null) objFace.SetActive(isEnable);
	}
	public void SetLevel(bool isEnable)
	{
		if(objLevel != null) objLevel.SetActive(isEnable);
	}
	public void SetCost(bool isEnable)
	{
		if(objCost != null) objCost.SetActive(isEnable);
	}
	/// <summary>
	/// The rarity overlay replaces both frames, so they take the opposite state; SetRare(false)
	/// turns both the normal frame and the sub frame on.
	/// </summary>
	public void SetRare(bool isEnable)
	{
		if(objRare != null) objRare.SetActive(isEnable);
		if(objFrame != null) objFrame.SetActive(!isEnable);
		if(objSubFrame != null) objSubFrame.SetActive(!isEnable);
	}
	public void SetJobIcon(bool isEnable)
	{
		//	下敷きも含めてのジョブアイコンオブジェクト操作
		if( objJobUnder != null ) objJobUnder.SetActive(isEnable);
		if(objJobIcon != null) objJobIcon.SetActive(isEnable);
	}
	public void SetRockIcon(bool isEnable)
	{
		//	下敷きも含めてのロックアイコンオブジェクト操作
		if( objRockUnder != null ) objRockUnder.SetActive(isEnable);
		if(objRock != null) objRock.SetActive(isEnable);
	}
	/// <summary>
	/// Only stores the flag; the lock objects change the next time OnChangeItemData runs.
	/// </summary>
	public void EnableRockIcon(bool isEnable)
	{
		bRockIcon = isEnable;
	}
	public void SetNew(bool isEnable)
	{
		if(objNew != null) objNew.SetActive(isEnable);
	}
	public void SetWeapon(bool isEnable)
	{
		if(objWeapon != null) objWeapon.SetActive(isEnable);
	}
	//	基礎パーツ一式表示（顔＋レア枠＋レベル＋ジョブ）
	public void SetBaseParts(bool isEnable)
	{
		SetJobIcon(isEnable);
		SetRare(isEnable);
		SetLevel(isEnable);
		SetFace(isEnable);
	}

	//	基礎パーツ＋ロック表示
	public void SetBaseAddRockParts(bool isEnable)
	{
		// Unlike the cost variant, this stores the lock flag rather than showing or hiding
		// anything right away.
		SetBaseParts(isEnable);
		EnableRockIcon(isEnable);
	}

	//	基礎パーツ＋料金表示
	public void SetBaseAddCostParts(bool isEnable)
	{
		SetBaseParts(isEnable);
		SetCost(isEnable);
	}

	//	クエスト開始表示パーツ
	public void SetNoticeParts(bool isEnable)
	{
		SetFace(isEnable);
	}

	//	図書館パーツ（顔＋レア枠＋ジョブ）
	public void SetLibraryParts(bool isEnable)
	{
		SetJobIcon(isEnable);
		SetRare(isEnable);
		SetFace(isEnable);
	}

	//	バトル開始時の並び表示用
	public void SetBattleStartItemParts(bool isEnable)
	{
		SetBaseParts(isEnable);
		SetWeapon(isEnable);
	}

	//	結果画面の並び表示用
	public void SetBattleResultItemParts(bool isEnable)
	{
		// Result rows reuse the battle-start set (base parts plus weapon) and add the lock flag.
		SetBattleStartItemParts(isEnable);
		EnableRockIcon(isEnable);
	}

	//	バトル結果ドロップ画像用
	public void SetBattleDropItemParts(bool isEnable)
	{
		SetJobIcon(isEnable);
		SetRare(isEnable);
		SetFace(isEnable);
		EnableRockIcon(isEnable);
	}

	//	結果画面報酬表示用
	public void SetBattleRewardItemParts(bool isEnable)
	{
		SetJobIcon(isEnable);
		SetRare(isEnable);
		SetFace(isEnable);
	}


	/// <summary>
	/// Resets the panel, its text and all three arrows, then caps the count at 3 and shows the
	/// single arrow for that count. For example, 5 shows only BuffArrow3, and 0 leaves everything
	/// hidden.
	/// </summary>
	public void SetExpeditionBonus(int nBonus) 
	{
		if(objExpeditionBuff != null) 
		{
			objExpeditionBuff.SetActive(false);
			objExpeditionBuffText.SetActive(false);
			GameObjectExtension.FindFromNameInChild(objExpeditionBuff, "BuffArrow1").SetActive(false);
			GameObjectExtension.FindFromNameInChild(objExpeditionBuff, "BuffArrow2").SetActive(false);
			GameObjectExtension.FindFromNameInChild(objExpeditionBuff, "BuffArrow3").SetActive(false);
			nBonus = Mathf.Min( nBonus, 3 );
			if( nBonus > 0 ) {
				objExpeditionBuff.SetActive(true);
				GameObjectExtension.FindFromNameInChild(objExpeditionBuff, "BuffArrow" + (nBonus )).SetActive(true);
			}
		}
	}

	/// <summary>
	/// Shows or hides the event parts object together with its BuffArrow1 child; calling it with no
	/// argument hides both.
	/// </summary>
	public void SetEventBonus(bool bShowEventBonus = false)
	{
		
		if(objPartsEvent != null)
		{
			objPartsEvent.SetActive(bShowEventBonus);
			GameObjectExtension.FindFromNameInChild(objPartsEvent, "BuffArrow1").SetActive(bShowEventBonus);
		}
	}
}
