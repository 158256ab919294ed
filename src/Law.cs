/*
 * Downloads a legal-notice text from a web address and shows it in a child text area, view-only,
 * with the agree and disagree buttons hidden and the close button shown. Start finds these
 * children by name and starts LoadLawText. OnPushButton sends AgreeLicense or DisagreeLicense to
 * objReciever and then destroys the window.
 */
using UnityEngine;
using System.Collections;

public class Law : MonoBehaviour 
{
	private WebViewObject webViewObject;
	private KTUIButton buttonAgree = null;

	public GameObject objReciever{get; set;}
	
	IEnumerator LoadLawText(PCBrowserTextArea dest)
	{
		var www = new KT_WWW(WebAddress.LawTxt, KT_WWW.Priority.Normal);
		yield return StartCoroutine(www.WaitEnd());
		
		if (string.IsNullOrEmpty(www.error))
		{
			dest.SetText(www.text);
			
			if(buttonAgree != null)
			{
				buttonAgree.enable = true;
			}
		}
		else
		{
			// On failure the text area shows a localized message asking the user to retry with a
			// better connection.
			dest.SetText("特定商取引法に基づく表記が読み込めませんでした。\n通信環境が良い場所で、お試しください。".Localize());
		}

		// The request is disposed whether or not the download succeeded.
		if (www != null)
		{
			www.Dispose();
		}

		yield return	null;
	}

	void Start ()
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

		var objTextArea = GameObjectExtension.FindFromNameInChild(gameObject, "PCBrowser_TextArea");
		var comTextArea= objTextArea.GetComponent<PCBrowserTextArea>();
			
		StartCoroutine(LoadLawText(comTextArea));
	}

	private int Dot(int nSize)
	{
		return nSize * Screen.width / 640;
	}

	public void OnPushButton(string name)
	{
		// Agree and disagree destroy the window only when objReciever is set; otherwise the press
		// does nothing.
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
	}
}
