/*
 * Drives a two-page player reset screen: page 0 picks the player, with a grid or a list depending
 * on the optimized-list setting, and page 1 picks the reset type. Picking a type builds before and
 * after battle data for a preview window. Decide asks for confirmation, ConfirmRequest handles the
 * 25-stone cost, sends the reset to the server and applies the returned game data, and
 * PlayerResetResult clears the choice and slides back to page 0. Pages sit side by side under
 * objParent, which ChangePage slides to the chosen page, and isMoving blocks the handlers until
 * the slide ends.
 */
using UnityEngine;
using System.Collections;

public class MenuPlayerResetMain : SceneMainBase
{
	private string[] strTitles;
	private string[] strFunctions;

	public enum PAGES
	{
		BasePlayerSelect = 0,
		PlayerResetSelect,
	}
	
	public GameObject[] arPages;				//このシーンで表示するページ
	public GameObject[] arSecondaryPages;		//このシーンで表示するページ(選択武将変更リストの設定を持つ)
	/// <summary>
	/// Instantiated pages in use: index 0 is the player picker and index 1 is the reset-type page.
	/// </summary>
	private GameObject[] arPagesObj;
	public GameObject prefabPlayerStatus;
	protected GameObject objParent;

	private PlayerData basePlayer;

	private PlayerSelectSMain basePlayerSelect;
	private PlayerSelectSGrid basePlayerSelectG;

	private MenuPlayerResetSelect playerResetSelect;

	private float fMoveTo;		//1ページ分x座標を移動させる概算値
	private float fSpeed;

	private int nCurrentPage;		//現在のページを取得(常に何かしらのページを表示していなければならないので0から始まる)
	/// <summary>
	/// -1 means no reset type is chosen, and SendRequest shows nothing while it is -1 or basePlayer
	/// is null.
	/// </summary>
	private int nPlayerResetType = -1;

	private bool isMoving;
	private bool bUseGridList = false;


	//------
	//各種雛形
	//------
	protected override void OnStart(){
		base.OnStart();

		bUseGridList =  ClientSettingData.Instance.isOptimizedList;

		MouseManager_InputPlane.Instance.EnableKey( MouseManager_InputPlane.KeyDisableReason.SwitchScene );
		objParent = GameObject.Instantiate( new GameObject("Parent")) as GameObject;
		objParent.transform.parent = transform;

		InitPages();


	}

	protected override void OnAwake(){
		base.OnAwake();
		Hook_HelpMessage();

		// Filled here because InitPages, called from OnStart, reads strTitles[nCurrentPage]. The
		// order of strFunctions matches reset types 0 to 3 in OnSelectPlayerReset and the
		// confirmation text.
		strTitles = new string[] {"初期化武将選択".Localize(), "初期化項目選択".Localize()};
		strFunctions = new string[] {"レベル".Localize(), "特性".Localize(), "開眼".Localize(), "霊素".Localize()};
	}

	protected override void OnUpdate(){
		base.OnUpdate();

		// With a single page, objParent is never moved. isMoving clears once x equals fMoveTo
		// exactly, which MoveTowards reaches on the step that would overshoot.
		if(arPagesObj.Length > 1){
			objParent.transform.localPosition = Vector3.MoveTowards(objParent.transform.localPosition, new Vector3(fMoveTo, objParent.transform.localPosition.y, objParent.transform.localPosition.z), fSpeed * Time.deltaTime);
		}
		if(objParent.transform.localPosition.x == fMoveTo){
			isMoving = false;
		}
	}

	//------
	//ここから先は各種初期化関数
	//------

