/*
 * Scene that lists the selected excursion campaign's subjects in two sliding lists: rewards not
 * yet received and rewards already received. OnStart sets the banner and title from the campaign
 * matching nExcursionCampaignSelectID. SendGetExcursionSubject then fetches subjects only when
 * GameWorkData holds another campaign's data. Picking a row opens an ExcursionSubjectDetail; its
 * get button calls back into OnGetReward, which claims the reward, rebuilds both lists and shows
 * the reward popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 探索お題一覧
public class ExcursionSubjectMain : SceneMainBase
{
	// 成功/未達成お題リスト
	public ExcursionSubjectSelect subjectSelect;
	public ExcursionSubjectSelect clearSelect;

	// 成功/未達成お題切替
	public KTUIButton buttonSubject;
	public KTUIButton buttonClear;

	// 進行中課題詳細画面
	public GameObject	prefabSubjectDetail;

	// 成功報酬獲得(SE)
	public GameObject	prefabGetReward;

	// バナー
	public ExcursionBannerIcon bannerIcon;
	/// <summary>
	/// TitleID of the shown campaign. 0 means no campaign matched, which disables both the banner
	/// link and the title button.
	/// </summary>
	private int nTitleID;
	public GameObject objButtonTitle;

	// お題リスト<-->クリア済リスト
	private float			fScroll;
	private bool			isSubjectSelect=true;
	/// <summary>
	/// The detail popup that is open now, kept so that a new selection or a claimed reward closes
	/// it first.
	/// </summary>
	private GameObject		objDetail=null;
	protected override void OnAwake ()
	{
		base.OnAwake();

		Hook_HelpMessage();
	}

	protected override void OnStart()
	{
		base.OnStart();

		UpdateTab();

		// 表示中キャンペーンバナー
		int nSelectID=GameWorkData.Instance.nExcursionCampaignSelectID;
		// Stays 0 when no campaign matches, so the title adjustment below is skipped.
		uint nCampaignType = 0;
		foreach(var test in GameWorkData.Instance.excursionCampaignData)
		{
			if(test != null && test.ID == nSelectID)
			{
				bannerIcon.SetBanner_M((int)test.BannerID);
				nTitleID = (int)test.TitleID;
				nCampaignType = test.CampaignType;
				break;
			}
		}
		//「信長の野望201Xの」部分を背景修正してもらえないので、SceneTitleのx座標を手動で動かしてごまかーす
		if(nCampaignType==1){//限界出撃の場合は上記処理を手動で上書き
			// Hides the title button and stores a fixed string in szTitleText, which
			// SceneMenuRoot.Start writes to its label. The SceneTitle child moves 0.3 right in
			// world space and gets 0.4 wider in local scale.
			objButtonTitle.SetActive(false);
			if(objSceneMenuRoot != null)
			{
				// trans is used without a null check, so the menu object must have a child named
				// SceneTitle.
				sceneMenuRoot = objSceneMenuRoot.GetComponent<SceneMenuRoot>();
				sceneMenuRoot.szTitleText = "信長の野望 201X の課題一覧";
				Transform trans = sceneMenuRoot.transform.Find("SceneTitle");
				Vector3 vPos = trans.position;
				vPos.x += 0.3f;
				trans.position = vPos;
				Vector3 vScale = trans.localScale;
				vScale.x += 0.4f;
				trans.localScale = vScale;
			}
		}
		// クライアント保存値に更新があれば、お題情報初期化
		// （リスト更新が必要）
		if(GameWorkData.Instance.nExcursionCampaignLoadedID!=nSelectID)
		{
			// Clearing the cached subjects and refreshing empties both lists right away, so the
			// previous campaign's subjects are not shown while the request runs.
			GameWorkData.Instance.excursionSubjectData = null;
			Refresh();
		}
		// お題取得（取得済みなら表示更新のみ）
		StartCoroutine(SendGetExcursionSubject(nSelectID));
	}

	////////////////////////////////////////////////////////////
	// 限界出撃お題取得
	// 未取得ならAPI：GetExcursionSubjectを発行
	public IEnumerator SendGetExcursionSubject(int nCampaignID)
	{
		// When the cached data already belongs to this campaign, no request is sent and the lists
		// are only refreshed.
		if(GameWorkData.Instance.nExcursionCampaignLoadedID==nCampaignID)
		{
			// クライアント保存に更新があれば、内容更新
			Refresh();
			yield break;
		}

		// Builds a single network step; its result is read back with GetResult(0).
		var asyncProcess=new AsyncProcess(
			new AsyncProcess_Network<NetworkSendData_GetExcursionSubject,NetworkRecieveData_GetExcursionSubject>(new NetworkSendData_GetExcursionSubject(nCampaignID))
			);
		// 通信完了待ち
		yield return asyncProcess.WaitEnd();

		if(asyncProcess.isSuccess)
		{
			var result=asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetExcursionSubject>;

			// RecieveData is called on a new 100-slot array with the server's arES list, and its
			// return value is stored as the subject data.
			GameWorkData.Instance.excursionSubjectData=new ExcursionSubjectData[100];
			GameWorkData.Instance.excursionSubjectData = GameWorkData.Instance.excursionSubjectData.RecieveData(result.recieveData.arES);

			// The loaded ID is recorded only on success, so after a failed fetch the next OnStart
			// requests the data again.
			GameWorkData.Instance.nExcursionCampaignLoadedID=nCampaignID;
			Refresh();
		}
		else
		{
			// On failure both lists are emptied before the error message appears.
			GameWorkData.Instance.excursionSubjectData=null;
			Refresh();

			KTUIRoot.Message(StringExtension.Localize("通信エラーが発生しました。"),se:SE_ID.ButtonError);
		}
	}

	// 表示更新
	public void	Refresh()
	{
		// Updates the top bar, rebuilds both lists from GameWorkData and resets the tab buttons.
		CommonTopBar.Instance.Refresh();

		subjectSelect.UpdateList();
		clearSelect.UpdateList();

		UpdateTab();
	}
	protected override void OnUpdate()
	{
		base.OnUpdate();

		// リスト左右スクロール
		fScroll =(!isSubjectSelect)? 1f:0f;

		// fScroll is always 0 or 1 at this point, so both easing formulas give 0 on the subject
		// tab and 1 on the received tab; for example, 1-(1-1)*(1-1)=1.
		float fMoveValue;
		if(isSubjectSelect)
		{
			fMoveValue=fScroll*fScroll;
		}
		else
		{
			fMoveValue=1f-((1f-fScroll)*(1f-fScroll));
		}
		// The lists sit wxScreen*0.01 apart. With fMoveValue 0, the subject list is at x 0 and the
		// received list one width to the right. With 1, the subject list moves one width left and
		// the received list moves to 0.
		subjectSelect.transform.localPosition=new Vector3(CameraMain.Instance.wxScreen*0.01f*-fMoveValue,0f,1f);
		clearSelect.transform.localPosition=new Vector3(CameraMain.Instance.wxScreen*0.01f*(1f-fMoveValue),0f,1f);
	}

	////////////////////////////////////////////////////////////
	// UI
	private void UpdateTab()
	{
		// The selected tab is switched on, disabled and drawn in Dark. The other tab is off, can
		// be pressed and is drawn in FixText.
		buttonSubject.on=isSubjectSelect;
		buttonSubject.enable=!isSubjectSelect;
		buttonSubject.textObject.SetObjectColor(!isSubjectSelect?GameColor.FixText:GameColor.Dark);

		buttonClear.on=!isSubjectSelect;
		buttonClear.enable=isSubjectSelect;
		buttonClear.textObject.SetObjectColor(!isSubjectSelect?GameColor.Dark:GameColor.FixText);
	}

	// ボタン
	public void OnPushButton(string name)
	{
		// Tab presses only flip isSubjectSelect and the tab state; OnUpdate moves the lists.
		if(name=="Back")
		{
			GameController.Instance.ChangeScene(GameController.GameScene.ExcursionTop);
		}
		// 課題リストタブ
		else if(name==this.buttonSubject.name)
		{
			isSubjectSelect=true;
			UpdateTab();
		}
		// 報酬受取済リストタブ
		else if(name==this.buttonClear.name)
		{
			isSubjectSelect=false;
			UpdateTab();
		}
		// バナータップ
		else if(name=="ExcursionCampaignBanner")
		{
			// タイトルページへ遷移
			if( nTitleID != 0 )
			{
				// nTitleID is used as an index into excursionTitle, so any non-zero ID must have
				// an entry there.
				string url = ConstData.Instance.excursionTitle[nTitleID].url;
				Application.OpenURL(url);	// ブラウザで開く
			}
		}
		// TITLE
		else if(name=="Button_Title")
		{
			if( nTitleID != 0 )
			{
				// descType 1 opens the multi-page title scene; any other value opens the simple
				// one.
				if(ConstData.Instance.excursionTitle[nTitleID].descType == 1)
				{
					GameController.Instance.ChangeScene(GameController.GameScene.ExcursionTitleMulti);
				}
				else
				{
					GameController.Instance.ChangeScene(GameController.GameScene.ExcursionTitleSimple);
				}
			}
		}

	}

	////////////////////////////////////////////////////////////
	// 
	public void OnSelectExcursionSubject( ExcursionSubjectSelect.Result result )
	{
		// 課題詳細を消去
		if(objDetail!=null)
		{
			// Any earlier detail popup is closed first, so at most one is open at a time. A result
			// with no item only closes the popup.
			objDetail.Close();
			objDetail=null;
		}

		// 課題詳細を表示
		if(result.item!=null)
		{
			objDetail=GameObject.Instantiate(prefabSubjectDetail) as GameObject;
			
			var detail=objDetail.GetComponent<ExcursionSubjectDetail>();
			detail.subject=result.item;
			// The detail's get button sends OnGetReward to this object, which targets OnGetReward
			// below.
			detail.objReciever=gameObject;

			objDetail.Open();
		}
	}
	////////////////////////////////////////////////////////////
	// アイテム取得
	public IEnumerator OnGetReward(ExcursionSubjectData subject)
	{
		// 報酬受け取り
		var asyncProcess=new AsyncProcess(
			new AsyncProcess_Network<NetworkSendData_GetExcursionReward,NetworkRecieveData_GetExcursionReward>(new NetworkSendData_GetExcursionReward((int)subject.ID))
			);
		yield return asyncProcess.WaitEnd();
		if(asyncProcess.isSuccess)
		{
			// リクエスト 成功
			var result=asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetExcursionReward>;

			// The game data returned by the server is applied to GameData before the top bar and
			// lists are refreshed.
			GameData.Instance.RecieveData(result.recieveData.gd);

			// 報酬受取済にする
			if(result.recieveData.ag)
			{
				// The subject is marked received only when the server sets ag. Both lists are
				// rebuilt either way, so a marked subject moves to the received list.
				subject.isGetReward=true;
			}

			// 成功課題リスト/報酬受取済リストを更新
			CommonTopBar.Instance.Refresh();
			subjectSelect.UpdateList();
			clearSelect.UpdateList();
			UpdateTab();

			// 報酬獲得完了 (SE)演出
			if(objDetail!=null)
			{
				objDetail.Close();
				objDetail=null;
			}
			// With ag set, the reward popup opens for the subject. Without it, the over-limit
			// message is shown, the same as for error code 33.
			if(result.recieveData.ag)
			{
				var objReward=GameObject.Instantiate(prefabGetReward) as GameObject;
			
				var reward=objReward.GetComponent<ExcursionGetReward>();
				reward.subject=subject;

				objReward.Open();
			}
			else
			{
				KTUIRoot.Message( StringExtension.Localize("所持数がオーバーしてしまうため、受け取ることができません。") ,se:SE_ID.Default );
			}
		}
		else if(asyncProcess.m_nErrorCode==33)
		{
			// 報酬受取不可
			KTUIRoot.Message( StringExtension.Localize("所持数がオーバーしてしまうため、受け取ることができません。") ,se:SE_ID.Default );
		}
		else if(asyncProcess.m_nErrorCode==32)
		{
			// ギフトボックスが溢れていた
			KTUIRoot.Message(StringExtension.Localize("ギフトボックスが\nいっぱいです。"),se:SE_ID.Default );
		}
		else if(asyncProcess.m_nErrorCode==47)
		{
			// 既に受取済だった
			KTUIRoot.Message(StringExtension.Localize("受け取ることができませんでした。\nしばらく待ってから再度お試しください。"),se:SE_ID.Default );
		}
		else
		{
			// リクエスト 失敗
			KTUIRoot.Message(StringExtension.Localize("通信エラーが発生しました。"),se:SE_ID.ButtonError );
		}
	}
	// ヘルプメッセージ
	public override string GetHelpMessage()
	{
		// The help text follows the selected tab.
		if(this.isSubjectSelect)
		{
			return StringExtension.Localize("挑戦中の課題一覧です。\t選択すると、報酬の受取ができます。\t");
		}
		return StringExtension.Localize("報酬受取済の課題一覧です。");
	}
	
}
