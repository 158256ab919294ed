/*
 * Shows the title page of the collaboration mission picked by nCollaboMissionTopSelectID: banners,
 * the subject end time, an optional explanation and one join-state panel. OnStart reads the
 * campaign from the shared GameWorkData, collapses the layout for sections it hides, then calls
 * Refresh. Button presses run coroutines on GameController that send a network command, overwrite
 * GameWorkData.Instance.collaboMission with the reply, and then redraw, open a web page or change
 * scene. On success, each reply handler creates the collaboMission container if it is null before
 * loading the reply into it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//
//コラボ基本の表示場
//
public class CollaboMissionTitlePage : KTUIWindowBase
{
	public	KTUIDrawWindow		infoWindow;
	public	GameObject			objPartsParentTop;
	public	GameObject			objPartsParentBottom;

	public	CollaboMissionBannerIcon		titleIntro ;
	public	CollaboMissionBannerIcon		titleSTLM ;

	public	KTUIDrawFont		textScheduleInfo ;
	public	KTUIDrawFont		textTitleInfo ;

	public	GameObject		objTitleInfo ;
	public	GameObject		objJoinBefore ;
	public	GameObject		objJoinClose ;
	public	GameObject		objJoinLimited ;
	public	GameObject		objJoining ;
	public	GameObject		objJoinAfter ;

	/// <summary>
	/// Vertical space of the explanation block; OnStart removes it from infoWindow when the
	/// explanation is empty.
	/// </summary>
	public	float			titleInfoHeight ;
	/// <summary>
	/// Vertical space of the STLM banner; OnStart removes it from infoWindow when the banner is
	/// hidden.
	/// </summary>
	public	float			titleSTLMHeight ;

	public	GameObject		objJoinButton ;

	/// <summary>
	/// Campaign entry cached by OnStart; stays null if GameWorkData or its collaboMission was
	/// missing, and then the page keeps its default layout and Refresh shows no not-joined panel.
	/// </summary>
	CollaboMissionDataOne	collaboMissionDataOne;

	protected override void OnAwake()
	{
		base.OnAwake();
		Hook_HelpMessage();
	}

	// Use this for initialization
	protected override void OnStart ()
	{
		base.OnStart();

		if (GameWorkData.Instance	!=	null	&&	
			GameWorkData.Instance.collaboMission	!=	null	)
		{
			collaboMissionDataOne = GameWorkData.Instance.collaboMission.GetData(	GameWorkData.Instance.nCollaboMissionTopSelectID	) ;
		}


		if(	collaboMissionDataOne	!=	null	)
		{
			titleIntro.SetBanner_M(	collaboMissionDataOne.nBannerMID	) ;

			
			//タイトルSTLM表示
			if(	collaboMissionDataOne.nSTLMID == 0		||
				(	GameWorkData.Instance.collaboMission.collaboMissionUser	!=	null	&&
					GameWorkData.Instance.collaboMission.collaboMissionUser.szPairPlayerID	!=	string.Empty	)	)
			{
				// Hidden when there is no STLM id (0) or the user already has a pair player ID; a
				// null collaboMissionUser alone does not hide it.
				titleSTLM.gameObject.SetActive(	false	);
				
				// The window loses the full height and the top and bottom groups each move half of
				// it toward each other, e.g. titleSTLMHeight 2 shrinks size.y by 2 and moves each
				// group by 1.
				infoWindow.size.y -= titleSTLMHeight ;

				Vector3		pos = objPartsParentTop.transform.position ; 
				pos.y = pos.y  - titleSTLMHeight /2.0f ;
				objPartsParentTop.transform.position = pos ;

				// The explanation block moves down with the top group.
				pos = objTitleInfo.transform.position ; 
				pos.y = pos.y  - titleSTLMHeight /2.0f ;
				objTitleInfo.transform.position = pos ;

				pos = objPartsParentBottom.transform.position ; 
				pos.y = pos.y  + titleSTLMHeight /2.0f ;
				objPartsParentBottom.transform.position = pos ;
			}
			else
			{
				titleSTLM.SetSTL_M(	collaboMissionDataOne.nSTLMID	) ;
			}

					
			//期間表示
			System.DateTime	dtSubjectEndDate = collaboMissionDataOne.dtSubjectEndDate.Display ;
			// D4 pads the year to four digits and D2 pads month, day, hour and minute to two, so a
			// minute of 7 prints as 07.
			textScheduleInfo.Text = string.Format(	StringExtension.Localize("{0:D4}年{1:D2}月{2:D2}日({3}){4:D2}:{5:D2}まで"),
			 dtSubjectEndDate.Year , dtSubjectEndDate.Month , dtSubjectEndDate.Day , GameFuncs.GetDayOfWeekString(	dtSubjectEndDate	) , dtSubjectEndDate.Hour , dtSubjectEndDate.Minute);

			//タイトル情報表示
			if(	collaboMissionDataOne.szExplanation	==	string.Empty	)
			{
				// With an empty explanation its height is collapsed the same way, and the shifts
				// add to the STLM collapse above: if both are hidden the top group moves down by
				// (titleSTLMHeight + titleInfoHeight) / 2.
				objTitleInfo.SetActive(	false	);

				infoWindow.size.y -= titleInfoHeight ;

				Vector3		pos = objPartsParentTop.transform.position ; 
				pos.y = pos.y  - titleInfoHeight /2.0f ;
				objPartsParentTop.transform.position = pos ;

				// The STLM banner moves up here, with the bottom group, to close the gap left by
				// the explanation.
				pos = titleSTLM.transform.position	; 
				pos.y = pos.y  + titleInfoHeight/2.0f;
				titleSTLM.transform.position =  pos ;

				pos = objPartsParentBottom.transform.position ; 
				pos.y = pos.y  + titleInfoHeight/2.0f ;
				objPartsParentBottom.transform.position = pos ;
			}
			else
			{
				// Turns literal backslash-n sequences in the data into real line breaks.
				textTitleInfo.Text = collaboMissionDataOne.szExplanation.Replace( "\\n" ,"\n" ) ;
			}
		}



		// Runs whether or not the campaign was found, so the join-state panel always matches the
		// current user data.
		Refresh();
	}


	/// <summary>
	/// Picks an action by button name; each branch except SubjectButton waits for its network
	/// coroutine before the follow-up step, and unknown names do nothing.
	/// </summary>
	public IEnumerator	OnPushButton( string	name )
	{

		if( name == "JoinButton"	||
			name == "LimitedJoinButton"	)
		{

			// A local lookup that hides the cached field; if it returns null, nothing is sent and
			// the panel is not refreshed.
			CollaboMissionDataOne collaboMissionDataOne = GameWorkData.Instance.collaboMission.GetData(GameWorkData.Instance.nCollaboMissionTopSelectID);
			if( collaboMissionDataOne	!=	null	)
			{
				Dictionary<string, string>	dicCallbackParam  = new Dictionary<string, string>();
				dicCallbackParam.Add("cpn",		collaboMissionDataOne.szCampaignCode );	//collabo_caller
				dicCallbackParam.Add("pid",		NetConf.InquiryUserID);	//collabo_caller
				// Reports the join event with the campaign code and the inquiry user ID before the
				// join request is sent.
				GameController.AdPluginDoEvent( GameController.AdPluginActionKey.CroProShared , string.Empty ,0,dicCallbackParam );

				yield return	GameController.Instance.StartCoroutine(	GoToCollaboMissionJoinSub( NetConf.InquiryUserID )	);

				// Runs only after the join coroutine, including its message box, has finished, so
				// it reads the user data written by the reply.
				Refresh() ;
			}
		}
		else
		if( name == "DownloadButton"	)
		{
			// The web page opens after the download request finishes whether it succeeded or not,
			// and it uses the URL cached at OnStart.
			yield return	GameController.Instance.StartCoroutine(	GoToCollaboMissionDownloadSub(	)	);

			// Webページ
			if( this.collaboMissionDataOne == null )	yield break;
			string	szUrl = this.collaboMissionDataOne.szCroProUrl ;

			Application.OpenURL( szUrl );
		}
		else
		if( name == "RefreshButton"	)
		{
			yield return	GameController.Instance.StartCoroutine(	GoToCollaboMissionDetailSub(	)	);

			Refresh() ;
		}
		else
		if( name == "NoticeButton"	)
		{
			// Webページ
			if( this.collaboMissionDataOne == null )	yield break;
			string	szUrl = this.collaboMissionDataOne.szNewsUrl ;

			Application.OpenURL( szUrl );
		}
		else
		if( name == "SubjectButton"	)
		{
			// Not awaited: on success the coroutine changes scene itself.
			GameController.Instance.StartCoroutine(	GoToCollaboMissionSubjectSub(	)	);
		}
	}


	
	/// <summary>
	/// Shows exactly one of the join-state objects: not joined (by close kind), joined but not
	/// linked, or linked. None is shown if the user data is missing, or if the player has not joined
	/// and the campaign data is missing or nCloseJoin matches no kind.
	/// </summary>
	public	void	Refresh()
	{
		// All five panels are cleared first, so a previous state never stays visible after the
		// data changes.
		objJoinBefore.SetActive(	false	);
		objJoinClose.SetActive(	false	);
		objJoinLimited.SetActive(	false	);
		objJoining.SetActive(	false	);
		objJoinAfter.SetActive(	false	);

		if(	GameWorkData.Instance.collaboMission	!=	null	&&	
			GameWorkData.Instance.collaboMission.collaboMissionUser	!=	null	)
		{
			if(	GameWorkData.Instance.collaboMission.collaboMissionUser.szPlayerID	==	string.Empty	)
			{
				//参加ボタンの制御
				if(	collaboMissionDataOne	!=	null	&&	collaboMissionDataOne.nCloseJoin	==	CollaboMissionDataOne.CLOSE_JOIN_KIND_OPEN	)	//通常の参加
				{
					objJoinBefore.SetActive( true ) ;
				}
				else
				if(	collaboMissionDataOne	!=	null	&&	collaboMissionDataOne.nCloseJoin	==	CollaboMissionDataOne.CLOSE_JOIN_KIND_CLOSE	)
				{
					objJoinClose.SetActive( true ) ;
				}
				else
				if(	collaboMissionDataOne	!=	null	&&	collaboMissionDataOne.nCloseJoin	==	CollaboMissionDataOne.CLOSE_JOIN_KIND_LIMITED	)
				{
					objJoinLimited.SetActive( true ) ;
				}
			}
			else
			if(	GameWorkData.Instance.collaboMission.collaboMissionUser.szPairPlayerID	==	string.Empty	)//未連携なら
			{
				objJoining.SetActive( true ) ;
			}
			else
			{
				objJoinAfter.SetActive( true ) ;
			}
		}
	}

	/// <summary>
	/// Sends the download command for the selected campaign and, on success, loads the reply into
	/// the shared data; a failure shows no message.
	/// </summary>
	static IEnumerator	GoToCollaboMissionDownloadSub()
	{
		AsyncProcess	asyncProcess = new AsyncProcess(	new AsyncProcess_Network< NetworkSendData_CollaboMissionCommand_Download , NetworkReceiveData_CollaboMissionCommand >
														(	new NetworkSendData_CollaboMissionCommand_Download( GameWorkData.Instance.nCollaboMissionTopSelectID )	)	);
		
		yield return	asyncProcess.WaitEnd();
		
		if(	asyncProcess.isSuccess	)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_CollaboMissionCommand>	result = asyncProcess.GetResult(0)as AsyncProcess_ResultData_Network<NetworkReceiveData_CollaboMissionCommand>;
			
			//受け取ったデータで上書きする
			if( GameWorkData.Instance.collaboMission == null )	GameWorkData.Instance.collaboMission = new CollaboMissionData();
			GameWorkData.Instance.collaboMission.RecieveData( result.recieveData.cmd ) ;
		}
	}

	/// <summary>
	/// Reloads the selected campaign and reports the join state in a blocking message: not joined
	/// asks the user to join again, joined without a pair says the page was refreshed, paired
	/// confirms the link, and a failed request shows a fetch error.
	/// </summary>
	static IEnumerator	GoToCollaboMissionDetailSub()
	{
		AsyncProcess	asyncProcess = new AsyncProcess(	new AsyncProcess_Network< NetworkSendData_CollaboMissionCommand_Detail , NetworkReceiveData_CollaboMissionCommand >
														(	new NetworkSendData_CollaboMissionCommand_Detail( GameWorkData.Instance.nCollaboMissionTopSelectID )	)	);

		yield return	asyncProcess.WaitEnd();

		if(	asyncProcess.isSuccess	)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_CollaboMissionCommand>	data = asyncProcess.GetResult(0)as AsyncProcess_ResultData_Network<NetworkReceiveData_CollaboMissionCommand>;

			//受け取ったデータで上書きする
			if( GameWorkData.Instance.collaboMission == null )	GameWorkData.Instance.collaboMission = new CollaboMissionData();
			GameWorkData.Instance.collaboMission.RecieveData( data.recieveData.cmd ) ;
			
			//PlayerIDが０だったら
			if(	GameWorkData.Instance.collaboMission.collaboMissionUser.szPlayerID	==	string.Empty	)
			{
				//ミッションに参加してない場合はエラー
				KTUIYesNo.Blocked	yesNo = new KTUIYesNo.Blocked();
				yield return	GameController.Instance.StartCoroutine(	yesNo.Message(	StringExtension.Localize("もう一度、コラボに\n参加し直してください。")	,null,false)	);
			}
			else
			{
				//ペアPlayerIDが０だったら
				if(	GameWorkData.Instance.collaboMission.collaboMissionUser.szPairPlayerID	==	string.Empty	)
				{
					// Joined but not yet paired.
					KTUIYesNo.Blocked	yesNo = new KTUIYesNo.Blocked();
					yield return	GameController.Instance.StartCoroutine(	yesNo.Message(	StringExtension.Localize("\nページを更新しました。\n\n時間が経っても連携しない場合\n「コラボ概要・注意事項」内の\n\n[重要]はじめにご確認ください\n[コラボミッション開始方法]\n\nをお確かめください。\n\n")	,null,false)	);
				}
				else
				{
					KTUIYesNo.Blocked	yesNo = new KTUIYesNo.Blocked();
					yield return	GameController.Instance.StartCoroutine(	yesNo.Message(	StringExtension.Localize("コラボの参加連携が\n完了しました。")	,null,false)	);
				}
			}
		}
		else
		{
			KTUIYesNo.Blocked	yesNo = new KTUIYesNo.Blocked();
			yield return	GameController.Instance.StartCoroutine(	yesNo.Message(	StringExtension.Localize("コラボミッションの取得に失敗しました。")	,null,false)	);
		}
	}

	/// <summary>
	/// Sends a join for the selected campaign with szPlayerID, which OnPushButton passes as
	/// NetConf.InquiryUserID; on success it loads the reply and shows a joined notice, otherwise a
	/// failure notice.
	/// </summary>
	static IEnumerator	GoToCollaboMissionJoinSub( string	szPlayerID )
	{
		AsyncProcess	asyncProcess = new AsyncProcess(	new AsyncProcess_Network< NetworkSendData_CollaboMissionCommand_Join , NetworkReceiveData_CollaboMissionCommand >
														(	new NetworkSendData_CollaboMissionCommand_Join( GameWorkData.Instance.nCollaboMissionTopSelectID , szPlayerID )	)	);
		
		yield return	asyncProcess.WaitEnd();
		
		if(	asyncProcess.isSuccess	)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_CollaboMissionCommand>	data = asyncProcess.GetResult(0)as AsyncProcess_ResultData_Network<NetworkReceiveData_CollaboMissionCommand>;
			//受け取ったデータで上書きする
			if( GameWorkData.Instance.collaboMission == null )	GameWorkData.Instance.collaboMission = new CollaboMissionData();
			GameWorkData.Instance.collaboMission.RecieveData( data.recieveData.cmd ) ;

			KTUIYesNo.Blocked	yesNo = new KTUIYesNo.Blocked();
			yield return	GameController.Instance.StartCoroutine(	yesNo.Message(	StringExtension.Localize("コラボに参加しました。\n「コラボ概要・注意事項」を\nご確認ください。")	,null,false)	);
		}
		else
		{
			KTUIYesNo.Blocked	yesNo = new KTUIYesNo.Blocked();
			yield return	GameController.Instance.StartCoroutine(	yesNo.Message(	StringExtension.Localize("コラボの参加に失敗しました。")	,null,false)	);
		}
	}


	/// <summary>
	/// Sends the subject-pair command for the selected campaign; on success it loads the reply and
	/// switches to the subject scene with no message, and on failure it shows the fetch error.
	/// </summary>
	static IEnumerator	GoToCollaboMissionSubjectSub()
	{
		AsyncProcess	asyncProcess = new AsyncProcess(	new AsyncProcess_Network< NetworkSendData_CollaboMissionCommand_SubjectPair , NetworkReceiveData_CollaboMissionCommand >
														(	new NetworkSendData_CollaboMissionCommand_SubjectPair( GameWorkData.Instance.nCollaboMissionTopSelectID )	)	);
		
		yield return	asyncProcess.WaitEnd();
		
		if(	asyncProcess.isSuccess	)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_CollaboMissionCommand>	result = asyncProcess.GetResult(0)as AsyncProcess_ResultData_Network<NetworkReceiveData_CollaboMissionCommand>;
			
			//受け取ったデータで上書きする
			if( GameWorkData.Instance.collaboMission == null )	GameWorkData.Instance.collaboMission = new CollaboMissionData();
			// The reply is stored before the scene change, so the next scene reads the updated
			// data.
			GameWorkData.Instance.collaboMission.RecieveData( result.recieveData.cmd ) ;

			//リクエスト作成処理終了後遷移
			GameController.Instance.SceneReply_GoCollaboMissionSubject();
		}
		else
		{
			KTUIYesNo.Blocked	yesNo = new KTUIYesNo.Blocked();
			yield return	GameController.Instance.StartCoroutine(	yesNo.Message(	StringExtension.Localize("コラボミッションの取得に失敗しました。")	,null,false)	);
		}
	}
	


	public override string	GetHelpMessage()
	{
		return StringExtension.Localize("コラボ中のゲームを遊ぶことができます。");
	}


}
