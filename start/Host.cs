// Plays Unity's part for the game: builds what each scene holds (the game's own classes, with the fields the
// scene would set; missing art is a blank placeholder), runs the frame loop, hands the player's taps to the
// handlers the engine would call, and prints what happens until the flow rests in Home or stops.
//   Start [--port N] [--data DIR] [--cert FILE] [--server [--state FILE]] [--timeout SECONDS]
//   --port    the server stand-in's port (default 8642, as src/Resources/Conf/ReleaseServer.txt has it; the start
//             writes the port into that file beside its build, the only settings file the Android build reads)
//   --data    the device's persistent-data folder (default ./persistent): a second start with it is the same user
//   --cert    the server's certificate (PEM; default the server stand-in's own default file), trusted for https
//   --server  host the server stand-in in this process (on --port; 0 takes a free one), its users kept in
//             --state (default DIR-server.json, beside the device's folder, which the game's cache clearing empties)
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;

namespace Start
{
	public static class Host
	{
		public static int Main(string[] args)
		{
			int port = GameServer.Program.DefaultPort;
			string data = "persistent", cert = Path.Combine(Path.GetTempPath(), "gameserver-127.0.0.1.pem"), state = null;
			bool server = false;
			float timeout = 300f;
			for (int i = 0; i < args.Length; i++)
			{
				string next = i + 1 < args.Length ? args[i + 1] : null;
				if (args[i] == "--port" && next != null && int.TryParse(next, out port)) i++;
				else if (args[i] == "--data" && next != null) { data = next; i++; }
				else if (args[i] == "--cert" && next != null) { cert = next; i++; }
				else if (args[i] == "--state" && next != null) { state = next; i++; }
				else if (args[i] == "--timeout" && next != null && float.TryParse(next, out timeout)) i++;
				else if (args[i] == "--server") server = true;
				else
				{
					Console.Error.WriteLine("usage: Start [--port N] [--data DIR] [--cert FILE] [--server [--state FILE]] [--timeout SECONDS]");
					return 2;
				}
			}
			data = Path.GetFullPath(data);
			Directory.CreateDirectory(data);
			GameServer.HttpServer hosted = server ? GameServer.Program.Start(port, state ?? data + "-server.json", cert) : null;
			using (hosted)
			{
				if (hosted != null)
				{
					port = hosted.Port;
					Console.WriteLine("[start] server stand-in on 127.0.0.1:" + port);
				}
				string stop = Run(port, data, cert, timeout);
				if (stop == null && EngineHost.Exceptions.Count > 0) stop = "Home reached with " + EngineHost.Exceptions.Count + " exceptions (above)";
				Console.WriteLine("[start] " + (stop ?? "the game rests in Home as user " + NetConf.UserID));
				return stop == null ? 0 : 1;
			}
		}

		// One start of the game, as the device runs it; null when it rests in Home, else why it stopped.
		static string Run(int port, string persistentDataPath, string certPath, float timeoutSeconds)
		{
			EngineHost.PersistentDataPath = persistentDataPath;
			WriteServerSettings(port);
			var trusted = new X509Certificate2Collection();
			if (File.Exists(certPath)) trusted.ImportFromPemFile(certPath);
			foreach (X509Certificate2 c in trusted) EngineHost.TrustCertificate(c);

			EngineHost.RegisterScene("GameNotice", GameNotice);
			EngineHost.RegisterScene("MainScene", MainScene);
			EngineHost.RegisterScene("MainSceneResources", MainSceneResources);
			EngineHost.RegisterScene("Title", Title);
			EngineHost.RegisterScene("GameDataLoad", GameDataLoad);
			EngineHost.RegisterScene("Home", Home);
			// The first scene is the notice: KTLogoScene waits on a load held back from activating, which never ends.
			EngineHost.LoadFirstScene("GameNotice");
			var player = new Player();
			while (Time.time < timeoutSeconds)
			{
				EngineHost.Frame(1f / 30f);
				string stop = player.Play();
				if (stop != null) return stop == "Home" ? null : stop;
			}
			GameController gc = GameController.Instance;
			return "timed out after " + timeoutSeconds + " s in scene " + (gc == null ? "(none)" : gc.sceneWithNext + (gc.isChangingScene ? " (changing)" : ""));
		}

