/*
 * Drives a three-step screen for getting a device transfer code: an explanation with a Next
 * button, a password entry with two boxes, and a result view showing the code. ActiveDispParts
 * switches the visible parts by step number 0, 1 or 2. OnPushButton routes presses and
 * PushButtonDecide validates the two passwords. SendDeviceChangeCodeRecv then sends the password
 * over the network and either shows the returned code or an error message.
 */
using System.Collections;
using UnityEngine;

public class MenuDeviceChangeMain : SceneMainBase
{
	public GameObject objButtonDecide;

	public GameObject objButtonNext;

	public GameObject objPasswordInputBox1;

	public GameObject objPasswordInputBox2;

	public GameObject objTextExplanationBefore1;

	public GameObject objTextExplanationBefore2;

	public GameObject objTextExplanationPassword1;

	public GameObject objTextExplanationPassword2;

	public GameObject objTextExplanationPassword3;

	public GameObject objTextExplanationPassword4;

	public GameObject objTextExplanationPassword5;

	public GameObject objTextExplanationAfter1;

	public GameObject objTextExplanationAfter2;

	public GameObject objTextExplanationAfter3;

	/// <summary>
	/// Allowed password length range; PushButtonDecide checks the same bounds using the literals 6
	/// and 10.
	/// </summary>
	private const ushort PASSWORD_MIN_LENGTH = 6;

	private const ushort PASSWORD_MAX_LENGTH = 10;

	protected override void OnAwake()
	{
		base.OnAwake();
		this.Hook_HelpMessage();
	}

	protected override void OnStart()
	{
		base.OnStart();
		// Enables key input for the SwitchScene reason, then starts on step 0.
		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
		this.ActiveDispParts(0);
		this.objPasswordInputBox1.GetComponent<KTUIEditBox>().textObject.GetComponent<KTUIDrawFont>().cTextColor = Color.black;
		this.objPasswordInputBox2.GetComponent<KTUIEditBox>().textObject.GetComponent<KTUIDrawFont>().cTextColor = Color.black;
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		// Recomputed every frame: Decide stays disabled while either box is empty.
		bool disable = false;
		if (this.objPasswordInputBox1.GetComponent<KTUIEditBox>().text == string.Empty)
		{
			disable = true;
		}
		if (this.objPasswordInputBox2.GetComponent<KTUIEditBox>().text == string.Empty)
		{
			disable = true;
		}
		this.objButtonDecide.GetComponent<KTUIButton>().disable = disable;
	}

	public void OnPushButton(string name)
	{
		// Each name is tested on its own; the three names differ, so at most one action runs.
		if (name == "Back")
		{
			GameController.Instance.SceneReply_GoMenu();
		}
		if (name == "Button_Next")
		{
			this.PushButtonPassword();
		}
		if (name == "Button_Decide")
		{
			this.PushButtonDecide();
		}
	}

	protected void PushButtonPassword()
	{
		this.ActiveDispParts(1);
		// Disabled at once so Decide cannot be used before OnUpdate has checked the boxes.
		this.objButtonDecide.GetComponent<KTUIButton>().disable = true;
	}

	protected void PushButtonDecide()
	{
		if (this.objPasswordInputBox1.GetComponent<KTUIEditBox>().text == string.Empty)
		{
			return;
		}
		if (this.objPasswordInputBox2.GetComponent<KTUIEditBox>().text == string.Empty)
		{
			return;
		}
		string strPassword = this.objPasswordInputBox1.GetComponent<KTUIEditBox>().text;
		string strConfirm = this.objPasswordInputBox2.GetComponent<KTUIEditBox>().text;
		// Both entries must be 6 to 10 characters; a 5- or 11-character entry shows the length
		// message and nothing is sent.
		if (strPassword.Length < 6 || strPassword.Length > 10)
		{
			Debug.Log("pass1 is SHORT");
			KTUIRoot.Message("パスワードは\n6文字以上10文字以下で\n設定してください。".Localize(), null, null, SE_ID.ButtonError);
			return;
		}
		if (strConfirm.Length < 6 || strConfirm.Length > 10)
		{
			Debug.Log("pass2 is SHORT");
			KTUIRoot.Message("パスワードは\n6文字以上10文字以下で\n設定してください。".Localize(), null, null, SE_ID.ButtonError);
			return;
		}
		// The two entries must match exactly before anything is sent.
		if (strPassword != strConfirm)
		{
			KTUIRoot.Message("２つのパスワード入力が異なります。".Localize(), null, null, SE_ID.ButtonError);
			return;
		}
		Debug.Log("Password accepted");
		base.StartCoroutine(this.SendDeviceChangeCodeRecv(strPassword));
	}

	protected IEnumerator SendDeviceChangeCodeRecv(string strPassword)
	{
		// Wraps the send and receive pair in an AsyncProcess and waits for it to end.
		AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_DeviceChangeCodeRecv, NetworkReceiveData_DeviceChangeCodeRecv>(new NetworkSendData_DeviceChangeCodeRecv(strPassword)));
		yield return process.WaitEnd();
		if (process.isSuccess)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_DeviceChangeCodeRecv> asyncProcess_ResultData_Network = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_DeviceChangeCodeRecv>;
			// Returned game data is applied before the result code is checked, so it is stored on
			// both success and error results.
			GameData.Instance.RecieveData(asyncProcess_ResultData_Network.recieveData.gd);
			// Generic failure text, replaced by a specific one for an invalid password.
			string text = "失敗しました。".Localize();
			switch ((E_ERROR)asyncProcess_ResultData_Network.recieveData.result)
			{
			case E_ERROR.DC_PASSWORD_INVALID:
				text = "パスワード入力が無効です。".Localize();
				break;
			}
			// Result 0 moves to step 2 and writes the returned code into the second after-text.
			if (asyncProcess_ResultData_Network.recieveData.result == 0)
			{
				this.ActiveDispParts(2);
				this.objTextExplanationAfter2.ChangeText(asyncProcess_ResultData_Network.recieveData.strCode);
			}
			else
			{
				KTUIRoot.Message(text, null, null, SE_ID.ButtonError);
			}
		}
		else
		{
			// A request that fails as a whole, rather than returning an error result, leaves for
			// the title screen with the process error code.
			GameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode, true);
		}
		yield break;
	}

	protected void ActiveDispParts(int nKind)
	{
		// Each part belongs to exactly one step, so any other nKind hides all of them.
		this.objButtonDecide.SetActive(nKind == 1);
		this.objButtonNext.SetActive(nKind == 0);
		this.objPasswordInputBox1.SetActive(nKind == 1);
		this.objPasswordInputBox2.SetActive(nKind == 1);
		this.objTextExplanationBefore1.SetActive(nKind == 0);
		this.objTextExplanationBefore2.SetActive(nKind == 0);
		this.objTextExplanationPassword1.SetActive(nKind == 1);
		this.objTextExplanationPassword2.SetActive(nKind == 1);
		this.objTextExplanationPassword3.SetActive(nKind == 1);
		this.objTextExplanationPassword4.SetActive(nKind == 1);
		this.objTextExplanationPassword5.SetActive(nKind == 1);
		this.objTextExplanationAfter1.SetActive(nKind == 2);
		this.objTextExplanationAfter2.SetActive(nKind == 2);
		this.objTextExplanationAfter3.SetActive(nKind == 2);
	}

	public override string GetHelpMessage()
	{
		return "データを引継ぎ、端末やプレイ環境を変更できます。\t引継ぎコードとパスワードは、他の人には絶対に教えないでください。".Localize();
	}
}
