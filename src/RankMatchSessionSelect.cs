/*
 * Lists rank match sessions for one tab and handles picking one. AddAllItem filters the event's
 * sessions by tab, OnAddItem_Add picks a row to centre on the All tab, and OnAddItemFinish centres
 * it after all rows are added. On tabs other than All, picking a row fetches the session's group
 * data in a coroutine and then opens the group select dialog. Cancelling opens the event detail
 * dialog instead. bSelected blocks a second fetch while one is running.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class RankMatchSessionSelect : SelectDlgBase< RankMatchSessionSelectItem, RankMatchSessionData > {
	public GameObject prefabEventDetail;
	public GameObject prefabGroupSelect;

	protected GameObject objCenter = null;
	protected NetworkDateTime dCurrTime = null;

	protected List< RankMatchSessionData > currList = new List< RankMatchSessionData >();

	private bool bSelected = false;

	public RankMatchSessionSelectRoot.ETabState tabState;

	public RankMatchSessionSelect() {
		methodSelected = "OnSelectSession";
		methodCanceled = "OnCancelSession";
	}

	protected override void OnAwake() {
		base.OnAwake();

		isAutoNoData = true;
	}

	protected override void OnUpdate() {
		base.OnUpdate();
		// Enable state is refreshed on every update, so rows follow changes in the session data
		// that isEnabled reads.
		UpdateEnableStatus();
	}

	/// <summary>
	/// All lists every session, Entered lists entered ones, Pending lists sessions still running
	/// (Pending to Battle) that are not entered.
	/// </summary>
	protected override void AddAllItem() {
		currList.Clear();
		foreach( RankMatchSessionData data in GameWorkData.Instance.rankMatchEvent.arSessionData ) {
			if( data == null ) {
				continue;
			}

			if( tabState == RankMatchSessionSelectRoot.ETabState.All ) {
				currList.Add(data);
				AddItem(data.nSessionID, data);
			} else if( tabState == RankMatchSessionSelectRoot.ETabState.Entered && data.bEntered ) {
				currList.Add(data);
				AddItem(data.nSessionID, data);
			} else {
				switch( data.Status ) {
				case RankMatchSessionData.SessionStatus.Pending:
				case RankMatchSessionData.SessionStatus.Entry:
				case RankMatchSessionData.SessionStatus.Matching:
				case RankMatchSessionData.SessionStatus.Battle:
					// The Pending tab shows sessions in Pending, Entry, Matching or Battle status
					// that the user has not entered.
					if( tabState == RankMatchSessionSelectRoot.ETabState.Pending && !data.bEntered ) {
						currList.Add(data);
						AddItem(data.nSessionID, data);
					}

					break;
				default:
					continue;
				}
			}
		}
	}

	protected override void OnAddItem_Add(GameObject objItem, RankMatchSessionSelectItem script) {
		// The centre target is the current session if the user has entered it, otherwise the next
		// session, otherwise the session with the latest start time.
		if( tabState == RankMatchSessionSelectRoot.ETabState.All ) {
			if( GameWorkData.Instance.rankMatchEvent.rCurrentSession != null &&
				GameWorkData.Instance.rankMatchEvent.rCurrentSession.bEntered ) {
				if( script.itemData.nSessionID == GameWorkData.Instance.rankMatchEvent.rCurrentSession.nSessionID ) {
					objCenter = objItem;
				}
			} else if( GameWorkData.Instance.rankMatchEvent.rNextSession != null ) {
				if( script.itemData.nSessionID == GameWorkData.Instance.rankMatchEvent.rNextSession.nSessionID ) {
					objCenter = objItem;
				}
			} else {
				// dCurrTime keeps the latest start time seen so far, so a row replaces the centre
				// target only when it starts later.
				if( dCurrTime == null || dCurrTime.Actual < script.itemData.dStartTime.Actual ) {
					dCurrTime = script.itemData.dStartTime;
					objCenter = objItem;
				}
			}
		}
	}

	protected override void OnAddItemFinish() {
		if( objCenter != null ) {
			listUI.SetCenterItem(objCenter);
		}
	}

	protected override RankMatchSessionData GetItemData(int nID) {
		// Returns null when no session has the given ID.
		return Array.Find(GameWorkData.Instance.rankMatchEvent.arSessionData, x => {
			return x.nSessionID == nID;
		});
	}

	protected override int GetItemSortScore(RankMatchSessionData item) {
		return item.nSessionID;
	}

	protected override int GetItemSortResult(RankMatchSessionData item, RankMatchSessionData itemComp) {
		// Gives the start-time difference in whole seconds, positive when itemComp starts later.
		// For example, starts of 10:00 and 10:05 give 300.
		return (int)(itemComp.dStartTime.Actual - item.dStartTime.Actual).TotalSeconds;
	}

	protected override bool isEnabled(RankMatchSessionData item, out string text) {
		text = null;

		if( item != null ) {
			// On the All tab, only the entered current session, or failing that the next session,
			// is enabled; with neither, no row is. Other tabs enable only entered sessions in
			// Battle or Finish status.
			if( tabState == RankMatchSessionSelectRoot.ETabState.All ) {
				if( GameWorkData.Instance.rankMatchEvent.rCurrentSession != null &&
					GameWorkData.Instance.rankMatchEvent.rCurrentSession.bEntered ) {
					return item.nSessionID == GameWorkData.Instance.rankMatchEvent.rCurrentSession.nSessionID;
				} else if( GameWorkData.Instance.rankMatchEvent.rNextSession != null ) {
					return item.nSessionID == GameWorkData.Instance.rankMatchEvent.rNextSession.nSessionID;
				}
			} else {
				switch( item.Status ) {
				case RankMatchSessionData.SessionStatus.Battle:
				case RankMatchSessionData.SessionStatus.Finish:
					if( item.bEntered ) {
						return true;
					}

					break;
				}
			}
		}

		return false;
	}

	protected override void OnCanceled() {
		GameObject obj = Instantiate(prefabEventDetail) as GameObject;
		// The new dialog becomes a sibling of this one and takes the same receiver and overlay
		// root.
		obj.transform.parent = gameObject.transform.parent;

		RankMatchEventDetail script = obj.GetComponent< RankMatchEventDetail >();
		script.objectReciever = objectReciever;
		script.overlayUIRoot = overlayUIRoot;

		obj.transform.localPosition = new Vector3(0, 0, 0);

		overlayUIRoot.OpenUI(obj, GameWorkData.Instance.rankMatchEvent.sEventName, false);
	}

	protected override bool OnSelected(Result result) {
		// Selection on the All tab starts nothing. While bSelected is set, further picks are
		// ignored until GetGroupInfo ends, whether it succeeds or fails. The method returns true
		// in every case.
		if( tabState != RankMatchSessionSelectRoot.ETabState.All && !bSelected && result.item != null ) {
			bSelected = true;

			StartCoroutine(GetGroupInfo(result.item.nSessionID));
		}

		return true;
	}

	protected IEnumerator GetGroupInfo(int nSessionID) {
		AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_RankMatchGetSession, NetworkReceiveData_RankMatchGetSession>(new NetworkSendData_RankMatchGetSession(nSessionID)));
		yield return asyncProcess.WaitEnd();
		if( asyncProcess.isSuccess ) {
			AsyncProcess_ResultData_Network< NetworkReceiveData_RankMatchGetSession > result =
				asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network< NetworkReceiveData_RankMatchGetSession >;
			// The received group data is stored in rDisplayGroupData before the group dialog is
			// opened.
			GameWorkData.Instance.rankMatchEvent.rDisplayGroupData.RecieveData(result.recieveData.grd);

			OpenGroupInfo();
		} else {
			KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
			// On failure, an error message with the error code is shown, and the coroutine waits
			// for it to be dismissed before clearing bSelected.
			yield return StartCoroutine(yesNo.Message(string.Format(StringExtension.Localize("作戦情報の取得が失敗しました。\nエラーコード：{0}"), asyncProcess.m_nErrorCode)));
		}

		bSelected = false;
	}

	protected void OpenGroupInfo() {
		GameObject obj = Instantiate(prefabGroupSelect) as GameObject;
		obj.transform.parent = gameObject.transform.parent;

		RankMatchGroupSelect script = obj.GetComponent< RankMatchGroupSelect >();
		script.objectReciever = objectReciever;
		script.overlayUIRoot = overlayUIRoot;
		// These tell the group dialog that it was opened from session select, and from which tab.
		script.bFromSessionSelect = true;
		script.eSessionSelectTab = tabState;

		obj.transform.localPosition = new Vector3(0, 0, 0);

		overlayUIRoot.OpenUI(obj, GameWorkData.Instance.rankMatchEvent.sEventName, true);
	}
}
