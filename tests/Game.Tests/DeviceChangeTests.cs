using System;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;
using static TestParts;

// J28: device change. A code issued on one device (the menu's MenuDeviceChange, P48) moves the user to another
// (the title's DeviceChangeInputBox, P49), run against the server stand-in; the backup page hands a user over
// through the web view's "backup:" action (GameController.RecieveDeviceChange).
public class DeviceChangeTests
{
	static GameObject Box(GameObject parent, string name)
	{
		GameObject box = Child(parent, name);
		box.AddComponent<KTUIEditBox>().text = string.Empty;
		return box;
	}

	static void Type(GameObject box, string text) { box.GetComponent<KTUIEditBox>().text = text; }

	// One device: a fresh engine and controller with the main scene's UI, its own account id, no session yet.
	static void Device(GameServer.HttpServer server, string accountId)
	{
		TestGame.Reset();
		TestGame.StartController();
		TestUI.Start();
		NetConf.Instance.SetURL("http://127.0.0.1:" + server.Port + "/PHP/controllers/network_server.php");
		NetConf.Instance.Debug_SetAccountID(accountId);
		NetworkSendData.ResetSession();
	}

	// The menu's device change screen with its parts: two password boxes, the buttons and the texts of its three steps.
	static MenuDeviceChangeMain IssueScreen()
	{
		return TestUI.Screen<MenuDeviceChangeMain>(s => {
			foreach (FieldInfo field in typeof(MenuDeviceChangeMain).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				field.SetValue(s, field.Name.StartsWith("objPassword") ? Box(s.gameObject, field.Name) : Child(s.gameObject, field.Name));
			s.objButtonDecide.AddComponent<KTUIButton>();
			s.objTextExplanationAfter2.AddComponent<MeshFilter>();
			s.objTextExplanationAfter2.AddComponent<MeshRenderer>();
			s.objTextExplanationAfter2.AddComponent<KTUIDrawFontSetting>();
		});
	}

	// The title with the device change window it opens from its menu.
	static DeviceChangeInputBox EnterScreen()
	{
		TitleMain title = TestUI.Screen<TitleMain>(t => t.objDeviceChangeWindow = EngineHost.Prefab("DeviceChangeWindow", w => {
			DeviceChangeInputBox box = w.AddComponent<DeviceChangeInputBox>();
			box.objCodeInputBox = Child(w, "Code");
			box.objPasswordInputBox = Child(w, "Password");
			box.objCodeInputBox.AddComponent<KTUIEditBox>();
			box.objPasswordInputBox.AddComponent<KTUIEditBox>();
			box.objButtonDecide = Child(w, "Decide");
			box.objButtonDecide.AddComponent<KTUIButton>();
		}));
		title.StartCoroutine(title.OnSelectTitleMenu(new SelectDlgBase<TitleMenuItem, TitleMenuItem.ListData>.Result(new TitleMenuItem.ListData(2, "データ引継ぎ", true))));
		DeviceChangeInputBox window = title.GetComponentInChildren<DeviceChangeInputBox>();
		Type(window.objCodeInputBox, string.Empty);
		Type(window.objPasswordInputBox, string.Empty);
		EngineHost.Frame(0f);
		return window;
	}

	static AsyncProcess Login()
	{
		AsyncProcess login = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_Login, NetworkReceiveData_Login>(new NetworkSendData_Login(false)));
		login.WaitEnd();
		TestGame.RunUntil(() => !login.isProgress);
		return login;
	}

	static string LoggedInAs(AsyncProcess login)
	{
		return ((AsyncProcess_ResultData_Network<NetworkReceiveData_Login>)login.GetResult(0)).recieveData.user_id;
	}