	/// <summary>
	/// シーンで使用するページの管理と、objParentにて座標などの設定
	/// </summary>
	protected void InitPages(){
		//使用するページの配列を管理
		if(bUseGridList){
			// arPagesObj shares the serialized array, so the loop below replaces the prefab
			// entries in it with their instances.
			arPagesObj = arSecondaryPages;
		} else {
			arPagesObj = arPages;
		}

		//座標の指定
		float _x = 0.0f;
		// Pages are spaced one screen width times 0.01 apart: a width of 960 gives 9.6, so page i
		// sits at x = 9.6 * i.
		float bufferMoveX = CameraMain.Instance.wxScreen * 0.01f;

		//ページのインスタンスを作成
		for(int i = 0; i < arPagesObj.Length; i++){
			arPagesObj[i] = GameObject.Instantiate(arPagesObj[i]) as GameObject;
		}

		//作成したページを親オブジェクトであるobjParent内に整列しつつ、配置
		for(int i = 0; i < arPagesObj.Length; i++){
			arPagesObj[i].transform.parent = objParent.transform;
			arPagesObj[i].transform.localPosition = new Vector3(_x, 0.0f, 0.0f);
			_x += bufferMoveX;
		}

		//ページの初期化処理
		objSceneMenuRoot.GetComponent<SceneMenuRoot>().objTitleText.ChangeText(strTitles[nCurrentPage]);

		if (bUseGridList)
        {
            basePlayerSelectG = arPagesObj[0].GetComponent<PlayerSelectSGrid>();
            basePlayerSelectG.mode = PlayerSelectSGrid.Mode.PlayerResetPlayer;
            basePlayerSelectG.nMaxSelection = 1;
            basePlayerSelectG.objReceiver = gameObject;
			basePlayerSelectG.bAutoDecideOnMaxSelect = true;
            // The grid passes the selected players as an array to OnSelectBaseG, which reads only
            // the first.
            basePlayerSelectG.szOnDecide = "OnSelectBaseG";
            basePlayerSelectG.szOnSelect = string.Empty;
        }
        else
        {
            //ページ0用の初期化処理
            basePlayerSelect = arPagesObj[0].GetComponent<PlayerSelectSMain>();
            basePlayerSelect.methodSelected = ("OnSelectBase");
            basePlayerSelect.objectReciever = base.gameObject;
            basePlayerSelect.SetMode_PlayerResetBasePlayer(basePlayer);
        }

		//ページ1用の初期化処理
		arPagesObj[1].GetComponent<MenuPlayerResetSelect>().methodSelect = ("OnSelectPlayerReset");
		arPagesObj[1].GetComponent<MenuPlayerResetSelect>().objReceiver = gameObject;

		//各ページの変数を更新
		playerResetSelect = arPagesObj[1].GetComponent<MenuPlayerResetSelect>();
	}

	//------
	//ここから先は更新処理関数
	//------

	protected void Refresh(PAGES nextPage = PAGES.PlayerResetSelect){
		// Reloads the data of the page about to be shown: the picker's list and selection state
		// for page 0, or the chosen player for page 1.
		switch(nextPage){
		case PAGES.BasePlayerSelect:
			if (bUseGridList)
			{
				basePlayerSelectG.pSelectedList = new PlayerData[0];
				basePlayerSelectG.RefreshList();
			}
			else
			{
				basePlayerSelect.SetMode_PlayerResetBasePlayer(basePlayer);
				basePlayerSelect.UpdateListItemEnableStatusAll();
				
			}
			break;
		case PAGES.PlayerResetSelect:
			playerResetSelect.SetData(basePlayer);
			break;
		}
	}

	protected void ChangePage(int nPage){
		nCurrentPage = nPage;
		// For example, screen width 960 gives page 1 a target of x = -9.6. From 0 the speed is 9.6
		// / 0.2 = 48 per second, a 0.2 s slide, and short moves are held at 10 per second.
		fMoveTo = -(CameraMain.Instance.wxScreen * 0.01f) * nCurrentPage;
		fSpeed = Mathf.Abs(fMoveTo - objParent.transform.localPosition.x) / 0.2f;
		if(fSpeed < 10.0f){
			fSpeed = 10.0f;
		}
		isMoving = true;

		//タイトルの変更
		objSceneMenuRoot.GetComponent<SceneMenuRoot>().objTitleText.ChangeText(strTitles[nCurrentPage]);
	}

	//------
	//ここから先はボタンを検出したけど、詳細は子関数へ判定を流してるやつ。
	//------
	public void OnPushButton(string name){
		// Ignored during a slide so that a page change cannot start mid-move.
		if(isMoving){
			return;
		}
		if(name == "Back"){
			if(nCurrentPage == 0){
				GameController.Instance.SceneReply_GoMenu();		//戻れるのでメニューにもどりやす
			}
			else {
				// Refresh runs before ChangePage so the previous page is rebuilt before it slides
				// into view.
				Refresh((PAGES)(nCurrentPage - 1));
				ChangePage(nCurrentPage - 1);
			}
		}
		else if(name == "Decide"){
			StartCoroutine(SendRequest());
		}

	}

	//------
	//ここから先は子関数から呼び戻される関数
	//------

