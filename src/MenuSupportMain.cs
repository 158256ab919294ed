/*
 * Drives the support menu scene by mapping button names to actions. Back returns to the menu,
 * while the help and FAQ buttons open pages in an in-app web view. The inquiry button starts a
 * two-step coroutine chain: SupportInquiryMain shows a blocking yes/no prompt, and only on yes
 * does OpenInquiryPage build a query string and hand it to the OS. That query string carries the
 * device model, OS, inquiry user ID and player name.
 */
using System.Collections;
using UnityEngine;

public class MenuSupportMain : SceneMainBase
{
	protected override void OnAwake ()
	{
		base.OnAwake ();
		
		Hook_HelpMessage ();
	}
	
	protected override void OnStart ()
	{
		base.OnStart ();

		// Lifts the SwitchScene reason for disabled key input once this scene has started, so the
		// menu accepts keys again.
		MouseManager_InputPlane.Instance.EnableKey (MouseManager_InputPlane.KeyDisableReason.SwitchScene);
	}
	
	/// <summary>
	/// ボタン押下時の処理
	/// </summary>
	/// <param name="name">Name.</param>
	public void OnPushButton (string name)
	{
		// Names are compared exactly; a name matching no branch does nothing.
		if (name == "Back") {
			GameController.Instance.SceneReply_GoMenu ();
			return;
		}

		//攻略Wiki
		if (name == "Button_MenuSupportHelp") {
			WebViewWindow.Open (WebAddress.Help, null, false);
			return;
		}
		else if (name == "Button_MenuSupportInquiry") {
			// Run as a coroutine because it must wait for the yes/no answer.
			StartCoroutine (SupportInquiryMain ());
			return;
		}

		//よくある質問
		if (name == "Button_MenuSupportFaq") {
			WebViewWindow.Open (WebAddress.Faq, null, false);
			return;
		}
	}
	
	/// <summary>
	/// コールセンター問い合わせページへ移動
	/// </summary>
	public IEnumerator SupportInquiryMain ()
	{
		var strYNMsg = "アプリケーションを中断し、\n外部サイトに接続します。\nよろしいですか？";

		KTUIYesNo.Blocked wndYesNo = new KTUIYesNo.Blocked ();
		// Waits until the dialog closes so isYes holds the user's choice.
		yield return StartCoroutine (wndYesNo.YesNo (strYNMsg.Localize ()));
		if (wndYesNo.isYes) {
			// Started as a separate coroutine; SupportInquiryMain does not wait for it to finish.
			StartCoroutine (OpenInquiryPage ());
		}
	}

	public IEnumerator OpenInquiryPage ()
	{
		var nDialogNo = 8;
		var saveFileDate = NetConf.InquiryUserID;

		string strURL = string.Empty;
		string strBaseURL = string.Empty;

		//URL設定
		strBaseURL = "https://support.example/inquiry/android/olg/ja/Form";
		string machineModel = SystemInfo.deviceModel;
		string machineOS = SystemInfo.operatingSystem;


		if (strBaseURL != string.Empty) {
            // Each dynamic value passes through GameFuncs.EscapeURL before being joined with "&";
            // the class value and the d_ parameter are fixed.
            strURL = strBaseURL
				+ "?"
				+ "class=" + GameFuncs.EscapeURL ((nDialogNo).ToString ())
				+ "&" + "d_=uni1"
				+ "&" + "d_model=" + GameFuncs.EscapeURL (machineModel)
				+ "&" + "d_os=" + GameFuncs.EscapeURL (machineOS)
				+ "&" + "d_userid=" + GameFuncs.EscapeURL (saveFileDate)
				+ "&" + "d_username=" + GameFuncs.EscapeURL (GameData.Instance.selfData.name);
			Debug.Log (strURL);
			Application.OpenURL (strURL);
		}
		// Nothing is awaited, so the coroutine ends as soon as the URL has been opened.
		yield break;
	}

	///<summary>
	///ヘルプメッセージを返します。
	///</summary>
	public override string GetHelpMessage ()
	{
		return "攻略のヘルプや、不具合のお問い合わせができます。".Localize ();
	}
}
