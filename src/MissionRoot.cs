/*
 * Controls the mission scene, whose four tabs each show a MissionSelect list. OnStart chooses the
 * opening tab, and UpdateTab then syncs the tab buttons, completion badges, claim-all button and
 * which list is active. Picking a list item opens a MissionDetail popup with this object as
 * receiver. Its get button calls OnGetReward, which sends one network request, applies the
 * returned game data, refreshes the visible list and tabs, and opens a MissionGetReward popup.
 * OnGetRewardAll sends every completed id of the current tab in a single request. MissionSelect
 * decides per tab which missions appear and how they sort.
 */
using System.Collections;
using System;
using UnityEngine;

public class MissionRoot : SceneMainBase {
	/// <summary>
	/// currTab starts at Mission, the first member, when OnStart finds no unclaimed weekly or
	/// limited mission.
	/// </summary>
	public enum Tab{
		Mission,
		Clear,
		Weekly,
		Limited,
	}

	public MissionSelect limitedSelect;		//期間限定
	public MissionSelect weeklySelect;		//ウィークリー（消化）
	
	public MissionSelect missionSelect;		//挑戦中
	public MissionSelect clearSelect;		//終了済み
	
	public GameObject objTab3;				//ウィークリー前のタブ構成
	public GameObject objTab4;				//期限限定開催時のタブ構成

	public KTUIButton buttonAllGet;
	public GameObject prefabMissionDetail;
	public GameObject prefabGetReward;
		
	/// <summary>
	/// The single tracked detail popup; it is closed before a new one opens and after a successful
	/// claim.
	/// </summary>
	private GameObject objDetail;
	private Tab currTab;

	protected override void OnAwake ()
	{
		base.OnAwake ();
		
		Hook_HelpMessage ();
	}

	protected override void OnStart ()
	{
		base.OnStart ();
		
		//最初に開くタブを調整する
		for(int i = 0;i < GameWorkData.Instance.weeklyMissionData.Length; i++){
			if(GameWorkData.Instance.weeklyMissionData[i] != null && !GameWorkData.Instance.weeklyMissionData[i].isGetReward){
				currTab = Tab.Weekly;
				break;
			}
		}
		for(int i = 0;i < GameWorkData.Instance.limitedMissionData.Length; i++){
			if(GameWorkData.Instance.limitedMissionData[i] != null && !GameWorkData.Instance.limitedMissionData[i].isGetReward){
				currTab = Tab.Limited;
				break;
			}
		}
		UpdateTab();
	}

	bool IsExistLimited(){
		// The four-tab layout is used only when the limited data reports a total above zero.
		return 0 < GameWorkData.Instance.limitedMissionData.GetTotalMissionNumber();
	}
	
	bool IsTab4(){
		return IsExistLimited();
	}

