using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using LitJson;
using ScriptData;
using UnityEngine;
using Xunit;
using static TestParts;

// J8: story scripts compiled by ScriptAnalizer, loaded as the game loads them, started by the scene change and
// run through ScriptController; the rules they rest on.
public class StoryScriptTests
{
	const string Story = @"// 会話のテスト
<SCRIPT ID=7>
	<CONDITION Scene=Menu>
	</CONDITION>
	<PROGRESS Scene=Menu>
		BGM ID=Title
		INPUT Type=Name
		FOCUS ID=Mark:Pos=0.5,0.5:Arrow=Off:Circle=Off
		TALK Message=Hello [NAME]
		PARAM Count,Add,2
		<IF Compare=Count,Equal,2>
			<TRUE>
				NEXT_SCENE MenuHistory
			</TRUE>
			<FALSE>
				NEXT_SCENE Chronology
			</FALSE>
		</IF>
	</PROGRESS>
</SCRIPT>
";

	[Fact]
	public void SceneChangeStartsTheScriptWhichRunsToItsNextScene()
	{
		TestGame.Reset();
		KeyValuePair<byte[], byte[]> compiled = Compile("story/s01", Story);
		GameController controller = MainScene();
		// The fonts' glyph tables are not in the repo: the talk text is laid out as with a font not read (none).
		FontDataSet font = FontReader.Instance.fontSet[(int)FontType.Normal];
		FontReader.Instance.fontSet[(int)FontType.Normal] = null;
		using (ReplyServer server = new ReplyServer())
		{
			try
			{
				Load(compiled);
				GameData.Instance.scriptFlags = new GameFlags(1024);
				server.Reply(E_PROTOCOL.E_PROTOCOL_GUSER_NAME_CHECK, NameReply(0, null));
				server.Reply(E_PROTOCOL.E_PROTOCOL_GUSER_NAME_REGIST, NameReply(0, "Nobu"));
				server.Reply(E_PROTOCOL.E_PROTOCOL_SET_SCRIPTFLAG, FlagsReply(7));

				controller.ChangeSceneDirect(GameController.GameScene.Menu);
				EnterName("Nobu");
				TestGame.RunUntil(() => ScriptObjectMain.Instance != null && ScriptObjectMain.Instance.GetTalkWindowNoCreate() != null);
				EngineHost.Frame(0.5f);
				Assert.True(controller.IsSceneNow(GameController.GameScene.Menu));
				Assert.Equal(BGM_PACK_ID.Title, SoundManager.Instance.GetNowBGM());
				Assert.Equal(0, ScriptController.Instance.GetScriptParam("Count").nValue);
				Assert.NotNull(ScriptObjectMain.Instance.GetObjectFromName("Mark").GetComponent<ScriptTutorialFocus>());
				ScriptObjectMain.Instance.OnClickFade();
				TestGame.RunUntil(() => !ScriptController.Instance.isExecuting && controller.IsSceneNow(GameController.GameScene.MenuHistory) && !controller.isChangingScene);

				Assert.Equal("Hello Nobu", ((StoryTalkHistoryData)ScriptController.Instance.m_cStoryTalkHistory[0]).szMessage);
				Assert.Equal(2, ScriptController.Instance.GetScriptParam("Count").nValue);
				Assert.False((bool)server.Requests(E_PROTOCOL.E_PROTOCOL_GUSER_NAME_REGIST)[0]["ac"]);
				Assert.Equal(7, (int)server.Requests(E_PROTOCOL.E_PROTOCOL_SET_SCRIPTFLAG)[0]["ids"][0]);
				Assert.True(GameData.Instance.scriptFlags.isSet(7));
				Assert.Empty(EngineHost.Exceptions);
			}
			finally
			{
				FontReader.Instance.fontSet[(int)FontType.Normal] = font;
			}
		}
	}

	const string Conditions = @"<SCRIPT ID=1>
	<CONDITION Scene=Menu>
	</CONDITION>
	<PROGRESS>
	</PROGRESS>
</SCRIPT>
<SCRIPT ID=2>
	<CONDITION Scene=Menu>
		<CONDITION ScriptClear=1>
		</CONDITION>
	</CONDITION>
	<PROGRESS>
	</PROGRESS>
</SCRIPT>
<SCRIPT ID=3>
	<CONDITION Or>
		<CONDITION Scene=Friend>
		</CONDITION>
		<CONDITION Not:Compare=Count,Less,3>
		</CONDITION>
	</CONDITION>
	<PROGRESS>
	</PROGRESS>
</SCRIPT>
<SCRIPT ID=4>
	<CONDITION ExecCase=BattleStage>
	</CONDITION>
	<PROGRESS>
	</PROGRESS>
</SCRIPT>
";

