/*
 * Menu scene for the history section. On start it plays the home BGM and re-enables input keys
 * that were disabled for the scene switch. Each named button hands off to a GameController scene
 * reply, and the two story flashback buttons share one reply, told apart by its boolean argument.
 */
using UnityEngine;

public class MenuHistory : SceneMainBase
{
	#region 初期化
	protected override void OnAwake()
	{
		base.OnAwake();
		
		Hook_HelpMessage();
	}

	protected override void OnStart()
	{
		base.OnStart();

		//BGM設定
		SoundManager.Instance.PlayBGM (BGM_PACK_ID.Home);
		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
	}
	#endregion

	#region UI

	public void OnPushButton(string name)
	{
		if (name == "Back") {
			GameController.Instance.SceneReply_MenuHistory_Cancel();
		}
		if (name == "Button_Chronology") {
			GameController.Instance.SceneReply_GoMenuChronology();
		}
		if (name == "Button_ScrapBook") {
			GameController.Instance.SceneReply_GoMenuScrapBook();
		}
		if (name == "Button_StoryFlashback") {
			GameController.Instance.SceneReply_GoMenuStoryflashback(false);
		}
		if (name == "Button_StoryFlashback_Event") {
			GameController.Instance.SceneReply_GoMenuStoryflashback(true);
		}
	}
	#endregion

	#region ヘルプ
	public override string GetHelpMessage()
	{
		return StringExtension.Localize("年表や報道履歴の確認ができます。");
	}
	#endregion
}
