/// <summary>
/// Library menu scene that re-enables input after the scene switch; its buttons either return to
/// the main menu or open the generals library.
/// </summary>
public class MenuLibraryMain : SceneMainBase
{
	#region 初期化
	protected override void OnStart()
	{
		base.OnStart();

		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
	}
	#endregion

	#region UI
	public void OnPushButton(string name)
	{
		if (name == "Back")
		{
			GameController.Instance.SceneReply_GoMenu();
		}

		if (name == "Button_MenuLibraryBushou")
		{
			GameController.Instance.SceneReply_GoMenuLibraryBushou();
		}
	}
	#endregion
}
