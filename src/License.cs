/*
 * Shows license text fetched by a network request in a child text area, either view-only with just
 * a close button or with agree and disagree buttons for accepting it. The static bViewOnly flag
 * chooses the mode for the next instance and is reset in Start, so it must be set before each
 * view-only opening. In accept mode the agree button stays disabled until the text has loaded.
 * Agree and disagree are passed to objReciever by SendMessage, and the window then destroys
 * itself.
 */
using UnityEngine;
using System.Collections;

public class License : MonoBehaviour 
{
	public static bool bViewOnly;
	private WebViewObject webViewObject;
	private KTUIButton buttonAgree = null;

	public GameObject objReciever{get; set;}
	
	IEnumerator LoadLicenseText(PCBrowserTextArea dest)
	{
		var	asyncProcess	=	new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetLicense, NetworkRecieveData_GetLicense>(new NetworkSendData_GetLicense()));
		
		yield return asyncProcess.WaitEnd();
		
		if (asyncProcess.isSuccess)
		{
			var	result	=	asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetLicense>;
			
			dest.SetText(result.recieveData.text);
			
			if(buttonAgree != null)
			{
				buttonAgree.enable = true;
			}
		}
		else
		{
			// Error codes 99999 and 0 show a localized retry message in place. Any other code goes
			// to the game controller's error handling, which returns to the title.
			if (asyncProcess.m_nErrorCode == 99999 || asyncProcess.m_nErrorCode == 0)
			{
				dest.SetText("使用許諾が読み込めませんでした。\n通信環境が良い場所で、お試しください。".Localize());
			}
			else
			{
				GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode, true);
			}
		}
	}

	void Start ()
	{
		if (bViewOnly)
		{
			GameObject obj;
			
			if (null != (obj = GameObjectExtension.FindFromNameInChild(gameObject, "Button_Agree")))
			{
				obj.SetActive(false);
			}

			if (null != (obj = GameObjectExtension.FindFromNameInChild(gameObject, "Button_Disagree")))
			{
				obj.SetActive(false);
			}

			if (null != (obj = GameObjectExtension.FindFromNameInChild(gameObject, "Button_Close")))
			{
				obj.SetActive(true);
			}

			// Reset here so the next opening defaults to accept mode.
			bViewOnly = false;
		}
		else
		{
			GameObject obj;
			
			obj = GameObjectExtension.FindFromNameInChild(gameObject, "Button_Agree");
			if (obj != null)
			{
				buttonAgree = obj.GetComponent<KTUIButton>();
				if(buttonAgree != null)
				{
					// Stays disabled until LoadLicenseText succeeds, so the user cannot agree to
					// text that never appeared.
					buttonAgree.enable = false;
				}
			}
		}

		var objTextArea = GameObjectExtension.FindFromNameInChild(gameObject, "PCBrowser_TextArea");
		var comTextArea= objTextArea.GetComponent<PCBrowserTextArea>();
			
		StartCoroutine(LoadLicenseText(comTextArea));
	}

	private int Dot(int nSize)
	{
		return nSize * Screen.width / 640;
	}

	public void OnPushButton(string name)
	{
		if (name == "Button_Agree")
		{
			if (objReciever != null)
			{
				objReciever.SendMessage("AgreeLicense", SendMessageOptions.DontRequireReceiver);
				Destroy(gameObject);
				return;
			}
		}

		if (name == "Button_Disagree")
		{
			if (objReciever != null)
			{
				objReciever.SendMessage("DisagreeLicense", SendMessageOptions.DontRequireReceiver);
				Destroy(gameObject);
				return;
			}
		}

		if (name == "Button_Close")
		{
			// Close needs no receiver and always destroys the window.
			Destroy(gameObject);
			return;
		}
	}
}
