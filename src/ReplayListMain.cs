/*
 * Runs the three replay lists (temp, local and server), reading the active kind from
 * GameController's next scene each time type is evaluated. Selecting an item opens a ReplayDetail
 * popup with this object as receiver, and its messages return to OnReplayWatch, OnReplayCopy and
 * OnReplayDelete. These coroutines move replay bytes between storage slots with AsyncProcess reads
 * and writes or network requests, keep BattleReplayData's header lists in step, and rewrite the
 * stored header table after local changes. Most failures are shown in message dialogs, but failed
 * server upload or delete requests send the game to the title with the error code.
 */
using UnityEngine;
using System.Collections;

using System;

public class ReplayListMain : SceneMainBase {
	
	public ReplaySelect replaySelect;
	public GameObject prefabReplayDetail;
	
	/// <summary>
	/// Recomputed on every read. Any other scene, or no GameController, gives None, which makes the
	/// switches in this class take no branch.
	/// </summary>
	public Type type {
		get {
			if(GameController.Instance != null) {
				switch(GameController.Instance.sceneWithNext) {
				case GameController.GameScene.ReplayList_Temp:
					return Type.TempList;
				case GameController.GameScene.ReplayList_Local:
					return Type.LocalList;
				case GameController.GameScene.ReplayList_Server:
					return Type.ServerList;
				}
			}
			return Type.None;
		}
	}

	public bool isTempList { get { return type == Type.TempList; } }
	public bool isLocalList { get { return type == Type.LocalList; } }
	public bool isServerList { get { return type == Type.ServerList; } }
	
	public enum Type {
		None,
		TempList,
		LocalList,
		ServerList,
	}
	
	protected override void OnAwake() {
		base.OnAwake();
		Hook_HelpMessage();
		switch(type) {
		case Type.TempList:
			sceneMenuRoot.szTitleText = "自動保存".Localize();
			break;
		case Type.LocalList:
			sceneMenuRoot.szTitleText = "保存データ".Localize();
			break;
		case Type.ServerList:
			sceneMenuRoot.szTitleText = "アップロードデータ".Localize();
			break;
		}
	}
	
	protected override void OnStart() {
		base.OnStart();
		
		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
		SoundManager.Instance.PlayBGM(BGM_PACK_ID.Home);
	}
	
	public void OnPushButton(string name) {
		if(name == "Back") {
			GameController.Instance.SceneReply_ReplayList_Cancel();
		}
	}
	
	/// <summary>
	/// Empty or invalid items are ignored. The popup is configured after Instantiate but before
	/// Open, so ReplayDetail.Start, which runs later, already sees header and type.
	/// </summary>
	public IEnumerator OnSelectReplay(SelectDlgBase<ReplaySelectItem, BattleReplayManager.Header>.Result result) {
		if(result.item != null && result.item.isValid()) {
			GameObject obj = Instantiate(prefabReplayDetail) as GameObject;
			ReplayDetail cs = obj.GetComponent<ReplayDetail>();
			cs.objReciever = gameObject;
			cs.header = result.item;
			cs.type = type;
			obj.Open();
		}
		
		yield break;
	}
	
	/// <summary>
	/// Coroutines cannot return values, so callers pass this holder and then test data for null.
	/// </summary>
	public class ReadResult {
		public byte[] data = null;
	}
	/// <summary>
	/// Reads a slot's bytes under a processing overlay. On failure result.data stays null and a
	/// blocking error message is shown.
	/// </summary>
	IEnumerator ReadReplayData(ulong id, ReadResult result) {
		KTUIRoot.ShowProcessing(true);
		AsyncProcess process = new AsyncProcess(new AsyncProcess_ReadData(
			new AsyncProcess_BaseClass.DataType.Replay(id)));
		yield return process.WaitEnd();
		AsyncProcess_ResultData_ReadData readData = process.GetResult(0) as AsyncProcess_ResultData_ReadData;
		KTUIRoot.HideProcessing();
		if(process.isSuccess) {
			result.data = readData.data;
		}
		else {
			KTUIYesNo.Blocked yesno = new KTUIYesNo.Blocked();
			yield return StartCoroutine(yesno.Message("リプレイデータの読み込みに失敗しました。".Localize()));
		}
	}
	
