/*
 * Runs the mission subject screen, which has two tabbed lists: subjects still open and subjects
 * already received. Picking a row opens a CollaboMissionSubjectDetail popup, whose get button
 * calls OnGetReward here. That coroutine asks the server for the reward and stores the returned
 * game and mission data. It then rebuilds both lists, closes the popup, and shows either a reward
 * window or a message. isSubjectSelect drives the tab buttons, the list positions and the help
 * text.
 */
using System.Collections;
using UnityEngine;

public class CollaboMissionSubjectMain : SceneMainBase
{
	// UI
	public CollaboMissionSubjectSelect subjectSelect;
	public CollaboMissionSubjectSelect clearSelect;

	public KTUIButton buttonSubject;
	public KTUIButton buttonClear;

	public GameObject prefabSubjectDetail;

	public GameObject prefabGetReward;

	public CollaboMissionBannerIcon bannerIcon;

	//タブ切替状態
	private bool isSubjectSelect = true;
	/// <summary>
	/// Set to 0 or 1 from the tab each frame.
	/// </summary>
	private float fScroll;

	private GameObject objDetail;

	protected override void OnAwake()
	{
		base.OnAwake();
		Hook_HelpMessage();
	}

	protected override void OnStart()
	{
		base.OnStart();

		UpdateTab();

		var collaboMissionEventID = GameWorkData.Instance.nCollaboMissionTopSelectID;
		var collaboMission = GameWorkData.Instance.collaboMission.GetData (collaboMissionEventID);
		if (collaboMission != null) {
			bannerIcon.SetBanner_S (collaboMission.nBannerSID);
		}
	}

	public void Refresh()
	{
		CommonTopBar.Instance.Refresh ();
		subjectSelect.UpdateList ();
		clearSelect.UpdateList ();

		UpdateTab();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate ();

		// Because fScroll is always 0 or 1, fScrollRate is 0 on the subject tab (0*0) and 1 on the
		// clear tab (1-0*0). The lists therefore jump between positions.
		fScroll = isSubjectSelect ? 0.0f : 1.0f;
		float fScrollRate = 0.0f;
		if (isSubjectSelect) {
			fScrollRate = fScroll * fScroll;
		} else {
			fScrollRate = 1.0f - (1.0f - fScroll) * (1.0f - fScroll);
		}

		// At rate 0 the subject list sits at x 0 and the clear list one step (wxScreen*0.01) to
		// the right. At rate 1 the subject list moves one step left and the clear list to 0.
		subjectSelect.transform.localPosition = new Vector3 (CameraMain.Instance.wxScreen * 0.01f * -fScrollRate, 0.0f, 1.0f);
		clearSelect.transform.localPosition = new Vector3 (CameraMain.Instance.wxScreen * 0.01f * (1.0f-fScrollRate), 0.0f, 1.0f);
	}

	//-----------------------------
	//		タブ切替.
	//-----------------------------
	private void UpdateTab()
	{
		// The active tab shows as on but disabled, so pressing it again does nothing.
		buttonSubject.on = isSubjectSelect;
		buttonSubject.enable = !isSubjectSelect;
		buttonSubject.textObject.SetObjectColor(isSubjectSelect ? GameColor.Dark : GameColor.FixText);
		buttonClear.on = !isSubjectSelect;
		buttonClear.enable = isSubjectSelect;
		buttonClear.textObject.SetObjectColor(isSubjectSelect ? GameColor.FixText : GameColor.Dark);
	}

	//-----------------------------
	//		ボタン処理.
	//-----------------------------
	public void OnPushButton( string name )
	{
		if( name == "Back" ){
			GameController.Instance.SceneReply_GoCollaboMissionTitle();
		}else if( name == buttonSubject.name ){
			isSubjectSelect = true;
			UpdateTab();
		}else if( name == buttonClear.name ){
			isSubjectSelect = false;
			UpdateTab();
		}
	}

	//-----------------------------
	//		課題の選択.
	//-----------------------------
	public void OnSelectCollaboMissionSubject( CollaboMissionSubjectSelect.Result result )
	{
		// Any earlier popup is closed first. A result with a null item only closes it.
		if( objDetail != null ){
			objDetail.Close();
			objDetail = null;
		}

		if( result.item != null ){
			objDetail = GameObject.Instantiate( prefabSubjectDetail );
			var component = objDetail.GetComponent<CollaboMissionSubjectDetail>();
			component.subject = result.item;
			// Points the popup's get button back at this object.
			component.objReciever = gameObject;
			objDetail.Open();
		}
	}

	//----------------------------------------------
	//		プレゼント受取.
	//----------------------------------------------
	public IEnumerator OnGetReward( CollaboMissionSubjectPairDataOne subject)
	{
		var process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_CollaboMissionCommand_GetReward, NetworkReceiveData_CollaboMissionCommand>(
			new NetworkSendData_CollaboMissionCommand_GetReward( GameWorkData.Instance.nCollaboMissionTopSelectID, subject.szTriggerID ) ));
		yield return process.WaitEnd();

		if( process.isSuccess ){
			var networkProcess = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_CollaboMissionCommand>;

			GameData.Instance.RecieveData( networkProcess.recieveData.gd );
			// The mission data is created if missing, so the received commands have somewhere to
			// go.
			if(GameWorkData.Instance.collaboMission == null){
				GameWorkData.Instance.collaboMission = new CollaboMissionData();
			}
			GameWorkData.Instance.collaboMission.RecieveData( networkProcess.recieveData.cmd );

			CommonTopBar.Instance.Refresh ();
			subjectSelect.UpdateList ();
			clearSelect.UpdateList ();
			UpdateTab();

			if( objDetail != null ){
				objDetail.Close();
				objDetail = null;
			}

			// The freshly received record decides between the reward window and the failure
			// message.
			if(GameWorkData.Instance.collaboMission.collaboMissionUser.isRewardSend(subject.szTriggerID)){
				var getReward = GameObject.Instantiate( prefabGetReward );
				var component = getReward.GetComponent<CollaboMissionGetReward>();
				component.subject = subject;
				getReward.Open();
			}else{
				KTUIRoot.Message( "報酬を受け取れませんでした。".Localize() );
			}
		}else{
			// Code 33 (holding limit) and code 32 (full gift box) get their own messages. Any
			// other failure gets a generic error with the error sound.
			if( process.m_nErrorCode == 33 ){
				KTUIRoot.Message( "所持数がオーバーしてしまうため、受け取ることができません。".Localize() );
			}else if( process.m_nErrorCode == 32 ){
				KTUIRoot.Message( "ギフトボックスが\nいっぱいです。".Localize() );
			}else{
				KTUIRoot.Message( "通信エラーが発生しました。".Localize(), null, null, SE_ID.ButtonError );
			}
		}
	}

	public override string GetHelpMessage()
	{
		// The help text follows the current tab.
		if( isSubjectSelect ){
			return "挑戦中の課題一覧です。\t選択すると、報酬の受取ができます。\t".Localize();
		}
		return "報酬受取済の課題一覧です。".Localize();
	}
}
