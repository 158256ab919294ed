/*
 * Runs the class-change scene as three pages: player select, job select and confirmation. The
 * pages are laid side by side under a parent object that slides horizontally. State moves forward
 * through StateChangeStep when a page reports a choice, and backward through StateChangeBack. Each
 * move calls ChangePage, which refreshes the page being entered and sets the slide target that
 * OnUpdate eases toward. On confirmation, OnSelectCheck asks the player to accept, then
 * OnDecideClassChange sends the request and applies the returned game data. After that it either
 * goes back to player select (reset) or records before and after stats for the class-change
 * animation scene.
 */
using UnityEngine;
using System;
using System.Collections;

public class SetupCorpsClassChangeMain : SceneMainBase
{
	/// <summary>
	/// State values are one higher than the matching Pages index, because State has None at 0. For
	/// example, State.Check corresponds to page 2.
	/// </summary>
	public enum State
	{
		None				=0,
		SelectPlayer		=1,
		jobSelect			=2,
		Check				=3,
	}
	
	public enum Pages
	{
		SelectPlayer		=0,
		jobSelect			=1,
		Check				=2,
	}
	
	/// <summary>
	/// Holds the job, rank and reset flag chosen on the job page; OnSelectJob fills it and later
	/// steps read it.
	/// </summary>
	public class ClassChangeParam
	{
		public int	nJob;
		public int	nRank;
		public bool	bReset;
		public bool	bItem;
		
		public ClassChangeParam()
		{
			nJob	=	0;
			nRank	=	0;
			bReset	=	false;
			bItem	=	false;
		}
	}
	
	/// <summary>
	/// Page titles, indexed by nCurrentPage in the same order as Pages.
	/// </summary>
	string[]								strTitles;
	int										nCurrentPage;
	/// <summary>
	/// Slide target x for objParent and its speed in units per second, both set by ChangePage.
	/// </summary>
	float									fMoveTo;
	float									fSpeed;

	public GameObject[]						arPages;
	public GameObject[]						arSecondaryPages;
	protected GameObject					objParent;
    /// <summary>
    /// Points at whichever prefab array was chosen, so instantiating into it replaces that public
    /// array's prefab entries with the live page instances.
    /// </summary>
    private GameObject[]					arPagesObj;

	public PlayerData						TargetPlayer;
		
	private PlayerSelectSMain				PlayerSelect;
	private PlayerSelectSGrid				PlayerSelectG;
	private JobSelect						jobSelect;
	private SetupCorpsClassChangeCheckState checkState;

	public		ClassChangeParam	classChangeParam = new ClassChangeParam();
	
	public State							state;
	
	private	bool							bUseGridList;

	protected override void OnAwake()
	{
		base.OnAwake();
		Hook_HelpMessage();
		strTitles				= new string[]{StringExtension.Localize("武将選択"),StringExtension.Localize("職業選択"),StringExtension.Localize("確認")};
	}
	
	protected override void OnStart()
	{
		base.OnStart();

		// The grid or list player selector is chosen once here and decides which page array and
		// which selection callback are used.
		bUseGridList = ClientSettingData.Instance.isOptimizedList;
		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);

		objParent 	= (GameObject)GameObject.Instantiate(new GameObject("Parent"));
		objParent.transform.parent = transform;
		