	/// <summary>
	/// For temp and local entries, header.uID is a slot index, turned into a storage ID by
	/// TempIndex2ID or LocalIndex2ID. Server entries are downloaded by uID instead. Playback starts
	/// only when bytes were obtained and pass IsEnableReplay.
	/// </summary>
	public IEnumerator OnReplayWatch(BattleReplayManager.Header header) {
		switch(type) {
		case Type.TempList: {
			ReadResult result = new ReadResult();
			yield return StartCoroutine(ReadReplayData(
				AsyncProcess_BaseClass.DataType.Replay.TempIndex2ID(header.uID), result));
			if(result.data != null) {
				string errorMsg;
				if(IsEnableReplay(result.data, out errorMsg)) {
					GameController.Instance.PlayReplay(result.data);
					BattleData.Instance.replayStageName = header.dungeonName;
				}
				else {
					KTUIYesNo.Blocked yesno = new KTUIYesNo.Blocked();
					yield return StartCoroutine(yesno.Message(errorMsg));
				}
			}
		} break;
		case Type.LocalList: {
			ReadResult result = new ReadResult();
			yield return StartCoroutine(ReadReplayData(
				AsyncProcess_BaseClass.DataType.Replay.LocalIndex2ID(header.uID), result));
			if(result.data != null) {
				string errorMsg;
				if(IsEnableReplay(result.data, out errorMsg)) {
					GameController.Instance.PlayReplay(result.data);
					BattleData.Instance.replayStageName = header.dungeonName;
				}
				else {
					KTUIYesNo.Blocked yesno = new KTUIYesNo.Blocked();
					yield return StartCoroutine(yesno.Message(errorMsg));
				}
			}
		} break;
		case Type.ServerList: {
			DownloadResult result = new DownloadResult();
			yield return StartCoroutine(Download(header.uID, result));
			
			if(result.data != null) {
				string errorMsg;
				if(IsEnableReplay(result.data, out errorMsg)) {
					GameController.Instance.PlayReplay(result.data);
					BattleData.Instance.replayStageName = header.dungeonName;
				}
				else {
					KTUIYesNo.Blocked yesno = new KTUIYesNo.Blocked();
					yield return StartCoroutine(yesno.Message(errorMsg));
				}
			}
		} break;
		}
	}
	