	private void UpdateTab(){
		GameObject targetTab = null;
		// Exactly one layout is active, and every tab lookup below searches inside it by child
		// name. Both layouts therefore need Tab_Mission, Tab_Weekly and Tab_Clear, and the
		// four-tab one also needs Tab_Limited.
		if(IsTab4()) {
			targetTab = objTab4;
			objTab3.gameObject.SetActive (false);
			objTab4.gameObject.SetActive (true);
		} else{
			targetTab = objTab3;
			objTab3.gameObject.SetActive (true);
			objTab4.gameObject.SetActive (false);
		}
		
		bool bOn = currTab == Tab.Mission;								
		GameObject objTabMission = targetTab.FindFromNameInChild("Tab_Mission");
		KTUIButton btnTabMission = objTabMission.GetComponent<KTUIButton>();
		// The selected tab is shown on and disabled so it cannot be pressed again, and its text is
		// drawn Dark.
		btnTabMission.on = bOn;
		btnTabMission.enable = !bOn;
		btnTabMission.textObject.SetObjectColor(!bOn ? GameColor.FixText : GameColor.Dark);
		GameObject objMissionParent = objTabMission.FindFromNameInChild("MarkParent");
		// The badge parent is optional; when present it shows the GetCompleteNum count and is
		// hidden at zero.
		if(objMissionParent != null) {
			int nCompleteNum = GameWorkData.Instance.missionData.GetCompleteNum();
			if(nCompleteNum > 0){
				GameObject objMark = objMissionParent.FindFromNameInChild("Mark");
				objMark.ChangeText(nCompleteNum.ToString());
				objMissionParent.SetActive (true);
			}else{
				objMissionParent.SetActive (false);
			}
		}

		//ウィークリーミッション
		
		bOn = currTab == Tab.Weekly;								
		GameObject objTabWeekly = targetTab.FindFromNameInChild("Tab_Weekly");
		KTUIButton btnTabWeekly = objTabWeekly.GetComponent<KTUIButton>();
		btnTabWeekly.on = bOn;
		btnTabWeekly.enable = !bOn;
		btnTabWeekly.textObject.SetObjectColor(!bOn ? GameColor.FixText : GameColor.Dark);
		GameObject objWeeklyParent = objTabWeekly.FindFromNameInChild("MarkParent");
		if(objWeeklyParent != null){
			int nCompleteNum = GameWorkData.Instance.weeklyMissionData.GetCompleteNum();
			if(nCompleteNum > 0){
				GameObject objMark = objWeeklyParent.FindFromNameInChild("Mark");
				objMark.ChangeText(nCompleteNum.ToString());
				objWeeklyParent.SetActive (true);
			}else{
				objWeeklyParent.SetActive (false);
			}
		}

		//期間限定ミッション
		if(IsTab4()){
			bOn = currTab == Tab.Limited;								
			GameObject objTabLimited = targetTab.FindFromNameInChild("Tab_Limited");
			KTUIButton btnTabLimited = objTabLimited.GetComponent<KTUIButton>();
			btnTabLimited.on = bOn;
			btnTabLimited.enable = !bOn;
			btnTabLimited.textObject.SetObjectColor(!bOn ? GameColor.FixText : GameColor.Dark);
			GameObject objLimitedParent = objTabLimited.FindFromNameInChild("MarkParent");
			if(objLimitedParent != null){
				int nCompleteNum = GameWorkData.Instance.limitedMissionData.GetCompleteNum();
				if(nCompleteNum > 0){
					GameObject objMark = objLimitedParent.FindFromNameInChild("Mark");
					objMark.ChangeText(nCompleteNum.ToString());
					objLimitedParent.SetActive (true);
				}else{
					objLimitedParent.SetActive (false);
				}
			}
		}

		//クリア済みリスト
		
		bOn = currTab == Tab.Clear;								
		GameObject objTabClear = targetTab.FindFromNameInChild("Tab_Clear");
		KTUIButton btnTabClear = objTabClear.GetComponent<KTUIButton>();
		btnTabClear.on = bOn;
		btnTabClear.enable = !bOn;
		btnTabClear.textObject.SetObjectColor(!bOn ? GameColor.FixText : GameColor.Dark);
		//一括受取ボタンの有効無効
		buttonAllGet.enable = (currTab == Tab.Mission && GameWorkData.Instance.missionData.GetCompleteNum() > 0) ||
			(currTab == Tab.Weekly && GameWorkData.Instance.weeklyMissionData.GetCompleteNum() > 0) ||
			(currTab == Tab.Limited && GameWorkData.Instance.limitedMissionData.GetCompleteNum() > 0);
		
		//リストの表示／非表示
		missionSelect.gameObject.SetActive(currTab == Tab.Mission);
		// Only the list whose tab equals currTab stays active, so exactly one list is visible.
		weeklySelect.gameObject.SetActive(currTab == Tab.Weekly);
		clearSelect.gameObject.SetActive(currTab == Tab.Clear);
		limitedSelect.gameObject.SetActive(currTab == Tab.Limited);
	}

	public void OnPushButton(string name)
	{
		if(name == "Back"){
			GameController.Instance.ChangeScene(GameController.GameScene.Home);
		}else if(name == "Tab_Mission"){
			currTab = Tab.Mission;
			UpdateTab();
		}else if(name == "Tab_Clear"){
			currTab = Tab.Clear;
			UpdateTab();
		}else if(name == "Tab_Weekly"){
			currTab = Tab.Weekly;
			UpdateTab();
		}else if(name == "Tab_Limited"){
			currTab = Tab.Limited;
			UpdateTab();
		}else if(name == "Button_ClaimAll"){
			// Claim-all runs as a coroutine because it waits for the network.
			StartCoroutine(OnGetRewardAll());
		}
		
	}

