/*
 * Shows the web page chosen by urlType in a native web view on Android and iPhone, inset within
 * the camera's screen rect, and closes on any button press. Callers can wait for the close either
 * through the Wait coroutine, which polls isFinish, or through a CloseWatcher from
 * GetCloseWatcher, whose volatile flag can still be read after this object is gone. isAnime
 * chooses an animated close over an immediate Destroy.
 */
using UnityEngine;
using System.Collections;

public class Notice : MonoBehaviour 
{
	private WebViewObject webViewObject;

	public bool isAnime = true;

	public enum URL_Type
	{
		None,
		Notice,
		ServerInfo,
	};
	public URL_Type	urlType	=	URL_Type.Notice;

	public bool isFinish{get;set;}
	public Notice()
	{
		isFinish = false;
	}

	public class CloseWatcher
	{
		public volatile bool isFinish = false;
	}
	public CloseWatcher closeWatcher = null;

	void Start ()
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) 
		{
			var objWebView		=	GameObjectExtension.CreateChildObject(gameObject, "WebView");

			webViewObject = objWebView.AddComponent<WebViewObject>();
			webViewObject.Init(
				(msg) => { WebViewWindow.Action(gameObject, msg); });
	
			var box = CameraMain.GetCameraRect(new Rect(0.0f, 0.0f, 1.0f, 1.0f));

			// The camera rect's offset in pixels is added to each margin so the view stays inside
			// the camera area.
			int xAdd = (int)(box.xMin * Screen.width);
			int yAdd = (int)(box.yMin * Screen.height);

			webViewObject.LoadURL(GetURL(urlType));
			// Margins scale from a 640-pixel-wide layout through Dot. On a 1280-wide screen,
			// Dot(10) is 20 and the fourth margin's Dot(100) is 200.
			webViewObject.SetMargins(Dot(10) + xAdd, Dot(10) + yAdd, Dot(10) + xAdd, Dot(100) + yAdd);
			webViewObject.SetVisibility(true);
			Debug.Log("OpenWebView");
		}
	}
		
	public static string GetURL(URL_Type url)
	{
		switch(url)
		{
			case URL_Type.Notice:		return(WebAddress.Notice);
			case URL_Type.ServerInfo:	return(WebAddress.ServerInfo);
		}
		// None, and any other value, falls back to the official site address.
		return(WebAddress.OfficialSite);
	}

	private int Dot(int nSize)
	{
		return nSize * Screen.width / 640;
	}

	public void OnPushButton(string name)
	{
		// Response
		isFinish = true;

		if(closeWatcher != null)
		{
			closeWatcher.isFinish = true;
		}

		// A web view exists only on mobile; it is hidden before the window closes.
		if (webViewObject)
		{
			webViewObject.SetVisibility(false);
		}
	
		// Close
		if(isAnime)
		{
			gameObject.Close();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public Coroutine Wait()
	{
		return StartCoroutine( WaitInside() );
	}
	IEnumerator WaitInside()
	{
		while(isFinish == false)
		{
			yield return	null;
		}
	}
	
	public CloseWatcher GetCloseWatcher()
	{
		if(closeWatcher == null)
		{
			closeWatcher	=	new CloseWatcher();
		}
		return(closeWatcher);
	}
}