		static void WriteServerSettings(int port)
		{
			string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Conf", "ReleaseServer.txt");
			string text = "URL=http://127.0.0.1:" + port + "/PHP/controllers/network_server.php\nINFO_URL=http://127.0.0.1:" + port + "/html/\nVERSION=1.0.0\n";
			if (File.ReadAllText(path) != text) File.WriteAllText(path, text);
		}

		// ---- the scenes ----

		static void GameNotice()
		{
			Console.WriteLine("[start] load scene GameNotice");
			GameObject root = Camera("GameNotice");
			var notice = root.AddComponent<GameNoticeMain>();
			notice.fade = Child(root, "Fade").AddComponent<KTUIFadeOut>();
			notice.objShowList = new[] { Child(root, "Logo", false), Child(root, "Notice", false) };
		}

		static void MainScene()
		{
			Console.WriteLine("[start] load scene MainScene");
			GameObject root = Camera("UIRoot");
			var ui = root.AddComponent<KTUIRoot>();
			ui.processingFade = Child(root, "ProcessingFade", false);
			ui.processingFade.AddComponent<MeshRenderer>();
			ui.processingFade.AddComponent<KTUIFade>();
			ui.processingText = Child(root, "ProcessingText", false);
			ui.processingPercent = Child(root, "ProcessingPercent", false);
			ui.yesNoObject = Dialog("YesNo", true);
			ui.msgPopupObject = Dialog("MessagePopup", false);
			ui.msgPopupLObject = Dialog("MessagePopupL", false);

			var gc = Child(root, "GameController").AddComponent<GameController>();
			gc.debugMode = false;
			gc.fadeOut = Child(root, "FadeOut").AddComponent<KTUIFadeOut>();
			gc.commonMenu_TopBar = Child(root, "CommonTopBar", false);
			gc.commonMenu_TopBar.AddComponent<CommonTopBar>();
			gc.commonMenu_BottomMenu = Child(root, "CommonMenu", false);
			gc.commonMenu_BottomMenu.AddComponent<CommonMenu>();
			gc.objectMapParent = Child(root, "Map");
			gc.objectMapDispParent = Child(gc.objectMapParent, "MapDisp");
			gc.objectFullScreenEffectParent = Child(root, "FullScreenEffect");
			gc.mapSwitcher = gc.objectMapParent.AddComponent<MapSwitcher>();
			gc.mapSwitcher.objLargeMap = Child(gc.objectMapDispParent, "LargeMap");
			gc.mapSwitcher.objLargeMap.AddComponent<SpriteRenderer>();

			GameObject mouse = Camera("MouseManager");
			mouse.transform.parent = root.transform;
			var plane = Child(mouse, "InputPlane").AddComponent<MouseManager_InputPlane>();
			plane.parentCamera = mouse.AddComponent<MouseManager>();
			mouse.GetComponent<MouseManager>().inputPlane = plane;
			GameObject sound = Child(root, "SoundManager");
			sound.tag = "SoundManager";
			sound.AddComponent<SoundManager>().SE = Blanks<AudioClip>((int)SE_ID.NUM);
			Camera("CameraMain").AddComponent<CameraMain>();
			Blank(Child(root, "ScriptController").AddComponent<ScriptController>());

			var sprites = new GameObject("SpriteCorrecter").AddComponent<SpriteCorrecter>();
			sprites.sprites = new[] { Named("White"), Named("Particle00") };
			var icons = new List<SpriteCorrecter.IconSprite>();
			foreach (SpriteCorrecter.SpriteID id in Enum.GetValues(typeof(SpriteCorrecter.SpriteID)))
				icons.Add(new SpriteCorrecter.IconSprite { id = id, sprite = EngineHost.Placeholder<Sprite>(id.ToString()) });
			sprites.spriteIcons = icons.ToArray();
			sprites.spriteMBannerNumber = Blanks<Sprite>(10);
			sprites.spriteSBannerNumber = Blanks<Sprite>(10);
			sprites.spriteSPBannerNumber = Blanks<Sprite>(10);
			sprites.spriteMBannerWeek = Blanks<Sprite>(7);
			sprites.spriteSBannerWeek = Blanks<Sprite>(7);
			sprites.spriteActionIcon = Blanks<Sprite>(Enum.GetValues(typeof(SpriteCorrecter.ActionType)).Length);
			sprites.spriteActionIconRed = Blanks<Sprite>(sprites.spriteActionIcon.Length);
			sprites.spriteBattleRank = Blanks<Sprite>((int)BattleRank.S + 1);
			sprites.spriteExpeditionEval = Blanks<Sprite>((int)BattleRank.S + 1);
			sprites.materials = Blanks<Material>(Enum.GetValues(typeof(SpriteCorrecter.MaterialID)).Length);
			sprites.textures = Blanks<Texture2D>(Enum.GetValues(typeof(SpriteCorrecter.TextureID)).Length);
			// The prefabs the game takes from the corrector, each with the game's component its callers look for.
			var prefabs = sprites.gameObject.AddComponent<PrefabCorrector>();
			prefabs.prefabs = new GameObject[Enum.GetValues(typeof(SpriteCorrecter.Prefab)).Length];
			for (int i = 0; i < prefabs.prefabs.Length; i++)
				prefabs.prefabs[i] = EngineHost.Prefab(((SpriteCorrecter.Prefab)i).ToString(), CorrectorPrefab);
			sprites.prefabCorrector = prefabs;
		}

