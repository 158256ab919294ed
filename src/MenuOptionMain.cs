/*
 * Options scene that embeds an instantiated PageOption page under objOptionParent and hides the
 * page's own Close object. It saves the page's settings when the scene is left, whether by Back or
 * through the scene-change hook. MenuButton is a plain value holder for one menu button's
 * settings.
 */
using UnityEngine;
using System.Collections;

internal struct MenuButton
{
	public string button_name; //! ボタンの名前
	public string disp_name; //! 表示文字列
	public int kind; //! ボタンの種類
	public int debug_work_value; //! DEBUG_PARAM時の変更パラメータ識別ID
	public funcButtonAction func; //! ボタンを押された時のメソッド
	public ProgressManager.Condition condition; //! ボタンを有効化するための条件

	public MenuButton(
		string name1,
		string name2,
		int kind,
		int debug_work_value,
		funcButtonAction func,
		 ProgressManager.Condition condition)
	{
		// name1 becomes the button's object name and name2 its displayed text.
		this.button_name = name1;
		this.disp_name = name2;
		this.kind = kind;
		this.debug_work_value = debug_work_value;
		this.func = func;
		this.condition = condition;
	}
}

public class MenuOptionMain : SceneMainBase
{
	private PageOption option_page;

	public GameObject prefabPageOption;
	public GameObject objOptionParent;

	#region 初期化
	protected override void OnAwake()
	{
		base.OnAwake();

		Hook_ChangeScene();
		Hook_HelpMessage();

		GameObject pageObject = Instantiate(prefabPageOption) as GameObject;
		pageObject.ToChildObject(objOptionParent);
		pageObject.transform.localPosition = Vector3.zero;
		pageObject.FindFromNameInChild("Close").SetActive(false);
		option_page = pageObject.GetComponent<PageOption>();
	}

	protected override void OnStart()
	{
		base.OnStart();

		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
	}
	#endregion
	#region UI
	/// <summary>
	/// Because this is an iterator, its body runs only when the caller enumerates it.
	/// </summary>
	public IEnumerator OnPushButton(string name)
	{
		if (name == "Back")
		{
			// The save coroutine runs on GameController rather than on this scene object, so it is
			// not tied to this object once the scene change starts.
			GameController.Instance.StartCoroutine(option_page.Save());
			GameController.Instance.SceneReply_GoMenu();
		}
		yield break;
	}

	public override ChangeSceneResult OnChangeScene()
	{
		GameController.Instance.StartCoroutine(option_page.Save());
		return ChangeSceneResult.OK;
	}
	#endregion
	#region ヘルプ
	public override string GetHelpMessage()
	{
		return StringExtension.Localize("各種音量設定や、戦闘演出の高速化の設定ができます。");
	}
	#endregion
}
