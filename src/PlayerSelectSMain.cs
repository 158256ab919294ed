/*
 * Runs one paged, sortable, filterable list dialog for picking owned player characters, and many
 * screens reuse it by switching the single `mode` value. A caller first invokes one SetMode_
 * method, which stores that screen's inputs in the modeParam_ fields and loads the saved sort and
 * filter for the screen. The base dialog then calls back into isAdd, isItemAdd, isEnabled,
 * isAlreadySelected, isShowNormalText, isSelected and GetItemSortResult to build, grey out, mark
 * and order the rows. After rows are built or the selection changes, UpdateListItemFinish and
 * OnSelectedItem refresh the mode's side panels and the decide button. Sort and filter changes the
 * user makes are written back to ClientSettingData under the key that eSortKind derives from the
 * current mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Binds the base dialog to PlayerFrameSN_ListItem rows holding PlayerData items. Almost every
/// override below switches on `mode`, so the mode has to be set before the base builds its list.
/// </summary>
public class PlayerSelectSMain : SelectDlgBase<PlayerFrameSN_ListItem, PlayerData>
{
	/// <summary>
	/// Starts as None from the constructor and is assigned by the SetMode_ methods here. With None,
	/// most switches below fall through: isEnabled and isItemAdd return true and no side panel is
	/// refreshed.
	/// </summary>
	public Mode mode;

	// モードごとのパラメータ
	private PlayerData modeParam_Player;
	/// <summary>
	/// Ordered player list for the multi-select modes. isSelected reports membership from it, and
	/// getSelectSequence turns index 0 into selection number 1. It is null when a SetMode_ call
	/// received no preselection. Forced-entry mode replaces it with an empty array on deselect-all
	/// and on page change.
	/// </summary>
	private PlayerData[] modeParam_PlayerList;
	private PlayerData modeParam_MaterialPlayer;
	/// <summary>
	/// Cost budget in ChangePlayer mode. It holds the caller's remaining cost plus the cost of the
	/// player being replaced: 5 remaining and a cost-3 player give 8, so isEnabled accepts
	/// candidates costing 8 or less.
	/// </summary>
	private int modeParam_CostRemain;
	private ConstPassiveSkill modeParam_selectedPassive;
	/// <summary>
	/// Current battle lineup in ChangePlayer mode. isEnabled refuses any candidate that
	/// BattlePlayerDataExtension.isSet finds in it.
	/// </summary>
	private BattlePlayerData[] modeParam_NowPlayerList = null;
	/// <summary>
	/// Index into the material player's passive array for succession assist.
	/// RefreshSuccessionAssistParam does nothing while it is negative, and uses it to choose which
	/// passive the assist bonus applies to.
	/// </summary>
	private int modeParam_Param;

	/// <summary>
	/// Sort and filter state handed to the base through GetSettings and created lazily.
	/// SetSettingsInside and SetFilterInside write into it without a null check, so they depend on
	/// ResetSettings having run in OnAwake or through GetSettings.
	/// </summary>
	private SelectDlgBase<PlayerFrameSN_ListItem, PlayerData>.SelectDlgSettings __Settings = null;

	/// <summary>
	/// The detail viewer that is currently open. While it is non-null, every path that opens a
	/// viewer skips the open, so only one exists at a time. OnPlayerStatusExit clears it when the
	/// viewer closes.
	/// </summary>
	private PlayerStatusList playerStatus = null;


	// 修行時の備品
	public GameObject	objFoodParam;

	// 売却時の備品
	public GameObject	objSellParam;

	// 継承アシスト時の備品
	public GameObject	objSuccessionAssist;

	// 数受取タイトル
	public GameObject	objNumTitle;

	// 数受取
	public GameObject	objNumParam;

	// 手持ちをカメラ化し、完全に分けた時。
	public Camera	objHaveCamera;
	// 手持ち表示部分全体
	public GameObject	objHave;
	// 手持ち表示部分・数
	public GameObject	objHaveParamNum;
	// 手持ち表示部分・最大
	public GameObject	objHaveParamMax;
	// 手持ち表示部分・現在位置
	public GameObject	objHaveDisplayPos;
	// 手持ち表示部分・待避位置
	public GameObject	objHaveHidePos;
	// 表題
	public GameObject	objTitle;
	private MouseCollider boxCollider;
	private Camera cameraParent;

	public GameObject	objDeselectAll;

	// 一覧が空の時の表題
	public GameObject	objListEmptyMessage;

	// ページセレクト
	public GameObject	objPageSelect;
	// 覚醒表示
	public GameObject objEnlighten;

	// キャッシュ
	public	GameObject	objFoodParam_Param_PlayerNum;
	/// <summary>
	/// The cache fields here are filled through `ref` by FindFromNameInChildWithCache on the first
	/// lookup, so later refreshes reuse the found object instead of searching the children again.
	/// </summary>
	public	GameObject	objSellParam_Param_PlayerNum;

	// 決定ボタン非表示のため
	public	GameObject	objBottomParts;
	// 決定ボタン
	public	GameObject	objDecide;
	// 戻りボタン
	public	GameObject	objBack;

	// キャッシュ 修行のみ
	public	GameObject	objFoodParam_TargetPlayer;
	public	GameObject	objFoodParam_Param_Level;
	public	GameObject	objFoodParam_Param_Levelup;
	public	GameObject	objFoodParam_Param_MaxLevel;
	public	GameObject	objFoodParam_Param_MaxLevelup;
	public	GameObject	objFoodParam_MaxupLevelRate;
	public	GameObject	objFoodParam_ExpAddBar;
	public	GameObject	objFoodParam_ExpBar;
	public	GameObject	objFoodParam_Param_Credit;

	public	GameObject	objTargetPlayer_Name;
	public	GameObject	objTargetPlayer_PlayerFrame;


	// 昇格時の備品
	public	GameObject	prefabPromoteMaterialPlayerFace;	// 素材プレイヤー表示用Prefab
	/// <summary>
	/// One slot per promotion material. RefreshPromoteTopParts maps slot i to material group i+1
	/// and names the spawned face PlayerFaceClone_(i+1), and OnPushButtonLongOthers parses that
	/// number back out of the button name.
	/// </summary>
	public	GameObject[]	objPromoteMaterialPlayerFace;	// 素材プレイヤー表示枠

	public	GameObject	objPromoteTopPartsOff;				// 素材プレイヤー入り前メッセージ
	public	GameObject	objPromoteTopPartsOn;				// 素材プレイヤー入り後メッセージ
	public	GameObject	objPromotePlayerNumBlock;			// 素材武将キャラ
	public	GameObject	objPromoteExpValueNow;				// 訓練前のExp
	public	GameObject	objPromoteExpValuePredict;			// 訓練後のExp
	public	GameObject	objPromoteExpValuePredictBlock;		// 訓練後のExp部分
	public	GameObject	objPromoteExpGaugeBlock;			// 昇格Exp残量
	public	GameObject	objPromoteExpGaugeBarOrig;			// 訓練前
	public	GameObject	objPromoteExpGaugeBarDiff;			// 訓練後
	
	public	GameObject	objPromoteButtonBlockOff;			// 昇格検知ボタン用のブロックOff部分
	public	GameObject	objPromoteButtonBlockOn;			// 昇格検知ボタン用のブロックOn部分
	public	GameObject	objPromoteButtonBlockTrainin;		// 昇格検知ボタン用のブロック訓練ボタン部分
	public	GameObject	objPromoteButtonBlockPromote;		// 昇格検知ボタン用のブロック昇格ボタン部分
	public	GameObject	prefabPromoteButtonAnime;			// 昇格ボタン光アニメ
	/// <summary>
	/// Built once by RefreshDecideButtonEnable in promote mode. It stays null until then, and the
	/// null check there keeps a second copy from being spawned.
	/// </summary>
	private	GameObject	objPromoteButtonAnime;				// 光アニメ管理Obj
	public	Sprite		spritePromoteButtonImg;				// 昇格ボタンに使うイメージ
	public	GameObject	prefabPromoteExpGaugeAnime;			// 昇格ゲージアニメ
	/// <summary>
	/// Created in RefreshDecideButtonEnable as well. RefreshPromoteExpBar toggles it only once it
	/// exists, so a refresh that runs before creation leaves both plain gauge bars as they were.
	/// </summary>
	private	GameObject	objPromoteExpGaugeAnime;			// 光アニメ管理Obj

	/// <summary>
	/// Modes are compared only by name in this class. ExpeditionBonusPlayer and None have no case
	/// in eSortKind, so a sort or filter change in those modes is saved under eINVALID.
	/// </summary>
	public enum Mode
	{
		None = 0,

		ChangePlayer,
		LevelupPlayer,
		LevelupFoodPlayer,
		EquipPlayer,
		SellPlayer,
		SetLeader,
		SuccessionBasePlayer,
		SuccessionMaterialPlayer,
		SuccessionAssistPlayer,
		ShowHavePlayer,
		ClassChangePlayer,
		EnlightenBasePlayer,
		EnlightenMaterialPlayer,
		ForceEventEntryPlayer,

		PlayerResetPlayer,

		ExpeditionBonusPlayer,
		ReisoBasePlayer,

		PromoteFoodPlayer,
	};

	/// <summary>
	/// __Settings.nSortType stores these numeric values and ClientSettingData saves them, so
	/// reordering the members would change what already-saved settings mean. GetItemSortResult
	/// handles all of them, even those that InitPlayerSelectSMain does not register as options.
	/// </summary>
	public enum SortType
	{
		None = 0,
		Favorite,
		GetTime,
		Level,
		Cost,
		Rarity,
		Job,
		HP,
		Attack,
		Speed,
		Power,
		Enlighten,
		Passive1,
		Passive2,
		Passive3,
		PassiveEnlighten,
	};

	/// <summary>
	/// Stores method-name strings in methodSelected and methodCanceled for the base dialog and
	/// turns on the player sort/filter flag. The mode stays None until a SetMode_ call.
	/// </summary>
	public PlayerSelectSMain()
	{
		mode = Mode.None;

		methodSelected = "OnSelectPlayer";
		methodCanceled = "OnCancelSelectPlayer";

		IsPlayerSortFilter = true;
	}


	/// <summary>
	/// A positive ItemsPerPage from the inspector is kept; otherwise 200 is used. The value is set
	/// before base.OnAwake runs. The sort options and default settings are filled in afterwards,
	/// and a later SetMode_ call replaces those defaults with the saved ones.
	/// </summary>
	protected override void OnAwake()
	{
		// 1ページあたりの表示数指定
		ItemsPerPage = ItemsPerPage <= 0 ? 200 : ItemsPerPage;

		// 親クラスの初期化処理
		base.OnAwake();

		InitPlayerSelectSMain();

		ResetSettings();

	}

	/// <summary>
	/// The pager flag and PageSelect script are set before base.OnStart. The decide button is
	/// refreshed before the promotion header, which in promote mode spawns the gauge effect before
	/// RefreshPromoteExpBar first toggles it.
	/// </summary>
	protected override void OnStart()
	{
		// ページセレクト使用可能ならば取得
		if( objPageSelect ){
			isUsePagerSelect = true;
			scriptPage = objPageSelect.GetComponent<PageSelect>();
		}

		bNullItemTop = false;

		// 親クラスのStart初期化
		base.OnStart();

		RefreshDecideButtonEnable();
		RefreshPromoteTopParts();
	}

	/// <summary>
	/// Re-checks the empty-list message every frame, after the base update may have rebuilt
	/// sortedItemList.
	/// </summary>
	protected override void OnUpdate()
	{
		// 親クラスのアップデート
		base.OnUpdate();

		// 空メッセージ表示更新
		UpdateEmptyMessage();
	}

	/// <summary>
	/// Only the material-picking modes react to a sort change. They reread the base's current
	/// selection into modeParam_PlayerList, so isSelected and the selection numbers follow what is
	/// actually selected after the re-sort. The other modes leave their lists alone.
	/// </summary>
	protected override void OnSetSortType()
	{
		switch( mode ){
			case Mode.ChangePlayer:
			case Mode.LevelupPlayer:
			case Mode.EquipPlayer:
			case Mode.SetLeader:
			case Mode.SuccessionBasePlayer:
			case Mode.SuccessionMaterialPlayer:
			case Mode.ShowHavePlayer:
			case Mode.ClassChangePlayer:
			case Mode.ReisoBasePlayer:
			{
			}
			break;
			case Mode.LevelupFoodPlayer:
			case Mode.SuccessionAssistPlayer:
			case Mode.EnlightenMaterialPlayer:
			case Mode.ForceEventEntryPlayer:
			case Mode.PromoteFoodPlayer:
			{
				// 素材プレイヤー再選択
				modeParam_PlayerList = GetSelectedItem();

			}
			break;
			case Mode.SellPlayer:
			{
			}
			break;
			case Mode.EnlightenBasePlayer:
			{
			}
			break;
			case Mode.PlayerResetPlayer:
			{
			}
			break;
		}
	}
	/// <summary>
	/// Handles taps on named buttons the base does not process. In training and promotion, tapping
	/// the target's PlayerFrame opens a single-player viewer for modeParam_Player if none is open.
	/// In forced-entry mode the deselect-all button empties the local list and the base's saved
	/// selection and rebuilds the list, but only when something is selected.
	/// </summary>
	protected override void OnPushButtonOthers( string name )
	{
		switch( mode ){
			case Mode.ChangePlayer:
			case Mode.LevelupPlayer:
			case Mode.EquipPlayer:
			case Mode.SetLeader:
			case Mode.SuccessionBasePlayer:
			case Mode.SuccessionMaterialPlayer:
			case Mode.ShowHavePlayer:
			case Mode.ClassChangePlayer:
			case Mode.PlayerResetPlayer:
			case Mode.ReisoBasePlayer:
			{
			}
			break;
			case Mode.LevelupFoodPlayer:
			case Mode.PromoteFoodPlayer:
			{
				if( name == "PlayerFrame" ){
					if( playerStatus == null ){
						int currentPage = 1;
						playerStatus = KTUIRoot.PlayerStatusList(
							(PlayerData[])null,
							modeParam_Player,
							false,
							true,
							currentPage,
							gameObject,
							-1,
							false,
							false
						);						
					}
				}
			}
			break;
			case Mode.SellPlayer:
			{
			}
			break;
			case Mode.SuccessionAssistPlayer:
			{
			}
			break;
			case Mode.EnlightenBasePlayer:
			case Mode.EnlightenMaterialPlayer:
			{
			}
			break;
			case Mode.ForceEventEntryPlayer:
			{
				if( objDeselectAll != null &&
					name == objDeselectAll.name &&
					GetSelectedCount() > 0 ){
					modeParam_PlayerList = new PlayerData[ 0 ];
					ClearSavedItems();
					UpdateList();
				}
			}
			break;
		}
	}
	/// <summary>
	/// Long-press handler. In promote mode the button name is split on '_', so PlayerFaceClone_2
	/// gives group 2. The group is mapped to a material player ID through the promotion entry
	/// chosen in GameWorkData, and a catalogue viewer opens on that character. In training mode a
	/// long press on PlayerFrame behaves like a tap.
	/// </summary>
	protected override void OnPushButtonLongOthers( string name )
	{
		switch( mode ){
			case Mode.ChangePlayer:
			case Mode.LevelupPlayer:
			case Mode.EquipPlayer:
			case Mode.SetLeader:
			case Mode.SuccessionBasePlayer:
			case Mode.SuccessionMaterialPlayer:
			case Mode.ShowHavePlayer:
			case Mode.ClassChangePlayer:
			case Mode.PlayerResetPlayer:
			case Mode.ReisoBasePlayer:
			{
			}
			break;
			case Mode.PromoteFoodPlayer:
			{
				if( StringExtension.SplitName( name, 0, '_' ) == "PlayerFaceClone" ){
					if( playerStatus == null ){
						int splitNumber = GameWorkData.Instance.nPlayerPromoteSelectID;
						// `break` here leaves the switch, so a zero promotion ID, and below it a
						// material ID of zero or less, opens no viewer.
						if( splitNumber == 0 ) break;

						int promoteGroupNum = StringExtension.SplitNameInt( name, 1, '_' );
						int materialID = ConstData.Instance.playerPromote[splitNumber].GetMaterialPlayerID(promoteGroupNum);
						if( materialID <= 0 ) break;
						
						ConstPlayerData constPlayer = ConstData.Instance.playerData[materialID];
						
						int currentPage = 0;
						playerStatus = KTUIRoot.PlayerStatusList(
							(ConstPlayerData[])null,
							constPlayer,
							false,
							true,
							currentPage,
							gameObject,
							-1,
							false
						);
					}
				}
			}
			break;
			case Mode.LevelupFoodPlayer:
			{
				if( name == "PlayerFrame" ){
					if( playerStatus == null ){
						int currentPage = 1;
						playerStatus = KTUIRoot.PlayerStatusList(
							(PlayerData[])null,
							modeParam_Player,
							false,
							true,
							currentPage,
							gameObject,
							-1,
							false,
							false
						);						
					}
				}
			}
			break;
			case Mode.SellPlayer:
			{
			}
			break;
			case Mode.SuccessionAssistPlayer:
			{
			}
			break;
			case Mode.EnlightenBasePlayer:
			{
			}
			break;
			case Mode.EnlightenMaterialPlayer:
			{
			}
			break;
		}
	}
	
	// 空表示
	public void UpdateEmptyMessage()
	{
		// The message shows only when a sorted list exists and has zero rows. A null
		// sortedItemList, before any build, keeps it hidden.
		if( objListEmptyMessage == null ) return;

		bool bActive = false;
		if( sortedItemList != null &&
			sortedItemList.Length == 0 ){
			bActive = true;
		}
		objListEmptyMessage.SetActive( bActive );
	}


	// リストアイテム追加処理、もしくは、リストアイテム状態更新処理の終了が終わったら呼ばれる共通処理
	protected void UpdateListItemFinish()
	{
		// Runs after rows are added or their enabled states are refreshed. Each mode writes its
		// own counter: training shows the selected count against a fixed 10, sale against
		// nItemNum, succession assist against 5, and forced entry against nMaxSelect. Three
		// training materials show as "3/10".
		switch( mode ){
			case Mode.ChangePlayer:
			case Mode.LevelupPlayer:
			case Mode.EquipPlayer:
			case Mode.SetLeader:
			case Mode.SuccessionBasePlayer:
			case Mode.SuccessionMaterialPlayer:
			case Mode.ShowHavePlayer:
			case Mode.ClassChangePlayer:
			case Mode.PlayerResetPlayer:
			case Mode.ReisoBasePlayer:
			{
				objNumTitle.ChangeText( string.Empty );
				objNumParam.ChangeText( string.Empty );
			}
			break;
			case Mode.LevelupFoodPlayer:
			{
				objFoodParam.FindFromNameInChildWithCache( "Param_PlayerNum", ref objFoodParam_Param_PlayerNum )
					.ChangeText( string.Format( "{0}/{1}", GetSelectedCount(), 10 ) );				

				RefreshFoodPlayerParam();
			}
			break;
			case Mode.PromoteFoodPlayer:
			{
				objNumTitle.ChangeText( string.Empty );
				objNumParam.ChangeText( string.Empty );

				RefreshPromoteExpBar();
			}
			break;
			case Mode.SellPlayer:
			{
				objSellParam.FindFromNameInChildWithCache( "Param_PlayerNum", ref objSellParam_Param_PlayerNum )
					.ChangeText( string.Format( "{0}/{1}", GetSelectedCount(), nItemNum ) );

				RefreshSellPlayerParam();
			}
			break;
			case Mode.SuccessionAssistPlayer:
			{
				objNumParam.ChangeText( string.Format( "{0}/{1}", GetSelectedCount(), 5 ) );

				RefreshSuccessionAssistParam();
			}
			break;
			case Mode.EnlightenBasePlayer:
			{
			}
			break;
			case Mode.EnlightenMaterialPlayer:
			{
				RefreshEnlightenParam();
			}
			break;
			case Mode.ForceEventEntryPlayer:
			{
				// Once the list holds exactly nMaxSelect players, UpdateEnableStatus recomputes
				// every row's enabled state.
				if( modeParam_PlayerList != null &&
					modeParam_PlayerList.Length == nMaxSelect ){
					UpdateEnableStatus();
				}
				objHaveParamNum.ChangeText( string.Format( "{0}", GetSelectedCount().ToString() ) );
				objHaveParamMax.ChangeText( string.Format( "{0}", nMaxSelect.ToString() ) );
			}
			break;
		}

		// Outside forced entry, the header shows owned players against the account's player limit.
		// Forced entry uses the same two labels for its selected/max counter set just above, so
		// this step skips it.
		if( mode != Mode.ForceEventEntryPlayer ){
			objHaveParamNum.ChangeText( string.Format( "{0}", PlayerDataArrayExtension.GetHavePlayerNum( GameData.Instance.playerData ).ToString() ) );
			objHaveParamMax.ChangeText( string.Format( "{0}", GameData.Instance.selfData.nPlayerLimit.ToString() ) );
		}
		
		// The count turns the warning colour only when nItemNum exceeds nPlayerLimit; 105 against
		// a limit of 100 warns, and 100 against 100 stays normal.
		if( nItemNum > GameData.Instance.selfData.nPlayerLimit ){
			objHaveParamNum.SetObjectColor( GameColor.MinusValue );
		} else {
			objHaveParamNum.SetObjectColor( GameColor.NormalText );
		}

		// 空メッセージを更新をします
		UpdateEmptyMessage();

		// 決定ボタンの有効無効更新
		RefreshDecideButtonEnable();
	}



	/// <summary>
	/// Both base completion hooks go through UpdateListItemFinish, so the counters and panels match
	/// whether rows were rebuilt or only re-enabled.
	/// </summary>
	protected override void OnAddItemFinish()
	{
		UpdateListItemFinish();
	}


	/// <summary>
	/// The shared refresh runs first, and only then do the material modes call Clear on
	/// modeParam_PlayerList. The refresh therefore still sees the list as the SetMode_ call left
	/// it.
	/// </summary>
	protected override void UpdateListItemEnableStatusAllFinish()
	{
		UpdateListItemFinish();

		switch( mode ){
			case Mode.LevelupFoodPlayer:
			case Mode.SellPlayer:
			case Mode.SuccessionAssistPlayer:
			case Mode.EnlightenMaterialPlayer:
			case Mode.PromoteFoodPlayer:
			{
				modeParam_PlayerList.Clear();
			}
			break;
		}
	}


	// 選択されたときのリストアイテムへの状態反映
	protected override void OnSelectedItem( PlayerData playerData )
	{
		// Per-selection refresh. Training, sale and assist rewrite the same counters as
		// UpdateListItemFinish and recompute their previews. Promote mode rebuilds the header
		// slots, which also reruns the gauge. The decide button is re-evaluated after every case
		// because its state depends on the new selection count.
		switch( mode ){
			case Mode.ChangePlayer:
			case Mode.LevelupPlayer:
			case Mode.EquipPlayer:
			case Mode.SetLeader:
			case Mode.SuccessionBasePlayer:
			case Mode.SuccessionMaterialPlayer:
			case Mode.ShowHavePlayer:
			case Mode.ClassChangePlayer:
			case Mode.PlayerResetPlayer:
			case Mode.ExpeditionBonusPlayer:
			case Mode.ReisoBasePlayer:
			{
			}
			break;
			case Mode.LevelupFoodPlayer:
			{
				objFoodParam
					.FindFromNameInChildWithCache( "Param_PlayerNum", ref objFoodParam_Param_PlayerNum )
					.ChangeText( string.Format( "{0}/{1}", GetSelectedCount(), 10 ) );

				RefreshFoodPlayerParam();
			}
			break;
			case Mode.PromoteFoodPlayer:
			{
				RefreshPromoteTopParts();
			}
			break;
			case Mode.SellPlayer:
			{
				objSellParam
					.FindFromNameInChildWithCache( "Param_PlayerNum", ref objSellParam_Param_PlayerNum )
					.ChangeText( string.Format( "{0}/{1}", GetSelectedCount(), nItemNum ) );


				RefreshSellPlayerParam();
			}
			break;
			case Mode.SuccessionAssistPlayer:
			{
				objNumParam.ChangeText( string.Format( "{0}/{1}", GetSelectedCount(), 5 ) );

				RefreshSuccessionAssistParam();
			}
			break;
			case Mode.EnlightenBasePlayer:
			{
			}
			break;
			case Mode.EnlightenMaterialPlayer:
			{
				RefreshEnlightenParam();
			}
			break;
			case Mode.ForceEventEntryPlayer:
			{
				objHaveParamNum.ChangeText( string.Format( "{0}", GetSelectedCount().ToString() ) );
			}
			break;
		}

		RefreshDecideButtonEnable();
	}



	// 決定ボタンの有効無効更新
	private void RefreshDecideButtonEnable()
	{
		// Each mode finds its Decide button under a different parent: BottomParts for training and
		// the expedition bonus list, the sale panel for selling, and the dialog root otherwise.
		// Where the button is found, it is disabled at zero selections. The succession-assist case
		// leaves the button unchanged.
		switch( mode ){
			case Mode.LevelupFoodPlayer:
			{
				GameObject objBottom = gameObject.FindFromNameInChildWithCache( "BottomParts", ref objBottomParts );
				if( objBottom.FindFromNameInChildWithCache( "Decide", ref objDecide ) != null ){
					if( GetSelectedCount() <= 0 ){
						objBottom
							.FindFromNameInChildWithCache( "Decide", ref objDecide )
							.GetComponent<KTUIButton>().disable = true;
					} else {
						objBottom
							.FindFromNameInChildWithCache( "Decide", ref objDecide )
							.GetComponent<KTUIButton>().disable = false;
					}
				}
			}
			break;
			case Mode.PromoteFoodPlayer:
			{
				// Promote mode shows the active button block. The Promote button replaces Train
				// once the predicted promotion experience equals PROMOTE_EXP_MAX; below that,
				// Train stays disabled until at least one material is selected.
				objPromoteButtonBlockOff.SetActive( false );
				objPromoteButtonBlockOn.SetActive( true );

				if( GetPromotePredictExp() == PlayerPromoteFunc.PROMOTE_EXP_MAX ){
					objPromoteButtonBlockPromote.SetActive( true );
					objPromoteButtonBlockTrainin.SetActive( false );
				} else {
					objPromoteButtonBlockPromote.SetActive( false );
					objPromoteButtonBlockTrainin.SetActive( true );

					objPromoteButtonBlockTrainin.GetComponent<KTUIButton>().disable = GetSelectedCount() <= 0;
				}
				
				// 経験ゲージ光表示
				if( objPromoteExpGaugeAnime == null ){
					// The gauge effect is spawned once as a child of the gauge block, with the
					// given local position and scale, and plays with the EndLoop animation type.
					objPromoteExpGaugeAnime = (GameObject)UnityEngine.Object.Instantiate( prefabPromoteExpGaugeAnime );
					objPromoteExpGaugeAnime.ToChildObject( objPromoteExpGaugeBlock );
					objPromoteExpGaugeAnime.transform.localPosition   = new Vector3( 0.505f, -0.03f, 0.0f );
					objPromoteExpGaugeAnime.transform.localScale      = new Vector3( 0.00317f, 0.003f, 1.0f );

					EffectSpriteStudio aEffect = objPromoteExpGaugeAnime.AddComponent<EffectSpriteStudio>();
					aEffect.Play( EffectSpriteStudio.AnimationType.EndLoop );
				}
				
				
				// ボタン用エフェクトを生成する
				if( objPromoteButtonAnime == null ){
					// The button effect is spawned once under the Promote block. Three button
					// sprites made from spritePromoteButtonImg are added under the effect's three
					// named parts.
					objPromoteButtonAnime = (GameObject)UnityEngine.Object.Instantiate( prefabPromoteButtonAnime );
					objPromoteButtonAnime.ToChildObject( objPromoteButtonBlockPromote );
					objPromoteButtonAnime.transform.localPosition   = Vector3.zero;
					objPromoteButtonAnime.transform.localScale      = new Vector3( 0.01f, 0.01f, 1.0f );

					EffectSpriteStudio aEffect = objPromoteButtonAnime.AddComponent<EffectSpriteStudio>();
					aEffect.Add( new EffectSpriteStudio.AddObject( "ui_common_button_promotion1", spritePromoteButtonImg.CreateGameObject("button") ) );
					aEffect.Add( new EffectSpriteStudio.AddObject( "ui_common_button_promotion2", spritePromoteButtonImg.CreateGameObject("button") ) );
					aEffect.Add( new EffectSpriteStudio.AddObject( "ui_common_button_promotion3", spritePromoteButtonImg.CreateGameObject("button") ) );
				}
			}
			break;
			case Mode.SellPlayer:
			{
				if( objSellParam.FindFromNameInChildWithCache( "Decide", ref objDecide ) != null ){
					if( GetSelectedCount() <= 0 ){
						objSellParam
							.FindFromNameInChildWithCache( "Decide", ref objDecide )
							.GetComponent<KTUIButton>().disable = true;
					} else {
						objSellParam
							.FindFromNameInChildWithCache( "Decide", ref objDecide )
							.GetComponent<KTUIButton>().disable = false;
					}
				}
			}
			break;
			case Mode.ExpeditionBonusPlayer:
			{
				// The expedition bonus list is display-only, so its Decide button is relabelled
				// Close instead of being enabled or disabled by the selection.
				GameObject objBottom = gameObject.FindFromNameInChildWithCache( "BottomParts", ref objBottomParts );
				objBottom.FindFromNameInChildWithCache( "Decide", ref objDecide );
				if( objDecide != null ) objDecide.ChangeText( "Close" );
			}
			break;
			case Mode.SuccessionAssistPlayer:
			{
			}
			break;
			default:
			{
				// Default modes look the button up from the dialog root. A dialog with no Decide
				// child is left untouched, and the lookup result is cached in objDecide.
				if( gameObject.FindFromNameInChildWithCache( "Decide", ref objDecide ) != null ){
					if( GetSelectedCount() <= 0 ){
						gameObject
							.FindFromNameInChildWithCache( "Decide", ref objDecide )
							.GetComponent<KTUIButton>().disable = true;
					} else {
						gameObject
							.FindFromNameInChildWithCache( "Decide", ref objDecide )
							.GetComponent<KTUIButton>().disable = false;

					}
				}
			}
			break;
		}
	}





	/// <summary>
	/// Builds default settings on first access if OnAwake has not run yet, so the base never
	/// receives null here.
	/// </summary>
	public override SelectDlgBase<PlayerFrameSN_ListItem, PlayerData>.SelectDlgSettings GetSettings(){
		if( __Settings == null ){
			ResetSettings();
		}
		return __Settings;
	}

	/// <summary>
	/// Reuses an existing settings object, so anything already holding it sees the change. The
	/// default sort is acquisition order. The job mask is 15 or 31: isAdd tests bit (job type − 1),
	/// so 15 admits job types 1–4, and 31 also admits type 5, the common job that isItemAdd tests
	/// with bit 16.
	/// </summary>
	public void ResetSettings()
	{
		if( __Settings == null ){
			__Settings = new SelectDlgBase<PlayerFrameSN_ListItem, PlayerData>.SelectDlgSettings();
		}

		__Settings.nSortType = (int)SortType.GetTime;
		// 職業フィルター：共通職業が有効なら含める
		__Settings.nNarrowType = ( NetConf.IsCommonJobOpen && HaveCommonJobFilter ) ? 31 : 15;
	}

	/// <summary>
	/// Writes into __Settings directly and relies on it having been created beforehand.
	/// </summary>
	private void SetSettingsInside( int sortType, int narrowType, bool bReverseSort )
	{
		__Settings.nSortType = sortType;
		__Settings.nNarrowType = narrowType;
		__Settings.isReverseSort = bReverseSort;
	}
	/// <summary>
	/// bPowerSet is recomputed rather than copied. It becomes true only when some released power's
	/// id has its bit set in baPowers, and isAdd consults baPowers only while it is true, so a mask
	/// with no released power set filters nothing.
	/// </summary>
	private void SetFilterInside( int nRarities, BitArray baPowers, int nPassiveID, int nLevelRange, int nSex, int nCompat )
	{
		__Settings.nRarities = nRarities;
		__Settings.baPowers = baPowers;
		__Settings.bPowerSet = false;
		__Settings.nLevelRange = nLevelRange;
		__Settings.nSex = nSex;
		__Settings.nCompat = nCompat;
		foreach( ConstPowerListData a in ConstPowerListData.GetReleasedList() )
		{
			if( __Settings.baPowers[ a.id ] == true ){
				__Settings.bPowerSet = true;
				break;
			}
		}
		
		__Settings.nPassiveID = nPassiveID;
	}

	/// <summary>
	/// Loads the saved sort and filter for a settings key into __Settings and relabels the sort
	/// button. The whole load is skipped while a script is running, which leaves the ResetSettings
	/// defaults in place.
	/// </summary>
	public void SetSettings( ClientSettingData.E_SORT_KIND eSort )
	{
		if( ScriptController.Instance.IsRunScript() ){
			return;
		}

		ClientSettingData.SortSetting aSort = ClientSettingData.Instance.GetSortSetting( eSort );
		if( aSort != null ){
			// A stored sort type of −1 marks an unset entry. It is replaced on the returned object
			// by acquisition order, reversed, with the same common-job mask rule as ResetSettings.
			if( aSort.nSortType == -1 ){
				aSort.nSortType = (int)SortType.GetTime;
				aSort.nNarrowType = ( NetConf.IsCommonJobOpen && HaveCommonJobFilter ) ? 31 : 15;

				aSort.isReverseSort = true;
			}
			SetSettingsInside( aSort.nSortType, aSort.nNarrowType, aSort.isReverseSort );
		}

		ClientSettingData.FilterSetting aFilter = ClientSettingData.Instance.GetFilterSetting( eSort );
		if( aFilter != null ){
			SetFilterInside( aFilter.nRarities, aFilter.baPowers, aFilter.nPassiveID, aFilter.nLevelRange, aFilter.nSex, aFilter.nCompat );
		}

		SetSortButtonText();
	}
	
	/// <summary>
	/// Maps the current mode to the key that sort and filter changes are saved under. It has to
	/// agree with the key each SetMode_ passes to SetSettings, or a change would be saved under one
	/// key and loaded under another. ChangePlayer and the enlighten modes split on the same
	/// GameWorkData flags their SetMode_ methods use.
	/// </summary>
	private ClientSettingData.E_SORT_KIND eSortKind
	{
		get{
			switch( mode ){
				case Mode.SetLeader: return ClientSettingData.E_SORT_KIND.eSelectLeaderPlayer;

				case Mode.SuccessionBasePlayer: return ClientSettingData.E_SORT_KIND.ePlayerSuccession;
				case Mode.SuccessionMaterialPlayer: return ClientSettingData.E_SORT_KIND.ePlayerSuccessionMaterial;
				case Mode.SuccessionAssistPlayer: return ClientSettingData.E_SORT_KIND.ePlayerSuccessionAssist;
				case Mode.ChangePlayer:
					// 遠征から呼ばれたら変化
					if( GameWorkData.Instance.isExpeditionFormation )
					{
						return ClientSettingData.E_SORT_KIND.eExpeditionChangePlayer;
					}
					else
					{
						return ClientSettingData.E_SORT_KIND.eFormationPlayerChange;
					}
				case Mode.LevelupPlayer: return ClientSettingData.E_SORT_KIND.ePlayerLevelup;
				case Mode.LevelupFoodPlayer: return ClientSettingData.E_SORT_KIND.ePlayerLevelupFood;
				case Mode.ShowHavePlayer: return ClientSettingData.E_SORT_KIND.eShowHavePlayer;
				case Mode.SellPlayer: return ClientSettingData.E_SORT_KIND.eSellPlayer;
				case Mode.ClassChangePlayer: return ClientSettingData.E_SORT_KIND.eSelectClassChangePlayer;

				case Mode.EnlightenBasePlayer: 
					if( GameWorkData.Instance.bEnteredHighEnlightenEntrance ) return ClientSettingData.E_SORT_KIND.ePlayerHighEnlighten; 
					else														return ClientSettingData.E_SORT_KIND.ePlayerEnlighten; 
				case Mode.EnlightenMaterialPlayer: 
					if( GameWorkData.Instance.bEnteredHighEnlightenEntrance ) return ClientSettingData.E_SORT_KIND.ePlayerHighEnlightenMaterial; 
					else														return ClientSettingData.E_SORT_KIND.ePlayerEnlightenMaterial; 
				case Mode.ForceEventEntryPlayer: return ClientSettingData.E_SORT_KIND.eForceEntryPlayer;
				case Mode.PlayerResetPlayer: return ClientSettingData.E_SORT_KIND.ePlayerResetPlayer;
				case Mode.ReisoBasePlayer: return ClientSettingData.E_SORT_KIND.eReisoBasePlayer;
				case Mode.PromoteFoodPlayer: return ClientSettingData.E_SORT_KIND.ePromoteFoodPlayer;
			}
			return ClientSettingData.E_SORT_KIND.eINVALID;
		}
	}

	// フィルター、ソート変更されたことを通知。設定を保存する

	protected override void SortSettingSave( int nSortType, int nNarrowType, bool isReverseSort )
	{
		// Called when the user changes the sort. A fresh setting object is stored under eSortKind
		// and ClientSettingData.Save runs straight away.
		ClientSettingData.SortSetting aSetting = new ClientSettingData.SortSetting();
		aSetting.nSortType = nSortType;
		aSetting.nNarrowType = nNarrowType;
		aSetting.isReverseSort = isReverseSort;

		ClientSettingData.Instance.SetSortSetting( eSortKind, aSetting );
		ClientSettingData.Instance.Save();
	}

	protected override void FilterSettingSave(		int nRarities,	BitArray baPowers,	int nPassiveID,	int nLevelRange,		int nSex,	int nCompat )
	{
		// Same pattern for the filter. The full BitArray of powers is stored, and SetFilterInside
		// derives bPowerSet again when the filter is loaded.
		ClientSettingData.FilterSetting aSetting = new ClientSettingData.FilterSetting();
		aSetting.nRarities = nRarities;
		aSetting.baPowers = baPowers;
		aSetting.nPassiveID = nPassiveID;
		aSetting.nLevelRange = nLevelRange;
		aSetting.nSex = nSex;
		aSetting.nCompat = nCompat;

		ClientSettingData.Instance.SetFilterSetting( eSortKind, aSetting );
		ClientSettingData.Instance.Save();
	}



	/// <summary>
	/// Registers the sort options with localized labels, one SortTypeInfo per Add. Favorite through
	/// Enlighten and Passive2 are registered; Passive1, Passive3 and PassiveEnlighten are not. It
	/// is called from OnAwake.
	/// </summary>
	public void InitPlayerSelectSMain()
	{
		// ソート種別
		// 保護
		sortTypeInfo.Add( new SortTypeInfo( (int)SortType.Favorite,								StringExtension.Localize("保護") ) );
		// 入手順
		sortTypeInfo.Add( new SortTypeInfo( (int)SortType.GetTime,								StringExtension.Localize("入手順") ) );
		// レベル
		sortTypeInfo.Add( new SortTypeInfo( (int)SortType.Level,								StringExtension.Localize("Lv") ) );
		// コスト
		sortTypeInfo.Add( new SortTypeInfo( (int)SortType.Cost,									StringExtension.Localize("Cost") ) );
		// レアリティ
		sortTypeInfo.Add( new SortTypeInfo( (int)SortType.Rarity,								StringExtension.Localize("レアリティ") ) );
		// 職業
		sortTypeInfo.Add( new SortTypeInfo( (int)SortType.Job,									StringExtension.Localize("職業") ) );
		// 生命力
		sortTypeInfo.Add( new SortTypeInfo( (int)SortType.HP,									StringExtension.Localize("生命力") ) );
		// 攻撃力
		sortTypeInfo.Add( new SortTypeInfo( (int)SortType.Attack,								StringExtension.Localize("攻撃力") ) );
		// 敏捷性
		sortTypeInfo.Add( new SortTypeInfo( (int)SortType.Speed,								StringExtension.Localize("敏捷性") ) );
		// 所属
		sortTypeInfo.Add( new SortTypeInfo( (int)SortType.Power,								StringExtension.Localize("所属") ) );
		// 開眼率
		sortTypeInfo.Add( new SortTypeInfo( (int)SortType.Enlighten,							StringExtension.Localize("開眼率") ) );
		// 第2特性
		sortTypeInfo.Add( new SortTypeInfo( (int)SortType.Passive2,								StringExtension.Localize("第2特性") ) );
	}

	/// <summary>
	/// The replaced player gives its cost back to the budget: 4 remaining plus a cost-6 player
	/// gives 10. With a null player the budget stays at nCostRemain, and OnAddItem adds its extra
	/// index −1 row only when a player is being replaced.
	/// </summary>
	public void SetMode_ChangePlayer( PlayerData player, int nCostRemain, BattlePlayerData[] battlePlayerData )
	{
		mode = Mode.ChangePlayer;

		// モードごとのパラメータ
		modeParam_Player = player;
		modeParam_CostRemain = nCostRemain;
		if( player != null )
		{
			modeParam_CostRemain += player.nCost;
		}
		modeParam_NowPlayerList = battlePlayerData;


		// The settings key follows the expedition-formation flag, the same way eSortKind does for
		// ChangePlayer.
		if( GameWorkData.Instance.isExpeditionFormation )
		{
			SetSettings( ClientSettingData.E_SORT_KIND.eExpeditionChangePlayer );
		}
		else
		{
			SetSettings( ClientSettingData.E_SORT_KIND.eFormationPlayerChange );
		}
	}
	
	/// <summary>
	/// Level-up target selection. The common job is included in the fallback filter, and the base's
	/// decide object is destroyed.
	/// </summary>
	public void SetMode_LevelupPlayer()
	{
		mode = Mode.LevelupPlayer;

		// Must be set before SetSettings, whose fallback for an unset saved sort reads it to
		// choose mask 31 over 15.
		HaveCommonJobFilter = true;
		
		SetSettings( ClientSettingData.E_SORT_KIND.ePlayerLevelup );
		Destroy( objectDecide );
	}
	
	/// <summary>
	/// Training material selection. SetSettings runs first because each preselected player is
	/// passed through isAdd and isItemAdd under the new mode and filter; nulls and filtered-out
	/// players are dropped. ClearSavedItems then drops the base's saved selection, so isSelected
	/// reports only this filtered list.
	/// </summary>
	public void SetMode_LevelupFoodPlayer( PlayerData player, PlayerData[] selectedPlayer	)
	{
		mode = Mode.LevelupFoodPlayer;
		
		
		modeParam_Player = player;
		HaveCommonJobFilter = true;
		
		SetSettings( ClientSettingData.E_SORT_KIND.ePlayerLevelupFood );

		// 強制選択プレイヤー
		if( selectedPlayer != null ){
		
			List< PlayerData > listPlayerData = new List< PlayerData >();
			foreach( var item in selectedPlayer )
			{
				if( item != null && isAdd( item ) == true && isItemAdd( item ) == true ){
					listPlayerData.Add( item );
				}
			}
			modeParam_PlayerList = listPlayerData.ToArray();
		}
		else{
			modeParam_PlayerList = null;
		}
		ClearSavedItems();
		
		
		// Activates the training preview panel and caches it in objFoodParam for
		// RefreshFoodPlayerParam and the counters.
		gameObject.FindFromNameInChildWithCache( "FoodPlayerParam", ref objFoodParam ).SetActive( true );
	}
	
	
	/// <summary>
	/// Promotion material selection. The preselection is filtered the same way as training,
	/// including isItemAdd's check that each player is a material for the chosen promotion.
	/// </summary>
	public void SetMode_PromoteFoodPlayer( PlayerData[] selectedPlayer )
	{
		mode = Mode.PromoteFoodPlayer;
		
		HaveCommonJobFilter = true;
		
		SetSettings( ClientSettingData.E_SORT_KIND.ePromoteFoodPlayer );
		
		// 強制選択プレイヤー
		if( selectedPlayer != null ){
			
			List< PlayerData > listPlayerData = new List< PlayerData >();
			foreach( var item in selectedPlayer )
			{
				if( item != null && isAdd( item ) == true && isItemAdd( item ) == true ){
					listPlayerData.Add( item );
				}
			}
			modeParam_PlayerList = listPlayerData.ToArray();
		}
		else{
			modeParam_PlayerList = null;
		}
		ClearSavedItems();
	}
	

	/// <summary>
	/// Equipment target selection. Only the player is stored; isEnabled has no checks for this mode
	/// beyond the expedition check.
	/// </summary>
	public void SetMode_EquipPlayer( PlayerData player	)
	{
		mode = Mode.EquipPlayer;
		

		modeParam_Player = player;
	}

	/// <summary>
	/// The Decide button and sale panel are activated and cached before the saved settings load.
	/// isAutoFinish is cleared, and the base's decide object is destroyed.
	/// </summary>
	public void SetMode_SellPlayer()
	{
		mode = Mode.SellPlayer;

		HaveCommonJobFilter = true;

		
		gameObject.FindFromNameInChildWithCache( "Decide", ref objDecide ).SetActive( true );
		gameObject.FindFromNameInChildWithCache( "SellPlayerParam", ref objSellParam ).SetActive( true );
		
		SetSettings( ClientSettingData.E_SORT_KIND.eSellPlayer );
		isAutoFinish = false;
		Destroy( objectDecide );
	}

	public void SetMode_ShowHavePlayer()
	{
		mode = Mode.ShowHavePlayer;

		HaveCommonJobFilter = true;

		
		SetSettings( ClientSettingData.E_SORT_KIND.eShowHavePlayer );
	}

	/// <summary>
	/// Leader selection. fTimeDisable is set to 0, and isEnabled refuses only the current leader.
	/// </summary>
	public void SetMode_SetLeader()
	{
		mode = Mode.SetLeader;

		SetSettings( ClientSettingData.E_SORT_KIND.eSelectLeaderPlayer );
		
		fTimeDisable = 0;
	}

	/// <summary>
	/// Stores both sides of a succession and, optionally, a chosen passive. isEnabled refuses any
	/// base candidate that already holds that passive id, and isAlreadySelected marks the material
	/// player with its role.
	/// </summary>
	public void SetMode_SuccessionBasePlayer( PlayerData basePlayer, PlayerData materialPlayer, ConstPassiveSkill selectedPassive = null )
	{
		mode = Mode.SuccessionBasePlayer;

		modeParam_Player = basePlayer;
		modeParam_MaterialPlayer = materialPlayer;
		modeParam_selectedPassive = selectedPassive;
		HaveCommonJobFilter = true;
		
		SetSettings( ClientSettingData.E_SORT_KIND.ePlayerSuccession );
	}

	/// <summary>
	/// Same inputs as the base selection, but used from the material side. isEnabled accepts a
	/// material only if it brings a passive the base lacks.
	/// </summary>
	public void SetMode_SuccessionMaterialPlayer( PlayerData basePlayer, PlayerData materialPlayer, ConstPassiveSkill selectedPassive = null )
	{
		mode = Mode.SuccessionMaterialPlayer;

		modeParam_Player = basePlayer;
		modeParam_MaterialPlayer = materialPlayer;
		modeParam_selectedPassive = selectedPassive;
		HaveCommonJobFilter = true;
		
		SetSettings( ClientSettingData.E_SORT_KIND.ePlayerSuccessionMaterial );
	}

	/// <summary>
	/// Succession-assist selection. The preselection is filtered as in training.
	/// </summary>
	public void SetMode_SuccessionAssistPlayer( PlayerData basePlayer, PlayerData materialPlayer, PlayerData[] selectedPlayer, int nMaterialPassiveIndex	)
	{
		mode = Mode.SuccessionAssistPlayer;

		modeParam_Player = basePlayer;
		modeParam_MaterialPlayer = materialPlayer;
		HaveCommonJobFilter = true;
		
		SetSettings( ClientSettingData.E_SORT_KIND.ePlayerSuccessionAssist );

		
		// 強制選択プレイヤー
		if( selectedPlayer != null ){
		
			List< PlayerData > listPlayerData = new List< PlayerData >();
			foreach( var item in selectedPlayer )
			{
				if( item != null && isAdd( item ) == true && isItemAdd( item ) == true ){
					listPlayerData.Add( item );
				}
			}
			modeParam_PlayerList = listPlayerData.ToArray();
		}
		else{
			modeParam_PlayerList = null;
		}
		// Which of the material's passives the chance preview in RefreshSuccessionAssistParam
		// uses.
		modeParam_Param = nMaterialPassiveIndex;
		ClearSavedItems();
		

		// Matches the fixed "n/5" counter written in UpdateListItemFinish and OnSelectedItem.
		nMaxSelect = 5;


		// Looked up without the cache and activated with the assist panel.
		gameObject.FindFromNameInChild( "Decide", int.MaxValue ).SetActive( true );
		objSuccessionAssist.SetActive( true );
	}

	public void SetMode_ReisoBasePlayer( PlayerData basePlayer )
	{
		mode = Mode.ReisoBasePlayer;
		
		modeParam_Player = basePlayer;
		HaveCommonJobFilter = true;

		SetSettings( ClientSettingData.E_SORT_KIND.eReisoBasePlayer );
	}
	
	/// <summary>
	/// The high-enlighten flag is read once here to choose the settings key. isAdd and isItemAdd
	/// read it again for each row.
	/// </summary>
	public void SetMode_EnlightenBasePlayer( PlayerData basePlayer, PlayerData[] materialPlayer )
	{
		bool bEnlightenHighMode = GameWorkData.Instance.bEnteredHighEnlightenEntrance;
		mode = Mode.EnlightenBasePlayer;

		modeParam_Player = basePlayer;
		HaveCommonJobFilter = true;
		
		SetSettings( bEnlightenHighMode ? ClientSettingData.E_SORT_KIND.ePlayerHighEnlighten : ClientSettingData.E_SORT_KIND.ePlayerEnlighten );
	}

	/// <summary>
	/// Unlike training and promotion, the passed materials become the preselection without
	/// filtering. nMaxSelect is 5 and the enlighten preview panel is activated.
	/// </summary>
	public void SetMode_EnlightenMaterialPlayer( PlayerData basePlayer, PlayerData[] materialPlayer )
	{
		bool bEnlightenHighMode = GameWorkData.Instance.bEnteredHighEnlightenEntrance;
		mode = Mode.EnlightenMaterialPlayer;

		modeParam_Player = basePlayer;
		modeParam_PlayerList = materialPlayer;
		HaveCommonJobFilter = true;
		
		nMaxSelect = 5;
		
		SetSettings( bEnlightenHighMode ? ClientSettingData.E_SORT_KIND.ePlayerHighEnlightenMaterial : ClientSettingData.E_SORT_KIND.ePlayerEnlightenMaterial );

		objEnlighten.SetActive( true );
	}


	/// <summary>
	/// Reset target selection. isEnabled refuses players that are still in their starting state.
	/// </summary>
	public void SetMode_PlayerResetBasePlayer( PlayerData basePlayer )
	{
		mode = Mode.PlayerResetPlayer;
		
		modeParam_Player = basePlayer;
		HaveCommonJobFilter = true;

		
		SetSettings( ClientSettingData.E_SORT_KIND.ePlayerResetPlayer );

	}


	/// <summary>
	/// Class-change target selection. isItemAdd hides the common job, and the base's decide object
	/// is destroyed.
	/// </summary>
	public void Set_Mode_ClassChangePlayer()
	{
		mode = Mode.ClassChangePlayer;

		SetSettings( ClientSettingData.E_SORT_KIND.eSelectClassChangePlayer );
		Destroy( objectDecide );
	}


	/// <summary>
	/// Forced-event entry. nMaxSelect is set before anything else, then every owned player in the
	/// PrevEntered state is preselected, in roster order.
	/// </summary>
	public void SetMode_ForceEventEntry( int nSelectLimit )
	{
		nMaxSelect = nSelectLimit;

		mode = Mode.ForceEventEntryPlayer;

		SetSettings( ClientSettingData.E_SORT_KIND.eForceEntryPlayer );
		modeParam_PlayerList = System.Array.FindAll(
			GameData.Instance.playerData,
			( PlayerData x ) => {
				return x != null && x.eForceState == PlayerData.ForceEventState.PrevEntered;
			}
		);
		
		// The preselection is cut to the limit: with 7 such players and a limit of 5, only the
		// first five by roster position are kept.
		if( nMaxSelect < modeParam_PlayerList.Length )
		{
			PlayerData[] tempList = modeParam_PlayerList;

			modeParam_PlayerList = new PlayerData[ nMaxSelect ];
			System.Array.Copy( tempList, modeParam_PlayerList, nMaxSelect );
		}
		// Unlike the other modes, the preselection is pushed into the base's saved selection
		// rather than cleared from it, so deselect-all has to clear both.
		AddSavedItems( modeParam_PlayerList );

		if( objDeselectAll != null ) objDeselectAll.SetActive( true );
		isAutoFinish = false;

		Hook_HelpMessage();
	}

	/// <summary>
	/// Display-only list of a dungeon's expedition bonus characters. The sort UI and owned-count
	/// header are hidden and the Back button is shown. GetItemNum and GetItemData read from the
	/// GameWorkData cache built here instead of the owned roster.
	/// </summary>
	public void SetMode_DisplayExpeditionBonusPlayer( int nDungeonID )
	{
		mode = Mode.ExpeditionBonusPlayer;

		// 不要な部品は無効化。タイトル以外
		objectSort.SetActive( false );
		objHave.SetActive( false );
		objTitle.SetActive( true );
		objTitle.ChangeText( "遠征ボナース" );

		// 遠征ボーナスキャラ用にキャッシュを作成・前に生成していたらスキップ
		if( GameWorkData.Instance.tempExpeditionBonusPlayersDungeonID != nDungeonID
			|| GameWorkData.Instance.tempExpeditionBonusPlayers == null ){
			// The cache is rebuilt only when the dungeon changes or no list exists yet, so
			// reopening for the same dungeon reuses the earlier PlayerData objects.
			GameWorkData.Instance.tempExpeditionBonusPlayersDungeonID = nDungeonID;
			GameWorkData.Instance.tempExpeditionBonusPlayers = new List< PlayerData >();

			ExpeditionBonusCharacter[] bonusCharactersForDungeonItem = GameWorkData.Instance.expedition.GetBonusCharacterForDungeon( nDungeonID ).ToArray();
			foreach( var item in bonusCharactersForDungeonItem )
			{
				ConstPlayerData aConstPlayer = ConstData.Instance.playerData[item.nPlayerID];
				// Both sides are cast to ConstBaseData, so the null test uses that type's ==
				// operator. Characters with no catalogue entry are left out. Each kept PlayerData
				// carries only its catalogue data.
				if( (aConstPlayer as ConstBaseData) != (null as ConstBaseData) )
				{
					PlayerData aPlayerData = new PlayerData();
					aPlayerData.playerData = aConstPlayer;
					GameWorkData.Instance.tempExpeditionBonusPlayers.Add( aPlayerData );
				}
			}
		}

		isShowOnly = true;
		isAutoFinish = true;
		objBack.SetActive( true );
	}



	/// <summary>
	/// Row filter used when the list is built; a null item passes. The last trained player skips
	/// every filter while useLastPlayerTrained is set, except in enlighten-material mode. Otherwise
	/// each filter is a bit test, and a value of zero or less turns that filter off. The job mask
	/// is the exception and is always applied.
	/// </summary>
	protected override bool isAdd( PlayerData item )
	{
		if( item != null )
		{
			// 最後に鍛錬をしたプレイヤーはフィルターを無視して表示する
			if( GameWorkData.Instance.trainingWorkData != null &&
				GameWorkData.Instance.trainingWorkData.useLastPlayerTrained &&
				GameWorkData.Instance.trainingWorkData.lastPlayerTrained != null &&
				item.uniqueID == GameWorkData.Instance.trainingWorkData.lastPlayerTrained.uniqueID &&
				mode != Mode.EnlightenMaterialPlayer ) {
				return true;
			
			}
			
			// フィルターの結果必要ない武将は採用しない

			SelectDlgBase<PlayerFrameSN_ListItem, PlayerData>.SelectDlgSettings	filterSetting = GetSettings();

			// 職業番号のビット確認
			if( (1 << (item.job.nType - 1) & filterSetting.nNarrowType) == 0 )
			{
				// Job type 3 tests bit 4 (1 << 2), so with mask 15 types 1–4 pass. A cleared bit
				// rejects the row.
				return false;
			}

			// レアリティ
			if( filterSetting.nRarities > 0 ){
				// A player of rarity 4 tests bit 8 against nRarities.
				if( ( ( 1 << (item.nRare - 1) ) & filterSetting.nRarities ) == 0 ) return false;
			}
			
			// 所属 
			if( filterSetting.bPowerSet == true )
			{
				// The BitArray is indexed by nPower, and only when bPowerSet was derived as true.
				if( filterSetting.baPowers[ item.nPower ] != true )
				{
					return false;
				}
			}
			
			// 特性
			if( filterSetting.nPassiveID > 0 ){
				bool bHitFlag = false;
				// Only passive slots 0–4 are scanned, and ids of 0 or less never match.
				for( int aIndex = 0; aIndex < 5; ++aIndex ){
					if( ( item.passive[ aIndex ].id > 0 )&&( item.passive[ aIndex ].id == filterSetting.nPassiveID ) ){
						bHitFlag = true;
						break;
					}
				}
				if( bHitFlag == false ){
					return false;
				}
			}
			
			// レベル範囲
			if( filterSetting.nLevelRange > 0 ){

				// 10レベルごとのビット
				int nLevelConfig = ( item.nLevel - 1 ) / 10;
				// Levels group in tens: 1–10 give bit 1, 11–20 bit 2, and level 35 gives (34 / 10)
				// = 3, so bit 8.
				nLevelConfig = 1 << nLevelConfig;

				if( ( nLevelConfig & filterSetting.nLevelRange ) == 0 )
				{
					return false;
				}
			}
			
			// 性別
			if( filterSetting.nSex > 0 ){
				// nSex 1 rejects female players and 2 rejects male players. A player flagged as
				// neither passes both.
				if( (filterSetting.nSex == 1 && item.isFemale == true) ||
					(filterSetting.nSex == 2 && item.isMale == true ) ){
					return false;
				}
			}

			// 昇格選択の場合は、素材プレイヤーになれるものしか映さない。
			if( mode == Mode.PromoteFoodPlayer ){
				// Promotion keeps only characters listed as materials for the promotion entry
				// chosen in GameWorkData. A missing entry hides every row.
				int nPlayerPromoteSelectID = GameWorkData.Instance.nPlayerPromoteSelectID;
				ConstPlayerPromote playerPromote = ConstData.Instance.playerPromote[ nPlayerPromoteSelectID ];
				if( (ConstBaseData)null == (ConstBaseData)playerPromote ) return false;

				if( playerPromote.IsExistsMaterialPlayerID( item.id ) == false ){
					return false;
				}
			}

			// 開眼の種類で対象を絞る
			if( mode == Mode.EnlightenBasePlayer && GameData.Instance.serverDefineData.IsOpenHighEnlighten() ){
				// Applies only while the server has high enlightenment open. The high entrance
				// keeps players at or above HIGH_ENLIGHT_BORDER, and the normal entrance keeps
				// those below it.
				if( GameWorkData.Instance.bEnteredHighEnlightenEntrance ){
					if( item.nEnlighten < EnlightenFunc.HIGH_ENLIGHT_BORDER ){
						return false;
					}
				} else if( EnlightenFunc.HIGH_ENLIGHT_BORDER <= item.nEnlighten ){
					return false;
				}
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Decides whether a row can be picked and, if not, which localized reason it shows. text stays
	/// null when the row is enabled. Checks run in order, and the first failure supplies the
	/// reason. Outside the owned-list view, a player on an active expedition is refused before any
	/// mode check, unless this dialog is itself for the expedition formation.
	/// </summary>
	protected override bool isEnabled( PlayerData player, out string text )
	{

		text = null;

		// 所持一覧以外では遠征中を除外
		if( mode != Mode.ShowHavePlayer && GameWorkData.Instance.expedition != null && GameWorkData.Instance.expedition.onExpedition() && !GameWorkData.Instance.isExpeditionFormation )
		{
			if( GameWorkData.Instance.expedition.isExpeditionPlayer( player ) ){
				text = StringExtension.Localize( "遠征中" );
				return false;
			}
		}


		switch( mode )
		{
			// Lineup membership is checked before cost. A cost-7 player against a budget of 6 is
			// refused.
			case Mode.ChangePlayer:
			{
				if( player != null ){
					if( BattlePlayerDataExtension.isSet( modeParam_NowPlayerList, player ) == true ){
						text = StringExtension.Localize( "配置中" );
						return false;
					}
					
					if( modeParam_CostRemain < player.nCost ){
						text = StringExtension.Localize( "コスト不足" );
						return false;
					}
				}
			}
			break;
			
			case Mode.LevelupPlayer:
			{
				if( player != null ){
					// This pair recurs across modes: an enabled first passive slot with a positive
					// flag, or power 47, refuses the player under that mode's label.
					if( player.isEnablePassive( 0, 0 ) == true && player.passive[ 0 ].flag > 0 )
					{
						text = StringExtension.Localize( "訓練不可" );
						return false;
					}
					if( player.nPower == 47 )
					{
						text = StringExtension.Localize( "訓練不可" );
						return false;
					}
					// Refused at the level cap when the potential cap is set and not above the
					// current cap, or when the cap is already 100 or more. Level 80/80 with
					// potential 80 is refused; level 80/80 with potential 90 stays selectable.
					if( ( player.nLevel >= player.nMaxLevel && player.nPotentialMaxLevel > 0 && player.nPotentialMaxLevel <= player.nMaxLevel ) ||
						( player.nLevel >= player.nMaxLevel && player.nMaxLevel >= 100 ) )
					{
						text = StringExtension.Localize( "レベル最大" );
						return false;
					}
				}
			}
			break;
			
			case Mode.LevelupFoodPlayer:
			{
				// Checks a material against the training target. Placement in any usable formation
				// and being the leader are checked first.
				if( modeParam_Player != null && player != null ){
					int aIndex	=	0;
					for( aIndex = 0; aIndex < GameData.Instance.formationData.Length; ++aIndex )
					{
						if( GameData.Instance.FormationIndexUsable(aIndex) == false ) continue;
						if( GameData.Instance.formationData[ aIndex ] != null &&
							GameData.Instance.formationData[ aIndex ].isSet( player ) == true )
						{
							text = StringExtension.Localize( "配置中" );
							return false;
						}

					}

					if( player.uniqueID == GameData.Instance.selfData.nLeader )
					{
						text = StringExtension.Localize( "リーダー武将" );
						return false;
					}

					// Totals of the material's max-level effects. The SP total is read in two
					// parts: value % 100 must equal the target's nIncMaxLvSpPSkillPower, and value
					// / 100 is compared with the target's cap. A total of 9003 gives key 3 and
					// level 90.
					int effectMaxLevelUpValue = ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList(PassiveSkillEffectID.IncreaseMaxLevel) );
					int effectMaxLevelUpValueSP = ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList(PassiveSkillEffectID.IncreaseMaxLevelSp) );
					// When the target sits at a cap below 100, this block runs unless the material
					// is the same character (same_id) and nAddMaxLevel is under 20. Without an SP
					// power on the target, a normal effect not above the cap refuses the material:
					// a material with no effect on a 60/60 target is refused.
					if( modeParam_Player.nLevel >= modeParam_Player.nMaxLevel && modeParam_Player.nMaxLevel < 100 )
					{
						// 同一人物
						if( modeParam_Player.same_id != player.same_id ||
							( modeParam_Player.same_id == player.same_id && modeParam_Player.nAddMaxLevel >= 20 ) )
						{
							// With an SP power on the target, a wrong key, or a level part not
							// above the current cap, refuses the material.
							if( ( modeParam_Player.nIncMaxLvSpPSkillPower <= 0 && effectMaxLevelUpValue <= modeParam_Player.nMaxLevel )
								|| ( modeParam_Player.nIncMaxLvSpPSkillPower > 0 && effectMaxLevelUpValueSP % 100 != modeParam_Player.nIncMaxLvSpPSkillPower && effectMaxLevelUpValueSP > 0 )
								|| ( modeParam_Player.nIncMaxLvSpPSkillPower > 0 && effectMaxLevelUpValueSP / 100 <= modeParam_Player.nMaxLevel && effectMaxLevelUpValueSP / 100 > 0 && effectMaxLevelUpValueSP > 0 ) ) {
								text = StringExtension.Localize( "指南不可" );
								return false;
							}
						}
					}
					// Once the target's cap equals its potential cap, any material carrying a
					// max-level effect of the kind that matches the target is refused.
					if( modeParam_Player.nPotentialMaxLevel > 0 && modeParam_Player.nPotentialMaxLevel == modeParam_Player.nMaxLevel )
					{
						if( ( modeParam_Player.nIncMaxLvSpPSkillPower <= 0 && effectMaxLevelUpValue > 0 )
							|| ( modeParam_Player.nIncMaxLvSpPSkillPower > 0 && effectMaxLevelUpValueSP > 0 ) ) {
							text = StringExtension.Localize( "指南不可" );
							return false;
						}
					}
				

					// SP keys must match at any level: an SP material with key 3 is refused for a
					// target with key 5, and any SP material is refused for a target without an SP
					// power.
					if( modeParam_Player.nIncMaxLvSpPSkillPower > 0 ) {
						if( effectMaxLevelUpValueSP > 0 && effectMaxLevelUpValueSP % 100 != modeParam_Player.nIncMaxLvSpPSkillPower ) {
							text = StringExtension.Localize( "指南不可" );
							return false;
						}
					} else if( modeParam_Player.nIncMaxLvSpPSkillPower <= 0 && effectMaxLevelUpValueSP > 0 ) {
						text = StringExtension.Localize( "指南不可" );
						return false;
					}
					
					// A non-zero power-restriction total names the only nPower the target may
					// have.
					int effectPowerRestriction = ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList(PassiveSkillEffectID.PowerRestriction) );
					if ( effectPowerRestriction > 0 && effectPowerRestriction != modeParam_Player.nPower ) {
						text = StringExtension.Localize( "指南不可" );
						return false;//比較するプレイヤーに指定があり、かつ違うなら拒否
					}
					
					
					// 保護
					if( player.isProtect == true ){
						text = StringExtension.Localize( "保護中" );
						return false;
					}
					if( player.eForceState == PlayerData.ForceEventState.Entered )
					{
						text = StringExtension.Localize( "強行戦中" );
						return false;
					}
				}
			}
			break;

			case Mode.EquipPlayer:
			{
			}
			break;

			case Mode.SellPlayer:
			{
				// Selling refuses players that are placed, the leader, protected or entered in a
				// forced battle, checked in that order.
				if( player != null ){
					int aIndex	=	0;
					for( aIndex = 0; aIndex < GameData.Instance.formationData.Length; ++aIndex )
					{
						if( GameData.Instance.FormationIndexUsable(aIndex) == false ) continue;
						if( GameData.Instance.formationData[ aIndex ] != null &&
							GameData.Instance.formationData[ aIndex ].isSet( player ) == true )
						{
							text = StringExtension.Localize( "配置中" );
							return false;
						}
					}

					if( player.uniqueID == GameData.Instance.selfData.nLeader )
					{
						text = StringExtension.Localize( "リーダー武将" );
						return false;
					}
					
					// 保護
					if( player.isProtect == true ){
						text = StringExtension.Localize( "保護中" );
						return false;
					}
					if( player.eForceState == PlayerData.ForceEventState.Entered )
					{
						text = StringExtension.Localize( "強行戦中" );
						return false;
					}
				}
			}
			break;

			case Mode.SetLeader:
			{
				if( player != null ){
					if( player.uniqueID == GameData.Instance.selfData.nLeader )
					{
						text = StringExtension.Localize( "リーダー武将" );
						return false;
					}
				}
			}
			break;
			
			case Mode.SuccessionBasePlayer:
			{
				if( player != null ){
					// A base needs an enabled first passive slot and a non-zero nMaxPassive.
					if( player.isEnablePassive( 0, 0 ) == true && player.passive[ 0 ].flag > 0 )
					{
						text = StringExtension.Localize( "継承不可" );
						return false;
					}
					if( player.nPower == 47 )
					{
						text = StringExtension.Localize( "継承不可" );
						return false;
					}
				
					if( player.nMaxPassive == 0 || !player.isEnablePassive( 0, 0 ) )
					{
						text = StringExtension.Localize( "特性枠なし" );
						return false;
					}

					// With a chosen passive, a base already holding that id in its first
					// nMaxPassive slots is refused.
					if( modeParam_selectedPassive != null )
					{
						for( int nI = 0; nI < player.nMaxPassive; nI++ )
						{
							if( player.passive[ nI ] != null && player.passive[ nI ].id == modeParam_selectedPassive.id )
							{
								text = StringExtension.Localize( "同特性のみ" );
								return false;
							}
						}
					}
				}
			}
			break;

			case Mode.SuccessionMaterialPlayer:
			{
				if( player != null ){
					
					int aIndex	=	0;
					for( aIndex = 0; aIndex < GameData.Instance.formationData.Length; ++aIndex )
					{
						if( GameData.Instance.FormationIndexUsable(aIndex) == false ) continue;
						if( GameData.Instance.formationData[ aIndex ] != null &&
							GameData.Instance.formationData[ aIndex ].isSet( player ) == true )
						{
							text = StringExtension.Localize( "配置中" );
							return false;
						}
					}
					
					// The material must have at least one passive before the protection, leader
					// and overlap checks run.
					if( player.isHasPassive() != true )
					{
						text = StringExtension.Localize( "特性なし" );
						return false;
					}
					
					// 保護
					if( player.isProtect == true ){
						text = StringExtension.Localize( "保護中" );
						return false;
					}
					
					// リーダー状態
					if( player.uniqueID == GameData.Instance.selfData.nLeader )
					{
						text = StringExtension.Localize( "リーダー武将" );
						return false;
					}
					
					if( modeParam_Player != null )
					{
						// bCheck becomes true on the first enabled material passive that appears
						// in none of the base's first nMaxPassive slots. Material {4,9} against
						// base {4,7} passes through 9; material {4} against base {4,7} is refused.
						bool bCheck = false;
						for( aIndex = 0; aIndex < player.nMaxPassive; ++aIndex ){
							if ( player.isEnablePassive( aIndex, 0 ) && player.passive[aIndex].id > 0 )
							{
								bool bFlag = true;
								for (int k = 0; k < modeParam_Player.nMaxPassive; ++k)
								{
									if (player.passive[aIndex].id == modeParam_Player.passive[k].id)
									{
										bFlag = false;
										break;
									}
								}
								
								if (bFlag)
								{
									bCheck = true;
									break;
								}
							}
						}
						if (!bCheck)
						{
							text = StringExtension.Localize( "同特性のみ" );
							return false;
						}
					}

					if( player.eForceState == PlayerData.ForceEventState.Entered )
					{
						text = StringExtension.Localize( "強行戦中" );
						return false;
					}
				}
			}
			break;

			case Mode.SuccessionAssistPlayer:
			{
				if( player != null ){
					int aIndex	=	0;
					for( aIndex = 0; aIndex < GameData.Instance.formationData.Length; ++aIndex )
					{
						if( GameData.Instance.FormationIndexUsable(aIndex) == false ) continue;
						if( GameData.Instance.formationData[ aIndex ] != null &&
							GameData.Instance.formationData[ aIndex ].isSet( player ) == true )
						{
							text = StringExtension.Localize( "配置中" );
							return false;
						}
					}
					
					// 保護
					if( player.isProtect == true ){
						text = StringExtension.Localize( "保護中" );
						return false;
					}
					
					// リーダー状態
					if( player.uniqueID == GameData.Instance.selfData.nLeader )
					{
						text = StringExtension.Localize( "リーダー武将" );
						return false;
					}
					
					
					// A material with a succession-rate effect skips the block below. Otherwise a
					// positive total across the other listed effects, or power 47, refuses it. The
					// forced-battle check still applies in both cases.
					bool isEnablePassive = false;//継承率上昇特性があれば選択可能とする

					int nEffect = ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList(PassiveSkillEffectID.IncreaseSucceedPassiveRate) );
					if( nEffect > 0 ) {
						isEnablePassive = true;
					}
					nEffect = 0;

					if ( isEnablePassive == false ) {
						nEffect += ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList(PassiveSkillEffectID.IncreaseGivenExp) );
						nEffect += ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList(PassiveSkillEffectID.IncreaseMaxLevel) );
						nEffect += ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList(PassiveSkillEffectID.IncreaseMaxLevelSp) );
						nEffect += ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList(PassiveSkillEffectID.IncreaseGivenCredit) );
						nEffect += ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList(PassiveSkillEffectID.IncreaseMagatama) );
						nEffect += ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList(PassiveSkillEffectID.IncreaseEnlighten) );
						nEffect += ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList(PassiveSkillEffectID.IncreaseHighEnlighten) );
						
						if( nEffect > 0 )
						{
							text = StringExtension.Localize( "師範不可" );
							return false;
						}
						
						if( player.nPower == 47 )
						{
							text = StringExtension.Localize( "師範不可" );
							return false;
						}
					}
					
					if( player.eForceState == PlayerData.ForceEventState.Entered )
					{
						text = StringExtension.Localize( "強行戦中" );
						return false;
					}
				}
			}
			break;

			case Mode.ClassChangePlayer:
			{
				if( player != null ){
					// Refused when the rank is 1 or less and no job grade exists at rank + 1.
					// Ranks above 1 skip this lookup.
					if( player.nJobRank <= 1 &&
						(ConstBaseData)ConstData.Instance.jobGrade[player.nJobRank + 1] == (ConstBaseData)null )
					{
						text = StringExtension.Localize( "変更先なし" );
						return false;
					}

					if( player.isEnablePassive( 0, 0 ) == true && player.passive[ 0 ].flag > 0 )
					{
						text = StringExtension.Localize( "選択不可" );
						return false;
					}

					if( player.nPower == 47 )
					{
						text = StringExtension.Localize( "選択不可" );
						return false;
					}
				}
			}
			break;

			case Mode.EnlightenBasePlayer:
			{
				if( player != null ){
					if( player.isEnablePassive( 0, 0 ) == true && player.passive[ 0 ].flag > 0 )
					{
						text = StringExtension.Localize( "開眼不可" );
						return false;
					}

					if( player.nPower == 47 )
					{
						text = StringExtension.Localize( "開眼不可" );
						return false;
					}
					// The base must have reached its rarity's enlightenLevelReq.
					if( player.nLevel < player.rare.enlightenLevelReq )
					{
						text = StringExtension.Localize( "レベル不足" );
						return false;
					}
				}
			}
			break;

			case Mode.EnlightenMaterialPlayer:
			{
				if( player != null ){
					
					int aIndex	=	0;
					for( aIndex = 0; aIndex < GameData.Instance.formationData.Length; ++aIndex )
					{
						if( GameData.Instance.FormationIndexUsable(aIndex) == false ) continue;
						if( GameData.Instance.formationData[ aIndex ] != null &&
							GameData.Instance.formationData[ aIndex ].isSet( player ) == true )
						{
							text = StringExtension.Localize( "配置中" );
							return false;
						}
					}
					
					
					// 保護
					if( player.isProtect == true ){
						text = StringExtension.Localize( "保護中" );
						return false;
					}
					
					// リーダー状態
					if( player.uniqueID == GameData.Instance.selfData.nLeader )
					{
						text = StringExtension.Localize( "リーダー" );
						return false;
					}
					
					if( player.nLevel < player.rare.enlightenLevelReq )
					{
						text = StringExtension.Localize( "レベル不足" );
						return false;
					}
					
					if( modeParam_Player != null )
					{
						// An empty string from GetDisableEnlightenReason means no objection; any
						// other string becomes the row's text as it is.
						string strReason = EnlightenFunc.GetDisableEnlightenReason( modeParam_Player, player );
						if( strReason != string.Empty )
						{
							text = strReason;
							return false;
						}
						
						// 開眼上昇効果の付与されている同レアリティの素材であれば以下は無視してよい。
						int nEffect = ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList(PassiveSkillEffectID.IncreaseEnlighten) );
						nEffect += ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList(PassiveSkillEffectID.IncreaseHighEnlighten) );
						// The rules below are skipped only for a material that has an enlighten or
						// high-enlighten effect and the same rarity as the base.
						if( nEffect <= 0 || player.nRare != modeParam_Player.nRare )
						{
							if( player.isEnablePassive( 0, 0 ) == true && player.passive[ 0 ].flag > 0 )
							{
								text = StringExtension.Localize( "指南不可" );
								return false;
							}
							
							if( player.nPower == 47 )
							{
								text = StringExtension.Localize( "指南不可" );
								return false;
							}
							// A base of rarity 3 or higher needs a material of equal rarity. A
							// lower-rarity base needs the same character id, so a rarity-2 base
							// accepts only copies of itself.
							if( modeParam_Player.nRare >= 3 )
							{
								if( player.nRare != modeParam_Player.nRare )
								{
									text = StringExtension.Localize( "指南不可" );
									return false;
								}
							}
							else if( player.id != modeParam_Player.id )
							{
								text = StringExtension.Localize( "指南不可" );
								return false;
							}
						}

					}
					
					if( player.eForceState == PlayerData.ForceEventState.Entered )
					{
						text = StringExtension.Localize( "強行戦中" );
						return false;
					}
				}
			}
			break;

			case Mode.PlayerResetPlayer:
			{
				if( player != null ){
					
					if( player.isEnablePassive( 0, 0 ) == true && player.passive[ 0 ].flag > 0 )
					{
						text = StringExtension.Localize( "初期化不可" );
						return false;
					}
					
					if( player.nPower == 47 )
					{
						text = StringExtension.Localize( "初期化不可" );
						return false;
					}
					
					// A player still in its starting state is refused because there is nothing to
					// reset: level 1, no enlightenment, the first three passives equal to
					// basePassive, and no reiso points.
					if( player.nLevel == 1 					   &&
					   player.nEnlighten == 0				   &&
					   player.passive[0].id == player.basePassive[0] &&
					   player.passive[1].id == player.basePassive[1] &&
					   player.passive[2].id == player.basePassive[2] &&
					   player.nReisoHP      == 0				   &&
					   player.nReisoSpd     == 0				   &&
					   player.nReisoStr     == 0
					   )
					{
						text = StringExtension.Localize( "初期化不可" );
						return false;
					}
					// 保護
					if( player.isProtect == true ){
						text = StringExtension.Localize( "保護中" );
						return false;
					}
					
				}
			}
			break;

			case Mode.ReisoBasePlayer:
			{
				if( player != null )
				{
					if( player.isEnablePassive( 0, 0 ) == true && player.passive[ 0 ].flag > 0 )
					{
						text = StringExtension.Localize( "強化不可" );
						return false;
					}
					
					if( player.nPower == 47 )
					{
						text = StringExtension.Localize( "強化不可" );
						return false;
					}
					// Refused only when all three reiso stats are 10 or more; 10/10/9 stays
					// selectable.
					if( player.nReisoHP >= 10 &&
					    player.nReisoStr >= 10 &&
					    player.nReisoSpd >= 10 )
					{
						text = StringExtension.Localize( "強化最大" );
						return false;
					}
				}
			}
			break;


			case Mode.PromoteFoodPlayer:
			{
				// Promotion materials get the same placement, leader, protection and forced-battle
				// checks as the other material modes.
				if( player != null ){
					int aIndex	=	0;
					for( aIndex = 0; aIndex < GameData.Instance.formationData.Length; ++aIndex )
					{
						if( GameData.Instance.FormationIndexUsable(aIndex) == false ) continue;
						if( GameData.Instance.formationData[ aIndex ] != null &&
							GameData.Instance.formationData[ aIndex ].isSet( player ) == true )
						{
							text = StringExtension.Localize( "配置中" );
							return false;
						}
					}
					// リーダー状態
					if( player.uniqueID == GameData.Instance.selfData.nLeader )
					{
						text = StringExtension.Localize( "リーダー武将" );
						return false;
					}
				
					// 保護
					if( player.isProtect == true ){
						text = StringExtension.Localize( "保護中" );
						return false;
					}
					if( player.eForceState == PlayerData.ForceEventState.Entered )
					{
						text = StringExtension.Localize( "強行戦中" );
						return false;
					}
				}
			}
			break;
		}

		
		// ShowHavePlayer, ForceEventEntryPlayer, ExpeditionBonusPlayer, None and the empty
		// EquipPlayer case reach here with no checks of their own. Every mode except
		// ShowHavePlayer has first passed the expedition check.
		return true;
	}
	
	/// <summary>
	/// Returns true with a role label for the partner of the current operation: the training
	/// target, the succession base or material, or the enlighten base. Other modes and null players
	/// return false with null text.
	/// </summary>
	protected override bool isAlreadySelected( PlayerData player, out string text )
	{
		text = null;
		if( player != null )
		{
			switch( mode )
			{
				case Mode.LevelupFoodPlayer:
				{
					if( player == modeParam_Player ){
						text = StringExtension.Localize( "訓練武将" );
						return true;
					}
				}
				break;
				
				case Mode.SuccessionBasePlayer:
				{
					if( player == modeParam_MaterialPlayer ){
						text = StringExtension.Localize( "師範武将" );
						return true;
					}
				}
				break;
				
				case Mode.SuccessionMaterialPlayer:
				{
					if( player == modeParam_Player ){
						text = StringExtension.Localize( "継承先武将" );
						return true;
					}
				}
				break;
				
				case Mode.SuccessionAssistPlayer:
				{
					if( player == modeParam_Player ){
						text = StringExtension.Localize( "継承先武将" );
						return true;
					}
					if( player == modeParam_MaterialPlayer ){
						text = StringExtension.Localize( "師範武将" );
						return true;
					}
				}
				break;
				
				case Mode.EnlightenMaterialPlayer:
				{
					if( player == modeParam_Player ){
						text = StringExtension.Localize( "修行先武将" );
						return true;
					}
				}
				break;
			}
		}
		return false;
	}


	/// <summary>
	/// Returns true with a status label for rows in the base-selection and owned-list modes. The
	/// material modes listed at the end return false. The labels are checked in order, and the
	/// first match wins.
	/// </summary>
	protected override bool isShowNormalText( PlayerData player, out string text )
	{
		text = null;

		switch( mode )
		{
			case Mode.ShowHavePlayer:
			{
				if( player != null )
				{
					// Only the owned-list view shows the expedition label here, because isEnabled
					// skips its expedition check for this mode.
					if( GameWorkData.Instance.expedition != null && GameWorkData.Instance.expedition.onExpedition() && GameWorkData.Instance.isExpeditionFormation == false ){
						if( GameWorkData.Instance.expedition.isExpeditionPlayer( player ) ){
							text = StringExtension.Localize( "遠征中" );
							return true;
						}
					}
					{
						int aIndex	=	0;
						for( aIndex = 0; aIndex < GameData.Instance.formationData.Length; ++aIndex )
						{
							if( GameData.Instance.FormationIndexUsable(aIndex) == false ) continue;
							if( GameData.Instance.formationData[ aIndex ] != null &&
								GameData.Instance.formationData[ aIndex ].isSet( player ) == true )
							{
								text = StringExtension.Localize( "配置中" );
								return true;
							}
						}
					}
				
					if( player.eForceState == PlayerData.ForceEventState.Entered )
					{
						text = StringExtension.Localize( "強行戦中" );
						return true;
					}
					return false;
				}
			}
			break;
			
			case Mode.LevelupPlayer:
			{
				// The last-trained marker takes priority over the placement and forced-battle
				// labels.
				if( player != null ){

					// 最後に鍛錬をしたプレイヤーには前回選択マークをつける
					if( GameWorkData.Instance.trainingWorkData != null &&
						GameWorkData.Instance.trainingWorkData.useLastPlayerTrained &&
						GameWorkData.Instance.trainingWorkData.lastPlayerTrained != null &&
						player.uniqueID == GameWorkData.Instance.trainingWorkData.lastPlayerTrained.uniqueID ) {
						text = StringExtension.Localize( "前回選択" );
						return true;
					}

					int aIndex	=	0;
					for( aIndex = 0; aIndex < GameData.Instance.formationData.Length; ++aIndex )
					{
						if( GameData.Instance.FormationIndexUsable(aIndex) == false ) continue;
						if( GameData.Instance.formationData[ aIndex ] != null &&
							GameData.Instance.formationData[ aIndex ].isSet( player ) == true )
						{
							text = StringExtension.Localize( "配置中" );
							return true;
						}
					}

					if( player.eForceState == PlayerData.ForceEventState.Entered )
					{
						text = StringExtension.Localize( "強行戦中" );
						return true;
					}
					return false;
				}
			}
			break;
			
			
			case Mode.SuccessionBasePlayer:
			{
				if( player != null ){
					
					// 最後に鍛錬をしたプレイヤーには前回選択マークをつける
					if( GameWorkData.Instance.trainingWorkData != null &&
						GameWorkData.Instance.trainingWorkData.useLastPlayerTrained &&
						GameWorkData.Instance.trainingWorkData.lastPlayerTrained != null &&
						player.uniqueID == GameWorkData.Instance.trainingWorkData.lastPlayerTrained.uniqueID ) {
						text = StringExtension.Localize( "前回選択" );
						return true;
					}
					
					int aIndex	=	0;
					for( aIndex = 0; aIndex < GameData.Instance.formationData.Length; ++aIndex )
					{
						if( GameData.Instance.FormationIndexUsable(aIndex) == false ) continue;
						if( GameData.Instance.formationData[ aIndex ] != null &&
							GameData.Instance.formationData[ aIndex ].isSet( player ) == true )
						{
							text = StringExtension.Localize( "配置中" );
							return true;
						}
					}
					
					if( player.eForceState == PlayerData.ForceEventState.Entered )
					{
						text = StringExtension.Localize( "強行戦中" );
						return true;
					}
					return false;
				}
			}
			break;
			
			case Mode.SetLeader:
			{
				if( player != null ){
					int aIndex	=	0;
					for( aIndex = 0; aIndex < GameData.Instance.formationData.Length; ++aIndex )
					{
						if( GameData.Instance.FormationIndexUsable(aIndex) == false ) continue;
						if( GameData.Instance.formationData[ aIndex ] != null &&
							GameData.Instance.formationData[ aIndex ].isSet( player ) == true )
						{
							text = StringExtension.Localize( "配置中" );
							return true;
						}
					}
					
					if( player.eForceState == PlayerData.ForceEventState.Entered )
					{
						text = StringExtension.Localize( "強行戦中" );
						return true;
					}
					return false;
				}
			}
			break;

			case Mode.ClassChangePlayer:
			{
				if( player != null ){
					
					// 最後に鍛錬をしたプレイヤーには前回選択マークをつける
					if( GameWorkData.Instance.trainingWorkData != null &&
						GameWorkData.Instance.trainingWorkData.useLastPlayerTrained &&
						GameWorkData.Instance.trainingWorkData.lastPlayerTrained != null &&
						player.uniqueID == GameWorkData.Instance.trainingWorkData.lastPlayerTrained.uniqueID ) {
						text = StringExtension.Localize( "前回選択" );
						return true;
					}
				
					int aIndex	=	0;
					for( aIndex = 0; aIndex < GameData.Instance.formationData.Length; ++aIndex )
					{
						if( GameData.Instance.FormationIndexUsable(aIndex) == false ) continue;
						if( GameData.Instance.formationData[ aIndex ] != null &&
							GameData.Instance.formationData[ aIndex ].isSet( player ) == true )
						{
							text = StringExtension.Localize( "配置中" );
							return true;
						}
					}

					if( player.eForceState == PlayerData.ForceEventState.Entered )
					{
						text = StringExtension.Localize( "強行戦中" );
						return true;
					}
					return false;
				}
			}
			break;
			
			case Mode.EnlightenBasePlayer:
			{
				if( player != null ){
					
					// 最後に鍛錬をしたプレイヤーには前回選択マークをつける
					if( GameWorkData.Instance.trainingWorkData != null &&
						GameWorkData.Instance.trainingWorkData.useLastPlayerTrained &&
						GameWorkData.Instance.trainingWorkData.lastPlayerTrained != null &&
						player.uniqueID == GameWorkData.Instance.trainingWorkData.lastPlayerTrained.uniqueID ) {
						text = StringExtension.Localize( "前回選択" );
						return true;
					}
				
					int aIndex	=	0;
					for( aIndex = 0; aIndex < GameData.Instance.formationData.Length; ++aIndex )
					{
						if( GameData.Instance.FormationIndexUsable(aIndex) == false ) continue;
						if( GameData.Instance.formationData[ aIndex ] != null &&
							GameData.Instance.formationData[ aIndex ].isSet( player ) == true )
						{
							text = StringExtension.Localize( "配置中" );
							return true;
						}
					}

					if( player.eForceState == PlayerData.ForceEventState.Entered )
					{
						text = StringExtension.Localize( "強行戦中" );
						return true;
					}
					return false;
				}
			}
			break;


			case Mode.ReisoBasePlayer:
			{
				if( player != null )
				{
					
					// 最後に鍛錬をしたプレイヤーには前回選択マークをつける
					if( GameWorkData.Instance.trainingWorkData != null &&
						GameWorkData.Instance.trainingWorkData.useLastPlayerTrained &&
						GameWorkData.Instance.trainingWorkData.lastPlayerTrained != null &&
						player.uniqueID == GameWorkData.Instance.trainingWorkData.lastPlayerTrained.uniqueID ) {
						text = StringExtension.Localize( "前回選択" );
						return true;
					}
					int aIndex	=	0;
					for( aIndex = 0; aIndex < GameData.Instance.formationData.Length; ++aIndex )
					{
						if( GameData.Instance.FormationIndexUsable(aIndex) == false ) continue;
						if( GameData.Instance.formationData[ aIndex ] != null &&
							GameData.Instance.formationData[ aIndex ].isSet( player ) == true )
						{
							text = StringExtension.Localize( "配置中" );
							return true;
						}
					}
					
					if( player.eForceState == PlayerData.ForceEventState.Entered )
					{
						text = StringExtension.Localize( "強行戦中" );
						return true;
					}
					return false;
				}
			}
			break;

			// Material modes show no status text, so their rows carry only the reasons isEnabled
			// gives.
			case Mode.LevelupFoodPlayer:
			case Mode.EquipPlayer:
			case Mode.SellPlayer:
			case Mode.SuccessionMaterialPlayer:
			case Mode.SuccessionAssistPlayer:
			case Mode.PromoteFoodPlayer:
			break;
		}
		return false;
	}


	
	/// <summary>
	/// Both case groups run the same lookup: a player counts as selected when ValueExtension.Find
	/// places it in modeParam_PlayerList. Other modes always return false.
	/// </summary>
	protected override bool isSelected( PlayerData player )
	{
		switch( mode )
		{
			case Mode.EnlightenMaterialPlayer:
			case Mode.ForceEventEntryPlayer:
			case Mode.PromoteFoodPlayer:
			{
				if( ValueExtension.Find(modeParam_PlayerList,player) >= 0 ) {
					return true;
				}
			}
			break;

			case Mode.LevelupFoodPlayer:
			case Mode.SellPlayer:
			case Mode.SuccessionAssistPlayer:
			{

					if( ValueExtension.Find(modeParam_PlayerList,player) >= 0 ) {
						return true;
					}
			}
			break;
		}
		return false;
	}
	
	/// <summary>
	/// The selection number is the list index plus one, so the third entry shows 3. A player Find
	/// does not locate gets 0, since isSelected treats a negative index as absent.
	/// </summary>
	protected override int getSelectSequence( PlayerData item )
	{
		switch( mode )
		{
			case Mode.EnlightenMaterialPlayer:
			case Mode.ForceEventEntryPlayer:
			case Mode.PromoteFoodPlayer:
			{
				return ValueExtension.Find(modeParam_PlayerList,item) + 1;
			}

			case Mode.LevelupFoodPlayer:
			case Mode.SellPlayer:
			case Mode.SuccessionAssistPlayer:
			{
				return ValueExtension.Find(modeParam_PlayerList,item) + 1;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Structural exclusions applied alongside isAdd. The EnlightenBase split uses
	/// HIGH_ENLIGHT_BORDER without isAdd's server check.
	/// </summary>
	protected override bool isItemAdd( PlayerData player )
	{
		switch( mode )
		{
			case Mode.ClassChangePlayer:
			{
				// Job type 5 sets bit 16 and is hidden from class change.
				if( (1 << (player.job.nType - 1) & 16) != 0 ) // 共通職は変更できない
				{
					return false;
				}
			}
			break;
			case Mode.EnlightenBasePlayer:
			{
				// 高開眼
				bool bEnlightenHighMode = GameWorkData.Instance.bEnteredHighEnlightenEntrance;
				if( bEnlightenHighMode )
				{
					if( player.nEnlighten < EnlightenFunc.HIGH_ENLIGHT_BORDER )
					{
						// 高開眼では開眼率が境界未満なら除外
						return false;
					}
				}
				else
				{
					// 通常開眼
					if( player.nEnlighten >= EnlightenFunc.HIGH_ENLIGHT_BORDER )
					{
						return false;
					}
				}
			}
			break;
			case Mode.EnlightenMaterialPlayer:
			{
			}
			break;
			case Mode.ForceEventEntryPlayer:
			case Mode.SetLeader:
			{
				// Forced entry and leader selection hide players with an enabled, flagged first
				// passive or power 47, instead of showing them greyed out.
				if( player != null )
				{
					if( player.isEnablePassive( 0, 0 ) == true && player.passive[ 0 ].flag > 0 )
					{
						return false;
					}

					if( player.nPower == 47 )
					{
						return false;
					}
				}
			}
			break;
			case Mode.PromoteFoodPlayer:
			{
				// Same material check as isAdd, so a preselected promotion player filtered through
				// isItemAdd in SetMode_PromoteFoodPlayer is dropped when it is not a material.
				int nPlayerPromoteSelectID = GameWorkData.Instance.nPlayerPromoteSelectID;
				ConstPlayerPromote playerPromote = ConstData.Instance.playerPromote[ nPlayerPromoteSelectID ];
				if( (ConstBaseData)null == (ConstBaseData)playerPromote ) return false;

				// 素材プレイヤーになれるもののみ
				if( playerPromote.IsExistsMaterialPlayerID( player.id ) == false ){
					return false;
				}
			}
			break;
		}
		
		return true;
	}



	// 前提データで一致するデータの数を返す
	protected override int GetItemNum()
	{
		//アイテムの数
		if( mode == Mode.ExpeditionBonusPlayer )
		{
			// The expedition bonus list counts the cached catalogue entries; every other mode uses
			// the full length of the owned roster array.
			return GameWorkData.Instance.tempExpeditionBonusPlayers.Count;
		}
		return GameData.Instance.playerData.Length;
	}
	
	protected override PlayerData GetItemData( int nID )
	{
		// In bonus mode an index past the cached list falls through to the owned roster, and an
		// index past the roster gives null.
		if( mode == Mode.ExpeditionBonusPlayer && nID < GameWorkData.Instance.tempExpeditionBonusPlayers.Count )
		{
			return GameWorkData.Instance.tempExpeditionBonusPlayers[nID];
		}
		
		if( nID < GameData.Instance.playerData.Length )
		{
			return GameData.Instance.playerData[ nID ];
		}
		
		return null;
	}

	private bool bIsFilterOn
	{
		get{
			return IsFilterOn();
		}
	}
	/// <summary>
	/// Extra rows before the players: in ChangePlayer with an occupied slot, a null row with index
	/// −1; and whenever a filter is on, a filter-clear row. OnAddItem_Add recognises rows without
	/// player data and shows their FilterText.
	/// </summary>
	protected override void OnAddItem(){
	
		if( mode	==	Mode.ChangePlayer )
		{
			if( modeParam_Player != null )
			{
				AddItem( -1, null );
			}
		}
		
		
		// フィルターを解除する動作
		if( IsFilterOn() == true ){
			AddFilterClearItem();
		}

		base.OnAddItem();
	}
	/// <summary>
	/// Opens the detail viewer over the whole sorted list. selectFlags holds true for rows that are
	/// not selected and false for selected ones, and false for every row in bonus mode.
	/// </summary>
	protected override void OnDetail( PlayerData player ){
		if( playerStatus == null )
		{
			List<bool> selectFlags = new List<bool>();
			
			PlayerData[] aItems = GetSelectedItem();
			int nItemNum = GetSelectedCount();
			
			for( int nI = 0; nI < sortedItemList.Length; ++nI )
			{
				bool bSelected = true;
				if( mode == Mode.ExpeditionBonusPlayer ) bSelected = false;
				
				for( int nJ =  0; nJ < nItemNum; ++nJ )
				{
					if( aItems[ nJ ] == sortedItemList[ nI ] )
					{
						bSelected = false;
						break;
					}
				}
				selectFlags.Add( bSelected );
			}
			
			// The viewer starts at page 1, or page 0 for the bonus list, matching the page 0 used
			// for the promotion catalogue viewer.
			int currentPage = 1;
			if( mode == Mode.ExpeditionBonusPlayer ) currentPage = 0;
			playerStatus = KTUIRoot.PlayerStatusList(
				sortedItemList,
				player,
				false,
				selectFlags.ToArray(),
				currentPage,
				gameObject
			);

			if (objectReciever != null) objectReciever.SendMessage("OnDetailList", SendMessageOptions.DontRequireReceiver);
		}
	}
	/// <summary>
	/// Comparator: a positive result orders player after playerComp. The primary key comes from
	/// nSortType, and HP, attack and speed compare battle-computed values. In the base-selection
	/// modes the last trained player is forced to one end, with the sign set by isReverseSort.
	/// </summary>
	protected override int GetItemSortResult(PlayerData player, PlayerData playerComp)
	{
		int result = 0;
		{
			// Built on every comparison, including for keys that never use them.
			BattlePlayerData battlePlayer = new BattlePlayerData(player, new PlayerPosID(), false, false, BattleActorData.ActorType.Normal);
			BattlePlayerData battlePlayerComp = new BattlePlayerData(playerComp, new PlayerPosID(), false, false, BattleActorData.ActorType.Normal);
			
			
			switch( (SortType)GetSettings().nSortType )
			{
				case SortType.Favorite:
					if (player.isProtect && !playerComp.isProtect)
					{
						result = 1;
					}
					else if (!player.isProtect && playerComp.isProtect)
					{
						result = -1;
					}
					break;
				case SortType.GetTime:
					if (player.date > playerComp.date)
					{
						result = 1;
					}
					else if (player.date < playerComp.date)
					{
						result = -1;
					}
					break;
				case SortType.Level:
					result = player.nLevel - playerComp.nLevel;
					break;
				case SortType.Cost:
					result = player.nCost - playerComp.nCost;
					break;
				case SortType.Rarity:
					result = player.nRare - playerComp.nRare;
					break;
				case SortType.Job:
					result = player.nJob - playerComp.nJob;
					break;
				case SortType.HP:
					if( battlePlayer == null || battlePlayerComp == null )
					{
						result = battlePlayer.nMaxHP - playerComp.nMaxHP;
					}
					else
					{
						result = battlePlayer.GetMaxHP() - battlePlayerComp.GetMaxHP();
					}
					break;
				case SortType.Attack:
					if( battlePlayer == null || battlePlayerComp == null )
					{
						result = player.nAttack - playerComp.nAttack;
					}
					else
					{
						result = battlePlayer.GetAttack(false) - battlePlayerComp.GetAttack(false);
					}
					break;
				case SortType.Speed:
					if( battlePlayer == null || battlePlayerComp == null )
					{
						result = player.nSpeed - playerComp.nSpeed;
					}
					else
					{
						result = battlePlayer.GetBattleSpeed() - battlePlayerComp.GetBattleSpeed();
					}
					break;
				case SortType.Power:
					// Power sorts by powerList's nSortID when both entries exist, otherwise by the
					// raw power number.
					if (ConstData.Instance.powerList[player.nPower] != null &&
						ConstData.Instance.powerList[playerComp.nPower] != null)
					{
						result = ConstData.Instance.powerList[player.nPower].nSortID - ConstData.Instance.powerList[playerComp.nPower].nSortID;
					}
					else
					{
						result = player.nPower - playerComp.nPower;
					}
					break;
				case SortType.Enlighten:
					result = player.nEnlighten - playerComp.nEnlighten;
					break;
				case SortType.Passive1:
					result = player.passive[0].id - playerComp.passive[0].id;
					break;
				case SortType.Passive2:
					result = player.passive[1].id - playerComp.passive[1].id;
					break;
				case SortType.Passive3:
					result = player.passive[2].id - playerComp.passive[2].id;
					break;
				case SortType.PassiveEnlighten:
					result = player.passive[3].id - playerComp.passive[3].id;
					break;
			}

			if (mode == Mode.LevelupPlayer ||
				mode == Mode.SuccessionBasePlayer ||
				mode == Mode.ClassChangePlayer ||
				mode == Mode.EnlightenBasePlayer ||
				mode == Mode.ReisoBasePlayer)
			{
				if( GameWorkData.Instance.trainingWorkData != null && GameWorkData.Instance.trainingWorkData.lastPlayerTrained != null)
				{
					if (player.uniqueID == GameWorkData.Instance.trainingWorkData.lastPlayerTrained.uniqueID && playerComp.uniqueID != GameWorkData.Instance.trainingWorkData.lastPlayerTrained.uniqueID)
					{
						// With isReverseSort false the last trained player compares as larger (1);
						// with it true, as smaller.
						result = GetSettings().isReverseSort ? -1 : 1 ;
					}
					else if (playerComp.uniqueID == GameWorkData.Instance.trainingWorkData.lastPlayerTrained.uniqueID && player.uniqueID != GameWorkData.Instance.trainingWorkData.lastPlayerTrained.uniqueID)
					{
						result = GetSettings().isReverseSort ? 1 : -1;
					}
				}
			}

			// Ties fall back to the character id difference: ids 120 and 95 give 25. Two copies of
			// the same character still tie at 0.
			if (result == 0)
				result = player.id - playerComp.id;
		}
		return result;
	}
	
	// 継承アシストの数表示
	public void RefreshSuccessionAssistParam()
	{
		// The shown chance is the base chance for the chosen passive, plus the assist bonus from
		// the selected players, plus a campaign bonus when that bonus is between 1 and 99, capped
		// at 100. For example 40 + 25 + 50 = 115 shows as 100%.
		if( modeParam_Player != null &&
			modeParam_MaterialPlayer != null &&
			modeParam_Param >= 0 ){
			int nChance = ConstPassiveSkill.CalculateSuccessionChance( modeParam_Player, modeParam_MaterialPlayer, modeParam_Param );
			
			// 選択してあるプレイヤーがいれば加算
			if( GetSelectedCount() > 0 && modeParam_MaterialPlayer != null && modeParam_Param >= 0 ){
				// The assist bonus is computed for the material passive at index modeParam_Param.
				nChance += GetSelectedItem().GetSuccessionAssistChanceRate( modeParam_MaterialPlayer.passive[ modeParam_Param ] );
			}
			
			int nLimitCampaignSuccessionUp = LimitEventData.GetLimitCampaign_Successionup();
			if( nLimitCampaignSuccessionUp > 0 && nLimitCampaignSuccessionUp < 100 ){
				nChance += nLimitCampaignSuccessionUp;
				objSuccessionAssist.FindFromNameInChild( "Param_Chance", int.MaxValue ).SetObjectColor( GameColor.PlusValue );
			}
			
			// The cap is applied after every addition, so the label never exceeds 100%.
			nChance = Mathf.Min( nChance, 100 );
			objSuccessionAssist.FindFromNameInChild( "Param_Chance", int.MaxValue ).ChangeText( nChance + "%" );
		}
	}

	public void RefreshEnlightenParam()
	{
		if( modeParam_Player != null ){
			// nEnlighten values are hundredths of a percent: 1234 × 0.01 = 12.34, which shows as
			// 12.3% with F1. With no selection, the base's current value is shown.
			bool bEnlightenHighMode = GameWorkData.Instance.bEnteredHighEnlightenEntrance;
			
			int nNewEnlighten = 0;
			
			if( GetSelectedCount() > 0 )
			{
				nNewEnlighten = EnlightenFunc.GetNewEnlightenList( modeParam_Player, GetSelectedItem() );
			}
			else
			{
				nNewEnlighten = modeParam_Player.nEnlighten;
			}
			
			// 開眼率
			objEnlighten.FindFromNameInChild( "Param", int.MaxValue ).ChangeText( string.Format( "{0:F1}", nNewEnlighten * 0.01f ) + "%" );

			// The warning colour marks a normal enlightenment reaching HIGH_ENLIGHT_BORDER, or a
			// high one reaching the server's high_enlighten_max.
			if(
				( !bEnlightenHighMode && nNewEnlighten >= EnlightenFunc.HIGH_ENLIGHT_BORDER ) ||
				( bEnlightenHighMode && nNewEnlighten >= GameData.Instance.serverDefineData.high_enlighten_max )
			){
				objEnlighten.FindFromNameInChild( "Param", int.MaxValue ).SetObjectColor( GameColor.MinusValue );
			} else {
				objEnlighten.FindFromNameInChild( "Param", int.MaxValue ).SetObjectColor( GameColor.NormalText );
			}
		}
	}

	// 修行の時の経験値量更新
	public void RefreshFoodPlayerParam()
	{
		
		// Rebuilds the training preview for modeParam_Player. With no selection, a freshly
		// constructed PlayerDataLevelUp is used in place of GetTrainingLevelupParam's result.
		if( modeParam_Player != null ){
			PlayerDataExtension.PlayerDataLevelUp aPlayerDataLevelUp = new PlayerDataExtension.PlayerDataLevelUp();
			
			if( GetSelectedCount() > 0 )
			{
				aPlayerDataLevelUp = modeParam_Player.GetTrainingLevelupParam( GetSelectedItem() );
			}
			
			// 武将情報
			GameObject objTargetPlayerClone = objFoodParam.FindFromNameInChildWithCache( "TargetPlayer", ref objFoodParam_TargetPlayer );
			
			// 武将名
			objTargetPlayerClone
				.FindFromNameInChildWithCache( "Name", ref objTargetPlayer_Name )
				.ChangeText( modeParam_Player.name );
			
			// 武将フレーム
			PlayerFrameSN script = objTargetPlayerClone.FindFromNameInChildWithCache( "PlayerFrame", ref objTargetPlayer_PlayerFrame )
					.GetComponent<PlayerFrameSN>();
			
			// The target's frame is updated on every call from modeParam_Player, with base parts
			// shown.
			script.SetBaseParts( true );
			script.playerData = modeParam_Player;
			script.UpdateItem();
			
			
			// 素材選択時のレベル表示
			objFoodParam
				.FindFromNameInChildWithCache( "Param_Level", ref objFoodParam_Param_Level )
				.ChangeText( string.Format( "{0}", modeParam_Player.nLevel.ToString() ) );
			
			// The predicted level is the current level plus nUpLevel, coloured plus only when at
			// least one level is gained.
			objFoodParam
				.FindFromNameInChildWithCache( "Param_Levelup", ref objFoodParam_Param_Levelup )
				.ChangeText( string.Format( "{0}", ( modeParam_Player.nLevel + aPlayerDataLevelUp.nUpLevel ).ToString() ) );
			
			if( aPlayerDataLevelUp.nUpLevel > 0 ){
				objFoodParam
					.FindFromNameInChildWithCache( "Param_Levelup", ref objFoodParam_Param_Levelup )
					.SetObjectColor( GameColor.PlusValue );
			} else {
				objFoodParam
					.FindFromNameInChildWithCache( "Param_Levelup", ref objFoodParam_Param_Levelup )
					.SetObjectColor( GameColor.NormalText );
			}
			
			
			// 最大レベル上昇
			objFoodParam
				.FindFromNameInChildWithCache( "Param_MaxLevel", ref objFoodParam_Param_MaxLevel )
				.ChangeText( modeParam_Player.nMaxLevel.ToString() );
			
			// nMaxLevelUpRate is measured in hundredths of a level: 250 adds 2 to the shown cap by
			// integer division, and the plus colour needs 100 or more.
			objFoodParam
				.FindFromNameInChildWithCache( "Param_MaxLevelup", ref objFoodParam_Param_MaxLevelup )
				.ChangeText( (modeParam_Player.nMaxLevel + aPlayerDataLevelUp.nMaxLevelUpRate / 100).ToString() );
				
			if( aPlayerDataLevelUp.nMaxLevelUpRate >= 100 ){
				objFoodParam
					.FindFromNameInChildWithCache( "Param_MaxLevelup", ref objFoodParam_Param_MaxLevelup )
					.SetObjectColor( GameColor.PlusValue );
			} else {
				objFoodParam
					.FindFromNameInChildWithCache( "Param_MaxLevelup", ref objFoodParam_Param_MaxLevelup )
					.SetObjectColor( GameColor.NormalText );
			}

			// The rate label shows the raw rate. bMaxLevelUpRateOver takes precedence and shows
			// the warning colour.
			objFoodParam
				.FindFromNameInChildWithCache( "MaxupLevelRate", ref objFoodParam_MaxupLevelRate )
				.ChangeText( string.Format( StringExtension.Localize( "{0}%" ), aPlayerDataLevelUp.nMaxLevelUpRate ) );

			if( aPlayerDataLevelUp.bMaxLevelUpRateOver ){
				objFoodParam
					.FindFromNameInChildWithCache( "MaxupLevelRate", ref objFoodParam_MaxupLevelRate )
					.SetObjectColor( GameColor.MinusValue );
			} else if( aPlayerDataLevelUp.nMaxLevelUpRate > 0 ){
				objFoodParam
					.FindFromNameInChildWithCache( "MaxupLevelRate", ref objFoodParam_MaxupLevelRate )
					.SetObjectColor( GameColor.PlusValue );
			} else {
				objFoodParam
					.FindFromNameInChildWithCache( "MaxupLevelRate", ref objFoodParam_MaxupLevelRate )
					.SetObjectColor( GameColor.NormalText );
			}
			
			
			// 経験値上昇
			KTUIBar script_ExpAddBar = objFoodParam
											.FindFromNameInChildWithCache( "ExpAddBar", ref objFoodParam_ExpAddBar )
											.GetComponent<KTUIBar>();
			
			// The bar scale is the experience value of the predicted level: level 30 gaining 2
			// levels reads playerLevel[32].unExp.
			uint maxExp = ConstData.Instance.playerLevel[ modeParam_Player.nLevel + aPlayerDataLevelUp.nUpLevel ].unExp;
			
			int nNewExp = aPlayerDataLevelUp.nAddExp;
			// With no level gained, the added experience is stacked on the current nExp. After a
			// level-up only nAddExp fills the add bar, and the current-experience bar below drops
			// to 0.
			if( aPlayerDataLevelUp.nUpLevel <= 0 && nNewExp > 0 ){
				nNewExp += modeParam_Player.nExp;
			}

			// Both bars are clamped to 1 so overflowing experience cannot draw past the end.
			float rate = (float)nNewExp / (float)maxExp;
			if( rate > 1.0f ) rate = 1.0f;
			script_ExpAddBar.rate = rate;
			
			
			// 経験値
			KTUIBar script_ExpBar = objFoodParam
									.FindFromNameInChildWithCache( "ExpBar", ref objFoodParam_ExpBar )
									.GetComponent<KTUIBar>();
			
			rate = 0;
			
			if( aPlayerDataLevelUp.nUpLevel <= 0 )
			{
				rate = (float)modeParam_Player.nExp / (float)maxExp;	
			}

			if( rate > 1.0f ) rate = 1.0f;
			
			script_ExpBar.rate = rate;
			
			// The cost depends on the target and the selected count, shown with thousands
			// separators. It turns the warning colour when it exceeds the player's credit.
			int nCostCredit = PlayerDataExtension.GetPlayerDataLevelUpCost( modeParam_Player,  GetSelectedCount() );
			string strCostCredit = nCostCredit.ToString("N0");
			
			objFoodParam
				.FindFromNameInChildWithCache( "Param_Credit", ref objFoodParam_Param_Credit )
				.ChangeText( strCostCredit );
			
			if( GameData.Instance.selfData.nCredit < nCostCredit ){
				objFoodParam
					.FindFromNameInChildWithCache( "Param_Credit", ref objFoodParam_Param_Credit )
					.SetObjectColor( GameColor.MinusValue );
			} else {
				objFoodParam
					.FindFromNameInChildWithCache( "Param_Credit", ref objFoodParam_Param_Credit )
					.SetObjectColor( GameColor.NormalText );
			}

		}

	}
	
	// 売却時の所得額更新
	public void RefreshSellPlayerParam()
	{
		
		// 売却金額
		bool bHasMetal = false;
		// Sale credit and ticket count are totalled over the current selection, each coloured plus
		// when positive.
		int nReward = GetSelectedItem().GetPlayerSellReward( ref bHasMetal );
		objSellParam.FindFromNameInChild( "Param_Credit", int.MaxValue ).ChangeText( nReward.ToString("N0") );
		if( nReward > 0 ){
			objSellParam.FindFromNameInChild( "Param_Credit", int.MaxValue ).SetObjectColor( GameColor.PlusValue );
		} else {
			objSellParam.FindFromNameInChild( "Param_Credit", int.MaxValue ).SetObjectColor( GameColor.NormalText );
		}
		
		// 素材チケット
		int nEmployTicketNum = GetSelectedItem().GetEmployTicketNum();
		// The ticket total the player already owns is shown beside the amount the sale adds.
		objSellParam.FindFromNameInChild( "Param_EmployTicket", int.MaxValue ).ChangeText( nEmployTicketNum.ToString("N0") );
		if( nEmployTicketNum > 0 ){
			objSellParam.FindFromNameInChild( "Param_EmployTicket", int.MaxValue ).SetObjectColor( GameColor.PlusValue );
		} else {
			objSellParam.FindFromNameInChild( "Param_EmployTicket", int.MaxValue ).SetObjectColor( GameColor.NormalText );
		}
		objSellParam.FindFromNameInChild( "Param_EmployTicketHave", int.MaxValue ).ChangeText( GameData.Instance.selfData.nEmployTicket.ToString("N0") );
	}
	
	/// <summary>
	/// In training, succession-assist and sale modes, protection can change only for a player that
	/// is neither modeParam_MaterialPlayer nor in the current selection. All other modes return
	/// true.
	/// </summary>
	protected bool isEnableProtect(	PlayerData player )
	{
		switch( mode ){
			case Mode.LevelupFoodPlayer:
			case Mode.SuccessionAssistPlayer:
			case Mode.SellPlayer:
			{
				bool bProtectTarget = true;
				
				if( modeParam_MaterialPlayer == player )
				{
					bProtectTarget = false;
				}
				
				PlayerData[] aItems = GetSelectedItem();
				int nItemNum = GetSelectedCount();
				for( int nI = 0; nI < nItemNum; ++nI )
				{
					if( aItems[ nI ] == player )
					{
						bProtectTarget = false;
						break;
					}
				}
				
				return bProtectTarget;
			}
		}
		return true;
	}
	
	
	/// <summary>
	/// Rows and enabled states are refreshed because isEnabled refuses protected players in the
	/// material modes.
	/// </summary>
	protected void OnPlayerProtectSet(){

		UpdateListItem();
		UpdateEnableStatus();
		
	}
	
	/// <summary>
	/// Redraws the rows before forwarding OnPlayerChangeEquip to the receiver; a missing handler is
	/// ignored.
	/// </summary>
	public void OnPlayerChangeEquip()
	{
		UpdateListItem();
		
		// 装備外したら、装備品画面に戻らないと行けないので、戻るようにメッセージを送る
		if( objectReciever != null ) objectReciever.SendMessage( "OnPlayerChangeEquip", SendMessageOptions.DontRequireReceiver );
	}
	
	/// <summary>
	/// Called when the viewer closes. Clearing the field lets the next tap or long press open a new
	/// viewer.
	/// </summary>
	public void OnPlayerStatusExit()
	{
		playerStatus = null;
	}

	/// <summary>
	/// Replaces the first row whose uniqueID matches with the given instance, without re-sorting.
	/// With no match the list is unchanged.
	/// </summary>
	public void UpdateSinglePlayerInSortedList( PlayerData player )
	{
		for( int aIndex = 0; aIndex < sortedItemList.Length; aIndex++ )
		{
			if( sortedItemList[ aIndex ].uniqueID == player.uniqueID )
			{
				sortedItemList[ aIndex ] = player;
				break;
			}
		}
	}

	/// <summary>
	/// Keeps the list page in step with the detail viewer. When its activeIndex leaves
	/// [nPageStartIndex, nPageEndIndex), a right swipe turns to the previous page and a left swipe
	/// to the next.
	/// </summary>
	protected void OnPlayerStatusSwipe( bool isRight )
	{
		if( playerStatus != null )
		{
			// 表示中のページから外れたらページを送る
			if( IsUsePager == true ){
				if( 
				   playerStatus.activeIndex >= nPageEndIndex ||
				   playerStatus.activeIndex < nPageStartIndex
				) {
					
					if( isRight )
					{
						PrevPage();
					}
					else
					{
						NextPage();
					}
				}
			}
				
		}
	}

	/// <summary>
	/// Forced-entry mode has its own localized help text; every other mode uses the base's message.
	/// </summary>
	public override string GetHelpMessage()
	{
		switch( mode )
		{
			case Mode.ForceEventEntryPlayer:
			{
				return StringExtension.Localize( "この魔境に出撃する武将を選択してください。\t選択した武将以外は出撃できません。\t" );
			}
		}
		return base.GetHelpMessage();
	}

	/// <summary>
	/// Per-row setup. The row receives the current sort type and, in bonus mode, hides expedition
	/// buffs.
	/// </summary>
	protected override void OnAddItem_Add(GameObject objItem, PlayerFrameSN_ListItem script)
	{
		// スクリプト部分の初期化
		if( objItem )
		{
			if( script )
			{
				script.sortType = (SortType)__Settings.nSortType;
				if( mode == Mode.ExpeditionBonusPlayer )
				{
					script.bHideExpeditionBuff = true;
				}
			}
		}
		script.bHasFilterText = false;
		
		// Rows without player data, the blank and filter-clear rows from OnAddItem, show their
		// FilterText child. bHasFilterText is set only when that child contains a KTUIDrawFont.
		if( script.playerData == null ){
			GameObject aObj = script.gameObject.FindFromNameInChild( "FilterText", int.MaxValue );//対象は深さが深い
			if( aObj != null ){
				aObj.SetActive( true );
				KTUIDrawFont	aWS =	aObj.GetComponentInChildren< KTUIDrawFont >( true );
				if( aWS ) script.bHasFilterText = true;
			}

		}
	}

	/// <summary>
	/// In forced-entry mode a page change drops the local preselection, so isSelected and the
	/// sequence numbers stop reporting it. The base's saved selection is not touched here.
	/// </summary>
	protected override void OnPageChange()
	{
		switch( mode )
		{
			case Mode.ForceEventEntryPlayer:
			{
				this.modeParam_PlayerList = new PlayerData[ 0 ];
			}
			break;
		}

		
	}
	// 昇格時の上部スロット更新
	public void RefreshPromoteTopParts()
	{
		// Fills each material slot in promote mode only, and returns early while no promotion is
		// chosen.
		if( mode != Mode.PromoteFoodPlayer )
		{
			return;
		}
		
		// 素材表示等スロットを更新
		int nPlayerPromoteSelectID = GameWorkData.Instance.nPlayerPromoteSelectID;
		if( nPlayerPromoteSelectID == 0 ) return;
		
		ConstPlayerPromote playerPromote = ConstData.Instance.playerPromote[ nPlayerPromoteSelectID ];
		if( (ConstBaseData)null == (ConstBaseData)playerPromote ) GameController.Instance.SceneReply_Error_GotoTitle( 3, true );
		
		// Slot i shows material group i+1. Slots whose id or experience share is zero are skipped
		// and keep their previous content.
		for( int nI = 0; nI < objPromoteMaterialPlayerFace.Length; nI++ )
		{
			int nMaterialPlayerID = playerPromote.GetMaterialPlayerID( nI + 1 );
			int nMaterialPlayerExp = playerPromote.GetMaterialPlayerExp( nI + 1 );
			
			if( nMaterialPlayerID == 0 || nMaterialPlayerExp == 0 )
			{
				continue;
			}
			
			// プレイヤー表示用のコピーを作る
			var objFace = objPromoteMaterialPlayerFace[ nI ].FindFromNameInChild( "Face", int.MaxValue );
			// An existing clone with this name is reused, so repeated refreshes do not stack
			// faces. A new one is spawned and named only when the lookup fails.
			var objCopyPlayerFace = objFace.FindFromNameInChild( "PlayerFaceClone_" + ( nI + 1 ), int.MaxValue );
			
			if (objCopyPlayerFace == null)
			{
				objCopyPlayerFace = (GameObject)UnityEngine.Object.Instantiate( prefabPromoteMaterialPlayerFace );
				objCopyPlayerFace.ToChildObject( objFace );
				objCopyPlayerFace.name = "PlayerFaceClone_" + ( nI + 1 );
				objCopyPlayerFace.transform.localPosition   = Vector3.zero;
				objCopyPlayerFace.transform.localScale      = Vector3.one;
			}
			// The face receives a PlayerData carrying only the catalogue id, and its long press is
			// routed to this dialog for OnPushButtonLongOthers.
			PlayerData aPlayerData = new PlayerData();
			aPlayerData.id = nMaterialPlayerID;
			objCopyPlayerFace.GetComponent<PlayerFace>().playerData = aPlayerData;
			
			// 長押しを受け取る
			objCopyPlayerFace.GetComponent<KTUIButton>().messageReciever = gameObject;
			
			var objPlayerExp = objPromoteMaterialPlayerFace[ nI ].FindFromNameInChild( "Exp", int.MaxValue );
			
			// The experience share is in hundredths of a percent: 2500 shows as +25%.
			float fExp = nMaterialPlayerExp / 100.0f;
			objPlayerExp.ChangeText( string.Format( StringExtension.Localize("+{0}%"), fExp ) );
		}
		
		// オブジェクト切り替え
		objPromoteTopPartsOff.SetActive( false );
		objPromoteTopPartsOn.SetActive( true );
		objPromotePlayerNumBlock.SetActive( false );
		
		// 予測ゲージ更新
		RefreshPromoteExpBar();
		
		
		// The same Promote/Train switch as RefreshDecideButtonEnable, so refreshes from a
		// selection keep the buttons consistent without that call.
		if( GetPromotePredictExp() == PlayerPromoteFunc.PROMOTE_EXP_MAX ){
			objPromoteButtonBlockPromote.SetActive( true );
			objPromoteButtonBlockTrainin.SetActive( false );
		} else {
			objPromoteButtonBlockPromote.SetActive( false );
			objPromoteButtonBlockTrainin.SetActive( true );
			objPromoteButtonBlockTrainin.GetComponent<KTUIButton>().disable = GetSelectedCount() <= 0;
		}
	}
	
	// 昇格の予測経験値を取得する。
	protected int GetPromotePredictExp()
	{
		// The prediction is the current promotion experience plus each selected material's share
		// from the promotion table, capped at PROMOTE_EXP_MAX. Current 6000 with two materials at
		// 2500 each gives 11000 before the cap.
		if( mode != Mode.PromoteFoodPlayer )
		{
			return 0;
		}
		
		int nPlayerPromoteSelectID = GameWorkData.Instance.nPlayerPromoteSelectID;
		if( nPlayerPromoteSelectID == 0 ) return 0;
		
		ConstPlayerPromote playerPromote = ConstData.Instance.playerPromote[ nPlayerPromoteSelectID ];
		if( (ConstBaseData)null == (ConstBaseData)playerPromote ) GameController.Instance.SceneReply_Error_GotoTitle( 3, true );
		
		// aPlayerPromoteList is indexed by the same promotion ID as the catalogue entry.
		int nExp = GameWorkData.Instance.aPlayerPromoteList[ nPlayerPromoteSelectID ];
		
		// 加算する値を作る。
		int addExp = 0;
		PlayerData[] selectedPlayer = GetSelectedItem();
		// A null selection counts as zero materials.
		for (int nI = 0; nI < (selectedPlayer != null ? selectedPlayer.Length : 0); nI++)
		{
			int materialID = selectedPlayer[nI].id;
			addExp += playerPromote.GetMaterialPlayerExp_FromPlayerID( materialID );
		}
		
		int max = PlayerPromoteFunc.PROMOTE_EXP_MAX;
		// With nothing to add the result is 0, not the current value. That makes
		// RefreshPromoteExpBar's nExpBefore < nExpAfter test false, which hides the predicted
		// block, and sets the difference gauge to 0.
		int predictExp = (addExp != 0) ? Mathf.Min( max, nExp + addExp ) : 0;
		
		return predictExp;
	}
	
	// 訓練による昇格経験値ゲージ変化処理
	protected void RefreshPromoteExpBar()
	{
		// Labels divide by 100, so 4550 shows 45.5%. Both gauges are fractions of PROMOTE_EXP_MAX
		// clamped to 1.
		if( mode != Mode.PromoteFoodPlayer )
		{
			return;
		}
		
		int nPlayerPromoteSelectID = GameWorkData.Instance.nPlayerPromoteSelectID;
		if( nPlayerPromoteSelectID == 0 ) return;
		
		ConstPlayerPromote playerPromote = ConstData.Instance.playerPromote[ nPlayerPromoteSelectID ];
		if( (ConstBaseData)null == (ConstBaseData)playerPromote ) GameController.Instance.SceneReply_Error_GotoTitle( 3, true );
		
		int nExpBefore = GameWorkData.Instance.aPlayerPromoteList[ nPlayerPromoteSelectID ];
		int nExpAfter = GetPromotePredictExp();
		
		float fExpBefore = nExpBefore / 100.0f;
		float fExpAfter = nExpAfter / 100.0f;
		
		objPromoteExpValueNow.ChangeText( string.Format( StringExtension.Localize("{0}%"), fExpBefore ) );
		objPromoteExpValuePredict.ChangeText( string.Format( StringExtension.Localize("{0}%"), fExpAfter ) );
		objPromoteExpValuePredictBlock.SetActive( nExpBefore < nExpAfter );
		
		// A prediction equal to the maximum gets a distinct text colour.
		if( nExpAfter == PlayerPromoteFunc.PROMOTE_EXP_MAX ){
			objPromoteExpValuePredict.GetComponent<KTUIDrawFont>().cTextColor = new Color( 0.0f, 1.0f, 1.0f, 1.0f );
		} else {
			objPromoteExpValuePredict.GetComponent<KTUIDrawFont>().cTextColor = new Color( 0.7137255f, 0.9019608f, 0.9019608f, 1.0f );
		}
		
		KTUIBar script_ExpGaugeDiff = objPromoteExpGaugeBlock.FindFromNameInChildWithCache( "ExpAddBar", ref objPromoteExpGaugeBarDiff )
											.GetComponent<KTUIBar>();
		
		float rateDiff = (float)nExpAfter / (float)PlayerPromoteFunc.PROMOTE_EXP_MAX;
		if( rateDiff > 1.0f ) rateDiff = 1.0f;
		script_ExpGaugeDiff.rate = rateDiff;
		
		KTUIBar script_ExpGaugeOrig = objPromoteExpGaugeBlock.FindFromNameInChildWithCache( "ExpBar", ref objPromoteExpGaugeBarOrig )
											.GetComponent<KTUIBar>();
		
		float rateOrig = (float)nExpBefore / (float)PlayerPromoteFunc.PROMOTE_EXP_MAX;
		if( rateOrig > 1.0f ) rateOrig = 1.0f;
		script_ExpGaugeOrig.rate = rateOrig;
		
		// 満タンになったら光表示
		if( objPromoteExpGaugeAnime != null ){
			if( nExpAfter == PlayerPromoteFunc.PROMOTE_EXP_MAX ){
				objPromoteExpGaugeAnime.SetActive( true );
				objPromoteExpGaugeBarOrig.SetActive( false );
				objPromoteExpGaugeBarDiff.SetActive( false );
			} else {
				objPromoteExpGaugeAnime.SetActive( false );
				objPromoteExpGaugeBarOrig.SetActive( true );
				objPromoteExpGaugeBarDiff.SetActive( true );
			}
		}
	}
	
	// ページ送りするか
	protected	override	bool	IsUsePagerWithSelect(){
		// The custom page selector is used only when both the object and its PageSelect component
		// were found in OnStart.
		return ( objPageSelect != null )&&( scriptPage != null );
	}
	
	// ページ送りが変化したことを通知
	protected	override	void	RefreshPageSelect(){
		// Hides the base pager and drives PageSelect with a 1-based page: nCurrentPage 0 shows
		// page 1. The page is clamped to nPages, so an index past the end shows the last page.
		objPagerGroup.SetActive( false );
		objPageSelect.SetActive( true );
		
		scriptPage.nMaxPage = nPages;
		scriptPage.nPage = nCurrentPage + 1;
		if( scriptPage.nPage > nPages )
		{
			scriptPage.nPage = nPages;
		}
		scriptPage.ChangePage();
	}
	
	protected override	void	RemovePageSelect(){
		// Only hides the selector when it exists; its page values stay as last set.
		if( objPageSelect )
			objPageSelect.SetActive( false );
	}

}