	// The first script in the list whose flag is unset and whose condition holds starts; And/Or/Not, scene, cleared
	// script and parameter conditions; a check for a moment on the screen (ExecCase) takes only scripts that name it.
	[Fact]
	public void TheFirstUnflaggedScriptWhoseConditionHoldsStarts()
	{
		TestGame.Reset();
		KeyValuePair<byte[], byte[]> compiled = Compile("story/s01", Conditions);
		new GameObject("ScriptController").AddComponent<ScriptController>();
		Load(compiled);
		GameData.Instance.scriptFlags = new GameFlags(1024);
		ScriptController sc = ScriptController.Instance;

		Assert.Equal(1, sc.CheckStart(GameController.GameScene.Menu, Tag_Condition.ExecCase.None).script.m_nID);
		GameData.Instance.scriptFlags.Set(1);
		Assert.Equal(2, sc.CheckStart(GameController.GameScene.Menu, Tag_Condition.ExecCase.None).script.m_nID);
		GameData.Instance.scriptFlags.Set(2);
		Assert.Null(sc.CheckStart(GameController.GameScene.Menu, Tag_Condition.ExecCase.None));
		Assert.Equal(3, sc.CheckStart(GameController.GameScene.Friend, Tag_Condition.ExecCase.None).script.m_nID);
		sc.GetScriptParam("Count").nValue = 3;
		Assert.Equal(3, sc.CheckStart(GameController.GameScene.Menu, Tag_Condition.ExecCase.None).script.m_nID);
		Assert.Equal(4, sc.CheckStart(GameController.GameScene.Menu, Tag_Condition.ExecCase.BattleStage).script.m_nID);
	}

	const string Flashback = @"<SCRIPT ID=11>
	<CONDITION Scene=Menu>
	</CONDITION>
	<PROGRESS Scene=Menu>
		<IF StoryFlashback=On>
			<TRUE>
				PARAM Seen,Add,1
			</TRUE>
		</IF>
	</PROGRESS>
</SCRIPT>
<SCRIPT ID=12>
	<PROGRESS Scene=Chronology>
		PARAM Seen,Add,10
		NEXT_SCENE Home
	</PROGRESS>
</SCRIPT>
";

