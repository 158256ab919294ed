/*
 * Drives a paged grid of owned characters that the player can pick one or more of, or long-press
 * to inspect. InitList builds a fixed grid of reusable frames sized to objRange, and FilterList,
 * SortList and RefreshList then pour the filtered, sorted roster into those frames one page at a
 * time. Subclasses supply the rules through the virtual checks (filtering, ordering,
 * enable/disable text) and through GetSettings, which holds the sort and filter state shared by
 * the sort menu, the Compat button and the sort button label. Button presses arrive as coroutine
 * messages named after the pressed object, and results go to objReceiver through SendMessage.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using KTUIListButtonCached = KTUIListButton;

public class SelectGridBase : ExMonoBehaviour	//コスト制限のあるキャラ選択BASE
{
	/// <summary>
	/// Pairs a sort ID with its display name; entries in sortTypeInfo feed both the sort menu items
	/// and the sort button label.
	/// </summary>
	public class SortTypeInfo
	{
		public int		m_nID;
		public string	m_szName;
		public SortTypeInfo(int nID, string szName)
		{
			m_nID = nID;
			m_szName = szName;
		}
	}

	/// <summary>
	/// Holds the current sort and filter state; SortSettingMenu passes its values to the dialogs,
	/// and SetFilter, SetSortType and the Compat button write them back.
	/// </summary>
	public class SelectDlgSettings
	{
		public SelectDlgSettings()
		{
			nSortType			= 0;
			nNarrowType			= 0;
			isReverseSort		= false;

			nRarities			= 0;
			// baPowers is indexed directly by power ID, both in SetFilter and in the Compat
			// handling, so every ID used must be below the array length (128 here) or the BitArray
			// indexer throws.
			baPowers			= new BitArray(128);
			bPowerSet			= false;
			nPassiveID			= 0;
			// nLevelRange starts at -1; SetSortButtonText only counts it as an active filter when
			// it is above 0.
			nLevelRange			= -1;
			nSex				= 0;
			nCompat				= 0;
		}
		public int				nSortType		{get;set;}
		private int				__nNarrowType	{get;set;}
		/// <summary>
		/// nNarrowType is treated as a bitmask elsewhere (job type n sets bit n-1); the setter
		/// rewrites 31 to 15 while NetConf.IsCommonJobOpen is false, so reading it back may not
		/// return the value just written.
		/// </summary>
		public int nNarrowType {
			get {return __nNarrowType;}
			set {
				__nNarrowType = value;
				if (__nNarrowType == 31 && !NetConf.IsCommonJobOpen) {
					__nNarrowType = 15;
				}
			}
		}
		public bool				isReverseSort	{get;set;}

		public int				nRarities		{get;set;}
		public BitArray			baPowers		{get;set;}
		public bool				bPowerSet		{get;set;}
		public int				nPassiveID		{get;set;}
		public int				nLevelRange		{get;set;}
		public int				nSex			{get;set;}
		public int				nCompat			{get;set;}
	}

	public GameObject		objReceiver;
	public GameObject		objViewport;            //スクロールビューを生成するための仮想枠
	public GameObject		objRange;               //スクロールビューを表示する範囲
	public GameObject		objList;                //スクロールビューを表示するためのリスト

	public GameObject		pfPlayerFrameSN;		//複数選択用キャラフレームPrefab
	public GameObject		pfTargetPlayerFrame;	//対象キャラクターフレームPrefab

	public string			szOnSelect = string.Empty;
	public string			szOnDecide = string.Empty;
	public string			szOnCancel = string.Empty;

	/// <summary>
	/// 0 makes tapping a frame open the detail view, 1 makes each tap replace the single selection,
	/// and larger values allow toggling up to that many picks.
	/// </summary>
	public int				nMaxSelection;
	public bool				bAutoDecideOnMaxSelect;
	public bool				bDestroyOnDecide;
	public bool				bShowReleaseButton;

	public LayerID			viewportLayerID = LayerID.NotChange;
	private GameObject		objectDrag;                         //スクロールする対象のオブジェクト(中継用)
	private Rect			rectRange;                          //スクロールビューを表示できる範囲
	/// <summary>
	/// Computed by InitGridFrame as the number of columns that fit across rectRange's width.
	/// </summary>
	private int				MaxCol;                             //スクロールビューに表示するアイテム数
	/// <summary>
	/// Computed by InitGridFrame as the number of rows that fit down rectRange's height.
	/// </summary>
	private int				MaxRow;                             //列

	public float			nItemGap = 0.06f;                    //各フレーム間の隙間
	public float			nItemScale = 1.25f;                  //フレームの拡大倍率
	public PageSelect		scriptPage;

	public PlayerData		playerTarget;           //対象キャラクター
	public PlayerData		playerMaterial;         //素材キャラクター
	public PlayerData[]		playerMaterials;        //素材キャラクター(複数)

	public ConstPassiveSkill	passiveTarget;							//	対象パッシブスキル
	public int					passiveSelect = -1;						//	現在選択中の絞込みパッシブスキルID
	/// <summary>
	/// May hold null entries besides players: one at index 0 for the release slot and one at the
	/// end for the filter cell, both added by SortList.
	/// </summary>
	public List<PlayerData>		pdFilteredList	= new List<PlayerData>();	//絞り込み後の全キャラ
	/// <summary>
	/// Order matters: a player's 1-based position in this list is the number shown on its frame.
	/// </summary>
	protected List<PlayerData>	pdSelectedList	= new List<PlayerData>();	//選択されたキャラ

	/// <summary>
	/// The getter returns a new array, so editing it does not change the selection; the setter
	/// treats null as empty and drops null elements.
	/// </summary>
	public PlayerData[] pSelectedList {
		get {
			return pdSelectedList.ToArray();
		}
		set {
			PlayerData[] a = value;
			if (a == null) {
				a = new PlayerData[0];
			}
			pdSelectedList.Clear();
			for (int i = 0; i < a.Length; ++i) {
				if (a[i] != null) {
					pdSelectedList.Add(a[i]);
				}
			}
		}
	}

	public BattlePlayerData[]	subSetBattlePlayerData;	//	入れ替え先の戦闘キャラクター
	public BattlePlayerData[]	subSetBattlePlayerDataAll;	//	入れ替え先の戦闘キャラクター

	public int				nCostRemain;            //   残りコスト
	public int				nCostNum;               //   消費コスト

	[HideInInspector]
	public Vector2			viewportOffsetPos = Vector2.zero;
	[HideInInspector]
	public Vector2			viewportOffsetSize = Vector2.zero;

	/// <summary>
	/// Parallel to objPlayerFrameSN; both are indexed by cell number c + r * MaxCol and are reused
	/// for every page.
	/// </summary>
	private GameObject[]	objPlayerFrame;
	private PlayerFrameSN_ListItem[]	objPlayerFrameSN;
	private GameObject					objReleaseFrame;
	private PlayerFrameSN_ListItem objReleaseFrameSN;

	protected ArrayList	sortTypeInfo = new ArrayList();
	protected ArrayList	narrowTypeInfo = new ArrayList();
	protected bool		IsSortFilter = false;
	protected bool		IsShowNarrowSort = true;
	protected bool		IsPlayerSortFilter = true;
	protected bool		HaveCommonJobFilter = true;

	public GameObject		objSort;
	public GameObject		objSortSelected;
	public GameObject		objCompat;
	public GameObject		objCompatSelected;

	private SelectDlgSettings	__defaultSettings = null;
	/// <summary>
	/// Creates the default settings lazily on first call; overrides can return a different object,
	/// so code here always reads settings through this method instead of caching them.
	/// </summary>
	public virtual SelectDlgSettings GetSettings()
	{
		if (__defaultSettings == null) {
			__defaultSettings = new SelectDlgSettings();
		}
		return __defaultSettings;
	}

	public HomeOverlayUIRoot	overlayUIRoot;

	protected override void OnAwake()
	{
		base.OnAwake();
	}
	protected override void OnStart()
	{
		base.OnStart();

		// The Compat button is only switched on during expedition formation when no expedition is
		// currently running.
		if (GameWorkData.Instance.isExpeditionFormation && objCompat != null && !GameWorkData.Instance.expedition.onExpedition()) {
			objCompat.SetActive(true);
		}
		InitList();
	}

	/// <summary>
	/// Sends a copy of the selection to objReceiver under szOnDecide, or under "OnDecide" when that
	/// name is empty, and closes this object afterwards if bDestroyOnDecide is set.
	/// </summary>
	protected virtual void OnDecide()
	{
		if(objReceiver != null)
		{
			if(szOnDecide != string.Empty) {
				objReceiver.SendMessage(szOnDecide, pdSelectedList.ToArray(), SendMessageOptions.DontRequireReceiver);
			} else {
				objReceiver.SendMessage("OnDecide", pdSelectedList.ToArray(), SendMessageOptions.DontRequireReceiver);
			}
		}
		if(bDestroyOnDecide) {
			base.gameObject.Close();
		}
	}

	protected virtual void OnCanceled()
	{
	}

	protected virtual void SelectCheck()	{}

	/// <summary>
	/// Toggles the tapped player: an already selected player is removed and the rest renumbered,
	/// otherwise it is added only while below nMaxSelection. When the release button is shown, the
	/// pick that reaches the limit skips RefreshSelected. The receiver is told about every tap, and
	/// reaching the limit with bAutoDecideOnMaxSelect set decides at once.
	/// </summary>
	protected virtual void OnSelectedItem(PlayerFrameSN_ListItem script)
	{
		int index = pdSelectedList.IndexOf(script.playerData);
		if(index >= 0) {
			pdSelectedList.RemoveAt(index);
			RefreshSelected(script, index);
		} else if(pdSelectedList.Count < nMaxSelection) {
			pdSelectedList.Add(script.playerData);
			if(!bShowReleaseButton || pdSelectedList.Count < nMaxSelection) {
				RefreshSelected(script, index);
			}
		}
		SelectCheck();
		if(objReceiver != null) {
			if(szOnSelect != string.Empty) {
				objReceiver.SendMessage(szOnSelect, script.playerData, SendMessageOptions.DontRequireReceiver);
			} else {
				objReceiver.SendMessage("OnSelectedItem", script.playerData, SendMessageOptions.DontRequireReceiver);
			}
		}
		if(bAutoDecideOnMaxSelect && pdSelectedList.Count == nMaxSelection) {
			OnDecide();
		}
	}

	/// <summary>
	/// Set by FilterList when FilterCheck rejected at least one player; SortList then appends the
	/// null filter cell.
	/// </summary>
	protected bool	bIsFiltered = false;
	/// <summary>
	/// Dispatches presses by object name; ignored entirely while the overlay UI is animating. Grid
	/// frames are named "Item_N", so the prefix before '_' identifies them.
	/// </summary>
	public IEnumerator OnPushButton(string name)
	{
		if (overlayUIRoot != null && overlayUIRoot.isAnime()) {
			yield break;
		}
		
		// Frame taps are ignored while a script is running and not yet waiting at its end.
		if(name.SplitName(0, '_') == "Item")
		{
			if (ScriptController.Instance.IsRunScript() && !ScriptController.Instance.IsWaitEnd()) {
				yield break;
			}
			PlayerFrameSN_ListItem script = gameObject.FindFromNameInChild(name, int.MaxValue).GetComponent<PlayerFrameSN_ListItem>();
			// A frame showing the filter cell opens the sort/filter menu instead of selecting.
			if(script.bHasFilterText) {
				SortSettingMenu();
			} else if(nMaxSelection > 0) {
				// In single-select mode the list is cleared first, so OnSelectedItem always sees
				// the tapped player as new and adds it.
				if(nMaxSelection == 1) {
					pdSelectedList.Clear();
				}
				OnSelectedItem(script);
			} else if(script.playerData != null) {
				OnDetail(script);
			}
		} else if(objSort != null && name == objSort.name) {
			if (ScriptController.Instance.IsRunScript()) {
				yield break;
			}
			SortSettingMenu();
		} else if(name == "Decide") {
			OnDecide();

                //   キャラクターの詳細を開く
		} else if(name == "PlayerFrame" || name == "posPlayerFrame") {
			OnDetail(playerTarget);

                 //   選択したキャラクター情報をすべて消す
		} else if(name == "DeselectAll") {
			pdSelectedList.Clear();
			RefreshList();
			SelectCheck();
                        //   キャンセルボタン
		} else if(name == "Cancel" || name=="Back") {
			if (ScriptController.Instance.IsRunScript() && !ScriptController.Instance.IsWaitEnd()) {
				yield break;
			}
			OnCanceled();
			if(objReceiver != null && szOnCancel != string.Empty) {
				objReceiver.SendMessage(szOnCancel, SendMessageOptions.DontRequireReceiver);
			}
			base.gameObject.Close();
		} else if (name == "Compat") {
			if (objCompatSelected.activeSelf) {
				// 0xF is the same value 15 that the job-type checks below compare against.
				GetSettings().nNarrowType = 0xF;
				GetSettings().nRarities = 0;
				GetSettings().nSex = 0;
				GetSettings().baPowers = new BitArray(128);
			} else {
				if (GameWorkData.Instance.isExpeditionFormation) {
					ExpeditionDataOne expeditionOne = null;
					// Picks the first expedition whose dungeon ID matches the one selected on the
					// home screen.
					foreach (ExpeditionDataOne o in GameWorkData.Instance.expedition.expeditions) {
						if (o.nDungeonID == GameWorkData.Instance.nHome_SelectExpeditionDungeonID) {
							expeditionOne = o;
							break;
						}
					}
					GetSettings().nNarrowType = 0xF;
					GetSettings().nRarities = 0;
					GetSettings().nSex = 0;
					GetSettings().baPowers = new BitArray(128);
					GetSettings().baPowers.SetAll(false);
					if (expeditionOne != null) {
						ConstExpeditionInstruction[] instr = new ConstExpeditionInstruction[] {ConstData.Instance.expeditionInstruction[expeditionOne.nInstructionID1], ConstData.Instance.expeditionInstruction[expeditionOne.nInstructionID2]};
						for (int i = 0; i < 2; ++i) {
							if(instr[i] == null) {
								continue;
							}
							if (instr[i].nPower > 0) {
								GetSettings().baPowers[instr[i].nPower] = true;
							}
							if (instr[i].nRareGE > 0) {
								// Rarity r maps to bit r-1, so nRareGE 3 and nRareLE 5 set bits 2,
								// 3 and 4, giving 0b11100 = 28.
								for (int j = instr[i].nRareGE; j <= instr[i].nRareLE; j++) {
									GetSettings().nRarities |= 1 << (j - 1);
								}
							}
							if (instr[i].nSex > 0) {
								GetSettings().nSex = instr[i].nSex;
							}
							if (instr[i].nJobType > 0) {
								// The first job instruction replaces the reset value with a single
								// bit; a later one is ORed in. Job types 2 then 4 give 1 << 1 = 2,
								// then 2 | 8 = 10.
								if (GetSettings().nNarrowType == 31 || GetSettings().nNarrowType == 15) {
									GetSettings().nNarrowType = 1 << (instr[i].nJobType - 1);
								} else {
									GetSettings().nNarrowType |= (1 << (instr[i].nJobType - 1));
								}
							}
						}
					}
				}
			}
			// SetFilter runs FilterList, and SetSortButtonText then recomputes both markers from
			// the settings just written, which is what flips the Compat marker.
			SortSettingSave(GetSettings().nSortType, GetSettings().nNarrowType, GetSettings().isReverseSort);
			SetFilter(GetSettings().nRarities, GetSettings().baPowers, GetSettings().nPassiveID, GetSettings().nLevelRange, GetSettings().nSex, GetSettings().nCompat);
			SetSortButtonText();
		}
	}
	/// <summary>
	/// Handles long presses: a grid frame or "PlayerFrame" opens the detail view, and
	/// "PlayerFaceClone_N" shows the promote material for clone number N.
	/// </summary>
	public IEnumerator OnPushButtonLong(string name)
	{
		if(name.SplitName(0, '_') == "Item")
		{
			if (ScriptController.Instance.IsRunScript() && !ScriptController.Instance.IsWaitEnd()) {
				yield break;
			}
			PlayerFrameSN_ListItem script = gameObject.FindFromNameInChild(name, int.MaxValue).GetComponent<PlayerFrameSN_ListItem>();
			if(script.playerData != null) {
				OnDetail(script);
			}
                //   キャラクターの詳細を開く
		} else if(name == "PlayerFrame") {
			OnDetail(playerTarget);
		} else if(name.SplitName(0, '_') == "PlayerFaceClone") {
                    //限界突破editview

			int promoteID = GameWorkData.Instance.nPlayerPromoteSelectID;
			// Nothing is shown unless a promote recipe is selected and it names a material for
			// this clone number.
			if(promoteID == 0) {
				yield break;
			}

			int nCloneNo = name.SplitNameInt(1, '_');
			int nMaterialPlayerID = ConstData.Instance.playerPromote[promoteID].GetMaterialPlayerID(nCloneNo);
			if (nMaterialPlayerID <= 0) {
				yield break;
			}
			ConstPlayerData constPlayerData = ConstData.Instance.playerData[nMaterialPlayerID];
			int cardIndex = 0;
			KTUIRoot.PlayerStatusList(null, constPlayerData, false, true, cardIndex, gameObject, -1);
		}
	}

	/// <summary>
	/// Must run before the list is filled: it creates the viewport and drag parents, then
	/// UpdateRange and InitGridFrame in that order, because UpdateRange reads objectDrag's scale
	/// and InitGridFrame reads rectRange.
	/// </summary>
	void InitList()
	{
		if (viewportLayerID == LayerID.NotChange) {
			// Without an explicit layer, the viewport takes the layer of objRange.
			viewportLayerID = (LayerID)objRange.gameObject.layer;
		}
		//------- スクロールビュー（ビューポート）生成　-------
		objViewport = new GameObject("ViewPort");       //ビューポート用空オブジェクト生成
		objViewport.gameObject.layer = (int)viewportLayerID;
		objViewport.transform.parent = this.transform;
		objViewport.transform.localPosition = Vector3.zero;
		objViewport.transform.localRotation = Quaternion.identity;
		objViewport.transform.localScale = Vector3.one;

		objectDrag = new GameObject("ListParent");      //ビューポート用空オブジェクト内の最前面に空オブジェクトを生成（スクロール替え用）
		objectDrag.gameObject.layer = (int)viewportLayerID;     //作成したオブジェクトにレイヤー設定
		objectDrag.transform.parent = objViewport.transform;    //objViewport内に設置する
		objectDrag.transform.localPosition = new Vector3(0, 0, 100);
		objectDrag.transform.localRotation = Quaternion.identity;
		objectDrag.transform.localScale = Vector3.one;

		UpdateRange();
		InitGridFrame();
		return;
	}

	/// <summary>
	/// Converts objRange's world scale into objectDrag's local units and centres the rectangle on
	/// objRange's local position plus the offsets. Range scale 6 x 4 with drag scale 1 and no
	/// offsets gives a 6 x 4 rect starting at (cx - 3, cy - 2).
	/// </summary>
	private void UpdateRange()
	{
		// スクロールビュー表示範囲の設定
		if(objRange != null)
		{
			float w = (objRange.transform.lossyScale.x + viewportOffsetSize.x) / objectDrag.transform.lossyScale.x;
			float h = (objRange.transform.lossyScale.y + viewportOffsetSize.y) / objectDrag.transform.lossyScale.y;	//親オブジェクトのサイズを除いて実数値で表現
			rectRange = new Rect(objRange.transform.localPosition.x + viewportOffsetPos.x - w * 0.5f,
			                     objRange.transform.localPosition.y + viewportOffsetPos.y - h * 0.5f, w, h);
		}
	}

	/// <summary>
	/// Lays out one reusable frame per cell. Here w is the vertical pitch and h the horizontal
	/// pitch; with the defaults (scale 1.25, gap 0.06) w = 0.9975 and h = 1.435.
	/// </summary>
	private void InitGridFrame()
	{
		//　距離計算
		float w = 0.75f * nItemScale + nItemGap;		//高さ
		float h = 1.1f * nItemScale + nItemGap;			//横幅

		//　列と行を計算
		MaxRow = Mathf.FloorToInt( rectRange.height / w);
		MaxCol = Mathf.FloorToInt( rectRange.width / h);

		//　始点取得
		float x = objRange.transform.localPosition.x + h / 2 - rectRange.width / 2 + (rectRange.width - MaxCol * h) / 2;
		float y = objRange.transform.localPosition.y - w / 2 + rectRange.height / 2 - (rectRange.height - MaxRow * w) / 2;

		objPlayerFrame = new GameObject[MaxRow * MaxCol];
		objPlayerFrameSN = new PlayerFrameSN_ListItem[MaxRow * MaxCol];

		//　グリッドフレームの設置
		for (int r = 0; r < MaxRow; r++)
		{
			for (int c = 0; c < MaxCol; c++)
			{
				int nNum = c + r * MaxCol;
				float px = x + c * h;
				float py = y - r * w;

				objPlayerFrame[nNum] = (GameObject)Instantiate(pfPlayerFrameSN, new Vector3(0, 0, 30), Quaternion.identity);
				// OnPushButton locates the pressed frame by this name.
				objPlayerFrame[nNum].name = "Item_" + (nNum).ToString();
				objPlayerFrame[nNum].transform.parent = objList.transform;
				objPlayerFrame[nNum].transform.localPosition = new Vector3(px, py, 30);
				objPlayerFrame[nNum].transform.localScale = new Vector3(nItemScale, nItemScale, 1);
				objPlayerFrame[nNum].SetLayerChildAll(objList);
				objPlayerFrame[nNum].SetActive(false);

				objPlayerFrameSN[nNum] = objPlayerFrame[nNum].GetComponent<PlayerFrameSN_ListItem>();

				// Each frame is given a list button, replacing a plain KTUIButton if the prefab
				// has one, with presses routed back to this object as messages.
				KTUIListButtonCached button = objPlayerFrame[nNum].GetComponent<KTUIListButtonCached>();
				if (button == null)
				{
					KTUIButton script = objPlayerFrame[nNum].GetComponent<KTUIButton>();
					if (script != null)
						Destroy(script);
					button = objPlayerFrame[nNum].AddComponent<KTUIListButtonCached>();
				}
				button.isFlashOnPush = true;
				button.objFlashOnPush = objPlayerFrameSN[nNum].objFlashOnPush;
				button.ignoreDisable = objPlayerFrameSN[nNum].objIgnoreDisable;
				button.mouseProcessType = MouseProcessType.LongTouch;
				button.messageReciever = gameObject;
			    button.color_disable = Color.white;
				// Selection dialogs remove the minimum press delay so taps register immediately.
				if(nMaxSelection > 0) {
                    button.pushDelayMin = 0f;
                }
				objPlayerFrameSN[nNum].buttonScript = button;
			}
		}

		if(bShowReleaseButton)
		{
			//外すボタンの設置
			objReleaseFrame = (GameObject)Instantiate(pfPlayerFrameSN, new Vector3(0, 0, 30), Quaternion.identity);
			objReleaseFrame.name = "Item_-1";
			objReleaseFrame.transform.parent = objList.transform;
			objReleaseFrame.transform.localPosition = new Vector3(x, y, 30);
			objReleaseFrame.transform.localScale = new Vector3(nItemScale, nItemScale, 1);
			objReleaseFrame.SetLayerChildAll(objList);
			objReleaseFrame.SetActive(false);

			objReleaseFrameSN = objReleaseFrame.GetComponent<PlayerFrameSN_ListItem>();

			KTUIListButtonCached button = objReleaseFrame.GetComponent<KTUIListButtonCached>();
			if (button == null)
			{
				KTUIButton script = objReleaseFrame.GetComponent<KTUIButton>();
				if (script != null)
					Destroy(script);
				button = objReleaseFrame.AddComponent<KTUIListButtonCached>();
			}
			button.isFlashOnPush = true;
			button.objFlashOnPush = objReleaseFrameSN.objFlashOnPush;
			button.ignoreDisable = objReleaseFrameSN.objIgnoreDisable;
			button.mouseProcessType = MouseProcessType.LongTouch;
			button.messageReciever = gameObject;
			button.color_disable = Color.white;
			if(nMaxSelection > 0) {
                button.pushDelayMin = 0f;
            }
			objReleaseFrameSN.buttonScript = button;

			objReleaseFrame.gameObject.FindFromNameInChild("DeselectText", int.MaxValue).SetActive(true);
			objReleaseFrame.gameObject.FindFromNameInChild("DeselectText", int.MaxValue).gameObject.FindFromNameInChild("Text", int.MaxValue).gameObject.ChangeText("(はずす)".Localize());
			// Null player data plus bHasDeselectText marks this frame as the deselect choice.
			objReleaseFrameSN.playerData = null;
			objReleaseFrameSN.bHasDeselectText = true;
		}

		return;
	}

	/// <summary>
	/// Players rejected here are left out silently; only FilterCheck rejections count toward
	/// bIsFiltered.
	/// </summary>
	protected virtual bool ListFilterCheck(PlayerData player)
	{
		return true;
	}
	protected virtual bool FilterCheck(PlayerData player)
	{
		return true;
	}

	/// <summary>
	/// Rebuilds pdFilteredList from owned players, recomputes the page count, updates the page
	/// arrows, then sorts and redraws.
	/// </summary>
	public void FilterList()
	{
		pdFilteredList.Clear();
		bIsFiltered = false;
		int nMax = GameData.Instance.playerData.GetHavePlayerNum();
		for (int i = 0; i < nMax; i++)
		{
			if (ListFilterCheck(GameData.Instance.playerData[i])) {
				if (FilterCheck(GameData.Instance.playerData[i])) {
					pdFilteredList.Add(GameData.Instance.playerData[i]);
				} else {
					bIsFiltered = true;
				}
			}
		}

		if (pdFilteredList.Count == 0) {
			scriptPage.nMaxPage = 1;
		} else {
			// The filter cell takes one slot. With 12 cells and 12 players and no rejections, the
			// release button gives 12 / 12 + 1 = 2 pages (13 entries), otherwise (12 - 1) / 12 + 1
			// = 1 page.
			int listNum = (!bIsFiltered) ? pdFilteredList.Count : pdFilteredList.Count + 1;
			if (bShowReleaseButton && playerTarget != null) {
				scriptPage.nMaxPage = Mathf.FloorToInt(listNum / (MaxRow * MaxCol)) + 1;
			}
			else {
				scriptPage.nMaxPage = Mathf.FloorToInt((listNum - 1) / (MaxRow * MaxCol)) + 1;
			}
		}
		// The page is clamped before redraw so RefreshList never starts beyond the list; SortList
		// later resets to page 1 anyway.
		if (scriptPage.nPage > scriptPage.nMaxPage) {
			scriptPage.nPage = scriptPage.nMaxPage;
			ChangePage();
		}
		scriptPage.ChangePage();
		// With a single page the arrows are hidden and the page button disabled.
		if (scriptPage.nMaxPage == 1) {
			gameObject.FindFromNameInChild("LeftButton", int.MaxValue).SetActive(false);
			gameObject.FindFromNameInChild("RightButton", int.MaxValue).SetActive(false);
			gameObject.FindFromNameInChild("Page", int.MaxValue).GetComponent<KTUIButton>().disable = true;
		} else {
			gameObject.FindFromNameInChild("LeftButton", int.MaxValue).SetActive(true);
			gameObject.FindFromNameInChild("RightButton", int.MaxValue).SetActive(true);
			gameObject.FindFromNameInChild("Page", int.MaxValue).GetComponent<KTUIButton>().disable = false;
		}

		SelectCheck();
		SortList();
	}

	protected virtual int SortCheck(PlayerData player, PlayerData playerComp)
	{
		return 0;
	}
	/// <summary>
	/// Sorting happens before the null slots are inserted, so SortCheck never receives them.
	/// List.Sort is not stable, so players that compare equal may come out in any order.
	/// </summary>
	protected void SortList()
	{
		pdFilteredList.Sort((PlayerData player, PlayerData playerComp) => SortCheck(player, playerComp));

		if (bShowReleaseButton && playerTarget != null) {
			pdFilteredList.Insert(0, null);
		}

		if(bIsFiltered) {
			pdFilteredList.Add(null);
		}
		// Every re-sort returns to page 1.
		scriptPage.nPage = 1;
		scriptPage.ChangePage();
		RefreshList();
	}

	protected virtual bool EnableStatusCheck(PlayerData player, out string text)
	{
		text = null;
		return true;
	}
	protected virtual bool NormalStatusCheck(PlayerData player, out string text)
	{
		text = null;
		return false;
	}
	protected virtual bool SelectedStatusCheck(PlayerData player, out string text)
	{
		text = null;
		return false;
	}
	protected virtual string PlayerFrameSortDisplay(PlayerData player)
	{
		return string.Empty;
	}

	/// <summary>
	/// Enable comes first because frames are reused across pages and must drop the previous
	/// player's disabled state. Order after that: enable check, then the full-selection rule (only
	/// for multi-select), then the special selected status, which can override either.
	/// </summary>
	protected void FrameStatusCheck(GameObject obj, PlayerFrameSN_ListItem script)
	{
		script.Enable();

		string text;
		if(!EnableStatusCheck(script.playerData, out text)) {
			script.Disable(text);
			script.ShowNormalText(false, string.Empty);
		} else {
			if(nMaxSelection > 1 && pdSelectedList.Count == nMaxSelection && !pdSelectedList.Contains(script.playerData)) {
				script.Disable("");
			}

			bool bSetText = NormalStatusCheck(script.playerData, out text);
			script.ShowNormalText(bSetText, text);
		}

		if(SelectedStatusCheck(script.playerData, out text)) {
			script.DisableSp(text);
		}
	}

	/// <summary>
	/// Drops protected players from the selection before redrawing; i is stepped back because
	/// Remove shifts the following entries down.
	/// </summary>
	public void StatusUpdateRefreshList() {
		for (int i = 0; i < pdSelectedList.Count; i++) {
			if (pdSelectedList[i].isProtect) {
				pdSelectedList.Remove(pdSelectedList[i]);
				i--;
			}
		}
		RefreshList();
	}

	/// <summary>
	/// Redraws the current page. Frame i shows entry (nPage - 1) * cells + i, so page 2 of a 3 x 4
	/// grid starts at entry 12.
	/// </summary>
	public void RefreshList()
	{
		if(objPlayerFrame == null)
			return;

        //   現在表示しているページの先頭要素番号
		int nNum = (scriptPage.nPage - 1) * (MaxRow * MaxCol);
		for(int i = 0; i < objPlayerFrame.Length; i ++)	{
			if (bShowReleaseButton && objPlayerFrameSN[i].GetFrame() != null) {
				PlayerFrameSN frameSN = objPlayerFrameSN[i].GetFrame().GetComponent<PlayerFrameSN>();
                //   ソートボタン名表示を非表示にする
                frameSN.objSortDetail.SetActive(false);
                //転職ボタン表示を非表示にする
                frameSN.objClassChange.SetActive(false);
			}
            //先頭要素の場合
			if (bShowReleaseButton && i == 0) {
				objReleaseFrame.SetActive(false);
			}
			
			if (nNum + i < pdFilteredList.Count) {
                //   フィルタテキストを持ち、絞り込み後の要素の的が空の場合
				if (bIsFiltered && pdFilteredList[nNum + i] == null) {
					// A null in the first cell of page 1 with the release button shown is the
					// release slot, not the filter cell, so it falls through.
					if (!bShowReleaseButton || nNum + i != 0) {
						objPlayerFrame[i].SetActive(true);
						objPlayerFrameSN[i].bHasFilterText = true;
						objPlayerFrameSN[i].playerData = pdFilteredList[nNum + i];
						objPlayerFrameSN[i].Selected(false, -1);
						continue;
					}
				}

				// Without the release button every non-filter entry, null or not, is drawn as a
				// normal frame.
				if (!bShowReleaseButton || pdFilteredList[nNum + i] != null) {
					objPlayerFrame[i].RemovePushAnime();
					objPlayerFrame[i].GetComponent<KTUIListButton>().objDisable = null;
					objPlayerFrame[i].SetActive(true);
					objPlayerFrameSN[i].bHasFilterText = false;
					objPlayerFrameSN[i].playerData = pdFilteredList[nNum + i];
					FrameStatusCheck(objPlayerFrame[i], objPlayerFrameSN[i]);
                    
					// The shown number is the 1-based selection order.
					if (pdSelectedList.Contains(objPlayerFrameSN[i].playerData)) {
						objPlayerFrameSN[i].Selected(true, pdSelectedList.IndexOf(objPlayerFrameSN[i].playerData) + 1);
					} else {
						objPlayerFrameSN[i].Selected(false, -1);
					}
				} else {
					objReleaseFrame.SetActive(true);
					objPlayerFrame[0].SetActive(false);
				}
			} else {
                //   先頭要素番号+i　が絞り込み後の要素数を超える場合(空行にあたる)
                //   表示フレームを消す
				objPlayerFrame[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// index &gt;= 0 means the player was just removed; otherwise it was just added.
	/// </summary>
	protected void RefreshSelected(PlayerFrameSN_ListItem script, int index)	//	選択されていったときのリフレッシュ処理
	{
		if(index >= 0) {
			script.Selected(false, -1);
			for(int i = 0; i < objPlayerFrame.Length; i ++) {
				// Renumbers the remaining selections after a removal. Every frame on the page is
				// updated.
				int listindex = pdSelectedList.IndexOf(objPlayerFrameSN[i].playerData) + 1;
				// Only frames whose player is still selected get their number rewritten.
				if(listindex > 0) {
					objPlayerFrameSN[i].objSelectedText.ChangeText(listindex.ToString());
					objPlayerFrameSN[i].nSelectNumber = listindex;
				}
			}
			// Dropping from the limit to one below needs a full redraw so frames disabled by the
			// limit rule become enabled again.
			if(pdSelectedList.Count == nMaxSelection - 1) {
				RefreshList();
			}
		} else {
			// A newly added player is last, so its number equals the new count.
			script.Selected(true, pdSelectedList.Count);
			// Reaching the limit needs a full redraw so FrameStatusCheck disables the unselected
			// frames.
			if(pdSelectedList.Count == nMaxSelection) {
				RefreshList();
			}
		}
	}

	virtual protected void OnPageChange()	{}

	protected void ChangePage()
	{
		RefreshList();
		OnPageChange();
	}

	/// <summary>
	/// The detail view gets the whole filtered list, which may include the null slots.
	/// </summary>
	protected virtual void OnDetail(PlayerData player)
	{
		KTUIRoot.PlayerStatusList(pdFilteredList.ToArray(), player, false, false, 1, gameObject);
		if(objReceiver != null) {
			objReceiver.SendMessage("OnDetail", player, SendMessageOptions.DontRequireReceiver);
		}
	}

	protected virtual void OnDetail(PlayerFrameSN_ListItem script)
	{
		KTUIRoot.PlayerStatusList(pdFilteredList.ToArray(), script.playerData, false, false, 1, gameObject);
		if(objReceiver != null) {
			objReceiver.SendMessage("OnDetail", script.playerData, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Does nothing when no sort types are registered. Entries that are not SortTypeInfo leave null
	/// items. The dialog type is chosen by flag priority: IsSortFilter, then IsPlayerSortFilter,
	/// then IsShowNarrowSort, otherwise the shop dialog.
	/// </summary>
	void SortSettingMenu()
	{
		int count = sortTypeInfo.Count;
		if (count > 0) {
			SortSetting.Item[] args = new SortSetting.Item[count];
			for (int i = 0; i < count; ++i) {
				SortTypeInfo info = sortTypeInfo[i] as SortTypeInfo;
				if (info != null) {
					args[i] = new SortSetting.Item(info.m_nID, info.m_szName);
				}
			}

			SortSetting dlg;
			if (IsSortFilter) {
				dlg = KTUIRoot.FilterSetting(gameObject,
			                             GetSettings().nSortType,
			                             GetSettings().nNarrowType,
			                             GetSettings().isReverseSort,
				                         args);
			} else if (IsPlayerSortFilter) {
				dlg = KTUIRoot.PlayerSortSetting(gameObject,
			                                 HaveCommonJobFilter,
			                                 GetSettings().nSortType,
			                                 GetSettings().nNarrowType,
			                                 GetSettings().isReverseSort,
			                                 GetSettings().nRarities,
			                                 GetSettings().baPowers,
			                                 GetSettings().nPassiveID,
			                                 GetSettings().nLevelRange,
			                                 GetSettings().nSex,
			                                 GetSettings().nCompat,
			                                 args);
			} else if (IsShowNarrowSort) {
				dlg = KTUIRoot.SortSetting(gameObject,
				                           GetSettings().nSortType,
				                           GetSettings().nNarrowType,
				                           GetSettings().isReverseSort,
				                           args);
			} else {
				dlg = KTUIRoot.ShopSortSetting(gameObject,
			                               GetSettings().nSortType,
			                               GetSettings().isReverseSort,
			                               args);
			}
			dlg.objectHide = null;
		}
	}

	protected virtual void SortSettingSave(int nSortType, int nNarrowType, bool isReverseSort) {
	}
	protected virtual void FilterSettingSave(int nRarities, BitArray baPowers, int nPassiveID, int nLevelRange, int nSex, int nCompat) {
	}

	/// <summary>
	/// Saving and refiltering happen here, so every sort change re-sorts and returns to page 1.
	/// </summary>
	public void SetSortType(int nType, bool isReverseSort)
	{
		GetSettings().isReverseSort = isReverseSort;
		GetSettings().nSortType = nType;
		SortSettingSave(nType, GetSettings().nNarrowType, isReverseSort);
		FilterList();
		SetSortButtonText();
	}
	/// <summary>
	/// Only stores the value; the list is not refiltered until a later FilterList, for example
	/// through SetSortType or SetFilter.
	/// </summary>
	public void SetNarrowType(int nType)
	{
		if(GetSettings().nNarrowType != nType) {
			GetSettings().nNarrowType = nType;
		}
	}

	/// <summary>
	/// bPowerSet becomes true only if a released power's ID is set in baPowers; bits for other IDs
	/// do not count. This does not update the sort button label; the Compat path calls
	/// SetSortButtonText itself afterwards.
	/// </summary>
	public void SetFilter(int nRarities, BitArray baPowers, int nPassiveID, int nLevelRange, int nSex, int nCompat)
	{
		GetSettings().nRarities = nRarities;
		GetSettings().baPowers = baPowers;

		GetSettings().bPowerSet = false;
		ConstPowerListData[] powerList = ConstPowerListData.GetReleasedList();
		foreach (ConstPowerListData powerListData in powerList) {
			if (baPowers[powerListData.id]) {
				GetSettings().bPowerSet = true;
				break;
			}
		}

		GetSettings().nPassiveID = nPassiveID;
		GetSettings().nLevelRange = nLevelRange;
		GetSettings().nSex = nSex;
		GetSettings().nCompat = nCompat;
		FilterSettingSave(nRarities, baPowers, nPassiveID, nLevelRange, nSex, nCompat);
		FilterList();
	}

	public void OnSelectSortList(SelectDlgBase<SimpleSelectItem, SimpleSelect.Item>.Result param)
	{
		// Dialog result callbacks: the plain list and the down arrow sort ascending, the up arrow
		// sorts reversed.
		SetSortType(param.item.m_nID, false);
	}
	public void OnSelectSortListUp(int nID)
	{
		SetSortType(nID, true);
	}
	public void OnSelectSortListDown(int nID)
	{
		SetSortType(nID, false);
	}
	public void OnSelectNarrowList(int nNarrowType)
	{
		SetNarrowType(nNarrowType);
	}

	public void OnSelectFilter(ClientSettingData.FilterSetting filter)
	{
		SetFilter(filter.nRarities, filter.baPowers, filter.nPassiveID, filter.nLevelRange, filter.nSex, filter.nCompat);
	}

	/// <summary>
	/// Sets the sort button label and the two "on" markers; all of it runs only when a sort type
	/// matches the current nSortType and objSort has a KTUIButton.
	/// </summary>
	protected void SetSortButtonText()
	{
		if (objSort != null) {
			int count = sortTypeInfo.Count;
			for (int i = 0; i < count; ++i) {
				SortTypeInfo info = sortTypeInfo[i] as SortTypeInfo;
				if ((info != null) && info.m_nID == GetSettings().nSortType) {
					KTUIButton script = objSort.GetComponent<KTUIButton>();
					if (script != null) {
						string text = info.m_szName;
						if (GetSettings().isReverseSort) {
							// ▲ marks a reversed sort and ▼ a normal one.
							text += "▲";
						} else {
							text += "▼";
						}
						script.SetButtonText(text);

						if (objSortSelected != null) {
							int narrowType = GetSettings().nNarrowType;
							// The filter marker is on when any setting is away from its default;
							// the narrow type counts only when it is above 0 and differs from 31
							// (common job open and HaveCommonJobFilter) or 15 otherwise.
							if ((narrowType > 0 && narrowType != ((NetConf.IsCommonJobOpen && HaveCommonJobFilter) ? 31 : 15))
							    || (GetSettings().nRarities > 0)
							    || (GetSettings().nPassiveID > 0)
							    || (GetSettings().bPowerSet)
							    || (GetSettings().nLevelRange > 0)
							    || (GetSettings().nSex > 0)
							    || (GetSettings().nCompat > 0)
							    ) {	// ON の状態
								objSortSelected.SetActive (true);
								if (script.textObject != null) {
									script.textObject.SetObjectColor(GameColor.Dark);
								}
							} else {	// OFF の状態
								objSortSelected.SetActive (false);
								if (script.textObject != null) {
									script.textObject.SetObjectColor(GameColor.FixText);
								}
							}
						}

						if (objCompat != null && objCompatSelected != null) {	// 最適フォーメーション
							// The Compat marker defaults to on; during expedition formation it
							// turns off as soon as any instruction requirement is missing from the
							// current settings.
							bool b = true;
							KTUIButton script2 = objCompat.GetComponent<KTUIButton>();
							if (GameWorkData.Instance.isExpeditionFormation) {
								ExpeditionDataOne expeditionOne = null;
								foreach (ExpeditionDataOne o in GameWorkData.Instance.expedition.expeditions) {
									if (o.nDungeonID == GameWorkData.Instance.nHome_SelectExpeditionDungeonID) {
										expeditionOne = o;
										break;
									}
								}
								if (expeditionOne != null) {
									ConstExpeditionInstruction[] instr = new ConstExpeditionInstruction[] {ConstData.Instance.expeditionInstruction[expeditionOne.nInstructionID1], ConstData.Instance.expeditionInstruction[expeditionOne.nInstructionID2]};
									for (int j = 0; j < 2; ++j) {
										if(instr[j] == null) {
											continue;
										}

										if (instr[j].nPower > 0) {
											if (GetSettings().baPowers[instr[j].nPower] == false) {
												b = false;
												break;
											}
										}
										if (instr[j].nRareGE > 0) {
											for (int l = instr[j].nRareGE; l <= instr[j].nRareLE; l++) {
												// Checks each rarity bit in the same r-1 mapping the
												// Compat button sets; the break only leaves this
												// inner loop, but b is already false.
												if (((1 << (l - 1)) & GetSettings().nRarities) == 0) {
													b = false;
													break;
												}
											}
										}
										if (instr[j].nSex > 0) {
											if (GetSettings().nSex != instr[j].nSex) {
												b = false;
												break;
											}
										}
										if (instr[j].nJobType > 0) {
											// A job instruction is never counted as met while the
											// narrow type is still 31 or 15, matching how the
											// Compat button replaces those values.
											if (GetSettings().nNarrowType == 31 || GetSettings().nNarrowType == 15) {
												b = false;
												break;
											}
											if (((1 << (instr[j].nJobType - 1)) & GetSettings().nNarrowType) == 0) {
												b = false;
												break;
											}
										}
									}
								}
							}
							if (b) {
								objCompatSelected.SetActive (true);
								if (script2.textObject != null) {
									script2.textObject.SetObjectColor(GameColor.Dark);
								}
							} else {
								objCompatSelected.SetActive (false);
								if (script2.textObject != null) {
									script2.textObject.SetObjectColor(GameColor.FixText);
								}
							}
						}
					}
					break;
				}
			}
		}
	}
}