	public void OnSelectBase(SelectDlgBase<PlayerFrameSN_ListItem, PlayerData>.Result result){
		if(isMoving){
			return;
		}

		if (basePlayer != result.item)
        {
            basePlayer = result.item;
        }
		Refresh(PAGES.PlayerResetSelect);
		ChangePage(1);
	}

	public void OnSelectBaseG(PlayerData[] result){
		if(isMoving){
			return;
		}

		// Only the first selected player is used.
		if (basePlayer != result[0])
        {
            basePlayer = result[0];
        }

		Refresh(PAGES.PlayerResetSelect);
		ChangePage(1);
	}

	public void OnSelectPlayerReset(int nResetType){
		if(isMoving){
			return;
		}
		//データの取出
		nPlayerResetType = nResetType;


		//バトルデータを作りなおしてプレビュー
		BattlePlayerData basePlayerData = new BattlePlayerData(basePlayer, default(PlayerPosID), false, false, BattleActorData.ActorType.Normal);

		//リセット後に期待する値を計算するために
		PlayerData bufferPlayer = new PlayerData();

		bufferPlayer.uniqueID = basePlayer.uniqueID;
		bufferPlayer.id = basePlayer.id;
		bufferPlayer.nLevel = basePlayer.nLevel;
		bufferPlayer.nExp = basePlayer.nExp;
		bufferPlayer.nAddMaxLevel = basePlayer.nAddMaxLevel;
		bufferPlayer.nJob = basePlayer.nJob;
		bufferPlayer.nJobRank = basePlayer.nJobRank;
		bufferPlayer.nEnlighten = basePlayer.nEnlighten;
		bufferPlayer.nReisoHP = basePlayer.nReisoHP;
		bufferPlayer.nReisoStr = basePlayer.nReisoStr;
		bufferPlayer.nReisoSpd = basePlayer.nReisoSpd;
		bufferPlayer.isFixPassive[0] = basePlayer.isFixPassive[0];
		bufferPlayer.isFixPassive[1] = basePlayer.isFixPassive[1];
		bufferPlayer.isFixPassive[2] = basePlayer.isFixPassive[2];
		bufferPlayer.isFixPassive[3] = basePlayer.isFixPassive[3];
		bufferPlayer.isFixPassive[4] = basePlayer.isFixPassive[4];
		bufferPlayer.passive[0] = ConstData.Instance.passiveSkill[basePlayer.passive[0].id];
		bufferPlayer.passive[1] = ConstData.Instance.passiveSkill[basePlayer.passive[1].id];
		bufferPlayer.passive[2] = ConstData.Instance.passiveSkill[basePlayer.passive[2].id];
		bufferPlayer.passive[3] = ConstData.Instance.passiveSkill[basePlayer.passive[3].id];
		bufferPlayer.passive[4] = ConstData.Instance.passiveSkill[basePlayer.passive[4].id];
		bufferPlayer.equipedWeapon = basePlayer.equipedWeapon;
		bufferPlayer.equipedSWeapon1 = basePlayer.equipedSWeapon1;
		bufferPlayer.equipedSWeapon2 = basePlayer.equipedSWeapon2;

		// The cases follow the order of strFunctions. A level reset also returns to the starting
		// job and clears fixed flags 1 and 2, and a trait reset restores passives 0 to 2 from
		// basePassive. An enlighten reset sets passives 3 and 4 to passiveSkill entry 0.
		switch(nPlayerResetType){
		case 0:// レベル リセット
			bufferPlayer.nLevel			= 1;
			bufferPlayer.nAddMaxLevel	= 0;
			bufferPlayer.nJob			= bufferPlayer.nStartingJob;
			bufferPlayer.nJobRank		= 1;
			bufferPlayer.nExp			= 0;
			bufferPlayer.isFixPassive[1]	= false;
			bufferPlayer.isFixPassive[2]	= false;
			break;
		case 1:// 特性 リセット
			bufferPlayer.passive[0] = ConstData.Instance.passiveSkill[bufferPlayer.basePassive[0]];
			bufferPlayer.passive[1] = ConstData.Instance.passiveSkill[bufferPlayer.basePassive[1]];
			bufferPlayer.passive[2] = ConstData.Instance.passiveSkill[bufferPlayer.basePassive[2]];
			break;
		case 2:// 開眼 リセット
			bufferPlayer.nEnlighten		= 0;
			bufferPlayer.passive[3]		= ConstData.Instance.passiveSkill[0];
			bufferPlayer.passive[4]		= ConstData.Instance.passiveSkill[0];
			bufferPlayer.isFixPassive[3]	= false;
			bufferPlayer.isFixPassive[4]	= false;
			break;
		case 3:// 霊素 リセット
			bufferPlayer.nReisoHP			= 0;
			bufferPlayer.nReisoStr			= 0;
			bufferPlayer.nReisoSpd			= 0;
			break;
		}

		BattlePlayerData expectedPlayerData = new BattlePlayerData(bufferPlayer, default(PlayerPosID), false, false, BattleActorData.ActorType.Normal);

		
		//比較用ステータス表示ウィンドウの起動
		GameObject objPlayerStatus = GameObject.Instantiate(prefabPlayerStatus) as GameObject;
		// The status window gets both battle data sets for comparison, and this object as its
		// messageReciever.
		PlayerStatusReset statusInstance = objPlayerStatus.GetComponent<PlayerStatusReset>();
		statusInstance.playerData = basePlayerData;
		statusInstance.afterPlayerData = expectedPlayerData;
		statusInstance.messageReciever = base.gameObject;

	}