	// The flashback plays the chosen (already seen) scripts in turn, saves no flag, and returns to the scene it
	// started from with the chapter it asked for.
	[Fact]
	public void FlashbackPlaysTheScriptsInTurnAndReturns()
	{
		TestGame.Reset();
		KeyValuePair<byte[], byte[]> compiled = Compile("story/s01", Flashback);
		GameController controller = MainScene();
		using (ReplyServer server = new ReplyServer())
		{
			Load(compiled);
			GameData.Instance.scriptFlags = new GameFlags(1024);
			GameData.Instance.scriptFlags.Set(11);
			GameData.Instance.scriptFlags.Set(12);
			controller.ChangeSceneDirect(GameController.GameScene.StoryFlashback);
			TestGame.RunUntil(() => controller.IsSceneNow(GameController.GameScene.StoryFlashback) && !controller.isChangingScene);

			controller.SceneReply_ExecStoryFlashback(new[] { 11, 12 }, 2);
			TestGame.RunUntil(() => ScriptController.Instance.isExecuting);
			TestGame.RunUntil(() => !ScriptController.Instance.isExecuting && controller.IsSceneNow(GameController.GameScene.StoryFlashback) && !controller.isChangingScene);

			Assert.Equal(11, ScriptController.Instance.GetScriptParam("Seen").nValue);
			Assert.Equal(2, controller.storyFlashbackBackCapter);
			Assert.False(ScriptController.Instance.m_isFlashback);
			Assert.Empty(server.Requests(E_PROTOCOL.E_PROTOCOL_SET_SCRIPTFLAG));
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	const string Tutorial = @"<SCRIPT ID=5>
	<CONDITION Scene=Menu>
	</CONDITION>
	<PROGRESS Scene=Menu>
		SKIP On
		WAIT PushButton=Button_Next
		PARAM Count,Add,1
		NEXT_SCENE MenuHistory
	</PROGRESS>
</SCRIPT>
";

	// Skipping the whole tutorial (P113) takes the server's game data, leaves the rest of the script unshown but
	// its next scene in force, and the script still ends as usual (its flag saved).
	[Fact]
	public void SkippingTheTutorialJumpsToTheScriptsNextScene()
	{
		TestGame.Reset();
		KeyValuePair<byte[], byte[]> compiled = Compile("story/s01", Tutorial);
		GameController controller = MainScene();
		using (ReplyServer server = new ReplyServer())
		{
			Load(compiled);
			GameData.Instance.scriptFlags = new GameFlags(1024);
			GameData.Instance.selfData.name = "Nobu";
			server.Reply(E_PROTOCOL.E_PROTOCOL_SKIP_TUTORIAL, FlagsReply(8, 12));
			server.Reply(E_PROTOCOL.E_PROTOCOL_SET_SCRIPTFLAG, FlagsReply(5, 8, 12));
			controller.ChangeSceneDirect(GameController.GameScene.Menu);
			TestGame.RunUntil(() => ScriptObjectMain.Instance != null && ScriptObjectMain.Instance.GetObjectFromName("Skip") != null);

			ScriptObjectMain.Instance.GetObjectFromName("Skip").SendMessage("OnPushButton", "Skip");
			Assert.StartsWith("会話をスキップします", TestUI.Press("Other"));
			Assert.StartsWith("チュートリアルを全スキップ", TestUI.Press("Decide"));
			TestGame.RunUntil(() => !ScriptController.Instance.isExecuting && controller.IsSceneNow(GameController.GameScene.MenuHistory) && !controller.isChangingScene);

			Assert.Single(server.Requests(E_PROTOCOL.E_PROTOCOL_SKIP_TUTORIAL));
			Assert.True(ProgressManager.IsTutorialFinished());
			Assert.False(GameWorkData.Instance.isSkipTutorial);
			Assert.Equal(0, ScriptController.Instance.GetScriptParam("Count").nValue);
			Assert.True(GameData.Instance.scriptFlags.isSet(5));
			Assert.Null(KTUIButton.szOnlyArrowedButton);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// The name box sends a name only once it is not blank, registers it (P46) only when the check (P45) accepts it,
	// and says why it refused; the name counts as entered only once registered.
	[Fact]
	public void NameEntryRegistersOnlyAnAcceptedName()
	{
		TestGame.Reset();
		MainScene();
		using (ReplyServer server = new ReplyServer())
		{
			server.Reply(E_PROTOCOL.E_PROTOCOL_GUSER_NAME_CHECK, NameReply(1, null));
			server.Reply(E_PROTOCOL.E_PROTOCOL_GUSER_NAME_CHECK, NameReply(0, null));
			server.Reply(E_PROTOCOL.E_PROTOCOL_GUSER_NAME_REGIST, NameReply(1, null));
			server.Reply(E_PROTOCOL.E_PROTOCOL_GUSER_NAME_CHECK, NameReply(0, null));
			server.Reply(E_PROTOCOL.E_PROTOCOL_GUSER_NAME_REGIST, NameReply(0, "Nobu"));
			ScriptInputBox box = (UnityEngine.Object.Instantiate(ScriptController.Instance.objectTutorialInputBox) as GameObject).GetComponent<ScriptInputBox>();
			box.DispStart(string.Empty);

			EnterName("   ");
			EngineHost.Frame(0.1f);
			Assert.Empty(server.Requests(E_PROTOCOL.E_PROTOCOL_GUSER_NAME_CHECK));
			EnterName("Bad");
			Assert.StartsWith("その名前は入力できません", TestUI.Press());
			EnterName("Nobu");
			Assert.StartsWith("名前登録に失敗しました", TestUI.Press());
			Assert.Equal(string.Empty, box.strInputName);
			EnterName("Nobu");
			TestGame.RunUntil(() => box.strInputName != string.Empty);

			Assert.Equal("Nobu", box.strInputName);
			Assert.Equal("Nobu", GameData.Instance.selfData.name);
			Assert.Single(server.Requests(E_PROTOCOL.E_PROTOCOL_GUSER_NAME_CHECK), r => (string)r["strName"] == "Bad");
			Assert.Equal(2, server.Requests(E_PROTOCOL.E_PROTOCOL_GUSER_NAME_REGIST).Count);
		}
	}

	// ---- support ----

	// Compiles script text as the editor does (ScriptAnalizer.Convert runs only in the editor in debug mode):
	// returns the index (__Scripts) and the script file.
	static KeyValuePair<byte[], byte[]> Compile(string name, string text)
	{
		string project = EngineHost.PersistentDataPath + "-editor";
		Directory.CreateDirectory(Path.Combine(project, "Project", "Assets"));
		Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(project, "TutorialScript", name)));
		File.WriteAllText(Path.Combine(project, "TutorialScript", name + ".sc8"), text);
		Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(project, "Server", "c_data_work", "t", "Script", name)));
		EngineHost.Platform = RuntimePlatform.WindowsEditor;
		EngineHost.DataPath = Path.Combine(project, "Project", "Assets");
		DataRW index = DataRW.CreateWriter();
		bool ok = new ScriptAnalizer().Convert(name, "t", index);
		EngineHost.Platform = RuntimePlatform.Android;
		EngineHost.DataPath = null;
		Assert.True(ok);
		int length;
		byte[] buffer = index.GetBinary(out length);
		byte[] list = new byte[length];
		Array.Copy(buffer, list, length);
		return new KeyValuePair<byte[], byte[]>(list, File.ReadAllBytes(Path.Combine(project, "Server", "c_data_work", "t", "Script", name + ".bytes")));
	}

