/*
 * Runs the succession screen: the player picks a base officer, then a master officer, then the
 * master's trait to pass on, then the base slot it overwrites, and optionally assistants, before
 * confirming. Six pages sit side by side under one parent object, and sliding that parent brings
 * one page into view. nCurrentPage, the chosen players and the two passive indices are shared by
 * every handler. Page components receive this object and a method name to report selections. Each
 * handler updates the shared state, calls Refresh to push it into the target page, then ChangePage
 * to slide there. Confirming opens a yes/no dialog that names SendRequest, which either shows a
 * rarity warning or sends the request and switches to the animation scene.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 部隊編成画面・武将継承メイン。
/// </summary>
public class SetupCorpsSuccessionMain : SceneMainBase
{

	// 一度に選択可能な補佐武将の数
	public const int MAX_ASSIST = 5;

	#region SerializeField.

	/// <summary>
	/// Filled in OnAwake in PAGES order, so strTitles[nCurrentPage] is the title of the page being
	/// shown.
	/// </summary>
	private string[] strTitles;

	// 見せるページコンポーネント
	public GameObject[] arPages;

	// 二次表示用ページコンポーネント
	public GameObject[] arSecondaryPages;

	// プレハブの親
	protected GameObject objParent;

	// 選択確認フレーム
	public GameObject prefabPlayerSelectSYesNo;
	/// <summary>
	/// Rarity warning dialog that SendRequest creates from prefabPlayerSelectSYesNo when a
	/// high-rarity officer is among those to be consumed.
	/// </summary>
	private GameObject objPlayerSelectSYesNo;

	// アニメ移動用ベクトル
	private float fMoveTo;
	// アニメ移動速度
	private float fSpeed;
	// 現在のページ
	private int nCurrentPage;

	// 継承武将
	private PlayerData basePlayer;
	// 師範武将
	private PlayerData materialPlayer;
	// 補佐武将
	private PlayerData[] assistPlayer;

	/// <summary>
	/// List selectors, used when bUseGridList is false. The PlayerSelectSGrid fields below are used
	/// when it is true, so for each page only one of the pair is ever assigned.
	/// </summary>
	private PlayerSelectSMain baseSelect;
	private PlayerSelectSMain materialSelect;
	private PlayerSelectSMain assistSelect;

	private PlayerSelectSGrid baseSelectG;
	private PlayerSelectSGrid materialSelectG;
	private PlayerSelectSGrid assistSelectG;

	/// <summary>
	/// Page 3 chooses the base slot to overwrite and page 2 chooses the master trait to pass on.
	/// ChangePage sets isOnScreen only on the selector of the page being shown.
	/// </summary>
	private SelectPassive basePassiveSelect;
	private SelectPassive materialPassiveSelect;
	private SuccessionConfirm confirmPage;

	/// <summary>
	/// Prefabs for pages 1 and 5, which InitPages holds back instead of instantiating.
	/// SetPageActive creates each page from its prefab once, then sets the field to null so the
	/// page is not created again.
	/// </summary>
	private GameObject prefabMaterial;
	private GameObject prefabAssist;

	/// <summary>
	/// Snapshot of the previous choice, taken when the player jumps from confirmation to re-pick
	/// the base or master, so Back can restore it.
	/// </summary>
	private PlayerData tempBasePlayer;
	/// <summary>
	/// Page on which Back returns straight to confirmation instead of stepping one page back. -1
	/// means there is no such page, and Refresh(Main) sets it back to -1.
	/// </summary>
	private int nBackLimit = -1;
	private PlayerData tempMaterialPlayer;

	/// <summary>
	/// Indices into basePlayer.passive (the slot to overwrite) and materialPlayer.passive (the
	/// trait to pass on). -1 means not chosen yet.
	/// </summary>
	private int nBasePassiveIndex = -1;
	private int nMaterialPassiveIndex = -1;

	/// <summary>
	/// Copies of the two indices, saved together with tempBasePlayer and tempMaterialPlayer.
	/// </summary>
	private int nTempBasePassive = -1;
	private int nTempMaterialPassive = -1;

	
	#endregion

	#region Private member variables.
	// ページング中かどうか
	private bool isMoving;

	/// <summary>
	/// 継承ページ一覧
	/// </summary>
	public enum PAGES
	{
		/// <summary>
		/// Each member's value is its page index. It indexes arPages, arSecondaryPages and
		/// strTitles and is compared with nCurrentPage, so reordering the members changes which
		/// page each value means.
		/// </summary>
		Base,
		Material,
		MaterialPassive,
		BasePassive,
		Main,
		Assist
	};
	
	#endregion

	/// <summary>
	/// Set once in OnStart. Every method rereads it to choose between arSecondaryPages with grid
	/// selectors and arPages with list selectors.
	/// </summary>
	private bool bUseGridList = false;

	#region 初期化処理

	protected override void OnStart()
	{
		base.OnStart();

		// Must be read before InitPages, which uses it to choose the page set.
		bUseGridList = ClientSettingData.Instance.isOptimizedList;

		// 入力無効
		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);

		// 綺麗に座標変更できるよう便宜上親を作る
		objParent = Instantiate(new GameObject("Parent")) as GameObject;
		// Every page is parented to this object, so changing its local x in OnUpdate slides all
		// pages together.
		objParent.transform.parent = transform;

		// ページ初期化
		InitPages();

	}

	protected override void OnAwake()
	{
		base.OnAwake();
		Hook_HelpMessage();
		strTitles = new string[] {
			"継承武将選択".Localize(),
			"師範武将選択".Localize(),
			"継承特性選択".Localize(),
			"上書き特性選択".Localize(),
			"確認".Localize(),
			"補佐武将選択".Localize()
		};
	}

	#endregion

	// Update is called once per frame
	protected override void OnUpdate()
	{
		base.OnUpdate();
		// ページング
		GameObject[] objPage;
		if (bUseGridList)
			objPage = arSecondaryPages;
		else
			objPage = arPages;

		// Pages slide only when more than one exists. MoveTowards lands exactly on fMoveTo once
		// the remaining distance fits in one step, which lets the exact equality test below end
		// the slide.
		if (objPage.Length > 1)
			objParent.transform.localPosition = Vector3.MoveTowards(objParent.transform.localPosition, new Vector3(fMoveTo, objParent.transform.localPosition.y, objParent.transform.localPosition.z), fSpeed * Time.deltaTime);

		// After the slide ends, only the current page stays active. SetPageActive runs for every
		// index here, so the deferred pages 1 and 5 are created, inactive, on the first frame the
		// parent settles. That is why Refresh can reach their selectors before ChangePage
		// activates them.
		if (objParent.transform.localPosition.x == fMoveTo)
		{
			// 移動を止める
			isMoving = false;

			for (int i = 0; i < objPage.Length; i++)
			{
				SetPageActive(i, i == nCurrentPage);
			}
		}
	}

	/// <summary>
	/// ページを初期化
	/// </summary>
	protected void InitPages()
	{
		GameObject[] objPage;
		if (bUseGridList)
			objPage = arSecondaryPages;
		else
			objPage = arPages;


		// Pages are spaced one screen apart, at wxScreen * 0.01 units. With wxScreen 1280 the step
		// is 12.8, so page 3 sits at x 38.4. fPos also advances for null slots, so pages created
		// later land at the same spacing.
		float fPos = 0.0f;
		float fSectionWidth = CameraMain.Instance.wxScreen * 0.01f;

		for (int i = 0; i < objPage.Length; i++)
		{		// ページをひとまず実体化
			// objPage is the same array as arPages or arSecondaryPages, so these writes replace
			// its entries. Pages 1 and 5 become deferred prefabs and are left null, page 4 keeps
			// the object already in the array, and the rest are instantiated.
			if (i == 1)
			{
				prefabMaterial = objPage[i];
				objPage[i] = null;
			}
			else if (i == 5)
			{
				prefabAssist = objPage[i];
				objPage[i] = null;
			}
			else if (i != 4)
				objPage[i] = Instantiate(objPage[i]) as GameObject;
		}

		for (int i = 0; i < objPage.Length; i++)
		{
			// ページを配置

			if (objPage[i] != null)
			{
				objPage[i].transform.parent = objParent.transform;
				objPage[i].transform.localPosition = new Vector3(fPos, 0, 0);
			}

			fPos += fSectionWidth;
		}


		// タイトルを変える
		objSceneMenuRoot.GetComponent<SceneMenuRoot>().objTitleText.ChangeText(strTitles[nCurrentPage]);

		// Page 0 allows a single choice that is decided as soon as it is picked, and it reports to
		// OnSelectBaseGrid. The list variant reports to OnSelectBase instead.
		if( bUseGridList )
		{
			baseSelectG = objPage[0].GetComponent<PlayerSelectSGrid>();
			baseSelectG.mode = PlayerSelectSGrid.Mode.SuccessionBasePlayer;
			baseSelectG.nMaxSelection = 1;
			baseSelectG.objReceiver = gameObject;
			baseSelectG.bAutoDecideOnMaxSelect = true;
			baseSelectG.szOnDecide = "OnSelectBaseGrid";
			baseSelectG.szOnSelect = string.Empty;
		}
		else
		{
			baseSelect = objPage[0].GetComponent<PlayerSelectSMain>();
			//リストコンポーネント
			baseSelect.methodSelected = "OnSelectBase";
			baseSelect.objectReciever = gameObject;
			// The list is given the chosen master and that master's trait, if one is chosen. At
			// start no trait index is set, so null is passed.
			baseSelect.SetMode_SuccessionBasePlayer(basePlayer, materialPlayer, (nMaterialPassiveIndex < 0) ? null : materialPlayer.passive[nMaterialPassiveIndex]);
		}

		// 特性選択
		objPage[2].GetComponent<SelectPassive>().methodSelect = "OnSelectMaterialPassvie";
		objPage[2].GetComponent<SelectPassive>().objReceiver = gameObject;
		objPage[3].GetComponent<SelectPassive>().methodSelect = "OnSelectBasePassive";
		objPage[3].GetComponent<SelectPassive>().objReceiver = gameObject;
		basePassiveSelect = objPage[3].GetComponent<SelectPassive>();
		materialPassiveSelect = objPage[2].GetComponent<SelectPassive>();
		// 確認
		confirmPage = objPage[4].GetComponent<SuccessionConfirm>();
		confirmPage.objReceiver = gameObject;



	}

	/// <summary>
	/// ページの表示状態および実体化を管理する
	/// </summary>
	/// <param name="nPage"></param>
	/// <param name="bActive"></param>
	private void SetPageActive(int nPage, bool bActive)
	{
		// prefab when used.
		GameObject[] objPage;
		if (bUseGridList)
			objPage = arSecondaryPages;
		else
			objPage = arPages;

		float fSectionWidth = CameraMain.Instance.wxScreen * 0.01f;
		if (nPage == 1)
		{
			// Page 1 is wired like page 0 in InitPages but reports to the master handlers. Nulling
			// prefabMaterial afterwards makes later calls skip this block.
			if (objPage[nPage] == null && prefabMaterial != null)
			{
				objPage[nPage] = Instantiate(prefabMaterial) as GameObject;

				objPage[nPage].transform.parent = objParent.transform;
				objPage[nPage].transform.localPosition = new Vector3(fSectionWidth * nPage, 0, 0);

				if( bUseGridList )
				{
					materialSelectG = objPage[1].GetComponent<PlayerSelectSGrid>();
					materialSelectG.mode = PlayerSelectSGrid.Mode.SuccessionMaterialPlayer;
					materialSelectG.nMaxSelection = 1;
					materialSelectG.objReceiver = gameObject;
					materialSelectG.bAutoDecideOnMaxSelect = true;
					materialSelectG.szOnDecide = "OnSelectMaterialGrid";
					materialSelectG.szOnSelect = string.Empty;
				}
				else
				{
					materialSelect = objPage[1].GetComponent<PlayerSelectSMain>();
					materialSelect.methodSelected = "OnSelectMaterial";
					materialSelect.objectReciever = gameObject;
					materialSelect.SetMode_SuccessionMaterialPlayer(basePlayer, materialPlayer, null);
				}

				prefabMaterial = null;
			}
		}
		else if (nPage == 5)
		{
			// Page 5 accepts up to MAX_ASSIST officers and, unlike pages 0 and 1, does not set
			// bAutoDecideOnMaxSelect.
			if (objPage[nPage] == null && prefabAssist != null)
			{
				objPage[nPage] = Instantiate(prefabAssist) as GameObject;

				objPage[nPage].transform.parent = objParent.transform;
				objPage[nPage].transform.localPosition = new Vector3(fSectionWidth * nPage, 0, 0);

				if( bUseGridList )
				{
					assistSelectG = objPage[5].GetComponent<PlayerSelectSGrid>();
					assistSelectG.mode = PlayerSelectSGrid.Mode.SuccessionAssistPlayer;
					assistSelectG.nMaxSelection = MAX_ASSIST;
					assistSelectG.objReceiver = gameObject;
					assistSelectG.szOnDecide = "OnSelectAssistGrid";
					assistSelectG.szOnSelect = string.Empty;
				}
				else
				{
					assistSelect = objPage[5].GetComponent<PlayerSelectSMain>();
					assistSelect.methodSelected = "OnSelectAssist";
					assistSelect.objectReciever = gameObject;
					assistSelect.SetMode_SuccessionAssistPlayer(basePlayer, materialPlayer, assistPlayer, nMaterialPassiveIndex);
				}

				prefabAssist = null;

			}
		}

		// Pages that have not been created yet are still null and are skipped.
		if (objPage[nPage] != null)
			objPage[nPage].SetActive(bActive);

	}

	/// <summary>
	/// 継承ページを更新する.
	/// </summary>
	/// <param name="nextPage"> 更新対象ページ </param>
	protected void Refresh(PAGES nextPage = PAGES.Main)
	{
		// Each handler calls this before ChangePage, so the destination page already holds the
		// current selections when it slides in.
		switch (nextPage)
		{
			case PAGES.Main:
				// Resetting the limit here means that, once back on confirmation, Back steps to
				// the previous page again.
				nBackLimit = -1;    // 戻り不可
				// 現在の編成パネル更新
				confirmPage.SetPlayers(basePlayer, materialPlayer, assistPlayer, nBasePassiveIndex, nMaterialPassiveIndex);
				break;

			case PAGES.Base:
				// 継承可能レベルを設定
				GameWorkData.Instance.TogglePlayerLevelUpData(true);

				// ベース武将
				if( bUseGridList )
				{
					baseSelectG.pSelectedList = new PlayerData[ 0 ];
					// The base list is checked against the master trait chosen to pass on, if
					// there is one.
					baseSelectG.passiveTarget = ( nMaterialPassiveIndex < 0 ) ? null : materialPlayer.passive[nMaterialPassiveIndex];
					baseSelectG.RefreshList();
				}
				else
				{
					baseSelect.SetMode_SuccessionBasePlayer(basePlayer, materialPlayer, ( nMaterialPassiveIndex < 0 ) ? null : materialPlayer.passive[nMaterialPassiveIndex]);
					baseSelect.UpdateListItemEnableStatusAll();
				}
				break;

			case PAGES.Material:
				// 継承可能レベルを設定解除
				GameWorkData.Instance.TogglePlayerLevelUpData(false);

				// 継承適用可能かチェック
				if( bUseGridList )
				{
					materialSelectG.playerTarget = basePlayer;
					materialSelectG.pSelectedList = new PlayerData[ 0 ];
					// The master list is checked against the chosen base and the base slot chosen
					// to overwrite, if any.
					materialSelectG.passiveTarget = ( nBasePassiveIndex < 0 ) ? null : basePlayer.passive[nBasePassiveIndex];
					materialSelectG.RefreshList();
				}
				else
				{
					materialSelect.SetMode_SuccessionMaterialPlayer(basePlayer, materialPlayer, 
						( nBasePassiveIndex < 0 ) ? null : basePlayer.passive[nBasePassiveIndex]);
					materialSelect.UpdateListItemEnableStatusAll();
				}
				break;

			case PAGES.MaterialPassive:
			case PAGES.BasePassive:
				// Both trait pages receive the same state. The last argument is true for the
				// base-slot selector and false for the master-trait selector.
				basePassiveSelect.SetData(basePlayer, materialPlayer, nBasePassiveIndex, nMaterialPassiveIndex, true);
				materialPassiveSelect.SetData(basePlayer, materialPlayer, nBasePassiveIndex, nMaterialPassiveIndex, false);
				break;

			case PAGES.Assist:

				if( bUseGridList)
				{
					assistSelectG.playerTarget = basePlayer;
					assistSelectG.playerMaterial = materialPlayer;
					// The grid receives the current assistant array as its preselection.
					assistSelectG.pSelectedList = assistPlayer;
					assistSelectG.passiveSelect = nMaterialPassiveIndex;
					assistSelectG.RefreshList();
					assistSelectG.UpdateParam();
				}
				else
				{
					// 補佐武将
					assistSelect.SetMode_SuccessionAssistPlayer(basePlayer, materialPlayer, assistPlayer, nMaterialPassiveIndex);
					assistSelect.UpdateListItemEnableStatusAll();
				}
				break;

		}

	}

	/// <summary>
	/// ページ変更.
	/// </summary>
	/// <param name="nPage">表示するページ番号</param>
	protected void ChangePage(int nPage)
	{
		// Both trait selectors are marked off-screen first, and only the one for the destination
		// page is marked on again below.
		basePassiveSelect.isOnScreen = false;
		materialPassiveSelect.isOnScreen = false;

		nCurrentPage = nPage;

		// The target x is minus the page index times the page width, which brings the chosen page
		// to the parent's origin. With a width of 12.8, page 4 gives -51.2.
		fMoveTo = -(CameraMain.Instance.wxScreen * 0.01f) * nCurrentPage;

		// This speed makes the slide last 0.2 seconds; moving from 0 to -51.2 gives 256 units per
		// second. The floor of 10 makes very short moves quicker, so a 1-unit move takes 0.1
		// second instead of 0.2.
		fSpeed = Mathf.Abs(fMoveTo - objParent.transform.localPosition.x) / 0.2f;
		if (fSpeed < 10)
			fSpeed = 10;

		// While this is set, button presses and selection handlers are ignored until OnUpdate sees
		// the slide finish.
		isMoving = true;

		// タイトルを変える
		objSceneMenuRoot.GetComponent<SceneMenuRoot>().objTitleText.ChangeText(strTitles[nCurrentPage]);

		if (nCurrentPage == 3)
			basePassiveSelect.isOnScreen = true;

		if (nCurrentPage == 2)
			materialPassiveSelect.isOnScreen = true;

		// The destination page is activated at once so it is visible while sliding in. The other
		// pages are switched off only when the slide ends.
		SetPageActive(nPage, true);

	}
	#region ボタンイベント

	/// <summary>
	/// ボタンのラベル名と同じプログラム名のメソッドを呼ぶ
	/// </summary>
	/// <param name="name">ラベル名</param>
	public void OnPushButton(string name)
	{
		
		if (isMoving)
			return;

		// When the current page is the back limit, it was reached from confirmation as a detour.
		// Only base and master detours took a snapshot, which is restored here before returning to
		// Main.
		if (name == "Back")
		{
			// 戻りページが制限されていて戻るページがそれなら
			if (nBackLimit == nCurrentPage)
			{
				if (nBackLimit == (int)PAGES.Base)
				{
					basePlayer = tempBasePlayer;
					nBasePassiveIndex = nTempBasePassive;
					materialPlayer = tempMaterialPlayer;
					nMaterialPassiveIndex = nTempMaterialPassive;
					Refresh();
				}

				if (nBackLimit == (int)PAGES.Material)
				{
					materialPlayer = tempMaterialPlayer;
					nMaterialPassiveIndex = nTempMaterialPassive;
					Refresh();
				}
				ChangePage((int)PAGES.Main);
				nBackLimit = -1;
			}
			else
			{
				// On the first page Back leaves the scene. Elsewhere it clears the choice made on
				// the current page, refreshes the previous page with that cleared state, and steps
				// back one page; from Main (4) this reaches BasePassive (3).
				if (nCurrentPage == (int)PAGES.Base)
					GameController.Instance.SceneReply_SetupCorpsSuccession_Cancel();
				else
				{
					switch (nCurrentPage)
					{
						case (int)PAGES.Material:
							materialPlayer = null;
							break;

						case (int)PAGES.MaterialPassive:
							nMaterialPassiveIndex = -1;
							break;

						case (int)PAGES.BasePassive:
							nBasePassiveIndex = -1;
							break;
					}
					
					Refresh((PAGES)(nCurrentPage - 1));
					ChangePage(nCurrentPage - 1);
				}
			}
		}

		// 補佐武将に行くボタンを
		if (name.Contains("AssistPlayerAvatar") || name == "SelectAssist")
		{
			// Assistants are chosen as a detour, so Back from that page returns to Main and keeps
			// the earlier assistants.
			nBackLimit = (int)PAGES.Assist;
			Refresh(PAGES.Assist);
			ChangePage((int)PAGES.Assist);
		}

		// ベース武将に行くボタンを
		if (name == "BasePlayerAvatar")
		{
			// The whole selection is saved before the base is cleared, so Back can undo the
			// change. The master stays selected, so after a new base is picked, SelectBaseProceed
			// goes straight to slot choice or to confirmation.
			tempBasePlayer = basePlayer;
			nTempBasePassive = nBasePassiveIndex;
			tempMaterialPlayer = materialPlayer;
			nTempMaterialPassive = nMaterialPassiveIndex;
			basePlayer = null;
			nBasePassiveIndex = -1;
			nBackLimit = (int)PAGES.Base;
			Refresh(PAGES.Base);
			ChangePage((int)PAGES.Base);
		}

		// 師範武将に行くボタンを
		if (name == "MaterialPlayerAvatar")
		{
			// Only the master side is saved and cleared here; the base and its slot are kept.
			tempMaterialPlayer = materialPlayer;
			nTempMaterialPassive = nMaterialPassiveIndex;
			materialPlayer = null;
			nMaterialPassiveIndex = -1;
			nBackLimit = (int)PAGES.Material;
			Refresh(PAGES.Material);
			ChangePage((int)PAGES.Material);
		}

		if (name == "NewPlayer")		// 新特性
		{
			// Trait detours clear nothing, so Back from them returns to Main with the current
			// indices unchanged.
			nBackLimit = (int)PAGES.MaterialPassive;
			Refresh(PAGES.MaterialPassive);
			ChangePage((int)PAGES.MaterialPassive);
		}

		if (name == "OriginPlayer")		// 継承元
		{
			nBackLimit = (int)PAGES.BasePassive;
			Refresh(PAGES.BasePassive);
			ChangePage((int)PAGES.BasePassive);
		}

		if (name == "Decide")
		{
			// The count starts at 1 for the master and adds each non-null assistant. A master with
			// assistants [A, null, B] gives 3. The warning variant is shown when any of them has
			// nRare of 2 or more.
			int nTempCount = 1;		// 選んだ武将数

			bool bExistRareMaterial = false;	// レア度の高い素材武将存在フラグ

			// レア度が高い武将が含まれているかをチェックする
			if (materialPlayer != null && materialPlayer.nRare >= 2)
				bExistRareMaterial = true;

			if (assistPlayer != null)
			{
				for (int i = 0; i < assistPlayer.Length; i++)
				{
					if (assistPlayer[i] != null)
					{
						// レア度が高い武将が含まれているかをチェックする
						if (assistPlayer[i].nRare >= 2)
							bExistRareMaterial = true;

						nTempCount++;

					}
				}
			}
			KTUIRoot.YesNo(
				((!bExistRareMaterial) ?
					string.Format("選択した師範武将{0}人を失い\n継承を行います。\n継承に失敗した場合、「離別」で得られる勾玉、クレジットと同額を返還します。\n\n本当によろしいですか？".Localize(), nTempCount)
					:
					string.Format("選択した師範武将{0}人を失い\n継承を行います。\n☆2以上の武将が含まれています。\n継承に失敗した場合、「離別」で得られる勾玉、クレジットと同額を返還します。\n\n本当によろしいですか？".Localize(), nTempCount)
				),
			gameObject, "SendRequest");
		}

	}
	#endregion

	#region ページ制御

	/// <summary>
	/// 選択ページ 継承元
	/// </summary>
	/// <param name="result"></param>
	public void OnSelectBase(SelectDlgBase<PlayerFrameSN_ListItem, PlayerData>.Result result)
	{
		// Picking a different base clears the chosen slot, because that index referred to the old
		// base's trait list. Picking the same base again keeps it.
		if ( isMoving )	return;
		if ( basePlayer != result.item )	{
			basePlayer = result.item;	nBasePassiveIndex = -1;
		}
		SelectBaseProceed();
	}

	public void OnSelectBaseGrid( PlayerData[] result )
	{
		if( isMoving ) return;
		// Only result[0] is used, because this grid allows one selection.
		if( basePlayer != result[ 0 ] )
		{
			basePlayer = result[ 0 ];
			nBasePassiveIndex = -1;
		}
		SelectBaseProceed();
	}

	public void SelectBaseProceed()
	{
		// The base cannot also be the master, so choosing the current master as base drops the
		// master and its trait. Assistants are cleared on every base choice.
		if (materialPlayer != null && basePlayer == materialPlayer)
		{
			materialPlayer = null;
			nMaterialPassiveIndex = -1;
		}
		assistPlayer = null;

		if (materialPlayer != null)
		{
			// With a master already chosen, an empty slot of the base is used automatically. A
			// negative result sends the player to choose a slot to overwrite; otherwise the flow
			// goes straight to confirmation. With no master, the flow continues to master
			// selection.
			if(nBasePassiveIndex < 0)	nBasePassiveIndex = basePlayer.GetEmptyPassiveSlot ();

			if(nBasePassiveIndex < 0)
			{
				Refresh(PAGES.BasePassive);
				ChangePage((int)PAGES.BasePassive);
			}
			else{
				Refresh(PAGES.Main);
				ChangePage((int)PAGES.Main);
			}
		}
		else{
			Refresh(PAGES.Material);
			ChangePage((int)PAGES.Material);
		}
	}

	// 師範
	public void OnSelectMaterial(SelectDlgBase<PlayerFrameSN_ListItem, PlayerData>.Result result)
	{
		if ( isMoving )	return;
		// The trait index is reset only when the master actually changes.
		if( materialPlayer != result.item )	nMaterialPassiveIndex = -1;
		materialPlayer = result.item;
		SelectMaterialProceed();
	}

	public void OnSelectMaterialGrid( PlayerData[] result )
	{
		if( isMoving ) return;
		if( materialPlayer != result[ 0 ] )	nMaterialPassiveIndex = -1;
		materialPlayer = result[ 0 ];
		SelectMaterialProceed();
	}

	public void SelectMaterialProceed()
	{
		// Every master choice drops the assistants and leads to choosing the trait to pass on.
		assistPlayer = null;
		Refresh(PAGES.MaterialPassive);
		ChangePage((int)PAGES.MaterialPassive);
	}

	// 継承させる特性
	public void OnSelectMaterialPassvie(int nPassiveIndex)
	{
		if ( isMoving )	return;
		nMaterialPassiveIndex = nPassiveIndex;
		// A new trait to pass on clears the overwrite slot, so the slot has to be chosen again on
		// page 3.
		nBasePassiveIndex = -1;
		Refresh(PAGES.BasePassive);
		ChangePage((int)PAGES.BasePassive);
	}

	// 上書きする特性
	public void OnSelectBasePassive(int nPassiveIndex)
	{
		if ( isMoving )	return;
		nBasePassiveIndex = nPassiveIndex;
		Refresh();
		ChangePage((int)PAGES.Main);
	}

	/// <summary>
	/// 補佐武将選択
	/// </summary>
	/// <param name="result"></param>
	public void OnSelectAssist(SelectDlgBase<PlayerFrameSN_ListItem, PlayerData>.Result result)
	{
		if ( isMoving )	return;
		// The selector's array replaces the previous assistants as a whole. Decide skips null
		// entries when counting.
		assistPlayer = result.items;
		Refresh();
		ChangePage((int)PAGES.Main);
	}

	public void OnSelectAssistGrid( PlayerData[] result )
	{
		if( isMoving ) return;
		assistPlayer = result;
		Refresh();
		ChangePage((int)PAGES.Main);
	}

	#endregion

	#region 継承送信

	/// <summary>
	/// 師範にレア武将が含まれているかをチェックする
	/// </summary>
	/// <returns>レア武将が含まれているならtrue</returns>
	public bool CheckRareMaterial()
	{
		// 師範
		if(materialPlayer!=null && materialPlayer.nRare > 2)
			return true;

		// 補佐
		if (assistPlayer != null)
		{
			// Returns true for the first master or assistant with nRare above 2, so a rarity of
			// exactly 2 is not flagged here.
			for (int i = 0; i < assistPlayer.Length; i++)
			{
				if(assistPlayer[i]!=null && assistPlayer [i].nRare > 2)
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Performs the same send and result handling as the second half of SendRequest, but skips the
	/// rarity check. Being an IEnumerator, it runs only when started as a coroutine.
	/// </summary>
	public IEnumerator RareCheckProceed()
	{
		// プログレス処理
		AsyncProcess process = new AsyncProcess(
			new AsyncProcess_Network<NetworkSendData_Succession, NetworkReceiveData_Succession>
			(
			new NetworkSendData_Succession(basePlayer, materialPlayer, assistPlayer,
				nBasePassiveIndex, nMaterialPassiveIndex,
				LimitEventData.GetLimitCampaign_Successionup()))	// イベント倍率情報
		);
		yield return process.WaitEnd();

		// 成功
		if (process.isSuccess)
		{
			GameWorkData.TrainingWorkData tempWork = new GameWorkData.TrainingWorkData();
			tempWork.type = GameWorkData.TrainingWorkData.Type.Succession;
			tempWork.playerTraining = basePlayer;
			tempWork.lastPlayerTrained = basePlayer;
			tempWork.useLastPlayerTrained = true;

			tempWork.nPassiveIndex = nBasePassiveIndex;
			// Requires a chosen master trait; with nMaterialPassiveIndex at -1 this index is out
			// of range.
			tempWork.nNewPassive = materialPlayer.passive[nMaterialPassiveIndex].id;

			int nFoodPlayers = 1;		// 今は1人。後で補佐武将が入る
			// 補佐武将は可変です
			if (assistPlayer != null)
				nFoodPlayers += assistPlayer.Length;

			// The master goes at index 0, followed by each assistant entry in order, nulls
			// included. A master plus three assistants gives length 4.
			tempWork.foodPlayer = new PlayerData[nFoodPlayers];
			tempWork.foodPlayer[0] = materialPlayer;
			// 補佐
			if (nFoodPlayers > 1)
			{
				for (int i = 0; i < assistPlayer.Length; i++)
					tempWork.foodPlayer[i + 1] = assistPlayer[i];
			}

			// These values are read before RecieveData applies the server data, so they hold the
			// amounts from before the request. On failure, the after-values are read once that
			// data is applied, so the difference is the refund.
			tempWork.nBeforeCredit = GameData.Instance.selfData.nCredit;
			tempWork.nBeforeEmployTicket = GameData.Instance.selfData.nEmployTicket;

			AsyncProcess_ResultData_Network<NetworkReceiveData_Succession> tempResult = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_Succession>;

			GameData.Instance.RecieveData(tempResult.recieveData.gd);

			if (tempResult.recieveData.sc)
			{
				// 継承に成功したので特に何もしない
				tempWork.result = GameWorkData.TrainingWorkData.Result.Success;
			}
			else
			{
				// 継承に失敗なので、クレ勾玉を計算
				tempWork.result = GameWorkData.TrainingWorkData.Result.Failer;
				tempWork.nAfterCredit = GameData.Instance.selfData.nCredit;
				tempWork.nAfterEmployTicket = GameData.Instance.selfData.nEmployTicket;
			}

			// 作業データを入れる
			GameWorkData.Instance.trainingWorkData = tempWork;

			// シーン変更
			GameController.Instance.ChangeScene(GameController.GameScene.SuccessionAnimation);
		}
		else
		{
			// Any network failure sends the player to the title screen with the error code.
			GameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode);
		}
	}



	/// <summary>
	/// 継承送信.
	/// </summary>
	public IEnumerator SendRequest()
	{
		// レア武将が含まれているかをチェック
		if (CheckRareMaterial())
		{
			// targetPlayers uses the same layout as foodPlayer, with the master first, and is only
			// passed to the warning dialog.
			int nTempCount = 1;		// 選んだ武将数

			// 補佐可変長計算
			// 師範1人固定
			if (assistPlayer != null)
				nTempCount += assistPlayer.Length;

			// 継承配列
			PlayerData[] targetPlayers = new PlayerData[nTempCount];
			targetPlayers[0] = materialPlayer;

			// 補佐
			if (assistPlayer != null)
			{
				for (int i = 0; i < assistPlayer.Length; i++)
					targetPlayers[i + 1] = assistPlayer[i];
			}

			// レア武将を含めると結果画面で星数が変わってしまうため、処理が進行しないようにして注意喚起する
			objPlayerSelectSYesNo = Instantiate(prefabPlayerSelectSYesNo) as GameObject;
			PlayerSelectSYesNo dialog = objPlayerSelectSYesNo.GetComponent<PlayerSelectSYesNo>();
			// The dialog reports back to this object.
			dialog.objReciever = gameObject;
			dialog.InitializeList(targetPlayers, PlayerSelectSYesNo.Mode.RareWarning);
			objPlayerSelectSYesNo.Open();

			// Ends the coroutine here, so this call sends no request once the warning is shown.
			yield break;
		}

		// プログレス処理
		AsyncProcess process = new AsyncProcess(
			new AsyncProcess_Network<NetworkSendData_Succession, NetworkReceiveData_Succession>
			(
			new NetworkSendData_Succession(basePlayer, materialPlayer, assistPlayer, nBasePassiveIndex, nMaterialPassiveIndex, 
				LimitEventData.GetLimitCampaign_Successionup()))	// イベント倍率情報
		);
		yield return process.WaitEnd();

		// 成功
		if (process.isSuccess)
		{
			GameWorkData.TrainingWorkData tempWork = new GameWorkData.TrainingWorkData();
			tempWork.type = GameWorkData.TrainingWorkData.Type.Succession;
			tempWork.playerTraining = basePlayer;
			tempWork.lastPlayerTrained = basePlayer;
			tempWork.useLastPlayerTrained = true;

			tempWork.nPassiveIndex = nBasePassiveIndex;
			// Same requirement as the send path above: a master trait index must be chosen.
			tempWork.nNewPassive = materialPlayer.passive[nMaterialPassiveIndex].id;

			int nFoodPlayers = 1;		// 今は1人。後で補佐武将が入る
			// 補佐武将は可変です
			if (assistPlayer != null)
				nFoodPlayers += assistPlayer.Length;

			tempWork.foodPlayer = new PlayerData[nFoodPlayers];
			tempWork.foodPlayer[0] = materialPlayer;
			// 補佐
			if (nFoodPlayers > 1)
			{
				for (int i = 0; i < assistPlayer.Length; i++)
					tempWork.foodPlayer[i + 1] = assistPlayer[i];
			}

			// Read before RecieveData below, for the same reason as in RareCheckProceed.
			tempWork.nBeforeCredit = GameData.Instance.selfData.nCredit;
			tempWork.nBeforeEmployTicket = GameData.Instance.selfData.nEmployTicket;

			AsyncProcess_ResultData_Network<NetworkReceiveData_Succession> tempResult = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_Succession>;

			GameData.Instance.RecieveData(tempResult.recieveData.gd);

			if (tempResult.recieveData.sc)
			{
				// 継承に成功したので特に何もしない
				tempWork.result = GameWorkData.TrainingWorkData.Result.Success;
			}
			else
			{
				// 継承に失敗なので、クレ勾玉を計算
				tempWork.result = GameWorkData.TrainingWorkData.Result.Failer;
				tempWork.nAfterCredit = GameData.Instance.selfData.nCredit;
				tempWork.nAfterEmployTicket = GameData.Instance.selfData.nEmployTicket;
			}

			// 作業データを入れる
			GameWorkData.Instance.trainingWorkData = tempWork;

			// シーン変更
			GameController.Instance.ChangeScene(GameController.GameScene.SuccessionAnimation);
		}
		else
		{
			GameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode);
		}
	}

	#endregion

	// 継承画面を抜ける
	public void SuccessionResult()
	{
		GameController.Instance.SceneReply_SetupCorpsSuccession_Cancel();
	}


	public string GetStateHelpMessage()
	{
		// The "\t" pieces are joined before Localize, so each multi-part text is localized as a
		// single string.
		switch (nCurrentPage)
		{
			case (int)PAGES.Base:
				return "継承武将を選択してください。".Localize();

			case (int)PAGES.Material:
				return ("師範となる武将を選択してください。" + "\t" + "師範武将は継承後、部隊を離れ戦国時代に帰還します。" + "\t").Localize();

			case (int)PAGES.MaterialPassive:
				return "継承させる特性を選択してください。".Localize();

			case (int)PAGES.BasePassive:
				return "上書きする特性を選択してください。".Localize();

			case (int)PAGES.Main:
				return ("継承を行います。" + "\t" + "補佐武将を選択し、成功確率を上げることもできます。" + "\t" + "継承に失敗した場合、「離別」で得られる勾玉、クレジットと同額を返還します。" + "\t").Localize();

			case (int)PAGES.Assist:
				return ("補佐武将を選択してください。" + "\t" + "補佐武将は継承後、部隊を離れ戦国時代に帰還します。" + "\t").Localize();

			default:
				return string.Empty;
		}
	}

	public override string GetHelpMessage()
	{
		return GetStateHelpMessage();
	}
}