		static void CorrectorPrefab(GameObject go)
		{
			switch ((SpriteCorrecter.Prefab)Enum.Parse(typeof(SpriteCorrecter.Prefab), go.name))
			{
			case SpriteCorrecter.Prefab.ScrollBar:
				var bar = go.AddComponent<KTUIScrollBar>();
				bar.scriptBar = Mesh(bar.objBar = Child(go, "Bar")).AddComponent<KTUIDrawWindow>();
				bar.scriptBase = Mesh(bar.objBase = Child(go, "Base")).AddComponent<KTUIDrawWindow>();
				break;
			case SpriteCorrecter.Prefab.WebView: go.AddComponent<WebViewWindow>(); break;
			case SpriteCorrecter.Prefab.SponsorDetail: go.AddComponent<SponsorDetail>(); break;
			case SpriteCorrecter.Prefab.SceneMenuRoot: go.AddComponent<SceneMenuRoot>(); break;
			}
		}

		static void MainSceneResources()
		{
			Console.WriteLine("[start] load scene MainSceneResources");
			var root = new GameObject("MainSceneResources");
			root.AddComponent<ResourceManager>();
			Type[] readers = {
				typeof(SpriteEffectReader), typeof(SpriteEffect2Reader), typeof(SponsorLogoReader), typeof(MapReader),
				typeof(BGMReader), typeof(SEReader), typeof(FaceReader), typeof(LargeFaceReader), typeof(ItemIconReader),
				typeof(BannerImageReader), typeof(NewPlayerBonusBannerReader), typeof(EnemyReader), typeof(BattleBGReader),
				typeof(TorophyReader), typeof(TorophyThumbReader), typeof(SkillNameReader), typeof(WeaponNameReader),
				typeof(SearchImageReader), typeof(ScriptImageReader), typeof(GuideIconReader), typeof(DungeonStillReader),
				typeof(DungeonMapReader), typeof(CollaboMissionReader), typeof(ExcursionReader),
			};
			MethodInfo add = typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes);
			foreach (Type reader in readers)
				add.MakeGenericMethod(reader).Invoke(Child(root, reader.Name), null);
		}

