/*
 * Shows one replay's header in a popup: Start fills the name and date, labels the copy button by
 * list kind, and for server entries shows the global ID. OnPushButton maps button names to
 * actions, and most of them are sent as messages to objReciever before the popup closes.
 */
using UnityEngine;
using System.Collections;

public class ReplayDetail : MonoBehaviour {
	
	/// <summary>
	/// Set by the opener before Start runs. It picks the copy button label and decides whether the
	/// ID row is shown.
	/// </summary>
	public ReplayListMain.Type type { get; set; }
	public BattleReplayManager.Header header { get; set; }
	
	public GameObject objName;
	public GameObject objDate;
	public GameObject objID;
	public KTUIDrawFont copyText;
	
	/// <summary>
	/// Receives the OnReplay* and cancel messages. When it is null, Cancel, Watch, Delete and Copy
	/// do nothing and the popup stays open.
	/// </summary>
	public GameObject objReciever { get; set; }
	
	void Start() {
		switch(type) {
		case ReplayListMain.Type.TempList:
			copyText.Text = "保存".Localize();
			break;
		case ReplayListMain.Type.LocalList:
			copyText.Text = "アップロード".Localize();
			break;
		case ReplayListMain.Type.ServerList:
			copyText.Text = "ダウンロード".Localize();
			objID.SetActive(true);
			objID.ChangeText("ID:" + header.globalID);
			if(NetConf.IsYahooCollab) {
				gameObject.FindFromNameInChild("TweetMode").SetActive(true);
				gameObject.FindFromNameInChild("Normal").SetActive(false);
			}
			break;
		}
		
		objName.ChangeText(header.dungeonName);
		objDate.ChangeText(header.dateString);
	}
	
	public IEnumerator OnPushButton(string name) {
		if(name == "Cancel") {
			if(objReciever != null) {
				objReciever.SendMessage("OnCancelReplayDetail", SendMessageOptions.DontRequireReceiver);
				gameObject.Close();
			}
		}
		else if(name == "Watch") {
			if(objReciever != null) {
				objReciever.SendMessage("OnReplayWatch", header, SendMessageOptions.DontRequireReceiver);
				gameObject.Close();
			}
		}
		else if(name == "Delete") {
			if(objReciever != null) {
				objReciever.SendMessage("OnReplayDelete", header, SendMessageOptions.DontRequireReceiver);
				gameObject.Close();
			}
		}
		else if(name == "Copy") {
			if(objReciever != null) {
				objReciever.SendMessage("OnReplayCopy", header, SendMessageOptions.DontRequireReceiver);
				gameObject.Close();
			}
		}
		else if(name == "ID_Copy") {
			UniClipboard.value = header.globalID;
		}
		else if(name == "Tweet") {
			// The post opens only after the blocking yes/no dialog returns yes; a no ends the
			// coroutine.
			KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
			yield return StartCoroutine(yesNo.YesNo("リプレイをTwitterに投稿します。よろしいですか？".Localize()));
			if( ! yesNo.isYes) {
				yield break;
			}
			YahooTweetSearch.OpenReplayTweet(header.dungeonName, header.globalID);
		}
	}
}
