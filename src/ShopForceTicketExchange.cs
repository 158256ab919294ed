/*
 * Runs the ticket exchange shop scene: awake hooks the help text, start plays the home BGM and
 * turns key input back on after the scene switch, and the Back button returns to the shop.
 */
using System.Collections;

public class ShopForceTicketExchange : SceneMainBase
{
	protected override void OnAwake()
	{
		base.OnAwake();

		Hook_HelpMessage();
	}

	protected override void OnStart()
	{
		base.OnStart();

		SoundManager.Instance.PlayBGM(global::BGM_PACK_ID.Home);

		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
	}

	public IEnumerator OnPushButton(string name)
	{
		if(name == "Back")
			GameController.Instance.SceneReply_GoShop();

		yield break;
	}

	public override string GetHelpMessage()
	{
		return "強行チケットを交換できます。".Localize();
	}
}
