/*
 * Face message window. SetKaoMessage gives the player to the PlayerFace component and sets the
 * text. isFinish is reset to false in OnStart and set to true when the "Window" button is pressed,
 * which ShowDiscoverReportAnim waits on before closing the window.
 */
using UnityEngine;

public class KaoMessage : KTUIWindowBase
{
	public	GameObject playerFace = null;
	public	GameObject	message = null;

	public	bool			isFinish;		// 顔描画が完了したか

	public KaoMessage()
	{
		
	}
	protected override void OnAwake()
	{
		base.OnAwake();
	}
	
	protected override void OnStart()
	{
		base.OnStart();
		// Cleared at start so that a waiting caller keeps polling until the window is pressed.
		this.isFinish = false;
	}
	protected override void OnUpdate()
	{
		base.OnUpdate();
	}
	public void OnPushButton(string name)
	{
		if ( name == "Window" )
		{
			this.isFinish = true;
		}
	}

	public void SetKaoMessage( PlayerData pd, string msg )
	{
		playerFace.GetComponent<PlayerFace>().playerData = pd;
		playerFace.SetActive(true);
		
		//メッセージ表示
		message.ChangeText ( msg );
	}
}
