/*
 * Runs a two-page promotion scene: page 0 picks the promotion target and page 1 picks the material
 * players, using either a list or a grid as chosen by a client setting. Pages are instantiated on
 * demand under objParent, each one screen-section apart, and ChangePage slides objParent so that
 * the chosen page is in view. Picking a target fetches its progress from the server once and
 * caches it in GameWorkData.aPlayerPromoteList before moving to page 1. Picked materials are
 * copied into Playerfood, confirmed and sent; if progress then reaches PROMOTE_EXP_MAX, animation
 * data is filled and the scene switches to PromoteAnimation, otherwise the scene reloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SetupCorpsPromoteMain : SceneMainBase
{
	public enum Pages
	{
		SelectID = 0,
		Food
	}

	public class ResultTraining
	{
		public int nAddExpAll;
	}

	/// <summary>
	/// Indexed by nCurrentPage, so it needs one entry per page.
	/// </summary>
	private string[] strTitles;

	/// <summary>
	/// Target x for objParent and the slide speed, both set by ChangePage and used by OnUpdate.
	/// </summary>
	private float fMoveTo;

	private float fSpeed;

	private int nCurrentPage;

	/// <summary>
	/// Set by ChangePage and cleared in OnUpdate on arrival; button pushes and finish requests are
	/// ignored while it is true.
	/// </summary>
	private bool isMoving;

	public GameObject[] arPages;

	public GameObject[] arSecondaryPages;

	/// <summary>
	/// Holds the current material selection at the front of the array with nulls after it; 999
	/// matches the selection limit given to both pickers, and GetSelectedPlayer returns this same
	/// array.
	/// </summary>
	public PlayerData[] Playerfood = new PlayerData[999];

	/// <summary>
	/// One instantiated page per index; each slot stays null until RefreshParam or
	/// RefreshParamSecondary creates it.
	/// </summary>
	private GameObject[] arPagesObj;

	protected GameObject objParent;

	private SetupCorpsPromoteHome objPageSelectID;

	private PlayerSelectSMain materialSelect;

	private PlayerSelectSGrid materialSelectG;

	public GameObject prefabPlayerSelectSYesNo;

	private GameObject objPlayerSelectSYesNo;

	private bool bUseGridList;

	protected override void OnAwake()
	{
		base.OnAwake();
		Hook_HelpMessage();
		strTitles = new string[2]
		{
			"昇任武将選択".Localize(),
			"師範武将選択".Localize()
		};
		GameWorkData.Instance.TogglePlayerLevelUpData(bToggle: false);
	}

	protected override void OnStart()
	{
		base.OnStart();
		bUseGridList = ClientSettingData.Instance.isOptimizedList;
		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
		objParent = UnityEngine.Object.Instantiate(new GameObject("Parent"));
		objParent.transform.parent = base.transform;
		// A nonzero selected promote id reopens the scene directly on the material page.
		if (GameWorkData.Instance.nPlayerPromoteSelectID == 0)
		{
			nCurrentPage = 0;
		}
		else
		{
			nCurrentPage = 1;
		}
		InitPages();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		// objParent slides only when there is more than one page slot.
		if (1 < arPagesObj.Length)
		{
			objParent.transform.localPosition = Vector3.MoveTowards(objParent.transform.localPosition, new Vector3(fMoveTo, objParent.transform.localPosition.y, objParent.transform.localPosition.z), fSpeed * Time.deltaTime);
		}
		// An exact compare works here, because MoveTowards returns the target itself once the
		// remaining distance fits within one step.
		if (objParent.transform.localPosition.x == fMoveTo)
		{
			isMoving = false;
		}
		if (nCurrentPage == 0)
		{
			objPageSelectID.SetupMenuItem();
		}
	}

	protected void InitPages()
	{
		arPagesObj = new GameObject[arPages.Length];
		arPagesObj.Clear();
		objSceneMenuRoot.GetComponent<SceneMenuRoot>().objTitleText.ChangeText(strTitles[nCurrentPage]);
		switch (nCurrentPage)
		{
		// In list mode both pages are built up front, so the material page already exists before
		// the first slide; in grid mode it is built only when a target is picked.
		case 0:
			RefreshPage(0);
			if (!bUseGridList)
			{
				RefreshPage(1);
			}
			ChangePage(0);
			break;
		case 1:
			RefreshPage(1);
			ChangePage(1);
			break;
		}
	}

	private PlayerData[] GetSelectedPlayer()
	{
		return Playerfood;
	}

	public IEnumerator OnPushButton(string name)
	{
		if (isMoving)
		{
			yield break;
		}
		if (name == "Back")
		{
			ExecuteBackButton();
		}
		else if (name.Contains("Btn_PlayerPromoteSelectID_"))
		{
			int progress_id = name.SplitNameInt(2, '_');
			yield return StartCoroutine(SendRequestNWServer_GetProgress(progress_id));
			// The id is cached only if the progress request succeeded with a nonnegative value, so
			// the page changes only then.
			if (GameWorkData.Instance.aPlayerPromoteList.ContainsKey(progress_id))
			{
				GameWorkData.Instance.nPlayerPromoteSelectID = progress_id;
				RefreshPage(1);
				ChangePage(1);
			}
		}
	}

	public IEnumerator SendRequestNWServer_GetProgress(int progress_id)
	{
		// Cached ids are not requested again; a failed request or a negative progress value sends
		// the game back to the title screen and leaves the id uncached.
		if (!GameWorkData.Instance.aPlayerPromoteList.ContainsKey(progress_id))
		{
			AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_PlayerPromoteGetProgress, NetworkReceiveData_PlayerPromoteGetProgress>(new NetworkSendData_PlayerPromoteGetProgress(progress_id)));
			yield return process.WaitEnd();
			if (!process.isSuccess)
			{
				GameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode);
				yield break;
			}
			AsyncProcess_ResultData_Network<NetworkReceiveData_PlayerPromoteGetProgress> result = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_PlayerPromoteGetProgress>;
			if (result.recieveData.prg < 0)
			{
				GameController.Instance.SceneReply_Error_GotoTitle(3);
			}
			else
			{
				GameWorkData.Instance.aPlayerPromoteList.Add(progress_id, result.recieveData.prg);
			}
		}
	}

	public IEnumerator OnSelectDecide()
	{
		int nSelectPromoteID = GameWorkData.Instance.nPlayerPromoteSelectID;
		// Each material's exp comes from this promote entry, so the same player can be worth
		// different amounts for different targets.
		ConstPlayerPromote data = ConstData.Instance.playerPromote[nSelectPromoteID];
		if (null == data)
		{
			GameController.Instance.SceneReply_Error_GotoTitle(3);
		}
		int nAddExp = 0;
		for (int i = 0; i < Playerfood.Length; i++)
		{
			if (Playerfood[i] != null)
			{
				int nPlayerID = Playerfood[i].id;
				nAddExp += data.GetMaterialPlayerExp_FromPlayerID(nPlayerID);
			}
		}
		bool isOK = true;
		bool isRareLevel = false;
		PlayerData[] players = GetSelectedPlayer();
		if (players == null)
		{
			yield break;
		}
		int nFoodNum = 0;
		PlayerData[] arPlayers = players;
		foreach (PlayerData player in arPlayers)
		{
			if (player != null)
			{
				// A material of rarity 2 or higher switches to the confirmation text that carries
				// an extra warning; both texts show the number of materials.
				if (player.nRare >= 2)
				{
					isRareLevel = true;
				}
				nFoodNum++;
			}
		}
		if (isRareLevel)
		{
			KTUIYesNo.Blocked yesno = new KTUIYesNo.Blocked();
			yield return StartCoroutine(yesno.YesNo(string.Format("選択した武将{0}人を失い\n昇任を行います。\n\n☆2の武将が含まれています。\n\n本当によろしいですか？".Localize(), nFoodNum)));
			isOK = yesno.isYes;
		}
		else
		{
			KTUIYesNo.Blocked yesno = new KTUIYesNo.Blocked();
			yield return StartCoroutine(yesno.YesNo(string.Format("選択した武将{0}人を失い\n昇任を行います。\n\n本当によろしいですか？".Localize(), nFoodNum)));
			isOK = yesno.isYes;
		}
		if (isOK)
		{
			// Packs the unique IDs of the non-null selections; the send is abandoned if the count
			// differs from the one shown in the confirmation.
			ulong[] arMaterial = new ulong[nFoodNum];
			int index = 0;
			foreach (PlayerData player2 in players)
			{
				if (player2 != null)
				{
					arMaterial[index++] = player2.uniqueID;
				}
			}
			if (index != nFoodNum)
			{
				yield break;
			}
			AsyncProcess_Network<NetworkSendData_PlayerPromoteExec, NetworkReceiveData_PlayerPromoteExec> asyncInfo = new AsyncProcess_Network<NetworkSendData_PlayerPromoteExec, NetworkReceiveData_PlayerPromoteExec>(new NetworkSendData_PlayerPromoteExec(nSelectPromoteID, arMaterial, nAddExp));
			AsyncProcess process = new AsyncProcess(asyncInfo);
			yield return process.WaitEnd();
			if (process.isSuccess)
			{
				AsyncProcess_ResultData_Network<NetworkReceiveData_PlayerPromoteExec> result = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_PlayerPromoteExec>;
				GameData.Instance.RecieveData(result.recieveData.gd);
				// Progress is shown divided by 100, so a stored value of 2500 is displayed as 25.
				float rate_before = (float)GameWorkData.Instance.aPlayerPromoteList[nSelectPromoteID] / 100f;
				// The local cache is updated without another fetch; for example, 8000 plus 3000
				// gives 11000, which is then capped at PROMOTE_EXP_MAX.
				GameWorkData.Instance.aPlayerPromoteList[nSelectPromoteID] = Mathf.Min(PlayerPromoteFunc.PROMOTE_EXP_MAX, nAddExp + GameWorkData.Instance.aPlayerPromoteList[nSelectPromoteID]);
				float rate_after = (float)GameWorkData.Instance.aPlayerPromoteList[nSelectPromoteID] / 100f;
				// Reaching the cap, even through overshoot, counts as completion and starts the
				// promotion animation.
				if (GameWorkData.Instance.aPlayerPromoteList[nSelectPromoteID] == PlayerPromoteFunc.PROMOTE_EXP_MAX)
				{
					bool isBig = result.recieveData.bPromoteBig;
					PlayerData playerTraining = new PlayerData
					{
						id = data.GetMaterialPlayerID(1)
					};
					PlayerData playerResult = new PlayerData
					{
						id = (isBig ? data.promoteBigPlayerID : data.promotePlayerID)
					};
					System.Random random = new System.Random();
					// The six material players here exist only for the animation;
					// Next(MATERIAL_MAX) returns 0 to MATERIAL_MAX-1, so subID runs from 1 to
					// MATERIAL_MAX.
					PlayerData[] playerFood = new PlayerData[6];
					for (int j = 0; j < playerFood.Length; j++)
					{
						int subID = 1 + random.Next(ConstPlayerPromote.MATERIAL_MAX);
						playerFood[j] = new PlayerData
						{
							id = data.GetMaterialPlayerID(subID)
						};
					}
					GameWorkData.Instance.trainingWorkData = new GameWorkData.TrainingWorkData();
					GameWorkData.Instance.trainingWorkData.type = GameWorkData.TrainingWorkData.Type.Promote;
					GameWorkData.Instance.trainingWorkData.playerTraining = playerTraining;
					GameWorkData.Instance.trainingWorkData.promoteResultPlayer = playerResult;
					GameWorkData.Instance.trainingWorkData.foodPlayer = playerFood;
					GameWorkData.Instance.trainingWorkData.result = (isBig ? GameWorkData.TrainingWorkData.Result.PromoteBig : GameWorkData.TrainingWorkData.Result.Promote);
					GameWorkData.Instance.trainingWorkData.nPlayerPromoteID = nSelectPromoteID;
					// Progress is reset and the selection cleared, so the next visit to this scene
					// opens on the target page.
					GameWorkData.Instance.aPlayerPromoteList[nSelectPromoteID] = 0;
					GameWorkData.Instance.nPlayerPromoteSelectID = 0;
					GameController.Instance.ChangeScene(GameController.GameScene.PromoteAnimation);
				}
				else
				{
					KTUIYesNo.Blocked confirm = new KTUIYesNo.Blocked();
					yield return StartCoroutine(confirm.Message(string.Format("昇任進捗が上がりました。\n{0}%　⇒　{1}%".Localize(), rate_before, rate_after)));
					isOK = confirm.isYes;
					// Reloading this scene with the selection cleared shows the target page again,
					// with the updated progress still cached.
					GameWorkData.Instance.nPlayerPromoteSelectID = 0;
					GameController.Instance.ChangeScene(GameController.GameScene.SetupCorpsPromote);
				}
			}
			else
			{
				GameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode);
			}
		}
	}

	public IEnumerator OnSelectExecuteFinish()
	{
		if (isMoving)
		{
			yield break;
		}
		int nSelectPromoteID = GameWorkData.Instance.nPlayerPromoteSelectID;
		ConstPlayerPromote data = ConstData.Instance.playerPromote[nSelectPromoteID];
		if (null == data)
		{
			GameController.Instance.SceneReply_Error_GotoTitle(3);
		}
		// Only the selected promote id is sent: there are no materials and no confirmation.
		AsyncProcess_Network<NetworkSendData_PlayerPromoteExecFinish, NetworkReceiveData_PlayerPromoteExecFinish> asyncInfo = new AsyncProcess_Network<NetworkSendData_PlayerPromoteExecFinish, NetworkReceiveData_PlayerPromoteExecFinish>(new NetworkSendData_PlayerPromoteExecFinish(nSelectPromoteID));
		AsyncProcess process = new AsyncProcess(asyncInfo);
		yield return process.WaitEnd();
		if (process.isSuccess)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_PlayerPromoteExecFinish> result = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_PlayerPromoteExecFinish>;
			GameData.Instance.RecieveData(result.recieveData.gd);
			bool isBig = result.recieveData.bPromoteBig;
			PlayerData playerTraining = new PlayerData
			{
				id = data.GetMaterialPlayerID(1)
			};
			PlayerData playerResult = new PlayerData
			{
				id = (isBig ? data.promoteBigPlayerID : data.promotePlayerID)
			};
			System.Random random = new System.Random();
			PlayerData[] playerFood = new PlayerData[6];
			for (int i = 0; i < playerFood.Length; i++)
			{
				int subID = 1 + random.Next(ConstPlayerPromote.MATERIAL_MAX);
				playerFood[i] = new PlayerData
				{
					id = data.GetMaterialPlayerID(subID)
				};
			}
			GameWorkData.Instance.trainingWorkData = new GameWorkData.TrainingWorkData();
			GameWorkData.Instance.trainingWorkData.type = GameWorkData.TrainingWorkData.Type.Promote;
			GameWorkData.Instance.trainingWorkData.playerTraining = playerTraining;
			GameWorkData.Instance.trainingWorkData.promoteResultPlayer = playerResult;
			GameWorkData.Instance.trainingWorkData.foodPlayer = playerFood;
			GameWorkData.Instance.trainingWorkData.result = (isBig ? GameWorkData.TrainingWorkData.Result.PromoteBig : GameWorkData.TrainingWorkData.Result.Promote);
			GameWorkData.Instance.trainingWorkData.nPlayerPromoteID = nSelectPromoteID;
			GameWorkData.Instance.aPlayerPromoteList[nSelectPromoteID] = 0;
			GameController.Instance.ChangeScene(GameController.GameScene.PromoteAnimation);
		}
		else
		{
			GameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode);
		}
	}

	public void ExecuteBackButton()
	{
		switch (nCurrentPage)
		{
		case 0:
			// On the target page, Back clears the selection and leaves the scene.
			GameWorkData.Instance.nPlayerPromoteSelectID = 0;
			GameController.Instance.SceneReply_SetupCorpsLevelup_Cancel();
			break;
		case 1:
			// On the material page, Back slides back to the target page and keeps the cached
			// progress.
			RefreshPage(0);
			ChangePage(0);
			break;
		}
	}

	protected void RefreshPage(int nPage)
	{
		if (bUseGridList)
		{
			RefreshParamSecondary(nPage);
		}
		else
		{
			RefreshParam(nPage);
		}
	}

	protected void ChangePage(int nPage)
	{
		nCurrentPage = nPage;
		// Page n sits at x = n × wxScreen × 0.01, so the parent moves to the negative of that
		// value; with wxScreen 1280, page 1 needs fMoveTo -12.8.
		fMoveTo = 0f - CameraMain.Instance.wxScreen * 0.01f * (float)nCurrentPage;
		// The speed is chosen so the slide takes 0.2 s, with a floor of 10 units per second:
		// sliding from 0 to -12.8 gives 64 per second.
		fSpeed = Mathf.Abs(fMoveTo - objParent.transform.localPosition.x) / 0.2f;
		if (10f > fSpeed)
		{
			fSpeed = 10f;
		}
		isMoving = true;
		objSceneMenuRoot.GetComponent<SceneMenuRoot>().objTitleText.ChangeText(strTitles[nCurrentPage]);
	}

	protected void RefreshParam(int nPage)
	{
		float fSectionWidth = CameraMain.Instance.wxScreen * 0.01f;
		float x = (float)nPage * fSectionWidth;
		// Each page is created once, and later calls only refresh it.
		if (arPagesObj[nPage] == null)
		{
			arPagesObj[nPage] = UnityEngine.Object.Instantiate(arPages[nPage]);
			arPagesObj[nPage].transform.parent = objParent.transform;
			arPagesObj[nPage].transform.localPosition = new Vector3(x, 0f);
			switch (nPage)
			{
			case 0:
				objPageSelectID = arPagesObj[0].GetComponent<SetupCorpsPromoteHome>();
				sceneMenuRoot.mainScript = this;
				objPageSelectID.objSceneRoot = base.gameObject;
				break;
			case 1:
				materialSelect = arPagesObj[nPage].GetComponent<PlayerSelectSMain>();
				materialSelect.mode = PlayerSelectSMain.Mode.PromoteFoodPlayer;
				materialSelect.methodSelected = "OnSelectFoodPlayer";
				materialSelect.objectReciever = base.gameObject;
				materialSelect.nMaxSelect = 999;
				materialSelect.UpdateList();
				materialSelect.UpdateListItemEnableStatusAll();
				materialSelect.RefreshPromoteTopParts();
				// Passing Playerfood lets the picker show the players already chosen.
				materialSelect.SetMode_PromoteFoodPlayer(GetSelectedPlayer());
				break;
			}
		}
		switch (nPage)
		{
		case 1:
			materialSelect.UpdateList();
			materialSelect.UpdateListItemEnableStatusAll();
			materialSelect.RefreshPromoteTopParts();
			materialSelect.SetMode_PromoteFoodPlayer(GetSelectedPlayer());
			break;
		case 0:
			break;
		}
	}

	protected void RefreshParamSecondary(int nPage)
	{
		float fSectionWidth = CameraMain.Instance.wxScreen * 0.01f;
		float x = (float)nPage * fSectionWidth;
		if (arPagesObj[nPage] == null)
		{
			arPagesObj[nPage] = UnityEngine.Object.Instantiate(arSecondaryPages[nPage]);
			arPagesObj[nPage].transform.parent = objParent.transform;
			arPagesObj[nPage].transform.localPosition = new Vector3(x, 0f);
			switch (nPage)
			{
			case 0:
				objPageSelectID = arPagesObj[0].GetComponent<SetupCorpsPromoteHome>();
				sceneMenuRoot.mainScript = this;
				objPageSelectID.objSceneRoot = base.gameObject;
				break;
			case 1:
				materialSelectG = arPagesObj[nPage].GetComponent<PlayerSelectSGrid>();
				materialSelectG.mode = PlayerSelectSGrid.Mode.PromoteFoodPlayer;
				materialSelectG.nMaxSelection = 999;
				materialSelectG.objReceiver = base.gameObject;
				materialSelectG.szOnDecide = "OnSelectFoodPlayerGrid";
				materialSelectG.szOnSelect = string.Empty;
				materialSelectG.RefreshPromoteTopParts();
				materialSelectG.RefreshList();
				break;
			}
			// A newly created grid page returns here, so the refresh below runs only on later
			// calls.
			return;
		}
		switch (nPage)
		{
		case 1:
			// Hands the grid the shared Playerfood array before the grid reapplies status,
			// parameters and filtering.
			materialSelectG.pSelectedList = GetSelectedPlayer();
			materialSelectG.StatusUpdateRefreshList();
			materialSelectG.UpdateParam();
			materialSelectG.RefreshPromoteTopParts();
			materialSelectG.RefreshList();
			materialSelectG.FilterList();
			break;
		case 0:
			break;
		}
	}

	/// <summary>
	/// List-picker callback: the picked players are copied to the front of Playerfood and the rest
	/// nulled, and the decide flow starts straight away; if items is null, the previous contents
	/// are kept.
	/// </summary>
	public void OnSelectFoodPlayer(SelectDlgBase<PlayerFrameSN_ListItem, PlayerData>.Result result)
	{
		int i = 0;
		if (result.items != null)
		{
			for (; i < result.items.Length; i++)
			{
				Playerfood[i] = result.items[i];
			}
			for (; i < Playerfood.Length; i++)
			{
				Playerfood[i] = null;
			}
		}
		StartCoroutine(OnSelectDecide());
	}

	/// <summary>
	/// Grid-picker callback, doing the same copy as OnSelectFoodPlayer but without a null check on
	/// the result.
	/// </summary>
	public void OnSelectFoodPlayerGrid(PlayerData[] result)
	{
		int i = 0;
		for (; i < result.Length; i++)
		{
			Playerfood[i] = result[i];
		}
		while (i < Playerfood.Length)
		{
			Playerfood[i] = null;
			i++;
		}
		StartCoroutine(OnSelectDecide());
	}

	/// <summary>
	/// Help text for the current page; any page other than 0 or 1 gives an empty string.
	/// </summary>
	public string GetFooterHelpMessage()
	{
		switch (nCurrentPage)
		{
		case 0:
			return "昇任対象武将を選択してください。".Localize();
		case 1:
			return "師範となる武将を選択して昇任進捗が100%になると、昇任コマンドを実行することができます。\t".Localize();
		default:
			return string.Empty;
		}
	}

	public override string GetHelpMessage()
	{
		return GetFooterHelpMessage();
	}
}