	public void OnSelectMission(MissionSelect.Result result)
	{
		// Any earlier popup is closed first; a result with no item only closes it.
		if(objDetail != null){
			objDetail.Close();
			objDetail = null;
		}
		if(result.item != null){
			objDetail = Instantiate(prefabMissionDetail) as GameObject;
			MissionDetail script = objDetail.GetComponent<MissionDetail>();
			script.mission = result.item;
			// Lets MissionDetail's get button send OnGetReward back to this object.
			script.objReciever = gameObject;
			objDetail.Open();
		}
	}
	
	public IEnumerator OnGetReward(MissionDataOne mission)
	{
		// A one-id request using the mission's own eType.
		AsyncProcess cAsyncProcess =
			new AsyncProcess(
				new AsyncProcess_Network<NetworkSendData_GetMissionReward, NetworkReceiveData_GetMissionReward>(
					new NetworkSendData_GetMissionReward( mission.eType, new int[]{mission.id} ))
				);
			
		yield return cAsyncProcess.WaitEnd();
		if(cAsyncProcess.isSuccess){
			AsyncProcess_ResultData_Network<NetworkReceiveData_GetMissionReward> result = cAsyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetMissionReward>;
			// The server's game data is applied before the lists refresh, so they read the updated
			// state.
			GameData.Instance.RecieveData(result.recieveData.gd);
			CommonTopBar.Instance.Refresh();

			// Only the list of the current tab is rebuilt.
			if(currTab == Tab.Mission){
				missionSelect.UpdateList();
			}
			if(currTab == Tab.Weekly){
				weeklySelect.UpdateList();
			}
			if(currTab == Tab.Limited){
				limitedSelect.UpdateList();
			}
			// Re-runs UpdateTab so badges and the claim-all button reflect the new counts.
			UpdateTab();
			if(objDetail != null){
				objDetail.Close();
				objDetail = null;
			}
			GameObject objGetReward = Instantiate(prefabGetReward) as GameObject;
			MissionGetReward script = objGetReward.GetComponent<MissionGetReward>();
			script.mission = mission;
			objGetReward.Open();
		}else{
			// Both capacity errors show a message and keep the scene open; any other error code
			// goes to SceneReply_Error_GotoTitle.
			if(cAsyncProcess.m_nErrorCode == (int)E_ERROR.REWARD_FULL)
			{
				KTUIRoot.Message("所持数がオーバーしてしまうため、受け取ることができません。".Localize());
				yield break;
			}
			else if(cAsyncProcess.m_nErrorCode == (int)E_ERROR.GIFT_FULL)
			{
				KTUIRoot.Message("ギフトボックスが\nいっぱいです。".Localize());
				yield break;
			}
			GameController.Instance.SceneReply_Error_GotoTitle(cAsyncProcess.m_nErrorCode);
		}
	}
	
