using System.Collections.Generic;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;
using static TestParts;

// J30: the debug tools. The title's debug list (its choices reach TitleMain.OnSelectList as a SimpleSelect sends
// them): server commands over P4, switches kept on the device, the battle-log check over P86. The debug scenes and
// the menu's hidden debug rows, behind GameController.debugMode; the debug settings page (DebugMain).
public class DebugTests
{
	static void Choose(TitleMain title, int id)
	{
		title.gameObject.SendMessage("OnSelectList", new SelectDlgBase<SimpleSelectItem, SimpleSelect.Item>.Result(new SimpleSelect.Item(id, string.Empty)));
	}

	// The server commands reset the user (and hand back its ids), advance the day, open the dungeons and reset the
	// event flags (with the game data); the switches toggle and are kept with the device's settings.
	[Fact]
	public void TheTitleDebugListSendsItsCommandsToTheServer()
	{
		using (ReplyServer server = Replies.Start())
		{
			TitleMain title = TestUI.Screen<TitleMain>();
			server.Reply(E_PROTOCOL.E_PROTOCOL_DEBUG, "{'errorCode':0,'user_id':'100009','inquiry_user_id':'100000009'}");
			Choose(title, 3);
			Assert.Equal("データセットしました。", TestUI.Press());
			Assert.Equal("100009", NetConf.UserID);
			Assert.Equal("100000009", NetConf.InquiryUserID);

			// The backup page gets the account with the user's ids and a password made from them.
			SpriteCorrecter correcter = new GameObject("SpriteCorrecter").AddComponent<SpriteCorrecter>();
			correcter.prefabCorrector = new GameObject("PrefabCorrector").AddComponent<PrefabCorrector>();
			correcter.prefabCorrector.prefabs = new GameObject[8];
			correcter.prefabCorrector.prefabs[(int)SpriteCorrecter.Prefab.WebView] = EngineHost.Prefab("WebView", w => w.AddComponent<WebViewWindow>());
			Choose(title, 73);
			string page = Object.FindObjectOfType<WebViewWindow>().url;
			Assert.StartsWith("https://backup-server.example/backup/index.php?title=201x&data=", page);
			JsonData account = JsonMapper.ToObject(WWW.UnEscapeURL(page.Substring(page.IndexOf("&data=") + 6)));
			Assert.Equal("100000009", (string)account["id"]);
			Assert.Equal(NetConf.AccountID, (string)account["ac"]);
			Assert.Equal("100000009_100009".ToHashHMACSHA256("backup100009", false), (string)account["p"]);

			server.Reply(E_PROTOCOL.E_PROTOCOL_DEBUG, "{'errorCode':0}");
			Choose(title, 57);
			Assert.Equal("１日進めました。", TestUI.Press());
			server.Reply(E_PROTOCOL.E_PROTOCOL_DEBUG, "{'errorCode':0}");
			Choose(title, 53);
			Assert.Equal("ダンジョン開放しました。", TestUI.Press());
			server.Reply(E_PROTOCOL.E_PROTOCOL_DEBUG, "{'errorCode':0,'gd':{'scf':{'fg':'Ag==','fl':1}}}");
			Choose(title, 200);
			TestUI.Press();
			Assert.True(GameData.Instance.scriptFlags.isSet(1));
			List<JsonData> sent = server.Requests(E_PROTOCOL.E_PROTOCOL_DEBUG);
			Assert.Equal(new[] { "ResetGameData 3", "NextDate", "ResetDungeonFlag 1,1", "ResetEventFlag" }, sent.ConvertAll(r =>
				((string)r["command"] + " " + (r["paramInt"] == null ? "" : string.Join(",", JsonMapper.ToObject<int[]>(r["paramInt"].ToJson())))).Trim()).ToArray());
			Assert.Equal("100009", (string)sent[1]["user_id"]);

			bool battleDebug = ClientSettingData.Instance.isBattleDebug;
			Choose(title, 58);
			Assert.Equal(battleDebug ? "戦闘デバッグをOFFにしました。" : "戦闘デバッグをONにしました。", TestUI.Press());
			ClientSettingData saved = new ClientSettingData();
			saved.SetSaveData(GameController.Instance.ReadLocalData("ClientSetting"));
			Assert.Equal(!battleDebug, saved.isBattleDebug);
			Choose(title, 58);
			TestUI.Press();
			Assert.Equal(battleDebug, ClientSettingData.Instance.isBattleDebug);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// The title's text input: message, edit box, decide and paste buttons.
	static GameObject InputText()
	{
		return EngineHost.Prefab("InputText", go => {
			KTUIInputText input = go.AddComponent<KTUIInputText>();
			System.Action<string, object> set = (field, value) => typeof(KTUIInputText).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(input, value);
			set("objPartsRoot", Child(go, "PartsRoot"));
			set("textObject", Child(go, "Text"));
			set("buttonDecide", Child(go, "Decide").AddComponent<KTUIButton>());
			set("buttonPaste", Child(go, "Paste").AddComponent<KTUIButton>());
			KTUIEditBox box = Child(go, "EditBox").AddComponent<KTUIEditBox>();
			box.textObject = Child(box.gameObject, "Text");
			box.textObject.AddComponent<MeshFilter>();
			box.textObject.AddComponent<MeshRenderer>();
			box.textObject.AddComponent<KTUIDrawFont>();
			set("editBox", box);
		});
	}

	// The server's log (P86) of a one-round battle of TestBattle's tables: the player leaves the centre cell, or
	// stays and falls; the enemy destroyed.
	static string CheckLog(bool dodge)
	{
		BattleData.BattleCheckData check = TestBattle.CheckData(TestBattle.Record(dodge, false, true), 0, PlayerPosID.MiddleMiddle);
		check.log = FileLog.GetCompressedLog("turn 1");
		return "{'errorCode':0,'c':" + JsonMapper.ToJson(check) + "}";
	}

	// The battle-log check asks for a log id, fetches the server's log of that battle (P86) and replays it: a battle
	// that replays as logged is a success, otherwise the check tells where it went apart.
	[Fact]
	public void TheBattleLogCheckReplaysTheServersLog()
	{
		using (ReplyServer server = Replies.Start("{}", TestBattle.Tables(120)))
		{
			GameData.Instance.battleResultData.nConsumable = 0;
			KTUIRoot.Instance.inputTextObject = InputText();
			TitleMain title = TestUI.Screen<TitleMain>();
			foreach (bool dodge in new[] { true, false })
			{
				server.Reply(E_PROTOCOL.E_PROTOCOL_DEBUG_GET_BATTLE_CHECK_LOG, CheckLog(dodge));
				Choose(title, 75);
				KTUIInputText input = null;
				TestGame.RunUntil(() => (input = Object.FindObjectOfType<KTUIInputText>()) != null);
				EngineHost.Frame(0f);
				((KTUIEditBox)typeof(KTUIInputText).GetField("editBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(input)).text = "log-7";
				input.OnPushButton("Decide");
				Assert.Equal(dodge ? "Success" : "NoCntEv_1", TestUI.Press());
			}
			Assert.Equal("log-7", (string)server.Requests(E_PROTOCOL.E_PROTOCOL_DEBUG_GET_BATTLE_CHECK_LOG)[0]["id"]);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// The debug scenes open only in debug mode, from the scene replies or the menu's debug rows (never shown as
	// buttons, answered by name); the title's debug button stays only in debug mode in the Windows editor.
	[Fact]
	public void DebugScreensOpenOnlyInDebugMode()
	{
		Replies.Start().Dispose();
		GameController controller = GameController.Instance;
		List<string> loaded = new List<string>();
		foreach (string scene in new[] { "DebugSound", "DebugCeremony", "BattleMain" })
		{
			string name = scene;
			EngineHost.RegisterScene(name, () => loaded.Add(name));
		}
		MenuMain menu = TestUI.Screen<MenuMain>(s => {
			s.sceneButtons = new SceneMain_MenuItem[40];
			for (int i = 0; i < s.sceneButtons.Length; i++) s.sceneButtons[i] = new SceneMain_MenuItem();
		});
		Assert.DoesNotContain(menu.sceneButtons, b => b.buttonName != null && b.buttonName.StartsWith("Btn_Debug"));

		controller.debugMode = false;
		controller.SceneReply_GoDebugSound();
		controller.SceneReply_GoBattleDebug();
		menu.OnPushButton("Btn_DebugCeremony");
		for (int i = 0; i < 30; i++) EngineHost.Frame(1f / 30f);
		Assert.Empty(loaded);

		controller.debugMode = true;
		menu.OnPushButton("Btn_DebugCeremony");
		TestGame.RunUntil(() => loaded.Contains("DebugCeremony") && !controller.isChangingScene);
		controller.SceneReply_GoBattleDebug();
		TestGame.RunUntil(() => loaded.Contains("BattleMain"));
		Assert.Equal(GameController.GameScene.DebugDungeonBattle, controller.sceneWithNext);
	}

	// The debug settings page shows DebugData and writes it back when the scene changes, kept on the device only; the
	// move-cost slider decides over the button's default.
	[Fact]
	public void DebugSettingsAreKeptOnTheDevice()
	{
		Replies.Start().Dispose();
		DebugMain page = TestUI.Screen<DebugMain>(s => {
			foreach (string name in new[] { "Btn_AutoWeaponUse", "Btn_UseWeaponWithSkill", "Btn_TimeCost" })
				Child(s.gameObject, name).AddComponent<KTUIButton>();
			KTUISlider slider = Child(s.gameObject, "Slider_TimeCost").AddComponent<KTUISlider>();
			slider.frameObject = Child(slider.gameObject, "Frame");
			slider.frameObject.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(300, 30), new Rect(0f, 0f, 300f, 30f), new Vector2(0.5f, 0.5f));
			slider.cursorObject = Child(slider.gameObject, "Cursor");
			slider.cursorObject.AddComponent<KTUISliderCursor>();
			slider.valueRange = new Vector2(0f, 1f);
		});
		DebugData.Instance.isPlayerMoveCost = false;
		page.enabled = true;
		EngineHost.Frame(0f);
		KTUIButton timeCost = page.gameObject.FindFromNameInChild("Btn_TimeCost").GetComponent<KTUIButton>();
		Assert.False(timeCost.on);
		timeCost.on = true;
		page.StartCoroutine(page.OnPushButton("Btn_TimeCost"));
		Assert.Equal(0.2f, DebugData.Instance.fPlayerMoveCost);
		page.gameObject.FindFromNameInChild("Slider_TimeCost").GetComponent<KTUISlider>().value = 0.3f;
		EngineHost.Frame(0f);
		page.OnChangeScene();
		Assert.True(DebugData.Instance.isPlayerMoveCost);
		Assert.Equal(0.3f, DebugData.Instance.fPlayerMoveCost, 3);

		DebugData.Instance.Init();
		DebugData.Instance.SetSaveData(GameController.Instance.ReadLocalData("DebugSetting"));
		Assert.True(DebugData.Instance.isPlayerMoveCost);
		Assert.Equal(0.3f, DebugData.Instance.fPlayerMoveCost, 3);
		DebugData.Instance.Init();
	}
}
