using System.Collections.Generic;
using UnityEngine;
using Xunit;

// J1: the platform shell: scene changes by name with the screens' leave hooks, the error path back to the title,
// the back key's quit dialog, the render target's size, the resume after a pause and the launch URL's parameters.
public class SceneFlowTests
{
	// A screen that saves the game data on leaving, as the equipment screen does.
	sealed class SaveOnLeave : ExMonoBehaviour
	{
		protected override void OnAwake()
		{
			base.OnAwake();
			Hook_ChangeScene();
		}

		public override ChangeSceneResult OnChangeScene() { return ChangeSceneResult_SaveGameData(true); }
	}

	// The scenes loaded by these names, in order.
	internal static List<string> Scenes(params string[] names)
	{
		var loaded = new List<string>();
		foreach (string name in names)
		{
			string scene = name;
			EngineHost.RegisterScene(scene, () => loaded.Add(scene));
		}
		return loaded;
	}

	static void Settle(GameController gc) { TestGame.RunUntil(() => !gc.isChangingScene && gc.fadeOut.isFinish); }

	// ChangeScene loads the scene GetSceneName names, once at a time, not the scene already shown unless forced,
	// nothing for a scene without a name; a screen's leave hook may stop it. An error goes to the title with its
	// message, the title suffix and the code, or just the message on the title.
	[Fact]
	public void ScenesChangeByNameAndAnErrorGoesBackToTheTitle()
	{
		using (ReplyServer server = Replies.Start())
		{
			List<string> loaded = Scenes("Menu", "Home", "Title");
			GameController gc = GameController.Instance;
			gc.ChangeScene(GameController.GameScene.Menu);
			gc.ChangeScene(GameController.GameScene.Home);
			Settle(gc);
			gc.ChangeScene(GameController.GameScene.Menu);
			gc.ChangeScene(GameController.GameScene.GameStart);
			Settle(gc);
			Assert.Equal(new[] { "Menu" }, loaded);
			Assert.Equal(GameController.GameScene.Menu, gc.scene);
			gc.ChangeScene(GameController.GameScene.Menu, true);
			Settle(gc);
			Assert.Equal(new[] { "Menu", "Menu" }, loaded);

			// The equipment scene saves on leaving (P4): saved, the change goes on; refused, the error dialog, then the
			// title.
			EngineHost.RegisterScene("SetupCorps", () => { loaded.Add("SetupCorps"); new GameObject("Screen").AddComponent<SaveOnLeave>(); });
			server.Reply(E_PROTOCOL.E_PROTOCOL_DEBUG, "{'errorCode':0}");
			foreach (GameController.GameScene scene in new[] { GameController.GameScene.SetupCorps, GameController.GameScene.Home, GameController.GameScene.SetupCorps })
			{
				gc.ChangeScene(scene);
				Settle(gc);
			}
			gc.ChangeScene(GameController.GameScene.Home);
			Assert.Equal("エラーが発生しました。\nタイトル画面に戻ります。\nエラーコード:42", TestUI.Press("Window"));
			Settle(gc);
			Assert.Equal(new[] { "Menu", "Menu", "SetupCorps", "Home", "SetupCorps", "Title" }, loaded);
			Assert.Equal(2, server.Requests(E_PROTOCOL.E_PROTOCOL_DEBUG).Count);

			// On the title an error only tells; maintenance and a client too old always go to the title without the
			// suffix, the second opening the store page after its dialog.
			gc.SceneReply_Error_GotoTitle(E_ERROR.DB_ERROR);
			Assert.Equal("エラーが発生しました。", TestUI.Press("Window"));
			gc.ChangeScene(GameController.GameScene.Menu);
			Settle(gc);
			gc.SceneReply_Error_GotoTitle(E_ERROR.MAINTENANCE);
			Assert.StartsWith("現在、メンテナンス中です。", TestUI.Press("Window"));
			Settle(gc);
			gc.ChangeScene(GameController.GameScene.Menu);
			Settle(gc);
			gc.SceneReply_Error_GotoTitle((int)E_ERROR.NEED_UPDATE_CLIENT);
			Assert.Equal("このバージョンのアプリでは接続できません。\nアプリのバージョンアップを行ってください。", TestUI.Press("Window"));
			Settle(gc);
			Assert.Equal(new[] { "Menu", "Menu", "SetupCorps", "Home", "SetupCorps", "Title", "Menu", "Title", "Menu", "Title" }, loaded);
			Assert.Equal(new[] { WebAddress.ApplicationDownloadPage }, EngineHost.OpenedUrls);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// A device's controller (not the test mode): the back key (Escape) asks to quit, once per press, and the render
	// target follows the screen (1080x1920 gives 959x1704, 1536x2048 gives 1080x1440).
	[Fact]
	public void TheBackKeyAsksToQuitAndTheRenderTargetFollowsTheScreen()
	{
		TestGame.Reset();
		EngineHost.SetScreenSize(1080, 1920);
		bool testMode = GameController.isAutoTest, ready = GameController.isReadyLoadResourceManager;
		// The first scene (the notice) holds the start back: nothing but the controller's frames run.
		GameController.isAutoTest = false;
		GameController.isReadyLoadResourceManager = false;
		try
		{
			GameObject go = new GameObject("GameController");
			go.SetActive(false);
			GameController gc = go.AddComponent<GameController>();
			gc.debugMode = false;
			go.SetActive(true);
			TestUI.Start();
			Assert.Equal(new[] { 959, 1704 }, new[] { gc.GetDefaultTargetTexture().width, gc.GetDefaultTargetTexture().height });
			EngineHost.SetScreenSize(1536, 2048);
			EngineHost.Frame(0f);
			Assert.Equal(new[] { 1080, 1440 }, new[] { gc.GetDefaultTargetTexture().width, gc.GetDefaultTargetTexture().height });

			Input.heldKeys.Add(KeyCode.Escape);
			EngineHost.Frame(0f);
			EngineHost.Frame(0f);
			Assert.Equal("ゲームを終了します。\nよろしいですか？", TestUI.Press("Cancel"));
			Assert.Null(TestUI.Dialog());
			Assert.False(EngineHost.QuitRequested);
			Input.heldKeys.Clear();
			EngineHost.Frame(0f);
			Input.heldKeys.Add(KeyCode.Escape);
			EngineHost.Frame(0f);
			TestUI.Press("Decide");
			Assert.True(EngineHost.QuitRequested);
			Assert.Empty(EngineHost.Exceptions);
		}
		finally
		{
			Input.heldKeys.Clear();
			GameController.isAutoTest = testMode;
			GameController.isReadyLoadResourceManager = ready;
		}
	}

	// The first scene (the notice) shows its page, then fades it out through its own panel: to black, not white.
	[Fact]
	public void TheNoticeFadesOutToBlack()
	{
		using (Replies.Start())
		{
			GameObject go = new GameObject("GameNotice");
			go.SetActive(false);
			go.AddComponent<Camera>();
			GameNoticeMain notice = go.AddComponent<GameNoticeMain>();
			notice.fade = TestParts.Child(go, "Fade").AddComponent<KTUIFadeOut>();
			notice.objShowList = new[] { TestParts.Child(go, "Logo"), TestParts.Child(go, "Notice") };
			go.SetActive(true);
			TestGame.RunUntil(() => notice.fade.isFadeOut && notice.fade.isFinish);
			Assert.Equal(Color.black, notice.fade.color);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// Back from a pause a logged-in player's self data is fetched again (P1: self, emergency reports); not logged in,
	// nothing. The launch URL's key=value pairs are kept ("a=b=c" is not one); a friend code is taken once a scene
	// is shown and the friend menu is open, and dropped while it is closed.
	[Fact]
	public void ResumeRefetchesAndTheLaunchUrlIsRead()
	{
		// Script flag 1: the friend menu is open.
		using (ReplyServer server = Replies.Start("{" + Replies.Self("'crt':5") + ",'scf':{'fg':'Ag=='}}"))
		{
			GameController gc = GameController.Instance;
			gc.gameObject.SendMessage("OnApplicationPause", false);
			EngineHost.Frame(0f);
			Assert.Empty(server.Requests(E_PROTOCOL.E_PROTOCOL_GETDATA));
			gc.isLogin = true;
			server.Reply(E_PROTOCOL.E_PROTOCOL_GETDATA, "{'errorCode':0,'gd':{" + Replies.Self("'crt':77") + "}}");
			gc.gameObject.SendMessage("OnApplicationPause", true);
			gc.gameObject.SendMessage("OnApplicationPause", false);
			TestGame.RunUntil(() => GameData.Instance.selfData.nCredit == 77);
			Assert.Equal("[\"sl\",\"er\"]", server.Requests(E_PROTOCOL.E_PROTOCOL_GETDATA)[0]["getList"].ToJson());

			GameController.urlParams.Clear();
			List<string> loaded = Scenes("Menu");
			gc.ChangeScene(GameController.GameScene.Menu);
			gc.gameObject.SendMessage("OnGetURLParam", "nobu201x://frd=12345&x=a=b&y=2#top");
			Assert.Equal("12345", GameController.urlParams["frd"]);
			Settle(gc);
			gc.gameObject.SendMessage("OnGetURLParam", "y=3");
			Assert.False(GameController.urlParams.ContainsKey("frd"));
			Assert.False(GameController.urlParams.ContainsKey("x"));
			Assert.Equal("3", GameController.urlParams["y"]);
			GameData.Instance.scriptFlags = new GameFlags(0);
			gc.gameObject.SendMessage("OnGetURLParam", "intent://frd=999");
			Assert.False(GameController.urlParams.ContainsKey("frd"));
			GameController.urlParams.Clear();
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
