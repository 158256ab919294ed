/*
 * Handles the support menu. Help and FAQ open web pages and close the menu, Cancel only closes it,
 * and Inquiry asks for yes/no confirmation before opening an external inquiry form in the system
 * browser. The form address carries the device model, operating system, inquiry user id and player
 * name as escaped query parameters.
 */
using UnityEngine;
using System.Collections;

public class TitleMenuSupport : MonoBehaviour 
{
	public IEnumerator OnPushButton(string name)
	{
		if(name == "Cancel")
		{
			gameObject.Close();
		}
		else if(name == "Help")
		{
			WebViewWindow.Open(WebAddress.Help);
			gameObject.Close();
		}
		else if(name == "FAQ")
		{
			WebViewWindow.Open(WebAddress.Faq);
			gameObject.Close();
		}
		else if(name == "Inquiry")
		{
			StartCoroutine(SupportInquiryMain());
		}
		yield break;
	}

	public IEnumerator SupportInquiryMain()
	{
		var wndYesNo		=	new KTUIYesNo.Blocked();
		var strYNMsg		=	"アプリケーションを中断し、\n外部サイトに接続します。\nよろしいですか？".Localize();
		// Waits for the answer; if the user declines, the menu stays open.
		yield return	StartCoroutine(wndYesNo.YesNo(strYNMsg, null, KTUIYesNo.ButtonID.Yes));
		if (wndYesNo.isYes)
		{
			StartCoroutine(OpenInquiryPage());
			gameObject.Close();
		}
	}
	public IEnumerator OpenInquiryPage()
	{
		int nClass = 8;
		string uid = NetConf.InquiryUserID;
		string filePath = string.Empty;
		string url = "https://www.inquiry.example/inquiry/android/olg/ja/Form";
		string cls = "class=";
		string kind = "d_=uni1";
		string userId = "d_userid=";
		string userName = "d_username=";
		string model = "d_model=";
		string os = "d_os=";
		string query = "?";
		string amp = "&";
		string deviceModel = SystemInfo.deviceModel;
		string operatingSystem = SystemInfo.operatingSystem;

		if (url != string.Empty) 
		{
			// Each value is escaped before joining, so spaces or '&' in a model or player name
			// cannot split the query into extra parameters.
			filePath = url + query + cls + GameFuncs.EscapeURL(nClass.ToString())
						  + amp + kind
						  + amp + model + GameFuncs.EscapeURL(deviceModel)
						  + amp + os + GameFuncs.EscapeURL(operatingSystem)
						  + amp + userId + GameFuncs.EscapeURL(uid)
						  + amp + userName + GameFuncs.EscapeURL(GameData.Instance.selfData.name);

		  	Debug.Log(filePath);
		  	Application.OpenURL(filePath);
		} 
		yield break;
	}
}