		static void Title()
		{
			Console.WriteLine("[start] load scene Title");
			GameObject root = Camera("Title");
			var title = root.AddComponent<TitleMain>();
			title.objTopParent = Child(root, "Top");
			title.objTapHere = EngineHost.Prefab("TapHere");
			title.prefabLicenseNotice = EngineHost.Prefab("LicenseNotice", go => go.AddComponent<LicenseNotice>());
			title.prefabLicense = new Prefab { prefabSmartPhone = EngineHost.Prefab("SP_License", go =>
			{
				go.AddComponent<License>();
				Child(go, "Button_Agree").AddComponent<KTUIButton>();
				Child(go, "Button_Disagree").AddComponent<KTUIButton>();
				TextArea(go);
			}) };
			title.prefabBlacklist = new Prefab { prefabSmartPhone = EngineHost.Prefab("Blacklist", go =>
			{
				go.AddComponent<Blacklist>();
				Child(go, "Button_Close").AddComponent<KTUIButton>();
				TextArea(go);
			}) };
			title.prefabNotice = EngineHost.Prefab("Notice", go => go.AddComponent<Notice>());
		}

		static void GameDataLoad()
		{
			Console.WriteLine("[start] load scene GameDataLoad");
			Camera("GameDataLoad").AddComponent<GameDataLoadMain>();
		}

		static void Home()
		{
			Console.WriteLine("[start] load scene Home");
			GameObject root = Camera("Home");
			var home = root.AddComponent<HomeMain>();
			home.prefabCenterAnime = EngineHost.Prefab("CenterAnime");
			home.prefabCenterAnimeRipple0 = EngineHost.Prefab("Ripple0");
			home.prefabCenterAnimeRipple1 = EngineHost.Prefab("Ripple1");
			home.prefabCenterAnimeRipple2 = EngineHost.Prefab("Ripple2");
			home.mapRenderer = Child(root, "Map").AddComponent<KTUIDragMoveMap>();
			home.mapRenderer.moveObject = new GameObject[1];	// slot 0: GameController's map parent
			home.dungeonPointRoot = Child(root, "DungeonPoints").AddComponent<MapDungeonPointRoot>();
			GameObject overlay = Camera("OverlayUI");
			overlay.transform.parent = root.transform;
			home.overlayUIRoot = overlay.AddComponent<HomeOverlayUIRoot>();
			home.overlayUIRoot.objParent = Child(overlay, "Parent");
			home.overlayUIRoot.sceneTitle = string.Empty;
			home.objBunner = Child(root, "Banner");
			home.objGiftParent = Child(root, "Gift", false);
			home.objGiftNum = Child(home.objGiftParent, "Num");
			home.objMissionButton = Child(root, "Button_Mission", false);
			home.objMissionButton.AddComponent<KTUIButton>();
			home.buttonEmergencyReport = Child(root, "Button_EmergencyReport").AddComponent<KTUIButton>();
			home.objEmergencyReportRestTime = Child(root, "EmergencyReportRestTime");
			home.objEventParent = Child(root, "Event");
			home.objExpeditionParent = Child(root, "Expedition");
		}

		// ---- building blocks ----

		static GameObject Camera(string name)
		{
			var go = new GameObject(name);
			go.AddComponent<Camera>();
			return go;
		}

		// An object drawn as a mesh (the game's text, window and fade drawers build theirs on it).
		static GameObject Mesh(GameObject go)
		{
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			return go;
		}

		static GameObject Child(GameObject parent, string name, bool active = true)
		{
			var go = new GameObject(name);
			go.transform.parent = parent.transform;
			go.SetActive(active);
			return go;
		}

		// The yes/no and message windows: the game's KTUIYesNo with the parts it looks for (PartsRoot, the text).
		static GameObject Dialog(string name, bool isYesNo)
		{
			return EngineHost.Prefab(name, go =>
			{
				var dialog = go.AddComponent<KTUIYesNo>();
				GameObject parts = Child(go, "PartsRoot");
				Mesh(Child(parts, "Text")).AddComponent<KTUIDrawFontSetting>();
				if (isYesNo)
				{
					dialog.buttonYes = Child(parts, "Decide").AddComponent<KTUIButton>();
					dialog.buttonNo = Child(parts, "Cancel").AddComponent<KTUIButton>();
				}
			});
		}