	// The script archive as the data download hands it to ScriptController: the index and each script under its path.
	static void Load(KeyValuePair<byte[], byte[]> compiled, string name = "story/s01")
	{
		MemoryStream ms = new MemoryStream();
		using (ZipOutputStream zip = new ZipOutputStream(ms) { IsStreamOwner = false })
		{
			zip.PutNextEntry(new ZipEntry("__Scripts"));
			zip.Write(compiled.Key, 0, compiled.Key.Length);
			zip.PutNextEntry(new ZipEntry(name));
			zip.Write(compiled.Value, 0, compiled.Value.Length);
		}
		ScriptController.Instance.Reload(new ZipData(ms.ToArray(), "SCRIPT_ARCHIVE_PASSWORD"));
	}

	// The main scene (TestUI) with what a script needs beside it: the objects outlive scene loads as the scene's do,
	// the BGM reader, and the script runtime's prefabs (talk window, name box, skip button and its fade).
	static GameController MainScene()
	{
		GameController controller = TestGame.StartController();
		controller.debugMode = false;
		CachedData.InitInstance();
		TestUI.Start().yesNoOtherObject = TestUI.Dialog<KTUIYesNo>("YesNoOther");
		new GameObject("BGMReader").AddComponent<BGMReader>();
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			UnityEngine.Object.DontDestroyOnLoad(t.gameObject);
		}
		ScriptController script = ScriptController.Instance;
		script.objectTalkWin = EngineHost.Prefab("TalkWin", go =>
		{
			GameObject text = Child(go, "Text");
			text.AddComponent<MeshFilter>();
			text.AddComponent<MeshRenderer>();
			text.AddComponent<KTUIDrawFont>();
			go.AddComponent<ScriptTalkWin>().objectText = text;
		});
		script.objectTutorialInputBox = EngineHost.Prefab("InputBox", go =>
		{
			ScriptInputBox box = go.AddComponent<ScriptInputBox>();
			box.objectText1 = Child(go, "Text1");
			box.objectText2 = Child(go, "Text2");
			box.objInputBox = Child(go, "InputBox");
			box.objInputBox.AddComponent<KTUIEditBox>();
			Child(go, "Button_Decide").AddComponent<KTUIButton>();
		});
		script.objectSkipButton = EngineHost.Prefab("SkipButton", go => go.AddComponent<ScriptSkipButton>());
		script.objectSkipFadeOut = EngineHost.Prefab("SkipFadeOut", go => { go.AddComponent<MeshRenderer>(); go.AddComponent<KTUISimpleColor>(); });
		return controller;
	}

	// Types a name into the name box open now and presses its decide button.
	static ScriptInputBox EnterName(string name)
	{
		ScriptInputBox box = null;
		TestGame.RunUntil(() => (box = UnityEngine.Object.FindObjectOfType<ScriptInputBox>()) != null);
		box.objInputBox.GetComponent<KTUIEditBox>().text = name;
		box.OnPushButton("Button_Decide");
		return box;
	}

	// P45/P46's reply: the result (0: accepted) and, when registered, the player's data with the name.
	static string NameReply(int result, string name)
	{
		GameData.NetworkData gd = new GameData.NetworkData();
		if (name != null)
		{
			gd.slf = new SelfData.NetworkData { nm = name, lv = 1 };
		}
		return JsonMapper.ToJson(new NetworkReceiveData_UserNameRegist { errorCode = 0, result = result, gd = gd });
	}

	// P3's (or P113's) reply: the game data with these script flags set, as the server keeps them.
	static string FlagsReply(params int[] ids)
	{
		GameFlags flags = new GameFlags(1024);
		foreach (int id in ids)
		{
			flags.Set(id);
		}
		GameData.NetworkData gd = new GameData.NetworkData();
		gd.scf = flags.CreateSendData() as GameFlags.NetworkData;
		return JsonMapper.ToJson(new NetworkRecieveData_SetScriptFlag { errorCode = 0, gd = gd });
	}
}