	public IEnumerator SendRequest(){
		//サーバー側にリクエスト送信をする前に確認画面を出す
		if(( basePlayer != null ) && ( nPlayerResetType != -1 )){
			// Answering yes invokes ConfirmRequest on this object.
			KTUIYesNo yesNo = KTUIRoot.YesNo(strFunctions[nPlayerResetType] + "初期化を行うと\n現在の状態には戻せなくなりますが\n本当によろしいですか？".Localize(), gameObject, "ConfirmRequest", null, SE_ID.Default);
			yesNo.SetWaitTime(1.0f);
		}
		yield return null;
	}

	public IEnumerator ConfirmRequest()
	{
		bool isOK = true;

		// 貴石が足りなければ購入にワープ…
		if(GameData.Instance.selfData.nStone < 25)
		{
			KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
			string strTop   = "初期化を行うには\\n貴石25個が必要です。".Localize();
			string strButtom= "貴石25で初期化を\n行いますか？".Localize();
			string strTopBuy= "初期化を行うには貴石25が必要です。".Localize();
			string strButtomBuy = "貴石を購入しますか？".Localize();
			ShopBillingYesNo yesNoWindow = KTUIRoot.PaymentYesNoOther(strTop, strButtom, strTopBuy, strButtomBuy, 25, gameObject, true);
			yesNoWindow.resultReciever = yesNo;
			while(!yesNo.isSelect){ yield return null;}

			isOK = yesNo.isYes;
		}

		if(isOK)
		{
			//ここから、サーバーへ情報を送信する
			AsyncProcess process = new AsyncProcess(
				new AsyncProcess_Network<NetworkSendData_PlayerReset, NetworkReceiveData_PlayerReset>(
					new NetworkSendData_PlayerReset(basePlayer, nPlayerResetType)
					)
				);

			yield return process.WaitEnd();

			if(process.isSuccess){
				//情報の受取
				AsyncProcess_ResultData_Network<NetworkReceiveData_PlayerReset> result 
				= process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_PlayerReset>;
				// The returned game data is applied first, then the picker list is refreshed so it
				// reflects the reset player.
				GameData.Instance.RecieveData(result.recieveData.gd);

				if (bUseGridList )
                {
                    basePlayerSelectG.FilterList();
                }
                else
                {
                    basePlayerSelect.UpdateList();
                }

				// Closing this message calls PlayerResetResult.
				KTUIRoot.Message("初期化が完了しました".Localize(), gameObject, "PlayerResetResult");
			}
			else{
				// A failed request goes to the title screen with the process error code.
				GameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode, true);
			}
		}

		yield return null;
	}

	public void PlayerResetResult(){
		// Clearing both values makes SendRequest do nothing until a new player and type are
		// chosen.
		basePlayer = null;
		nPlayerResetType = -1;

		//ページ1に戻る
		Refresh(PAGES.BasePlayerSelect);
		ChangePage(0);

	}

	//------
	//ヘルプ表示
	//------

	public string GetStateHelpMessage(){
		switch(nCurrentPage){
		case 0:
			return "初期化武将を選択してください。".Localize();
		case 1:
			return "初期化項目を選択してください。".Localize();
		default:
			return string.Empty;
		}
	}

	override public string GetHelpMessage(){
		return GetStateHelpMessage();
	}

	public void OnPlayerStatusExit()	{
		// Rebuilds the data of the page currently shown, casting nCurrentPage to PAGES.
		Refresh((PAGES)nCurrentPage);
	}

}