		// The scrolling text of the licence and block-list windows: the game's text area on its list and the list's
		// range. (Without the font's glyph table no line is measured: the area keeps its default of no lines.)
		static void TextArea(GameObject window)
		{
			GameObject area = Child(window, "PCBrowser_TextArea");
			var list = Child(area, "List").AddComponent<KTUIList>();
			list.objectRange = Child(list.gameObject, "Range");
			list.objectRange.AddComponent<MeshRenderer>();
			area.AddComponent<PCBrowserTextArea>().list = list;
		}

		// Every art and prefab field of a component as blank ones (named after the field).
		static void Blank(Component c)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
			{
				if (f.GetValue(c) != null) continue;
				if (f.FieldType == typeof(GameObject)) f.SetValue(c, EngineHost.Prefab(f.Name));
				else if (f.FieldType == typeof(Sprite)) f.SetValue(c, EngineHost.Placeholder<Sprite>(f.Name));
				else if (f.FieldType == typeof(Material)) f.SetValue(c, EngineHost.Placeholder<Material>(f.Name));
			}
		}

		static T[] Blanks<T>(int count) where T : UnityEngine.Object
		{
			var list = new T[count];
			for (int i = 0; i < count; i++) list[i] = EngineHost.Placeholder<T>(typeof(T).Name + i);
			return list;
		}

		static CorrectedSprite Named(string name)
		{
			return new CorrectedSprite { name = name, sprite = EngineHost.Placeholder<Sprite>(name) };
		}

		// ---- the player ----

		// Taps what a player taps on the way to Home: the title, the licence notice, the licence's agree once its
		// text has come, the news window's close and each message window; prints each scene change.
		sealed class Player
		{
			GameController.GameScene m_Scene = GameController.GameScene.None;
			bool m_TitleTapped, m_LeftTitle;
			float m_HomeSince = -1f;
			// A window is tapped once, on a frame after the one it appeared on (when it has started).
			readonly HashSet<UnityEngine.Object> m_Seen = new HashSet<UnityEngine.Object>();
			readonly HashSet<UnityEngine.Object> m_Tapped = new HashSet<UnityEngine.Object>();

			public string Play()
			{
				GameController gc = GameController.Instance;
				if (gc == null) return null;
				if (gc.sceneWithNext != m_Scene)
				{
					m_Scene = gc.sceneWithNext;
					Console.WriteLine("[start] scene change -> " + m_Scene);
				}
				Press<LicenseNotice>(w => "Back");
				Press<License>(w => w.gameObject.FindFromNameInChild("Button_Agree").GetComponent<KTUIButton>().enable ? "Button_Agree" : null);
				Press<Notice>(w => "Close");
				Press<KTUIYesNo>(w => w.isYesNo ? "Decide" : "Window");
				if (gc.isChangingScene)
				{
					m_HomeSince = -1f;
					return null;
				}
				if (gc.scene == GameController.GameScene.Title)
				{
					if (m_LeftTitle) return "back at the title";
					TitleMain title = UnityEngine.Object.FindObjectOfType<TitleMain>();
					if (!m_TitleTapped && title != null && gc.fadeOut.isFinish)
					{
						m_TitleTapped = true;
						Tap(title.gameObject, "TitleBack", "");
					}
				}
				else if (gc.scene != GameController.GameScene.None) m_LeftTitle = true;

				if (gc.scene == GameController.GameScene.Home && HomeMain.Instance != null)
				{
					if (m_HomeSince < 0f) m_HomeSince = Time.time;
					else if (Time.time - m_HomeSince >= 2f) return "Home";
				}
				return null;
			}

			void Press<T>(Func<T, string> button) where T : Component
			{
				foreach (T window in UnityEngine.Object.FindObjectsOfType<T>())
				{
					if (m_Seen.Add(window) || m_Tapped.Contains(window)) continue;
					string name = button(window);
					if (name == null) continue;
					m_Tapped.Add(window);
					var dialog = window as KTUIYesNo;
					Tap(window.gameObject, name, dialog != null ? " (\"" + dialog.text.Replace("\n", " ") + "\")" : "");
				}
			}

			static void Tap(GameObject target, string button, string text)
			{
				Console.WriteLine("[start] tap " + target.name + " / " + button + text);
				target.SendMessage("OnPushButton", button);
			}
		}
	}
}
