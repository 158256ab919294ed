/*
 * Extends the NoahUnity handler so that every lifecycle hook is skipped while the static
 * noahActive is false. Each result callback decodes the JSON argument, maps its "result" value
 * through Noah.ConvertResultState, and reissues the matching command on retryable errors. Retry
 * counts live in a static array indexed by NoahCommand, so all instances share them, and Succeeded
 * resets a command's count. Some outcomes widen the MouseCollider on "TitleBack" to full screen. A
 * callback whose argument doesn't decode to a Hashtable returns without calling the base handler.
 */
using System;
using System.Collections;
using UnityEngine;
using NoahUnity;

public class NoahHandler201X : NoahUnity.NoahHandler
{
	public static bool	noahActive=true;
	/// <summary>
	/// One counter for each command; Count sizes the array.
	/// </summary>
	protected static int[] retryCount=new int[(int)NoahCommand.Count];
	private const int retryLimit=3;	// 3回

	protected enum NoahCommand
	{
		Connect,
		Commit,
		SetGUID,
		BannerView,
		Count
	}

	public void Start(){
		if(!noahActive){
			return;
		}
		base.Start();
	}

	protected bool Retry(NoahCommand cmd){
		if(!noahActive){
			return false;
		}

		// The first three failures return true with counts 1 to 3. The fourth makes the count 4,
		// which exceeds retryLimit, so it resets to 0 and returns false, and a later failure
		// starts a fresh cycle.
		if(++retryCount[(int)cmd] <= retryLimit){
			return true;
		}
		else{
			retryCount[(int)cmd]=0;
			//retryCountをreset。
			return false;
		}
	}

	protected void Succeeded(NoahCommand cmd){
		retryCount[(int)cmd]=0;
	}

	public void OnApplicationPause(bool flag){
		if(!noahActive){
			return;
		}

		base.OnApplicationPause(flag);
		// On resume, the title screen's touch area is restored to full screen if it was left at
		// Normal.
		if(!flag){
			GameObject obj=GameObject.Find("TitleBack");
			if(obj){
				MouseCollider col=obj.GetComponent<MouseCollider>();
				if(col && col.hitPlane==MouseCollider.HitPlane.Normal){
					col.hitPlane=MouseCollider.HitPlane.FullScreen;
				}
			}
		}
	}

	public void OnDestroy(){
		if(!noahActive){
			return;
		}
		base.OnDestroy();
	}

	public void OnCommit(string arg)
	{
		Hashtable hash=NewJSON.JsonDecode(arg) as Hashtable;
		if(hash==null){
			return;
		}

		string result = hash["result"].ToString();
		if (NoahDebug)
		{
			Debug.Log("Noah OnCommit: " + result + " " + Noah.ConvertResultState(int.Parse(result)));
		}
		switch(Noah.ConvertResultState(int.Parse(result))){
		case Noah.ResultState.ERROR_INDEPENDENT:
			break;
		
		case Noah.ResultState.ERROR_CHANGE_STATUS:
			if(Retry(NoahCommand.Commit)){
				Noah.Instance.Commit(action_id);
			}
			break;

		case Noah.ResultState.SUCCEED_SHOW_UINOTIFY:
			Succeeded(NoahCommand.Commit);
			break;
		
		case Noah.ResultState.SUCCEED:
			Succeeded(NoahCommand.Commit);
			break;
		}
		base.OnCommit(arg);
	}