	public IEnumerator OnGetRewardAll(){
		// Makes two passes: first count the completed missions, then collect their ids. On the
		// Clear tab nGet stays 0 and nothing is sent; type defaults to Normal.
		int nGet = 0;
		MissionData.Type type = MissionData.Type.Normal;
		switch(currTab){
		case Tab.Mission:
			nGet = GameWorkData.Instance.missionData.GetCompleteNum();
			break;
		case Tab.Weekly:
			nGet = GameWorkData.Instance.weeklyMissionData.GetCompleteNum();
			type = MissionData.Type.Weekly;
			break;
		case Tab.Limited:
			nGet = GameWorkData.Instance.limitedMissionData.GetCompleteNum();
			type = MissionData.Type.Limited;
			break;
		}

		if(nGet > 0)
		{
			// ids is sized from GetCompleteNum and filled with entries where isComplete() holds.
			// The count of those entries must not exceed that size, since nGet indexes the array.
			int[] ids = new int[nGet];
			// nGet is reused as the write index into ids.
			nGet = 0;
			switch(currTab){
			case Tab.Mission:
				for(int i = 0; i < GameWorkData.Instance.missionData.Length;i++){
					if(GameWorkData.Instance.missionData[i] != null 
					&& GameWorkData.Instance.missionData[i].isComplete())
					{
						ids[nGet++] = GameWorkData.Instance.missionData[i].id;
					}
				}
				break;
			case Tab.Weekly:
				for(int i = 0; i < GameWorkData.Instance.weeklyMissionData.Length;i++){
					if(GameWorkData.Instance.weeklyMissionData[i] != null 					
					&& GameWorkData.Instance.weeklyMissionData[i].isComplete())
					{
						ids[nGet++] = GameWorkData.Instance.weeklyMissionData[i].id;
					}
				}
				break;
			case Tab.Limited:
				for(int i = 0; i < GameWorkData.Instance.limitedMissionData.Length;i++){
					if(GameWorkData.Instance.limitedMissionData[i] != null 					
					&& GameWorkData.Instance.limitedMissionData[i].isComplete())
					{
						ids[nGet++] = GameWorkData.Instance.limitedMissionData[i].id;
					}
				}
				break;
			}
			
			AsyncProcess cAsyncProcess =
				new AsyncProcess(
				new AsyncProcess_Network<NetworkSendData_GetMissionReward, NetworkReceiveData_GetMissionReward>(
					new NetworkSendData_GetMissionReward( type, ids))
				);
			
			yield return cAsyncProcess.WaitEnd();
			if(cAsyncProcess.isSuccess){
				AsyncProcess_ResultData_Network<NetworkReceiveData_GetMissionReward> result = cAsyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetMissionReward>;
				GameData.Instance.RecieveData(result.recieveData.gd);
				CommonTopBar.Instance.Refresh();
				
				if(currTab == Tab.Mission){
					missionSelect.UpdateList();
				}
				if(currTab == Tab.Weekly){
					weeklySelect.UpdateList();
				}
				if(currTab == Tab.Limited){
					limitedSelect.UpdateList();
				}
				UpdateTab();
				
				// ag true means every reward was received; false means capacity stopped some of
				// them.
				if(result.recieveData.ag){
					KTUIRoot.Message("すべての報酬を受け取りました。".Localize());
				}else{
					KTUIRoot.Message("所持数がオーバーしてしまうため、一部が受け取れませんでした。".Localize());
				}
			}else{
				if(cAsyncProcess.m_nErrorCode == (int)E_ERROR.REWARD_FULL)
				{
					KTUIRoot.Message("所持数がオーバーしてしまうため、受け取ることができません。".Localize());
					yield break;
				}
				else if(cAsyncProcess.m_nErrorCode == (int)E_ERROR.GIFT_FULL)
				{
					KTUIRoot.Message("ギフトボックスが\nいっぱいです。".Localize());
					yield break;
				}
				GameController.Instance.SceneReply_Error_GotoTitle(cAsyncProcess.m_nErrorCode);
			}
		}
	}
	
	public void OnMissionTimeEnd(){
		// Recomputes the claim-all rule used by UpdateTab: enabled only on the Mission, Weekly or
		// Limited tab when that tab's completed count is above zero, never on Clear.
		buttonAllGet.enable = (currTab == Tab.Mission && GameWorkData.Instance.missionData.GetCompleteNum() > 0) ||
			(currTab == Tab.Weekly && GameWorkData.Instance.weeklyMissionData.GetCompleteNum() > 0) ||
			(currTab == Tab.Limited && GameWorkData.Instance.limitedMissionData.GetCompleteNum() > 0);
	}

	/// <summary>
	/// ヘルプメッセージを返します。
	/// </summary>
	public override string GetHelpMessage ()
	{
		// The help text follows the current tab.
		switch(currTab){
		case Tab.Mission:
			return "挑戦中のミッション一覧です。\t選択すると、ヒントの確認や報酬の受取ができます。\t".Localize();
		case Tab.Clear:
			return "報酬受取済のミッション一覧です。".Localize();
		case Tab.Weekly:
			return "挑戦中のウィークリーミッション一覧です。".Localize();
		case Tab.Limited:
			return "挑戦中の期間限定ミッションの一覧です。".Localize();
		default:
			return string.Empty;
		}
	}
}

/// <summary>
/// Supplies the list for the one tab set in eTab. GetItemData returns null for slots this tab
/// filters out, and the comparison and enabled state drive sorting and the ended label.
/// </summary>
public class MissionSelect : SelectDlgBase<MissionSelectItem, MissionDataOne>
{
	public MissionRoot rootScript;
	public MissionRoot.Tab eTab;

