/*
 * Shows one text message from a gift entry and lets the player reply to it or delete it. OnStart
 * fills the title and body, disables Reply for senders other than users, and opens WindowParent;
 * OnExit closes it again. Reply runs a coroutine that waits on an InputPopup, sends the text over
 * the network and reports the outcome. Delete asks for confirmation first, and a successful server
 * delete makes parent rebuild its list through MakeGiftList. Both network paths apply the returned
 * game data to GameData before showing more UI.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// メッセージ情報表示UI
/// </summary>
public class MsgInfo : KTUIWindowBase
{
    /// <summary>
    /// Must be set before OnStart, which reads it without a null check.
    /// </summary>
    public GiftData giftData { get; set; }
	/// <summary>
	/// Receives MakeGiftList after a successful delete, so it must be set before a delete can
	/// complete.
	/// </summary>
	public GameObject parent { get; set; }
	public GameObject inputPopup;
	public GameObject objButtonReply;
	public GameObject objMsg;
	public GameObject objTitle;
	public GameObject objWindowParent;

	protected override void OnStart()
	{
		base.OnStart();
		string strTitle = "";
		
		if (giftData.eSenderType != GiftData.E_SENDER_TYPE.USER)
		{
			GameObject objReplyButton = gameObject.FindFromNameInChildWithCache("Button_Reply", ref objButtonReply);
			// Only messages from users can be answered, so Reply is disabled for all other
			// senders.
			objReplyButton.GetComponent<KTUIButton>().enable = false;
			strTitle = "運営メッセージ".Localize();
		} else {
			strTitle = "友人メッセージ".Localize();
		}
		GameObjectExtension.ChangeText(gameObject.FindFromNameInChildWithCache("Msg", ref objMsg), giftData.strMsg);
		GameObjectExtension.ChangeText(gameObject.FindFromNameInChildWithCache("Title", ref objTitle), strTitle);

		gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent).Open(SE_ID.Default);
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
	}

	protected override void OnExit()
	{
		gameObject.CloseDirect(gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent));
	}

	/// <summary>
	/// ボタン処理登録
	/// </summary>
	/// <param name="name"></param>
	public void OnPushButton(string name)
	{
		// 返信
		if (name == "Button_Reply")
		{
			// The FriendData argument selects this class's coroutine overload rather than Unity's
			// string-based message dispatch.
			StartCoroutine(SendMessage(giftData.senderInfo));
		}

		// 削除
		if (name == "Button_Delete")
		{
			// The confirmation dialog is given this object and the method name DeleteMessage.
			KTUIRoot.YesNo("削除しますか？".Localize(), gameObject, "DeleteMessage");
		}

		// 閉じる
		if (name == "Button_Back")
		{
			Exit();
		}
	}

	/// <summary>
	/// メッセージ送信処理
	/// </summary>
	/// <returns>コルーチン</returns>
	public IEnumerator SendMessage(FriendData friendData)
	{
		GameObject obj = Object.Instantiate(inputPopup) as GameObject;
		InputPopup input = obj.GetComponent<InputPopup>();
		input.title = "送信メッセージ".Localize(); // 送信メッセージ

		// Polls once per frame until the popup reports that a choice was made.
		while (!input.isSelect)
		{
			yield return null;
		}

		// A null strMsg ends the coroutine without sending anything.
		if (input.strMsg != null)
		{
			// ネットワーク送信
			AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_SendMessage, NetworkReceiveData_SendMessage>(new NetworkSendData_SendMessage(friendData.user_id, input.strMsg)));
			yield return(process.WaitEnd());
			if (process.isSuccess)
			{
				// レスポンス処理

				// 正常に終了
				AsyncProcess_ResultData_Network<NetworkReceiveData_SendMessage> resultData = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_SendMessage>;
				// GameData更新
				GameData.Instance.RecieveData(resultData.recieveData.gd);

				// 送信完了表示
				KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
				string strConfirm = "送信に成功しました。".Localize();
				// Waits until the notice is dismissed; the window exits only when it was answered
				// yes.
				yield return(StartCoroutine(yesNo.Message(strConfirm)));
				if (!yesNo.isYes)
				{
					yield break;
				}
				Exit();
			}
			else
			{
				// 送信失敗表示
				KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
				yesNo.isErrorSE = true;
				string strConfirm = "送信に失敗しました。".Localize(); // 送信に失敗しました。
				// On failure the window stays open, so the player can try to reply again.
				yield return(StartCoroutine(yesNo.Message(strConfirm)));
				if (!yesNo.isYes)
				{
					yield break;
				}
				// 処理を何もしない
			}
		}
	}

	public void DeleteMessage()
	{
		StartCoroutine(DeleteMsgProcess());
	}

	public IEnumerator DeleteMsgProcess()
	{
		// Deletes only this message, sending its nID as a one-element array.
		AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_DeleteMsg, NetworkReceiveData_DeleteMsg>(new NetworkSendData_DeleteMsg(new ulong[] {giftData.nID})));
		yield return(process.WaitEnd());
		// On failure nothing happens and the window stays open.
		if (process.isSuccess)
		{
			// 正常に終了
			AsyncProcess_ResultData_Network<NetworkReceiveData_DeleteMsg> resultData = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_DeleteMsg>;
			// GameData更新
			GameData.Instance.RecieveData(resultData.recieveData.gd);

			parent.SendMessage("MakeGiftList");
			Exit();
		}
	}
}
