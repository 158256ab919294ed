using UnityEngine;

#if UNITY_PSP2 && !UNITY_EDITOR
using Sony.NP;
using Sony.NP.Messages;

public class SonyNpUser
{
    public SonyNpUser()
    {
        this.Initialize();
    }

	//----------------------------------
	//
	// メソッド
	//
	//----------------------------------
    public void Initialize()
    {
    }

    public void MenuUser()
    {
	}

	//--------------------
	//
	// イベントハンドラ
	//
	//--------------------
	private void OnSomeEvent( PluginMessage msg )
	{
		Debug.Log( "SonyNpUser Event: "+msg.type );
	}

	private void OnUserGotProfile( PluginMessage msg )
	{
	}

	private void OnUserProfileError( PluginMessage msg )
	{
	}

}
#endif