	protected override int GetItemNum()
	{
		switch(eTab){
		case MissionRoot.Tab.Mission:
			return GameWorkData.Instance.missionData.Length;
		case MissionRoot.Tab.Clear:
			// The Clear tab spans all three arrays as one index space.
			return GameWorkData.Instance.missionData.Length + GameWorkData.Instance.weeklyMissionData.Length
					+ GameWorkData.Instance.limitedMissionData.Length;
		case MissionRoot.Tab.Weekly:
			return GameWorkData.Instance.weeklyMissionData.Length;
		case MissionRoot.Tab.Limited:
			return GameWorkData.Instance.limitedMissionData.Length;
		default:
			return GameWorkData.Instance.missionData.Length;
		}
	}

	protected override MissionDataOne GetItemData(int nID)
	{
		MissionDataOne m = null;
		switch(eTab){
		case MissionRoot.Tab.Mission:
			m = GameWorkData.Instance.missionData[nID];
			if(m != null && !m.isGetReward && m.isShow()){
				return m;
			}
			break;
		case MissionRoot.Tab.Clear:
			// Indices run through limited first, then weekly, then normal. Example: with 3 limited
			// and 5 weekly, nID 4 gives weeklyMissionData[1] and nID 9 gives missionData[1].
			if(nID < GameWorkData.Instance.limitedMissionData.Length){
				m = GameWorkData.Instance.limitedMissionData[nID];
			}else if(nID < GameWorkData.Instance.limitedMissionData.Length + GameWorkData.Instance.weeklyMissionData.Length){
				nID -= GameWorkData.Instance.limitedMissionData.Length;
				m = GameWorkData.Instance.weeklyMissionData[nID];
			}else{
				nID -= GameWorkData.Instance.limitedMissionData.Length;
				nID -= GameWorkData.Instance.weeklyMissionData.Length;
				m = GameWorkData.Instance.missionData[nID];
			}
			// The Clear tab keeps only missions whose reward has been claimed.
			if(m != null && m.isGetReward){
				return m;
			}
			break;
		case MissionRoot.Tab.Weekly:
			m = GameWorkData.Instance.weeklyMissionData[nID];
			if(m != null && !m.isGetReward && m.isShowWeekly()){
				return m;
			}
			break;
		case MissionRoot.Tab.Limited:
			m = GameWorkData.Instance.limitedMissionData[nID];
			if(m == null)
				break;
			if(m.isGetReward)
				break;
			// A limited mission appears only once server time reaches its start; an ended one
			// still appears and isEnabled marks it.
			if(NetworkDateTime.ServerTimeNow < m.startTime.Actual)
				break;
			return m;
		}
		
		return null;
	}
	
	/// <summary>
	/// A complete mission compares greater than an incomplete one, then eType compares ascending.
	/// Next, a later endTime.Display compares smaller, and finally a higher sortID compares
	/// smaller. Example: data1 ends 600 s after data2, giving -600.
	/// </summary>
	protected override int GetItemSortResult(MissionDataOne data1, MissionDataOne data2){
		int nComplete1 = data1.isComplete() ? 1 : 0;
		int nComplete2 = data2.isComplete() ? 1 : 0;
		if(nComplete1 != nComplete2)
		{
			return nComplete1 - nComplete2;
		}
		if(data1.eType != data2.eType){
			return (int)data1.eType - (int)data2.eType;
		}
		if(data1.endTime != null && data2.endTime != null && data1.endTime.Display != data2.endTime.Display){
			return (int)(data2.endTime.Display - data1.endTime.Display).TotalSeconds;
		}
		return data2.sortID - data1.sortID;
	}
	
	protected override bool isEnabled(MissionDataOne item, out string text)
	{
		// Missions past endTime.Actual are disabled with the ended label; missions with no end
		// time are always enabled.
		if(item != null 
			&& item.endTime != null
			&& item.endTime.Actual < NetworkDateTime.ServerTimeNow)
		{
			text = "終了".Localize();
			return false;
		}
		text = string.Empty;
		return true;
	}

	protected override void OnAddItem_Add (GameObject objItem, MissionSelectItem script)
	{
		// The item gets its back-reference to this list before the base class adds it.
		script.selectListScript = this;
		base.OnAddItem_Add(objItem, script);
	}
}
