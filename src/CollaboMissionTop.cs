/*
 * Shows the list of collaboration missions, with a no-data marker when the first list entry is
 * missing or invalid. Selecting an entry fetches its detail over the network, stores it and the
 * chosen ID in GameWorkData, then moves to the title scene; a failed fetch shows an error and
 * stays here. Back returns to the menu.
 */
using UnityEngine;
using System.Collections;

//
//コラボ基本の表示場
//
public class CollaboMissionTop : SceneMainBase
{
	public	CollaboMissionTopSelect	selectDlg;
	public	GameObject				noDataObj;

	protected override void OnAwake()
	{
		base.OnAwake();
		Hook_HelpMessage();
	}
	// Use this for initialization
	protected override void OnStart ()
    {
		base.OnStart();

		// Re-enables keys that were disabled for the SwitchScene reason.
		MouseManager_InputPlane.Instance.EnableKey(	MouseManager_InputPlane.KeyDisableReason.SwitchScene );

		SoundManager.Instance.PlayBGM(	BGM_PACK_ID.Home	);

		Refresh();
	}

	// メニュー選択【戻る】
	public void OnPushButton(string name)
	{
		if (name == "Back")
		{
			GameController.Instance.SceneReply_GoMenu();
        }
	}

	public	void	Refresh()
	{
		// The list is rebuilt before the no-data check, so both use the same shared data.
		selectDlg.UpdateList();

		// データの有無.
		if( GameWorkData.Instance.collaboMission != null && 
			GameWorkData.Instance.collaboMission.collaboMissionList != null &&
			GameWorkData.Instance.collaboMission.collaboMissionList.Length > 0 &&
			GameWorkData.Instance.collaboMission.collaboMissionList[0] != null &&	
			GameWorkData.Instance.collaboMission.collaboMissionList[0].isValid()	)
		{
			// Only the first entry is checked: a valid first entry hides the marker even if later
			// entries are invalid.
			noDataObj.SetActive( false ) ;
		}
		else
		{
			noDataObj.SetActive( true ) ;
		}
	}
	
	public	void	OnSelectCollaboMissionTop( CollaboMissionTopSelect.Result result )
	{
		GameController.Instance.StartCoroutine(  GoToCollaboMissionTitleSub(	result.item.nID	)	);
 	}

	static IEnumerator GoToCollaboMissionTitleSub( int nCollaboMissionID )
	{
		AsyncProcess	asyncProcess = new AsyncProcess(	new AsyncProcess_Network< NetworkSendData_CollaboMissionCommand_Detail , NetworkReceiveData_CollaboMissionCommand >
														(	new NetworkSendData_CollaboMissionCommand_Detail( nCollaboMissionID )	)	);
		
		yield return	asyncProcess.WaitEnd();
		
		if(	asyncProcess.isSuccess	)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_CollaboMissionCommand>	result = asyncProcess.GetResult(0)as AsyncProcess_ResultData_Network<NetworkReceiveData_CollaboMissionCommand>;

			//受け取ったデータで上書きする
			if( GameWorkData.Instance.collaboMission == null )	GameWorkData.Instance.collaboMission = new CollaboMissionData();
			// The ID is stored only after the reply has loaded, so the title page looks up a
			// matching entry; on failure the previous ID is kept.
			GameWorkData.Instance.collaboMission.RecieveData( result.recieveData.cmd ) ;

			//選択IDの取得
			GameWorkData.Instance.nCollaboMissionTopSelectID	=	nCollaboMissionID ;

			//リクエスト作成処理終了後遷移
			GameController.Instance.SceneReply_GoCollaboMissionTitle();
		}
		else
		{
			KTUIYesNo.Blocked	yesNo = new KTUIYesNo.Blocked();
			yield return	GameController.Instance.StartCoroutine(	yesNo.Message(	StringExtension.Localize("コラボミッションの取得に失敗しました。")	,null,false)	);
		}
	}

	public override string	GetHelpMessage()
	{
		return StringExtension.Localize("コラボミッションを選択してください。");
	}

}
