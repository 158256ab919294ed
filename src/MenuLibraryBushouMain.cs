/*
 * Library scene for generals. It flags the general list as opened and instantiates the selection
 * UI. It then sizes and places the info window and the count text to fit that UI's list area
 * before it enables input.
 */
using UnityEngine;

public class MenuLibraryBushouMain : SceneMainBase
{
	public GameObject objectBushouSelect;

	#region 初期化
	protected override void OnAwake()
	{
		base.OnAwake();

		Hook_HelpMessage();
	}

	protected override void OnStart()
	{
		base.OnStart();

		if (ClientUserData.Instance != null)
		{
			ClientUserData.Instance.SetExecFlag(ClientUserData.ExecFlag.OpenGenearlList);
		}

		GameObject selectUI = CreateSelectUI();
		// These are fallback layout values, used when the selection UI or its list range is
		// missing.
		float fWindowListTop = -0.2f;
		float fWindowInfoWIdth = 5.0f;
		float fMessageBaseTop = -3.1f;
		float fMessageBaseHeight = 6.0f;

		if (selectUI != null) {
			LibraryBushouSelectMain na = selectUI.GetComponent<LibraryBushouSelectMain> ();
			if (na.UI_List != null && na.UI_List.objectRange != null) {
				fWindowInfoWIdth = na.UI_List.objectRange.transform.localScale.y;
				fWindowListTop = na.UI_List.objectRange.transform.localPosition.y;
			}
		}

		GameObject objectInfoWindow = this.gameObject.FindFromNameInChild("InfoWindow");
			
		if (objectInfoWindow != null)
		{
			// The window is 0.6 taller than the list range and sits half of 0.46 below the list
			// top, so a range scale of 5.0 gives a window height of 5.6.
			objectInfoWindow.GetComponent<KTUIDrawWindow>().size.y = fWindowInfoWIdth + 0.6f;
			objectInfoWindow.transform.localPosition = new Vector3(
				objectInfoWindow.transform.localPosition.x,
				fWindowListTop - 0.46f * 0.5f,
				objectInfoWindow.transform.localPosition.z);
			fMessageBaseTop = objectInfoWindow.transform.position.y;
			fMessageBaseHeight = objectInfoWindow.GetComponent<KTUIDrawWindow>().size.y;
		}

		if (selectUI != null) {
			LibraryBushouSelectMain LBS_Script = selectUI.GetComponent<LibraryBushouSelectMain> ();
			if (LBS_Script.objText_GetNum != null) {
				// The count text goes 0.3 above the window's bottom edge, using the window's world
				// y and height. With top 1.0 and height 5.6 it lands at 1.0 - 2.8 + 0.3 = -1.5.
				LBS_Script.objText_GetNum.transform.position = new Vector3 (LBS_Script.objText_GetNum.transform.position.x, fMessageBaseTop - fMessageBaseHeight / 2f + 0.3f, LBS_Script.objText_GetNum.transform.position.z);
			}
		}

		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
	}

	private GameObject CreateSelectUI()
	{
		GameObject ui = Instantiate(objectBushouSelect);
		LibraryBushouSelectMain generalList = ui.GetComponent<LibraryBushouSelectMain>();
		generalList.objMessageReciever = this.gameObject;
		return ui;
	}
	#endregion
	#region UI

	public void OnPushButton(string name)
	{
		if (name == "Back")
		{
			GameController.Instance.SceneReply_GoMenu();
		}
	}
	#endregion

	#region ヘルプ
	public override string GetHelpMessage()
	{
		return StringExtension.Localize("武将を選択すると、能力の詳細や列伝の確認ができます。");
	}
	#endregion
}
