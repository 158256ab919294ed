/*
 * A grid screen for picking owned characters that changes its behaviour with `mode`. The mode
 * decides which characters are listed, how they are filtered and sorted, which are greyed out with
 * a reason label, and which summary panel follows the current selection. OnStart sets up the
 * mode's display and registers the sort choices. It then resets `__Settings`, loads the saved sort
 * and filter for the mode's E_SORT_KIND key, filters the list and refreshes the promote header.
 * The per-player overrides (ListFilterCheck, FilterCheck, SortCheck and the three status checks)
 * all read the same `__Settings`, `mode` and GameWorkData state. SelectCheck rebuilds the mode's
 * summary panel and the Decide button from `pdSelectedList`.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
///  プレイヤー選択画面.
/// </summary>
public class PlayerSelectSGrid : SelectGridBase{
	
	//	モード.
	public enum Mode{
		/// <summary>
		/// The selected Mode picks the branch taken in nearly every method below. None, EquipPlayer
		/// and ExpeditionBonusPlayer have no case in eSortKind, so they map to eINVALID for saving
		/// and loading sort and filter settings.
		/// </summary>
		None = 0,
		ChangePlayer,		//	配置武将変更.
		LevelupPlayer,		//	訓練武将選択
		LevelupFoodPlayer,	//	訓練素材武将選択.
		EquipPlayer,		//	装備者選択.
		SellPlayer,			//	武将売却.
		SetLeader,			//	リーダー設定.
		SuccessionBasePlayer,	//	継承先武将.
		SuccessionMaterialPlayer,	//	継承元武将.
		SuccessionAssistPlayer,		//	師範武将.
		ShowHavePlayer,		//	所持武将表示のみ.
		ClassChangePlayer,	//	転職武将選択.
		EnlightenBasePlayer,	//	開眼先武将.
		EnlightenMaterialPlayer,	//	開眼元武将.
		ForceEventEntryPlayer,		//	強行戦武将.
		PlayerResetPlayer,			//  初期化武将.
		ExpeditionBonusPlayer,		//	遠征ボーナス武将選択.
		ReisoBasePlayer,			//	霊相強化先.
		PromoteFoodPlayer,			//	プロモート素材.
	};
	
	//	並び順の種類.
	public enum SortType{
		/// <summary>
		/// Stored as an int in SelectDlgSettings.nSortType and cast back in SortCheck and
		/// PlayerFrameSortDisplay. InitSortSettings offers twelve of these, and Passive1, Passive3
		/// and PassiveEnlighten are not among them.
		/// </summary>
		None			= 0,
		Favorite		= 1,	//	お気に入り
		GetTime			= 2,	//	入手順.
		Level			= 3,	//	レベル.
		Cost			= 4,	//	Cost
		Rarity			= 5,	//	レアリティ.
		Job				= 6,	//	職業.
		HP				= 7,	//	生命力.
		Attack			= 8,	//	攻撃力.
		Speed			= 9,	//	敏捷性.
		Power			= 10,	//	属性.
		Enlighten		= 11,	//	開眼率.
		Passive1		= 12,	//	第2特性.
		Passive2		= 13,	//	第3特性.
		Passive3		= 14,	//	第4特性.
		PassiveEnlighten = 15,	//	第5特性・開眼.
	};
	
	/// <summary>
	/// Current sort and filter settings. The field is null until GetSettings or ResetSettings
	/// creates it. SetSettingsInside and SetFilterInside write into it without a null check, so
	/// ResetSettings has to run before SetSettings, as OnStart does.
	/// </summary>
	SelectDlgSettings __Settings;
	
	//	経験値変更.
	private GameObject objFoodParam;
	/// <summary>
	/// Cached child lookups filled by FindFromNameInChildWithCache. objFoodParam above holds
	/// whichever summary panel SelectCheck activates for the mode (FoodPlayerParam,
	/// SuccessionAssistParam or SellPlayerParam), and these fields cache parts found inside it.
	/// </summary>
	private GameObject objFoodParam_Param_PlayerNum;
	
	private GameObject	objFoodParam_TargetPlayer;
	private GameObject 		objTargetPlayer_Name;
	private GameObject		objTargetPlayer_PlayerFrame;
	private GameObject		objTargetPlayer_HP;
	private GameObject		objTargetPlayer_HPMax;
	private GameObject		objTargetPlayer_Attack;
	private GameObject		objTargetPlayer_Speed;

	private GameObject	objFoodParam_Param_Level;
	private GameObject	objFoodParam_Param_Levelup;
	private GameObject	objFoodParam_Param_MaxLevel;
	private GameObject	objFoodParam_Param_MaxLevelup;
	private GameObject	objFoodParam_MaxupLevelRate;
	private GameObject	objFoodParam_ExpAddBar;
	private GameObject	objFoodParam_ExpBar;

	private GameObject	objFoodParam_Param_Credit;

	/// <summary>
	/// Caches for the target frame position, the cost readout used by ChangePlayer, and the Decide
	/// button that SelectCheck and RefreshDecide enable or disable.
	/// </summary>
	private GameObject objPosFrame;
	private GameObject objCost;
	private GameObject objCostNum;
	private GameObject objCostMax;
	private GameObject objDecide;

	/// <summary>
	/// Shown by UpdateEmptyMessage on every update while the filtered list is empty. Leaving it
	/// null turns that behaviour off.
	/// </summary>
	public GameObject objListEmptyMessage = null; 

	// 開眼.
	public GameObject objEnlighten = null;
	
	// プロモート.
	public GameObject prefabPromoteMaterialPlayerFace;
	/// <summary>
	/// One slot per promote material. RefreshPromoteTopParts walks this array and asks the promote
	/// table for material index slot + 1, so the array length caps how many materials are shown.
	/// </summary>
	public GameObject[] objPromoteMaterialPlayerFace;
	public GameObject objPromoteTopPartsOff;
	public GameObject objPromoteTopPartsOn;
	public GameObject objPromotePlayerNumBlock;
	public GameObject objPromoteExpValueNow;
	public GameObject objPromoteExpValuePredict;
	public GameObject objPromoteExpValuePredictBlock;
	public GameObject objPromoteExpGaugeBlock;
	public GameObject objPromoteExpGaugeBarOrig;
	public GameObject objPromoteExpGaugeBarDiff;
	public GameObject objPromoteButtonBlockOff;
	public GameObject objPromoteButtonBlockOn;
	public GameObject objPromoteButtonBlockTrainin;
	public GameObject objPromoteButtonBlockPromote;
	public GameObject prefabPromoteButtonAnime;
	/// <summary>
	/// Created once in InitModeDisplay for PromoteFoodPlayer. The null check there keeps repeated
	/// calls from stacking more copies.
	/// </summary>
	private GameObject objPromoteButtonAnime;
	public UnityEngine.Sprite spritePromoteButtonImg;
	public GameObject prefabPromoteExpGaugeAnime;
	/// <summary>
	/// Also created once in InitModeDisplay. RefreshPromoteExpBar toggles it only when it exists,
	/// swapping it for the two gauge bars when the predicted exp reaches the maximum.
	/// </summary>
	private GameObject objPromoteExpGaugeAnime;

	//	モード.
	public Mode mode = Mode.LevelupPlayer;

	//	リスト生成とソート設定
	override protected void OnAwake(){
		base.OnAwake();
	}
	
	/// <summary>
	/// The order matters here. ResetSettings must come before SetSettings, because SetSettings may
	/// skip loading (while a script runs, or when nothing is saved) and the inside setters assume
	/// `__Settings` already exists. Filtering then runs against the loaded settings.
	/// </summary>
	override protected void OnStart(){
		base.OnStart();

		InitModeDisplay();
		InitSortSettings();	//	選べる並び順のリストアップ.
		ResetSettings();
		SetSettings( eSortKind );	//	並び順を設定.
		FilterList();		//	指定に合わせてフィルター.
		
		// Returns at once unless the mode is PromoteFoodPlayer, so calling it for every mode is
		// harmless.
		RefreshPromoteTopParts();
	}

	//	設定を取得.
	public override SelectDlgSettings GetSettings(){
		// Creates the defaults lazily, so filter and sort callbacks that run before OnStart still
		// get a settings object.
		if (__Settings == null){
			ResetSettings();
		}
		return __Settings;
	}
	
	override protected void OnUpdate(){
		base.OnUpdate();
		// Runs every frame, so the empty-list message follows filter changes without an explicit
		// call.
		UpdateEmptyMessage();
	}

	/// <summary>
	/// Two passes over `mode`. The first seeds the selection and summary panels. The second adjusts
	/// HaveCommonJobFilter and builds mode-specific header parts. After them, the owned-count
	/// labels are written.
	/// </summary>
	public void InitModeDisplay(){
		switch( mode ){
		// These modes have a summary panel, so SelectCheck runs once up front to show the
		// zero-selection state.
		case Mode.LevelupFoodPlayer:
		case Mode.SellPlayer:
		case Mode.SuccessionAssistPlayer:
			SelectCheck();
			break;
		case Mode.ForceEventEntryPlayer:
			{
				//	強行戦に既に参加している武将を選択させる.
				PlayerData[] aForcePlayers = Array.FindAll(GameData.Instance.playerData, x => x != null && x.eForceState == PlayerData.ForceEventState.PrevEntered );
				// Takes at most nMaxSelection of them, in playerData order. For example, with 7
				// previous entrants and nMaxSelection of 5, only the first 5 are preselected and
				// the loop stops.
				for( int i = 0; i < aForcePlayers.Length; ++i ){
					if( i < nMaxSelection ){
						pdSelectedList.Add( aForcePlayers[i] );
					} else {
						break;
					}
				}
				SelectCheck();
			}
			break;
		}

		// HaveCommonJobFilter is turned off for ClassChangePlayer, ForceEventEntryPlayer and
		// ChangePlayer. Other modes keep whatever value it already had.
		switch( mode ){
		case Mode.ClassChangePlayer:
			HaveCommonJobFilter = false;
			break;
		case Mode.ForceEventEntryPlayer:
			HaveCommonJobFilter = false;
			// The DeselectAll control is switched on only for force event entry, where the list
			// starts with players already selected.
			GameObjectExtension.FindFromNameInChild( gameObject, "DeselectAll" ).SetActive( true );
			break;
		case Mode.ChangePlayer:
			HaveCommonJobFilter = false;
			{
				//	上限とパラメータ.
				GameObjectExtension.FindFromNameInChildWithCache( gameObject, "PartsCost", ref objCost );
				GameObjectExtension.FindFromNameInChildWithCache( objCost, "CostNow", ref objCostNum );
				GameObjectExtension.FindFromNameInChildWithCache( objCost, "CostMax", ref objCostMax );

				// Both the text and the KTUILimitedNumber limits are set, so the current cost
				// is drawn against the same maximum as the CostMax label.
				GameObjectExtension.ChangeText( objCostNum, nCostNum.ToString() );
                objCostNum.GetComponent<KTUILimitedNumber>().nNow = nCostNum;
                objCostNum.GetComponent<KTUILimitedNumber>().nMax = GameData.Instance.selfData.nMaxCost;
                
				GameObjectExtension.ChangeText( objCostMax, GameData.Instance.selfData.nMaxCost.ToString() );
				// The max-cost label turns PlusValue colored when any of the cost-expansion
				// indices 0 to 3 is active.
				if( GameData.Instance.selfData.IsCostExpand(0)
				 || GameData.Instance.selfData.IsCostExpand(1)
				 || GameData.Instance.selfData.IsCostExpand(2)
				 || GameData.Instance.selfData.IsCostExpand(3) ){
					GameObjectExtension.SetObjectColor( objCostMax, GameColor.PlusValue );
				}

				//	対象武将枠.
				GameObjectExtension.FindFromNameInChildWithCache( gameObject, "TargetPlayer", ref objTargetPlayer_PlayerFrame );
				// The target frame is built only when the TargetPlayer object exists and a
				// playerTarget is set. BattlePlayerData wraps the player with a default
				// PlayerPosID, so the HP, attack and speed shown are the derived values its
				// getters return.
				if( objTargetPlayer_PlayerFrame != null
				 && playerTarget != null )
				{
					BattlePlayerData bpdTarget = new BattlePlayerData( playerTarget, new PlayerPosID(), false, false, BattleActorData.ActorType.Normal );
					if( bpdTarget != null ){
						GameObjectExtension.FindFromNameInChildWithCache( gameObject, "posPlayerFrame", ref objPosFrame );
						objTargetPlayer_PlayerFrame.SetActive( true );
						// Instantiates pfTargetPlayerFrame and copies posPlayerFrame's transform
						// onto it. Nothing here checks for a frame made by an earlier call.
						GameObject objPlayerFrame = UnityEngine.Object.Instantiate( pfTargetPlayerFrame ) as GameObject;
						GameObjectExtension.CloneTransform( objPlayerFrame, objPosFrame );
						PlayerFrameSN pfsPlayerFrame = objPlayerFrame.GetComponent<PlayerFrameSN>();
						pfsPlayerFrame.SetBaseParts( true );
						pfsPlayerFrame.playerData = playerTarget;
						pfsPlayerFrame.UpdateItem();
						KTUIButton psPlayerFrame = objPlayerFrame.GetComponent<KTUIButton>();
						// Presses on the cloned frame are routed to this object. While a script
						// runs, the press flash is turned off.
						psPlayerFrame.messageReciever = gameObject;
						if( ScriptController.Instance.IsRunScript() ){
							psPlayerFrame.isFlashOnPush = false;
						}
						
						// 武将情報
						GameObjectExtension.FindFromNameInChildWithCache( objTargetPlayer_PlayerFrame, "Name", ref objTargetPlayer_Name );
						GameObjectExtension.ChangeText( objTargetPlayer_Name, playerTarget.name );
						
						GameObjectExtension.FindFromNameInChildWithCache( objTargetPlayer_PlayerFrame, "Param_Hp", ref objTargetPlayer_HP );
						GameObjectExtension.ChangeText( objTargetPlayer_HP, bpdTarget.GetMaxHP().ToString() );
						GameObjectExtension.FindFromNameInChildWithCache( objTargetPlayer_PlayerFrame, "Param_HpMax", ref objTargetPlayer_HPMax );
						GameObjectExtension.ChangeText( objTargetPlayer_HPMax, bpdTarget.GetMaxHP().ToString() );
						GameObjectExtension.FindFromNameInChildWithCache( objTargetPlayer_PlayerFrame, "Param_Attack", ref objTargetPlayer_Attack );
						GameObjectExtension.ChangeText( objTargetPlayer_Attack, bpdTarget.GetAttack(false).ToString() );
						GameObjectExtension.FindFromNameInChildWithCache( objTargetPlayer_PlayerFrame, "Param_Speed", ref objTargetPlayer_Speed );
						GameObjectExtension.ChangeText( objTargetPlayer_Speed, bpdTarget.GetBattleSpeed().ToString() );
					}
				}
			}
			break;
		case Mode.SetLeader:
			break;
		case Mode.PromoteFoodPlayer:
			// Swaps the off block for the on block. Then it shows the Promote button when the
			// predicted exp already equals PROMOTE_EXP_MAX, and otherwise the training button,
			// disabled while nothing is selected. RefreshPromoteExpBar repeats this same choice on
			// every refresh.
			objPromoteButtonBlockOff.SetActive(false);
			objPromoteButtonBlockOn.SetActive(true);
			
			if( GetPromotePredictExp() == PlayerPromoteFunc.PROMOTE_EXP_MAX ){
				objPromoteButtonBlockPromote.SetActive(true);
				objPromoteButtonBlockTrainin.SetActive(false);
			} else {
				objPromoteButtonBlockPromote.SetActive(false);
				objPromoteButtonBlockTrainin.SetActive(true);
				objPromoteButtonBlockTrainin.GetComponent<KTUIButton>().disable = ( pdSelectedList.Count <= 0 );
			}
			
			// The gauge effect is created only once. It is parented under objPromoteExpGaugeBlock
			// and played with EndLoop, and RefreshPromoteExpBar decides when it is visible.
			if( objPromoteExpGaugeAnime == null ){
				objPromoteExpGaugeAnime = GameObject.Instantiate(prefabPromoteExpGaugeAnime) as GameObject;
				objPromoteExpGaugeAnime.ToChildObject(objPromoteExpGaugeBlock);
				
				objPromoteExpGaugeAnime.transform.localPosition = new UnityEngine.Vector3( 0.505f, -0.03f, 0 );
				objPromoteExpGaugeAnime.transform.localScale = new UnityEngine.Vector3( 0.00317f, 0.003f, 1 );
				
				EffectSpriteStudio ess = objPromoteExpGaugeAnime.AddComponent<EffectSpriteStudio>();
				ess.Play(EffectSpriteStudio.AnimationType.EndLoop);
			}
			
			if( objPromoteButtonAnime == null ){
				objPromoteButtonAnime = GameObject.Instantiate(prefabPromoteButtonAnime) as GameObject;
				objPromoteButtonAnime.ToChildObject(objPromoteButtonBlockPromote);
				
				objPromoteButtonAnime.transform.localPosition = UnityEngine.Vector3.zero;
				objPromoteButtonAnime.transform.localScale = new UnityEngine.Vector3( 0.01f, 0.01f, 1 );
				
				EffectSpriteStudio ess = objPromoteButtonAnime.AddComponent<EffectSpriteStudio>();

				// The three Add calls each attach a new "button" object made from
				// spritePromoteButtonImg to one named part of the button effect.
				ess.Add( new EffectSpriteStudio.AddObject(
																"ui_common_button_promotion1",
																spritePromoteButtonImg.CreateGameObject("button"),
																EffectSpriteStudio.AddObject.AddType.None,
																EffectSpriteStudioParts_Base.Flags.None ));
				
				ess.Add( new EffectSpriteStudio.AddObject(
																"ui_common_button_promotion2",
																spritePromoteButtonImg.CreateGameObject("button"),
																EffectSpriteStudio.AddObject.AddType.None,
																EffectSpriteStudioParts_Base.Flags.None ));

				ess.Add( new EffectSpriteStudio.AddObject(
																"ui_common_button_promotion3",
																spritePromoteButtonImg.CreateGameObject("button"),
																EffectSpriteStudio.AddObject.AddType.None,
																EffectSpriteStudioParts_Base.Flags.None ));
			}
			
			break;
		}
		
		// Player-count labels. In a normal formation they show owned count over the player limit.
		// In a force event formation they show entered count over entered-plus-dead.
		if (mode == Mode.ChangePlayer) {
			if( !GameWorkData.Instance.isForceEventFormation ){
				//	武将数の表示　開始時のみ.
				GameObjectExtension.ChangeText(
					GameObjectExtension.FindFromNameInChild(gameObject, "Param_PlayerHaveNum"),
					//	編成上は、COST TACTICSのダミー武将も含んでいるので、そこを除いて表示させます
					GameData.Instance.playerData.GetHavePlayerNum().ToString()
				);
				GameObjectExtension.ChangeText(
					GameObjectExtension.FindFromNameInChild(gameObject, "Param_PlayerHaveMax"),
					GameData.Instance.selfData.nPlayerLimit.ToString()
				);

				// The over-limit color tests subSetBattlePlayerData.Length, not the
				// GetHavePlayerNum value displayed. For example, a limit of 100 with 101 entries
				// there colors the number MinusValue.
				if( subSetBattlePlayerData.Length > GameData.Instance.selfData.nPlayerLimit ){
					GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChild(gameObject, "Param_PlayerHaveNum"), GameColor.MinusValue );
				} else {
					GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChild(gameObject, "Param_PlayerHaveNum"), GameColor.NormalText );
				}
			} else {
				// With 3 players Entered and 2 Dead, the labels read 3 and 5.
				int nEntry = Array.FindAll(GameData.Instance.playerData, x => x != null && x.eForceState == PlayerData.ForceEventState.Entered).Length;
				int nMax = Array.FindAll(GameData.Instance.playerData, x => x != null && (x.eForceState == PlayerData.ForceEventState.Entered || x.eForceState == PlayerData.ForceEventState.Dead) ).Length;
				GameObjectExtension.ChangeText(
					GameObjectExtension.FindFromNameInChild(gameObject, "Param_PlayerHaveNum"),
					nEntry.ToString()
					);
				GameObjectExtension.ChangeText(
					GameObjectExtension.FindFromNameInChild(gameObject, "Param_PlayerHaveMax"),
					nMax.ToString()
					);
			}
		}
		else if (mode != Mode.ForceEventEntryPlayer) {
			//	武将数の表示　開始時のみ.
			GameObjectExtension.ChangeText(
					GameObjectExtension.FindFromNameInChild(gameObject, "Param_PlayerHaveNum"),
					string.Format( "{0}", GameData.Instance.playerData.GetHavePlayerNum().ToString() )
			);
			GameObjectExtension.ChangeText(
					GameObjectExtension.FindFromNameInChild(gameObject, "Param_PlayerHaveMax"),
					string.Format( "{0}", GameData.Instance.selfData.nPlayerLimit.ToString() )
			);
		}
	}
	
	//	リセット.
	protected void ResetSettings(){
		// Resets only the sort type and the job mask. isReverseSort and the filter fields keep
		// their current values.
		if (__Settings == null){
			__Settings = new SelectDlgSettings();
		}
		__Settings.nSortType = (int)SortType.GetTime;
		// 31 sets bits 0 to 4. FilterCheck tests bit (job.nType - 1), so job types 1 through 5 all
		// pass by default.
		__Settings.nNarrowType = 31;	
	}
	
	/// <summary>
	/// Copies the three sort fields into `__Settings`, which must already exist.
	/// </summary>
	private void SetSettingsInside(int sortType, int narrowType, bool bReverseSort){
		//	セーブは別メソッド. このタイミングでのセーブは不要
		__Settings.nSortType = sortType;
		__Settings.nNarrowType = narrowType;
		__Settings.isReverseSort = bReverseSort;
	}	
	private void SetFilterInside(int nRarities, BitArray baPowers, int nPassiveID, int nLevelRange, int nSex, int nCompat){
		// baPowers must be non-null and longer than every released power id, or the index below
		// throws. bPowerSet becomes true only if some released power's bit is set, so a mask with
		// only unreleased ids set turns power filtering off.
		__Settings.nRarities = nRarities;
		__Settings.baPowers = baPowers;
		__Settings.bPowerSet = false;
		__Settings.nLevelRange = nLevelRange;
		__Settings.nSex = nSex;
		__Settings.nCompat = nCompat;
		foreach( ConstPowerListData cplDt in ConstPowerListData.GetReleasedList() ){
			if( __Settings.baPowers[cplDt.id] ){
				__Settings.bPowerSet = true;
				break;
			}
		}
		
		__Settings.nPassiveID = nPassiveID;
	}	
	//	編成画面に合わせた.
	private ClientSettingData.E_SORT_KIND eSortKind{
		// Maps the mode to the key used both to load settings in SetSettings and to save them in
		// SortSettingSave and FilterSettingSave, so each screen keeps its own sort and filter.
		// ChangePlayer and the two enlighten modes pick different keys depending on GameWorkData
		// flags.
		get{
			switch( mode ){
			case Mode.SetLeader:
				return  ClientSettingData.E_SORT_KIND.eSelectLeaderPlayer;
			case Mode.SuccessionBasePlayer:
				return  ClientSettingData.E_SORT_KIND.ePlayerSuccession;
			case Mode.SuccessionMaterialPlayer:
				return  ClientSettingData.E_SORT_KIND.ePlayerSuccessionMaterial;
			case Mode.SuccessionAssistPlayer:
				return  ClientSettingData.E_SORT_KIND.ePlayerSuccessionAssist;
			case Mode.ChangePlayer:
				if( GameWorkData.Instance.isExpeditionFormation ){
					return  ClientSettingData.E_SORT_KIND.eExpeditionChangePlayer;
				}
				return  ClientSettingData.E_SORT_KIND.eFormationPlayerChange;
			case Mode.LevelupPlayer:
				return ClientSettingData.E_SORT_KIND.ePlayerLevelup;
			case Mode.LevelupFoodPlayer:
				return ClientSettingData.E_SORT_KIND.ePlayerLevelupFood;
			case Mode.ShowHavePlayer:
				return ClientSettingData.E_SORT_KIND.eShowHavePlayer;
			case Mode.SellPlayer:
				return ClientSettingData.E_SORT_KIND.eSellPlayer;
			case Mode.ClassChangePlayer:
				return ClientSettingData.E_SORT_KIND.eSelectClassChangePlayer;
			case Mode.EnlightenBasePlayer:
				if( GameWorkData.Instance.bEnteredHighEnlightenEntrance ){
					return ClientSettingData.E_SORT_KIND.ePlayerHighEnlighten;
				}
				return ClientSettingData.E_SORT_KIND.ePlayerEnlighten;
			case Mode.EnlightenMaterialPlayer:
				if( GameWorkData.Instance.bEnteredHighEnlightenEntrance ){
					return ClientSettingData.E_SORT_KIND.ePlayerHighEnlightenMaterial;
				}
				return ClientSettingData.E_SORT_KIND.ePlayerEnlightenMaterial;
			case Mode.ForceEventEntryPlayer:
				return ClientSettingData.E_SORT_KIND.eForceEntryPlayer;
			case Mode.PlayerResetPlayer:
				return ClientSettingData.E_SORT_KIND.ePlayerResetPlayer;
			case Mode.ReisoBasePlayer:
				return ClientSettingData.E_SORT_KIND.eReisoBasePlayer;
			case Mode.PromoteFoodPlayer:
				return ClientSettingData.E_SORT_KIND.ePromoteFoodPlayer;
			default:
				break;
			}
			return  ClientSettingData.E_SORT_KIND.eINVALID;		
		}
	}	
	
	//	ソート設定の保存.
	override protected void SortSettingSave( int nSortType, int nNarrowType, bool isReverseSort ){
		// Builds a fresh SortSetting for this mode's key and writes the whole client setting store
		// to storage right away.
		ClientSettingData.SortSetting ssSetting = new ClientSettingData.SortSetting();
		ssSetting.nSortType = nSortType;
		ssSetting.nNarrowType = nNarrowType;
		ssSetting.isReverseSort = isReverseSort;
		
		ClientSettingData.Instance.SetSortSetting( eSortKind, ssSetting );
		
		//	と同時にゲーム全体の並び順の保存を行う.
		ClientSettingData.Instance.Save();		
	}
	/// <summary>
	/// フィルタリング設定の保存.
	/// </summary>
	/// <param name="nRarities">レアリティ</param>
	/// <param name="baPowers">属性.</param>
	/// <param name="nLevelRange">レベルレンジ</param>
	/// <param name="nSex">性別</param>
	/// <param name="nCompat">相性武器種別</param>
	override protected void FilterSettingSave( int nRarities, BitArray baPowers, int nPassiveID, int nLevelRange, int nSex, int nCompat ){
		// Same pattern as SortSettingSave: stores the filter under this mode's key and saves the
		// client settings at once.
		ClientSettingData.FilterSetting ssSetting = new ClientSettingData.FilterSetting();
		ssSetting.nRarities = nRarities;
		ssSetting.baPowers = baPowers;
		ssSetting.nPassiveID = nPassiveID;
		ssSetting.nLevelRange = nLevelRange;
		ssSetting.nSex = nSex;
		ssSetting.nCompat = nCompat;
		
		ClientSettingData.Instance.SetFilterSetting( eSortKind, ssSetting );

		//	と同時にゲーム全体の並び順の保存を行う.
		ClientSettingData.Instance.Save();		
	}	
	
	//	並び替え設定を適用.
	public void SetSettings( ClientSettingData.E_SORT_KIND eSort ){
		// While a script runs, nothing is loaded and the sort button text is left untouched. The
		// defaults set by ResetSettings stay in effect.
		if( ScriptController.Instance.IsRunScript() ){
			return;
		}
		ClientSettingData.SortSetting sortSetting = ClientSettingData.Instance.GetSortSetting( eSort );
		if( sortSetting != null ){
			// An nSortType of -1 marks a never-chosen setting. It is replaced with GetTime, job
			// mask 31 and reversed order before being applied.
			if( sortSetting.nSortType == -1 ){
				sortSetting.nSortType = (int)SortType.GetTime;
				sortSetting.nNarrowType = 31;
				sortSetting.isReverseSort = true;
			}
			SetSettingsInside(
				sortSetting.nSortType,
				sortSetting.nNarrowType,
				sortSetting.isReverseSort	
			);	 
		}
		
		// If no filter setting is stored, the filter fields in `__Settings` keep whatever they
		// already held.
		ClientSettingData.FilterSetting filterSetting = ClientSettingData.Instance.GetFilterSetting( eSort );
		if( filterSetting != null ){
			SetFilterInside(
				filterSetting.nRarities,
				filterSetting.baPowers,
				filterSetting.nPassiveID,
				filterSetting.nLevelRange,
				filterSetting.nSex,
				filterSetting.nCompat
			);
		}
		
		// ソートボタンのテキスト更新
		SetSortButtonText();
	}

	//	選べる並び順のリストアップ.
	protected void InitSortSettings()
	{
		// Appends to sortTypeInfo, so each call adds another twelve entries. OnStart calls it
		// once.
		sortTypeInfo.Add( new SortTypeInfo( (int)SortType.Favorite				, StringExtension.Localize("保護")) );
		sortTypeInfo.Add( new SortTypeInfo( (int)SortType.GetTime				, StringExtension.Localize("入手順")) );
		sortTypeInfo.Add( new SortTypeInfo( (int)SortType.Level					, StringExtension.Localize("Lv")) );
		sortTypeInfo.Add( new SortTypeInfo( (int)SortType.Cost					, StringExtension.Localize("Cost")) );
		sortTypeInfo.Add( new SortTypeInfo( (int)SortType.Rarity				, StringExtension.Localize("レアリティ")) );
		sortTypeInfo.Add( new SortTypeInfo( (int)SortType.Job					, StringExtension.Localize("職業")) );
		sortTypeInfo.Add( new SortTypeInfo( (int)SortType.HP					, StringExtension.Localize("生命力")) );
		sortTypeInfo.Add( new SortTypeInfo( (int)SortType.Attack				, StringExtension.Localize("攻撃力")) );
		sortTypeInfo.Add( new SortTypeInfo( (int)SortType.Speed					, StringExtension.Localize("敏捷性")) );
		sortTypeInfo.Add( new SortTypeInfo( (int)SortType.Power					, StringExtension.Localize("所属")) );
		sortTypeInfo.Add( new SortTypeInfo( (int)SortType.Enlighten				, StringExtension.Localize("開眼率")) );
		sortTypeInfo.Add( new SortTypeInfo( (int)SortType.Passive2				, StringExtension.Localize("第2特性")) );

		// ソートボタンのテキスト更新
		SetSortButtonText();
	}

	override protected void OnPageChange()
	{
	}

	/// <summary>
	/// Mode-specific exclusion that ignores the user's filter settings: returning false drops the
	/// player, and a null player passes. FilterCheck applies the user settings separately.
	/// </summary>
	override protected bool ListFilterCheck(PlayerData player)
	{
		if( player != null )
		{
			switch( mode )
			{
			case Mode.ForceEventEntryPlayer:
				if( player != null ){
					// Players whose passive slot 0 is enabled with a flag above 0, and players
					// with nPower 47, are excluded. ChangePlayer below does the same.
					if( player.isEnablePassive(0) && player.passive[0].flag > 0 ){
						return false;
					}
					if( player.nPower == 47 ){
						return false;
					}
				}
				break;
			case Mode.ClassChangePlayer:
                // Shift binds tighter than &, so this is (1 << (nType - 1)) & 16, which is nonzero
                // only for job type 5. For example, type 5 gives 16 & 16 = 16 and is excluded,
                // while type 3 gives 4 & 16 = 0 and is kept.
                if( (1 << ((int)player.job.nType - 1) & 16) != 0 )
                {
                    return false;
                }
                break;
			case Mode.EnlightenBasePlayer:
				// The list splits at HIGH_ENLIGHT_BORDER. Inside the high-enlighten entrance only
				// players at or above it stay, and otherwise only those below it. FilterCheck
				// repeats this split, but only when the server opens high enlighten.
				if( GameWorkData.Instance.bEnteredHighEnlightenEntrance ){
					if( player.nEnlighten < EnlightenFunc.HIGH_ENLIGHT_BORDER ){
						return false;
					}
				} else {
					if( player.nEnlighten >= EnlightenFunc.HIGH_ENLIGHT_BORDER ){
						return false;
					}
				}
				break;
			case Mode.PromoteFoodPlayer:
				{
					// Keeps only players whose id is listed as a material in the promote table of
					// the selected target. If that table is missing, every player is excluded.
					int nTargetPlayerID = GameWorkData.Instance.nPlayerPromoteSelectID;
					ConstPlayerPromote cpropTable = ConstData.Instance.playerPromote[nTargetPlayerID];
					if( null == cpropTable ){
						return false;
					}
					
					if( false == cpropTable.IsExistsMaterialPlayerID(player.id) ){
						return false;
					}
				}
				break;
			case Mode.ChangePlayer:
				if( player != null ){
					if( player.isEnablePassive(0) && player.passive[0].flag > 0 ){
						return false;
					}
					if( player.nPower == 47 ){
						return false;
					}
					// During a force event formation, only Entered or Dead players are listed.
					if( GameWorkData.Instance.isForceEventFormation
					 && player.eForceState != PlayerData.ForceEventState.Entered
					 && player.eForceState != PlayerData.ForceEventState.Dead ){
						return false;
					}
				}
				break;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Applies the user's filter from GetSettings, one field at a time. Each field set to 0, or
	/// bPowerSet false, turns that test off. A null player passes.
	/// </summary>
	override protected bool FilterCheck(PlayerData player){
		if( player != null ){

			// ここは一番最初に
			if( GameWorkData.Instance.trainingWorkData != null
			 && GameWorkData.Instance.trainingWorkData.useLastPlayerTrained
			 && GameWorkData.Instance.trainingWorkData.lastPlayerTrained != null
			 && player.uniqueID == GameWorkData.Instance.trainingWorkData.lastPlayerTrained.uniqueID
			 && mode != Mode.EnlightenMaterialPlayer ){
				return true;
			}
			
			SelectDlgSettings diaSetting = GetSettings();
			//	クラス種別.
			if ( (( (0x1 << ( (int)player.job.nType - 1) ) ) & diaSetting.nNarrowType ) == 0 ){
				return false;
			}
			//	レアリティ.
			if ( diaSetting.nRarities > 0) {
				// A rarity of 4 tests bit value 8 against nRarities.
				if ( (( (0x1 << ( player.nRare - 1) ) ) & diaSetting.nRarities ) == 0 ){
					return false;
				}
			}
			//	属性.
			if ( diaSetting.bPowerSet ) {
				// Indexes baPowers by the player's power id, which must be within its length.
				if (!diaSetting.baPowers[player.nPower]) {
					return false;
				}
			}
			//	第2特性.
			if( diaSetting.nPassiveID > 0 ){
				bool bExist = false;
				// Scans passive slots 0 to 4, so `player.passive` needs at least five non-null
				// entries. Since nPassiveID is positive here, an empty slot with id 0 never
				// matches.
				for( int nindex = 0; nindex < 5; ++nindex ){
					if( player.passive[nindex].id > 0 && player.passive[nindex].id == diaSetting.nPassiveID ){
						bExist = true;
						break;
					}
				}
				if( !bExist ){
					return false;
				}
			}
			//	レベル範囲.
			if ( diaSetting.nLevelRange > 0) {
				// Levels fall into buckets of ten: 1–10 gives bit 1, 11–20 gives bit 2, and level
				// 35 gives (34 / 10) = 3, so bit 8. Because integer division truncates, level 0
				// also lands in bucket 0.
				int nRange = (player.nLevel - 1) / 10;
				nRange = 1 << nRange;
				if ( (nRange & diaSetting.nLevelRange) == 0 ){
					return false;
				}
			}
			//	性別.
			if ( diaSetting.nSex > 0) {
				// nSex 1 hides female players and 2 hides male players. Any other positive value
				// hides nobody.
				if (
						(diaSetting.nSex == 1 && player.isFemale) ||
						(diaSetting.nSex == 2 && player.isMale)
					) {
					return false;
				}
			}
			
			// Repeats the promote material check from ListFilterCheck, so non-materials stay
			// hidden even if only this check is applied.
			if( mode == Mode.PromoteFoodPlayer ){
				int nTargetPlayerID = GameWorkData.Instance.nPlayerPromoteSelectID;
				ConstPlayerPromote cpropTable = ConstData.Instance.playerPromote[nTargetPlayerID];
				if( null == cpropTable ){
					return false;
				}
				
				if( false == cpropTable.IsExistsMaterialPlayerID(player.id) ){
					return false;
				}
			}
			
			if(mode == Mode.EnlightenBasePlayer && GameData.Instance.serverDefineData.IsOpenHighEnlighten()){
				if( GameWorkData.Instance.bEnteredHighEnlightenEntrance ){
					if( player.nEnlighten < EnlightenFunc.HIGH_ENLIGHT_BORDER ){
						return false;
					}
				} else {
					if( EnlightenFunc.HIGH_ENLIGHT_BORDER <= player.nEnlighten ){
						return false;
					}
				}
			}
		} else {
			return true;
		}
		return true;
	}
	
	//	ソート処理.
	override protected int SortCheck( PlayerData player, PlayerData playerComp ){
		// Comparator for the list. Both players are wrapped in a new BattlePlayerData on every
		// comparison so derived stats can be compared. The key difference is positive when
		// `player` has the larger key, and it is negated unless isReverseSort is set.
		int nRetVal = 0;
		BattlePlayerData pPlayer = new BattlePlayerData( player, new PlayerPosID(), false, false, BattleActorData.ActorType.Normal );
		BattlePlayerData pCompPlayer = new BattlePlayerData( playerComp, new PlayerPosID(), false, false, BattleActorData.ActorType.Normal );
		
		switch( (SortType)GetSettings().nSortType ){
		case SortType.Favorite:
			// A protected player counts as the larger key, and two players with the same protect
			// state tie here.
			if (player.isProtect && !playerComp.isProtect){
				nRetVal = 1;
			} else if (!player.isProtect && playerComp.isProtect){
				nRetVal = -1;
			}
			break;
		case SortType.GetTime:
			// Compared with < and > rather than subtraction, giving -1, 0 or 1.
			if (player.date > playerComp.date){
				nRetVal = 1;
			} else if (player.date < playerComp.date){
				nRetVal = -1;
			}
			break;
		case SortType.Level:
			nRetVal = player.nLevel - playerComp.nLevel;
			break;
		case SortType.Cost:
			nRetVal = player.nCost - playerComp.nCost;
			break;
		case SortType.Rarity:
			nRetVal = player.nRare - playerComp.nRare;
			break;
		case SortType.Job:
			nRetVal = player.nJob - playerComp.nJob;
			break;
		case SortType.HP:
			if( pPlayer == null || pCompPlayer == null ){
				nRetVal = pPlayer.nMaxHP - playerComp.nMaxHP;
			} else {
	            nRetVal = pPlayer.GetMaxHP() - pCompPlayer.GetMaxHP();
	        }
			break;
		case SortType.Attack:
			if( pPlayer == null || pCompPlayer == null ){
				nRetVal = player.nAttack - playerComp.nAttack;
			} else {
	            nRetVal = pPlayer.GetAttack(false) - pCompPlayer.GetAttack(false);
	        }
			break;
		case SortType.Speed:
			if( pPlayer == null || pCompPlayer == null ){
				nRetVal = player.nSpeed - playerComp.nSpeed;
			} else {
	            nRetVal = pPlayer.GetBattleSpeed() - pCompPlayer.GetBattleSpeed();
	        }
			break;
		case SortType.Power:
			// Uses each power's nSortID from powerList when both entries exist, and falls back to
			// the raw power ids otherwise.
			if( ConstData.Instance.powerList[player.nPower] != null && ConstData.Instance.powerList[playerComp.nPower] != null ){
				nRetVal = ConstData.Instance.powerList[player.nPower].nSortID - ConstData.Instance.powerList[playerComp.nPower].nSortID;
			} else {
				nRetVal = player.nPower - playerComp.nPower;
			}
			break;
		case SortType.Enlighten:
			nRetVal = player.nEnlighten - playerComp.nEnlighten;
			break;
		case SortType.Passive1:
			// Passive sort types compare slot ids one below their name: Passive1 uses slot 0,
			// Passive2 slot 1, Passive3 slot 2 and PassiveEnlighten slot 3.
			nRetVal = player.passive[0].id - playerComp.passive[0].id;
			break;
		case SortType.Passive2:
			nRetVal = player.passive[1].id - playerComp.passive[1].id;
			break;
		case SortType.Passive3:
			nRetVal = player.passive[2].id - playerComp.passive[2].id;
			break;
		case SortType.PassiveEnlighten:
			nRetVal = player.passive[3].id - playerComp.passive[3].id;
			break;
		}
		
		// In these modes the last trained player overrides the key comparison. Tracing both
		// directions: not reversed gives 1, then negated to -1; reversed gives -1 and is left as
		// is. Either way the player compares as -1 against any other. Unlike FilterCheck, this
		// does not look at useLastPlayerTrained.
		if( mode == Mode.LevelupPlayer
		 || mode == Mode.SuccessionBasePlayer
		 || mode == Mode.ClassChangePlayer
		 || mode == Mode.EnlightenBasePlayer
		||  mode == Mode.ReisoBasePlayer ){

			if (GameWorkData.Instance.trainingWorkData != null
			 && GameWorkData.Instance.trainingWorkData.lastPlayerTrained != null)
			{
				if (player.uniqueID == GameWorkData.Instance.trainingWorkData.lastPlayerTrained.uniqueID
				 && playerComp.uniqueID != GameWorkData.Instance.trainingWorkData.lastPlayerTrained.uniqueID) {
					nRetVal = GetSettings().isReverseSort ? -1 : 1;
				} else if (playerComp.uniqueID == GameWorkData.Instance.trainingWorkData.lastPlayerTrained.uniqueID
				 && player.uniqueID != GameWorkData.Instance.trainingWorkData.lastPlayerTrained.uniqueID) {
					nRetVal = GetSettings().isReverseSort ? 1 : -1;
				}
			}
		}
		
		// Ties fall back to master id, so two entries with the same id and the same key still
		// compare equal.
		if (nRetVal == 0) {
			nRetVal = player.id - playerComp.id;
		}
		if (!GetSettings().isReverseSort) {
			nRetVal *= -1;
		}

		return nRetVal;
	}
	
	/// <summary>
	/// Returns false with a localized reason when the player cannot be picked in this mode, and
	/// true with null text otherwise. The first failing check decides which reason is shown.
	/// </summary>
	override protected bool EnableStatusCheck( PlayerData player, out string text){
		text = null;
		
		//	共通チェック.
		if( mode != Mode.ShowHavePlayer
		 && GameWorkData.Instance.expedition != null
		 && GameWorkData.Instance.expedition.onExpedition() 
		 && !GameWorkData.Instance.isExpeditionFormation
		 && GameWorkData.Instance.expedition.isExpeditionPlayer( player ) ){
			text = StringExtension.Localize("遠征中");
			return false;
		}
		
		if( player != null ){
			switch( mode ){
				case Mode.ChangePlayer: 	//	配置武将変更.
					if( player != null ){
						// ChangePlayer checks run in this order: already in this formation, a
						// same-name player placed, placed in another squad, cost, retreated in the
						// force event or assault, and force dungeon route.
						if( BattlePlayerDataExtension.isSet(subSetBattlePlayerData, player) ){
							text = StringExtension.Localize("配置中");
							return false;
						}
						// A same-name player in the formation blocks this one, unless playerTarget
						// shares its same_id, which is the case of swapping a player for one with
						// the same name.
						if( BattlePlayerDataExtension.isSameSet(subSetBattlePlayerData, player) ){
							if(
								(playerTarget != null &&
								playerTarget.same_id != player.same_id) ||
								playerTarget == null
							){
								text = StringExtension.Localize("同名配置中");
								return false;
							}
						}
						//	同一枠チェック
						if( GameWorkData.Instance.isEventFormation
						 || GameWorkData.Instance.isAssaultFormation )
						{
							if( subSetBattlePlayerDataAll != null )
							{
								// In event or assault formations, rejects a player placed in any
								// squad, or whose id is placed in another squad but not in this
								// one.
								if( BattlePlayerDataExtension.isSet(subSetBattlePlayerDataAll, player)
								 || (BattlePlayerDataExtension.isIDSet(subSetBattlePlayerDataAll, player) && !BattlePlayerDataExtension.isIDSet(subSetBattlePlayerData, player) ) )
								{
									text = StringExtension.Localize("別部隊配置中");
									return false;
								}
							}
						}
						
						// For example, with nCostRemain 12, a player costing 15 is rejected and
						// one costing 12 is allowed.
						if( nCostRemain < player.nCost ){
							text = StringExtension.Localize("コスト不足");
							return false;
						}

						//	フォースイベント用.
						if( GameWorkData.Instance.isForceEventFormation
						 && player.eForceState == PlayerData.ForceEventState.Dead )
						 {
							 text = StringExtension.Localize("撤退中");
							 return false;
						}
						
						// リベレーション用.
						if( GameWorkData.Instance.isAssaultFormation
						&& player.nAssaultState > 0 )
						{
							text = StringExtension.Localize("撤退中");
							return false;
						}
						
						// 強行戦用
						if( GameWorkData.Instance.isForceEventFormation
						 && GameData.Instance.forceEventData != null
						 && GameData.Instance.forceEventData.selectedDungeon != null ) {
							switch( player.GetForceEventDungeonState(GameData.Instance.forceEventData.selectedDungeon) ){
							 case PlayerData.ForceDungeonEntry.Ahead:
								text = StringExtension.Localize("先行中");
								return false;
							 case PlayerData.ForceDungeonEntry.OtherRoute:
								text = StringExtension.Localize("別ルート");
								return false;
							}
						}
					}
					break;
				case Mode.LevelupPlayer:	//	訓練武将選択
					// In-training players (slot 0 enabled with a flag above 0) and power 47 cannot
					// be trained. These same two tests recur in several modes below.
					if( player.isEnablePassive(0) && player.passive[0].flag > 0 ){
						text = StringExtension.Localize("訓練不可");
						return false;
					}
					if( player.nPower == 47 ){
						text = StringExtension.Localize("訓練不可");
						return false;
					}
					// Level max applies when at the cap and the potential cap is set and not above
					// it, or when at a cap of at least 100. For example: 80/80 with potential 80
					// is max; 80/80 with potential 90 is still selectable; 100/100 is max.
					if( (player.nLevel >= player.nMaxLevel && player.nPotentialMaxLevel > 0 && player.nPotentialMaxLevel <= player.nMaxLevel)
				         || (player.nLevel >= player.nMaxLevel && player.nMaxLevel >= 100) )
					{
						text = StringExtension.Localize("レベル最大");
						return false;
					}
					break;
				case Mode.LevelupFoodPlayer:	//	素材武将選択.
					//	対象のペットに対するチェック.
					if( playerTarget != null
					 && player != null ){
						
						{
							//	配置中で選択不可.
							int i = 0;
							// The formation scan used by several modes: any usable, non-null
							// formation that contains the player blocks it.
							for( i = 0; i < GameData.Instance.formationData.Length; i++){
								if( GameData.Instance.FormationIndexUsable( i ) && GameData.Instance.formationData[i] != null ){
									if( GameData.Instance.formationData[i].isSet(player) ){
										text = StringExtension.Localize("配置中");
										return false;				
									}
								}
							}
						}

						//	リーダー不可.
						if( player.uniqueID == GameData.Instance.selfData.nLeader ){
							text = StringExtension.Localize("リーダー武将");
							return false;
						}
						
						//	指南レベル上限値増加スキル.
						int nIncMaxLvValue = ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList(PassiveSkillEffectID.IncreaseMaxLevel) );
						//	指南レベル上限値増加スキルSP.
						int nIncMaxLvSpValue = ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList(PassiveSkillEffectID.IncreaseMaxLevelSp) );
						
						//	指南レベル上限到達済みチェック.
						if( playerTarget.nLevel >= playerTarget.nMaxLevel && playerTarget.nMaxLevel < 100 ){
							//	同一名で指南回数上限まで使い切っていないか.
							if( playerTarget.same_id != player.same_id || (playerTarget.same_id == player.same_id && playerTarget.nAddMaxLevel >= 20) ){
								//	レベル上限値増加スキルまたはレベル上限値増加スキルSPを持っているか.
								if( playerTarget.nIncMaxLvSpPSkillPower <= 0  && nIncMaxLvValue <= playerTarget.nMaxLevel   //	レベル値増加スキルは持っていない.
									|| (playerTarget.nIncMaxLvSpPSkillPower > 0 && nIncMaxLvSpValue % 100 != playerTarget.nIncMaxLvSpPSkillPower && nIncMaxLvSpValue > 0)   //	口上違い.
								 	|| (playerTarget.nIncMaxLvSpPSkillPower > 0 && (nIncMaxLvSpValue / 100) <= playerTarget.nMaxLevel && nIncMaxLvSpValue / 100 > 0 && nIncMaxLvSpValue > 0) )   //	開眼未完了.
								{
									text = StringExtension.Localize("指南不可");
									return false;
								}
							}
						}
						
						//	開眼済み時の処理を参照.
						if( playerTarget.nPotentialMaxLevel > 0 && playerTarget.nPotentialMaxLevel == playerTarget.nMaxLevel ){
							//	開眼準備段階のプレイヤーに指南のレベル上昇系定義スキルが付いていた場合、不可とする.
							if( playerTarget.nIncMaxLvSpPSkillPower <= 0 && nIncMaxLvValue > 0 ){
								text = StringExtension.Localize("指南不可");
								return false;
						 	}else if( playerTarget.nIncMaxLvSpPSkillPower > 0 && nIncMaxLvSpValue > 0 ){
								text = StringExtension.Localize("指南不可");
								return false;
							}
						}
						
						//	レベル上限値増加スキルSPを持っている場合、口上が異なっていたら不可とする.
						if( playerTarget.nIncMaxLvSpPSkillPower > 0 ){
							if( nIncMaxLvSpValue > 0 && nIncMaxLvSpValue % 100 != playerTarget.nIncMaxLvSpPSkillPower ){
								text = StringExtension.Localize("指南不可");
								return false;
							}
					 	} else if( playerTarget.nIncMaxLvSpPSkillPower <= 0 && nIncMaxLvSpValue > 0 ){
							text = StringExtension.Localize("指南不可");
							return false;
						}
						
						//	SPレベル上限値増加スキルで制限されている属性に対応していないと不可とする.
						int nPowerRestriction = ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList(PassiveSkillEffectID.PowerRestriction) );
						// A positive power restriction on the material must equal the target's
						// nPower; 0 means no restriction.
						if( nPowerRestriction > 0 && nPowerRestriction != playerTarget.nPower ){
							text = StringExtension.Localize("指南不可");
							return false;
						}
						
						//	保護中.
						if( player.isProtect ){
							text = StringExtension.Localize("保護中");
							return false;
						}
						//	強制戦中.
						if( player.eForceState == PlayerData.ForceEventState.Entered ){
							text = StringExtension.Localize("強行戦中");
							return false;
						}
					}
					
					break;
				case Mode.SetLeader:	//	リーダー設定.
					// The current leader cannot be chosen again as leader.
					if( player != null && player.uniqueID == GameData.Instance.selfData.nLeader ){
						text = StringExtension.Localize("リーダー武将");
						return false;
					}
					break;
				case Mode.SuccessionBasePlayer:	//	継承者.
					//	どの特性も持たないものは継承先として不可.
					if( player != null ){
						//	訓練中は不可.
						if( player.isEnablePassive(0) && player.passive[0].flag > 0 ){
							text = StringExtension.Localize("継承不可");
							return false;
						}
						if( player.nPower == 47 ){
							text = StringExtension.Localize("継承不可");
							return false;
						}
						//	どの特性も持たない = Max Passive=0 || 0番の枠の無いもの.
						if( player.nMaxPassive == 0 || !player.isEnablePassive(0)){
							text = StringExtension.Localize("特性枠なし");
							return false;
						}
						//	引き継ぐ特性が決まっている時は、同じ特性を持つものは不可.
						if( passiveTarget != null ){
							for( int i = 0; i < player.nMaxPassive; i++ ){
								if( player.passive[i] != null && player.passive[i].id == passiveTarget.id ){
									text = StringExtension.Localize("同特性のみ");
									return false;
								}
							}
						}
					}
					break;
				case Mode.SuccessionMaterialPlayer:	//	継承元.
					{
						//	配置中で選択不可.
						int i = 0;
						for( i = 0; i < GameData.Instance.formationData.Length; i++){
							if( GameData.Instance.FormationIndexUsable( i ) && GameData.Instance.formationData[i] != null ){
								if( GameData.Instance.formationData[i].isSet(player) ){
									text = StringExtension.Localize("配置中");
									return false;
								}
							}
						}
					}
					//	保護中の際も不可.
					if( player != null ){
						//	どの特性も持っていない時は不可
						if( !player.isHasPassive() ){
							text =  StringExtension.Localize("特性なし");
							return false;
						}
						if( player.isProtect ){
							text = StringExtension.Localize("保護中");
							return false;
						}
						//	リーダーは不可.
						if( player.uniqueID == GameData.Instance.selfData.nLeader ){
							text = StringExtension.Localize("リーダー武将");
							return false;
						}
						
						//	同一の特性しか持っていない場合は指定先と同じ物なので不可とする.
						if( playerTarget != null ){
							// The material needs at least one enabled passive with id above 0 that
							// the target lacks. For example, material [A, B] against target [A, C]
							// is allowed because of B, while material [A] is rejected. The
							// target's first nMaxPassive slots must be non-null.
							bool bExistPassive = false;
							for( int i = 0; i < player.nMaxPassive; i++ ){
								if( player.isEnablePassive( i ) && player.passive[i].id > 0 ){ 
									bool bSamePassive = true;
									for( int j = 0; j < playerTarget.nMaxPassive; j++ ){
										if( player.passive[i].id == playerTarget.passive[j].id){  
											bSamePassive = false;
											break;
										}
									}
									if( bSamePassive ){ 
										bExistPassive = true;
										break;
									}
								} 
							}
							if( !bExistPassive ){
								text = StringExtension.Localize("同特性のみ");
								return false;
							}
						}
						
						//	強制戦中.
						if( player.eForceState == PlayerData.ForceEventState.Entered ){
							text = StringExtension.Localize("強行戦中");
							return false;
						}
					}
					break;
				case Mode.SuccessionAssistPlayer:	//	師範武将.
					{
						//	配置中で選択不可.
						int i = 0;
						for( i = 0; i < GameData.Instance.formationData.Length; i++){
							if( GameData.Instance.FormationIndexUsable( i ) && GameData.Instance.formationData[i] != null ){
								if( GameData.Instance.formationData[i].isSet(player) ){
									text = StringExtension.Localize("配置中");
									return false;
								}
							}
						}
					}
					if( player != null ){
						//	保護中の際も不可.
						if( player.isProtect ){
							text = StringExtension.Localize("保護中");
							return false;
						}
						//	リーダーは不可.
						if( player.uniqueID == GameData.Instance.selfData.nLeader ){
							text = StringExtension.Localize("リーダー武将");
							return false;
						}
						// A player with a succession-rate boost skips the next two checks. For
						// example, one holding both IncreaseSucceedPassiveRate and
						// IncreaseGivenExp is allowed, while one holding only IncreaseGivenExp is
						// rejected.
						bool bSuccession = false;
						int nSucceedPassive = ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList(PassiveSkillEffectID.IncreaseSucceedPassiveRate) );
						if( nSucceedPassive > 0 ){
							bSuccession = true;
						}
						//	継承率上昇の特性が無い場合、育成系の特性を持つものは師範にできない.
						if (!bSuccession) {
							int nTrainingPassive = 0;
							nTrainingPassive += ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList(PassiveSkillEffectID.IncreaseGivenExp) );
							nTrainingPassive += ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList(PassiveSkillEffectID.IncreaseMaxLevel) );
							nTrainingPassive += ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList(PassiveSkillEffectID.IncreaseMaxLevelSp) );
							nTrainingPassive += ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList(PassiveSkillEffectID.IncreaseGivenCredit) );
							nTrainingPassive += ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList(PassiveSkillEffectID.IncreaseMagatama) );
							nTrainingPassive += ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList(PassiveSkillEffectID.IncreaseEnlighten) );
							nTrainingPassive += ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList(PassiveSkillEffectID.IncreaseHighEnlighten) );
							if( nTrainingPassive > 0 ){
								text = StringExtension.Localize("師範不可");
								return false;
							}
							if( player.nPower == 47 ){
								text = StringExtension.Localize("師範不可");
								return false;
							}
						}
						//	強制戦中.
						if( player.eForceState == PlayerData.ForceEventState.Entered ){
							text = StringExtension.Localize("強行戦中");
							return false;
						}
					}
					break;
				case Mode.SellPlayer://	武将売却.
					{
						//	配置中で選択不可.
						int i = 0;
						for( i = 0; i < GameData.Instance.formationData.Length; i++){
							if( GameData.Instance.FormationIndexUsable( i ) && GameData.Instance.formationData[i] != null ){
								if( GameData.Instance.formationData[i].isSet(player) ){
									text = StringExtension.Localize("配置中");
									return false;
								}
							}
						}
					}
					//	リーダーは不可.
					if( player != null ){
						if( player.uniqueID == GameData.Instance.selfData.nLeader ){
							text = StringExtension.Localize("リーダー武将");
							return false;
						}
					}
					
					//	保護中の際も不可.
					if( player != null ){
						if( player.isProtect ){
							text = StringExtension.Localize("保護中");
							return false;
						}
						if( player.eForceState == PlayerData.ForceEventState.Entered ){
							text = StringExtension.Localize("強行戦中");
							return false;
						}
					}
					break;
				case Mode.ClassChangePlayer: //	転職武将.
					if( player != null ){
						//	変更先がないものは不可.
						if( player.nJobRank <= 1
						 && ConstData.Instance.jobGrade[player.nJobRank + 1] == null ){
							text = StringExtension.Localize("変更先なし");
							return false;
						}
						//	第2特性が訓練中のものは不可.
						if( player.isEnablePassive(0) && player.passive[0].flag > 0 ){
							text = StringExtension.Localize("選択不可");
							return false;
						}
						if( player.nPower == 47 ){
							text = StringExtension.Localize("選択不可");
							return false;
						}
					}
					break;
				case Mode.EnlightenBasePlayer:	//	開眼先武将.
					if( player != null ){
						if( player.isEnablePassive(0) && player.passive[0].flag > 0 ){
							text = StringExtension.Localize("開眼不可");
							return false;
						}
						if( player.nPower == 47 ){
							text = StringExtension.Localize("開眼不可");
							return false;
						}
						//	レベル最大でないと開眼なし.
						if( player.nLevel < player.rare.enlightenLevelReq  ){
							text = StringExtension.Localize("レベル不足");
							return false;
						}
					}					
					break;
				case Mode.EnlightenMaterialPlayer:	//	開眼元武将.
					//	配置中で選択不可.
					{
						int i = 0;
						for( i = 0; i < GameData.Instance.formationData.Length; i++){
							if( GameData.Instance.FormationIndexUsable( i ) && GameData.Instance.formationData[i] != null ){
								if( GameData.Instance.formationData[i].isSet(player) ){
									text = StringExtension.Localize("配置中");
									return false;
								}
							}
						}
					}
					//	保護中とリーダーは選択不可.
					if( player != null ){
						if( player.isProtect ){
							text = StringExtension.Localize("保護中");
							return false;
						}
						if( player.uniqueID == GameData.Instance.selfData.nLeader ){
							text = StringExtension.Localize("リーダー");
							return false;
						}
						//	レベルMAXか開眼可能(Maxにするスキルあるかはここでは見ない)でないと開眼なし.
						if( player.nLevel < player.rare.enlightenLevelReq ){
							text = StringExtension.Localize("レベル不足");
							return false;
						}
						//	match後は同じレアリティもしくは指定のもの以外は素材にならないので、先に殺しておく
						if( playerTarget != null ){
							// A material with an IncreaseEnlighten effect and the same rarity as
							// the target skips the inner block. Otherwise, a target of rarity 3 or
							// more needs the same rarity, and a lower-rarity target needs the same
							// master id. For example, a rarity-2 target with id 10 takes id 10,
							// and takes id 11 only if it has the boost at rarity 2.
							int nEnlightenBoost = ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList(PassiveSkillEffectID.IncreaseEnlighten) );
							if( nEnlightenBoost <= 0 || player.nRare != playerTarget.nRare ){
								if( player.nPower == 47 ){
									text = StringExtension.Localize("指南不可");
									return false;
								}
								//	訓練途中は不可.
								if( player.isEnablePassive(0) && player.passive[0].flag > 0 ){
									text = StringExtension.Localize("指南不可");
									return false;
								}
								//	同じレアリティに合わないプレイヤーを殺す
								//	jump_playerデータを使用しない場合は同一プレイヤーの時だけ選択可能.
								if( playerTarget.nRare >= 3 ){
									if( player.nRare != playerTarget.nRare ){
										text = StringExtension.Localize("指南不可");
										return false;
									}
								} else {
									if( player.id != playerTarget.id ){
										text = StringExtension.Localize("指南不可");
										return false;
									}
								}
							}
						}
						if( player.eForceState == PlayerData.ForceEventState.Entered ){
							text = StringExtension.Localize("強行戦中");
							return false;
						}
						if( playerTarget != null ){
							// The final decision is left to EnlightenFunc. Any reason other than
							// string.Empty becomes the label.
							string enlightenDenyReason = EnlightenFunc.GetDisableEnlightenReason( playerTarget, player );
							if( enlightenDenyReason != string.Empty ){
								text = enlightenDenyReason;
								return false;
							}
						}
					}

					break;
				case Mode.PlayerResetPlayer:	//	初期化武将.
					if( player != null ){
						if( player.isEnablePassive(0) && player.passive[0].flag > 0 ){
							text = StringExtension.Localize("初期化不可");
							return false;
						}
						if( player.nPower == 47 ){
							text = StringExtension.Localize("初期化不可");
							return false;
						}
						// Refuses players already in their initial state: level 1, no enlighten,
						// the first three passive slots equal to basePassive, and all three reiso
						// stats at 0.
						if( player.nLevel == 1 
						 && player.nEnlighten == 0
						 && player.passive[0].id == player.basePassive[0]
						 && player.passive[1].id == player.basePassive[1]
						 && player.passive[2].id == player.basePassive[2]
						 && player.nReisoHP == 0
						 && player.nReisoSpd == 0
						 && player.nReisoStr == 0 )
						{
							text = StringExtension.Localize("初期化不可");
							return false;
						}
						//	保護中は選択不可.
						if( player.isProtect ){
							text = StringExtension.Localize("保護中");
							return false;
						}
					}
					break;
				case Mode.ReisoBasePlayer:	//	霊相強化先武将.
					if( player != null ){
						//	訓練中は不可.
						if( player.isEnablePassive(0) && player.passive[0].flag > 0 ){
							text = StringExtension.Localize("強化不可");
							return false;
						}
						if( player.nPower == 47 ){
							text = StringExtension.Localize("強化不可");
							return false;
						}
						// Max only when all three stats reach 10. For example, HP 10, Str 10 and
						// Spd 9 is still selectable.
						if( player.nReisoHP >= 10
						 && player.nReisoStr >= 10
						 && player.nReisoSpd >= 10 ){
							text = StringExtension.Localize("強化最大");
							return false;
						}
					}
					break;
				case Mode.PromoteFoodPlayer:	//	プロモート素材武将選択.
					// Promote materials are blocked when placed in a formation, set as leader,
					// protected, or entered in the force event.
					if( player != null ){
						//	配置中で選択不可.
						int i = 0;
						for( i = 0; i < GameData.Instance.formationData.Length; i++)
						{
							if( GameData.Instance.FormationIndexUsable( i ) && GameData.Instance.formationData[i] != null )
							{
								if( GameData.Instance.formationData[i].isSet(player) ){
									text = StringExtension.Localize("配置中");
									return false;				
								}
							}
						}
						
						// リーダー不可.
						if( player.uniqueID == GameData.Instance.selfData.nLeader )
						{
							text = StringExtension.Localize("リーダー武将");
							return false;
						}
						
						//	保護中.
						if( player.isProtect )
						{
							text = StringExtension.Localize("保護中");
							return false;
						}
						
						//	強制戦中.
						if( player.eForceState == PlayerData.ForceEventState.Entered )
						{
							text = StringExtension.Localize("強行戦中");
							return false;
						}
					}
					break;

				default:
					break;
			}
		}
		return true;
	}
	
	//	障害のないチェック.
	override protected bool NormalStatusCheck( PlayerData player, out string text){
		// The opposite convention to EnableStatusCheck. It returns true with a label when the
		// player has a status worth showing, and false with null text otherwise. Modes with no
		// case here get no label.
		text = null;
		
		if( player != null ){
			switch( mode ){
				case Mode.SetLeader: 	//	リーダー設定.
					{
						int i = 0;
						for( i = 0; i < GameData.Instance.formationData.Length; i++)
						{
							if( GameData.Instance.FormationIndexUsable( i ) && GameData.Instance.formationData[i] != null )
							{
								if( GameData.Instance.formationData[i].isSet(player) ){
				                    text = StringExtension.Localize("配置中");
				                    return true;
				                }
							}
						}
					}
					
					// 強行戦参加
					if( player.eForceState == PlayerData.ForceEventState.Entered )
					{
						text = StringExtension.Localize("強行戦中");
						return true;
					}
					break;

				case Mode.SuccessionBasePlayer:	//	継承者.
					//	前に選択していたものはNGとする.
					if( GameWorkData.Instance.trainingWorkData != null && GameWorkData.Instance.trainingWorkData.useLastPlayerTrained && GameWorkData.Instance.trainingWorkData.lastPlayerTrained != null ){
						if( player.uniqueID == GameWorkData.Instance.trainingWorkData.lastPlayerTrained.uniqueID ){
							text = StringExtension.Localize("前回選択");
							return true;
						}
					}

					{
						int i = 0;
						for( i = 0; i < GameData.Instance.formationData.Length; i++)
						{
							if( GameData.Instance.FormationIndexUsable( i ) && GameData.Instance.formationData[i] != null )
							{
								if( GameData.Instance.formationData[i].isSet(player) ){
				                    text = StringExtension.Localize("配置中");
				                    return true;
				                }
							}
						}
					}
					// 強行戦参加
					if( player.eForceState == PlayerData.ForceEventState.Entered )
					{
						text = StringExtension.Localize("強行戦中");
						return true;
					}
					break;

				case Mode.ShowHavePlayer: //	所持武将表示
					//	遠征中はNG.
					if( GameWorkData.Instance.expedition != null
					 && GameWorkData.Instance.expedition.onExpedition() 
					 && !GameWorkData.Instance.isExpeditionFormation
					 && GameWorkData.Instance.expedition.isExpeditionPlayer( player ) ){
						text = StringExtension.Localize("遠征中");
						return true;
					}
					
					//	配置中はNG. - 専用コスト設定などは思慮しない
					{
						int i = 0;
						for( i = 0; i < GameData.Instance.formationData.Length; i++)
						{
							if( GameData.Instance.FormationIndexUsable( i ) && GameData.Instance.formationData[i] != null )
							{
								if( GameData.Instance.formationData[i].isSet(player) ){
				                    text = StringExtension.Localize("配置中");
				                    return true;
				                }
							}
						}
					}
					
					// 強行戦参加
					if( player.eForceState == PlayerData.ForceEventState.Entered )
					{
						text = StringExtension.Localize("強行戦中");
						return true;
					}
					break;
					
				case Mode.LevelupPlayer:	//	訓練武将選択
					//	前に選択していたものはNGとする.
					if( GameWorkData.Instance.trainingWorkData != null && GameWorkData.Instance.trainingWorkData.useLastPlayerTrained && GameWorkData.Instance.trainingWorkData.lastPlayerTrained != null ){
						if( player.uniqueID == GameWorkData.Instance.trainingWorkData.lastPlayerTrained.uniqueID ){
							text = StringExtension.Localize("前回選択");
							return true;
						}
					}

					{
						int i = 0;
						for( i = 0; i < GameData.Instance.formationData.Length; i++)
						{
							if( GameData.Instance.FormationIndexUsable( i ) && GameData.Instance.formationData[i] != null )
							{
								if( GameData.Instance.formationData[i].isSet(player) ){
				                    text = StringExtension.Localize("配置中");
				                    return true;
				                }
							}
						}
					}
					// 強行戦参加
					if( player.eForceState == PlayerData.ForceEventState.Entered )
					{
						text = StringExtension.Localize("強行戦中");
						return true;
					}
					break;
				// These two modes deliberately get no labels.
				case Mode.LevelupFoodPlayer:	//	素材武将選択.
					break;
				case Mode.EquipPlayer:	//	装備者.
					break;
				case Mode.ClassChangePlayer: //	転職武将.
				case Mode.EnlightenBasePlayer:	//	開眼先武将.
					//	前に選択していたものはNGとする.
					if( GameWorkData.Instance.trainingWorkData != null && GameWorkData.Instance.trainingWorkData.useLastPlayerTrained && GameWorkData.Instance.trainingWorkData.lastPlayerTrained != null ){
						if( player.uniqueID == GameWorkData.Instance.trainingWorkData.lastPlayerTrained.uniqueID ){
							text = StringExtension.Localize("前回選択");
							return true;
						}
					}

					{
						int i = 0;
						for( i = 0; i < GameData.Instance.formationData.Length; i++){
							if( GameData.Instance.FormationIndexUsable( i ) && GameData.Instance.formationData[i] != null ){
								if( GameData.Instance.formationData[i].isSet(player) ){
				                    text = StringExtension.Localize("配置中");
				                    return true;
				                }
							}
						}
					}
					// 強行戦参加
					if( player.eForceState == PlayerData.ForceEventState.Entered )
					{
						text = StringExtension.Localize("強行戦中");
						return true;
					}
					break;
				case Mode.ReisoBasePlayer:	//	霊相強化先武将.
					//	前に選択していたものはNGとする.
					if( GameWorkData.Instance.trainingWorkData != null && GameWorkData.Instance.trainingWorkData.useLastPlayerTrained && GameWorkData.Instance.trainingWorkData.lastPlayerTrained != null )
					{
						if( player.uniqueID == GameWorkData.Instance.trainingWorkData.lastPlayerTrained.uniqueID )
						{
							text = StringExtension.Localize("前回選択");
							return true;
						}
					}
					
					{
						int i = 0;
						for( i = 0; i < GameData.Instance.formationData.Length; i++)
						{
							if( GameData.Instance.FormationIndexUsable( i ) && GameData.Instance.formationData[i] != null )
							{
								if( GameData.Instance.formationData[i].isSet(player) ){
				                    text = StringExtension.Localize("配置中");
				                    return true;
				                }
							}
						}
					}
					
					// 強行戦参加
					if( player.eForceState == PlayerData.ForceEventState.Entered )
					{
						text = StringExtension.Localize("強行戦中");
						return true;
					}
					break;
				default:
					break;
			}
		}
		return false;
	}
	
	//	代表キャラのチェック.
	override protected bool SelectedStatusCheck( PlayerData player, out string text){
		// Labels players that are already filling another role in the current operation, compared
		// with == against playerTarget or playerMaterial. Returns true with the label, or false
		// with null text.
		text = null;
		switch( mode ){
			case Mode.LevelupPlayer:	//	訓練武将選択
				break;
			case Mode.LevelupFoodPlayer:	//	素材武将選択.
				if( player == playerTarget ){
					text = StringExtension.Localize("訓練武将");
					return true;
				}
				break;
			case Mode.SuccessionBasePlayer:	//	継承者.
				if( player == playerMaterial ){
					text = StringExtension.Localize("師範武将");
					return true;
				}
				break;
			case Mode.SuccessionMaterialPlayer:	//	継承元.
				if( player == playerTarget ){
					text = StringExtension.Localize("継承先武将");
					return true;
				}
				break;
			case Mode.SuccessionAssistPlayer :	//	師範武将.
				if( player == playerTarget ){
					text = StringExtension.Localize("継承先武将");
					return true;
				}
				if( player == playerMaterial ){
					text = StringExtension.Localize("師範武将");
					return true;
				}
				break;
            case Mode.EnlightenBasePlayer:	//	開眼先武将.
                if( player == playerMaterial ){
                    text = StringExtension.Localize("師範武将");
                    return true;
                }
                break;
            case Mode.EnlightenMaterialPlayer:	//	開眼元武将.
                if( player == playerTarget ){
                    text = StringExtension.Localize("修行先武将");
                    return true;
                }
                break;
		}
		
		return false;
	}
	
	
	//	選択状態に合わせて表示を更新.
	override protected void SelectCheck(){
		// nIndex is the selection count. It feeds the count labels and the level-up cost.
		int nIndex = pdSelectedList.Count;
		switch( mode ){
		case Mode.LevelupFoodPlayer:	//	素材武将選択.
			{
				//	経験値などの変更を更新.
        		PlayerDataExtension.PlayerDataLevelUp pdluParam = new PlayerDataExtension.PlayerDataLevelUp();

            	GameObjectExtension.FindFromNameInChildWithCache( gameObject, "FoodPlayerParam", ref objFoodParam );
            	objFoodParam.SetActive(true);
            	
            	GameObjectExtension.FindFromNameInChildWithCache( gameObject, "Param_PlayerNum", ref objFoodParam_Param_PlayerNum );
            	// The count is shown over a fixed 10.
            	GameObjectExtension.ChangeText( objFoodParam_Param_PlayerNum, string.Format("{0}/{1}", nIndex, 10 ) );

				if( playerTarget != null ){
					if( nIndex > 0 ){
						// With nothing selected, pdluParam stays default-constructed, so the
						// predicted values below equal the current ones.
						pdluParam = playerTarget.GetTrainingLevelupParam(pdSelectedList.ToArray());
					}
					
					//	枠表示.
					GameObject objTargetPlayer = GameObjectExtension.FindFromNameInChildWithCache( objFoodParam, "TargetPlayer", ref objFoodParam_TargetPlayer );
					GameObjectExtension.ChangeText( GameObjectExtension.FindFromNameInChildWithCache( objTargetPlayer, "Name", ref objTargetPlayer_Name), playerTarget.name );
					PlayerFrameSN psPlayerFrame = GameObjectExtension.FindFromNameInChildWithCache( objTargetPlayer, "PlayerFrame", ref objTargetPlayer_PlayerFrame).GetComponent<PlayerFrameSN>();
					psPlayerFrame.SetBaseParts( true );
					psPlayerFrame.playerData = playerTarget;
					psPlayerFrame.UpdateItem();
					
					//	レベル.
					GameObjectExtension.ChangeText( GameObjectExtension.FindFromNameInChildWithCache( objFoodParam, "Param_Level", ref objFoodParam_Param_Level), string.Format("{0}", playerTarget.nLevel.ToString() ));
					GameObjectExtension.ChangeText( GameObjectExtension.FindFromNameInChildWithCache( objFoodParam, "Param_Levelup", ref objFoodParam_Param_Levelup), string.Format("{0}", (playerTarget.nLevel + pdluParam.nUpLevel).ToString() ));
					if( pdluParam.nUpLevel > 0 ){
						GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChildWithCache( objFoodParam, "Param_Levelup", ref objFoodParam_Param_Levelup), GameColor.PlusValue );
					} else {
						GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChildWithCache( objFoodParam, "Param_Levelup", ref objFoodParam_Param_Levelup), GameColor.NormalText );
					}
					GameObjectExtension.ChangeText( GameObjectExtension.FindFromNameInChildWithCache( objFoodParam, "Param_MaxLevel", ref objFoodParam_Param_MaxLevel), playerTarget.nMaxLevel.ToString() );
					// nMaxLevelUpRate is in hundredths of a level. For example, 250 adds 250 / 100
					// = 2 levels to the displayed cap, and the rate label reads 250%.
					GameObjectExtension.ChangeText( GameObjectExtension.FindFromNameInChildWithCache( objFoodParam, "Param_MaxLevelup", ref objFoodParam_Param_MaxLevelup), (playerTarget.nMaxLevel + (pdluParam.nMaxLevelUpRate / 100)).ToString() );
					if( pdluParam.nMaxLevelUpRate >= 100){
						GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChildWithCache( objFoodParam, "Param_MaxLevelup", ref objFoodParam_Param_MaxLevelup), GameColor.PlusValue );
					} else {
						GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChildWithCache( objFoodParam, "Param_MaxLevelup", ref objFoodParam_Param_MaxLevelup), GameColor.NormalText );
					}
					
					GameObjectExtension.ChangeText( GameObjectExtension.FindFromNameInChildWithCache( objFoodParam, "MaxupLevelRate", ref objFoodParam_MaxupLevelRate), string.Format( StringExtension.Localize("{0}%"), pdluParam.nMaxLevelUpRate ));
					// The over flag takes precedence, so a rate that is both positive and over is
					// colored MinusValue.
					if( pdluParam.bMaxLevelUpRateOver ){
						GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChildWithCache( objFoodParam, "MaxupLevelRate", ref objFoodParam_MaxupLevelRate), GameColor.MinusValue );
					} else if( pdluParam.nMaxLevelUpRate > 0 ){
						GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChildWithCache( objFoodParam, "MaxupLevelRate", ref objFoodParam_MaxupLevelRate), GameColor.PlusValue );
					} else {
						GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChildWithCache( objFoodParam, "MaxupLevelRate", ref objFoodParam_MaxupLevelRate), GameColor.NormalText );
					}
					
					
					//	経験値スライダーの表示反映.
					KTUIBar ktBar = GameObjectExtension.FindFromNameInChildWithCache( objFoodParam, "ExpAddBar", ref objFoodParam_ExpAddBar).GetComponent<KTUIBar>();
					// Both bars use the exp of the predicted level. Without a level-up the add bar
					// covers current plus added exp; for example, nExp 300, add 200 and unExp 1000
					// give 0.5 for the add bar and 0.3 for the base bar. With a level-up the base
					// bar is 0. Both are capped at 1.
					uint unMaxExp = ConstData.Instance.playerLevel[playerTarget.nLevel + pdluParam.nUpLevel].unExp;
					int nAddExp = pdluParam.nAddExp;
					if( pdluParam.nUpLevel <= 0 && nAddExp > 0 ){
						nAddExp = nAddExp + playerTarget.nExp;
					}
					float fRate = (float)nAddExp / unMaxExp;
					if( fRate > 1.0f ){
						fRate = 1.0f;
					}
					ktBar.rate = fRate; 
					
					ktBar = GameObjectExtension.FindFromNameInChildWithCache( objFoodParam, "ExpBar", ref objFoodParam_ExpBar).GetComponent<KTUIBar>();
					fRate = 0.0f;
					if( pdluParam.nUpLevel <= 0 ){
						fRate =(float)playerTarget.nExp / unMaxExp;
					}
					if( fRate > 1.0f ){
						fRate = 1.0f;
					}
					ktBar.rate = fRate;
					
					//	料金計算.
					int nCredit = playerTarget.GetPlayerDataLevelUpCost( nIndex );
					
					string strCredit = nCredit.ToString("N0");
					GameObjectExtension.ChangeText( GameObjectExtension.FindFromNameInChildWithCache( objFoodParam, "Param_Credit", ref objFoodParam_Param_Credit), strCredit );
					
					// The cost turns MinusValue when it exceeds the player's current credit.
					if( GameData.Instance.selfData.nCredit < nCredit ){
						GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChildWithCache( objFoodParam, "Param_Credit", ref objFoodParam_Param_Credit), GameColor.MinusValue ); 
					} else {
						GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChildWithCache( objFoodParam, "Param_Credit", ref objFoodParam_Param_Credit), GameColor.NormalText ); 
					}
				}
			}
			break;
		case Mode.SuccessionAssistPlayer:	//	師範武将.
			{
				//	経験値などの変更を更新.
            	GameObjectExtension.FindFromNameInChildWithCache( gameObject, "SuccessionAssistParam", ref objFoodParam );
            	objFoodParam.SetActive(true);
            	
            	GameObjectExtension.FindFromNameInChildWithCache( objFoodParam, "Param_PlayerNum", ref objFoodParam_Param_PlayerNum );
            	// The count is shown over a fixed 5.
            	GameObjectExtension.ChangeText( objFoodParam_Param_PlayerNum, string.Format("{0}/{1}", nIndex, 5 ) );

				// Chance is the base succession chance, plus the assist bonus from the selected
				// players, plus a campaign bonus only when it is between 1 and 99, capped at 100.
				// For example, 40 + 30 + 50 = 120 shows 100%. Only the campaign branch sets a
				// color on Param_Chance.
				if( playerTarget != null && playerMaterial != null && passiveSelect >= 0 ){
					int nRate = ConstPassiveSkill.CalculateSuccessionChance( playerTarget, playerMaterial, passiveSelect );
					if( nIndex > 0 && playerMaterial != null && passiveSelect >= 0 ){
						nRate += PlayerDataArrayExtension.GetSuccessionAssistChanceRate(pdSelectedList.ToArray(), playerMaterial.passive[passiveSelect]);
					}
					int nRateCampaign = LimitEventData.GetLimitCampaign_Successionup();
					if( nRateCampaign > 0 && nRateCampaign < 100 ){
						nRate += nRateCampaign;
						GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChild( objFoodParam, "Param_Chance"), GameColor.PlusValue );
					}
					nRate = Mathf.Min( nRate , 100 );
					GameObjectExtension.ChangeText( GameObjectExtension.FindFromNameInChild( objFoodParam, "Param_Chance"), nRate.ToString() + "%" );
				}
			}
			break;
		case Mode.SellPlayer:	//	武将売却.
			{
				//	経験値などの変更を更新.
            	GameObjectExtension.FindFromNameInChildWithCache( gameObject, "SellPlayerParam", ref objFoodParam );
            	objFoodParam.SetActive(true);
            	
            	GameObjectExtension.FindFromNameInChildWithCache( objFoodParam, "Param_PlayerNum", ref objFoodParam_Param_PlayerNum );
            	// For selling, the count is shown over the number of players currently in the
            	// filtered list.
            	GameObjectExtension.ChangeText( objFoodParam_Param_PlayerNum, string.Format("{0}/{1}", nIndex, pdFilteredList.Count.ToString() ) );
            	
				//	売却額
				{
	            	bool bMPDelLimit = false;
					int nCredit = pdSelectedList.ToArray().GetPlayerSellReward( ref bMPDelLimit );
					GameObjectExtension.ChangeText( GameObjectExtension.FindFromNameInChild( objFoodParam, "Param_Credit"), nCredit.ToString("N0") );
					
					if( nCredit > 0 ){
						GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChild( objFoodParam, "Param_Credit"), GameColor.PlusValue ); 
					} else {
						GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChild( objFoodParam, "Param_Credit"), GameColor.NormalText ); 
					}
					//	雇用チケット数.
					{
						int nEmployTicket = pdSelectedList.ToArray().GetEmployTicketNum();
						GameObjectExtension.ChangeText( GameObjectExtension.FindFromNameInChild( objFoodParam, "Param_EmployTicket"), nEmployTicket.ToString("N0") );
						if( nEmployTicket > 0 ){
							GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChild( objFoodParam, "Param_EmployTicket"), GameColor.PlusValue );
						} else {
							GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChild( objFoodParam, "Param_EmployTicket"), GameColor.NormalText );
						}
						//	ポッセション額.
						GameObjectExtension.ChangeText( GameObjectExtension.FindFromNameInChild( objFoodParam, "Param_EmployTicketHave"), GameData.Instance.selfData.nEmployTicket.ToString("N0"));
						//	所持数も連動.
						GameObjectExtension.ChangeText( GameObjectExtension.FindFromNameInChild( gameObject, "Param_PlayerHaveNum"), string.Format("{0}", GameData.Instance.playerData.GetHavePlayerNum().ToString() ));
						GameObjectExtension.ChangeText( GameObjectExtension.FindFromNameInChild( gameObject, "Param_PlayerHaveMax"), string.Format("{0}", GameData.Instance.selfData.nPlayerLimit.ToString() ));
					}
				}
			}
			break;
		
		case Mode.ForceEventEntryPlayer:
			{
				// Force entry shows the selected count over nMaxSelection in the labels that other
				// modes use for owned players.
				GameObjectExtension.ChangeText( GameObjectExtension.FindFromNameInChild( gameObject, "Param_PlayerHaveNum"), string.Format("{0}", pdSelectedList.Count.ToString() ));
				GameObjectExtension.ChangeText( GameObjectExtension.FindFromNameInChild( gameObject, "Param_PlayerHaveMax"), string.Format("{0}", nMaxSelection.ToString() ));
			}
			break;
			
		case Mode.PromoteFoodPlayer:
			RefreshPromoteTopParts();
			break;

		case Mode.EnlightenMaterialPlayer:
			RefreshEnlightenParam();
			break;
		}

		//	実行可能かどうかで表示切替.
		if( GameObjectExtension.FindFromNameInChildWithCache( gameObject, "Decide", ref objDecide )!= null ){
			if( pdSelectedList.Count <= 0 ){
				GameObjectExtension.FindFromNameInChildWithCache( gameObject, "Decide", ref objDecide ).GetComponent<KTUIButton>().disable = true;
			} else {
				GameObjectExtension.FindFromNameInChildWithCache( gameObject, "Decide", ref objDecide ).GetComponent<KTUIButton>().disable = false;
			}
		}
	}
	
	//	プレイヤーフレーム用のラベル表示内容を取得し返すメソッドを作ります。.
	override protected string PlayerFrameSortDisplay(PlayerData player){
		// Returns the label for the current sort type, or string.Empty for types with nothing to
		// show. It reads `__Settings` directly, not through GetSettings, so the settings must
		// already exist.
		BattlePlayerData pPlayer = new BattlePlayerData( player, new PlayerPosID(), false, false, BattleActorData.ActorType.Normal );
		switch( (SortType)__Settings.nSortType ){
		case SortType.Cost:
			return string.Format( "Cost {0}", player.nCost );
		case SortType.HP:
			int nMaxHP = pPlayer.GetMaxHP();
			return nMaxHP.ToString();
		case SortType.Attack:
			int nAttack = pPlayer.GetAttack(false);
			return nAttack.ToString();
		case SortType.Speed:
			int nSpeed = pPlayer.GetBattleSpeed();
			return nSpeed.ToString();
		case SortType.Enlighten:
			if( player.nEnlighten > 0 ){
				// nEnlighten is in hundredths of a percent, so 1250 shows as +12.5%. A value of 0
				// shows nothing.
				return ( string.Format( "+{0:F1}%", player.nEnlighten * 0.01f ) );
			}
			break;
		case SortType.Power:
			if( player.nPower > 0 ){
				return player.szPower;
			}
			break;			
		}
		return string.Empty;
	}
	
	//	パラメータの表示を更新.
	public void UpdateParam(){
		// Public way to rebuild the summary panel and the Decide state.
		SelectCheck();
	}
	
	protected void OnPlayerProtectSet() {
		// Rebuilds the list statuses first, then the summary panel, so both follow a change in
		// protect state.
		StatusUpdateRefreshList();
		SelectCheck();
	}
	
	public void UpdateEmptyMessage(){
		if( objListEmptyMessage == null ){
			return;
		}
		bool bEmptyFl = false;
		// A null filtered list hides the message instead of showing it.
		if( (this.pdFilteredList != null) && (pdFilteredList.Count == 0) ){
			bEmptyFl = true;
		}
		objListEmptyMessage.SetActive( bEmptyFl );
	}
	
	//	プロモート上部パーツリフレッシュ.
	public void RefreshPromoteTopParts(){
		
		// Only acts in PromoteFoodPlayer with a nonzero target id. A missing promote table sends
		// the game back to the title with an error.
		if( Mode.PromoteFoodPlayer != mode ){
			return;
		}
		
		int nTargetPlayerID = GameWorkData.Instance.nPlayerPromoteSelectID;
		if( 0 == nTargetPlayerID ){
			return;
		}
		
		ConstPlayerPromote cpropTable = ConstData.Instance.playerPromote[nTargetPlayerID];
		if( null == cpropTable ){
			GameController.Instance.SceneReply_Error_GotoTitle(3, true) ;
			return;
		}
		
		// 素材テーブル参照して素材表示&合成ゲージ更新.
		int nSetIndex = 0;
		for( nSetIndex = 0; nSetIndex < objPromoteMaterialPlayerFace.Length; ++nSetIndex ){
			// 素材情報取得.
			int nMaterialPlayerID = cpropTable.GetMaterialPlayerID(nSetIndex + 1);
			int nMaterialPlayerExp = cpropTable.GetMaterialPlayerExp(nSetIndex + 1);
			if( 0 == nMaterialPlayerID || 0 == nMaterialPlayerExp ){
				continue ;
			}
			
			GameObject objPlayerFaceRoot = GameObjectExtension.FindFromNameInChild( objPromoteMaterialPlayerFace[nSetIndex], "Face" );
			
			// The face clone is looked up by its indexed name and created only if absent, so
			// repeated refreshes reuse it.
			GameObject objPlayerFace = GameObjectExtension.FindFromNameInChild( objPlayerFaceRoot, "PlayerFaceClone_" + ( nSetIndex + 1 ) );
			if( null == objPlayerFace ){
				// なければ生成.
				objPlayerFace = GameObject.Instantiate(prefabPromoteMaterialPlayerFace) as GameObject;
				objPlayerFace.ToChildObject(objPlayerFaceRoot);
				objPlayerFace.name = "PlayerFaceClone_" + ( nSetIndex + 1 );
				
				objPlayerFace.transform.localPosition = UnityEngine.Vector3.zero;
				objPlayerFace.transform.localScale = UnityEngine.Vector3.one;
			}
			
			// A temporary PlayerData carrying only the master id is given to the face component
			// for display.
			PlayerData pdTmp = new PlayerData();
			pdTmp.id = nMaterialPlayerID;
			
			objPlayerFace.GetComponent<PlayerFace>().playerData = pdTmp;
			objPlayerFace.GetComponent<KTUIButton>().messageReciever = gameObject;
			
			GameObject objPlayerFaceExp = GameObjectExtension.FindFromNameInChild( objPromoteMaterialPlayerFace[nSetIndex], "Exp" );
			
			// Material exp is in hundredths of a percent. For example, 2500 shows as +25% and 2550
			// as +25.5%.
			float fPercent = (float)nMaterialPlayerExp / 100;
			GameObjectExtension.ChangeText(objPlayerFaceExp, string.Format( StringExtension.Localize("+{0}%"), ( fPercent ) ));
		}
		
		objPromoteTopPartsOff.SetActive(false);
		objPromoteTopPartsOn.SetActive(true);
		
		objPromotePlayerNumBlock.SetActive(false);
		
		// 経験値ゲージ更新.
		RefreshPromoteExpBar();
	}
	
	//	プロモート予定経験値数計算.
	protected int GetPromotePredictExp(){
		// Returns 0 outside promote mode, when no target is chosen, when the table is missing, or
		// when the selected materials add nothing, even if the target already has exp. Otherwise
		// it returns current plus added, capped at PROMOTE_EXP_MAX. For example, current 3000 with
		// two 2500 materials gives 8000 unless the cap is lower. Every selected entry counts
		// separately.
		if( Mode.PromoteFoodPlayer != mode ){
			return 0;
		}
		int nTargetPlayerID = GameWorkData.Instance.nPlayerPromoteSelectID;
		if( 0 == nTargetPlayerID ){
			return 0;
		}
		ConstPlayerPromote cpropTable = ConstData.Instance.playerPromote[nTargetPlayerID];
		if( null == cpropTable ){
			GameController.Instance.SceneReply_Error_GotoTitle(3, true) ;
			return 0;
		}
		
		int nTargetCurrentPromoteExp = GameWorkData.Instance.aPlayerPromoteList[nTargetPlayerID];
		int nAddPromoteExp = 0;
		foreach( PlayerData pd in pdSelectedList ){
			// 選択中の素材からの増加値.
			int nMaterialPlayerID = pd.id;
			nAddPromoteExp += cpropTable.GetMaterialPlayerExp_FromPlayerID(nMaterialPlayerID);
		}
		
		
		int nPromoteExpMax = PlayerPromoteFunc.PROMOTE_EXP_MAX;
		int nPromoteExp = ( 0 != nAddPromoteExp ? ( Mathf.Min( nPromoteExpMax, nTargetCurrentPromoteExp + nAddPromoteExp ) ) : 0 );
		
		return nPromoteExp ;
	}
	
	//	プロモート経験値ゲージ更新.
	protected void RefreshPromoteExpBar(){
		if( Mode.PromoteFoodPlayer != mode ){
			return;
		}
		int nTargetPlayerID = GameWorkData.Instance.nPlayerPromoteSelectID;
		if( 0 == nTargetPlayerID ){
			return ;
		}
		
		ConstPlayerPromote cpropTable = ConstData.Instance.playerPromote[nTargetPlayerID];
		if( null == cpropTable ){
			GameController.Instance.SceneReply_Error_GotoTitle(3, true) ;
			return;
		}
		
		int nTargetCurrentPromoteExp = GameWorkData.Instance.aPlayerPromoteList[nTargetPlayerID];
		int nPromoteExp = GetPromotePredictExp();
		
		// Both values are hundredths of a percent, divided by 100 for display.
		float fPercentNow = (float)nTargetCurrentPromoteExp / 100;
		float fPercentPredict = (float)nPromoteExp / 100;
		
		GameObjectExtension.ChangeText(objPromoteExpValueNow, string.Format( StringExtension.Localize("{0}%"), ( fPercentNow ) ));
		GameObjectExtension.ChangeText(objPromoteExpValuePredict, string.Format( StringExtension.Localize("{0}%"), ( fPercentPredict ) ));
		
		// The predicted value is shown only when it exceeds the current one. This also hides it
		// when nothing is selected, because the predicted value is then 0.
		objPromoteExpValuePredictBlock.SetActive((nTargetCurrentPromoteExp < nPromoteExp));
		
		if( PlayerPromoteFunc.PROMOTE_EXP_MAX == nPromoteExp ){
			// 最大値超えた場合.
			
			objPromoteExpValuePredict.GetComponent<KTUIDrawFont>().cTextColor = new Color( 0, 1, 1, 1 );
		}
		else{
			objPromoteExpValuePredict.GetComponent<KTUIDrawFont>().cTextColor = new Color( (float)182 / 255, (float)230 / 255, (float)230 / 255, 1 );
		}
		
		KTUIBar ktBar = GameObjectExtension.FindFromNameInChildWithCache( objPromoteExpGaugeBlock, "ExpAddBar", ref objPromoteExpGaugeBarDiff ).GetComponent<KTUIBar>();
		
		// The diff bar shows the predicted total and the orig bar shows the current exp, both as
		// fractions of PROMOTE_EXP_MAX, capped at 1.
		float rate = (float)nPromoteExp / (float)PlayerPromoteFunc.PROMOTE_EXP_MAX;
		if( rate > 1.0f ){
			rate = 1.0f;
		}
		ktBar.rate = rate;
		
		ktBar = GameObjectExtension.FindFromNameInChildWithCache( objPromoteExpGaugeBlock, "ExpBar", ref objPromoteExpGaugeBarOrig ).GetComponent<KTUIBar>();
		
		rate = (float)nTargetCurrentPromoteExp / (float)PlayerPromoteFunc.PROMOTE_EXP_MAX;
		if( rate > 1.0f ){
			rate = 1.0f;
		}
		ktBar.rate = rate;
		
		// At the maximum, the looping effect replaces both bars. This happens only if
		// InitModeDisplay has created the effect.
		if( null != objPromoteExpGaugeAnime ){
			if( nPromoteExp == PlayerPromoteFunc.PROMOTE_EXP_MAX ){
				objPromoteExpGaugeAnime.SetActive(true);
				
				objPromoteExpGaugeBarOrig.SetActive(false);
				objPromoteExpGaugeBarDiff.SetActive(false);
			}
			else{
				objPromoteExpGaugeAnime.SetActive(false);
				
				objPromoteExpGaugeBarOrig.SetActive(true);
				objPromoteExpGaugeBarDiff.SetActive(true);
			}
		}
		
		// The same Promote-or-training button choice as in InitModeDisplay, recomputed on each
		// refresh.
		if( GetPromotePredictExp() == PlayerPromoteFunc.PROMOTE_EXP_MAX ){
			objPromoteButtonBlockPromote.SetActive(true);
			objPromoteButtonBlockTrainin.SetActive(false);
		} else {
			objPromoteButtonBlockPromote.SetActive(false);
			objPromoteButtonBlockTrainin.SetActive(true);
			objPromoteButtonBlockTrainin.GetComponent<KTUIButton>().disable = ( pdSelectedList.Count <= 0 );
		}
	}

	/// <summary>
	/// Shows the enlighten rate the target would reach with the current materials, or its current
	/// rate when none are selected. For example, 4550 shows as 45.5%.
	/// </summary>
	public void RefreshEnlightenParam(){
		if( Mode.EnlightenMaterialPlayer != mode ){
			return;
		}
		if( null == objEnlighten ){
			return;
		}
		
		if( playerTarget != null ){
			bool bAdvance = GameWorkData.Instance.bEnteredHighEnlightenEntrance;
			int nEnlighten = 0;
			if( pdSelectedList.Count > 0 ){
				nEnlighten = EnlightenFunc.GetNewEnlightenList( playerTarget, pdSelectedList.ToArray() );
			}else{
				nEnlighten = playerTarget.nEnlighten;
			}
			objEnlighten.SetActive(true);
			GameObjectExtension.ChangeText( GameObjectExtension.FindFromNameInChild(objEnlighten, "Param"), string.Format( "{0:F1}", nEnlighten * 0.01f ) + "%" );
			
			// The value turns MinusValue once it reaches HIGH_ENLIGHT_BORDER outside the high
			// entrance, or the server's high_enlighten_max inside it.
			if((!bAdvance && EnlightenFunc.HIGH_ENLIGHT_BORDER <= nEnlighten)
				|| (bAdvance && GameData.Instance.serverDefineData.high_enlighten_max <= nEnlighten)){
				GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChild(objEnlighten, "Param"), GameColor.MinusValue );				
			}else{
				GameObjectExtension.SetObjectColor( GameObjectExtension.FindFromNameInChild(objEnlighten, "Param"), GameColor.NormalText );					
			}
		}
	}
	
	/// <summary>
	/// Same Decide toggle as the end of SelectCheck, but it also treats a null pdSelectedList as
	/// empty.
	/// </summary>
	public void RefreshDecide(){
		//	実行可能かどうかで表示切替.
		if( GameObjectExtension.FindFromNameInChildWithCache( gameObject, "Decide", ref objDecide )!= null ){
			if( pdSelectedList == null ||  pdSelectedList.Count <= 0 ){
				GameObjectExtension.FindFromNameInChildWithCache( gameObject, "Decide", ref objDecide ).GetComponent<KTUIButton>().disable = true;
			} else {
				GameObjectExtension.FindFromNameInChildWithCache( gameObject, "Decide", ref objDecide ).GetComponent<KTUIButton>().disable = false;
			}
		}
	}
}