	/// <summary>
	/// Accepts versions 9000 to 10500 inclusive. For example, 8999 returns the too-old message,
	/// 10501 the too-new one, and both 9000 and 10500 return true with an empty errorMsg.
	/// </summary>
	public static bool IsEnableReplay(byte[] data, out string errorMsg) {
		errorMsg = string.Empty;
		
		int ver = BattleReplayData.GetVersion(data);
		if(ver < 9000) {
			errorMsg = "現在のバージョンでは、\nこのリプレイは再生できなくなりました。".Localize();
			return false;
		}
		else if(ver > 10500) {
			errorMsg =
				("現在のバージョンより\n"
				+ "新しいバージョンで作成されたリプレイです。\n"
				+ "アプリケーションを更新することで、\n"
				+ "再生できる可能性があります。")
				.Localize()
				;
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Each kind gets its own confirmation and transfer: temp is copied to local, local is
	/// uploaded, and server is downloaded to local. Declining does nothing.
	/// </summary>
	public IEnumerator OnReplayCopy(BattleReplayManager.Header header) {
		KTUIYesNo.Blocked yesno = new KTUIYesNo.Blocked();
		switch(type) {
		case Type.TempList:
			yield return StartCoroutine(yesno.YesNo("リプレイデータを保存します。\n\nよろしいですか？".Localize()));
			if(yesno.isYes) {
				yield return StartCoroutine(CopyToLocal(header));
			}
			break;
		case Type.LocalList:
			yield return StartCoroutine(yesno.YesNo("アップロードを行います。\n\nよろしいですか？".Localize()));
			if(yesno.isYes) {
				yield return StartCoroutine(Upload(header));
			}
			break;
		case Type.ServerList:
			yield return StartCoroutine(yesno.YesNo("リプレイデータをダウンロードします。\n\nよろしいですか？".Localize()));
			if(yesno.isYes) {
				yield return StartCoroutine(DownloadToLocal(header));
			}
			break;
		}
	}
	
	/// <summary>
	/// Temp and local entries are removed from memory, unused data is pruned, and the header table
	/// is stored before the list is redrawn. Server entries are deleted by request instead.
	/// </summary>
	public IEnumerator OnReplayDelete(BattleReplayManager.Header header) {
		KTUIYesNo.Blocked yesno = new KTUIYesNo.Blocked();
		yield return StartCoroutine(yesno.YesNo("リプレイデータを消去します。\n\n本当によろしいですか？".Localize()));
		if(yesno.isYes) { 
			switch(type) {
			case Type.TempList:
				BattleReplayData.tempReplay.Delete(header);
				BattleReplayData.tempReplay.DeleteUnusedData(true);
				yield return StartCoroutine(SaveHeader());
				replaySelect.UpdateList();
				break;
				
			case Type.LocalList:
				BattleReplayData.localReplay.Delete(header);
				BattleReplayData.localReplay.DeleteUnusedData(false);
				yield return StartCoroutine(SaveHeader());
				replaySelect.UpdateList();
				break;
				
			case Type.ServerList:
				yield return StartCoroutine(DeleteServerData(header));
				replaySelect.UpdateList();
				break;
			}
		}
	}
	
	/// <summary>
	/// Serializes the current kind's header list and writes it to the ID for index 0, the same
	/// local ID that CopyToLocal and DownloadToLocal rewrite. The server kind and None end at once.
	/// </summary>
	IEnumerator SaveHeader() {
		KTUIRoot.ShowProcessing(true);
		byte[] data;
		ulong id;
		switch(type) {
		case Type.TempList: {
			data = BattleReplayData.tempReplay.GetReplayHeaderData(true);
			id = AsyncProcess_BaseClass.DataType.Replay.TempIndex2ID(0);
		} break;
			
		case Type.LocalList: {
			data = BattleReplayData.localReplay.GetReplayHeaderData(false);
			id = AsyncProcess_BaseClass.DataType.Replay.LocalIndex2ID(0);
		} break;
			
		default:
			yield break;
		}
		if(data != null) {
			AsyncProcess process = new AsyncProcess(new AsyncProcess_WriteData(
				new AsyncProcess_BaseClass.DataType.Replay(id), data));
			yield return process.WaitEnd();
		}
		KTUIRoot.HideProcessing();
	}
	
	/// <summary>
	/// Steps run in this order: a duplicate dataID and date is refused, the temp bytes are read, a
	/// local slot is reserved with Add, the bytes go to that slot, and only then is the header
	/// table rewritten.
	/// </summary>
	IEnumerator CopyToLocal(BattleReplayManager.Header header) {
		if(BattleReplayData.localReplay.IsExist(header.dataID, header.date)) {
			KTUIRoot.Message("すでにコピー先に同じデータが存在します。".Localize(), null, null, SE_ID.ButtonError);
			yield break;
		}
		
		KTUIRoot.ShowProcessing(true);
		AsyncProcess process = new AsyncProcess(new AsyncProcess_ReadData(
			new AsyncProcess_BaseClass.DataType.Replay(
				AsyncProcess_BaseClass.DataType.Replay.TempIndex2ID(header.uID)
			)
		));
		yield return process.WaitEnd();
		AsyncProcess_ResultData_ReadData readData = process.GetResult(0) as AsyncProcess_ResultData_ReadData;
		int nDataIndex;
		if(process.isSuccess && readData.data != null) {
			if( ! BattleReplayData.localReplay.Add(header, out nDataIndex, false)) {
				KTUIRoot.HideProcessing();
				KTUIRoot.Message(
					("コピー先のデータに空きがありません。\n" 
					+ "コピー先に空きを作ってから実行してください。").Localize(),
					null, null, SE_ID.ButtonError
				);
				yield break;
			}
		}
		else {
			KTUIRoot.HideProcessing();
			KTUIRoot.Message("コピー元のデータの読み込みに失敗しました。".Localize(), null, null, SE_ID.ButtonError);
			yield break;
		}
		
		process = new AsyncProcess(new AsyncProcess_WriteData(new AsyncProcess_BaseClass.DataType.Replay(
			AsyncProcess_BaseClass.DataType.Replay.LocalIndex2ID((ulong)nDataIndex)), readData.data));
		yield return process.WaitEnd();
		
		// Removing the just-added entry keeps the list from naming a slot whose data was never
		// written.
		if( ! process.isSuccess) {
			BattleReplayData.localReplay.Delete(header);
			KTUIRoot.HideProcessing();
			yield break;
		}
		
		byte[] data = BattleReplayData.localReplay.GetReplayHeaderData(false);
		bool isSuccess = true;
		if(data != null) {
			process = new AsyncProcess(new AsyncProcess_WriteData(new AsyncProcess_BaseClass.DataType.Replay(
				AsyncProcess_BaseClass.DataType.Replay.LocalIndex2ID(0)), data));
			yield return process.WaitEnd();
		}
		else {
			isSuccess = false;
		}
		
		KTUIRoot.HideProcessing();
		if(isSuccess) {
			if(ClientUserData.Instance != null) {
				ClientUserData.Instance.SetExecFlag(ClientUserData.ExecFlag.SaveReplay);
			}
			KTUIRoot.Message(
				("リプレイを保存しました。\n" 
				+ "保存データから、閲覧と\n" 
				+ "アップロードが可能です。").Localize(),
				null, null, SE_ID.Default
			);
		}
		else {
			KTUIRoot.Message("リプレイデータの保存に失敗しました。".Localize(), null, null, SE_ID.ButtonError);
		}
	}
	
	/// <summary>
	/// Clears m_isRecieveData first, so a failed request leaves it false for Upload to detect.
	/// Passing isShowProcessing false only hides this request's progress display.
	/// </summary>
	public IEnumerator GetServerDataList(bool isShowProcessing=true) {
		BattleReplayData.serverReplay.m_isRecieveData = false;
		AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<
			NetworkSendData_GetReplayList, NetworkRecieveData_GetReplayList>(
				new NetworkSendData_GetReplayList()
		));
		if( ! isShowProcessing) {
			process.m_isShowProgress = false;
		}
		yield return process.WaitEnd();
		
		if(process.isSuccess) {
			AsyncProcess_ResultData_Network<NetworkRecieveData_GetReplayList> result 
				= process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetReplayList>;
			BattleReplayData.serverReplay.RecieveData(result.recieveData.rp);
		}
		else {
			KTUIYesNo.Blocked message = new KTUIYesNo.Blocked();
			yield return StartCoroutine(message.Message("リプレイデータの取得に失敗しました。".Localize()));
			yield break;
		}
	}
	
	/// <summary>
	/// Order: ensure the server list is known, refuse a duplicate dataID and date, read the local
	/// slot, check the size, reserve a server slot with serverReplay.Add, then send.
	/// </summary>
	public IEnumerator Upload(BattleReplayManager.Header header) {
		KTUIRoot.ShowProcessing(true);
		if( ! BattleReplayData.serverReplay.m_isRecieveData) {
			yield return StartCoroutine(GetServerDataList(false));
		}
		
		// Stops when fetching the list still left it unreceived; the list fetch already showed any
		// error.
		if( ! BattleReplayData.serverReplay.m_isRecieveData) {
			KTUIRoot.HideProcessing();
			yield break;
		}
		
		if(BattleReplayData.serverReplay.IsExist(header.dataID, header.date)) {
			KTUIRoot.HideProcessing();
			KTUIYesNo.Blocked message = new KTUIYesNo.Blocked();
			yield return StartCoroutine(message.Message("すでにコピー先に同じデータが存在します。".Localize()));
			yield break;
		}
		
		AsyncProcess process = new AsyncProcess(new AsyncProcess_ReadData(
			new AsyncProcess_BaseClass.DataType.Replay(
				AsyncProcess_BaseClass.DataType.Replay.LocalIndex2ID(header.uID)
			)
		));
		yield return process.WaitEnd();
		AsyncProcess_ResultData_ReadData readData = process.GetResult(0) as AsyncProcess_ResultData_ReadData;
		
		int nDataIndex;
		if(process.isSuccess && readData.data != null) {
			// Data longer than 63488 bytes is refused before a server slot is reserved, so
			// serverReplay stays unchanged.
			if(readData.data.Length > 63488) {
				KTUIRoot.HideProcessing();
				KTUIYesNo.Blocked message = new KTUIYesNo.Blocked();
				yield return StartCoroutine(message.Message(
					("このリプレイデータは、\n" 
					+ "サイズが大きすぎるため、\n" 
					+ "アップロードできません。").Localize()
				));
				
				yield break;
			}
			
			if( ! BattleReplayData.serverReplay.Add(header, out nDataIndex, true)) {
				KTUIRoot.HideProcessing();
				KTUIYesNo.Blocked message = new KTUIYesNo.Blocked();
				yield return StartCoroutine(message.Message(
					("サーバーのリプレイ保存枠に\n" 
					+ "空きがありません。\n" 
					+ "保存枠に空きを作ってから\n" 
					+ "実行してください。").Localize()
				));
				yield break;
			}
		}
		else {
			KTUIRoot.HideProcessing();
			KTUIYesNo.Blocked message = new KTUIYesNo.Blocked();
			yield return StartCoroutine(message.Message("コピー元のデータの読み込みに失敗しました。".Localize()));
			yield break;
		}
		
		// A copy is sent with uID set to the reserved server slot, leaving the local header and
		// its local slot index as they were. The bytes are sent Base64-encoded.
		var headerNew = new BattleReplayManager.Header();
		headerNew.Copy(header);
		headerNew.uID = (ulong)nDataIndex;
		process = new AsyncProcess(
			new AsyncProcess_Network<NetworkSendData_UploadReplay, NetworkRecieveData_UploadReplay>(
				new NetworkSendData_UploadReplay(headerNew, readData.data.Base64Encode())
		));
		yield return process.WaitEnd();
		KTUIRoot.HideProcessing();
		if(process.isSuccess) {
			AsyncProcess_ResultData_Network<NetworkRecieveData_UploadReplay> result 
				= process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_UploadReplay>;
			BattleReplayData.serverReplay.RecieveData(result.recieveData.rp);
			if(result.recieveData.gd != null) {
				GameData.Instance.RecieveData(result.recieveData.gd);
			}
			KTUIRoot.Message("データのアップロードに成功しました。".Localize(), null, null, SE_ID.Default);
		}
		else {
			GameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode);
		}
	}
	
