/*
 * Shows a message window whose text is the localized static message with the user ID filled in,
 * and reports button presses to a receiver object. The static bViewOnly and szMessage must be set
 * before Start runs. View-only mode hides the agree and disagree buttons and shows the close
 * button. Otherwise the agree button is disabled. OnReachEnd enables the close button after three
 * seconds. OnPushButton sends a message to the receiver and destroys the window.
 */
using UnityEngine;
using System.Collections;

public class Blacklist : MonoBehaviour {

	WebViewObject webViewObject;
	public static bool bViewOnly = false;
	
	KTUIButton   buttonAgree;
	
	/// <summary>
	/// If this is null, OnPushButton neither sends a message nor destroys the window, so the window
	/// stays open.
	/// </summary>
	public GameObject objReciever
	{
		get;
		set;
	}
		
	void Start () 
	{
		GameObject wiew_only;
		
		if( bViewOnly == true )
		{
			wiew_only = gameObject.FindFromNameInChild( "Button_Agree" );
			if ( wiew_only != null )
			{
				wiew_only.SetActive( false );
			}

			wiew_only = gameObject.FindFromNameInChild( "Button_Disagree" );
			if ( wiew_only != null )
			{
				wiew_only.SetActive( false );
			}
			
			wiew_only = gameObject.FindFromNameInChild( "Button_Close" );
			if ( wiew_only != null )
			{
				wiew_only.SetActive( true );
			}

			// Reset so that view-only mode applies to this one window and the next window opens in
			// normal mode.
			bViewOnly = false;
		}
		else
		{
			wiew_only = gameObject.FindFromNameInChild( "Button_Agree" );
			if( wiew_only != null )
			{
				buttonAgree = wiew_only.GetComponent<KTUIButton>();
				if( buttonAgree != null )
				{
					buttonAgree.enable	= false;
				}
			}
		}
		
		// There is no null check here, so the prefab must contain a PCBrowser_TextArea child.
		GameObject obj 				= gameObject.FindFromNameInChild("PCBrowser_TextArea");
		PCBrowserTextArea textArea 	= obj.GetComponent<PCBrowserTextArea>();
		// The user ID goes in after localisation, so the placeholder is taken from the localized text.
		textArea.SetText(szMessage.Localize().Replace("%userid%", NetConf.InquiryUserID ));
	}

	public static string szMessage = string.Empty;
	
	public IEnumerator EnableCloseButton( KTUIButton close )
	{
		yield return StartCoroutine( GameFuncs.WaitForSeconds(3) );
		close.enable	= true;
	}		
	
	/// <summary>
	/// Scales a size from a 640-pixel-wide layout to the current screen width; multiplying first
	/// keeps integer precision, e.g. 100 * 1280 / 640 = 200.
	/// </summary>
	int Dot( int nSize )
	{
		return nSize * Screen.width/640;
	}
	
	//末尾までの遷移を検知したらの処理
	public void OnReachEnd(){
		StartCoroutine( 
			EnableCloseButton( 
				this.gameObject.FindFromNameInChild("Button_Close").GetComponent<KTUIButton>()
			) 
		);
	}
	
	public void OnPushButton(string name)
	{
		if( name == "Button_Agree" ){
			if(objReciever != null){
				objReciever.SendMessage (string.Empty, SendMessageOptions.DontRequireReceiver);
				Destroy(gameObject);
				return;
			}
		}
		else if(name == "Button_Disagree" ){
			if(objReciever != null){
				objReciever.SendMessage (string.Empty, SendMessageOptions.DontRequireReceiver);
				Destroy(gameObject);
				return;
			}
		}
		else if(name == "Button_Close" ){
			if(objReciever != null){
				// The close button is the only button that passes a method name to the receiver.
				objReciever.SendMessage ("CheckNextBlackListMessage", SendMessageOptions.DontRequireReceiver);
				Destroy(gameObject);
				return;
			}
		}
	}
}