		InitPages();
		// The state is set without ChangePage; page 0 already sits at x 0 and InitPages has shown
		// its title.
		state = State.SelectPlayer;

	}
	
	protected override void OnUpdate() 
	{
		base.OnUpdate();
		// Slides at most fSpeed × deltaTime per frame toward fMoveTo; a single page never moves.
		if(arPagesObj.Length > 1)objParent.transform.localPosition = Vector3.MoveTowards(objParent.transform.localPosition, new Vector3(fMoveTo, objParent.transform.localPosition.y, objParent.transform.localPosition.z), fSpeed * Time.deltaTime);
	}
	
	protected void InitPages()
	{
		if( bUseGridList )
		{
			arPagesObj = arSecondaryPages;
		}
		else
		{
			arPagesObj = arPages;
		}
		
		float					fMove				= 0f;
		// Pages are spaced one screen width apart in world units. For example, a wxScreen of 1280
		// gives 12.8, putting page i at x 12.8 × i.
		float					wxScreen				=	CameraMain.Instance.wxScreen * 0.01f;
		for(int i = 0;i < arPagesObj.Length;i++)
		{
			arPagesObj[i] = (GameObject)GameObject.Instantiate(arPagesObj[i], new Vector3( fMove, 0 ),Quaternion.identity);
			arPagesObj[i].transform.parent = objParent.transform;
			fMove += wxScreen;
		}
		
		objSceneMenuRoot.GetComponent<SceneMenuRoot>().objTitleText.ChangeText(strTitles[nCurrentPage]);
		
		// The grid selector takes one player and decides automatically on that selection, calling
		// OnSelectClassChangePlayerGrid; the list selector calls OnSelectClassChangePlayer.
		if( bUseGridList )
		{
			PlayerSelectG = arPagesObj[0].GetComponent<PlayerSelectSGrid>();
			PlayerSelectG.mode                   = PlayerSelectSGrid.Mode.ClassChangePlayer;
			PlayerSelectG.nMaxSelection          = 1;
			PlayerSelectG.objReceiver            = this.gameObject;
			PlayerSelectG.bAutoDecideOnMaxSelect = true;
			PlayerSelectG.szOnDecide             = "OnSelectClassChangePlayerGrid";
			PlayerSelectG.szOnSelect             = string.Empty;
		}
		else
		{
			PlayerSelect = arPagesObj[0].GetComponent<PlayerSelectSMain>();
			PlayerSelect.methodSelected =  "OnSelectClassChangePlayer";
			PlayerSelect.multiSelect = false;
			PlayerSelect.objectReciever = this.gameObject;
			PlayerSelect.Set_Mode_ClassChangePlayer();
		}
		// Pages 1 and 2 are expected to be the job selector and the check page, so the chosen
		// array needs at least three entries.
		jobSelect = arPagesObj[1].GetComponent<JobSelect>();
		jobSelect.methodSelected =  "OnSelectJob";
		jobSelect.objectReciever = this.gameObject;
		// The job page starts with no player; RefreshParam passes TargetPlayer when that page is
		// entered.
		jobSelect.SetMode_ChangeJob(null);
		
		checkState = arPagesObj[2].GetComponent<SetupCorpsClassChangeCheckState>();
		checkState.methodSelect = "OnSelectCheck";
		checkState.objReceiver  = this.gameObject;
	}
	

	
	public void OnPushButton(string name)
	{
		if (name == "Back")
		{
			StateChangeBack();
		}
	}
	
	
	/// <summary>
	/// Forward steps run from player select to job select to check; in Check a further step does
	/// nothing.
	/// </summary>
	public void StateChangeStep()
	{
		switch(state)
		{
			case State.None:
				state = State.SelectPlayer;
				StateSelectPlayer();
				break;
			case State.SelectPlayer:	
				state = State.jobSelect;
				StateJobSelect();
				break;
			case State.jobSelect:
				state = State.Check;
				StateCheck();
				break;
			case State.Check:
				break;
		}
	}
	
	/// <summary>
	/// Back steps run in the reverse order, and going back from player select leaves the scene
	/// through the cancel reply.
	/// </summary>
	public void StateChangeBack()
	{
		switch(state)
		{
		default:
		case State.None:
			break;
		case State.SelectPlayer:
			state = State.None;
			GameController.Instance.SceneReply_SetupCorpsClassChange_Cancel();
			break;
		case State.jobSelect:
			state = State.SelectPlayer;
			StateSelectPlayer();
			break;
		case State.Check:
			state = State.jobSelect;
			StateJobSelect();
			break;
		}
	}
	
	protected void ChangePage( int nPage )
	{
		// The target page is refreshed before the slide starts, so its content is already current
		// while it moves into view.
		RefreshParam(nPage);
				
		nCurrentPage = nPage;
		fMoveTo      			= -(CameraMain.Instance.wxScreen * 0.01f) * nCurrentPage;
		// The speed covers the distance in about 0.2 s, with a minimum of 10. For example, going
		// from 0 to page 2 at width 12.8 makes fMoveTo −25.6, giving 128 units per second.
		fSpeed       			= Mathf.Abs(fMoveTo - objParent.transform.localPosition.x) / 0.2f;
		if(fSpeed < 10f)fSpeed = 10f;
		objSceneMenuRoot.GetComponent<SceneMenuRoot>().objTitleText.ChangeText(strTitles[nCurrentPage]);
		
	}
	
	protected void RefreshParam(int nPage)
	{
		switch ((Pages)nPage)
		{

			case Pages.SelectPlayer:
				// Level-up data is switched on while choosing a player and off once a job is being
				// chosen.
				GameWorkData.Instance.TogglePlayerLevelUpData(true);

				if( bUseGridList )
				{
					// The grid's selection is emptied on each return to this page, so no earlier
					// player still appears selected.
					PlayerSelectG.pSelectedList = new PlayerData[0];
					PlayerSelectG.RefreshList();
				}

				break;
			case Pages.jobSelect:
				GameWorkData.Instance.TogglePlayerLevelUpData(false);
				jobSelect.SetMode_ChangeJob(TargetPlayer);
				break;
			case Pages.Check:
				checkState.Refresh(TargetPlayer,classChangeParam.nJob,classChangeParam.nRank,classChangeParam.bReset);
				break;
		}
	}

	public void OnSelectClassChangePlayer( SelectDlgBase<PlayerFrameSN_ListItem,PlayerData>.Result result )
	{
		// Callbacks arriving in any other state are ignored, so a late selection cannot move the
		// flow forward twice.
		if( state == State.SelectPlayer )
		{
			TargetPlayer = result.item;
			StateChangeStep();
		}
	}
	
	public void OnSelectClassChangePlayerGrid( PlayerData[] result )
	{
		if( state == State.SelectPlayer )
		{
			// Only the first entry is used, matching the selector's one-player limit.
			TargetPlayer = result[0];
			StateChangeStep();
		}
	}
	
	public void OnSelectJob(SelectDlgBase<JobSelectItem, JobSelectItem.ListData>.Result result)
	{
		if(state == State.jobSelect)
		{
			// The chosen job, rank and reset flag are stored before stepping, because the Check
			// page reads them in RefreshParam.
			classChangeParam.nJob   = result.item.nID;
			classChangeParam.nRank  = result.item.nRank;
			classChangeParam.bReset = result.item.bReset;
			
			StateChangeStep();
		}
	}
	
	//決定ボタンが押されたときの処理
	public IEnumerator OnSelectCheck()
	{
		// Three paths lead here. A reset without the item opens the stone payment dialog, and a
		// reset with the item asks yes or no. A normal change also asks yes or no. The change only
		// goes ahead when the answer is yes.
		bool	isOK = true;
		if( classChangeParam.bReset )
		{
			if( !GameData.Instance.consumableData.isHaveResetItem() )
			{
                int nNeedStone = 25;
                KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
				//クラスチェンジ　拠点再設定用ｵﾌﾞｼﾞｪｸﾄ追加でフォーマットが手間になってきたので、、、
				string strTop = StringExtension.Localize("貴石により職業を初期に\n戻すことが可能です。\n※何度でも設定は可能です。");

				string	strButtom = string.Format(StringExtension.Localize("貴石{0}で職業を\n{1}に変更しますか？") , nNeedStone , ConstData.Instance.jobData[classChangeParam.nJob].GetRankName(classChangeParam.nRank));

                //クラスチェンジの際に貴石の不足に対応
                string strTopBuy = string.Format(StringExtension.Localize("職業を戻すには貴石{0}が必要です。"), nNeedStone);
                string strButtomBuy = StringExtension.Localize("貴石を購入しますか？");

                ShopBillingYesNo	yesNoWindow = KTUIRoot.PaymentYesNoOther(strTop, strButtom, strTopBuy, strButtomBuy, nNeedStone, gameObject);

                yesNoWindow.resultReciever = yesNo;
                // The payment dialog reports through the Blocked object, which is polled once per
                // frame until a choice is made.
                while (!yesNo.isSelect)
                {
                    yield return null;
                }
                isOK = yesNo.isYes;
			}
			else	//クラスチェンジアイテムを持っている場合の処理
			{
				// If consumable 41 cannot be found, the coroutine ends without asking and nothing
				// changes.
				if(GameData.Instance.consumableData.GetConsumableItem(41) == null)
					yield break;
				KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
				
				yield return StartCoroutine(yesNo.YesNo(string.Format(StringExtension.Localize("{0}により職業を初期に戻すことが可能です。\n"+
					"※何度でも設定は可能です。\n\n\n{1}に変更しますか？\n（現在の所持数：{2}個）") ,
					GameData.Instance.consumableData.GetConsumableItem(41).name , ConstData.Instance.jobData[classChangeParam.nJob].GetRankName(classChangeParam.nRank),
					GameData.Instance.consumableData.GetConsumableCount(41).ToString()),null, KTUIYesNo.ButtonID.Yes));
				
				isOK = yesNo.isYes;
			}
		}else{
			//通常職業だけの場合
			
			KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
			yield return StartCoroutine(yesNo.YesNo(string.Format(StringExtension.Localize("{0}に、\nクラスチェンジを行います。\n\n本当によろしいですか？") , ConstData.Instance.jobData[classChangeParam.nJob].GetRankName(classChangeParam.nRank)),null, KTUIYesNo.ButtonID.Yes));
			
			isOK = yesNo.isYes;
		}
		if(isOK)
		{
			// The request runs as its own coroutine, so this one ends once it starts.
			StartCoroutine(OnDecideClassChange());
		}
	}

	public IEnumerator OnDecideClassChange()
	{
		// The item flag is read again at send time rather than taken from classChangeParam.
		bool bItem = GameData.Instance.consumableData.isHaveResetItem();

		if(TargetPlayer!=null)
		{
			AsyncProcess	asyncProcess = new AsyncProcess( new AsyncProcess_Network<NetworkSendData_ClassChange, NetworkReceiveData_ClassChange>(new NetworkSendData_ClassChange(TargetPlayer.uniqueID,classChangeParam.nJob,classChangeParam.nRank,classChangeParam.bReset, bItem)) );

			yield return asyncProcess.WaitEnd();
			
			// On a failed request nothing further happens and the scene stays on the check page.
			if( asyncProcess.isSuccess )
			{
				AsyncProcess_ResultData_Network<NetworkReceiveData_ClassChange>	data = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_ClassChange>;

				GameWorkData.TrainingWorkData		workData = new GameWorkData.TrainingWorkData();
				workData.type						= GameWorkData.TrainingWorkData.Type.ClassChange;
				BattlePlayerData	battlePlayerData	= new BattlePlayerData(TargetPlayer, new PlayerPosID(), false, false, BattleActorData.ActorType.Normal);
				workData.playerTraining				= TargetPlayer;
				workData.lastPlayerTrained			= TargetPlayer;
				workData.useLastPlayerTrained		= true;
				
				//多分ここで静的ﾌﾟﾚｲﾔ情報が取られている
				workData.nBeforeJob					= TargetPlayer.nJob;
				workData.nBeforeJobRank				= TargetPlayer.nJobRank;
				workData.nBeforeMaxHP				= battlePlayerData.GetMaxHP();
				workData.nBeforeAttack				= battlePlayerData.GetAttack(false);
				workData.nBeforeSpeed				= battlePlayerData.GetBattleSpeed(null);
				
				GameData.Instance.RecieveData(data.recieveData.gd);

				if(classChangeParam.bReset)
				{
					string		str = StringExtension.Localize("職業を初期に戻しました！");
					KTUIYesNo.Blocked	message = new KTUIYesNo.Blocked();
					yield return StartCoroutine( message.Message(str,null,false,0f) );
					// Two back steps move from Check to job select and then to player select, and
					// each one refreshes its page.
					StateChangeBack();
					StateChangeBack();
					// The player is fetched again by uniqueID so that the status view and lists
					// show the data that was just received.
					TargetPlayer = GameData.Instance.playerData.GetPlayerFromUniqueID(TargetPlayer.uniqueID);
					KTUIRoot.PlayerStatus(TargetPlayer,false);
					
					if( bUseGridList )
					{
						PlayerSelectG.FilterList();
					}
					else
					{
						PlayerSelect.UpdateList();
					}
					
				}else{
					// The after values come from the refreshed player and are stored with the
					// before values in trainingWorkData for the animation scene.
					battlePlayerData					= new BattlePlayerData(GameData.Instance.playerData.GetPlayerFromUniqueID(TargetPlayer.uniqueID), new PlayerPosID(), false, false, BattleActorData.ActorType.Normal);
					workData.result						= GameWorkData.TrainingWorkData.Result.ClassChange;
					workData.nAfterJob					= GameData.Instance.playerData.GetPlayerFromUniqueID(TargetPlayer.uniqueID).nJob;
					workData.nAfterJobRank				= GameData.Instance.playerData.GetPlayerFromUniqueID(TargetPlayer.uniqueID).nJobRank;
					workData.nAfterMaxHP				= battlePlayerData.GetMaxHP();
					workData.nAfterAttack				= battlePlayerData.GetAttack(false);
					workData.nAfterSpeed				= battlePlayerData.GetBattleSpeed(null);
					GameWorkData.Instance.trainingWorkData = workData;
					GameController.Instance.SceneReply_ClassChangeAnimation();
				}

			}
		}
	}
	

	public void StateSelectPlayer()
	{
		// Each State handler shows the page that is one index lower than its State value.
		ChangePage(0);
	}
	
	public void StateJobSelect()
	{
		ChangePage(1);
	}
	
	public void StateCheck()
	{
		ChangePage(2);
	}
	
	/// <summary>
	/// The help text follows the current state, and None or an unknown value gives an empty string.
	/// </summary>
	public string GetStateHelpMessage()
	{
		switch(state)
		{
		default:
		case State.None:
			return string.Empty;
		case State.SelectPlayer:
			return StringExtension.Localize("クラスチェンジを行う武将を選択して下さい。");
		case State.jobSelect:
			return StringExtension.Localize("変更先の職業を選択してください。\t"+"職業により能力や行動が異なります。\t");
		case State.Check:
			return StringExtension.Localize("クラスチェンジを行います。");
		}
	}
	
	public override string GetHelpMessage()
	{
		return GetStateHelpMessage();
	}

	// 武将ステータス画面から帰ってきた
	public void OnPlayerStatusExit()
	{
		// The current page is refreshed so that changes made on the status screen are shown.
		RefreshParam(nCurrentPage);
	}
}