	/// <summary>
	/// The reply's list replaces serverReplay, so the caller's UpdateList shows the result.
	/// </summary>
	public IEnumerator DeleteServerData(BattleReplayManager.Header header) {
		KTUIRoot.ShowProcessing(true);
		AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<
			NetworkSendData_DeleteReplay, NetworkRecieveData_DeleteReplay>(
				new NetworkSendData_DeleteReplay(header.uID)
		));
		yield return process.WaitEnd();
		if(process.isSuccess) {
			AsyncProcess_ResultData_Network<NetworkRecieveData_DeleteReplay> result 
				= process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_DeleteReplay>;
			BattleReplayData.serverReplay.RecieveData(result.recieveData.rp);
		}
		else {
			GameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode);
		}
		KTUIRoot.HideProcessing();
	}
	
	/// <summary>
	/// Download fills header from the reply's hd field and data with the decoded bytes. After any
	/// failure data stays null.
	/// </summary>
	public class DownloadResult {
		public BattleReplayManager.Header header;
		public byte[] data = null;
	}
	/// <summary>
	/// With isShowProcessing false the caller keeps its own overlay and this method neither shows
	/// nor hides it. A failed request then shows no message, but corrupted data still does.
	/// </summary>
	public IEnumerator Download(ulong id, DownloadResult result, bool isShowProcessing=true) {
		if(isShowProcessing) {
			KTUIRoot.ShowProcessing(true);
		}
		AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<
			NetworkSendData_DownloadReplay, NetworkRecieveData_DownloadReplay>(
				new NetworkSendData_DownloadReplay(id)
		));
		yield return process.WaitEnd();
		
		if(process.isSuccess) {
			AsyncProcess_ResultData_Network<NetworkRecieveData_DownloadReplay> data 
				= process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_DownloadReplay>;
			
			// A null Base64 decode result is treated as corrupted data.
			byte[] binary = data.recieveData.rp.Base64Decode();
			if(binary != null) {
				result.header = new BattleReplayManager.Header();
				result.header.RecieveData(data.recieveData.hd);
				result.data = binary;
			}
			else {
				if(isShowProcessing) {
					KTUIRoot.HideProcessing();
				}
				KTUIYesNo.Blocked message = new KTUIYesNo.Blocked();
				yield return StartCoroutine(message.Message("ダウンロードしたリプレイデータが壊れています。".Localize()));
				yield break;
			}
		}
		else {
			if(isShowProcessing) {
				KTUIRoot.HideProcessing();
				KTUIYesNo.Blocked message = new KTUIYesNo.Blocked();
				yield return StartCoroutine(message.Message("ダウンロードに失敗しました。".Localize()));
			}
			yield break;
		}
		if(isShowProcessing) {
			KTUIRoot.HideProcessing();
		}
	}
	
	/// <summary>
	/// Follows CopyToLocal's steps, with the download as the source: Download runs without its own
	/// overlay and reports nothing on a failed request, so this method's read-failure message
	/// covers that case. The local entry is added from the header passed in, not from
	/// result.header.
	/// </summary>
	IEnumerator DownloadToLocal(BattleReplayManager.Header header) {
		if(BattleReplayData.localReplay.IsExist(header.dataID, header.date)) {
			KTUIRoot.Message("すでにコピー先に同じデータが存在します。".Localize(), null, null, SE_ID.ButtonError);
			yield break;
		}
		
		KTUIRoot.ShowProcessing(true);
		
		DownloadResult result = new DownloadResult();
		yield return StartCoroutine(Download(header.uID, result, false));
		
		int nDataIndex;
		if(result.data != null) {
			if( ! BattleReplayData.localReplay.Add(header, out nDataIndex, false)) {
				KTUIRoot.HideProcessing();
				KTUIRoot.Message(
					("コピー先のデータに空きがありません。\n" 
					+ "コピー先に空きを作ってから実行してください。").Localize(),
					null, null, SE_ID.ButtonError
				);
				yield break;
			}
		}
		else {
			KTUIRoot.HideProcessing();
			KTUIRoot.Message("コピー元のデータの読み込みに失敗しました。".Localize(), null, null, SE_ID.ButtonError);
			yield break;
		}
		
		AsyncProcess process = new AsyncProcess(new AsyncProcess_WriteData(new AsyncProcess_BaseClass.DataType.Replay(
			AsyncProcess_BaseClass.DataType.Replay.LocalIndex2ID((ulong)nDataIndex)), result.data));
		yield return process.WaitEnd();
		
		if( ! process.isSuccess) {
			BattleReplayData.localReplay.Delete(header);
			KTUIRoot.HideProcessing();
			yield break;
		}
		
		byte[] data = BattleReplayData.localReplay.GetReplayHeaderData(false);
		if(data != null) {
			process = new AsyncProcess(new AsyncProcess_WriteData(new AsyncProcess_BaseClass.DataType.Replay(
				AsyncProcess_BaseClass.DataType.Replay.LocalIndex2ID(0)), data));
			yield return process.WaitEnd();
		}
		
		KTUIRoot.HideProcessing();
		KTUIRoot.Message("データをダウンロードしました。".Localize(), null, null, SE_ID.Default);
	}
	
	public override string GetHelpMessage() {
		switch(type) {
		case Type.TempList:
			return ("直近100戦分のリプレイデータです。"
				+ "\t"
				+ "選択することで、データを保存することができます。"
				+ "\t"
				).Localize();
		case Type.LocalList:
			return ("保存されたリプレイデータです。"
				+ "\t"
				+ "データをアップロードし、他のプレイヤーへ公開することができます。"
				).Localize();
		case Type.ServerList:
			return ("アップロードされたリプレイデータです。"
				+ "\t"
				+ "選択することで、アップロードの取り消しもできます。"
				+ "\t"
				).Localize();
		default:
			return string.Empty;
		}
	}
}
