/// <summary>
/// Scene that slides between the serial category list and one category's serial list, and copies a
/// chosen serial to the clipboard. isCategorySelect picks the target panel and OnUpdate moves both
/// panels toward it every frame. Back steps from the serials back to the categories before it
/// leaves for the menu.
/// </summary>
public class MenuIssueSerialMain : SceneMainBase
{
	public MenuIssueSerialCategorySelect categoryList;
	public MenuIssueSerialSelect serialList;
	private float fScroll = 0f;
	private bool isCategorySelect = true;
	
	#region 初期化
	protected override void OnAwake()
	{
		base.OnAwake();
		
		Hook_HelpMessage();
	}
	
	protected override void OnStart()
	{
		base.OnStart();
		
		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
	}
	#endregion
	#region 更新
	protected override void OnUpdate()
	{
		base.OnUpdate();
		// fScroll runs from 0 to 1 with a step of deltaTime/0.35 per frame. The weight eases in
		// when returning and eases out when advancing, so fScroll 0.5 gives 0.25 or 0.75.
		fScroll = GameMath.MoveValue(fScroll, isCategorySelect ? 0f : 1f, UnityEngine.Time.deltaTime / 0.35f);
		float weight;
		if (isCategorySelect)
		{
			weight = fScroll * fScroll;
		}
		else
		{
			weight = 1 - (1-fScroll) * (1-fScroll);
		}
		// At weight 0 the category list sits at x 0 and the serial list lies wxScreen*0.01 to the
		// right. At weight 1 the category list is that far to the left and the serial list sits at
		// 0.
		categoryList.gameObject.transform.localPosition = new UnityEngine.Vector3(CameraMain.Instance.wxScreen * 0.01f * -weight, 0, 1f);
		serialList.gameObject.transform.localPosition = new UnityEngine.Vector3(CameraMain.Instance.wxScreen * 0.01f * (1f - weight), 0, 1f);
	}
	#endregion
	public void OnSelectCategory(MenuIssueSerialCategorySelect.Result result)
	{
		if (result.item != null)
		{
			serialList.SetCategoryID(result.item.id);
			isCategorySelect = false;
		}
	}

	public void OnSelectSerial(MenuIssueSerialSelect.Result result)
	{
		if (result.item != null)
		{
			UniClipboard.value = result.item.serialData.serial;

			//クリップボードにコピーしました。
			KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
			StartCoroutine(yesNo.Message(StringExtension.Localize("クリップボードにコピーしました。")));
		}
	}

	protected void CloseSuccessMessage()
	{
		GameController.Instance.SceneReply_GoMenu();
	}

	public void OnPushButton(string name)
	{
		if (name == "Back")
		{
			if (!isCategorySelect)
			{
				isCategorySelect = true;
			}
			else
			{
				GameController.Instance.SceneReply_GoMenu();
			}
		}
	}

	#region ヘルプ
	public override string GetHelpMessage()
	{
		return StringExtension.Localize("コラボミッションを確認できます。");
	}
	#endregion
}