	// The old device sets a password and is given a code; the new device enters both at the title and becomes that
	// user, its own user left behind.
	[Fact]
	public void ACodeIssuedOnOneDeviceMovesTheUserToAnother()
	{
		string state = TestGame.Reset() + ".json";
		File.WriteAllText(state, "{\"next_user_id\":100003,\"users\":[{\"account_id\":\"device-A\",\"user_id\":100001,\"inquiry_user_id\":\"100000001\",\"name\":\"Nobu\"}," +
			"{\"account_id\":\"device-B\",\"user_id\":100002,\"inquiry_user_id\":\"100000002\"}]}");
		using (GameServer.HttpServer server = GameServer.Program.Start(0, state, state + ".pem"))
		{
			Device(server, "device-A");
			MenuDeviceChangeMain issue = IssueScreen();
			issue.OnPushButton("Button_Next");
			Assert.True(issue.objPasswordInputBox2.activeSelf);
			Assert.False(issue.objButtonNext.activeSelf);
			Type(issue.objPasswordInputBox1, "secret1");
			Type(issue.objPasswordInputBox2, "secret1");
			issue.OnPushButton("Button_Decide");
			TestGame.RunUntil(() => issue.objTextExplanationAfter2.activeSelf);
			string code = issue.objTextExplanationAfter2.GetComponent<KTUIDrawFontSetting>().Text;

			Device(server, "device-B");
			DeviceChangeInputBox enter = EnterScreen();
			Type(enter.objCodeInputBox, code);
			Type(enter.objPasswordInputBox, "secret1");
			enter.OnPushButton("Button_Decide");
			Assert.Equal("移行が完了しました\n今使用した引継ぎコードは\n再利用できませんので\nご注意ください", TestUI.Press());
			Assert.True(TitleMain.bEndDeviceChangeInput);
			TitleMain.bEndDeviceChangeInput = false;
			Assert.Equal("100001", NetConf.UserID);
			Assert.Equal("100000001", NetConf.InquiryUserID);
			Assert.Equal("Nobu", GameData.Instance.selfData.name);
			Assert.Equal("100001", LoggedInAs(Login()));
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// Both password entries must be 6 to 10 characters and the same before anything is sent; the server's refusal
	// of a code and password pair is shown.
	[Fact]
	public void PasswordsAndCodesAreChecked()
	{
		string state = TestGame.Reset() + ".json";
		File.WriteAllText(state, "{\"next_user_id\":100002,\"users\":[{\"account_id\":\"device-A\",\"user_id\":100001,\"inquiry_user_id\":\"100000001\"}]}");
		using (GameServer.HttpServer server = GameServer.Program.Start(0, state, state + ".pem"))
		{
			Device(server, "device-A");
			MenuDeviceChangeMain issue = IssueScreen();
			issue.OnPushButton("Button_Next");
			string length = "パスワードは\n6文字以上10文字以下で\n設定してください。";
			foreach (string[] pair in new[] { new[] { "short", "short", length }, new[] { "secret1", "eleven-long", length }, new[] { "secret1", "secret2", "２つのパスワード入力が異なります。" } })
			{
				Type(issue.objPasswordInputBox1, pair[0]);
				Type(issue.objPasswordInputBox2, pair[1]);
				issue.OnPushButton("Button_Decide");
				Assert.Equal(pair[2], TestUI.Press());
			}
			Type(issue.objPasswordInputBox2, "secret1");
			issue.OnPushButton("Button_Decide");
			TestGame.RunUntil(() => issue.objTextExplanationAfter2.activeSelf);
			string code = issue.objTextExplanationAfter2.GetComponent<KTUIDrawFontSetting>().Text;

			Device(server, "device-B");
			DeviceChangeInputBox enter = EnterScreen();
			string refused = "そのコードとパスワードの\n組み合わせは存在しません\nもう一度入力してください";
			Type(enter.objCodeInputBox, code);
			Type(enter.objPasswordInputBox, "secret2");
			enter.OnPushButton("Button_Decide");
			Assert.Equal(refused, TestUI.Press());
		}
	}

	// The backup page's hand-over: base64 JSON with the user, its inquiry id and game data, after an optional
	// "?data="; the new user's friends and gifts count as seen, the battle left off is dropped. What is not JSON
	// changes nothing.
	[Fact]
	public void TheBackupPageHandsOverItsUser()
	{
		TestGame.Reset();
		GameController controller = TestGame.StartController();
		TestUI.Start();
		controller.WriteLocalData("BattleProgress100", new byte[] { 1 });
		string json = "{'uid':'200001','vid':'300000001','gd':{'fr':[{'uid':5,'st':1,'ld':{}}],'gf':[{'id':21,'gt':1,'gd':2,'gn':5,'msg':'','sd':'2026/01/01 0:00:00','ed':'2026/02/01 0:00:00'}]}}";
		WebViewWindow.Action(new GameObject("WebView"), "backup:?data=" + Convert.ToBase64String(Encoding.UTF8.GetBytes(json)));
		Assert.Equal("連携が完了しました。", TestUI.Press());
		Assert.Equal("200001", NetConf.UserID);
		Assert.Equal("300000001", NetConf.InquiryUserID);
		Assert.Equal(new[] { 5UL }, LocalNewInfoData.Instance.arFriendIDList.ToArray());
		Assert.Equal(new[] { 21UL }, LocalNewInfoData.Instance.arGiftIDList.ToArray());
		Assert.False(controller.IsExistLocalData("BattleProgress100"));

		Assert.False(controller.RecieveDeviceChange(Convert.ToBase64String(Encoding.UTF8.GetBytes("<html>"))));
		Assert.Equal("200001", NetConf.UserID);
	}
}
