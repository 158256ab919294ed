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
			EngineHost.RegisterScene("LoginBonus", LoginBonus);
			EngineHost.RegisterScene("Home", Home);
			// The first scene is the notice, which loads MainScene itself.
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

			Sprites();
		}

		// The sprite corrector with the main scene's icons, art and prefabs (each with the game's component its callers look for).
		public static SpriteCorrecter Sprites()
		{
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
			sprites.spriteStoneAnimeS = Blanks<Sprite>(4);
			sprites.spriteStoneAnimeSS = Blanks<Sprite>(4);
			sprites.spriteActionIcon = Blanks<Sprite>(Enum.GetValues(typeof(SpriteCorrecter.ActionType)).Length);
			sprites.spriteActionIconRed = Blanks<Sprite>(sprites.spriteActionIcon.Length);
			sprites.spriteBattleRank = Blanks<Sprite>((int)BattleRank.S + 1);
			sprites.spriteBattleWeaponIcon = Blanks<Sprite>(3);
			sprites.spriteEnemyRaceIcon = Blanks<Sprite>(2);
			sprites.spriteExpeditionEval = Blanks<Sprite>((int)BattleRank.S + 1);
			sprites.spriteRankMatchRank = Blanks<Sprite>(10);
			sprites.materials = Blanks<Material>(Enum.GetValues(typeof(SpriteCorrecter.MaterialID)).Length);
			sprites.textures = Blanks<Texture2D>(Enum.GetValues(typeof(SpriteCorrecter.TextureID)).Length);
			// The prefabs the game takes from the corrector, each with the game's component its callers look for.
			var prefabs = sprites.gameObject.AddComponent<PrefabCorrector>();
			prefabs.prefabs = new GameObject[Enum.GetValues(typeof(SpriteCorrecter.Prefab)).Length];
			for (int i = 0; i < prefabs.prefabs.Length; i++)
				prefabs.prefabs[i] = EngineHost.Prefab(((SpriteCorrecter.Prefab)i).ToString(), CorrectorPrefab);
			sprites.prefabCorrector = prefabs;
			return sprites;
		}

		static void CorrectorPrefab(GameObject go)
		{
			switch ((SpriteCorrecter.Prefab)Enum.Parse(typeof(SpriteCorrecter.Prefab), go.name))
			{
			case SpriteCorrecter.Prefab.ScrollBar:
				var bar = go.AddComponent<KTUIScrollBar>();
				bar.scriptBar = Mesh(bar.objBar = Child(go, "Bar")).AddComponent<KTUIDrawWindow>();
				bar.scriptBase = Mesh(bar.objBase = Child(go, "Base")).AddComponent<KTUIDrawWindow>();
				bar.scriptBar.sprite = bar.scriptBase.sprite = WindowArt();
				break;
			case SpriteCorrecter.Prefab.WebView: go.AddComponent<WebViewWindow>(); break;
			case SpriteCorrecter.Prefab.SponsorDetail: go.AddComponent<SponsorDetail>(); break;
			case SpriteCorrecter.Prefab.SceneMenuRoot: go.AddComponent<SceneMenuRoot>(); break;
			case SpriteCorrecter.Prefab.StartBattleEffect_Fade: Animation(go); break;
			}
		}

		public static void MainSceneResources()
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

		// The daily bonus (LoginBonusNew: today's and the next four days' rewards, the premium stones) and the sponsor
		// rewards and salary (LoginBonus_Sponsor), with the parts each looks for.
		static void LoginBonus()
		{
			Console.WriteLine("[start] load scene LoginBonus");
			GameObject root = Camera("LoginBonus");
			var main = root.AddComponent<LoginBonusMain>();
			main.sceneTitle = string.Empty;
			main.buttonDecide = Child(root, "Decide_LoginBonus", false).AddComponent<KTUIButton>();
			GameObject view = Child(root, "LoginBonusNew");
			var bonus = main.loginBonus = view.AddComponent<LoginBonusNew>();
			bonus.seLoginBonus = EngineHost.Placeholder<AudioClip>("seLoginBonus");
			bonus.seGetItem = EngineHost.Placeholder<AudioClip>("seGetItem");
			bonus.prefabEffectGet = EngineHost.Prefab("EffectGet");
			bonus.prefabLoginBonusAnimation = EngineHost.Prefab("LoginBonusAnimation");
			bonus.objLoginBonusParent = Child(view, "Animation");
			GameObject face = Child(view, "TalkFace");
			bonus.talkFace = face.AddComponent<ScriptTalkFace>();
			GameObject faceIcon = Child(face, "FaceIcon");
			faceIcon.AddComponent<SpriteRenderer>();
			bonus.talkFace.faceIcon = faceIcon.AddComponent<FaceIcon>();
			bonus.talkFace.renderBack = Child(face, "Back").AddComponent<SpriteRenderer>();
			bonus.talkFace.backSprite = Blanks<Sprite>(2);
			bonus.talkText = Mesh(Child(view, "TalkText")).AddComponent<KTUIDrawFont>();
			bonus.bonusIcon = new LoginBonus_BonusItem[5];
			for (int i = 0; i < bonus.bonusIcon.Length; i++)
			{
				var day = bonus.bonusIcon[i] = BonusItem<LoginBonus_BonusItem>(view, "Day" + i);
				day.objDay = Mesh(Child(day.gameObject, "Day")).AddComponent<KTUIDrawFont>();
				day.objArrow = Child(day.gameObject, "Arrow");
			}
			bonus.premiumStone = new LoginBonus_PremiumStone[3];
			for (int i = 0; i < bonus.premiumStone.Length; i++)
			{
				var stone = bonus.premiumStone[i] = BonusItem<LoginBonus_PremiumStone>(view, "Premium" + i);
				stone.spriteIcon = Child(stone.gameObject, "Icon").AddComponent<SpriteRenderer>();
				stone.spritePremium = Blanks<Sprite>(6);
			}
			bonus.objBuyButton = Child(view, "BuyButton");
			bonus.objExistPremium = Child(view, "ExistPremium");
			bonus.objNotExistPremium = Child(view, "NotExistPremium");
			bonus.buttonClose = new[] { main.buttonDecide };

			GameObject sponsorView = main.sponsorMoveObj = Child(root, "Sponsor");
			var sponsor = main.sponsorBonus = sponsorView.AddComponent<LoginBonus_Sponsor>();
			sponsor.rewardList = Child(sponsorView, "List").AddComponent<KTUIListBox>();
			sponsor.rewardList.objectRange = Child(sponsor.rewardList.gameObject, "Range");
			sponsor.rewardList.objectRange.AddComponent<MeshRenderer>();
			sponsor.prefabCategory = EngineHost.Prefab("Category", go =>
			{
				var category = go.AddComponent<LoginBonus_CategoryNew>();
				category.objParent = Child(go, "Parent");
				category.window = Mesh(Child(go, "Window")).AddComponent<KTUIDrawWindow>();
				category.window.sprite = WindowArt();
				category.boundObject = go.AddComponent<KTUIBoundObject>();
			});
			sponsor.prefabCategoryTitle = EngineHost.Prefab("CategoryTitle", go => go.AddComponent<LoginBonus_CategoryTitle>().title = Mesh(Child(go, "Title")).AddComponent<KTUIDrawFont>());
			sponsor.prefabSponsorPlate = EngineHost.Prefab("SponsorPlate", go => go.AddComponent<LoginBonus_SponsorBonusPlate>());
			sponsor.prefabSponsorSalary = EngineHost.Prefab("SponsorSalary", go =>
			{
				var salary = go.AddComponent<LoginBonus_SponsorSalary>();
				salary.objParent = Child(go, "Parent");
				salary.rewardTitle = Mesh(Child(salary.objParent, "Title")).AddComponent<KTUIDrawFont>();
				salary.reward = Mesh(Child(salary.objParent, "Reward")).AddComponent<KTUIDrawFont>();
				salary.objPremiumIcon = Child(salary.objParent, "Premium", false);
				salary.boundObject = go.AddComponent<KTUIBoundObject>();
			});
			sponsor.buttonClose = Child(sponsorView, "Decide_Sponsor", false).AddComponent<KTUIButton>();
		}

		// A reward of the bonus screen: its icon (the stone's animation on it), count, cover and effect parent.
		static T BonusItem<T>(GameObject parent, string name) where T : LoginBonus_BonusItemBase
		{
			GameObject go = Child(parent, name);
			var item = go.AddComponent<T>();
			GameObject icon = Child(go, "Icon");
			icon.AddComponent<SpriteRenderer>();
			item.itemIcon = icon.AddComponent<ItemIcon>();
			item.stoneAnime = icon.AddComponent<KTUISpriteAnime_Stone>();
			item.objNum = Mesh(Child(go, "Num")).AddComponent<KTUIDrawFont>();
			item.objDisable = Child(go, "Disable");
			item.objEffectParent = Child(go, "Effect");
			return item;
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
			home.objGuideNewNum = Child(root, "GuideNewNum", false);
			home.objMissionButton = Child(root, "Button_Mission", false);
			home.objMissionButton.AddComponent<KTUIButton>();
			home.buttonEmergencyReport = Child(root, "Button_EmergencyReport").AddComponent<KTUIButton>();
			home.objEmergencyReportRestTime = Child(root, "EmergencyReportRestTime");
			home.objEventParent = Child(root, "Event");
			home.objExpeditionParent = Child(root, "Expedition");
			home.prefabEventBanner = EngineHost.Prefab("EventBanner", go => go.AddComponent<HomeEventBunner>());
		}

		// ---- building blocks ----

		static GameObject Camera(string name)
		{
			var go = new GameObject(name);
			go.AddComponent<Camera>();
			return go;
		}

		// An object drawn as a mesh (the game's text, window and fade drawers build theirs on it).
		public static GameObject Mesh(GameObject go)
		{
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			return go;
		}

		public static GameObject Child(GameObject parent, string name, bool active = true)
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
		public static void Blank(Component c)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
			{
				if (f.GetValue(c) != null) continue;
				if (f.FieldType == typeof(GameObject)) f.SetValue(c, EngineHost.Prefab(f.Name));
				else if (f.FieldType == typeof(Sprite)) f.SetValue(c, EngineHost.Placeholder<Sprite>(f.Name));
				else if (f.FieldType == typeof(Material)) f.SetValue(c, EngineHost.Placeholder<Material>(f.Name));
			}
		}

		public static T[] Blanks<T>(int count) where T : UnityEngine.Object
		{
			var list = new T[count];
			for (int i = 0; i < count; i++) list[i] = EngineHost.Placeholder<T>(typeof(T).Name + i);
			return list;
		}

		// A SpriteStudio animation (an effect, a telop) on go: its root part with the clips the game plays by name.
		public static GameObject Animation(GameObject go)
		{
			Child(go, "Root").AddComponent<Script_SpriteStudio_PartsRoot>().AnimationNames = new[] { "anime_start", "anime_loop", "anime_end" };
			return go;
		}

		// A window frame's art: the drawer cuts its corners from the sprite's texture.
		static Sprite WindowArt() { return Sprite.Create(new Texture2D(48, 48), new Rect(0f, 0f, 48f, 48f), new Vector2(0.5f, 0.5f)); }

		static CorrectedSprite Named(string name)
		{
			return new CorrectedSprite { name = name, sprite = EngineHost.Placeholder<Sprite>(name) };
		}

		// ---- the player ----

		// Taps what a player taps on the way to Home: the title, each block-list window's close, the licence notice, the
		// licence's agree once its text has come, the news window's close, the login bonus's decide once it shows and each
		// message window; prints each scene change.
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
				Press<Blacklist>(w => "Button_Close");
				Press<LicenseNotice>(w => "Back");
				Press<License>(w => w.gameObject.FindFromNameInChild("Button_Agree").GetComponent<KTUIButton>().enable ? "Button_Agree" : null);
				Press<Notice>(w => "Close");
				Press<LoginBonusMain>(w => w.buttonDecide.gameObject.activeSelf ? "Decide_LoginBonus" : null);
				Press<KTUIYesNo>(w => w.isYesNo ? "Decide" : "Window");
				if (gc.isChangingScene)
				{
					m_HomeSince = -1f;
					return null;
				}
				if (gc.scene == GameController.GameScene.Title)
				{
					if (m_LeftTitle) return "back at the title";
					if (m_TitleTapped && TitleMain.nBlacklistType == 2 && TitleMain.nBlacklistCheckIndex >= TitleMain.aszBlacklistMessages.Length
						&& UnityEngine.Object.FindObjectOfType<Blacklist>() == null) return "held at the title by the block list";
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
					var bonus = window as LoginBonusMain;
					string text = dialog != null ? dialog.text : bonus != null ? bonus.loginBonus.talkText.Text : null;
					Tap(window.gameObject, name, text != null ? " (\"" + text.Replace("\n", " ") + "\")" : "");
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