	public void OnConnect(String arg)
	{
		Hashtable hash=NewJSON.JsonDecode(arg) as Hashtable;
		if(hash==null){
			return;
		}

		string result = hash["result"].ToString();
		if (NoahDebug)
		{
			Debug.Log("Noah OnConnect: " + result + " " + Noah.ConvertResultState(int.Parse(result)));
		}
		switch(Noah.ConvertResultState(int.Parse(result))){
		case Noah.ResultState.ERROR_INDEPENDENT:
			if(Retry(NoahCommand.Connect)){
				Noah.Instance.Connect(consumer_key,secret_key,action_id);
			}
			break;
		
		case Noah.ResultState.ERROR_CHANGE_STATUS:
			if(Retry(NoahCommand.Connect)){
				Noah.Instance.Connect(consumer_key,secret_key,action_id);
			}
			break;
		
		case Noah.ResultState.SUCCEED:
			Succeeded(NoahCommand.Connect);
			// The GUID is sent only when a user ID exists and parses to a positive number.
			if(NetConf.UserID != null && int.Parse(NetConf.UserID) > 0){
				Noah.Instance.SetGUID(NetConf.UserID);
			}
			break;
		}
		base.OnConnect(arg);
	}

	public void OnGUID(String arg)
	{
		Hashtable hash=NewJSON.JsonDecode(arg) as Hashtable;
		if(hash==null){
			return;
		}

		string result = hash["result"].ToString();
		if (NoahDebug)
		{
			Debug.Log("Noah OnGUID: " + result + " " + Noah.ConvertResultState(int.Parse(result)));
		}
		switch(Noah.ConvertResultState(int.Parse(result))){
		case Noah.ResultState.ERROR_INDEPENDENT:
			break;
		
		case Noah.ResultState.ERROR_CHANGE_STATUS:
			if(Retry(NoahCommand.SetGUID)){
				Noah.Instance.SetGUID(NetConf.UserID);
			}
			break;

		case Noah.ResultState.SUCCEED:
			Succeeded(NoahCommand.SetGUID);
			break;
		}
		base.OnGUID(arg);
	}

	public void OnBannerView(String arg)
	{
		Hashtable hash=NewJSON.JsonDecode(arg) as Hashtable;
		if(hash==null){
			return;
		}

		string result = hash["result"].ToString();
		if (NoahDebug)
		{
			Debug.Log("Noah OnBannerView: " + result + " " + Noah.ConvertResultState(int.Parse(result)));
		}
		GameObject	obj;
		switch (Noah.ConvertResultState(int.Parse(result)))
		{
		case Noah.ResultState.ERROR_INDEPENDENT:
			break;

		case Noah.ResultState.ERROR_CHANGE_STATUS:
			obj = GameObject.Find("TitleBack");
			// Retry is called only when TitleBack exists, so attempts away from the title screen
			// don't use up the count.
			if( obj && Retry(NoahCommand.BannerView))
			{
				Vector2 size = Noah.Instance.GetBannerSize(Noah.BannerSize.SIZE_AUTO);
				// Centres the banner horizontally and places it size.y below the screen height; a
				// 640×100 banner on a 1080×1920 screen gives x 220 and y 1820.
				Noah.Instance.ShowBannerView(Noah.BannerSize.SIZE_AUTO, Screen.width / 2f - size.x / 2f, Screen.height - size.y);
			}
			else if( obj )
			{
				MouseCollider col=obj.GetComponent<MouseCollider>();
				if(col){
					col.hitPlane=MouseCollider.HitPlane.FullScreen;
				}
			}
			break;

		case Noah.ResultState.SUCCEED:
			Succeeded(NoahCommand.BannerView);
			obj = GameObject.Find("TitleBack");
			// Titleにいなかったら見えなくする
			if( !obj )
			{
				Noah.Instance.CloseBanner();
			}
			break;

		case Noah.ResultState.SUCCEED_AND_CLOSE:
			break;

		case Noah.ResultState.SUCCEED_MISMATCH_FACTOR:
			obj = GameObject.Find("TitleBack");
			if( obj )
			{
				MouseCollider col=obj.GetComponent<MouseCollider>();
				if(col){
					col.hitPlane=MouseCollider.HitPlane.FullScreen;
				}
			}
			break;

		case Noah.ResultState.ERROR_EXCEED_INFLATE_COUNT:
			break;
		}
		base.OnBannerView(arg);
	}
}
